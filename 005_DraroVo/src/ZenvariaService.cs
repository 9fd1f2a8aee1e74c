/*
 * Android foreground service that polls the server on a static timer for answer notifications and
 * new public messages. OnStartCommand promotes the service to the foreground with a low-importance
 * silent notification and creates the timer once. Each tick, HandleTimerCallback first resets the
 * timer period: two minutes, or fifteen when MarkChatRoomActive has not run for 24 hours. It then
 * fetches data using MainActivity.PInfo when the app has one, or its own profile loaded from the
 * local SQLite file. AnswerVoiceActivity.ChatIsbusy is shared with other code: a tick does nothing
 * while it is set, sets it itself, and clears it at the end or on error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Android.Widget;

using AndroidX.Core.App;
using AndroidX.Legacy.App;

using SQLite;

using DraroVo.Models;
using DraroVo.classes;

namespace DraroVo
{
    /// <summary>
    /// The remote-messaging foreground type declared here must match the type passed to
    /// StartForeground on Android Q and later.
    /// </summary>
    [Service(Exported =false, ForegroundServiceType = ForegroundService.TypeRemoteMessaging)]
    public class ZenvariaService : Service
    {
        /// <summary>
        /// Static, so it reports whether any instance is alive. OnCreate sets it and OnDestroy
        /// clears it.
        /// </summary>
        public static bool IsRunning = false;

        //Set a notification
        private const int NOTIFICATION_ID = 191920;
        /// <summary>
        /// The id of the low-importance channel that carries the ongoing foreground notification.
        /// </summary>
        private const string CHANNEL_ID = "zenvaria_service_channel";

        // Timer
        static System.Threading.Timer timer;
        private GeneralMethods GM = new GeneralMethods();

        Database db = new Database();
        /// <summary>
        /// The service's own profile cache, used only when MainActivity.PInfo is null. It is loaded
        /// once from the database and kept for later ticks.
        /// </summary>
        public static PersonalInfo PInfo;



        /// <summary>
        /// Starts at class load time. Ticks compare against it to pick between the 2-minute and
        /// 15-minute polling periods.
        /// </summary>
        private static DateTime LastChatRoomActiveTime = DateTime.Now;
        public static bool? BanooAccess = default;
        public static bool? FullAccess = default;
        /// <summary>
        /// Null means access has not been determined yet. The service-side tick calls
        /// GM.DetectAccess while it is null and polls answers only when it is true.
        /// </summary>
        public static bool? ZenvariaChat = default;
        /// <summary>
        /// A per-instance guard, so repeated start commands do not rebuild the channel and
        /// notification. OnDestroy resets it.
        /// </summary>
        private bool _foregroundStarted;

        public override void OnCreate()
        {            
            base.OnCreate();
            IsRunning = true;
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        /// <summary>
        /// Every start command calls StartAsForegroundService, because a service started in the
        /// foreground must promote itself promptly. The static timer is created only when none
        /// exists. Its due time of 0 runs the first tick immediately, and its period is 120000 ms.
        /// Sticky asks the system to recreate the service after it is killed.
        /// </summary>
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {            
            StartAsForegroundService();

            //Set up a timer
            if (timer == null)
                timer = new System.Threading.Timer((e) =>
                HandleTimerCallback(e), null, 0, 120000);

            return StartCommandResult.Sticky;
        }

        void StartAsForegroundService()
        {
            try
            {
                if (_foregroundStarted)
                    return;

                //Create the notification channel
                if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                {
                    // Low importance keeps the ongoing service notification quiet.
                    NotificationChannel chan = new NotificationChannel(
                        CHANNEL_ID,
                        "Zenvaria Service",
                        NotificationImportance.Low);

                    var manager = (NotificationManager)GetSystemService(NotificationService);
                    manager.CreateNotificationChannel(chan);
                }

                Notification notification;
                notification = new NotificationCompat.Builder(this, CHANNEL_ID)
                    .SetContentTitle("اوما")
                    .SetContentText("دریافت اعلان‌ها فعال است")
                    .SetPriority(NotificationCompat.PriorityLow)
                    .SetSilent(true)
                    .SetSmallIcon(Resource.Drawable.statusbar_icon)
                    .Build();

                // Android Q and later take the foreground type as an extra argument, and earlier
                // versions use the two-argument overload.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Q)
                {
                    StartForeground(NOTIFICATION_ID, notification, ForegroundService.TypeRemoteMessaging);
                    _foregroundStarted = true;
                }
                else
                {
                    StartForeground(NOTIFICATION_ID, notification);
                    _foregroundStarted = true;
                }
            }
            catch (Exception ex)
            {
                // Any failure to enter the foreground is reported with device and channel details,
                // logged, and followed by StopSelf, so the service does not keep running in the
                // background.
                var properties = new Dictionary<string, string>
                {
                    { "Service", "ZenvariaService" },
                    { "Method", "StartAsForegroundService" },
                    { "AndroidVersion", Build.VERSION.SdkInt.ToString() },
                    { "ForegroundType", "RemoteMessaging" },
                    { "NotificationChannel", CHANNEL_ID },
                    { "ErrorMessage", ex.Message ?? "" },
                    { "ErrorType", ex.GetType().FullName ?? "" }
                };

                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, properties);
                Android.Util.Log.Error("ZenvariaService", ex.ToString());

                try
                {
                    StopSelf();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Disposes the static timer and nulls it, so the next OnStartCommand creates a fresh one
        /// instead of reusing a disposed timer.
        /// </summary>
        public override void OnDestroy()
        {
            IsRunning = false;

            try
            {
                timer?.Dispose();
                timer = null;
            }
            catch { }

            _foregroundStarted = false;
            base.OnDestroy();
        }

        /// <summary>
        /// Runs on a thread-pool thread. The device id is read from secure settings on each tick
        /// that does work.
        /// </summary>
        private void HandleTimerCallback(object state)
        {
            string DeviceId = "";

            try
            {
                // Reset on every tick, so the callback itself sets the next interval. For example,
                // if the chat room was last active 25 hours ago, the period becomes 900000 ms (15
                // minutes). Otherwise it stays 120000 ms.
                if ((DateTime.Now - LastChatRoomActiveTime).TotalHours >= 24)
                {
                    timer?.Change(15 * 60 * 1000, 15 * 60 * 1000);
                }
                else
                {
                    timer?.Change(120000, 120000);
                }

                // Skips the whole poll while the flag is set. Otherwise it claims the flag until
                // the end of the tick, or until the catch block clears it.
                if (!AnswerVoiceActivity.ChatIsbusy)
                {
                    if (DeviceId == "")
                    {
                        DeviceId = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
                    }

                    AnswerVoiceActivity.ChatIsbusy = true;

                    // With no app-side profile, the service uses its own cached PInfo. Otherwise
                    // it works on MainActivity.PInfo directly.
                    if (MainActivity.PInfo == null)
                    {
                        if (PInfo == null)
                        {
                            // استفاده از using تضمین می‌کند که فایل بعد از اتمام کار از قفل خارج شود
                            using (var dbConnection = new SQLiteConnection(Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "ZenvariaData.db"), true))
                            {
                                // In sqlite-net, CreateTable creates the table only if it is
                                // missing, so a fresh database file yields an empty table instead
                                // of an error.
                                dbConnection.CreateTable<PersonalInfo>(); // اختیاری: تضمین وجود جدول

                                var table = dbConnection.Table<PersonalInfo>();

                                if (table != null)
                                {
                                    PInfo = table.FirstOrDefault();
                                }
                            } // اینجا دستور Dispose اجرا شده و قفل فایل باز می‌شود
                        }

                        if (PInfo != null)
                        {
                            if (ZenvariaChat == null)
                            {
                                GM.DetectAccess("detect5");
                            }

                            // Answers are polled only once access is known to be true. Public
                            // messages below are fetched either way.
                            if (ZenvariaChat.HasValue && ZenvariaChat.Value == true)
                            {
                                APIMethodes.shared.Get_Answers_Notification(this, Database.FromAnswerId, PInfo.SerialNumber, DeviceId, true);

                                if (!PInfo.LastSeenPublicMessageId.HasValue)
                                    PInfo.LastSeenPublicMessageId = 0;

                            }

                            // A profile that has never seen a message starts from id 0.
                            if (!PInfo.LastSeenPublicMessageId.HasValue)
                                PInfo.LastSeenPublicMessageId = 0;

                            PublicMessage publicMessage = APIMethodes.shared.Get_New_PublicMessages(this, PInfo.LastSeenPublicMessageId.Value, PInfo.SerialNumber, DeviceId);
                            if (publicMessage != null)
                            {
                                PublicMessagesActivity.SetMessage(publicMessage);

                                var Public_Prefix = "";

                                PInfo.LastSeenPublicMessageId = publicMessage.Id;
                                PInfo.LastSeenPublicMessageDefinition = publicMessage.Body;

                                if (!string.IsNullOrEmpty(publicMessage.Prefix))
                                    Public_Prefix = publicMessage.Prefix + " ";

                                PInfo.LastSeenPublicMessageTitle = " پیام " + Public_Prefix + publicMessage.Firstname + " " + publicMessage.Lastname + ": " + publicMessage.Title;

                                // Saving the new last-seen id keeps later ticks from returning the
                                // same message again.
                                db.InsertOrUpdateTable<PersonalInfo>(PInfo, "ZenvariaData.db");
                            }
                        }
                    }
                    else
                    {
                        // Answers are polled only when chat access is on and the chat room is not
                        // open.
                        if (MainActivity.ZenvariaChat && !GeneralMethods.ChatRoomIsRunning)
                        {

                            IList<Answer> ansNots = null;
                            // While the questions screen is running, the call uses the application
                            // context and passes false as its last argument. Otherwise it uses the
                            // service context and passes true.
                            if (GeneralMethods.QuestionsIsRunning)
                            {
                                ansNots = APIMethodes.shared.Get_Answers_Notification(Application.Context, Database.FromAnswerId, MainActivity.PInfo.SerialNumber, DeviceId, false);
                            }
                            else
                            {
                                ansNots = APIMethodes.shared.Get_Answers_Notification(this, Database.FromAnswerId, MainActivity.PInfo.SerialNumber, DeviceId, true);
                            }

                            if (ansNots != null)
                            {
                                // A non-empty answer list marks the answer screen for reload and
                                // refreshes the notifications fragment.
                                if (ansNots.Count > 0)
                                {
                                    AnswerVoiceActivity.AnswerStartReload = true;

                                    classes.AnswerNotificationsFragment.RefreshAnswerNotification();
                                }

                                if (!MainActivity.PInfo.LastSeenPublicMessageId.HasValue)
                                    MainActivity.PInfo.LastSeenPublicMessageId = 0;
                            }                            
                        }

                        if (!MainActivity.PInfo.LastSeenPublicMessageId.HasValue)
                            MainActivity.PInfo.LastSeenPublicMessageId = 0;

                        PublicMessage publicMessage = APIMethodes.shared.Get_New_PublicMessages(this, MainActivity.PInfo.LastSeenPublicMessageId.Value, MainActivity.PInfo.SerialNumber, DeviceId);
                        if (publicMessage != null)
                        {
                            PublicMessagesActivity.SetMessage(publicMessage);

                            var Public_Prefix = "";

                            MainActivity.PInfo.LastSeenPublicMessageId = publicMessage.Id;
                            MainActivity.PInfo.LastSeenPublicMessageDefinition = publicMessage.Body;

                            if (!string.IsNullOrEmpty(publicMessage.Prefix))
                                Public_Prefix = publicMessage.Prefix + " ";

                            MainActivity.PInfo.LastSeenPublicMessageTitle = " پیام " + Public_Prefix + publicMessage.Firstname + " " + publicMessage.Lastname + ": " + publicMessage.Title;

                            // The profile is saved, and NewPostFragment is flagged so the app side
                            // can pick up the new message.
                            db.InsertOrUpdateTable<PersonalInfo>(MainActivity.PInfo, "ZenvariaData.db");

                            NewPostFragment.NewPublicMessageReceived = true;
                        }
                    }

                    AnswerVoiceActivity.ChatIsbusy = false;
                }
            }
            catch (Exception ex)
            {
                // Failures are reported and logged, and ChatIsbusy is cleared so later ticks are
                // not blocked for good.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string>
                {
                    { "Service", "ZenvariaService" },
                    { "Method", "HandleTimerCallback" }
                });
                Android.Util.Log.Error("ZenvariaService", ex.ToString());
                AnswerVoiceActivity.ChatIsbusy = false;
            }
        }

        /// <summary>
        /// Marks the chat room as active now and fires the timer immediately, with a 2-minute
        /// period. It changes no timer when the service has not created one.
        /// </summary>
        public static void MarkChatRoomActive()
        {
            LastChatRoomActiveTime = DateTime.Now;
            timer?.Change(0, 120000);
        }
    }
}
