// Stand-in of Xamarin.Firebase.Messaging (with Firebase.Common's FirebaseApp): the app's messaging service
// (a FirebaseMessagingService with [IntentFilter] "com.google.firebase.MESSAGING_EVENT") gets each push as
// OnMessageReceived(RemoteMessage); the device's `push KEY=VALUE…` builds the RemoteMessage from that data
// map (keys "gcm.notification.title"/"…body" make its notification part, as FCM's bundle holds them).
// FirebaseMessaging.Instance.GetToken() is a completed Android.Gms.Tasks.Task whose result is this device's
// registration token, derived from the app's data folder and the android id (stable per device).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Provider;
using GmsTask = Android.Gms.Tasks.Task;

namespace Firebase
{
	public class FirebaseApp : Java.Lang.Object
	{
		public static FirebaseApp Instance { get; private set; }
		public Context ApplicationContext { get; private set; }
		public static FirebaseApp InitializeApp (Context context) => Instance ??= new FirebaseApp { ApplicationContext = context?.ApplicationContext ?? context };
	}
}

namespace Firebase.Messaging
{
	public class FirebaseMessagingService : Service
	{
		public override IBinder OnBind (Intent intent) => null;
		public virtual void OnMessageReceived (RemoteMessage message) { }
		public virtual void OnNewToken (string token) { }
		public virtual void OnDeletedMessages () { }
	}

	public class RemoteMessage : Java.Lang.Object
	{
		const string N = "gcm.notification.";
		readonly Notification notification;

		/// <summary>A message with that data; "gcm.notification.*" keys form its notification, "google.*" its meta data.</summary>
		public RemoteMessage (IDictionary<string, string> data)
		{
			data ??= new Dictionary<string, string> ();
			Data = data.Where (kv => !kv.Key.StartsWith ("gcm.") && !kv.Key.StartsWith ("google.")).ToDictionary (kv => kv.Key, kv => kv.Value);
			string Get (string k) => data.TryGetValue (k, out var v) ? v : null;
			From = Get ("google.from") ?? Get ("from");
			MessageId = Get ("google.message_id") ?? Guid.NewGuid ().ToString ("N");
			SentTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
			if (data.Keys.Any (k => k.StartsWith (N)))
				notification = new Notification (Get (N + "title"), Get (N + "body"), Get (N + "channel_id"), Get (N + "click_action"));
		}

		public IDictionary<string, string> Data { get; }
		public string From { get; }
		public string MessageId { get; }
		public long SentTime { get; }
		public Notification GetNotification () => notification;

		public class Notification : Java.Lang.Object
		{
			internal Notification (string title, string body, string channelId, string clickAction) { Title = title; Body = body; ChannelId = channelId; ClickAction = clickAction; }
			public string Title { get; }
			public string Body { get; }
			public string ChannelId { get; }
			public string ClickAction { get; }
		}
	}

	public class FirebaseMessaging : Java.Lang.Object
	{
		public static FirebaseMessaging Instance { get; } = new FirebaseMessaging ();
		public bool AutoInitEnabled { get; set; } = true;

		/// <summary>This device's registration token: from the app's data folder and the android id.</summary>
		public static string Token {
			get {
				var ctx = Application.Context;
				var seed = ctx.FilesDir.AbsolutePath + "|" + Settings.Secure.GetString (ctx.ContentResolver, Settings.Secure.AndroidId);
				var hash = Convert.ToBase64String (SHA256.HashData (Encoding.UTF8.GetBytes (seed))).TrimEnd ('=').Replace ('+', '-').Replace ('/', '_');
				return hash.Substring (0, 11) + ":APA91b" + hash.Substring (11);
			}
		}

		public GmsTask GetToken () => GmsTask.FromResult (new Java.Lang.String (Token));
		public GmsTask DeleteToken () => GmsTask.FromResult (null);
		public GmsTask SubscribeToTopic (string topic) => GmsTask.FromResult (null);
		public GmsTask UnsubscribeFromTopic (string topic) => GmsTask.FromResult (null);
	}
}
