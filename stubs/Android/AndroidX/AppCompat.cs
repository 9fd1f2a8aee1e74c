// Stand-in of AndroidX's activity and fragment classes (ComponentActivity with its
// OnBackPressedDispatcher, FragmentActivity, AppCompatActivity, Fragment, FragmentManager,
// FragmentTransaction, DialogFragment, AppCompatDialogFragment), AppCompat's AlertDialog,
// ActionBar, Toolbar and SwitchCompat, and AndroidX.Core's ContextCompat, ActivityCompat,
// NotificationCompat and NotificationManagerCompat. They run on the same runtime as android.app's.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.Activity
{
	[Register ("androidx/activity/OnBackPressedCallback", DoNotGenerateAcw = true)]
	public abstract class OnBackPressedCallback : Java.Lang.Object
	{
		protected OnBackPressedCallback (bool enabled) { Enabled = enabled; }
		public bool Enabled { get; set; }
		public abstract void HandleOnBackPressed ();
		internal OnBackPressedDispatcher Owner;
		public void Remove () => Owner?.Callbacks.Remove (this);
	}

	[Register ("androidx/activity/OnBackPressedDispatcher", DoNotGenerateAcw = true)]
	public sealed class OnBackPressedDispatcher : Java.Lang.Object
	{
		internal readonly List<OnBackPressedCallback> Callbacks = new List<OnBackPressedCallback> ();
		readonly Action fallback;
		internal OnBackPressedDispatcher (Action fallback) { this.fallback = fallback; }
		public void AddCallback (OnBackPressedCallback callback) { callback.Owner = this; Callbacks.Add (callback); }
		/// <summary>
		/// The owner argument is ignored in this stub. In AndroidX the callback is tied to the
		/// owner's lifecycle: active only while the owner is started, and removed when it is
		/// destroyed.
		/// </summary>
		public void AddCallback (Java.Lang.Object owner, OnBackPressedCallback callback) => AddCallback (callback);
		public bool HasEnabledCallbacks () => Callbacks.Any (c => c.Enabled);
		/// <summary>The last enabled callback handles back; with none, the activity's default does.</summary>
		public void OnBackPressed ()
		{
			var c = Callbacks.LastOrDefault (c => c.Enabled);
			if (c != null) c.HandleOnBackPressed (); else fallback ();
		}
	}

	[Register ("androidx/activity/ComponentActivity", DoNotGenerateAcw = true)]
	public class ComponentActivity : Android.App.Activity
	{
		OnBackPressedDispatcher dispatcher;
		public ComponentActivity () { }
		protected ComponentActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public OnBackPressedDispatcher OnBackPressedDispatcher => dispatcher ??= new OnBackPressedDispatcher (() => base.OnBackPressed ());
		public override void OnBackPressed () => OnBackPressedDispatcher.OnBackPressed ();
	}
}

namespace AndroidX.Fragment.App
{
	[Register ("androidx/fragment/app/Fragment", DoNotGenerateAcw = true)]
	public class Fragment : FragmentCore<FragmentActivity, FragmentManager>
	{
		public Fragment () { }
		public Fragment (int contentLayoutId) { ContentLayoutId = contentLayoutId; }
		protected Fragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		int ContentLayoutId;
		internal override FragmentManager Wrap (FragmentHost host) => new FragmentManager (host);
		public FragmentManager ParentFragmentManager => FragmentManager ?? throw new Java.Lang.IllegalStateException ($"Fragment {this} not associated with a fragment manager.");
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
			=> ContentLayoutId != 0 ? inflater.Inflate (ContentLayoutId, container, false) : null;
		public Java.Lang.Object ViewLifecycleOwner => this;
	}

	[Register ("androidx/fragment/app/FragmentManager", DoNotGenerateAcw = true)]
	public class FragmentManager : FragmentManagerCore<Fragment, FragmentTransaction>
	{
		internal FragmentManager (FragmentHost host) : base (host) { }
		internal override FragmentTransaction NewTransaction () => new FragmentTransaction (Host);
	}

	[Register ("androidx/fragment/app/FragmentTransaction", DoNotGenerateAcw = true)]
	public class FragmentTransaction : FragmentTransactionCore<FragmentTransaction, Fragment>
	{
		internal FragmentTransaction (FragmentHost host) : base (host) { }
		public const int TransitFragmentOpen = 4097, TransitFragmentClose = 8194, TransitFragmentFade = 4099;
	}

