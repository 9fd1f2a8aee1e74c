// Stand-in of android.view.View, ViewGroup, android.widget.ImageView and TextView, and the drawables
// they hold. A view keeps its state and raises its events when the device or a test acts on it;
// nothing is drawn on a screen.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Util
{
	[Register ("android/util/AttributeSet", "", "")]
	public interface IAttributeSet : IJavaObject
	{
		int AttributeCount { get; }
		string GetAttributeName (int index);
		string GetAttributeValue (int index);
		string GetAttributeValue (string namespaceUri, string name);
	}
}

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	[Register ("android/view/View", DoNotGenerateAcw = true)]
	public partial class View : Java.Lang.Object
	{
		Context context;
		ViewStates visibility;
		public View (Context context) { this.context = context; }
		/// <summary>
		/// The attribute set and style are ignored. On Android these constructors read view
		/// attributes such as id, padding and background from them.
		/// </summary>
		public View (Context context, IAttributeSet attrs) : this (context) { }
		public View (Context context, IAttributeSet attrs, int defStyleAttr) : this (context) { }
		protected View (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Context Context { get => context ?? Android.App.Application.Context; internal set => context = value; }
		public virtual int Id { get; set; } = -1;
		public virtual ViewStates Visibility { get => visibility; set => visibility = value; }
		public virtual bool Enabled { get; set; } = true;
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup Parent { get; internal set; }
		public int Width { get; set; }
		public int Height { get; set; }
		/// <summary>
		/// Measured size is the current Width and Height here. On Android it is kept apart from the
		/// laid-out size and set only by measuring.
		/// </summary>
		public int MeasuredWidth => Width;
		public int MeasuredHeight => Height;
		public Drawable Background { get; set; }
		public event EventHandler Click;

		public virtual bool PerformClick ()
		{
			// A disabled view gives false here without calling any listener. Android's
			// PerformClick calls the click listener whatever Enabled is.
			if (!Enabled || (Click == null && !HasClickListener))
				return false;
			Click?.Invoke (this, EventArgs.Empty);
			RunClickListener ();
			return true;
		}

		/// <summary>
		/// Both are no-ops here, where Android would schedule a redraw or a layout pass.
		/// </summary>
		public virtual void Invalidate () { }
		public virtual void RequestLayout () { }
		protected virtual void OnDraw (Canvas canvas) { }
		/// <summary>
		/// Only OnDraw runs here. Android's Draw also paints the background and dispatches drawing
		/// to children.
		/// </summary>
		public virtual void Draw (Canvas canvas) => OnDraw (canvas);
		protected virtual void OnSizeChanged (int w, int h, int oldw, int oldh) { }

		/// <summary>Gives the view a size, as a layout pass would.</summary>
		public void Layout (int l, int t, int r, int b)
		{
			int ow = Width, oh = Height;
			// Left and Top stay as they were and OnLayout is not called. Android's Layout stores
			// all four edges and calls OnLayout.
			Width = r - l;
			Height = b - t;
			if (ow != Width || oh != Height)
				OnSizeChanged (Width, Height, ow, oh);
		}

		public virtual View FindViewById (int id) => id == Id ? this : null;
		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;
	}

	[Register ("android/view/ViewGroup", DoNotGenerateAcw = true)]
	public partial class ViewGroup : View
	{
		readonly List<View> children = new List<View> ();
		public ViewGroup (Context context) : base (context) { }
		public ViewGroup (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ViewGroup (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ViewGroup (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public int ChildCount => children.Count;
		public View GetChildAt (int index) => index >= 0 && index < children.Count ? children [index] : null;
		public virtual void AddView (View child) => AddView (child, -1);
		public virtual void AddView (View child, int index)
		{
			// A child that already has a parent is moved here, where Android throws
			// IllegalStateException instead.
			child.Parent?.RemoveView (child);
			if (index < 0 || index > children.Count)
				children.Add (child);
			else
				children.Insert (index, child);
			child.Parent = this;
			RaiseChildAdded (child);
			if (IsAttachedToWindow)
				child.DispatchAttachedToWindow ();
		}
		/// <summary>A view added to a window's tree (and its descendants) hears OnAttachedToWindow, as on a device.</summary>
		internal override void DispatchAttachedToWindow ()
		{
			base.DispatchAttachedToWindow ();
			foreach (var c in children.ToArray ())
				c.DispatchAttachedToWindow ();
		}
		public virtual void RemoveView (View child) { if (children.Remove (child)) { child.Parent = null; RaiseChildRemoved (child); } }
		public virtual void RemoveAllViews () { foreach (var c in children) c.Parent = null; children.Clear (); }

		public override View FindViewById (int id)
		{
			if (id == Id)
				return this;
			foreach (var c in children) {
				var v = c.FindViewById (id);
				if (v != null)
					return v;
			}
			return null;
		}
	}
}

namespace Android.Animation
{
	[Register ("android/animation/TimeInterpolator", "", "")]
	public interface ITimeInterpolator : IJavaObject
	{
		float GetInterpolation (float input);
	}
}

namespace Android.Views.Animations
{
	using Android.Animation;

	[Register ("android/view/animation/Interpolator", "", "")]
	public interface IInterpolator : ITimeInterpolator { }

	public class LinearInterpolator : Java.Lang.Object, IInterpolator
	{
		public virtual float GetInterpolation (float input) => input;
	}

	public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
	{
		public virtual float GetInterpolation (float input) => (float) (Math.Cos ((input + 1) * Math.PI) / 2.0) + 0.5f;
	}
}

namespace Android.Widget
{
	using Android.Views;

	[Register ("android/widget/ImageView", DoNotGenerateAcw = true)]
	public partial class ImageView : View
	{
		public enum ScaleType { Matrix, FitXy, FitStart, FitCenter, FitEnd, Center, CenterCrop, CenterInside }

		public ImageView (Context context) : base (context) { }
		public ImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ImageView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Drawable Drawable { get; private set; }
		public int ImageResource { get; private set; }
		public Matrix ImageMatrix { get; set; } = new Matrix ();
		public virtual ScaleType GetScaleType () => scaleType;
		public virtual void SetScaleType (ScaleType scaleType) => this.scaleType = scaleType;
		ScaleType scaleType = ScaleType.FitCenter;

		public virtual void SetImageDrawable (Drawable drawable) { Drawable = drawable; Invalidate (); }
		public virtual void SetImageBitmap (Bitmap bm) => SetImageDrawable (bm == null ? null : new BitmapDrawable (Context.Resources, bm));
		public virtual void SetImageResource (int resId)
		{
			ImageResource = resId;
			SetImageDrawable (resId == 0 ? null : new ResourceDrawable (resId));
		}
	}

	[Register ("android/widget/TextView", DoNotGenerateAcw = true)]
	public partial class TextView : View
	{
		public enum BufferType { Normal, Spannable, Editable }

		string text = "";
		public TextView (Context context) : base (context) { }
		public TextView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected TextView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The text with its spans, when one was set.</summary>
		public Java.Lang.ICharSequence TextFormatted { get; private set; }
		public virtual string Text { get => text; set => SetText (value, BufferType.Normal); }
		public string Hint { get; set; }
		public int MaxLines { get; set; } = int.MaxValue;
		public Typeface Typeface { get; set; }
		public float TextSize { get; set; } = 14;
		public Color CurrentTextColor { get; private set; } = Color.Black;
		public virtual void SetTextColor (Color color) => CurrentTextColor = color;
		public virtual void SetTypeface (Typeface tf) => Typeface = tf;
		public virtual void SetTypeface (Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create (tf, style);
		public virtual void SetMaxLines (int maxLines) => MaxLines = maxLines;
		public virtual void SetText (string value, BufferType type) { text = value ?? ""; TextFormatted = null; OnTextChanged (); }
		public virtual void SetText (Java.Lang.ICharSequence value, BufferType type) { text = value?.ToString () ?? ""; TextFormatted = value; OnTextChanged (); }
		public void SetText (int resId) => Text = Context.GetString (resId);
		public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
		void OnTextChanged () { TextChanged?.Invoke (this, new Android.Text.TextChangedEventArgs (text, 0, 0, text.Length)); Typed (); }
		partial void Typed ();
		public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
		/// <summary>
		/// This counts newline-separated pieces. Android counts laid-out lines, wrapping included,
		/// and gives 0 before layout.
		/// </summary>
		public int LineCount => text.Length == 0 ? 0 : text.Split ('\n').Length;
		/// <summary>A tap on a text holding a clickable span (a link, a "more" label) clicks that span.</summary>
		public override bool PerformClick ()
		{
			// On Android, PerformClick does not reach spans; a ClickableSpan is clicked by
			// LinkMovementMethod on a touch.
			var spans = (TextFormatted as Android.Text.ISpanned)?.GetSpans (0, text.Length, null);
			var span = spans == null ? null : Array.Find (spans, s => s is Android.Text.Style.ClickableSpan) as Android.Text.Style.ClickableSpan;
			if (span == null || !Enabled)
				return base.PerformClick ();
			span.OnClick (this);
			return true;
		}
	}
}

namespace Android.Graphics.Drawables
{
	[Register ("android/graphics/drawable/Drawable", DoNotGenerateAcw = true)]
	public abstract class Drawable : Java.Lang.Object
	{
		protected Drawable () { }
		protected Drawable (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Rect Bounds { get; set; } = new Rect ();
		public virtual int IntrinsicWidth => -1;
		public virtual int IntrinsicHeight => -1;
		public virtual void SetBounds (int left, int top, int right, int bottom) => Bounds = new Rect (left, top, right, bottom);
		public abstract void Draw (Canvas canvas);
		public virtual int Alpha { get; set; } = 255;
		public virtual int Opacity => -3;
	}

	[Register ("android/graphics/drawable/BitmapDrawable", DoNotGenerateAcw = true)]
	public class BitmapDrawable : Drawable
	{
		public Bitmap Bitmap { get; }
		public BitmapDrawable (Bitmap bitmap) { Bitmap = bitmap; }
		public BitmapDrawable (Android.Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }
		protected BitmapDrawable (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public override int IntrinsicWidth => Bitmap?.Width ?? -1;
		public override int IntrinsicHeight => Bitmap?.Height ?? -1;
		public override void Draw (Canvas canvas)
		{
			if (Bitmap != null)
				canvas.DrawBitmap (Bitmap, null, Bounds, null);
		}
	}

	/// <summary>A drawable of the app's resources, named by its id; a blank placeholder holds no pixels.</summary>
	public class ResourceDrawable : Drawable
	{
		public int ResourceId { get; }
		public ResourceDrawable (int resourceId) { ResourceId = resourceId; }
		public override void Draw (Canvas canvas) { }
	}

	public class ColorDrawable : Drawable
	{
		public Color Color { get; set; }
		public ColorDrawable () { }
		public ColorDrawable (Color color) { Color = color; }
		/// <summary>
		/// This fills the whole canvas, while Android's ColorDrawable paints only its Bounds.
		/// </summary>
		public override void Draw (Canvas canvas) => canvas.DrawColor (Color);
	}
}
