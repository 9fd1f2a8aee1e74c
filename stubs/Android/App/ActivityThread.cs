// Stand-in of the host's activity manager and main thread (android.app.ActivityThread, the back
// stack of the ActivityManager, the main Looper's queue, the NotificationManager's and the toast
// service's lists). Public host-side API for the device (stubs/Device) and tests:
//   ActivityThread.Configure (dataDir, assetsDir, resDir, resourceType, appAssembly)  set up the app
//   ActivityThread.LauncherType (assembly)        the class marked [Activity (MainLauncher = true)]
//   ActivityThread.Start (Type | Intent | "Name")  start an activity as the launcher does (returns it)
//   ActivityThread.Current, Stack                 the shown activity, the back stack (bottom first)
//   ActivityThread.ShownDialogs, TopDialog        the dialogs on the screen (of the current activity)
//   ActivityThread.Run (action | func, timeoutMs) run on the UI thread and wait (exceptions rethrown)
//   ActivityThread.Post (action, delayMs)         queue work on the UI thread
//   ActivityThread.WaitIdle (timeoutMs, quietMs)  wait until the UI queue and HTTP calls stay quiet
//   ActivityThread.Wait (ms)                      let time pass (delayed posts and timers run)
//   ActivityThread.Back ()                        the back key: top dialog, else the activity
//   ActivityThread.Broadcast (intent)             a system broadcast (BOOT_COMPLETED, …)
//   ActivityThread.ServiceFor (action)            the app's service of that [IntentFilter] (e.g. Firebase's)
//   ActivityThread.Pick (path)                    answer the pending image picker (PendingPick) with a file
//   Records: Toasts, Dialogs (showing, all activities), Notifications (by id), Broadcasts, Intents
//   (implicit ones started), Errors (exceptions thrown on the UI thread), Services (running).
//   Device settings: Denied (permissions not granted yet; a request grants them), BatteryOptimized.
// Everything that touches activities and views runs on one dedicated UI thread whose
// SynchronizationContext is the queue, so `await` in activities continues there.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public static class ActivityThread
	{
		static readonly object gate = new object ();
		static readonly List<(long due, long seq, Action action)> queue = new List<(long, long, Action)> ();
		static readonly Stopwatch clock = Stopwatch.StartNew ();
		static readonly List<Activity> stack = new List<Activity> ();
		static readonly List<(BroadcastReceiver receiver, IntentFilter filter)> receivers = new List<(BroadcastReceiver, IntentFilter)> ();
		static Thread ui;
		static long seq, lastWork;
		static bool busy;
		static int http;

		public static readonly List<string> Toasts = new List<string> ();
		public static readonly List<Dialog> Dialogs = new List<Dialog> ();
		public static readonly SortedDictionary<int, Notification> Notifications = new SortedDictionary<int, Notification> ();
		public static readonly List<Intent> Broadcasts = new List<Intent> ();
		public static readonly List<Intent> Intents = new List<Intent> ();
		public static readonly List<Exception> Errors = new List<Exception> ();
		public static readonly Dictionary<Type, Service> Services = new Dictionary<Type, Service> ();
		/// <summary>The device's settings: permissions the user has not granted (the request dialog grants them), battery optimization of the app.</summary>
		public static readonly HashSet<string> Denied = new HashSet<string> ();
		public static bool BatteryOptimized;
		/// <summary>The picker intent (GET_CONTENT/PICK) waiting for <see cref="Pick"/>, with who asked.</summary>
		public static (Intent intent, Activity from, object fragment, int requestCode)? PendingPick { get; private set; }
		public static Assembly AppAssembly { get; private set; }

		static long Now => clock.ElapsedMilliseconds;
		public static SynchronizationContext Context { get; } = new UiContext ();
		public static bool IsUiThread => Thread.CurrentThread == ui;

		static ActivityThread ()
		{
			Handler.Poster = (a, delay) => { Post (a, delay); return true; };
			DiagnosticListener.AllListeners.Subscribe (new Watch<DiagnosticListener> (l => {
				if (l.Name == "HttpHandlerDiagnosticListener")
					l.Subscribe (new Watch<KeyValuePair<string, object>> (e => {
						if (e.Key.EndsWith ("HttpRequestOut.Start")) Interlocked.Increment (ref http);
						else if (e.Key.EndsWith ("HttpRequestOut.Stop")) { Interlocked.Decrement (ref http); Touch (); }
					}));
			}));
		}

		/// <summary>A fresh device for the app: its data folder, assets, resources and assembly (for [BroadcastReceiver]s, activities by name).
		/// What ran before is ended (activities destroyed, services stopped) and the records are cleared.</summary>
		public static void Configure (string dataDir, string assetsDir, string resDir, Type resourceClass, Assembly appAssembly = null)
		{
			if (ui != null)
				Run (() => {
					foreach (var a in Stack.Reverse ())
						Remove (a);
					foreach (var t in Services.Keys.ToArray ())
						StopService (t);
				});
			WaitIdle ();
			foreach (var list in new System.Collections.IList [] { Toasts, Dialogs, Broadcasts, Intents, Errors })
				lock (list) list.Clear ();
			lock (Notifications) Notifications.Clear ();
			lock (receivers) receivers.Clear ();
			Denied.Clear ();
			BatteryOptimized = false;
			PendingPick = null;
			Application.Configure (new AndroidHost {
				DataDir = dataDir, Assets = new Content.Res.AssetManager (assetsDir),
				Resources = new Content.Res.Resources (resDir, resourceClass),
				PackageName = appAssembly?.GetName ().Name?.ToLowerInvariant () is string n ? "com." + n : "com.app",
			});
			AppAssembly = appAssembly ?? resourceClass?.Assembly;
			Content.SharedPreferences.Reset ();
		}

		// ---- the UI thread ----

		sealed class UiContext : SynchronizationContext
		{
			public override void Post (SendOrPostCallback d, object state) => ActivityThread.Post (() => d (state));
			public override void Send (SendOrPostCallback d, object state) => Run (() => d (state));
			public override SynchronizationContext CreateCopy () => this;
		}

		sealed class Watch<T> : IObserver<T>
		{
			readonly Action<T> next;
			public Watch (Action<T> next) { this.next = next; }
			public void OnNext (T value) => next (value);
			public void OnError (Exception error) { }
			public void OnCompleted () { }
		}

		static void Touch () { lock (gate) { lastWork = Now; Monitor.PulseAll (gate); } }

		public static void Post (Action action, long delayMillis = 0)
		{
			lock (gate) {
				if (ui == null) {
					ui = new Thread (Loop) { IsBackground = true, Name = "main" };
					ui.Start ();
				}
				var item = (Now + Math.Max (0, delayMillis), ++seq, action);
				int i = queue.Count;
				while (i > 0 && queue [i - 1].due > item.Item1)
					i--;
				queue.Insert (i, item);
				lastWork = Now;
				Monitor.PulseAll (gate);
			}
		}

		static void Loop ()
		{
			SynchronizationContext.SetSynchronizationContext (Context);
			while (true) {
				Action a;
				lock (gate) {
					busy = false;
					Monitor.PulseAll (gate);
					while (queue.Count == 0 || queue [0].due > Now)
						Monitor.Wait (gate, queue.Count == 0 ? 1000 : (int) Math.Min (queue [0].due - Now, 1000));
					a = queue [0].action;
					queue.RemoveAt (0);
					busy = true;
				}
				try { a (); } catch (Exception e) { Fail (e); }
				Touch ();
			}
		}

		/// <summary>Records an exception thrown on the UI thread (a crash on a device) and goes on.</summary>
		public static void Fail (Exception e)
		{
			if (e is TargetInvocationException t && t.InnerException != null)
				e = t.InnerException;
			lock (Errors)
				Errors.Add (e);
			Console.Error.WriteLine ("error on the UI thread: " + e);
		}

		/// <summary>Runs on the UI thread and waits; an exception is rethrown to the caller. A UI thread that stays
		/// busy past timeoutMs (the app not responding) gives a TimeoutException, and the work is dropped.</summary>
		public static void Run (Action action, int timeoutMs = Timeout.Infinite) => Run<object> (() => { action (); return null; }, timeoutMs);

		public static T Run<T> (Func<T> func, int timeoutMs = Timeout.Infinite)
		{
			if (IsUiThread)
				return func ();
			var done = new ManualResetEventSlim ();
			T result = default;
			ExceptionDispatchInfo error = null;
			bool dropped = false;
			Post (() => {
				if (Volatile.Read (ref dropped))
					return;
				try { result = func (); } catch (Exception e) { error = ExceptionDispatchInfo.Capture (e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); } finally { done.Set (); }
			});
			if (!done.Wait (timeoutMs)) {
				Volatile.Write (ref dropped, true);
				throw new TimeoutException ("the UI thread is busy: the app does not respond");
			}
			error?.Throw ();
			return result;
		}

		/// <summary>Waits until nothing ran on the UI thread, no work is queued for the next quietMs and no HTTP call is out, for quietMs.</summary>
		public static bool WaitIdle (int timeoutMs = 15000, int quietMs = 150)
		{
			long end = Now + timeoutMs;
			lock (gate) {
				while (true) {
					long now = Now;
					bool quiet = !busy && (queue.Count == 0 || queue [0].due > now + quietMs) && now - lastWork >= quietMs
						&& Volatile.Read (ref http) <= 0 && ThreadPool.PendingWorkItemCount == 0;
					if (quiet)
						return true;
					if (now >= end)
						return false;
					Monitor.Wait (gate, 20);
				}
			}
		}

		/// <summary>Lets time pass: delayed posts and timers that fall due meanwhile run.</summary>
		public static void Wait (int ms) { Thread.Sleep (Math.Max (0, ms)); WaitIdle (); }

		// ---- activities ----

		public static IReadOnlyList<Activity> Stack { get { lock (stack) return stack.ToArray (); } }
		public static Activity Current { get { lock (stack) return stack.LastOrDefault (a => !a.IsFinishing); } }

		public static Type LauncherType (Assembly app)
			=> TypesOf (app).FirstOrDefault (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true);

		static IEnumerable<Type> TypesOf (Assembly asm)
		{
			if (asm == null)
				return Array.Empty<Type> ();
			try { return asm.GetTypes (); } catch (ReflectionTypeLoadException e) { return e.Types.Where (t => t != null); }
		}

		/// <summary>The app's class of that name (full name, short name or [Activity(Name)]/[Register] Java name).</summary>
		public static Type FindClass (string name)
		{
			if (string.IsNullOrEmpty (name))
				return null;
			var types = TypesOf (AppAssembly);
			return types.FirstOrDefault (t => t.FullName == name || t.GetCustomAttribute<ActivityAttribute> ()?.Name == name)
				?? types.FirstOrDefault (t => t.Name == name || t.FullName.EndsWith ("." + name));
		}

		/// <summary>Starts an activity as the launcher or the activity manager does (a new task), on the UI thread; returns it once resumed.</summary>
		public static Activity Start (Type activity) => Start (new Intent (Application.Context, activity));

		public static Activity Start (string className) => Start (FindClass (className) ?? throw new ArgumentException ("no activity class " + className));

		public static Activity Start (Intent intent) => Run (() => Launch (intent.AddFlags (ActivityFlags.NewTask), null, null, -1));

		/// <summary>Called by Context.StartActivity…: runs on the UI thread after the current message, as Android does.</summary>
		internal static void StartFrom (Context from, Intent intent, int requestCode, object fragment)
		{
			if (intent == null)
				throw new ArgumentNullException (nameof (intent));
			Post (() => Launch (intent, from as Activity, fragment, requestCode));
		}

		static Activity Launch (Intent intent, Activity from, object fragment, int requestCode)
		{
			if (intent.Action == Intent.ActionChooser && intent.GetParcelableExtra (Intent.ExtraIntent) is Intent inner)
				intent = inner;
			var type = intent.TargetType ?? FindClass (intent.Component?.ClassName) ?? FilteredActivity (intent);
			if (type == null) {
				lock (Intents)
					Intents.Add (intent);
				if (requestCode >= 0 && (intent.Action == Intent.ActionGetContent || intent.Action == Intent.ActionPick))
					PendingPick = (intent, from, fragment, requestCode);
				return null;
			}
			var attr = type.GetCustomAttribute<ActivityAttribute> ();
			var flags = intent.Flags;
			var mode = attr?.LaunchMode ?? Content.PM.LaunchMode.Multiple;
			var top = Current;
			if (flags.HasFlag (ActivityFlags.ClearTask))
				foreach (var a in Stack)
					a.Finish ();
			var existing = Stack.LastOrDefault (a => a.GetType () == type && !a.IsFinishing);
			if (existing != null && (flags.HasFlag (ActivityFlags.ClearTop) || mode == Content.PM.LaunchMode.SingleTask || mode == Content.PM.LaunchMode.SingleInstance)) {
				foreach (var a in Stack.SkipWhile (a => a != existing).Skip (1))
					Remove (a);
				return Deliver (existing, intent, false);
			}
			if (existing != null && existing == top && (flags.HasFlag (ActivityFlags.SingleTop) || mode == Content.PM.LaunchMode.SingleTop))
				return Deliver (existing, intent, false);
			if (existing != null && flags.HasFlag (ActivityFlags.ReorderToFront)) {
				top?.PerformPause ();
				lock (stack) { stack.Remove (existing); stack.Add (existing); }
				Deliver (existing, intent, true);
				top?.PerformStop ();
				return existing;
			}
			var activity = (Activity) Activator.CreateInstance (type);
			activity.Attach (intent, from, fragment, requestCode, attr);
			top?.PerformPause ();
			lock (stack)
				stack.Add (activity);
			activity.PerformCreate ();
			if (!activity.IsFinishing) {
				activity.PerformStart ();
				activity.PerformResume ();
			}
			if (top != null && top != Current) {
				top.PerformStop ();
				if (top.GetType ().GetCustomAttribute<ActivityAttribute> ()?.NoHistory == true)
					top.Finish ();
			}
			return activity;
		}

		static Activity Deliver (Activity a, Intent intent, bool restart)
		{
			a.PerformNewIntent (intent);
			if (restart)
				a.PerformRestart ();
			a.PerformResume ();
			return a;
		}

		static Type FilteredActivity (Intent intent)
		{
			if (intent.Action == null)
				return null;
			return TypesOf (AppAssembly).FirstOrDefault (t => typeof (Activity).IsAssignableFrom (t)
				&& t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (intent.Action) && f.DataScheme != null && f.DataScheme == intent.Data?.Scheme));
		}

		/// <summary>Finish: after the current message the activity leaves the stack; its result goes to the caller.</summary>
		internal static void Finish (Activity a) => Post (() => Remove (a));

		static void Remove (Activity a)
		{
			bool wasTop = a == Stack.LastOrDefault ();
			if (a.IsResumed)
				a.PerformPause ();
			lock (stack)
				if (!stack.Remove (a))
					return;
			if (a.RequestCode >= 0 && a.Caller != null && Stack.Contains (a.Caller))
				a.Caller.PerformActivityResult (a.RequestCode, a.ResultCode, a.ResultData, a.CallerFragment);
			var next = Stack.LastOrDefault ();
			if (wasTop && next != null && !next.IsResumed && !next.IsFinishing) {
				next.PerformRestart ();
				next.PerformResume ();
			}
			a.PerformStop ();
			a.PerformDestroy ();
		}

		/// <summary>The back key: cancels the top dialog, else goes to the activity's OnBackPressed.</summary>
		public static void Back () => Run (() => {
			var dialog = TopDialog;
			if (dialog != null) {
				if (dialog.IsCancelable)
					dialog.Cancel ();
				return;
			}
			Current?.OnBackPressed ();
		});

		/// <summary>The dialogs on the screen: those of the current activity (or of no activity), the top one last.</summary>
		public static IReadOnlyList<Dialog> ShownDialogs
		{
			get {
				var current = Current;
				lock (Dialogs)
					return Dialogs.Where (d => OwnerOf (d.Context) is not Activity a || a == current).ToList ();
			}
		}

		public static Dialog TopDialog => ShownDialogs.LastOrDefault ();

		static Activity OwnerOf (Context c) => c as Activity ?? (c as ContextWrapper)?.BaseContext as Activity;

		/// <summary>Answers the pending image picker with a file: RESULT_OK and the file's Uri.</summary>
		public static bool Pick (string path) => Run (() => {
			if (PendingPick is not var (intent, from, fragment, code) || from == null)
				return false;
			PendingPick = null;
			var data = new Intent ();
			data.SetData (Net.Uri.FromFile (new Java.IO.File (path)));
			if (from.IsResumed)
				from.PerformPause ();
			from.PerformActivityResult (code, Result.Ok, data, fragment);
			from.PerformResume ();
			return true;
		});

		// ---- records ----

		internal static void Record<T> (List<T> list, T item) { lock (list) list.Add (item); }

		internal static void Notify (int id, Notification n) { lock (Notifications) Notifications [id] = n; }
		internal static void CancelNotification (int id) { lock (Notifications) Notifications.Remove (id); }

		// ---- broadcasts and services ----

		internal static void Register (BroadcastReceiver r, IntentFilter f) { lock (receivers) receivers.Add ((r, f)); }
		internal static void Unregister (BroadcastReceiver r) { lock (receivers) receivers.RemoveAll (x => x.receiver == r); }

		/// <summary>Delivers a broadcast to receivers registered in code and to [BroadcastReceiver]s whose [IntentFilter] matches.</summary>
		public static void Broadcast (Intent intent)
		{
			Record (Broadcasts, intent);
			Post (() => {
				if (intent.TargetType != null) {
					((BroadcastReceiver) Activator.CreateInstance (intent.TargetType)).OnReceive (Application.Context, intent);
					return;
				}
				(BroadcastReceiver receiver, IntentFilter filter)[] list;
				lock (receivers)
					list = receivers.ToArray ();
				foreach (var (r, f) in list)
					if (f.Matches (intent))
						r.OnReceive (r.RegisteredBy ?? Application.Context, intent);
				foreach (var t in TypesOf (AppAssembly).Where (t => typeof (BroadcastReceiver).IsAssignableFrom (t) && !t.IsAbstract
						&& t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (intent.Action))))
					((BroadcastReceiver) Activator.CreateInstance (t)).OnReceive (Application.Context, intent);
			});
		}

		/// <summary>The app's service that declares an [IntentFilter] for that action (e.g. the Firebase messaging service), created if need be.</summary>
		public static Service ServiceFor (string action)
		{
			var t = TypesOf (AppAssembly).FirstOrDefault (t => typeof (Service).IsAssignableFrom (t) && !t.IsAbstract
				&& t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (action)));
			return t == null ? null : Run (() => EnsureService (t));
		}

		static Service EnsureService (Type t)
		{
			lock (Services)
				if (Services.TryGetValue (t, out var s))
					return s;
			var service = (Service) Activator.CreateInstance (t);
			lock (Services)
				Services [t] = service;
			service.PerformCreate ();
			return service;
		}

		internal static ComponentName StartService (Intent intent)
		{
			var t = intent.TargetType ?? FindClass (intent.Component?.ClassName);
			if (t == null || !typeof (Service).IsAssignableFrom (t))
				return null;
			Post (() => {
				var s = EnsureService (t);
				s.PerformStart (intent);
			});
			return new ComponentName (Application.Context.PackageName, t.FullName);
		}

		internal static bool StopService (Type t)
		{
			Service s;
			lock (Services)
				if (t == null || !Services.Remove (t, out s))
					return false;
			Post (s.PerformDestroy);
			return true;
		}
	}
}
