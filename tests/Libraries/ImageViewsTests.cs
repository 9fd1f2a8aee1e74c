// Image views binding: Ken Burns transitions, the Ken Burns view and the rounded image view.
using System;
using Android.App;
using Android.Graphics;
using Android.Views.Animations;
using ImageViews.KenBurns;
using ImageViews.Rounded;
using Xunit;

namespace DraroVo.Tests.Libraries
{
	[Collection ("host")]
	public class ImageViewsTests
	{
		/// <summary>
		/// Returns a bitmap of the given size filled with one color.
		/// </summary>
		static Bitmap Solid (int w, int h, Color color)
		{
			var bitmap = Bitmap.CreateBitmap (w, h, Bitmap.Config.Argb8888);
			bitmap.EraseColor (color);
			return bitmap;
		}

		[Fact]
		public void GeneratorChainsRandomRectsInsideTheDrawableWithTheViewRatio ()
		{
			var generator = new RandomTransitionGenerator ();
			// An 800 by 600 picture in a square 400 by 400 view, so every generated rect must be
			// square and must lie inside the picture.
			RectF drawable = new RectF (0, 0, 800, 600), view = new RectF (0, 0, 400, 400);
			var first = generator.GenerateNextTransition (drawable, view);
			Assert.Equal (RandomTransitionGenerator.DefaultTransitionDuration, first.Duration);
			foreach (var r in new [] { first.SourceRect, first.DestinyRect }) {
				Assert.True (drawable.Contains (r), r.ToString ());
				// The ratio is checked to three decimal places.
				Assert.Equal (1f, r.Width () / r.Height (), 3);
			}
			// The new duration applies to transitions generated after it is set.
			generator.SetTransitionDuration (5000);
			var next = generator.GenerateNextTransition (drawable, view);
			Assert.Equal (5000, next.Duration);
			// Each transition starts where the previous one ended.
			Assert.Equal (first.DestinyRect, next.SourceRect);
		}

		/// <summary>
		/// The source is square and the destination is 2:1, so their ratios differ and the
		/// constructor throws.
		/// </summary>
		[Fact]
		public void TransitionRejectsRectsOfAnotherRatio ()
			=> Assert.Throws<IncompatibleRatioException> (() => new Transition (new RectF (0, 0, 100, 100), new RectF (0, 0, 200, 100), 1000, null));

		[Fact]
		public void InterpolatedRectGoesFromSourceToDestiny ()
		{
			var t = new Transition (new RectF (0, 0, 100, 50), new RectF (100, 50, 300, 150), 1000, new LinearInterpolator ());
			Assert.Equal (t.SourceRect, t.GetInterpolatedRect (0));
			// With a linear interpolator, 500 of 1000 ms is halfway: left (0 + 100) / 2 = 50, top
			// 25, right (100 + 300) / 2 = 200, bottom 100.
			Assert.Equal (new RectF (50, 25, 200, 100), t.GetInterpolatedRect (500));
			Assert.Equal (t.DestinyRect, t.GetInterpolatedRect (1000));
		}

		[Fact]
		public void KenBurnsViewFillsItselfWithACropOfItsPicture ()
		{
			var view = new KenBurnsView (Application.Context, null);
			// Layout gives the view its 400 by 400 size before the image is set.
			view.Layout (0, 0, 400, 400);
			view.SetImageBitmap (Solid (800, 600, Color.Red));
			var screen = Solid (400, 400, Color.Transparent);
			view.Draw (new Canvas (screen));
			// a fitted 800x600 picture would leave the top and bottom rows empty
			Assert.Equal ((int) Color.Red, screen.GetPixel (0, 0));
			Assert.Equal ((int) Color.Red, screen.GetPixel (399, 399));
		}

		[Fact]
		public void RoundedImageViewDrawsItsPictureInAnOvalWithItsBorder ()
		{
			var view = new RoundedImageView (Application.Context, null);
			view.Layout (0, 0, 100, 100);
			view.SetImageBitmap (Solid (100, 100, Color.Blue));
			view.BorderColor = Color.ParseColor ("#ff0000");
			view.BorderWidth = 6;
			var screen = Solid (100, 100, Color.Transparent);
			view.Draw (new Canvas (screen));
			// The 6 pixel red border runs along the oval's edge, so the top middle (50, 2) is red,
			// the center is blue and the corner outside the oval stays transparent.
			Assert.Equal ((int) Color.Red, screen.GetPixel (50, 2));
			Assert.Equal ((int) Color.Blue, screen.GetPixel (50, 50));
			Assert.Equal (0, screen.GetPixel (2, 2));
		}
	}
}
