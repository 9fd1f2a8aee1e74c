// Stand-in of Lyft Scissors (com.lyft.android.scissors; the app names it Com.Lyft.Scissors and Lyft.Scissors):
// CropView, an image view holding a bitmap that Crop() cuts to the viewport ratio — the centred largest region
// of that width/height ratio (0: the image's own), cut with the host's Bitmap.CreateBitmap. In layouts use
// Lyft.Scissors.CropView or com.lyft.android.scissors.CropView (a view of both names).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Com.Lyft.Scissors
{
	public class CropView : ImageView
	{
		public CropView (Context context) : base (context) { }
		public CropView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public float ViewportRatio { get; set; }
		public bool CropToPadding { get; set; }
		public Bitmap ImageBitmap { get => (Drawable as BitmapDrawable)?.Bitmap; set => SetImageBitmap (value); }

		public Bitmap Crop ()
		{
			var b = ImageBitmap;
			if (b == null) return null;
			float r = ViewportRatio > 0 ? ViewportRatio : (float) b.Width / b.Height;
			int w = b.Width, h = (int) Math.Round (w / r);
			if (h > b.Height) { h = b.Height; w = (int) Math.Round (h * r); }
			w = Math.Clamp (w, 1, b.Width); h = Math.Clamp (h, 1, b.Height);
			return Bitmap.CreateBitmap (b, (b.Width - w) / 2, (b.Height - h) / 2, w, h);
		}
	}
}

namespace Lyft.Scissors
{
	[Register ("com/lyft/android/scissors/CropView", DoNotGenerateAcw = true)]
	public class CropView : Com.Lyft.Scissors.CropView
	{
		public CropView (Context context) : base (context) { }
		public CropView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}
}
