// Stand-in of the Java side of the kenburnsview library (com/renraro/kenburnsview): MathUtils,
// IncompatibleRatioException, Transition, TransitionGenerator, RandomTransitionGenerator and
// KenBurnsView, an image view that pans and zooms its picture from one random rect to the next.
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;
using Android.Widget;

namespace JavaLibs.KenBurns
{
	/// <summary>
	/// Pans and zooms a view's picture: on each draw, KenBurnsView asks RandomTransitionGenerator
	/// for a Transition between two random rects with the view's ratio, interpolates the visible
	/// rect by elapsed time and scales it to fill the view. A new transition starts when one ends
	/// or the picture or view size changes.
	/// </summary>
	[JavaClass ("com/renraro/kenburnsview/MathUtils")]
	public class MathUtils
	{
		public MathUtils () { }
		/// <summary>The value cut (not rounded) to that many decimal places.</summary>
		public static float truncate (float f, int decimalPlaces)
		{
			double p = Math.Pow (10, decimalPlaces);
			return (float) (Math.Truncate (f * p) / p);
		}
		public static float getRectRatio (RectF rect) => rect.Width () / rect.Height ();
		public static bool haveSameAspectRatio (RectF r1, RectF r2)
			=> Math.Abs (truncate (getRectRatio (r1), 3) - truncate (getRectRatio (r2), 3)) < 0.01f;
	}

	[JavaClass ("com/renraro/kenburnsview/IncompatibleRatioException")]
	public class IncompatibleRatioException : JavaThrowable
	{
		public IncompatibleRatioException () : base ("Can't perform Ken Burns effect on rects with distinct aspect ratios!") { }
	}

	[JavaClass ("com/renraro/kenburnsview/Transition")]
	public class Transition
	{
		readonly RectF src, dst;
		readonly long duration;
		readonly IInterpolator interpolator;

		public Transition (RectF srcRect, RectF dstRect, long duration, IInterpolator interpolator)
		{
			if (!MathUtils.haveSameAspectRatio (srcRect, dstRect))
				throw new IncompatibleRatioException ();
			src = new RectF (srcRect);
			dst = new RectF (dstRect);
			this.duration = duration;
			this.interpolator = interpolator;
		}

		public RectF getSourceRect () => src;
		public RectF getDestinyRect () => dst;
		public long getDuration () => duration;

		/// <summary>The rect between source and destiny at interpolator(elapsed / duration).</summary>
		public RectF getInterpolatedRect (long elapsedTime)
		{
			float t = duration <= 0 ? 1 : Math.Min ((float) elapsedTime / duration, 1);
			float f = interpolator?.GetInterpolation (t) ?? t;
			float Mix (float a, float b) => a * (1 - f) + b * f;
			return new RectF (Mix (src.Left, dst.Left), Mix (src.Top, dst.Top), Mix (src.Right, dst.Right), Mix (src.Bottom, dst.Bottom));
		}
	}

	[JavaClass ("com/renraro/kenburnsview/TransitionGenerator")]
	public interface TransitionGenerator
	{
		Transition generateNextTransition (RectF drawableBounds, RectF viewport);
	}

	[JavaClass ("com/renraro/kenburnsview/RandomTransitionGenerator")]
	public class RandomTransitionGenerator : TransitionGenerator
	{
		public const int DEFAULT_TRANSITION_DURATION = 10000;
		const float MinRectFactor = 0.75f;
		static readonly Random random = new Random ();
		long duration;
		IInterpolator interpolator;
		Transition last;
		RectF lastDrawableBounds;

		public RandomTransitionGenerator () : this (DEFAULT_TRANSITION_DURATION, new AccelerateDecelerateInterpolator ()) { }
		public RandomTransitionGenerator (long transitionDuration, IInterpolator transitionInterpolator)
		{
			duration = transitionDuration;
			interpolator = transitionInterpolator;
		}

