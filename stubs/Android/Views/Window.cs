// Stand-in of android.view.Window (a decor view holding the content), ContextThemeWrapper, the
// options menu (IMenu, IMenuItem, MenuInflater reading res/menu XML), WindowManager and Display,
// MotionEvent and KeyEvent, the view enums the app names, and InputMethodManager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Widget;

namespace Android.Views
{
	/// <summary>
	/// Imitates Android's window, options menu, display, touch and key events and soft keyboard
	/// with plain managed state: a window keeps its content in a frame inside its decor view, and
	/// the inflater fills menus from res/menu XML.
	/// </summary>
	[Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustUnspecified = 0, AdjustResize = 16, AdjustPan = 32, AdjustNothing = 48 }
	[Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024, ForceNotFullscreen = 2048, Secure = 8192, LayoutNoLimits = 512, TranslucentStatus = 67108864, TranslucentNavigation = 134217728, DrawsSystemBarBackgrounds = unchecked ((int) 0x80000000), DimBehind = 2, NotTouchModal = 32, NotFocusable = 8 }
	public enum WindowFeatures { OptionsPanel = 0, NoTitle = 1, Progress = 2, ActionBar = 8, ActionBarOverlay = 9 }
	[Flags] public enum SystemUiFlags { Visible = 0, LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutStable = 256, LayoutHideNavigation = 512, LayoutFullscreen = 1024, Immersive = 2048, ImmersiveSticky = 4096, LightStatusBar = 8192 }
	[Flags] public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17, Start = 8388611, End = 8388613, FillHorizontal = 7, FillVertical = 112, Fill = 119, ClipHorizontal = 8, ClipVertical = 128 }
	public enum FocusSearchDirection { Backward = 1, Forward = 2, Left = 17, Up = 33, Right = 66, Down = 130 }
	public enum LayoutDirection { Ltr = 0, Rtl = 1, Inherit = 2, Locale = 3 }
	public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }
	public enum TextDirection { Inherit = 0, FirstStrong = 1, AnyRtl = 2, Ltr = 3, Rtl = 4, Locale = 5 }
	public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }
	public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }
	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3, Outside = 4, PointerDown = 5, PointerUp = 6, Mask = 255 }
	public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }
	public enum Keycode { Unknown = 0, Back = 4, Del = 67, Enter = 66, Menu = 82, Search = 84, VolumeUp = 24, VolumeDown = 25 }

	public static class MeasureSpec
	{
		public static int MakeMeasureSpec (int size, [GeneratedEnum] MeasureSpecMode mode) => (size & 0x3fffffff) | (int) mode;
		public static int GetSize (int measureSpec) => measureSpec & 0x3fffffff;
		public static MeasureSpecMode GetMode (int measureSpec) => (MeasureSpecMode) (measureSpec & unchecked ((int) 0xc0000000));
	}

	public static class Gravity
	{
		public const int Center = 17, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Start = 8388611, End = 8388613;
	}

	[Register ("android/view/ContextThemeWrapper", DoNotGenerateAcw = true)]
	public class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper () { }
		public ContextThemeWrapper (Context @base, int themeResId) : base (@base) { }
		protected ContextThemeWrapper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		/// <summary>
		/// The theme is ignored here, in the constructor and in SetTheme, unlike Android, which
		/// applies it to the context's resources.
		/// </summary>
		public virtual void SetTheme (int resid) { }
	}

	/// <summary>A window: its decor view holds the content frame (android.R.id.content) where SetContentView puts views.</summary>
	[Register ("android/view/Window", DoNotGenerateAcw = true)]
	public class Window : Java.Lang.Object
	{
		public Window (Context context)
		{
			Context = context;
			DecorView = new FrameLayout (context);
			Content = new FrameLayout (context) { Id = Resource.Id.Content };
			DecorView.AddView (Content);
		}
		public Context Context { get; }
		public FrameLayout DecorView { get; }
		internal FrameLayout Content { get; }
		public WindowManagerFlags Flags { get; private set; }
		public SoftInput SoftInputMode { get; private set; }
		public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams ();
		public int StatusBarColor { get; set; }
		public int NavigationBarColor { get; set; }

		public void SetContentView (View view) { Content.RemoveAllViews (); if (view != null) Content.AddView (view); }
		public void SetContentView (int layoutResID) => SetContentView (LayoutInflater.From (Context).Inflate (layoutResID, null));
		public View FindViewById (int id) => DecorView.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;
		/// <summary>
		/// Android keeps the soft input mode and the flags below in the window's attributes; here
		/// they are kept apart, so Attributes.SoftInputMode and Attributes.Flags keep their own
		/// values.
		/// </summary>
		public void SetSoftInputMode (SoftInput mode) => SoftInputMode = mode;
		public void AddFlags (WindowManagerFlags flags) => Flags |= flags;
		public void ClearFlags (WindowManagerFlags flags) => Flags &= ~flags;
		public void SetFlags (WindowManagerFlags flags, WindowManagerFlags mask) => Flags = (Flags & ~mask) | (flags & mask);
		/// <summary>
		/// Always true in this stub, whereas Android answers whether the feature is supported and
		/// throws once content has been set.
		/// </summary>
		public bool RequestFeature (WindowFeatures featureId) => true;
		public void SetBackgroundDrawable (Drawable drawable) => DecorView.Background = drawable;
		public void SetBackgroundDrawableResource (int resId) { }
		public void SetLayout (int width, int height) { Attributes.Width = width; Attributes.Height = height; }
		public void SetGravity (GravityFlags gravity) => Attributes.Gravity = gravity;
		public void SetStatusBarColor (Graphics.Color color) => StatusBarColor = color.ToArgb ();
		public void SetNavigationBarColor (Graphics.Color color) => NavigationBarColor = color.ToArgb ();
		public void SetWindowAnimations (int resId) { }
		public void SetDimAmount (float amount) { }
	}

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams () : base (MatchParent, MatchParent) { }
		public WindowManagerLayoutParams (int w, int h) : base (w, h) { }
		public GravityFlags Gravity;
		public WindowManagerFlags Flags;
		public float DimAmount, Alpha = 1, ScreenBrightness = -1;
		public int X, Y, WindowAnimations;
		public SoftInput SoftInputMode;
	}

	[Register ("android/view/WindowManager", "", "")]
	public interface IWindowManager : IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal sealed class WindowManager : Java.Lang.Object, IWindowManager
	{
		public Display DefaultDisplay { get; } = new Display ();
	}

	[Register ("android/view/Display", DoNotGenerateAcw = true)]
	public class Display : Java.Lang.Object
	{
		Util.DisplayMetrics M => App.Application.Context.Resources.DisplayMetrics;
		public void GetMetrics (Util.DisplayMetrics outMetrics)
		{
			outMetrics.WidthPixels = M.WidthPixels; outMetrics.HeightPixels = M.HeightPixels; outMetrics.Density = M.Density;
			outMetrics.ScaledDensity = M.ScaledDensity; outMetrics.DensityDpi = M.DensityDpi; outMetrics.Xdpi = M.Xdpi; outMetrics.Ydpi = M.Ydpi;
		}
		/// <summary>
		/// Same numbers as GetMetrics here, while Android's real metrics include the areas taken by
		/// system bars; Rotation below is also fixed at Rotation0.
		/// </summary>
		public void GetRealMetrics (Util.DisplayMetrics outMetrics) => GetMetrics (outMetrics);
		public int Width => M.WidthPixels;
		public int Height => M.HeightPixels;
		public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
	}

	public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

	[Register ("android/view/MotionEvent", DoNotGenerateAcw = true)]
	public sealed class MotionEvent : Java.Lang.Object
	{
		public MotionEvent (MotionEventActions action, float x, float y) { Action = action; X = x; Y = y; }
		public static MotionEvent Obtain (long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent (action, x, y);
		public MotionEventActions Action { get; }
		public MotionEventActions ActionMasked => Action;
		public float X { get; }
		public float Y { get; }
		public float RawX => X;
		public float RawY => Y;
		public int PointerCount => 1;
		public float GetX () => X;
		public float GetY () => Y;
		public float GetX (int pointerIndex) => X;
		public float GetY (int pointerIndex) => Y;
		/// <summary>
		/// The current tick count, not the time the event happened: Obtain ignores its times and
		/// meta state, and the raw coordinates equal X and Y rather than screen positions.
		/// </summary>
		public long EventTime => Environment.TickCount64;
		public void Recycle () { }
	}

	[Register ("android/view/KeyEvent", DoNotGenerateAcw = true)]
	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent (KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
		public KeyEventActions Action { get; }
		public Keycode KeyCode { get; }
	}

	[Register ("android/view/MenuItem", "", "")]
	public interface IMenuItem : IJavaObject
	{
		int ItemId { get; }
		int GroupId { get; }
		Java.Lang.ICharSequence TitleFormatted { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		bool IsChecked { get; }
		IMenuItem SetTitle (string title);
		IMenuItem SetVisible (bool visible);
		IMenuItem SetEnabled (bool enabled);
		IMenuItem SetChecked (bool @checked);
		IMenuItem SetIcon (int iconRes);
		IMenuItem SetIcon (Drawable icon);
		IMenuItem SetShowAsAction (ShowAsAction actionEnum);
		Drawable Icon { get; }
	}

	[Register ("android/view/Menu", "", "")]
	public interface IMenu : IJavaObject
	{
		int Size ();
		IMenuItem GetItem (int index);
		IMenuItem FindItem (int id);
		IMenuItem Add (string title);
		IMenuItem Add (int groupId, int itemId, int order, string title);
		void RemoveItem (int id);
		void Clear ();
		bool HasVisibleItems { get; }
	}

	/// <summary>A menu of plain items (the options menu, a popup menu, a navigation view's menu).</summary>
	public sealed class Menu : Java.Lang.Object, IMenu
	{
		readonly List<MenuItem> items = new List<MenuItem> ();
		public Menu (Context context) { Context = context; }
		public Context Context { get; }
		public IReadOnlyList<IMenuItem> Items => items;
		public int Size () => items.Count;
		public IMenuItem GetItem (int index) => items [index];
		public IMenuItem FindItem (int id) => items.FirstOrDefault (i => i.ItemId == id);
		public IMenuItem Add (string title) => Add (0, 0, 0, title);
		/// <summary>
		/// The order argument is ignored and items stay in insertion order, unlike Android, which
		/// sorts items by order.
		/// </summary>
		public IMenuItem Add (int groupId, int itemId, int order, string title) { var i = new MenuItem (itemId, groupId, title); items.Add (i); return i; }
		public IMenuItem Add (int titleRes) => Add (Context.GetString (titleRes));
		public void RemoveItem (int id) => items.RemoveAll (i => i.ItemId == id);
		public void Clear () => items.Clear ();
		public bool HasVisibleItems => items.Any (i => i.IsVisible);

		sealed class MenuItem : Java.Lang.Object, IMenuItem
		{
			public MenuItem (int id, int group, string title) { ItemId = id; GroupId = group; Title = title; }
			public int ItemId { get; }
			public int GroupId { get; }
			public string Title { get; private set; }
			public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String (Title ?? "");
			public bool IsVisible { get; private set; } = true;
			public bool IsEnabled { get; private set; } = true;
			public bool IsChecked { get; private set; }
			public Drawable Icon { get; private set; }
			public IMenuItem SetTitle (string title) { Title = title; return this; }
			public IMenuItem SetVisible (bool visible) { IsVisible = visible; return this; }
			public IMenuItem SetEnabled (bool enabled) { IsEnabled = enabled; return this; }
			public IMenuItem SetChecked (bool @checked) { IsChecked = @checked; return this; }
			public IMenuItem SetIcon (int iconRes) { Icon = new ResourceDrawable (iconRes); return this; }
			public IMenuItem SetIcon (Drawable icon) { Icon = icon; return this; }
			public IMenuItem SetShowAsAction (ShowAsAction actionEnum) => this;
			public override string ToString () => Title;
		}
	}

	/// <summary>Reads a res/menu XML file into a menu: one item per &lt;item&gt; (id, title, visible).</summary>
	[Register ("android/view/MenuInflater", DoNotGenerateAcw = true)]
	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;
		public MenuInflater (Context context) { this.context = context; }
		public void Inflate (int menuRes, IMenu menu)
		{
			var res = context.Resources;
			// Descendants flattens nested menus into one list, and only id, title and visible are
			// read, whereas Android builds submenus and reads attributes such as icon, enabled and
			// checked.
			foreach (var e in XDocument.Load (res.FileOf (menuRes)).Descendants ().Where (e => e.Name.LocalName == "item")) {
				var a = new XmlAttributeSet (e, res);
				var item = menu.Add (0, a.ResourceId (XmlAttributeSet.AndroidNs, "id"), 0, a.Text ("title") ?? "");
				item.SetVisible (a.Android ("visible") != "false");
			}
		}
	}
}

namespace Android.Views.InputMethods
{
	[Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
	[Flags] public enum ShowFlags { Implicit = 1, Forced = 2 }
	[Flags] public enum ShowSoftInputFlags { None = 0, Implicit = 1, Forced = 2 }
	public enum ImeAction { Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }

	/// <summary>There is no keyboard: showing and hiding it only answer true.</summary>
	[Register ("android/view/inputmethod/InputMethodManager", DoNotGenerateAcw = true)]
	public sealed class InputMethodManager : Java.Lang.Object
	{
		public bool HideSoftInputFromWindow (OS.IBinder windowToken, HideSoftInputFlags flags) => true;
		public bool HideSoftInputFromWindow (OS.IBinder windowToken, int flags) => true;
		public bool ShowSoftInput (View view, ShowFlags flags) => true;
		public bool ShowSoftInput (View view, int flags) => true;
		public void ToggleSoftInput (ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
		public void ToggleSoftInput (int showFlags, int hideFlags) { }
		public bool IsActive => true;
		public bool IsAcceptingText => false;
	}
}
