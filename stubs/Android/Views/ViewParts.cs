// Stand-in of the rest of android.view.View and ViewGroup that the app uses (layout params, listeners
// and their events, focus, padding, tags, posting to the UI thread, animations) and of
// android.view.animation and android.animation: an animation does not play over time, it ends at
// once (on the UI queue), leaving the view with its end values.
using System;
using System.Collections.Generic;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views.Animations;

namespace Android.Views
{
	public partial class View
	{
		public const int NoId = -1;
		Dictionary<int, Java.Lang.Object> keyedTags;
		static readonly Binder token = new Binder ();

		internal void AdoptContext (Context c) { if (context == null) context = c; }
		internal void FinishInflate () => OnFinishInflate ();
		protected virtual void OnFinishInflate () { }
		protected virtual void OnAttachedToWindow () { }
		internal virtual void DispatchAttachedToWindow () => OnAttachedToWindow ();
		protected virtual void OnDetachedFromWindow () { }
		protected virtual void OnMeasure (int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension (MeasureSpec.GetSize (widthMeasureSpec), MeasureSpec.GetSize (heightMeasureSpec));
		/// <summary>
		/// This sets Width and Height directly, so measuring also resizes the view here. On Android
		/// the measured size is kept apart from the laid-out size.
		/// </summary>
		protected void SetMeasuredDimension (int measuredWidth, int measuredHeight) { Width = measuredWidth; Height = measuredHeight; }
		public void Measure (int widthMeasureSpec, int heightMeasureSpec) => OnMeasure (widthMeasureSpec, heightMeasureSpec);
		protected virtual void OnLayout (bool changed, int left, int top, int right, int bottom) { }
		public virtual bool OnTouchEvent (MotionEvent e) => false;
		/// <summary>
		/// With a Touch handler, only its Handled result counts and OnTouchEvent is skipped.
		/// Android still calls OnTouchEvent when the listener returns false.
		/// </summary>
		public virtual bool DispatchTouchEvent (MotionEvent e) => Touch != null ? RaiseTouch (e) : OnTouchEvent (e);
		bool RaiseTouch (MotionEvent e) { var a = new TouchEventArgs (true, e); Touch (this, a); return a.Handled; }

		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public Content.Res.Resources Resources => Context.Resources;
		public View RootView { get { View v = this; while (v.Parent != null) v = v.Parent; return v; } }
		/// <summary>
		/// One shared token serves every view, even one that is not attached. Android gives null
		/// when the view has no window.
		/// </summary>
		public IBinder WindowToken => token;
		public IBinder ApplicationWindowToken => token;
		/// <summary>
		/// A new Handler is made on each call. Android returns the window's Handler, or null when
		/// the view is detached.
		/// </summary>
		public Handler Handler => new Handler ();
		public bool IsShown { get { for (View v = this; v != null; v = v.Parent) if (v.Visibility != ViewStates.Visible) return false; return true; } }
		public bool IsAttachedToWindow => RootView is Widget.FrameLayout f && f.Parent == null && f.ChildCount > 0;
		public float Alpha { get; set; } = 1;
		public float Rotation { get; set; }
		public float RotationX { get; set; }
		public float RotationY { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float TranslationX { get; set; }
		public float TranslationY { get; set; }
		public float TranslationZ { get; set; }
		public float Elevation { get; set; }
		public float PivotX { get; set; }
		public float PivotY { get; set; }
		public float X { get => Left + TranslationX; set => TranslationX = value - Left; }
		public float Y { get => Top + TranslationY; set => TranslationY = value - Top; }
		public float GetX () => X;
		public float GetY () => Y;
		public int Left { get; set; }
		public int Top { get; set; }
		public int Right => Left + Width;
		public int Bottom => Top + Height;
		public int ScrollX { get; set; }
		public int ScrollY { get; set; }
		public virtual void ScrollTo (int x, int y) { ScrollX = x; ScrollY = y; }
		public virtual void ScrollBy (int x, int y) { ScrollX += x; ScrollY += y; }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public int PaddingStart => PaddingLeft;
		public int PaddingEnd => PaddingRight;
		public virtual void SetPadding (int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
		public virtual void SetPaddingRelative (int start, int top, int end, int bottom) => SetPadding (start, top, end, bottom);
		public bool Selected { get; set; }
		public bool Activated { get; set; }
		public bool Pressed { get; set; }
		public bool Clickable { get; set; }
		public bool LongClickable { get; set; }
		public bool Focusable { get; set; }
		public bool FocusableInTouchMode { get; set; }
		public bool IsFocused { get; private set; }
		public bool HasFocus => IsFocused;
		public bool HapticFeedbackEnabled { get; set; }
		public bool SoundEffectsEnabled { get; set; }
		public bool KeepScreenOn { get; set; }
		public bool DrawingCacheEnabled { get; set; }
		public int MinimumHeight { get; set; }
		public int MinimumWidth { get; set; }
		public string ContentDescription { get; set; }
		public LayoutDirection LayoutDirection { get; set; }
		public TextDirection TextDirection { get; set; }
		public TextAlignment TextAlignment { get; set; }
		public StatusBarVisibility SystemUiVisibility { get; set; }
		public bool IsInEditMode => false;
		public int ScrollBarSize { get; set; }
		public void SetMinimumWidth (int minWidth) => MinimumWidth = minWidth;
		public void SetMinimumHeight (int minHeight) => MinimumHeight = minHeight;
		public void BuildDrawingCache () { }
		public void BuildDrawingCache (bool autoScale) { }
		/// <summary>The view's picture: as nothing is drawn, a blank bitmap of its size.</summary>
		public Bitmap GetDrawingCache (bool autoScale) => Bitmap.CreateBitmap (Math.Max (1, Width), Math.Max (1, Height), Bitmap.Config.Argb8888);
		public Bitmap DrawingCache => GetDrawingCache (false);
		public Content.Res.ColorStateList BackgroundTintList { get; set; }
		public ViewOutlineProvider OutlineProvider { get; set; }
		public bool ClipToOutline { get; set; }
		public Animations.Animation Animation { get; private set; }

		/// <summary>
		/// Other views keep their focus, so several can be focused at once. Android moves the
		/// single focus of the window and also requires the view to be visible and enabled.
		/// </summary>
		public virtual bool RequestFocus () { if (!Focusable && !FocusableInTouchMode && !(this is Widget.EditText)) return false; SetFocus (true); return true; }
		public bool RequestFocus (FocusSearchDirection direction) => RequestFocus ();
		public virtual void ClearFocus () => SetFocus (false);
		void SetFocus (bool has)
		{
			if (IsFocused == has)
				return;
			IsFocused = has;
			FocusChange?.Invoke (this, new FocusChangeEventArgs (has));
		}

		public virtual void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);
		public virtual void SetBackgroundResource (int resid) => Background = resid == 0 ? null : new ResourceDrawable (resid);
		public void SetBackgroundDrawable (Drawable background) => Background = background;
		public void SetBackground (Drawable background) => Background = background;
		public void SetTag (int key, Java.Lang.Object tag) => (keyedTags ??= new Dictionary<int, Java.Lang.Object> ()) [key] = tag;
		public Java.Lang.Object GetTag (int key) => keyedTags != null && keyedTags.TryGetValue (key, out var t) ? t : null;
		/// <summary>
		/// This uses only this view's X and Y, not its ancestors' offsets, which Android adds up.
		/// </summary>
		public void GetLocationOnScreen (int[] outLocation) { outLocation [0] = (int) X; outLocation [1] = (int) Y; }
		public void GetLocationInWindow (int[] outLocation) => GetLocationOnScreen (outLocation);
		public void GetHitRect (Rect outRect) => outRect.Set (Left, Top, Right, Bottom);
		public bool GetGlobalVisibleRect (Rect r) { r.Set (Left, Top, Right, Bottom); return IsShown; }
		public void SetLayerType (LayerType layerType, Paint paint) { }
		public void BringToFront () { }
		public bool PerformHapticFeedback (FeedbackConstants feedbackConstant) => true;
		public void PostInvalidate () { }
		public void ForceLayout () { }
		public void RefreshDrawableState () { }
		public bool PerformLongClick () { if (LongClick == null) return false; var a = new LongClickEventArgs (true); LongClick (this, a); return a.Handled; }
		public bool Post (Action action) { App.ActivityThread.Post (action); return true; }
		public bool Post (Java.Lang.IRunnable action) => Post (action.Run);
		public bool PostDelayed (Action action, long delayMillis) { App.ActivityThread.Post (action, delayMillis); return true; }
		public bool PostDelayed (Java.Lang.IRunnable action, long delayMillis) => PostDelayed (action.Run, delayMillis);
		/// <summary>
		/// This removes nothing, so a posted action still runs; Android drops it from the queue.
		/// </summary>
		public bool RemoveCallbacks (Java.Lang.IRunnable action) => true;
		public static View Inflate (Context context, int resource, ViewGroup root) => LayoutInflater.From (context).Inflate (resource, root);

		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<TouchEventArgs> Touch;
		public event EventHandler<FocusChangeEventArgs> FocusChange;
		public event EventHandler<KeyEventArgs> KeyPress;
		public event EventHandler<LayoutChangeEventArgs> LayoutChange;
		public event EventHandler<ScrollChangeEventArgs> ScrollChange;
		public event EventHandler<SystemUiVisibilityChangeEventArgs> SystemUiVisibilityChange;

		public void SetOnClickListener (IOnClickListener l) { clickListener = l; }
		IOnClickListener clickListener;
		internal bool HasClickListener => clickListener != null;
		internal void RunClickListener () => clickListener?.OnClick (this);
		/// <summary>
		/// These three listener setters add a handler, so an older listener keeps running and null
		/// removes nothing. Android replaces the listener.
		/// </summary>
		public void SetOnTouchListener (IOnTouchListener l) { if (l != null) Touch += (s, e) => e.Handled = l.OnTouch (this, e.Event); }
		public void SetOnLongClickListener (IOnLongClickListener l) { if (l != null) LongClick += (s, e) => e.Handled = l.OnLongClick (this); }
		public void SetOnFocusChangeListener (IOnFocusChangeListener l) { if (l != null) FocusChange += (s, e) => l.OnFocusChange (this, e.HasFocus); }

		public void StartAnimation (Animations.Animation animation) { Animation = animation; animation?.Run (); }
		public void ClearAnimation () => Animation = null;
		public ViewPropertyAnimator Animate () => new ViewPropertyAnimator (this);

		[Register ("android/view/View$OnClickListener", "", "")]
		public interface IOnClickListener : IJavaObject { void OnClick (View v); }
		[Register ("android/view/View$OnTouchListener", "", "")]
		public interface IOnTouchListener : IJavaObject { bool OnTouch (View v, MotionEvent e); }
		[Register ("android/view/View$OnLongClickListener", "", "")]
		public interface IOnLongClickListener : IJavaObject { bool OnLongClick (View v); }
		[Register ("android/view/View$OnFocusChangeListener", "", "")]
		public interface IOnFocusChangeListener : IJavaObject { void OnFocusChange (View v, bool hasFocus); }

		public class LongClickEventArgs : EventArgs { public LongClickEventArgs (bool handled) { Handled = handled; } public bool Handled { get; set; } }
		public class TouchEventArgs : EventArgs { public TouchEventArgs (bool handled, MotionEvent e) { Handled = handled; Event = e; } public bool Handled { get; set; } public MotionEvent Event { get; } }
		public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs (bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
		public class KeyEventArgs : EventArgs { public KeyEventArgs (bool handled, Keycode keyCode, KeyEvent e) { Handled = handled; KeyCode = keyCode; Event = e; } public bool Handled { get; set; } public Keycode KeyCode { get; } public KeyEvent Event { get; } }
		public class LayoutChangeEventArgs : EventArgs { public int Left, Top, Right, Bottom, OldLeft, OldTop, OldRight, OldBottom; }
		public class ScrollChangeEventArgs : EventArgs { public int ScrollX, ScrollY, OldScrollX, OldScrollY; }
		public class SystemUiVisibilityChangeEventArgs : EventArgs { public StatusBarVisibility Visibility; }
	}

	[Flags] public enum StatusBarVisibility { Visible = 0, Hidden = 1 }
	public enum LayerType { None = 0, Software = 1, Hardware = 2 }
	public enum FeedbackConstants { LongPress = 0, VirtualKey = 1, KeyboardTap = 3, ContextClick = 6 }
	public class ViewOutlineProvider : Java.Lang.Object { public static readonly ViewOutlineProvider Background = new ViewOutlineProvider (); }

	public partial class ViewGroup
	{
		public virtual void AddView (View child, LayoutParams @params) { child.LayoutParameters = @params; AddView (child); }
		public virtual void AddView (View child, int index, LayoutParams @params) { child.LayoutParameters = @params; AddView (child, index); }
		public virtual void AddView (View child, int width, int height) => AddView (child, new LayoutParams (width, height));
		public void RemoveViewAt (int index) { if (GetChildAt (index) is View v) RemoveView (v); }
		public void RemoveViews (int start, int count) { for (int i = 0; i < count; i++) RemoveViewAt (start); }
		public void RemoveViewInLayout (View view) => RemoveView (view);
		public int IndexOfChild (View child) { for (int i = 0; i < ChildCount; i++) if (GetChildAt (i) == child) return i; return -1; }
		public bool ClipChildren { get; set; }
		public bool ClipToPadding { get; set; }
		public DescendantFocusability DescendantFocusability { get; set; }
		public LayoutTransition LayoutTransition { get; set; }
		public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
		public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;
		internal void RaiseChildAdded (View child) => ChildViewAdded?.Invoke (this, new ChildViewAddedEventArgs (this, child));
		internal void RaiseChildRemoved (View child) => ChildViewRemoved?.Invoke (this, new ChildViewRemovedEventArgs (this, child));

		public class ChildViewAddedEventArgs : EventArgs { public ChildViewAddedEventArgs (View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }
		public class ChildViewRemovedEventArgs : EventArgs { public ChildViewRemovedEventArgs (View parent, View child) { Parent = parent; Child = child; } public View Parent { get; } public View Child { get; } }

		[Register ("android/view/ViewGroup$LayoutParams", DoNotGenerateAcw = true)]
		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1, FillParent = -1, WrapContent = -2;
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public LayoutParams (LayoutParams source) : this (source.Width, source.Height) { }
			public int Width { get; set; }
			public int Height { get; set; }
		}

		[Register ("android/view/ViewGroup$MarginLayoutParams", DoNotGenerateAcw = true)]
		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams (int width, int height) : base (width, height) { }
			public MarginLayoutParams (LayoutParams source) : base (source) { }
			public int LeftMargin, TopMargin, RightMargin, BottomMargin;
			/// <summary>
			/// Start and end margins are the left and right ones whatever the layout direction,
			/// unlike Android.
			/// </summary>
			public int MarginStart { get => LeftMargin; set => LeftMargin = value; }
			public LayoutDirection LayoutDirection { get; set; }
			public int MarginEnd { get => RightMargin; set => RightMargin = value; }
			public void SetMargins (int left, int top, int right, int bottom) { LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom; }
		}
	}

	public enum DescendantFocusability { BeforeDescendants = 131072, AfterDescendants = 262144, BlockDescendants = 393216 }
	public class LayoutTransition : Java.Lang.Object { public void EnableTransitionType (int transitionType) { } }

	/// <summary>view.Animate(): the end values are set when it starts.</summary>
	public sealed class ViewPropertyAnimator : Java.Lang.Object
	{
		readonly View v;
		readonly List<Action> steps = new List<Action> ();
		Action end;
		internal ViewPropertyAnimator (View v) { this.v = v; }
		ViewPropertyAnimator Step (Action a) { steps.Add (a); return this; }
		public ViewPropertyAnimator Alpha (float value) => Step (() => v.Alpha = value);
		public ViewPropertyAnimator ScaleX (float value) => Step (() => v.ScaleX = value);
		public ViewPropertyAnimator ScaleY (float value) => Step (() => v.ScaleY = value);
		public ViewPropertyAnimator TranslationX (float value) => Step (() => v.TranslationX = value);
		public ViewPropertyAnimator TranslationY (float value) => Step (() => v.TranslationY = value);
		public ViewPropertyAnimator Rotation (float value) => Step (() => v.Rotation = value);
		public ViewPropertyAnimator X (float value) => Step (() => v.X = value);
		public ViewPropertyAnimator Y (float value) => Step (() => v.Y = value);
		public ViewPropertyAnimator SetDuration (long duration) => this;
		public ViewPropertyAnimator SetStartDelay (long delay) => this;
		public ViewPropertyAnimator SetInterpolator (ITimeInterpolator interpolator) => this;
		public ViewPropertyAnimator WithEndAction (Action runnable) { end = runnable; return this; }
		public ViewPropertyAnimator WithEndAction (Java.Lang.IRunnable runnable) { end = runnable.Run; return this; }
		/// <summary>
		/// The listener is ignored and hears nothing, unlike Android.
		/// </summary>
		public ViewPropertyAnimator SetListener (Animator.IAnimatorListener listener) => this;
		/// <summary>
		/// Nothing happens until Start is called. Android starts a ViewPropertyAnimator on its own
		/// on the next frame.
		/// </summary>
		public void Start () { foreach (var s in steps) s (); if (end != null) App.ActivityThread.Post (end); }
		public void Cancel () { }
	}
}

namespace Android.Views.Animations
{
	public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

