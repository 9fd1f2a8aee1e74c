// Ken Burns: random pan/zoom transitions over an 800x600 picture in a 400x400 view, the view that
// plays them, and the rounded image view with its border.
using System;
using Android.App;
using Android.Graphics;
using Android.Views.Animations;
using ImageViews.KenBurns;
using ImageViews.Rounded;

namespace Examples
{
	/// <summary>
	/// Exercises the transition generator, the Transition ratio check, and two image views drawn
	/// into off-screen bitmaps.
	/// </summary>
	static class KenBurnsExample
	{
		/// <summary>
		/// Creates an ARGB_8888 bitmap of one colour. It serves both as the image shown and as the
		/// blank screen that views draw into.
		/// </summary>
		static Bitmap Solid (int w, int h, Color color)
		{
			var bitmap = Bitmap.CreateBitmap (w, h, Bitmap.Config.Argb8888);
			bitmap.EraseColor (color);
			return bitmap;
		}

		public static void Run ()
		{
			// Transitions last 4000 ms and are interpolated linearly.
			var generator = new RandomTransitionGenerator (4000, new LinearInterpolator ());
			// The 800x600 picture is 4:3 and the 400x400 viewport is 1:1, so the generated rects
			// have to be cut from the picture at the viewport's ratio.
			RectF picture = new RectF (0, 0, 800, 600), viewport = new RectF (0, 0, 400, 400);
			for (int i = 0; i < 2; i++) {
				// Each call makes a new random pair of rects, so the two printed transitions
				// differ from run to run.
				var t = generator.GenerateNextTransition (picture, viewport);
				Console.WriteLine ($"transition {i + 1} ({t.Duration} ms): {t.SourceRect} -> {t.DestinyRect}, halfway {t.GetInterpolatedRect (t.Duration / 2)}");
			}
			try {
				// A 100x100 rect (1:1) and a 200x100 rect (2:1) have unequal ratios. The
				// constructor is expected to reject them, and the catch prints the exception. Any
				// other exception leaves Run.
				new Transition (new RectF (0, 0, 100, 100), new RectF (0, 0, 200, 100), 1000, null);
			} catch (IncompatibleRatioException e) {
				Console.WriteLine ($"rects of two ratios: {e.GetType ().Name}: {e.Message}");
			}

			// Layout gives the view its 400x400 bounds directly, without a measure pass, so Draw
			// has a size to work with.
			var kenBurns = new KenBurnsView (Application.Context, null);
			kenBurns.Layout (0, 0, 400, 400);
			kenBurns.SetImageBitmap (Solid (800, 600, Color.Red));
			var screen = Solid (400, 400, Color.Transparent);
			kenBurns.Draw (new Canvas (screen));
			// Corner pixels show whether the red picture covers the whole view or leaves
			// transparent space.
			Console.WriteLine ($"KenBurnsView drew its picture: corner pixels {new Color (screen.GetPixel (0, 0))} and {new Color (screen.GetPixel (399, 399))}");

			var rounded = new RoundedImageView (Application.Context, null);
			rounded.Layout (0, 0, 100, 100);
			rounded.SetImageBitmap (Solid (100, 100, Color.Blue));
			rounded.BorderColor = Color.ParseColor ("#9671b1");
			// A 6 px border, so pixel (50, 2) near the top edge falls inside it.
			rounded.BorderWidth = 6;
			screen = Solid (100, 100, Color.Transparent);
			rounded.Draw (new Canvas (screen));
			// The samples are: the edge (50, 2) in the border, the centre (50, 50) in the blue
			// image, and the corner (2, 2) outside the rounded outline.
			Console.WriteLine ($"RoundedImageView border {new Color (rounded.BorderColor)} width {rounded.BorderWidth}: edge {new Color (screen.GetPixel (50, 2))}, centre {new Color (screen.GetPixel (50, 50))}, corner {new Color (screen.GetPixel (2, 2))}");
		}
	}
}
