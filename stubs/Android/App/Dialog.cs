// Stand-in of android.app.Dialog, AlertDialog (with the builder that AndroidX's AlertDialog shares,
// AlertDialogBuilderCore) and android.content.IDialogInterface with its listeners. A shown dialog is
// in ActivityThread.Dialogs until dismissed; an alert dialog is made of plain views (title, message,
// custom view, buttons with the framework's ids) so the device prints it and taps its buttons.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
	[Register ("android/content/DialogInterface", "", "")]
	public interface IDialogInterface : IJavaObject
	{
		void Cancel ();
		void Dismiss ();
	}

	[Register ("android/content/DialogInterface$OnClickListener", "", "")]
	public interface IDialogInterfaceOnClickListener : IJavaObject { void OnClick (IDialogInterface dialog, int which); }

	[Register ("android/content/DialogInterface$OnCancelListener", "", "")]
	public interface IDialogInterfaceOnCancelListener : IJavaObject { void OnCancel (IDialogInterface dialog); }

	[Register ("android/content/DialogInterface$OnDismissListener", "", "")]
	public interface IDialogInterfaceOnDismissListener : IJavaObject { void OnDismiss (IDialogInterface dialog); }

	[Register ("android/content/DialogInterface$OnShowListener", "", "")]
	public interface IDialogInterfaceOnShowListener : IJavaObject { void OnShow (IDialogInterface dialog); }

	public static class DialogInterface
	{
		public const int ButtonPositive = -1, ButtonNegative = -2, ButtonNeutral = -3;
	}
}