	[Register ("android/view/animation/Animation", DoNotGenerateAcw = true)]
	public class Animation : Java.Lang.Object
	{
		public Animation () { }
		protected Animation (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public long Duration { get; set; }
		public long StartOffset { get; set; }
		public bool FillAfter { get; set; }
		public bool FillBefore { get; set; }
		public int RepeatCount { get; set; }
		public RepeatMode RepeatMode { get; set; }
		public IInterpolator Interpolator { get; set; }
		public bool HasEnded { get; private set; }
		public void SetInterpolator (Context context, int resId) { }
		public event EventHandler<AnimationStartEventArgs> AnimationStart;
		public event EventHandler<AnimationEndEventArgs> AnimationEnd;
		public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
		public void SetAnimationListener (IAnimationListener listener)
		{
			if (listener == null) return;
			// This adds handlers rather than replacing the listener as Android does, and
			// OnAnimationRepeat is never called.
			AnimationStart += (s, e) => listener.OnAnimationStart (this);
			AnimationEnd += (s, e) => listener.OnAnimationEnd (this);
		}
		public void Start () => Run ();
		public void Cancel () { }
		public void Reset () => HasEnded = false;

		/// <summary>Starts and, on the UI queue, ends at once.</summary>
		internal void Run ()
		{
			HasEnded = false;
			AnimationStart?.Invoke (this, new AnimationStartEventArgs (this));
			App.ActivityThread.Post (() => { HasEnded = true; AnimationEnd?.Invoke (this, new AnimationEndEventArgs (this)); });
		}

		[Register ("android/view/animation/Animation$AnimationListener", "", "")]
		public interface IAnimationListener : IJavaObject
		{
			void OnAnimationStart (Animation animation);
			void OnAnimationEnd (Animation animation);
			void OnAnimationRepeat (Animation animation);
		}

		public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs (Animation a) { Animation = a; } public Animation Animation { get; } }
		public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs (Animation a) { Animation = a; } public Animation Animation { get; } }
		public class AnimationRepeatEventArgs : EventArgs { public AnimationRepeatEventArgs (Animation a) { Animation = a; } public Animation Animation { get; } }
	}