	[Register ("androidx/fragment/app/DialogFragment", DoNotGenerateAcw = true)]
	public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
	{
		public const int StyleNormal = 0, StyleNoTitle = 1, StyleNoFrame = 2, StyleNoInput = 3;
		public DialogFragment () { }
		protected DialogFragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Dialog Dialog => ShownDialog;
		public Dialog RequireDialog () => Dialog ?? throw new Java.Lang.IllegalStateException ($"DialogFragment {this} does not have a Dialog.");
		public bool Cancelable { get => DialogCancelable; set => DialogCancelable = value; }
		public bool ShowsDialog { get; set; } = true;
		/// <summary>
		/// Empty in this stub. In AndroidX the style and theme shape the dialog that OnCreateDialog
		/// builds.
		/// </summary>
		public void SetStyle (int style, int theme) { }
		public void Show (FragmentManager manager, string tag) => manager.BeginTransaction ().Add (this, tag).Commit ();
		public int Show (FragmentTransaction transaction, string tag) => ShowDialog (transaction.Add (this, tag).Commit ());
		public void ShowNow (FragmentManager manager, string tag) => Show (manager, tag);
		public virtual void Dismiss () => DismissDialog ();
		public void DismissAllowingStateLoss () => DismissDialog ();
		public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (RequireContext ());
		public virtual void OnCancel (IDialogInterface dialog) { }
		public virtual void OnDismiss (IDialogInterface dialog) { }
		internal override Dialog MakeDialog () => ShowsDialog ? OnCreateDialog (null) : null;
		internal override void DialogClosed (Dialog dialog, bool canceled) { if (canceled) OnCancel (dialog); OnDismiss (dialog); }
	}

	[Register ("androidx/fragment/app/FragmentActivity", DoNotGenerateAcw = true)]
	public class FragmentActivity : AndroidX.Activity.ComponentActivity
	{
		FragmentManager manager;
		public FragmentActivity () { }
		protected FragmentActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public FragmentManager SupportFragmentManager => manager ??= new FragmentManager (new FragmentHost (this, null, () => Window.DecorView));
		internal override void AddInflatedFragment (object fragment, int containerId, string tag)
		{
			if (fragment is Fragment f) SupportFragmentManager.BeginTransaction ().Add (containerId, f, tag).Commit ();
			else base.AddInflatedFragment (fragment, containerId, tag);
		}
	}
}

namespace AndroidX.AppCompat.App
{
	using AndroidX.Fragment.App;

	[Register ("androidx/appcompat/app/ActionBar", DoNotGenerateAcw = true)]
	public class ActionBar : Java.Lang.Object
	{
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public bool IsShowing { get; private set; } = true;
		/// <summary>
		/// These setters do nothing in this stub, while AppCompat's ActionBar changes what the bar
		/// displays.
		/// </summary>
		public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) { }
		public void SetHomeButtonEnabled (bool enabled) { }
		public void SetDisplayShowTitleEnabled (bool showTitle) { }
		public void SetDisplayShowHomeEnabled (bool showHome) { }
		public void SetHomeAsUpIndicator (int resId) { }
		public void SetHomeAsUpIndicator (Android.Graphics.Drawables.Drawable indicator) { }
		public void SetBackgroundDrawable (Android.Graphics.Drawables.Drawable d) { }
		public void Hide () => IsShowing = false;
		public void Show () => IsShowing = true;
	}

	[Register ("androidx/appcompat/app/AppCompatActivity", DoNotGenerateAcw = true)]
	public class AppCompatActivity : FragmentActivity
	{
		public AppCompatActivity () { }
		protected AppCompatActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public ActionBar SupportActionBar { get; private set; } = new ActionBar ();
		/// <summary>The toolbar acting as action bar: its menu is the options menu's place.</summary>
		public Widget.Toolbar SupportToolbar { get; private set; }
		public void SetSupportActionBar (Widget.Toolbar toolbar) { SupportToolbar = toolbar; SupportActionBar = toolbar == null ? null : new ActionBar (); }
		public virtual bool OnSupportNavigateUp () { OnBackPressed (); return true; }
		public void SupportInvalidateOptionsMenu () => InvalidateOptionsMenu ();
		/// <summary>
		/// Returns true for any feature id. In AppCompat the result says whether the feature was
		/// applied, and it can be false.
		/// </summary>
		public bool SupportRequestWindowFeature (int featureId) => true;
	}

	public static class AppCompatDelegate
	{
		public static bool CompatVectorFromResourcesEnabled { get; set; }
		public static int DefaultNightMode { get; set; }
	}

	[Register ("androidx/appcompat/app/AppCompatDialog", DoNotGenerateAcw = true)]
	public class AppCompatDialog : Dialog
	{
		public AppCompatDialog (Context context) : base (context) { }
		/// <summary>
		/// The theme is ignored in this stub, unlike AppCompat, which builds the dialog with it.
		/// </summary>
		public AppCompatDialog (Context context, int theme) : base (context) { }
	}

	[Register ("androidx/appcompat/app/AlertDialog", DoNotGenerateAcw = true)]
	public class AlertDialog : AppCompatDialog
	{
		internal AlertParams P;
		protected AlertDialog (Context context) : base (context) { }
		protected AlertDialog (Context context, int themeResId) : base (context) { }
		public override string MessageText => P?.Message;
		public override void SetTitle (string title) { base.SetTitle (title); if (FindViewById (Android.Resource.Id.Title) is Android.Widget.TextView t) { t.Text = title ?? ""; t.Visibility = title == null ? ViewStates.Gone : ViewStates.Visible; } }
		public void SetMessage (string message) { if (P != null) P.Message = message; if (FindViewById (Android.Resource.Id.Message) is Android.Widget.TextView t) { t.Text = message ?? ""; t.Visibility = ViewStates.Visible; } }
		/// <summary>
		/// Any value other than -1 or -2 gives the third button here. AppCompat returns the neutral
		/// button only for -3 and null for other values.
		/// </summary>
		public Android.Widget.Button GetButton (int whichButton) => FindViewById<Android.Widget.Button> (whichButton == -1 ? Android.Resource.Id.Button1 : whichButton == -2 ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3);

		public class Builder : AlertDialogBuilderCore<Builder, AlertDialog>
		{
			public Builder (Context context) : base (context) { }
			public Builder (Context context, int themeResId) : base (context) { }
			internal override AlertDialog NewDialog () => new AlertDialog (P.Context) { P = P };
		}
	}

	[Register ("androidx/appcompat/app/AppCompatDialogFragment", DoNotGenerateAcw = true)]
	public class AppCompatDialogFragment : DialogFragment
	{
		public AppCompatDialogFragment () { }
		protected AppCompatDialogFragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public override Dialog OnCreateDialog (Bundle savedInstanceState) => new AppCompatDialog (RequireContext ());
	}
}

