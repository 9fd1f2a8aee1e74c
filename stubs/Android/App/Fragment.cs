// Stand-in of android.app.Fragment, DialogFragment, FragmentManager and FragmentTransaction, and the
// engine that AndroidX's fragments share with them (FragmentCore, FragmentManagerCore,
// FragmentTransactionCore): a transaction runs when committed; each added fragment is raised to its
// host's state (OnAttach, OnCreate, OnCreateView into its container, OnViewCreated,
// OnActivityCreated, OnStart, OnResume) and lowered again when removed; a dialog fragment shows the
// dialog made by OnCreateDialog (holding the view of OnCreateView).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	internal interface IFragmentHost
	{
		void MoveTo (int state);
		bool PopBackStack ();
	}

	internal interface IFragment
	{
		FragmentState S { get; }
		void Attach (Activity a);
		void Create ();
		View CreateView (LayoutInflater inflater, ViewGroup container);
		void ViewCreated (View view);
		void Start ();
		void Resume ();
		void Pause ();
		void Stop ();
		void Destroy ();
		void HiddenChanged (bool hidden);
		void ActivityResult (int requestCode, Result resultCode, Intent data);
		Dialog MakeDialog ();
		void DialogClosed (Dialog dialog, bool canceled);
	}

	internal sealed class FragmentState
	{
		public FragmentHost Host, Child;
		public int ContainerId, State, BackStackId = -1;
		public string Tag;
		public bool Hidden, Cancelable = true;
		public View View;
		public Dialog Dialog;
	}

	/// <summary>The fragments of an activity or of a parent fragment, raised and lowered with it.</summary>
	internal sealed class FragmentHost : IFragmentHost
	{
		public readonly Activity Activity;
		readonly Func<View> root;
		readonly IFragment parent;
		public readonly List<IFragment> Added = new List<IFragment> ();
		public readonly List<List<(char op, IFragment f)>> Back = new List<List<(char, IFragment)>> ();

		public FragmentHost (Activity activity, IFragment parent, Func<View> root)
		{
			Activity = activity;
			this.parent = parent;
			this.root = root;
			if (parent == null)
				activity.Hosts.Add (this);
		}

		int State => parent == null ? Activity.HostState : parent.S.State;

		public void MoveTo (int state)
		{
			foreach (var f in Added.ToArray ())
				Move (f, state);
		}

		void Move (IFragment f, int target)
		{
			var s = f.S;
			if (s.State < 1 && target >= 1) {
				s.State = 1;
				f.Attach (Activity);
				f.Create ();
				var container = s.ContainerId == 0 ? null : root ()?.FindViewById (s.ContainerId) as ViewGroup
					?? throw new Java.Lang.IllegalArgumentException ($"No view found for id 0x{s.ContainerId:x} ({Activity.Resources.Lookup (s.ContainerId)?.name}) for fragment {f}");
				// as onGetLayoutInflater does, the dialog exists before the view (OnCreateView may use Dialog.Window)
				s.Dialog = f.MakeDialog ();
				s.View = f.CreateView (LayoutInflater.From (Activity), container);
				if (s.Dialog != null) {
					s.Dialog.SetCancelable (s.Cancelable);
					s.Dialog.Closed += canceled => { f.DialogClosed (s.Dialog, canceled); if (Added.Contains (f)) Dismiss (f); };
					if (s.View != null)
						s.Dialog.SetContentView (s.View);
				} else if (s.View != null && container != null)
					container.AddView (s.View);
				if (s.View != null && s.Hidden)
					s.View.Visibility = ViewStates.Gone;
				f.ViewCreated (s.View);
			}
			if (s.State < 2 && target >= 2) {
				s.State = 2;
				f.Start ();
				s.Dialog?.Show ();
			}
			if (s.State < 3 && target >= 3) {
				s.State = 3;
				f.Resume ();
			}
			s.Child?.MoveTo (Math.Min (target, s.State));
			if (s.State > 2 && target <= 2) {
				s.State = 2;
				f.Pause ();
			}
			if (s.State > 1 && target <= 1) {
				s.State = 1;
				f.Stop ();
				s.Dialog?.Hide ();
			}
			if (s.State > 0 && target <= 0) {
				s.State = 0;
				(s.View?.Parent as ViewGroup)?.RemoveView (s.View);
				if (s.Dialog != null && s.Dialog.IsShowing)
					s.Dialog.Dismiss ();
				f.Destroy ();
				s.View = null;
			}
		}

		public void Add (IFragment f, int containerId, string tag)
		{
			f.S.Host = this;
			f.S.ContainerId = containerId;
			f.S.Tag = tag ?? f.S.Tag;
			Added.Remove (f);
			Added.Add (f);
			Move (f, State);
		}

		public void Remove (IFragment f)
		{
			Added.Remove (f);
			Move (f, 0);
		}

		public void SetHidden (IFragment f, bool hidden)
		{
			f.S.Hidden = hidden;
			if (f.S.View != null)
				f.S.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			f.HiddenChanged (hidden);
		}

		public void Execute (List<(char op, IFragment f, int container, string tag)> ops, bool backStack)
		{
			var done = new List<(char, IFragment)> ();
			foreach (var (op, f, container, tag) in ops) {
				if (op == 'r') {
					foreach (var g in Added.Where (g => g.S.ContainerId == container && g != f).ToArray ()) {
						Remove (g);
						done.Add (('d', g));
					}
				}
				switch (op) {
				case 'a': case 'r': Add (f, container, tag); done.Add (('a', f)); break;
				case 'd': Remove (f); done.Add (('d', f)); break;
				case 'h': SetHidden (f, true); done.Add (('h', f)); break;
				case 's': SetHidden (f, false); done.Add (('s', f)); break;
				}
			}
			if (backStack)
				Back.Add (done);
		}

		/// <summary>A dialog fragment goes: the back stack is popped down to and with the entry that showed it, else it is removed.</summary>
		public void Dismiss (IFragment f)
		{
			int id = f.S.BackStackId;
			f.S.BackStackId = -1;
			if (id >= 0)
				while (Back.Count > id && PopBackStack ()) { }
			else if (Added.Contains (f))
				Remove (f);
		}

		public bool PopBackStack ()
		{
			if (Back.Count == 0)
				return false;
			var ops = Back [Back.Count - 1];
			Back.RemoveAt (Back.Count - 1);
			for (int i = ops.Count - 1; i >= 0; i--) {
				var (op, f) = ops [i];
				switch (op) {
				case 'a': Remove (f); break;
				case 'd': Add (f, f.S.ContainerId, f.S.Tag); break;
				case 'h': SetHidden (f, false); break;
				case 's': SetHidden (f, true); break;
				}
			}
			return true;
		}
	}

	/// <summary>What android.app.Fragment and AndroidX's Fragment have in common.</summary>
	public abstract class FragmentCore<TActivity, TManager> : Java.Lang.Object, IFragment
		where TActivity : Activity where TManager : class
	{
		readonly FragmentState s = new FragmentState ();
		TManager child;
		FragmentState IFragment.S => s;
		internal abstract TManager Wrap (FragmentHost host);

		protected FragmentCore () { }
		protected FragmentCore (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Bundle Arguments { get; set; }
		public TActivity Activity => s.Host?.Activity as TActivity;
		public Context Context => s.Host?.Activity;
		public View View => s.View;
		public string Tag => s.Tag;
		public int Id => s.ContainerId;
		public bool IsAdded => s.Host != null && s.Host.Added.Contains (this);
		public bool IsVisible => IsAdded && !s.Hidden && s.View != null;
		public bool IsHidden => s.Hidden;
		/// <summary>
		/// Unlike Android, where isDetached is true only after a detach, any fragment that is not
		/// added counts as detached in this stub, including one never added.
		/// </summary>
		public bool IsDetached => !IsAdded;
		public bool IsRemoving => !IsAdded && s.State > 0;
		public bool IsResumed => s.State == 3;
		/// <summary>
		/// Only stored: this stub never reads RetainInstance.
		/// </summary>
		public bool RetainInstance { get; set; }
		public bool UserVisibleHint { get; set; } = true;
		public Content.Res.Resources Resources => (Context ?? Application.Context).Resources;
		public TManager FragmentManager => s.Host == null ? null : Wrap (s.Host);
		public TManager ChildFragmentManager => child ??= Wrap (s.Child = new FragmentHost (s.Host?.Activity ?? throw new Java.Lang.IllegalStateException ("Fragment not attached"), this, () => s.View));
		public string GetString (int resId) => Resources.GetString (resId);
		public string GetString (int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString (resId, formatArgs);
		public TActivity RequireActivity () => Activity ?? throw new Java.Lang.IllegalStateException ($"Fragment {this} not attached to an activity.");
		public Context RequireContext () => RequireActivity ();
		public View RequireView () => View ?? throw new Java.Lang.IllegalStateException ($"Fragment {this} did not return a View from onCreateView()");
		public Bundle RequireArguments () => Arguments ?? throw new Java.Lang.IllegalStateException ($"Fragment {this} does not have any arguments.");
		/// <summary>
		/// Ignored in this stub, while Android uses it to decide whether OnCreateOptionsMenu is
		/// called.
		/// </summary>
		public void SetHasOptionsMenu (bool hasMenu) { }
		public void StartActivity (Intent intent) => RequireActivity ().StartActivity (intent);
		public void StartActivityForResult (Intent intent, int requestCode) => RequireActivity ().StartForFragment (intent, requestCode, this);
		/// <summary>
		/// No one is asked here: the permissions leave ActivityThread.Denied and every one is
		/// reported as granted. Android instead shows the system request and reports what the user
		/// chose.
		/// </summary>
		public void RequestPermissions (string[] permissions, int requestCode)
			=> ActivityThread.Post (() => { ActivityThread.Denied.ExceptWith (permissions); OnRequestPermissionsResult (requestCode, permissions, Array.ConvertAll (permissions, p => Content.PM.Permission.Granted)); });

		public virtual void OnAttach (Context context) { }
		public virtual void OnAttach (Activity activity) { }
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnStart () { }
		public virtual void OnResume () { }
		public virtual void OnPause () { }
		public virtual void OnStop () { }
		public virtual void OnDestroyView () { }
		public virtual void OnDestroy () { }
		public virtual void OnDetach () { }
		public virtual void OnHiddenChanged (bool hidden) { }
		public virtual void OnActivityResult (int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, [GeneratedEnum] Content.PM.Permission[] grantResults) { }
		public virtual void OnCreateOptionsMenu (IMenu menu, MenuInflater inflater) { }
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;

		void IFragment.Attach (Activity a) { OnAttach ((Context) a); OnAttach (a); }
		/// <summary>
		/// Always null in this stub, so OnCreate never gets a saved state. Android passes the saved
		/// Bundle when it recreates a fragment.
		/// </summary>
		void IFragment.Create () => OnCreate (null);
		View IFragment.CreateView (LayoutInflater inflater, ViewGroup container) => OnCreateView (inflater, container, null);
		void IFragment.ViewCreated (View view) { if (view != null) OnViewCreated (view, null); OnActivityCreated (null); }
		void IFragment.Start () => OnStart ();
		void IFragment.Resume () => OnResume ();
		void IFragment.Pause () => OnPause ();
		void IFragment.Stop () => OnStop ();
		void IFragment.Destroy () { OnDestroyView (); OnDestroy (); OnDetach (); }
		void IFragment.HiddenChanged (bool hidden) => OnHiddenChanged (hidden);
		void IFragment.ActivityResult (int requestCode, Result resultCode, Intent data) => OnActivityResult (requestCode, resultCode, data);
		Dialog IFragment.MakeDialog () => MakeDialog ();
		void IFragment.DialogClosed (Dialog dialog, bool canceled) => DialogClosed (dialog, canceled);
		internal virtual Dialog MakeDialog () => null;
		internal virtual void DialogClosed (Dialog dialog, bool canceled) { }

		// what DialogFragment adds, kept here so both families share it
		internal bool DialogCancelable { get => s.Cancelable; set { s.Cancelable = value; s.Dialog?.SetCancelable (value); } }
		internal Dialog ShownDialog => s.Dialog;
		internal int ShowDialog (int backStackId) => s.BackStackId = backStackId;
		internal void DismissDialog () => s.Host?.Dismiss (this);
		public override string ToString () => GetType ().Name + (s.Tag != null ? " tag=" + s.Tag : "");
	}

	public abstract class FragmentManagerCore<TFragment, TTransaction> : Java.Lang.Object where TFragment : class
	{
		internal readonly FragmentHost Host;
		internal FragmentManagerCore (FragmentHost host) { Host = host; }
		internal abstract TTransaction NewTransaction ();
		public TTransaction BeginTransaction () => NewTransaction ();
		public TFragment FindFragmentByTag (string tag) => Host.Added.LastOrDefault (f => f.S.Tag == tag) as TFragment;
		public TFragment FindFragmentById (int id) => Host.Added.LastOrDefault (f => f.S.ContainerId == id) as TFragment;
		public IList<TFragment> Fragments => Host.Added.OfType<TFragment> ().ToList ();
		public int BackStackEntryCount => Host.Back.Count;
		public void PopBackStack () => ActivityThread.Post (() => Host.PopBackStack ());
		public bool PopBackStackImmediate () => Host.PopBackStack ();
		/// <summary>
		/// Always false, since commits here run at once and nothing is left pending. Android
		/// returns true when pending transactions were run.
		/// </summary>
		public bool ExecutePendingTransactions () => false;
		public bool IsDestroyed => Host.Activity.IsDestroyed;
		public override bool Equals (object obj) => obj is FragmentManagerCore<TFragment, TTransaction> m && m.Host == Host;
		public override int GetHashCode () => Host.GetHashCode ();
	}

	public abstract class FragmentTransactionCore<TSelf, TFragment> : Java.Lang.Object where TSelf : FragmentTransactionCore<TSelf, TFragment> where TFragment : class
	{
		readonly FragmentHost host;
		readonly List<(char, IFragment, int, string)> ops = new List<(char, IFragment, int, string)> ();
		bool backStack, committed;
		internal FragmentTransactionCore (FragmentHost host) { this.host = host; }

		TSelf Op (char op, TFragment f, int container = 0, string tag = null) { ops.Add ((op, (IFragment) f, container, tag)); return (TSelf) this; }
		public TSelf Add (int containerViewId, TFragment fragment) => Op ('a', fragment, containerViewId);
		public TSelf Add (int containerViewId, TFragment fragment, string tag) => Op ('a', fragment, containerViewId, tag);
		public TSelf Add (TFragment fragment, string tag) => Op ('a', fragment, 0, tag);
		public TSelf Replace (int containerViewId, TFragment fragment) => Op ('r', fragment, containerViewId);
		public TSelf Replace (int containerViewId, TFragment fragment, string tag) => Op ('r', fragment, containerViewId, tag);
		public TSelf Remove (TFragment fragment) => Op ('d', fragment);
		public TSelf Hide (TFragment fragment) => Op ('h', fragment);
		public TSelf Show (TFragment fragment) => Op ('s', fragment);
		/// <summary>
		/// Unlike Android's Detach, which keeps the fragment managed and destroys only its view,
		/// this stub removes the fragment and runs it down to OnDetach.
		/// </summary>
		public TSelf Detach (TFragment fragment) => Op ('d', fragment);
		public TSelf Attach (TFragment fragment) => Op ('a', fragment, ((IFragment) fragment).S.ContainerId, ((IFragment) fragment).S.Tag);
		/// <summary>
		/// The name is ignored.
		/// </summary>
		public TSelf AddToBackStack (string name) { backStack = true; return (TSelf) this; }
		/// <summary>
		/// Animations and transitions are ignored in this stub.
		/// </summary>
		public TSelf SetCustomAnimations (int enter, int exit) => (TSelf) this;
		public TSelf SetCustomAnimations (int enter, int exit, int popEnter, int popExit) => (TSelf) this;
		public TSelf SetTransition (int transit) => (TSelf) this;
		public TSelf SetReorderingAllowed (bool reorderingAllowed) => (TSelf) this;
		public bool IsEmpty => ops.Count == 0;

		/// <summary>Runs the transaction now (Android runs it soon after; the order of effects is kept).</summary>
		public int Commit ()
		{
			if (committed)
				throw new Java.Lang.IllegalStateException ("commit already called");
			committed = true;
			host.Execute (ops, backStack);
			return backStack ? host.Back.Count - 1 : -1;
		}
		public int CommitAllowingStateLoss () => Commit ();
		/// <summary>
		/// Android's CommitNow throws when AddToBackStack was called; this stub accepts it and
		/// pushes the entry.
		/// </summary>
		public void CommitNow () => Commit ();
		public void CommitNowAllowingStateLoss () => Commit ();
	}

	[Register ("android/app/Fragment", DoNotGenerateAcw = true)]
	public class Fragment : FragmentCore<Activity, FragmentManager>
	{
		public Fragment () { }
		protected Fragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		internal override FragmentManager Wrap (FragmentHost host) => new FragmentManager (host);
	}

	[Register ("android/app/FragmentManager", DoNotGenerateAcw = true)]
	public class FragmentManager : FragmentManagerCore<Fragment, FragmentTransaction>
	{
		internal FragmentManager (FragmentHost host) : base (host) { }
		internal override FragmentTransaction NewTransaction () => new FragmentTransaction (Host);
	}

	[Register ("android/app/FragmentTransaction", DoNotGenerateAcw = true)]
	public class FragmentTransaction : FragmentTransactionCore<FragmentTransaction, Fragment>
	{
		internal FragmentTransaction (FragmentHost host) : base (host) { }
	}

	public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2, NoInput = 3 }

	[Register ("android/app/DialogFragment", DoNotGenerateAcw = true)]
	public class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
	{
		public DialogFragment () { }
		protected DialogFragment (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Dialog Dialog => ShownDialog;
		public bool Cancelable { get => DialogCancelable; set => DialogCancelable = value; }
		public bool ShowsDialog { get; set; } = true;
		/// <summary>
		/// Style and theme are ignored in this stub.
		/// </summary>
		public void SetStyle (DialogFragmentStyle style, int theme) { }
		public void Show (FragmentManager manager, string tag) => manager.BeginTransaction ().Add (this, tag).Commit ();
		public int Show (FragmentTransaction transaction, string tag) => ShowDialog (transaction.Add (this, tag).Commit ());
		public virtual void Dismiss () => DismissDialog ();
		public void DismissAllowingStateLoss () => DismissDialog ();
		public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (Activity);
		public virtual void OnCancel (IDialogInterface dialog) { }
		public virtual void OnDismiss (IDialogInterface dialog) { }
		internal override Dialog MakeDialog () => ShowsDialog ? OnCreateDialog (null) : null;
		internal override void DialogClosed (Dialog dialog, bool canceled) { if (canceled) OnCancel (dialog); OnDismiss (dialog); }
	}
}
