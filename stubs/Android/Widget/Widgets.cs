// Stand-in of android.widget's views: text fields and buttons (EditText, Button, CheckBox,
// RadioButton, RadioGroup, Switch, ToggleButton), layouts (LinearLayout, RelativeLayout,
// FrameLayout, ScrollView, ViewSwitcher), progress (ProgressBar, SeekBar), NumberPicker, VideoView,
// PopupWindow and Toast. Each keeps its state and raises its events when acted on.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public enum Orientation { Horizontal = 0, Vertical = 1 }
	public enum ToastLength { Short = 0, Long = 1 }

	public partial class ImageView
	{
		public bool AdjustViewBounds { get; set; }
		public int MaxWidth { get; set; }
		public int MaxHeight { get; set; }
		public void SetAdjustViewBounds (bool adjustViewBounds) => AdjustViewBounds = adjustViewBounds;
		public void SetMaxWidth (int maxWidth) => MaxWidth = maxWidth;
		public void SetMaxHeight (int maxHeight) => MaxHeight = maxHeight;
		/// <summary>
		/// Only a URI whose path names an existing file is decoded; content and resource URIs, or a
		/// missing file, set a null bitmap, whereas Android resolves those through the content
		/// resolver.
		/// </summary>
		public void SetImageURI (Net.Uri uri) => SetImageBitmap (uri?.Path is string p && System.IO.File.Exists (p) ? BitmapFactory.DecodeFile (p) : null);
		/// <summary>
		/// No tint is applied here, unlike Android.
		/// </summary>
		public void SetColorFilter (Color color) { }
		public void ClearColorFilter () { }
	}

	public partial class TextView
	{
		public Android.Text.Method.IKeyListener KeyListener { get; set; }
		public InputTypes InputType { get; set; } = InputTypes.ClassText;
		public GravityFlags Gravity { get; set; }
		public int MinLines { get; set; }
		public int ImeOptions { get; set; }
		public bool LinksClickable { get; set; }
		public Color HintTextColor { get; private set; }
		public Android.Views.InputMethods.ImeAction ImeAction { get; set; }
		public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String (Hint); set => Hint = value?.ToString (); }
		/// <summary>
		/// Each read wraps a new copy of Text, so editing the returned object does not change the
		/// view, unlike Android's live buffer.
		/// </summary>
		public IEditable EditableText => new Editable (Text);
		public TextPaint Paint { get; } = new TextPaint ();
		public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
		public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
		public event EventHandler<EditorActionEventArgs> EditorAction;
		public void SetHint (int resid) => Hint = Context.GetString (resid);
		public void SetHintTextColor (Color color) => HintTextColor = color;
		public virtual void SetTextColor (int color) => SetTextColor (new Color (color));
		/// <summary>
		/// The unit is ignored and the size is kept as given, whereas Android converts it to
		/// pixels.
		/// </summary>
		public void SetTextSize (ComplexUnitType unit, float size) => TextSize = size;
		public void SetLines (int lines) { MaxLines = lines; MinLines = lines; }
		public void SetSingleLine () => SetLines (1);
		/// <summary>
		/// Passing false changes nothing here; Android makes the field multi-line again.
		/// </summary>
		public void SetSingleLine (bool singleLine) { if (singleLine) SetLines (1); }
		public void SetTextIsSelectable (bool selectable) { }
		public void SetTextAppearance (int resId) { }
		public void SetTextAppearance (Context context, int resId) { }
		public void SetLineSpacing (float add, float mult) { }
		public void SetCompoundDrawablesWithIntrinsicBounds (int left, int top, int right, int bottom) { }
		public void SetCompoundDrawablesWithIntrinsicBounds (Drawable left, Drawable top, Drawable right, Drawable bottom) { }
		public void SetCompoundDrawables (Drawable left, Drawable top, Drawable right, Drawable bottom) { }
		public void SetShadowLayer (float radius, float dx, float dy, Color color) { }
		public void SetError (string error, Drawable icon) => Error = error;
		public string Error { get; set; }
		public void Append (string text) => Text += text;
		public int Length () => Text.Length;
		public void SetText (char[] text, int start, int len) => Text = new string (text, start, len);
		/// <summary>
		/// The watcher's BeforeTextChanged is never called here, unlike Android, which calls it
		/// ahead of each change.
		/// </summary>
		public void AddTextChangedListener (ITextWatcher watcher) { TextChanged += (s, e) => watcher.OnTextChanged (new Java.Lang.String (e.Text), e.Start, e.BeforeCount, e.AfterCount); AfterTextChanged += (s, e) => watcher.AfterTextChanged (e.Editable); }

		/// <summary>The keyboard's action key (Done, Send, …) pressed in this field.</summary>
		public bool OnEditorAction (Android.Views.InputMethods.ImeAction action)
		{
			var e = new EditorActionEventArgs (false, action, null);
			EditorAction?.Invoke (this, e);
			return e.Handled;
		}
		partial void Typed () => AfterTextChanged?.Invoke (this, new AfterTextChangedEventArgs (EditableText));

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs (bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
			public bool Handled { get; set; }
			public Android.Views.InputMethods.ImeAction ActionId { get; }
			public KeyEvent Event { get; }
		}
	}

	[Register ("android/widget/EditText", DoNotGenerateAcw = true)]
	public class EditText : TextView
	{
		public EditText (Context context) : base (context) { }
		public EditText (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public EditText (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected EditText (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public int SelectionStart { get; private set; }
		public int SelectionEnd { get; private set; }
		public void SetSelection (int index) => SetSelection (index, index);
		/// <summary>
		/// Out-of-range positions are clamped into the text, so SetSelection(10) on "abc" selects 3
		/// to 3, whereas Android throws IndexOutOfBoundsException.
		/// </summary>
		public void SetSelection (int start, int stop) { SelectionStart = Math.Clamp (start, 0, Text.Length); SelectionEnd = Math.Clamp (stop, 0, Text.Length); }
		public void SelectAll () => SetSelection (0, Text.Length);
	}

	[Register ("android/widget/Button", DoNotGenerateAcw = true)]
	public class Button : TextView
	{
		public Button (Context context) : base (context) { }
		public Button (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Button (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected Button (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/ImageButton", DoNotGenerateAcw = true)]
	public class ImageButton : ImageView
	{
		public ImageButton (Context context) : base (context) { }
		public ImageButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ImageButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/CompoundButton", DoNotGenerateAcw = true)]
	public abstract class CompoundButton : Button
	{
		bool isChecked;
		protected CompoundButton (Context context) : base (context) { }
		protected CompoundButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected CompoundButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected CompoundButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual bool Checked
		{
			get => isChecked;
			set {
				if (isChecked == value)
					return;
				isChecked = value;
				CheckedChange?.Invoke (this, new CheckedChangeEventArgs (value));
				(Parent as RadioGroup)?.ChildChecked (this);
			}
		}
		public virtual void Toggle () => Checked = !Checked;
		public void SetButtonDrawable (int resId) { }
		public void SetButtonDrawable (Drawable drawable) { }
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public void SetOnCheckedChangeListener (IOnCheckedChangeListener l) { if (l != null) CheckedChange += (s, e) => l.OnCheckedChanged (this, e.IsChecked); }
		public override bool PerformClick () { if (!Enabled) return false; Toggle (); base.PerformClick (); return true; }

		[Register ("android/widget/CompoundButton$OnCheckedChangeListener", "", "")]
		public interface IOnCheckedChangeListener : IJavaObject { void OnCheckedChanged (CompoundButton buttonView, bool isChecked); }

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (bool isChecked) { IsChecked = isChecked; }
			public bool IsChecked { get; }
		}
	}

	[Register ("android/widget/CheckBox", DoNotGenerateAcw = true)]
	public class CheckBox : CompoundButton
	{
		public CheckBox (Context context) : base (context) { }
		public CheckBox (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public CheckBox (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected CheckBox (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/widget/RadioButton", DoNotGenerateAcw = true)]
	public class RadioButton : CompoundButton
	{
		public RadioButton (Context context) : base (context) { }
		public RadioButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RadioButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected RadioButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		/// <summary>A radio button is checked by a tap, not unchecked.</summary>
		public override void Toggle () { if (!Checked) Checked = true; }
	}

	[Register ("android/widget/Switch", DoNotGenerateAcw = true)]
	public class Switch : CompoundButton
	{
		public Switch (Context context) : base (context) { }
		public Switch (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Switch (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected Switch (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public string TextOn { get; set; }
		public string TextOff { get; set; }
	}

	[Register ("android/widget/ToggleButton", DoNotGenerateAcw = true)]
	public class ToggleButton : CompoundButton
	{
		public ToggleButton (Context context) : base (context) { }
		public ToggleButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ToggleButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ToggleButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public string TextOn { get; set; }
		public string TextOff { get; set; }
	}

	[Register ("android/widget/LinearLayout", DoNotGenerateAcw = true)]
	public class LinearLayout : ViewGroup
	{
		public LinearLayout (Context context) : base (context) { }
		public LinearLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public LinearLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public LinearLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr) { }
		protected LinearLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Orientation Orientation { get; set; }
		public float WeightSum { get; set; }
		public GravityFlags Gravity { get; set; }
		public void SetGravity (GravityFlags gravity) => Gravity = gravity;
		public void SetHorizontalGravity (GravityFlags gravity) => Gravity = gravity;

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, float weight) : base (width, height) { Weight = weight; }
			public LayoutParams (ViewGroup.LayoutParams p) : base (p) { }
			public float Weight;
			public GravityFlags Gravity;
		}
	}

	[Register ("android/widget/RadioGroup", DoNotGenerateAcw = true)]
	public class RadioGroup : LinearLayout
	{
		public RadioGroup (Context context) : base (context) { }
		public RadioGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected RadioGroup (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public int CheckedRadioButtonId { get; private set; } = -1;
		public event EventHandler<CheckedChangeEventArgs> CheckedChange;
		public void Check (int id) { if (FindViewById (id) is CompoundButton b) b.Checked = true; else Set (id); }
		public void ClearCheck () { foreach (var b in Buttons ()) b.Checked = false; Set (-1); }
		IEnumerable<CompoundButton> Buttons () { for (int i = 0; i < ChildCount; i++) if (GetChildAt (i) is CompoundButton b) yield return b; }
		internal void ChildChecked (CompoundButton b)
		{
			if (!b.Checked) { if (b.Id == CheckedRadioButtonId && !Buttons ().Any (x => x.Checked)) Set (-1); return; }
			foreach (var other in Buttons ().Where (x => x != b && x.Checked).ToArray ())
				other.Checked = false;
			Set (b.Id);
		}
		void Set (int id) { if (id == CheckedRadioButtonId) return; CheckedRadioButtonId = id; CheckedChange?.Invoke (this, new CheckedChangeEventArgs (id)); }

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs (int checkedId) { CheckedId = checkedId; }
			public int CheckedId { get; }
		}
	}

	[Register ("android/widget/FrameLayout", DoNotGenerateAcw = true)]
	public class FrameLayout : ViewGroup
	{
		public FrameLayout (Context context) : base (context) { }
		public FrameLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public FrameLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr) { }
		protected FrameLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Drawable Foreground { get; set; }

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (int width, int height, GravityFlags gravity) : base (width, height) { Gravity = gravity; }
			public LayoutParams (ViewGroup.LayoutParams p) : base (p) { }
			public GravityFlags Gravity;
		}
	}

	public enum LayoutRules { LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12, CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, AlignParentStart = 20, AlignParentEnd = 21 }

	[Register ("android/widget/RelativeLayout", DoNotGenerateAcw = true)]
	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout (Context context) : base (context) { }
		public RelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		public RelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base (context, attrs, defStyleAttr) { }
		protected RelativeLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public GravityFlags Gravity { get; set; }
		public void SetGravity (GravityFlags gravity) => Gravity = gravity;

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams (int width, int height) : base (width, height) { }
			public LayoutParams (ViewGroup.LayoutParams p) : base (p) { }
			public readonly Dictionary<LayoutRules, int> Rules = new Dictionary<LayoutRules, int> ();
			public void AddRule (LayoutRules verb) => Rules [verb] = -1;
			public void AddRule (LayoutRules verb, int subject) => Rules [verb] = subject;
			public void RemoveRule (LayoutRules verb) => Rules.Remove (verb);
		}
	}

	[Register ("android/widget/ScrollView", DoNotGenerateAcw = true)]
	public class ScrollView : FrameLayout
	{
		public ScrollView (Context context) : base (context) { }
		public ScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ScrollView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ScrollView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public bool FillViewport { get; set; }
		public bool SmoothScrollingEnabled { get; set; } = true;
		/// <summary>
		/// Neither FullScroll nor PageScroll moves the view here; both just return true.
		/// </summary>
		public bool FullScroll (FocusSearchDirection direction) => true;
		/// <summary>
		/// Jumps at once with no animation.
		/// </summary>
		public void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
		public void SmoothScrollBy (int dx, int dy) => ScrollBy (dx, dy);
		public bool PageScroll (FocusSearchDirection direction) => true;
	}

	[Register ("android/widget/HorizontalScrollView", DoNotGenerateAcw = true)]
	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView (Context context) : base (context) { }
		public HorizontalScrollView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected HorizontalScrollView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public bool FullScroll (FocusSearchDirection direction) => true;
		public void SmoothScrollTo (int x, int y) => ScrollTo (x, y);
	}

	/// <summary>Shows one child at a time: the others are GONE.</summary>
	[Register ("android/widget/ViewAnimator", DoNotGenerateAcw = true)]
	public class ViewAnimator : FrameLayout
	{
		int displayed;
		public ViewAnimator (Context context) : base (context) { }
		public ViewAnimator (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewAnimator (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Views.Animations.Animation InAnimation { get; set; }
		public Views.Animations.Animation OutAnimation { get; set; }
		public void SetInAnimation (Context context, int resourceID) { }
		public void SetOutAnimation (Context context, int resourceID) { }
		public int DisplayedChild
		{
			get => displayed;
			set {
				// Any value is taken modulo the child count, so with 3 children 4 shows child 1
				// and -1 shows child 2; Android sends any index past the end to 0 (4 shows child
				// 0) and a negative one to the last child.
				displayed = ChildCount == 0 ? 0 : ((value % ChildCount) + ChildCount) % ChildCount;
				for (int i = 0; i < ChildCount; i++)
					GetChildAt (i).Visibility = i == displayed ? ViewStates.Visible : ViewStates.Gone;
			}
		}
		public View CurrentView => GetChildAt (displayed);
		public override void AddView (View child, int index) { base.AddView (child, index); DisplayedChild = displayed; }
		public virtual void ShowNext () => DisplayedChild = displayed + 1;
		public virtual void ShowPrevious () => DisplayedChild = displayed - 1;
	}

	[Register ("android/widget/ViewSwitcher", DoNotGenerateAcw = true)]
	public class ViewSwitcher : ViewAnimator
	{
		public ViewSwitcher (Context context) : base (context) { }
		public ViewSwitcher (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewSwitcher (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public View NextView => GetChildAt ((DisplayedChild + 1) % Math.Max (1, ChildCount));
		public void Reset () => DisplayedChild = 0;
	}

	[Register ("android/widget/ProgressBar", DoNotGenerateAcw = true)]
	public class ProgressBar : View
	{
		int progress, max = 100;
		public ProgressBar (Context context) : base (context) { }
		public ProgressBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ProgressBar (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ProgressBar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public virtual int Max { get => max; set { max = Math.Max (0, value); if (progress > max) Progress = max; } }
		public virtual int Min { get; set; }
		public virtual int Progress { get => progress; set => SetProgress (value, false); }
		public virtual int SecondaryProgress { get; set; }
		public bool Indeterminate { get; set; }
		public Drawable ProgressDrawable { get; set; }
		public Drawable IndeterminateDrawable { get; set; }
		public void IncrementProgressBy (int diff) => Progress += diff;
		public void SetProgress (int value, bool animate) => SetProgress (value, animate, false);
		internal void SetProgress (int value, bool animate, bool fromUser)
		{
			value = Math.Clamp (value, Min, max);
			if (value == progress)
				return;
			progress = value;
			OnProgressChanged (fromUser);
		}
		internal virtual void OnProgressChanged (bool fromUser) { }
	}

	[Register ("android/widget/AbsSeekBar", DoNotGenerateAcw = true)]
	public abstract class AbsSeekBar : ProgressBar
	{
		protected AbsSeekBar (Context context) : base (context) { }
		protected AbsSeekBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsSeekBar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Drawable Thumb { get; set; }
		public int ThumbOffset { get; set; }
		public void SetThumb (Drawable thumb) => Thumb = thumb;
	}

	[Register ("android/widget/SeekBar", DoNotGenerateAcw = true)]
	public class SeekBar : AbsSeekBar
	{
		public SeekBar (Context context) : base (context) { }
		public SeekBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SeekBar (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs) { }
		protected SeekBar (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
		public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
		public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;
		public void SetOnSeekBarChangeListener (IOnSeekBarChangeListener l)
		{
			if (l == null) return;
			ProgressChanged += (s, e) => l.OnProgressChanged (this, e.Progress, e.FromUser);
			StartTrackingTouch += (s, e) => l.OnStartTrackingTouch (this);
			StopTrackingTouch += (s, e) => l.OnStopTrackingTouch (this);
		}
		internal override void OnProgressChanged (bool fromUser) => ProgressChanged?.Invoke (this, new ProgressChangedEventArgs (this, Progress, fromUser));

		/// <summary>The user drags the thumb to a value: start tracking, progress (from the user), stop tracking.</summary>
		public void Drag (int value)
		{
			StartTrackingTouch?.Invoke (this, new StartTrackingTouchEventArgs (this));
			SetProgress (value, false, true);
			StopTrackingTouch?.Invoke (this, new StopTrackingTouchEventArgs (this));
		}

		[Register ("android/widget/SeekBar$OnSeekBarChangeListener", "", "")]
		public interface IOnSeekBarChangeListener : IJavaObject
		{
			void OnProgressChanged (SeekBar seekBar, int progress, bool fromUser);
			void OnStartTrackingTouch (SeekBar seekBar);
			void OnStopTrackingTouch (SeekBar seekBar);
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs (SeekBar seekBar, int progress, bool fromUser) { SeekBar = seekBar; Progress = progress; FromUser = fromUser; }
			public SeekBar SeekBar { get; }
			public int Progress { get; }
			public bool FromUser { get; }
		}
		public class StartTrackingTouchEventArgs : EventArgs { public StartTrackingTouchEventArgs (SeekBar seekBar) { SeekBar = seekBar; } public SeekBar SeekBar { get; } }
		public class StopTrackingTouchEventArgs : EventArgs { public StopTrackingTouchEventArgs (SeekBar seekBar) { SeekBar = seekBar; } public SeekBar SeekBar { get; } }
	}

	[Register ("android/widget/NumberPicker", DoNotGenerateAcw = true)]
	public class NumberPicker : LinearLayout
	{
		int value, minValue, maxValue;
		public NumberPicker (Context context) : base (context) { }
		public NumberPicker (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected NumberPicker (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public int MinValue { get => minValue; set { minValue = value; if (this.value < minValue) this.value = minValue; } }
		public int MaxValue { get => maxValue; set { maxValue = value; if (this.value > maxValue) this.value = maxValue; } }
		public bool WrapSelectorWheel { get; set; }
		public string[] DisplayedValues { get; private set; }
		public void SetDisplayedValues (string[] displayedValues) => DisplayedValues = displayedValues;
		/// <summary>
		/// WrapSelectorWheel is ignored: values outside the range are always clamped, e.g. 12 with
		/// range 0..9 gives 9, whereas Android with wrapping on wraps them around (12 gives 2).
		/// </summary>
		public int Value { get => value; set => this.value = Math.Clamp (value, MinValue, Math.Max (MinValue, MaxValue)); }
		public event EventHandler<ValueChangeEventArgs> ValueChanged;
		/// <summary>The user turns the wheel to a value.</summary>
		public void Pick (int newValue)
		{
			int old = value;
			Value = newValue;
			if (old != value)
				ValueChanged?.Invoke (this, new ValueChangeEventArgs (old, value));
		}

		public class ValueChangeEventArgs : EventArgs
		{
			public ValueChangeEventArgs (int oldVal, int newVal) { OldVal = oldVal; NewVal = newVal; }
			public int OldVal { get; }
			public int NewVal { get; }
		}
	}

	/// <summary>Plays nothing: it keeps the video's address and whether it is playing; Start fetches the address
	/// and then tells the info listener that rendering started, or raises Error when the video cannot be had.</summary>
	[Register ("android/widget/VideoView", DoNotGenerateAcw = true)]
	public class VideoView : View
	{
		static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient ();
		Media.MediaPlayer.IOnInfoListener info;
		public VideoView (Context context) : base (context) { }
		public VideoView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected VideoView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Net.Uri VideoUri { get; private set; }
		public bool IsPlaying { get; private set; }
		/// <summary>
		/// Position and duration are always 0 here, whereas Android reports the playing video's.
		/// </summary>
		public int CurrentPosition => 0;
		public int Duration => 0;
		public void SetVideoURI (Net.Uri uri) => VideoUri = uri;
		public void SetVideoPath (string path) => VideoUri = Net.Uri.Parse (path);
		public void SetMediaController (MediaController controller) { }
		/// <summary>
		/// This listener, the prepared listener, Completion and Prepared are never invoked here, so
		/// nothing is told when a video is ready or ends.
		/// </summary>
		public void SetOnCompletionListener (Media.MediaPlayer.IOnCompletionListener l) { }
		public void SetOnInfoListener (Media.MediaPlayer.IOnInfoListener l) => info = l;
		public void SetOnPreparedListener (Media.MediaPlayer.IOnPreparedListener l) { }
		public event EventHandler<Media.MediaPlayer.ErrorEventArgs> Error;
		public event EventHandler Completion;
		public event EventHandler Prepared;
		public void Start ()
		{
			var uri = VideoUri;
			// Nothing plays: the address is only requested with HttpClient, which handles http and
			// https alone, so a local file or content URI ends in Error here, though Android would
			// play it.
			System.Threading.Tasks.Task.Run (async () => {
				bool ok;
				try {
					using (var r = await http.GetAsync (uri.ToString ()))
						ok = r.IsSuccessStatusCode;
				} catch (Exception) { ok = false; }
				App.ActivityThread.Post (() => {
					var mp = Media.MediaPlayer.Create (Context, uri);
					IsPlaying = ok;
					if (ok)
						info?.OnInfo (mp, Media.MediaInfo.VideoRenderingStart, 0);
					else
						Error?.Invoke (this, new Media.MediaPlayer.ErrorEventArgs (false, mp, Media.MediaError.Unknown, -1004)); // MEDIA_ERROR_IO
				});
			});
		}
		public void Pause () => IsPlaying = false;
		public void StopPlayback () => IsPlaying = false;
		/// <summary>
		/// Seeking and resuming do nothing here.
		/// </summary>
		public void SeekTo (int msec) { }
		public void Resume () { }
	}

	[Register ("android/widget/MediaController", DoNotGenerateAcw = true)]
	public class MediaController : FrameLayout
	{
		public MediaController (Context context) : base (context) { }
		public MediaController (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public MediaController (Context context, bool useFastForward) : base (context) { }
		public void SetAnchorView (View view) { }
		public void SetMediaPlayer (IMediaPlayerControl player) { }
		/// <summary>
		/// Nothing is drawn: showing, hiding, the anchor and the player are all ignored.
		/// </summary>
		public void Show () { }
		public void Show (int timeout) { }
		public void Hide () { }

		[Register ("android/widget/MediaController$MediaPlayerControl", "", "")]
		public interface IMediaPlayerControl : IJavaObject { }
	}

	/// <summary>A popup: shown as a dialog-like window in ActivityThread.Dialogs while showing.</summary>
	[Register ("android/widget/PopupWindow", DoNotGenerateAcw = true)]
	public class PopupWindow : Java.Lang.Object
	{
		App.Dialog shown;
		public PopupWindow () { }
		public PopupWindow (Context context) { }
		public PopupWindow (View contentView, int width, int height) : this (contentView, width, height, false) { }
		public PopupWindow (View contentView, int width, int height, bool focusable) { ContentView = contentView; Width = width; Height = height; Focusable = focusable; }
		public View ContentView { get; set; }
		public int Width { get; set; }
		public int Height { get; set; }
		public bool Focusable { get; set; }
		public bool OutsideTouchable { get; set; }
		public int AnimationStyle { get; set; }
		public float Elevation { get; set; }
		public bool IsShowing => shown != null;
		public event EventHandler DismissEvent;
		public void SetBackgroundDrawable (Drawable background) { }
		/// <summary>
		/// Gravity and x, y are ignored, as are the drop-down offsets: each form just shows the
		/// content in a dialog.
		/// </summary>
		public void ShowAtLocation (View parent, GravityFlags gravity, int x, int y) => Show (parent);
		public void ShowAsDropDown (View anchor) => Show (anchor);
		public void ShowAsDropDown (View anchor, int xoff, int yoff) => Show (anchor);
		/// <summary>
		/// Does nothing; size or position changes made after showing are not applied.
		/// </summary>
		public void Update () { }
		void Show (View anchor)
		{
			if (shown != null) return;
			shown = new App.Dialog (anchor?.Context ?? ContentView.Context);
			shown.SetContentView (ContentView);
			shown.DismissEvent += (s, e) => { shown = null; DismissEvent?.Invoke (this, EventArgs.Empty); };
			shown.Show ();
		}
		public void Dismiss () => shown?.Dismiss ();
	}

	/// <summary>Shown toasts are recorded in ActivityThread.Toasts (their text; a custom view's texts).</summary>
	[Register ("android/widget/Toast", DoNotGenerateAcw = true)]
	public class Toast : Java.Lang.Object
	{
		string text;
		public Toast (Context context) { }
		public View View { get; set; }
		public ToastLength Duration { get; set; }
		public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (context) { text = text, Duration = duration };
		public static Toast MakeText (Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText (context, text?.ToString (), duration);
		public static Toast MakeText (Context context, int resId, ToastLength duration) => MakeText (context, context.GetString (resId), duration);
		public void SetText (string s) => text = s;
		public void SetText (int resId) => text = App.Application.Context.GetString (resId);
		/// <summary>
		/// Gravity, offsets and Cancel are ignored; Duration is only kept.
		/// </summary>
		public void SetGravity (GravityFlags gravity, int xOffset, int yOffset) { }
		public void Cancel () { }
		/// <summary>
		/// Instead of drawing, the toast's text is recorded; without text, the texts of a custom
		/// view are joined with spaces in depth-first order, e.g. a layout holding "Saved" and "3
		/// items" gives "Saved 3 items".
		/// </summary>
		public void Show () => App.ActivityThread.Record (App.ActivityThread.Toasts, text ?? string.Join (" ", Texts (View)));
		static IEnumerable<string> Texts (View v)
		{
			if (v is TextView t && t.Text.Length > 0)
				yield return t.Text;
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					foreach (var s in Texts (g.GetChildAt (i)))
						yield return s;
		}
	}
}