namespace AndroidX.AppCompat.Widget
{
	using Android.Widget;

	/// <summary>A toolbar: title, navigation click, and a menu whose item clicks it raises.</summary>
	[Register ("androidx/appcompat/widget/Toolbar", DoNotGenerateAcw = true)]
	public class Toolbar : ViewGroup
	{
		public Toolbar (Context context) : base (context) { }
		public Toolbar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Toolbar (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		protected Toolbar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		IMenu menu;
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public IMenu Menu => menu ??= new Android.Views.Menu (Context);
		public void InflateMenu (int resId) => new MenuInflater (Context).Inflate (resId, Menu);
		public void SetTitle (int resId) => Title = Context.GetString (resId);
		/// <summary>
		/// The colour and navigation icon setters are empty in this stub, whereas the real Toolbar
		/// draws them.
		/// </summary>
		public void SetTitleTextColor (Android.Graphics.Color color) { }
		public void SetNavigationIcon (int resId) { }
		public void SetNavigationIcon (Android.Graphics.Drawables.Drawable icon) { }
		public event EventHandler<NavigationClickEventArgs> NavigationClick;
		public event EventHandler<MenuItemClickEventArgs> MenuItemClick;
		public void SetNavigationOnClickListener (View.IOnClickListener l) { if (l != null) NavigationClick += (s, e) => l.OnClick (this); }
		public void ClickNavigation () => NavigationClick?.Invoke (this, new NavigationClickEventArgs ());
		/// <summary>A menu item tapped; false when nobody handles it.</summary>
		public bool ClickMenuItem (IMenuItem item)
		{
			if (MenuItemClick == null) return false;
			var e = new MenuItemClickEventArgs (true, item);
			MenuItemClick (this, e);
			return e.Handled;
		}

		public class NavigationClickEventArgs : EventArgs { }
		public class MenuItemClickEventArgs : EventArgs
		{
			public MenuItemClickEventArgs (bool handled, IMenuItem item) { Handled = handled; Item = item; }
			public bool Handled { get; set; }
			public IMenuItem Item { get; }
		}
	}