	public enum RepeatMode { Restart = 1, Reverse = 2 }

	public class ScaleAnimation : Animation
	{
		public ScaleAnimation (float fromX, float toX, float fromY, float toY) { }
		public ScaleAnimation (float fromX, float toX, float fromY, float toY, float pivotX, float pivotY) { }
		/// <summary>
		/// All arguments are ignored here. On Android they set the scale the view is drawn with.
		/// </summary>
		public ScaleAnimation (float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
	}


	public static class AnimationUtils
	{
		/// <summary>The animation of an anim resource (its file must exist); it is not read further.</summary>
		public static Animation LoadAnimation (Context context, int id)
		{
			context.Resources.FileOf (id);
			return new Animation ();
		}
		public static long CurrentAnimationTimeMillis () => System.Environment.TickCount64;
	}

	public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
	{
		public DecelerateInterpolator () { }
		/// <summary>
		/// The factor is ignored. Android uses it as the curve's power, so only a factor of 1
		/// matches.
		/// </summary>
		public DecelerateInterpolator (float factor) { }
		public virtual float GetInterpolation (float input) => 1 - (1 - input) * (1 - input);
	}

	public class BounceInterpolator : Java.Lang.Object, IInterpolator
	{
		/// <summary>
		/// This is linear here, with no bounce.
		/// </summary>
		public virtual float GetInterpolation (float input) => input;
	}
}

namespace Android.Animation
{
	[Register ("android/animation/Animator", DoNotGenerateAcw = true)]
	public abstract class Animator : Java.Lang.Object
	{
		public event EventHandler AnimationStart;
		public event EventHandler AnimationEnd;
		public event EventHandler AnimationCancel;
		protected void RaiseStart () => AnimationStart?.Invoke (this, EventArgs.Empty);
		protected void RaiseEnd () => AnimationEnd?.Invoke (this, EventArgs.Empty);
		public virtual void Cancel () => AnimationCancel?.Invoke (this, EventArgs.Empty);
		public abstract void Start ();