		/// <summary>The next pan/zoom: it starts where the last one ended while the drawable and the view's ratio stay.</summary>
		public Transition generateNextTransition (RectF drawableBounds, RectF viewport)
		{
			bool same = last != null && drawableBounds.Equals (lastDrawableBounds) && MathUtils.haveSameAspectRatio (last.getDestinyRect (), viewport);
			var src = same ? last.getDestinyRect () : RandomRect (drawableBounds, viewport);
			last = new Transition (src, RandomRect (drawableBounds, viewport), duration, interpolator);
			lastDrawableBounds = new RectF (drawableBounds);
			return last;
		}

		/// <summary>A random rect inside the drawable with the viewport's ratio, at least 3/4 of the largest one.</summary>
		static RectF RandomRect (RectF drawable, RectF viewport)
		{
			float ratio = MathUtils.getRectRatio (viewport);
			float maxW = drawable.Width (), maxH = drawable.Height ();
			if (MathUtils.getRectRatio (drawable) > ratio)
				maxW = maxH * ratio;
			else
				maxH = maxW / ratio;
			float factor, fx, fy;
			lock (random) {
				factor = MinRectFactor + (float) random.NextDouble () * (1 - MinRectFactor);
				fx = (float) random.NextDouble ();
				fy = (float) random.NextDouble ();
			}
			float w = maxW * factor, h = maxH * factor;
			// In this stub the offsets are random float fractions of the free space, whereas the
			// library picks whole-pixel offsets with nextInt.
			float left = drawable.Left + fx * Math.Max (0, drawable.Width () - w), top = drawable.Top + fy * Math.Max (0, drawable.Height () - h);
			return new RectF (left, top, Math.Min (left + w, drawable.Right), Math.Min (top + h, drawable.Bottom));
		}

		public void setTransitionDuration (long transitionDuration) => duration = transitionDuration;
		public void setTransitionInterpolator (IInterpolator transitionInterpolator) => interpolator = transitionInterpolator;
	}

	/// <summary>Java side of the image view; its managed peer is the host ImageView that holds the picture.</summary>
	[JavaClass ("com/renraro/kenburnsview/KenBurnsView")]
	public class KenBurnsView
	{
		readonly RandomTransitionGenerator generator = new RandomTransitionGenerator ();
		Transition current;
		RectF drawableRect, viewportRect;
		long elapsed, lastFrame;

		/// <summary>
		/// This stub ignores the context and attributes, while the library's view is itself an
		/// ImageView built from them; here the ImageView is the peer found through the bridge.
		/// </summary>
		public KenBurnsView (Context context) { }
		public KenBurnsView (Context context, IAttributeSet attrs) { }
		public KenBurnsView (Context context, IAttributeSet attrs, int defStyle) { }

		/// <summary>Draws the current frame: the part of the picture the transition has reached, scaled to fill the view.</summary>
		public void onDraw (Canvas canvas)
		{
			var view = JavaBridge.PeerOf (this) as ImageView;
			var d = view?.Drawable;
			if (d == null || d.IntrinsicWidth <= 0 || d.IntrinsicHeight <= 0 || view.Width <= 0 || view.Height <= 0)
				return;
			var bounds = new RectF (0, 0, d.IntrinsicWidth, d.IntrinsicHeight);
			var viewport = new RectF (0, 0, view.Width, view.Height);
			long now = Environment.TickCount64;
			elapsed += lastFrame == 0 ? 0 : now - lastFrame;
			lastFrame = now;
			if (current == null || !bounds.Equals (drawableRect) || !viewport.Equals (viewportRect) || elapsed >= current.getDuration ()) {
				current = generator.generateNextTransition (bounds, viewport);
				drawableRect = bounds;
				viewportRect = viewport;
				elapsed = 0;
			}
			var r = current.getInterpolatedRect (elapsed);
			var m = new Matrix ();
			m.SetTranslate (-r.Left, -r.Top);
			m.PostScale (view.Width / r.Width (), view.Height / r.Height ());
			view.ImageMatrix = m;
			int save = canvas.Save ();
			canvas.Concat (m);
			d.SetBounds (0, 0, d.IntrinsicWidth, d.IntrinsicHeight);
			d.Draw (canvas);
			canvas.RestoreToCount (save);
			view.Invalidate ();
		}
	}
}
