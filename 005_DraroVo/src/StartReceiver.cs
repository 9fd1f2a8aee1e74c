/*
 * On the boot-completed broadcast, starts ZenvariaService only when
 * GeneralMethods.UseLegacyNotificationService is true: as a foreground service on API 26 or later,
 * and as a plain service below that.
 */
using Android.App;
using Android.Runtime;
using Android.Content;
using Android.OS;

namespace DraroVo
{
	[BroadcastReceiver(Exported = true)]
	[IntentFilter(new string[] { Intent.ActionBootCompleted })]
    class StartReceiver : AndroidX.Legacy.Content.WakefulBroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			if (!GeneralMethods.UseLegacyNotificationService)
				return;
			var serviceIntent = new Intent(context, typeof(ZenvariaService));

			if ((int)Build.VERSION.SdkInt >= 26)
				context.StartForegroundService(serviceIntent);
			else
				context.StartService(serviceIntent);

		}
	}
}