	[Register ("androidx/appcompat/widget/SwitchCompat", DoNotGenerateAcw = true)]
	public class SwitchCompat : CompoundButton
	{
		public SwitchCompat (Context context) : base (context) { }
		public SwitchCompat (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SwitchCompat (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected SwitchCompat (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public string TextOn { get; set; }
		public string TextOff { get; set; }
		public bool ShowText { get; set; }
	}

	[Register ("androidx/appcompat/widget/AppCompatTextView", DoNotGenerateAcw = true)]
	public class AppCompatTextView : TextView
	{
		public AppCompatTextView (Context context) : base (context) { }
		public AppCompatTextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AppCompatTextView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AppCompatTextView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("androidx/appcompat/widget/AppCompatImageView", DoNotGenerateAcw = true)]
	public class AppCompatImageView : ImageView
	{
		public AppCompatImageView (Context context) : base (context) { }
		public AppCompatImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public AppCompatImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AppCompatImageView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

}

namespace AndroidX.Core.Content
{
	public static class ContextCompat
	{
		public static Permission CheckSelfPermission (Context context, string permission) => context.CheckSelfPermission (permission);
		public static Android.Graphics.Color GetColor (Context context, int id) => context.Resources.GetColor (id);
		public static Android.Graphics.Drawables.Drawable GetDrawable (Context context, int id) => context.Resources.GetDrawable (id);
		public static void StartForegroundService (Context context, Intent intent) => context.StartForegroundService (intent);
		/// <summary>
		/// options is dropped here, whereas ContextCompat passes it on to the activity start.
		/// </summary>
		public static void StartActivity (Context context, Intent intent, Bundle options) => context.StartActivity (intent);
		/// <summary>
		/// Returns only the primary directory, in a one-element array. ContextCompat returns every
		/// external files directory, secondary storage included.
		/// </summary>
		public static Java.IO.File[] GetExternalFilesDirs (Context context, string type) => new [] { context.GetExternalFilesDir (type) };
	}
}

namespace AndroidX.Core.App
{
	public static class ActivityCompat
	{
		public static void RequestPermissions (Android.App.Activity activity, string[] permissions, int requestCode) => activity.RequestPermissions (permissions, requestCode);
		/// <summary>
		/// Always false in this stub, whereas ActivityCompat asks the system whether a rationale
		/// should be shown.
		/// </summary>
		public static bool ShouldShowRequestPermissionRationale (Android.App.Activity activity, string permission) => false;
		public static void FinishAffinity (Android.App.Activity activity) => activity.FinishAffinity ();
	}

	public class NotificationCompat : Java.Lang.Object
	{
		public const int PriorityMin = -2, PriorityLow = -1, PriorityDefault = 0, PriorityHigh = 1, PriorityMax = 2;
		public const int DefaultAll = -1, DefaultSound = 1, DefaultVibrate = 2, VisibilityPublic = 1, VisibilityPrivate = 0;
		public const string CategoryMessage = "msg", CategoryService = "service";

		public class Builder : NotificationBuilderCore<Builder>
		{
			public Builder (Context context) : base (context, null) { }
			public Builder (Context context, string channelId) : base (context, channelId) { }
		}

		public class BigTextStyle : Notification.BigTextStyle { }
	}

	public sealed class NotificationManagerCompat : Java.Lang.Object
	{
		public static NotificationManagerCompat From (Context context) => new NotificationManagerCompat ();
		public void Notify (int id, Notification notification) => new NotificationManager ().Notify (id, notification);
		public void Cancel (int id) => new NotificationManager ().Cancel (id);
		public void CancelAll () => new NotificationManager ().CancelAll ();
		/// <summary>
		/// Always true here, whereas NotificationManagerCompat reports whether the user has blocked
		/// the app's notifications.
		/// </summary>
		public bool AreNotificationsEnabled () => true;
	}
}

namespace AndroidX.Core.View
{
	public static class ViewCompat
	{
		public static void SetElevation (Android.Views.View view, float elevation) => view.Elevation = elevation;
	}
}

namespace AndroidX.Legacy.Content
{
	[Register ("androidx/legacy/content/WakefulBroadcastReceiver", DoNotGenerateAcw = true)]
	public abstract class WakefulBroadcastReceiver : BroadcastReceiver
	{
		/// <summary>
		/// Starts the service without taking a wake lock, unlike AndroidX, which holds one until
		/// CompleteWakefulIntent. That method returns true here for any intent, where AndroidX
		/// gives false when the intent carries no wake lock.
		/// </summary>
		public static ComponentName StartWakefulService (Context context, Intent intent) => context.StartService (intent);
		public static bool CompleteWakefulIntent (Intent intent) => true;
	}
}

namespace AndroidX.Legacy.App
{
	public class ActionBarDrawerToggle : Java.Lang.Object { }
}