		[Register ("android/animation/Animator$AnimatorListener", "", "")]
		public interface IAnimatorListener : IJavaObject
		{
			void OnAnimationStart (Animator animation);
			void OnAnimationEnd (Animator animation);
			void OnAnimationCancel (Animator animation);
			void OnAnimationRepeat (Animator animation);
		}
	}

	/// <summary>Goes from the first value to the last: one Update with the end value, then AnimationEnd.</summary>
	[Register ("android/animation/ValueAnimator", DoNotGenerateAcw = true)]
	public class ValueAnimator : Animator
	{
		Java.Lang.Object end;
		public static ValueAnimator OfInt (params int[] values) => new ValueAnimator { end = values [values.Length - 1], AnimatedValue = values [0] };
		public static ValueAnimator OfFloat (params float[] values) => new ValueAnimator { end = values [values.Length - 1], AnimatedValue = values [0] };
		public Java.Lang.Object AnimatedValue { get; private set; }
		public float AnimatedFraction { get; private set; }
		public long Duration { get; private set; }
		public ValueAnimator SetDuration (long duration) { Duration = duration; return this; }
		public void SetInterpolator (ITimeInterpolator value) { }
		/// <summary>
		/// RepeatCount is not read, so Start runs once.
		/// </summary>
		public int RepeatCount { get; set; }
		public event EventHandler<AnimatorUpdateEventArgs> Update;
		public override void Start ()
		{
			RaiseStart ();
			App.ActivityThread.Post (() => {
				AnimatedValue = end;
				AnimatedFraction = 1;
				Update?.Invoke (this, new AnimatorUpdateEventArgs (this));
				RaiseEnd ();
			});
		}

		public class AnimatorUpdateEventArgs : EventArgs
		{
			public AnimatorUpdateEventArgs (ValueAnimator animation) { Animation = animation; }
			public ValueAnimator Animation { get; }
		}
	}
}
