// Stand-in of the Java side of roundedimageview (com/renraro/roundedimageview/RoundedImageView): an
// image view that shows its picture in an oval and rings it with a border of its colour and width.
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace JavaLibs.Rounded
{
	[JavaClass ("com/renraro/roundedimageview/RoundedImageView")]
	public class RoundedImageView
	{
		int borderColor = unchecked ((int) 0xff000000);
		float borderWidth;

		/// <summary>
		/// These constructors ignore their arguments, so this stub takes no border colour or width
		/// from layout attributes and only the setters change them, unlike a library view that
		/// reads its styled attributes when built.
		/// </summary>
		public RoundedImageView (Context context) { }
		public RoundedImageView (Context context, IAttributeSet attrs) { }
		public RoundedImageView (Context context, IAttributeSet attrs, int defStyle) { }

		public int getBorderColor () => borderColor;
		public void setBorderColor (int color) { borderColor = color; invalidate (); }
		public float getBorderWidth () => borderWidth;
		public void setBorderWidth (float width) { borderWidth = width; invalidate (); }

		ImageView View => JavaBridge.PeerOf (this) as ImageView;
		void invalidate () => View?.Invalidate ();

		public void onDraw (Canvas canvas)
		{
			var view = View;
			if (view == null || view.Width <= 0 || view.Height <= 0)
				return;
			float w = view.Width, h = view.Height;
			if (view.Drawable != null) {
				var oval = new Path ();
				oval.AddRoundRect (new RectF (0, 0, w, h), w / 2, h / 2, Path.Direction.Cw);
				int save = canvas.Save ();
				canvas.ClipPath (oval);
				view.Drawable.SetBounds (0, 0, view.Width, view.Height);
				view.Drawable.Draw (canvas);
				canvas.RestoreToCount (save);
			}
			if (borderWidth > 0) {
				var paint = new Paint (Paint.PaintFlags.AntiAlias);
				paint.SetStyle (Paint.Style.Stroke);
				paint.StrokeWidth = borderWidth;
				paint.SetColor (borderColor);
				float half = borderWidth / 2;
				canvas.DrawOval (new RectF (half, half, w - half, h - half), paint);
			}
		}
	}
}