namespace Android.App
{
	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}

	[Register ("android/app/Dialog", DoNotGenerateAcw = true)]
	public class Dialog : Java.Lang.Object, IDialogInterface
	{
		Window window;
		bool created;
		public Dialog (Context context) { Context = context; }
		/// <summary>
		/// The theme id is ignored in this stub, unlike Android, which builds the dialog with that
		/// theme.
		/// </summary>
		public Dialog (Context context, int themeResId) : this (context) { }
		protected Dialog (Context context, bool cancelable, IDialogInterfaceOnCancelListener cancelListener) : this (context) { IsCancelable = cancelable; SetOnCancelListener (cancelListener); }
		protected Dialog (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Context Context { get; }
		public Window Window => window ??= new Window (Context);
		public bool IsShowing { get; private set; }
		public bool IsCancelable { get; private set; } = true;
		public string Title { get; private set; }
		public Activity OwnerActivity { get; set; }
		public LayoutInflater LayoutInflater => LayoutInflater.From (Context);
		public event EventHandler ShowEvent;
		public event EventHandler DismissEvent;
		public event EventHandler CancelEvent;
		/// <summary>Raised after dismissal, with whether it was a cancel (for dialog fragments).</summary>
		internal event Action<bool> Closed;
		bool canceling;

		public virtual void SetContentView (int layoutResID) => Window.SetContentView (LayoutInflater.Inflate (layoutResID, null));
		public virtual void SetContentView (View view) => Window.SetContentView (view);
		public virtual void SetContentView (View view, ViewGroup.LayoutParams @params) { view.LayoutParameters = @params; SetContentView (view); }
		public View FindViewById (int id) => Window.DecorView.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;
		public virtual void SetTitle (int titleId) => SetTitle (Context.GetString (titleId));
		public virtual void SetTitle (string title) => Title = title;
		public virtual void SetTitle (Java.Lang.ICharSequence title) => SetTitle (title?.ToString ());
		public void SetCancelable (bool flag) => IsCancelable = flag;
		/// <summary>
		/// The flag is ignored in this stub, unlike Android, where it sets whether a touch outside
		/// the dialog cancels it.
		/// </summary>
		public void SetCanceledOnTouchOutside (bool cancel) { }
		/// <summary>
		/// Always gives true and changes nothing in this stub, unlike Android, which requests the
		/// feature for the window and reports whether it is supported.
		/// </summary>
		public bool RequestWindowFeature (int featureId) => true;
		public void SetOnCancelListener (IDialogInterfaceOnCancelListener listener) { if (listener != null) CancelEvent += (s, e) => listener.OnCancel (this); }
		public void SetOnDismissListener (IDialogInterfaceOnDismissListener listener) { if (listener != null) DismissEvent += (s, e) => listener.OnDismiss (this); }
		public void SetOnShowListener (IDialogInterfaceOnShowListener listener) { if (listener != null) ShowEvent += (s, e) => listener.OnShow (this); }

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnStop () { }
		public virtual void OnBackPressed () { if (IsCancelable) Cancel (); }
		public void Create () { if (!created) { created = true; OnCreate (null); } }

		public virtual void Show ()
		{
			if (IsShowing) {
				lock (ActivityThread.Dialogs)
					if (!ActivityThread.Dialogs.Contains (this))
						ActivityThread.Dialogs.Add (this);
				return;
			}
			Create ();
			IsShowing = true;
			OnStart ();
			ActivityThread.Record (ActivityThread.Dialogs, this);
			ShowEvent?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>Off the screen, still showing (Show puts it back).</summary>
		public virtual void Hide () { lock (ActivityThread.Dialogs) ActivityThread.Dialogs.Remove (this); }

		public virtual void Dismiss ()
		{
			if (!IsShowing)
				return;
			IsShowing = false;
			lock (ActivityThread.Dialogs)
				ActivityThread.Dialogs.Remove (this);
			OnStop ();
			DismissEvent?.Invoke (this, EventArgs.Empty);
			Closed?.Invoke (canceling);
			canceling = false;
		}

		public virtual void Cancel ()
		{
			canceling = true;
			CancelEvent?.Invoke (this, EventArgs.Empty);
			Dismiss ();
		}

		/// <summary>The message of an alert, for printing; null for a plain dialog.</summary>
		public virtual string MessageText => null;
	}

	/// <summary>The content of an alert dialog: the builder's title, message, view and buttons, as views.</summary>
	internal sealed class AlertParams
	{
		public Context Context;
		public string Title, Message;
		public View View;
		public int ViewId;
		public Drawable Icon;
		public bool Cancelable = true;
		public readonly (string text, EventHandler<DialogClickEventArgs> click) [] Buttons = new (string, EventHandler<DialogClickEventArgs>) [3];
		public IDialogInterfaceOnCancelListener OnCancel;
		public IDialogInterfaceOnDismissListener OnDismiss;

		public void Apply (Dialog d)
		{
			var c = d.Context;
			var root = new LinearLayout (c) { Orientation = Orientation.Vertical };
			var title = new TextView (c) { Id = Resource.Id.Title, Text = Title ?? "", Visibility = Title == null ? ViewStates.Gone : ViewStates.Visible };
			var message = new TextView (c) { Id = Resource.Id.Message, Text = Message ?? "", Visibility = Message == null ? ViewStates.Gone : ViewStates.Visible };
			root.AddView (title);
			root.AddView (message);
			var custom = View ?? (ViewId != 0 ? LayoutInflater.From (c).Inflate (ViewId, null) : null);
			if (custom != null) {
				var frame = new FrameLayout (c) { Id = Resource.Id.Custom };
				frame.AddView (custom);
				root.AddView (frame);
			}
			int[] ids = { Resource.Id.Button1, Resource.Id.Button2, Resource.Id.Button3 };
			for (int i = 0; i < 3; i++) {
				var (text, click) = Buttons [i];
				int which = -1 - i;
				var b = new Button (c) { Id = ids [i], Text = text ?? "", Visibility = text == null ? ViewStates.Gone : ViewStates.Visible };
				b.Click += (s, e) => { click?.Invoke (d, new DialogClickEventArgs (which)); d.Dismiss (); };
				root.AddView (b);
			}
			d.SetTitle (Title);
			d.SetCancelable (Cancelable);
			d.SetOnCancelListener (OnCancel);
			d.SetOnDismissListener (OnDismiss);
			d.Window.SetContentView (root);
		}

		public static EventHandler<DialogClickEventArgs> Of (IDialogInterfaceOnClickListener l) => l == null ? null : (s, e) => l.OnClick ((IDialogInterface) s, e.Which);
	}

	/// <summary>The builder of android.app.AlertDialog and AndroidX's AlertDialog.</summary>
	public abstract class AlertDialogBuilderCore<TBuilder, TDialog> : Java.Lang.Object
		where TBuilder : AlertDialogBuilderCore<TBuilder, TDialog> where TDialog : Dialog
	{
		internal readonly AlertParams P = new AlertParams ();
		protected AlertDialogBuilderCore (Context context) { P.Context = context; }
		internal abstract TDialog NewDialog ();
		TBuilder Me => (TBuilder) this;
		string Str (int id) => P.Context.GetString (id);
		public Context Context => P.Context;

		public TBuilder SetTitle (string title) { P.Title = title; return Me; }
		public TBuilder SetTitle (int titleId) => SetTitle (Str (titleId));
		public TBuilder SetTitle (Java.Lang.ICharSequence title) => SetTitle (title?.ToString ());
		public TBuilder SetMessage (string message) { P.Message = message; return Me; }
		public TBuilder SetMessage (int messageId) => SetMessage (Str (messageId));
		public TBuilder SetMessage (Java.Lang.ICharSequence message) => SetMessage (message?.ToString ());
		/// <summary>
		/// The icon is stored but AlertParams.Apply never adds it to the dialog's views, unlike
		/// Android, which shows it next to the title.
		/// </summary>
		public TBuilder SetIcon (int iconId) { P.Icon = new ResourceDrawable (iconId); return Me; }
		public TBuilder SetIcon (Drawable icon) { P.Icon = icon; return Me; }
		public TBuilder SetView (View view) { P.View = view; return Me; }
		public TBuilder SetView (int layoutResId) { P.ViewId = layoutResId; return Me; }
		public TBuilder SetCancelable (bool cancelable) { P.Cancelable = cancelable; return Me; }
		public TBuilder SetOnCancelListener (IDialogInterfaceOnCancelListener listener) { P.OnCancel = listener; return Me; }
		public TBuilder SetOnDismissListener (IDialogInterfaceOnDismissListener listener) { P.OnDismiss = listener; return Me; }
		TBuilder Button (int i, string text, EventHandler<DialogClickEventArgs> handler) { P.Buttons [i] = (text, handler); return Me; }
		public TBuilder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) => Button (0, text, handler);
		public TBuilder SetPositiveButton (int textId, EventHandler<DialogClickEventArgs> handler) => Button (0, Str (textId), handler);
		public TBuilder SetPositiveButton (string text, IDialogInterfaceOnClickListener listener) => Button (0, text, AlertParams.Of (listener));
		public TBuilder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) => Button (1, text, handler);
		public TBuilder SetNegativeButton (int textId, EventHandler<DialogClickEventArgs> handler) => Button (1, Str (textId), handler);
		public TBuilder SetNegativeButton (string text, IDialogInterfaceOnClickListener listener) => Button (1, text, AlertParams.Of (listener));
		public TBuilder SetNeutralButton (string text, EventHandler<DialogClickEventArgs> handler) => Button (2, text, handler);
		public TBuilder SetNeutralButton (int textId, EventHandler<DialogClickEventArgs> handler) => Button (2, Str (textId), handler);
		public TBuilder SetNeutralButton (string text, IDialogInterfaceOnClickListener listener) => Button (2, text, AlertParams.Of (listener));

		public TDialog Create ()
		{
			var d = NewDialog ();
			P.Apply (d);
			return d;
		}

		public TDialog Show ()
		{
			var d = Create ();
			d.Show ();
			return d;
		}
	}

	[Register ("android/app/AlertDialog", DoNotGenerateAcw = true)]
	public class AlertDialog : Dialog
	{
		internal AlertParams P;
		protected AlertDialog (Context context) : base (context) { }
		/// <summary>
		/// The theme id is ignored here, unlike Android's AlertDialog, which applies it.
		/// </summary>
		protected AlertDialog (Context context, int themeResId) : base (context) { }
		public override string MessageText => P?.Message;
		public override void SetTitle (string title) { base.SetTitle (title); SetText (Resource.Id.Title, title); }
		public void SetMessage (string message) { if (P != null) P.Message = message; SetText (Resource.Id.Message, message); }
		/// <summary>
		/// Any value other than -1 or -2 gives the neutral button here, unlike Android, which
		/// returns null for an unknown button.
		/// </summary>
		public Button GetButton (int whichButton) => FindViewById<Button> (whichButton == -1 ? Resource.Id.Button1 : whichButton == -2 ? Resource.Id.Button2 : Resource.Id.Button3);
		void SetText (int id, string text) { if (FindViewById (id) is TextView t) { t.Text = text ?? ""; t.Visibility = text == null ? ViewStates.Gone : ViewStates.Visible; } }

		public class Builder : AlertDialogBuilderCore<Builder, AlertDialog>
		{
			public Builder (Context context) : base (context) { }
			/// <summary>
			/// The theme id is dropped in this stub, unlike Android, which passes it on to the
			/// dialog it creates.
			/// </summary>
			public Builder (Context context, int themeResId) : base (context) { }
			internal override AlertDialog NewDialog () => new AlertDialog (P.Context) { P = P };
		}
	}
}
