/*
 * Runs a started Android service that replaces any existing timer on each start command. The new
 * timer calls HandleTimerCallback on a thread-pool thread right away and then periodically, until
 * OnDestroy disposes it.
 */
using System.Threading;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DraroVo
{
    [Service]
    public class ServiceTest : Service
    {
        Timer timer;
        public override void OnCreate()
        {
            base.OnCreate();
        }
        
        public override IBinder OnBind(Intent intent)
        {
            // Returning null means clients cannot bind, so the service is driven only by start
            // commands.
            return null;
        }
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // Disposing the previous timer first keeps repeated start commands from stacking
            // timers.
            timer?.Dispose();
            // A due time of 0 fires the first callback immediately, and 900000 ms repeats it every
            // 15 minutes.
            timer = new Timer((_) => HandleTimerCallback(_), 0, 0, 900000);
            return base.OnStartCommand(intent, flags, startId);
        }
        public override void OnDestroy()
        {
            timer?.Dispose();
            timer = null;
            base.OnDestroy();
        }
        void HandleTimerCallback(object state)
        {

        }
    }
}
