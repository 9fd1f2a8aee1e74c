// Stand-in of android.text.style spans, android.graphics.drawable.shapes and java.util.concurrent's
// executors, as far as the bindings name them.
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Runtime;

namespace Android.Text
{
	[Register ("android/text/TextPaint", DoNotGenerateAcw = true)]
	public class TextPaint : Paint
	{
		public TextPaint () { }
	}
}

namespace Android.Text.Style
{
	[Register ("android/text/style/CharacterStyle", DoNotGenerateAcw = true)]
	public abstract class CharacterStyle : Java.Lang.Object
	{
		protected CharacterStyle () { }
		protected CharacterStyle (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public abstract void UpdateDrawState (TextPaint tp);
	}

	[Register ("android/text/style/MetricAffectingSpan", DoNotGenerateAcw = true)]
	public abstract class MetricAffectingSpan : CharacterStyle
	{
		protected MetricAffectingSpan () { }
		protected MetricAffectingSpan (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public abstract void UpdateMeasureState (TextPaint p);
	}

	public class ForegroundColorSpan : CharacterStyle
	{
		public int ForegroundColor { get; }
		public ForegroundColorSpan (Color color) { ForegroundColor = color.ToArgb (); }
		public ForegroundColorSpan (int color) { ForegroundColor = color; }
		public override void UpdateDrawState (TextPaint tp) => tp.SetColor (ForegroundColor);
	}

	public abstract class ClickableSpan : CharacterStyle
	{
		public abstract void OnClick (Android.Views.View widget);
		/// <summary>
		/// Android's ClickableSpan also sets the paint color to its link color; this stub only
		/// turns underlining on.
		/// </summary>
		public override void UpdateDrawState (TextPaint ds) => ds.UnderlineText = true;
	}
}

namespace Android.Graphics.Drawables.Shapes
{
	public abstract class Shape : Java.Lang.Object
	{
		protected Shape () { }
		protected Shape (IntPtr handle, Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer) { }
		public abstract void Draw (Canvas canvas, Paint paint);
	}

	public class OvalShape : Shape
	{
		/// <summary>
		/// Fills the whole canvas, while Android's OvalShape draws into the size given by
		/// Shape.Resize.
		/// </summary>
		public override void Draw (Canvas canvas, Paint paint) => canvas.DrawOval (new RectF (0, 0, canvas.Width, canvas.Height), paint);
	}
}

namespace Java.Util.Concurrent
{
	[Register ("java/util/concurrent/Executor", "", "")]
	public interface IExecutor : IJavaObject
	{
		void Execute (Java.Lang.IRunnable command);
	}

	public static class Executors
	{
		sealed class Pool : Java.Lang.Object, IExecutor
		{
			public void Execute (Java.Lang.IRunnable command) => Task.Run (command.Run);
		}
		public static IExecutor NewCachedThreadPool () => new Pool ();
	}
}
