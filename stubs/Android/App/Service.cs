// Stand-in of android.app.Service, Notification (with its builder), NotificationManager,
// NotificationChannel, PendingIntent and AlarmManager. Started services run OnCreate and
// OnStartCommand on the UI thread; posted notifications are kept in ActivityThread.Notifications.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
	public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3 }
	[Flags] public enum StartCommandFlags { Redelivery = 1, Retry = 2 }
	public enum StopForegroundFlags { Remove = 1, Detach = 2 }

	[Register ("android/app/Service", DoNotGenerateAcw = true)]
	public abstract class Service : ContextWrapper
	{
		int startId;
		protected Service () { }
		protected Service (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Application Application => (Application) Android.App.Application.Context;

		public virtual void OnCreate () { }
		public virtual StartCommandResult OnStartCommand (Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public abstract IBinder OnBind (Intent intent);
		public virtual bool OnUnbind (Intent intent) => false;
		public virtual void OnDestroy () { }
		public virtual void OnTaskRemoved (Intent rootIntent) { }

		internal void PerformCreate () => OnCreate ();
		internal void PerformStart (Intent intent) => OnStartCommand (intent, 0, ++startId);
		internal void PerformDestroy () => OnDestroy ();

		public void StartForeground (int id, Notification notification) => ActivityThread.Notify (id, notification);
		public void StartForeground (int id, Notification notification, [GeneratedEnum] Content.PM.ForegroundService foregroundServiceType) => StartForeground (id, notification);
		/// <summary>
		/// Both StopForeground overloads do nothing here, and the notification stays posted;
		/// Android takes the service out of the foreground state and can remove the notification.
		/// </summary>
		public void StopForeground (bool removeNotification) { }
		public void StopForeground (StopForegroundFlags flags) { }
		public void StopSelf () => ActivityThread.StopService (GetType ());
		/// <summary>
		/// The start id is ignored and the service stops at once; Android stops it only when the id
		/// is the one from the latest start.
		/// </summary>
		public void StopSelf (int startId) => StopSelf ();
		public bool StopSelfResult (int startId) => ActivityThread.StopService (GetType ());
	}

	public enum NotificationImportance { Unspecified = -1000, None = 0, Min = 1, Low = 2, Default = 3, High = 4, Max = 5 }
	public enum NotificationPriority { Min = -2, Low = -1, Default = 0, High = 1, Max = 2 }
	[Flags] public enum NotificationDefaults { Sound = 1, Vibrate = 2, Lights = 4, All = -1 }
	[Flags] public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }

	[Register ("android/app/Notification", DoNotGenerateAcw = true)]
	public class Notification : Java.Lang.Object
	{
		public string ChannelId { get; set; }
		public string Title { get; set; }
		public string Text { get; set; }
		public string Ticker { get; set; }
		public string BigText { get; set; }
		public int SmallIcon { get; set; }
		public bool AutoCancel { get; set; }
		public bool Silent { get; set; }
		public int Priority { get; set; }
		public PendingIntent ContentIntent { get; set; }
		public override string ToString () => $"{Title} / {Text}" + (ContentIntent?.Intent?.TargetType != null ? " → " + ContentIntent.Intent.TargetType.Name : "");

		public class Builder : NotificationBuilderCore<Builder>
		{
			public Builder (Context context) : base (context, null) { }
			public Builder (Context context, string channelId) : base (context, channelId) { }
		}

		public class BigTextStyle : Java.Lang.Object
		{
			internal string Text;
			public BigTextStyle () { }
			public BigTextStyle BigText (string cs) { Text = cs; return this; }
			public BigTextStyle SetBigContentTitle (string title) => this;
		}
	}

	/// <summary>The builder of android.app.Notification and AndroidX's NotificationCompat.</summary>
	public abstract class NotificationBuilderCore<TBuilder> : Java.Lang.Object where TBuilder : NotificationBuilderCore<TBuilder>
	{
		readonly Notification n = new Notification ();
		protected NotificationBuilderCore (Context context, string channelId) { n.ChannelId = channelId; }
		TBuilder Me => (TBuilder) this;
		public TBuilder SetContentTitle (string title) { n.Title = title; return Me; }
		public TBuilder SetContentText (string text) { n.Text = text; return Me; }
		public TBuilder SetTicker (string tickerText) { n.Ticker = tickerText; return Me; }
		public TBuilder SetSmallIcon (int icon) { n.SmallIcon = icon; return Me; }
		public TBuilder SetLargeIcon (Graphics.Bitmap icon) => Me;
		public TBuilder SetAutoCancel (bool autoCancel) { n.AutoCancel = autoCancel; return Me; }
		public TBuilder SetSilent (bool silent) { n.Silent = silent; return Me; }
		public TBuilder SetOngoing (bool ongoing) => Me;
		public TBuilder SetOnlyAlertOnce (bool onlyAlertOnce) => Me;
		public TBuilder SetPriority (int pri) { n.Priority = pri; return Me; }
		public TBuilder SetChannelId (string channelId) { n.ChannelId = channelId; return Me; }
		public TBuilder SetContentIntent (PendingIntent intent) { n.ContentIntent = intent; return Me; }
		/// <summary>
		/// These setters, down to SetVisibility, drop their value and only return the builder;
		/// Android's builder stores each of them on the notification.
		/// </summary>
		public TBuilder SetSound (Net.Uri sound) => Me;
		public TBuilder SetVibrate (long[] pattern) => Me;
		public TBuilder SetDefaults (int defaults) => Me;
		public TBuilder SetColor (int argb) => Me;
		public TBuilder SetWhen (long when) => Me;
		public TBuilder SetShowWhen (bool show) => Me;
		public TBuilder SetNumber (int number) => Me;
		public TBuilder SetCategory (string category) => Me;
		public TBuilder SetVisibility (int visibility) => Me;
		/// <summary>
		/// Only a BigTextStyle's text is kept; any other style leaves BigText null, where Android
		/// applies whatever style is given.
		/// </summary>
		public TBuilder SetStyle (Java.Lang.Object style) { n.BigText = (style as Notification.BigTextStyle)?.Text; return Me; }
		public Notification Build () => n;
		public Notification Notification => n;
	}

	[Register ("android/app/NotificationChannel", DoNotGenerateAcw = true)]
	public class NotificationChannel : Java.Lang.Object
	{
		public NotificationChannel (string id, string name, [GeneratedEnum] NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
		public string Id { get; }
		public string Name { get; set; }
		public string Description { get; set; }
		public NotificationImportance Importance { get; set; }
		public Net.Uri Sound { get; private set; }
		public Media.AudioAttributes AudioAttributes { get; private set; }
		public bool vibrate;
		public int LockscreenVisibility { get; set; }
		public void SetSound (Net.Uri sound, Media.AudioAttributes audioAttributes) { Sound = sound; AudioAttributes = audioAttributes; }
		public void EnableVibration (bool vibration) => vibrate = vibration;
		public bool ShouldVibrate () => vibrate;
		public void SetVibrationPattern (long[] vibrationPattern) => vibrate = vibrationPattern != null;
		public void EnableLights (bool lights) { }
		public void SetShowBadge (bool showBadge) { }
	}

	[Register ("android/app/NotificationManager", DoNotGenerateAcw = true)]
	public class NotificationManager : Java.Lang.Object
	{
		static readonly Dictionary<string, NotificationChannel> channels = new Dictionary<string, NotificationChannel> ();
		public static NotificationManager FromContext (Context context) => new NotificationManager ();
		public void Notify (int id, Notification notification) => ActivityThread.Notify (id, notification);
		/// <summary>
		/// The tag is ignored here, so two notifications with the same id replace each other;
		/// Android keys notifications by tag and id together.
		/// </summary>
		public void Notify (string tag, int id, Notification notification) => ActivityThread.Notify (id, notification);
		public void Cancel (int id) => ActivityThread.CancelNotification (id);
		public void CancelAll () { lock (ActivityThread.Notifications) ActivityThread.Notifications.Clear (); }
		/// <summary>
		/// A channel with an existing id is replaced outright here; Android keeps the existing
		/// channel and updates only its name, description and, when lowered, its importance.
		/// </summary>
		public void CreateNotificationChannel (NotificationChannel channel) { lock (channels) channels [channel.Id] = channel; }
		public void DeleteNotificationChannel (string channelId) { lock (channels) channels.Remove (channelId); }
		public NotificationChannel GetNotificationChannel (string channelId) { lock (channels) return channels.TryGetValue (channelId, out var c) ? c : null; }
		/// <summary>
		/// Always true here, unlike Android, which reflects whether the user has blocked the app's
		/// notifications.
		/// </summary>
		public bool AreNotificationsEnabled () => true;
	}

	[Register ("android/app/PendingIntent", DoNotGenerateAcw = true)]
	public sealed class PendingIntent : Java.Lang.Object
	{
		PendingIntent (Context context, Intent intent, char kind) { Context = context; Intent = intent; Kind = kind; }
		public Context Context { get; }
		public Intent Intent { get; }
		/// <summary>'a' activity, 'b' broadcast, 's' service.</summary>
		public char Kind { get; }
		/// <summary>
		/// Request code and flags are ignored in all three factories, so each call makes a new
		/// PendingIntent; Android uses them to match or update an existing one.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent (context, intent, 'a');
		public static PendingIntent GetBroadcast (Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent (context, intent, 'b');
		public static PendingIntent GetService (Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent (context, intent, 's');

		/// <summary>Does what the intent was kept for: starts the activity, sends the broadcast or starts the service.</summary>
		public void Send ()
		{
			var c = Android.App.Application.Context;
			if (Kind == 'a') c.StartActivity (Intent); else if (Kind == 'b') c.SendBroadcast (Intent); else c.StartService (Intent);
		}
		public void Cancel () { }
	}

	public enum AlarmType { RtcWakeup = 0, Rtc = 1, ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

	[Register ("android/app/AlarmManager", DoNotGenerateAcw = true)]
	public class AlarmManager : Java.Lang.Object
	{
		static long Delay (AlarmType type, long at) => type == AlarmType.Rtc || type == AlarmType.RtcWakeup ? at - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds () : at - System.Environment.TickCount64;
		public void Set ([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation) => ActivityThread.Post (operation.Send, Delay (type, triggerAtMillis));
		public void SetExact ([GeneratedEnum] AlarmType type, long triggerAtMillis, PendingIntent operation) => Set (type, triggerAtMillis, operation);
		/// <summary>
		/// Does nothing here, so an alarm already posted still fires; Android removes the alarms
		/// whose intent matches.
		/// </summary>
		public void Cancel (PendingIntent operation) { }
	}

	[Register ("android/app/ActionBar", DoNotGenerateAcw = true)]
	public abstract class ActionBar : Java.Lang.Object
	{
		public string Title { get; set; }
		public virtual void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) { }
		public virtual void SetHomeButtonEnabled (bool enabled) { }
		public virtual void SetDisplayShowTitleEnabled (bool showTitle) { }
		public virtual void Hide () { }
		public virtual void Show () { }
	}
}
