/*
 * Turns Firebase Cloud Messaging tokens and data messages into server sync calls and local
 * notifications. OnMessageReceived routes each push by its "type" value. Question and
 * public-message pushes first sync with the server, and a failed sync leaves a flag in the private
 * "zenvaria_fcm" preferences so that ProcessPendingSyncs can retry it later on a background task.
 * Notifications built from the raw payload go through ShowLegacyNotification, which recreates the
 * channels before posting. Tokens are kept in the same preferences and uploaded only when they
 * differ from the last token the server accepted.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Media;
using Android.Util;
using Firebase.Messaging;
using Android.Gms.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DraroVo.Models;
using DraroVo.classes;

namespace DraroVo
{
    /// <summary>
    /// Not exported to other apps. The MESSAGING_EVENT intent filter is how the Firebase SDK
    /// delivers tokens and messages to this service.
    /// </summary>
    [Service(Exported=false)]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class ZenvariaFirebaseMessagingService : FirebaseMessagingService
    {
        // The three channel ids are public so other code can post to them. ChannelId and
        // ServerChannelId get the same custom sound, and ServerSilentChannelId vibrates without
        // sound.
        public const string ChannelId = "oomaapp4";
        public const string ServerChannelId = "zenvaria_messages";
        public const string ServerSilentChannelId = "zenvaria_messages_silent";
        // One preference file holds both the token keys and the pending-sync flags, always opened
        // in private mode on the application context.
        const string PrefName = "zenvaria_fcm";
        const string PendingTokenKey = "pending_fcm_token";
        const string RegisteredTokenKey = "registered_fcm_token";
        // A pending-sync key exists only while a sync is owed. SetPendingSync removes the key
        // instead of writing false, and readers default a missing key to false.
        const string PendingQuestionSyncKey = "pending_question_sync";
        const string PendingPublicMessageSyncKey = "pending_public_message_sync";
        // Stops ProcessPendingSyncs from starting a second retry task while one runs. It is reset
        // in a finally block, so an exception inside a sync still clears it.
        static bool pendingSyncRunning = false;

        // Firebase calls this when the registration token rotates. When Firebase notifications are
        // disabled, the new token is not stored or sent.
        public override void OnNewToken(string token)
        {
            base.OnNewToken(token);
            if (!GeneralMethods.UseFirebaseNotifications)
                return;

            SaveTokenToZenvaria(token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            base.OnMessageReceived(message);
            if (!GeneralMethods.UseFirebaseNotifications)
                return;

            // Matching is case-insensitive. A missing type is null, matches none of the Is*
            // checks, and falls through to the last line.
            var messageType = ReadMessageValue(message, "type", "Type");

            // The notification is shown whether or not the answer sync worked. Only the pending
            // flag differs, so a failed sync is retried by ProcessPendingSyncs.
            if (IsQuestionMessage(messageType))
            {
                if (SyncQuestionNotifications(this))
                {
                    SetPendingSync(PendingQuestionSyncKey, false);
                    ShowLegacyNotification(message);
                }
                else
                {
                    SetPendingSync(PendingQuestionSyncKey, true);
                    ShowLegacyNotification(message);
                }
                return;
            }

            // A successful sync shows the server's message itself. On failure the payload text is
            // shown with MainActivity as the fallback target, and the flag is set for a retry.
            if (IsPublicMessage(messageType))
            {
                var publicMessage = SyncPublicMessage(this);
                if (publicMessage != null)
                {
                    SetPendingSync(PendingPublicMessageSyncKey, false);
                    ShowPublicMessageNotification(this, publicMessage);
                }
                else
                {
                    SetPendingSync(PendingPublicMessageSyncKey, true);
                    ShowLegacyNotification(message, "MainActivity");
                }
                return;
            }

            if (IsOpenAppMessage(messageType))
            {
                ShowLegacyNotification(message, "MainActivity");
                return;
            }

            // Any other type is shown with no fallback target. ShowLegacyNotification then
            // resolves the target from the payload, or ends at MainActivity.
            ShowLegacyNotification(message);
        }

        // Retries syncs that failed while handling a push. The flags are read on the calling
        // thread and captured by the task, so only syncs pending at call time are attempted. Each
        // flag is cleared only when its own sync succeeds, which leaves failed ones for the next
        // call.
        public static void ProcessPendingSyncs(Context context)
        {
            if (!GeneralMethods.UseFirebaseNotifications)
                return;
            if (pendingSyncRunning)
                return;

            var pending = Application.Context.GetSharedPreferences(PrefName, FileCreationMode.Private);
            var pendingQuestion = pending.GetBoolean(PendingQuestionSyncKey, false);
            var pendingPublicMessage = pending.GetBoolean(PendingPublicMessageSyncKey, false);
            // With nothing pending no task starts, and pendingSyncRunning stays false.
            if (!pendingQuestion && !pendingPublicMessage)
                return;

            pendingSyncRunning = true;
            System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    if (pendingQuestion && SyncQuestionNotifications(context))
                    {
                        SetPendingSync(PendingQuestionSyncKey, false);
                    }

                    if (pendingPublicMessage && SyncPublicMessage(context) != null)
                    {
                        SetPendingSync(PendingPublicMessageSyncKey, false);
                    }
                }
                finally
                {
                    pendingSyncRunning = false;
                }
            });
        }

        // Channels exist only from Android O on, so earlier versions return at once.
        // ShowLegacyNotification calls this before every post, so both helpers compare against the
        // existing channel instead of always deleting it.
        public static void CreateNotificationChannel(Context context)
        {
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;
            var nm = (NotificationManager)context.GetSystemService(Context.NotificationService);

            var soundUri = Android.Net.Uri.Parse("android.resource://" + context.PackageName + "/" + Resource.Raw.zenvaria_new_message);
            CreateSoundChannel(nm, ChannelId, "ZenvariaCh4", soundUri);
            CreateSoundChannel(nm, ServerChannelId, "Zenvaria Messages", soundUri);
            CreateSilentChannel(nm, ServerSilentChannelId, "Zenvaria Messages Silent");
        }

        // An existing channel whose sound URI text differs from the wanted one, or whose
        // importance is below Max, is deleted and then created again. A channel with no sound
        // gives null, which never equals the wanted URI. When the existing channel already
        // matches, creating it again with the same id leaves its sound and importance as they are.
        static void CreateSoundChannel(NotificationManager manager, string channelId, string channelName, Android.Net.Uri sound)
        {
            var existingChannel = manager.GetNotificationChannel(channelId);
            if (existingChannel != null && (existingChannel.Sound?.ToString() != sound.ToString() || existingChannel.Importance < NotificationImportance.Max))
            {
                // Android does not allow changing sound for existing notification channel
                manager.DeleteNotificationChannel(channelId);
            }

            var notificationChannel = new NotificationChannel(channelId, channelName, NotificationImportance.Max);
            var audioAttributes = new AudioAttributes.Builder()
                .SetUsage(AudioUsageKind.Notification)
                .Build();
            notificationChannel.EnableVibration(true);
            notificationChannel.SetSound(sound, audioAttributes);
            manager.CreateNotificationChannel(notificationChannel);
        }

        // Deletes and rebuilds the channel when it has any sound, its importance is below Max, or
        // vibration is off. The channel must stay loud in importance but play nothing.
        static void CreateSilentChannel(NotificationManager manager, string channelId, string channelName)
        {
            var existingChannel = manager.GetNotificationChannel(channelId);
            if (existingChannel != null && (existingChannel.Sound != null || existingChannel.Importance < NotificationImportance.Max || !existingChannel.ShouldVibrate()))
            {
                manager.DeleteNotificationChannel(channelId);
            }

            var notificationChannel = new NotificationChannel(channelId, channelName, NotificationImportance.Max);
            notificationChannel.EnableVibration(true);
            // The Android vibration pattern format is a delay followed by alternating on and off
            // durations in milliseconds: no delay, 250 on, 150 off, 250 on.
            notificationChannel.SetVibrationPattern(new long[] { 0, 250, 150, 250 });
            notificationChannel.SetSound(null, null);
            manager.CreateNotificationChannel(notificationChannel);
        }

        // Text comes from the data payload first, then the payload's notification block. The title
        // falls back to the app name, and the ticker falls back to the title. The target activity
        // is chosen in this order: the payload's notificationClass or target, the fallback
        // argument, the type-based default, then MainActivity. For example, type "public" with no
        // target and fallback "MainActivity" opens MainActivity, because the fallback is applied
        // before the type check.
        static void ShowLegacyNotification(RemoteMessage message, string fallbackNotificationClass = null)
        {
            try
            {
                var context = Application.Context;
                CreateNotificationChannel(context);

                var title = ReadMessageValue(message, "title", "Title")
                    ?? message.GetNotification()?.Title
                    ?? context.GetString(Resource.String.app_name);
                var body = ReadMessageValue(message, "body", "Body", "text", "Text", "message", "Message")
                    ?? message.GetNotification()?.Body
                    ?? string.Empty;
                var ticker = ReadMessageValue(message, "ticker", "Ticker") ?? title;
                var notificationClass = ReadMessageValue(message, "notificationClass", "NotificationClass", "target", "Target");
                var messageType = ReadMessageValue(message, "type", "Type");

                if (string.IsNullOrWhiteSpace(notificationClass) && !string.IsNullOrWhiteSpace(fallbackNotificationClass))
                    notificationClass = fallbackNotificationClass;

                if (string.IsNullOrWhiteSpace(notificationClass) && string.Equals(messageType, "question", StringComparison.OrdinalIgnoreCase))
                    notificationClass = "QuestionsActivity";

                if (string.IsNullOrWhiteSpace(notificationClass) && IsPublicMessage(messageType))
                    notificationClass = "PublicMessagesActivity";

                if (string.IsNullOrWhiteSpace(notificationClass))
                    notificationClass = fallbackNotificationClass ?? "MainActivity";

                // Both values come from ReadMessageInt, so a missing or unparsable key yields a
                // time-derived number instead of failing. notificationId prefers notificationId,
                // then id, postId and questionId.
                var questionId = ReadMessageInt(message, "questionId", "QuestionId", "id", "Id");
                var notificationId = ReadMessageInt(message, "notificationId", "NotificationId", "id", "Id", "postId", "PostId", "questionId", "QuestionId");
                // A positive questionId makes the local database decide whether this notification
                // is posted silently. Otherwise it is never silenced.
                var silentQuestion = questionId > 0 && new Database().ShouldSilenceQuestionNotification(questionId);
                new GeneralMethods().ShowNotification(context, ticker, title, body, notificationId, notificationClass, true, silentQuestion);
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, so a bad payload cannot throw back into
                // the messaging service.
                Log.Warn("ZenvariaFCM", ex.ToString());
            }
        }

        static bool IsQuestionMessage(string type) =>
            string.Equals(type, "question", StringComparison.OrdinalIgnoreCase);

        // Three spellings of the public-message type are accepted, all compared
        // case-insensitively.
        static bool IsPublicMessage(string type) =>
            string.Equals(type, "public_message", StringComparison.OrdinalIgnoreCase)
            || string.Equals(type, "publicmessage", StringComparison.OrdinalIgnoreCase)
            || string.Equals(type, "public", StringComparison.OrdinalIgnoreCase);

        static bool IsOpenAppMessage(string type) =>
            string.Equals(type, "open_app", StringComparison.OrdinalIgnoreCase)
            || string.Equals(type, "main", StringComparison.OrdinalIgnoreCase)
            || string.Equals(type, "main_activity", StringComparison.OrdinalIgnoreCase);

        // Apply updates the in-memory preferences at once and writes to disk in the background.
        // Removing the key rather than storing false keeps the "present means pending" rule.
        static void SetPendingSync(string key, bool pending)
        {
            var editor = Application.Context.GetSharedPreferences(PrefName, FileCreationMode.Private).Edit();
            if (pending)
                editor.PutBoolean(key, true);
            else
                editor.Remove(key);
            editor.Apply();
        }

        // Makes sure a profile with a serial number is loaded before any server call. If
        // MainActivity.PInfo is null, it reads the first PersonalInfo row from the local database
        // into that static field. It also fills GeneralMethods.android_id from secure settings
        // when that is blank. It returns false when there is no row, the serial number is blank,
        // or anything throws.
        static bool EnsureUserContext()
        {
            try
            {
                if (MainActivity.PInfo == null)
                {
                    var db = new Database();
                    MainActivity.PInfo = db.GetTableData<PersonalInfo>("ZenvariaData.db").FirstOrDefault();
                }

                if (MainActivity.PInfo == null)
                    return false;

                if (string.IsNullOrWhiteSpace(GeneralMethods.android_id))
                {
                    GeneralMethods.android_id = Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);
                }

                return !string.IsNullOrWhiteSpace(MainActivity.PInfo.SerialNumber);
            }
            catch
            {
                return false;
            }
        }

        // Success means the answers call returned a list, even an empty one. Null, a missing user
        // context, or an exception counts as failure and keeps the pending flag set.
        static bool SyncQuestionNotifications(Context context)
        {
            try
            {
                if (!EnsureUserContext())
                    return false;

                var answers = APIMethodes.shared.Get_Answers_Notification(context, Database.FromAnswerId, MainActivity.PInfo.SerialNumber, GeneralMethods.android_id, true);
                return answers != null;
            }
            catch (Exception ex)
            {
                Log.Warn("ZenvariaFCM", ex.ToString());
                return false;
            }
        }

        // Fetches the next public message after the stored last-seen id, which starts at 0 when
        // unset. On success it records the message in the profile, saves it, and raises
        // NewPostFragment's flag. It returns null on no message, no user context or an exception.
        static PublicMessage SyncPublicMessage(Context context)
        {
            try
            {
                if (!EnsureUserContext())
                    return null;

                if (!MainActivity.PInfo.LastSeenPublicMessageId.HasValue)
                    MainActivity.PInfo.LastSeenPublicMessageId = 0;

                var publicMessage = APIMethodes.shared.Get_New_PublicMessages(context, MainActivity.PInfo.LastSeenPublicMessageId.Value, MainActivity.PInfo.SerialNumber, GeneralMethods.android_id);
                if (publicMessage == null)
                    return null;

                PublicMessagesActivity.SetMessage(publicMessage);
                var publicPrefix = "";
                if (!string.IsNullOrEmpty(publicMessage.Prefix))
                {
                    publicPrefix = publicMessage.Prefix + " ";
                }

                MainActivity.PInfo.LastSeenPublicMessageId = publicMessage.Id;
                MainActivity.PInfo.LastSeenPublicMessageDefinition = publicMessage.Body;
                // The stored title is a leading space, a fixed Persian word, the prefix plus a
                // space when present, the first and last name, a colon and the title. An empty
                // prefix adds nothing, so no double space appears.
                MainActivity.PInfo.LastSeenPublicMessageTitle =
                    " پیام " + publicPrefix + publicMessage.Firstname + " " + publicMessage.Lastname + ": " + publicMessage.Title;
                // Persisting here makes the new last-seen id survive a restart, so the same
                // message is not fetched again.
                new Database().InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
                NewPostFragment.NewPublicMessageReceived = true;
                return publicMessage;
            }
            catch (Exception ex)
            {
                Log.Warn("ZenvariaFCM", ex.ToString());
                return null;
            }
        }

        static void ShowPublicMessageNotification(Context context, PublicMessage publicMessage)
        {
            try
            {
                var publicPrefix = "";
                if (!string.IsNullOrEmpty(publicMessage.Prefix))
                {
                    publicPrefix = publicMessage.Prefix + " ";
                }

                // The notification title uses the same prefix rule as the stored title, but it has
                // no leading space and ends with a fixed Persian phrase. The message body is
                // converted from HTML to plain text before display.
                var notificationTitle = "پیام " + publicPrefix + publicMessage.Firstname + " " + publicMessage.Lastname + " در اوما";
                new GeneralMethods().ShowNotification(
                    context,
                    notificationTitle,
                    publicMessage.Title,
                    new GeneralMethods().ConvertHtmlToText(publicMessage.Body),
                    publicMessage.Id,
                    "PublicMessagesActivity",
                    true,
                    false);
            }
            catch (Exception ex)
            {
                Log.Warn("ZenvariaFCM", ex.ToString());
            }
        }

        // Keys are tried in the order given, and the first one present with a non-whitespace value
        // wins. For example, data {"title":" ","Title":"Hi"} returns "Hi". It returns null when no
        // key qualifies.
        static string ReadMessageValue(RemoteMessage message, params string[] keys)
        {
            foreach (var key in keys)
            {
                if (message.Data.ContainsKey(key) && !string.IsNullOrWhiteSpace(message.Data[key]))
                    return message.Data[key];
            }

            return null;
        }

        // A missing, non-numeric or negative value falls back to the current tick count modulo
        // 100000000, which always fits in an int. For example, Ticks 638000000012345678 gives
        // 12345678. Zero is accepted as a valid value.
        static int ReadMessageInt(RemoteMessage message, params string[] keys)
        {
            var value = ReadMessageValue(message, keys);
            if (int.TryParse(value, out int number) && number >= 0)
                return number;

            return (int)(DateTime.Now.Ticks % 100000000L);
        }

        // Asks Firebase for the current token asynchronously, and the listener passes the result
        // to SaveTokenToZenvaria. Only exceptions thrown while starting the request are caught
        // here.
        public static void RequestAndSendCurrentToken()
        {
            try
            {
                FirebaseMessaging.Instance.GetToken().AddOnCompleteListener(new TokenCompleteListener());
            }
            catch (Exception ex)
            {
                Log.Warn("ZenvariaFCM", ex.ToString());
            }
        }

        // Derives from Java.Lang.Object because a managed class must do so to implement a Java
        // listener interface.
        class TokenCompleteListener : Java.Lang.Object, IOnCompleteListener
        {
            public void OnComplete(Android.Gms.Tasks.Task task)
            {
                if (!task.IsSuccessful)
                {
                    Log.Warn("ZenvariaFCM", "Fetching FCM registration token failed", new object[] { task.Exception });
                    return;
                }

                // The task result is a Java object whose string form is the token. A null result
                // becomes null, which SaveTokenToZenvaria ignores.
                SaveTokenToZenvaria(task.Result?.ToString());
            }
        }

        // Stores the token as pending before anything else, so it is kept even if the upload
        // fails. It returns early when the token matches the one already registered. Otherwise the
        // upload runs on a background task, and only a successful upload records the token as
        // registered and removes the pending entry.
        public static void SaveTokenToZenvaria(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
                return;

            var prefs = Application.Context.GetSharedPreferences(PrefName, FileCreationMode.Private);
            prefs.Edit().PutString(PendingTokenKey, token).Apply();

            var registeredToken = prefs.GetString(RegisteredTokenKey, "");
            if (registeredToken == token)
                return;

            System.Threading.Tasks.Task.Run(() =>
            {
                if (APIMethodes.shared.SaveDeviceToken(token))
                {
                    prefs.Edit().PutString(RegisteredTokenKey, token).Remove(PendingTokenKey).Apply();
                }
            });
        }
    }
}
