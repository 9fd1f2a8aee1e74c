// Stand-in of android.app.Activity and the manifest attributes of Xamarin (ActivityAttribute,
// ServiceAttribute, BroadcastReceiverAttribute, IntentFilterAttribute): an activity runs its
// lifecycle as ActivityThread drives it, holds its content view in a window, and starts others.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum Result { Canceled = 0, FirstUser = 1, Ok = -1 }

	[AttributeUsage (AttributeTargets.Class, Inherited = false)]
	public sealed class ActivityAttribute : Attribute
	{
		public bool MainLauncher { get; set; }
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public string Name { get; set; }
		public bool Exported { get; set; }
		public bool NoHistory { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public bool HardwareAccelerated { get; set; }
		public string ParentActivity { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, Inherited = false)]
	public sealed class ServiceAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Exported { get; set; }
		public bool Enabled { get; set; } = true;
		public ForegroundService ForegroundServiceType { get; set; }
		public string Permission { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, Inherited = false)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Name { get; set; }
		public bool Exported { get; set; }
		public bool Enabled { get; set; } = true;
		public string Permission { get; set; }
		public string Label { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
		public string DataScheme { get; set; }
		public string DataHost { get; set; }
		public string DataPath { get; set; }
		public string DataMimeType { get; set; }
		public int Priority { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, Inherited = false)]
	public sealed class ApplicationAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool Debuggable { get; set; }
	}

	[Register ("android/app/Activity", DoNotGenerateAcw = true)]
	public class Activity : ContextThemeWrapper
	{
		enum State { None, Created, Started, Resumed, Paused, Stopped, Destroyed }
		State state;
		Window window;
		IMenu menu;
		internal readonly List<IFragmentHost> Hosts = new List<IFragmentHost> ();
		FragmentManager fragmentManager;

		public Activity () { }
		protected Activity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Intent Intent { get; set; }
		public bool IsFinishing { get; private set; }
		public bool IsDestroyed => state == State.Destroyed;
		internal bool IsResumed => state == State.Resumed;
		internal bool IsCreated => state != State.None;
		internal int HostState => state == State.Resumed ? 3 : state == State.Started || state == State.Paused ? 2 : state == State.Created || state == State.Stopped ? 1 : state == State.Destroyed ? -1 : 0;
		internal Activity Caller { get; private set; }
		internal object CallerFragment { get; private set; }
		internal int RequestCode { get; private set; } = -1;
		public Result ResultCode { get; private set; } = Result.Canceled;
		public Intent ResultData { get; private set; }
		public string Title { get; set; }
		public Java.Lang.ICharSequence TitleFormatted { get => Title == null ? null : new Java.Lang.String (Title); set => Title = value?.ToString (); }
		public void SetTitle (int titleId) => Title = GetString (titleId);
		public Window Window => window ??= new Window (this);
		public Application Application => (Application) Android.App.Application.Context;
		public virtual LayoutInflater LayoutInflater => LayoutInflater.From (this);
		public virtual MenuInflater MenuInflater => new MenuInflater (this);
		/// <summary>
		/// This is always null in this stub; Activity returns the focused view.
		/// </summary>
		public virtual View CurrentFocus => null;
		ScreenOrientation requestedOrientation;
		/// <summary>A landscape/portrait request turns the screen; an activity that handles orientation changes itself
		/// (ConfigurationChanges) gets OnConfigurationChanged.</summary>
		public ScreenOrientation RequestedOrientation
		{
			get => requestedOrientation;
			set {
				requestedOrientation = value;
				var turned = value is ScreenOrientation.Landscape or ScreenOrientation.SensorLandscape ? Content.Res.Orientation.Landscape
					: value is ScreenOrientation.Portrait or ScreenOrientation.SensorPortrait ? Content.Res.Orientation.Portrait : (Content.Res.Orientation?) null;
				var attr = (ActivityAttribute) Attribute.GetCustomAttribute (GetType (), typeof (ActivityAttribute));
				// When ConfigurationChanges lacks Orientation, the screen does not turn at all
				// here, whereas Android would destroy and recreate the activity in the new
				// orientation.
				if (turned is { } o && o != Resources.Configuration.Orientation && attr != null && attr.ConfigurationChanges.HasFlag (ConfigChanges.Orientation)) {
					Resources.Configuration.Orientation = o;
					ActivityThread.Post (() => OnConfigurationChanged (Resources.Configuration), 0);
				}
			}
		}
		public IWindowManager WindowManager => (IWindowManager) GetSystemService (WindowService);
		/// <summary>
		/// This is always null here, even when the theme has an action bar.
		/// </summary>
		public ActionBar ActionBar => null;
		public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager (new FragmentHost (this, null, () => Window.DecorView));
		public ComponentName CallingActivity => Caller == null ? null : new ComponentName (PackageName, Caller.GetType ().FullName);

		internal void Attach (Intent intent, Activity caller, object fragment, int requestCode, ActivityAttribute attr)
		{
			Intent = intent;
			Caller = caller;
			CallerFragment = fragment;
			RequestCode = requestCode;
			Title = attr?.Label;
			if (Title != null && Title.StartsWith ("@string/"))
				Title = Resources.GetString (Resources.GetIdentifier (Title.Substring (8), "string", null));
		}

		// ---- lifecycle, as ActivityThread drives it ----

		void Move (State s)
		{
			state = s;
			foreach (var h in Hosts.ToArray ())
				h.MoveTo (HostState);
		}

		internal void PerformCreate () { state = State.Created; OnCreate (null); Move (State.Created); OnPostCreate (null); }
		internal void PerformStart () { OnStart (); Move (State.Started); }
		internal void PerformRestart () { if (state == State.Stopped) { OnRestart (); PerformStart (); } }
		internal void PerformResume () { if (state == State.Resumed) return; if (state == State.Stopped) PerformRestart (); OnResume (); Move (State.Resumed); OnPostResume (); }
		internal void PerformPause () { if (state != State.Resumed) return; Move (State.Paused); OnPause (); }
		internal void PerformStop () { if (state != State.Started && state != State.Resumed && state != State.Paused) return; PerformPause (); Move (State.Stopped); OnStop (); }
		internal void PerformDestroy () { PerformStop (); Move (State.Destroyed); OnDestroy (); foreach (var d in ActivityThread.Dialogs.ToArray ()) if (d.Context == this) d.Dismiss (); }
		internal void PerformNewIntent (Intent intent) { OnNewIntent (intent); }

		internal void PerformActivityResult (int requestCode, Result resultCode, Intent data, object fragment)
		{
			if (fragment is IFragment f)
				f.ActivityResult (requestCode, resultCode, data);
			else
				OnActivityResult (requestCode, resultCode, data);
		}

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnPostCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnRestart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPostResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnNewIntent (Intent intent) { }
		protected virtual void OnSaveInstanceState (Bundle outState) { }
		protected virtual void OnRestoreInstanceState (Bundle savedInstanceState) { }
		protected virtual void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
		public virtual void OnConfigurationChanged (Content.Res.Configuration newConfig) { }
		public virtual void OnWindowFocusChanged (bool hasFocus) { }
		public virtual void OnAttachedToWindow () { }
		public virtual void OnUserInteraction () { }
		public virtual bool OnTouchEvent (MotionEvent e) => false;
		/// <summary>
		/// OnUserInteraction is never called here, while Activity calls it on each touch-down
		/// before dispatching.
		/// </summary>
		public virtual bool DispatchTouchEvent (MotionEvent ev) => Window.DecorView.DispatchTouchEvent (ev) || OnTouchEvent (ev);
		public virtual bool OnKeyDown ([GeneratedEnum] Keycode keyCode, KeyEvent e) => false;
		public virtual void OnLowMemory () { }

		public virtual void OnBackPressed ()
		{
			foreach (var h in Hosts)
				if (h.PopBackStack ())
					return;
			Finish ();
		}

		// ---- the window and its views ----

		public virtual void SetContentView (int layoutResID) => SetContentView (LayoutInflater.Inflate (layoutResID, null));
		public virtual void SetContentView (View view) => Window.SetContentView (view);
		public virtual void SetContentView (View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; SetContentView (view); }
		public virtual void AddContentView (View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; Window.Content.AddView (view); }
		public View FindViewById (int id) => Window.DecorView.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;
		public T RequireViewById<T> (int id) where T : View => FindViewById<T> (id) ?? throw new Java.Lang.IllegalArgumentException ("ID does not reference a View inside this Activity");

		public void RunOnUiThread (Action action)
		{
			if (ActivityThread.IsUiThread)
				action ();
			else
				ActivityThread.Post (action);
		}
		public void RunOnUiThread (Java.Lang.IRunnable action) => RunOnUiThread (action.Run);

		// ---- options menu ----

		/// <summary>The options menu, made by OnCreateOptionsMenu when first asked (as the action bar does).</summary>
		public IMenu OptionsMenu
		{
			get {
				if (menu == null) {
					menu = new Menu (this);
					OnCreateOptionsMenu (menu);
					OnPrepareOptionsMenu (menu);
				}
				return menu;
			}
		}
		public virtual bool OnCreateOptionsMenu (IMenu menu) => true;
		public virtual bool OnPrepareOptionsMenu (IMenu menu) => true;
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;
		public virtual void InvalidateOptionsMenu () => menu = null;

		// ---- starting others, finishing ----

		public override void StartActivity (Intent intent) => ActivityThread.StartFrom (this, intent, -1, null);
		public virtual void StartActivityForResult (Intent intent, int requestCode) => ActivityThread.StartFrom (this, intent, requestCode, null);
		public virtual void StartActivityForResult (Type activityType, int requestCode) => StartActivityForResult (new Intent (this, activityType), requestCode);
		internal virtual void AddInflatedFragment (object fragment, int containerId, string tag)
		{
			if (fragment is Fragment f)
				FragmentManager.BeginTransaction ().Add (containerId, f, tag).Commit ();
		}
		internal void StartForFragment (Intent intent, int requestCode, object fragment) => ActivityThread.StartFrom (this, intent, requestCode, fragment);
		public virtual void OverridePendingTransition (int enterAnim, int exitAnim) { }
		public void SetResult (Result resultCode) => ResultCode = resultCode;
		public void SetResult (Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }

		public virtual void Finish ()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			ActivityThread.Finish (this);
		}
		public void FinishAffinity () { foreach (var a in ActivityThread.Stack) a.Finish (); }
		public void FinishAndRemoveTask () => FinishAffinity ();
		public void FinishActivity (int requestCode) { foreach (var a in ActivityThread.Stack) if (a.Caller == this && a.RequestCode == requestCode) a.Finish (); }
		/// <summary>
		/// This moves nothing and always returns true.
		/// </summary>
		public bool MoveTaskToBack (bool nonRoot) => true;

		/// <summary>
		/// No dialog is shown: once the posted action runs, every permission asked for is granted
		/// and removed from ActivityThread.Denied before OnRequestPermissionsResult.
		/// </summary>
		public void RequestPermissions (string[] permissions, int requestCode)
			=> ActivityThread.Post (() => { ActivityThread.Denied.ExceptWith (permissions); OnRequestPermissionsResult (requestCode, permissions, Array.ConvertAll (permissions, p => Permission.Granted)); });
		/// <summary>
		/// This is always false here, unlike Android, which answers from the user's past denials.
		/// </summary>
		public bool ShouldShowRequestPermissionRationale (string permission) => false;

		public override string ToString () => GetType ().FullName;
	}
}
