// Stand-in of android.graphics Color, Paint, Matrix and Path, handing on to SkiaSharp.
using System;
using System.Globalization;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
	public struct Color
	{
		readonly uint argb;
		public Color (int argb) { this.argb = (uint) argb; }
		public Color (byte r, byte g, byte b) : this (r, g, b, (byte) 255) { }
		public Color (int r, int g, int b) : this ((byte) r, (byte) g, (byte) b, (byte) 255) { }
		public Color (byte r, byte g, byte b, byte a) { argb = ((uint) a << 24) | ((uint) r << 16) | ((uint) g << 8) | b; }
		public Color (int r, int g, int b, int a) : this ((byte) r, (byte) g, (byte) b, (byte) a) { }
		public byte A => (byte) (argb >> 24);
		public byte R => (byte) (argb >> 16);
		public byte G => (byte) (argb >> 8);
		public byte B => (byte) argb;
		public int ToArgb () => (int) argb;
		internal SKColor ToSK () => new SKColor (argb);

		public static Color ParseColor (string colorString)
		{
			// Surrounding spaces are trimmed here, whereas Android does not trim, so a padded
			// string throws there.
			var s = colorString?.Trim () ?? throw new Java.Lang.IllegalArgumentException ("Unknown color");
			if (s.StartsWith ("#")) {
				var hex = s.Substring (1);
				if (hex.Length == 6 && uint.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var rgb))
					return new Color ((int) (0xff000000 | rgb));
				if (hex.Length == 8 && uint.TryParse (hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
					return new Color ((int) argb);
			}
			// Only these names are known here, whereas Android also takes names such as cyan,
			// magenta, yellow, darkgray and navy, which throw in this stub.
			switch (s.ToLowerInvariant ()) {
			case "black": return Black;
			case "white": return White;
			case "red": return Red;
			case "green": return Green;
			case "blue": return Blue;
			case "gray": case "grey": return Gray;
			case "transparent": return Transparent;
			}
			throw new Java.Lang.IllegalArgumentException ("Unknown color");
		}

		public static Color Argb (int alpha, int red, int green, int blue) => new Color ((alpha << 24) | ((red & 0xff) << 16) | ((green & 0xff) << 8) | (blue & 0xff));
		public static Color Rgb (int red, int green, int blue) => Argb (255, red, green, blue);
		public static int GetAlphaComponent (int color) => (color >> 24) & 0xff;
		public static int GetRedComponent (int color) => (color >> 16) & 0xff;
		public static int GetGreenComponent (int color) => (color >> 8) & 0xff;
		public static int GetBlueComponent (int color) => color & 0xff;

		public static Color Black => new Color (unchecked((int) 0xff000000));
		public static Color White => new Color (unchecked((int) 0xffffffff));
		public static Color Red => new Color (unchecked((int) 0xffff0000));
		public static Color Green => new Color (unchecked((int) 0xff00ff00));
		public static Color Blue => new Color (unchecked((int) 0xff0000ff));
		public static Color Gray => new Color (unchecked((int) 0xff888888));
		public static Color DarkGray => new Color (unchecked((int) 0xff444444));
		public static Color LightGray => new Color (unchecked((int) 0xffcccccc));
		public static Color Yellow => new Color (unchecked((int) 0xffffff00));
		public static Color Orange => new Color (unchecked((int) 0xffffa500));
		public static Color Transparent => new Color (0);
		public static Color Maroon => new Color (unchecked((int) 0xff800000));
		public static Color CornflowerBlue => new Color (unchecked((int) 0xff6495ed));

		public static implicit operator int (Color c) => c.ToArgb ();
		public static bool operator == (Color a, Color b) => a.argb == b.argb;
		public static bool operator != (Color a, Color b) => a.argb != b.argb;
		public override bool Equals (object obj) => obj is Color c && c.argb == argb;
		public override int GetHashCode () => (int) argb;
		public override string ToString () => "#" + argb.ToString ("X8");
	}

	[Register ("android/graphics/Paint", DoNotGenerateAcw = true)]
	public class Paint : Java.Lang.Object
	{
		public enum Style { Fill, Stroke, FillAndStroke }
		public enum Cap { Butt, Round, Square }
		public enum Join { Miter, Round, Bevel }
		public enum Align { Left, Center, Right }
		[Flags] public enum PaintFlags { AntiAlias = 1, FilterBitmap = 2, Dither = 4 }
		public const int AntiAliasFlag = 1, FilterBitmapFlag = 2, DitherFlag = 4;

		internal SKPaint Sk { get; } = new SKPaint ();
		internal SKFont Font { get; } = new SKFont ();
		Typeface typeface;

		public Paint () { }
		/// <summary>
		/// Only the antialias bit is applied and Flags stays unset, unlike Android, where the flags
		/// passed here are kept and read back.
		/// </summary>
		public Paint (PaintFlags flags) { Sk.IsAntialias = (flags & PaintFlags.AntiAlias) != 0; }
		public Paint (int flags) : this ((PaintFlags) flags) { }
		/// <summary>
		/// Only the Skia paint, typeface and text size are copied, so TextAlign, FakeBoldText,
		/// UnderlineText, FilterBitmap and Flags start unset, unlike Android, which copies every
		/// setting.
		/// </summary>
		public Paint (Paint p) { Sk = p.Sk.Clone (); Font = new SKFont (p.Font.Typeface, p.Font.Size); typeface = p.typeface; }

		public Color Color { get => new Color ((int) (uint) Sk.Color); set => Sk.Color = value.ToSK (); }
		public int Alpha { get => Sk.Color.Alpha; set => Sk.Color = Sk.Color.WithAlpha ((byte) value); }
		public bool AntiAlias { get => Sk.IsAntialias; set => Sk.IsAntialias = value; }
		public float StrokeWidth { get => Sk.StrokeWidth; set => Sk.StrokeWidth = value; }
		public float TextSize { get => Font.Size; set => Font.Size = value; }
		/// <summary>
		/// These four are only stored and drawing never reads them, so text is not aligned, made
		/// bold or underlined and bitmaps are not filtered by them, unlike Android.
		/// </summary>
		public Align TextAlign { get; set; }
		public bool FakeBoldText { get; set; }
		public bool UnderlineText { get; set; }
		public bool FilterBitmap { get; set; }
		public PaintFlags Flags { get; set; }
		public Typeface Typeface { get => typeface; set { typeface = value; Font.Typeface = value?.Sk; } }
		public Typeface SetTypeface (Typeface value) { Typeface = value; return value; }
		public void SetStyle (Style style) => Sk.Style = style == Style.Fill ? SKPaintStyle.Fill : style == Style.Stroke ? SKPaintStyle.Stroke : SKPaintStyle.StrokeAndFill;
		public void SetARGB (int a, int r, int g, int b) => Sk.Color = new SKColor ((byte) r, (byte) g, (byte) b, (byte) a);
		public void SetColor (int color) => Sk.Color = (SKColor) (uint) color;
		public Cap StrokeCap { set => Sk.StrokeCap = (SKStrokeCap) (int) value; }
		public Join StrokeJoin { set => Sk.StrokeJoin = (SKStrokeJoin) (int) value; }
		public float MeasureText (string text) => Font.MeasureText (text ?? "");
		public void GetTextBounds (string text, int start, int end, Rect bounds)
		{
			Font.MeasureText ((text ?? "").Substring (start, end - start), out var r);
			bounds.Set ((int) r.Left, (int) r.Top, (int) Math.Ceiling (r.Right), (int) Math.Ceiling (r.Bottom));
		}
	}

	[Register ("android/graphics/Matrix", DoNotGenerateAcw = true)]
	public class Matrix : Java.Lang.Object
	{
		public enum ScaleToFit { Fill, Start, Center, End }
		internal SKMatrix Sk = SKMatrix.Identity;

		public Matrix () { }
		public Matrix (Matrix src) { Sk = src?.Sk ?? SKMatrix.Identity; }

		public bool IsIdentity => Sk.IsIdentity;
		public void Reset () => Sk = SKMatrix.Identity;
		public void Set (Matrix src) => Sk = src?.Sk ?? SKMatrix.Identity;
		public void SetScale (float sx, float sy) => Sk = SKMatrix.CreateScale (sx, sy);
		public void SetScale (float sx, float sy, float px, float py) => Sk = SKMatrix.CreateScale (sx, sy, px, py);
		public void SetTranslate (float dx, float dy) => Sk = SKMatrix.CreateTranslation (dx, dy);
		public void SetRotate (float degrees) => Sk = SKMatrix.CreateRotationDegrees (degrees);
		public void SetRotate (float degrees, float px, float py) => Sk = SKMatrix.CreateRotationDegrees (degrees, px, py);
		public bool PostScale (float sx, float sy) { Sk = Sk.PostConcat (SKMatrix.CreateScale (sx, sy)); return true; }
		public bool PostScale (float sx, float sy, float px, float py) { Sk = Sk.PostConcat (SKMatrix.CreateScale (sx, sy, px, py)); return true; }
		public bool PostTranslate (float dx, float dy) { Sk = Sk.PostConcat (SKMatrix.CreateTranslation (dx, dy)); return true; }
		public bool PostRotate (float degrees) { Sk = Sk.PostConcat (SKMatrix.CreateRotationDegrees (degrees)); return true; }
		public bool PostRotate (float degrees, float px, float py) { Sk = Sk.PostConcat (SKMatrix.CreateRotationDegrees (degrees, px, py)); return true; }
		public bool PreScale (float sx, float sy) { Sk = Sk.PreConcat (SKMatrix.CreateScale (sx, sy)); return true; }
		public bool PreTranslate (float dx, float dy) { Sk = Sk.PreConcat (SKMatrix.CreateTranslation (dx, dy)); return true; }
		public bool PreRotate (float degrees) { Sk = Sk.PreConcat (SKMatrix.CreateRotationDegrees (degrees)); return true; }

		public bool SetRectToRect (RectF src, RectF dst, ScaleToFit stf)
		{
			if (src.Width () <= 0 || src.Height () <= 0) {
				Sk = SKMatrix.Identity;
				return false;
			}
			float sx = dst.Width () / src.Width (), sy = dst.Height () / src.Height ();
			float tx = dst.Left - src.Left * sx, ty = dst.Top - src.Top * sy;
			if (stf != ScaleToFit.Fill) {
				float s = Math.Min (sx, sy);
				float w = src.Width () * s, h = src.Height () * s;
				float offX = stf == ScaleToFit.Start ? 0 : stf == ScaleToFit.Center ? (dst.Width () - w) / 2 : dst.Width () - w;
				float offY = stf == ScaleToFit.Start ? 0 : stf == ScaleToFit.Center ? (dst.Height () - h) / 2 : dst.Height () - h;
				sx = sy = s;
				tx = dst.Left + offX - src.Left * s;
				ty = dst.Top + offY - src.Top * s;
			}
			Sk = new SKMatrix (sx, 0, tx, 0, sy, ty, 0, 0, 1);
			return true;
		}

		public bool MapRect (RectF dst, RectF src)
		{
			var r = Sk.MapRect (src.ToSK ());
			dst.Set (r.Left, r.Top, r.Right, r.Bottom);
			return true;
		}

		public bool MapRect (RectF rect) => MapRect (rect, new RectF (rect));

		internal RectF Mapped (RectF src)
		{
			var r = Sk.MapRect (src.ToSK ());
			return new RectF (r.Left, r.Top, r.Right, r.Bottom);
		}

		public void GetValues (float[] values)
		{
			var v = Sk.Values;
			Array.Copy (v, values, 9);
		}

		public void SetValues (float[] values) => Sk = new SKMatrix (values);
	}

	[Register ("android/graphics/Path", DoNotGenerateAcw = true)]
	public class Path : Java.Lang.Object
	{
		public enum Direction { Cw, Ccw }
		internal SKPath Sk { get; } = new SKPath ();
		public void MoveTo (float x, float y) => Sk.MoveTo (x, y);
		public void LineTo (float x, float y) => Sk.LineTo (x, y);
		public void QuadTo (float x1, float y1, float x2, float y2) => Sk.QuadTo (x1, y1, x2, y2);
		public void CubicTo (float x1, float y1, float x2, float y2, float x3, float y3) => Sk.CubicTo (x1, y1, x2, y2, x3, y3);
		public void ArcTo (RectF oval, float startAngle, float sweepAngle) => Sk.ArcTo (oval.ToSK (), startAngle, sweepAngle, false);
		public void ArcTo (RectF oval, float startAngle, float sweepAngle, bool forceMoveTo) => Sk.ArcTo (oval.ToSK (), startAngle, sweepAngle, forceMoveTo);
		public void AddArc (RectF oval, float startAngle, float sweepAngle) => Sk.AddArc (oval.ToSK (), startAngle, sweepAngle);
		public void AddCircle (float x, float y, float radius, Direction dir) => Sk.AddCircle (x, y, radius, dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);
		public void AddRect (RectF rect, Direction dir) => Sk.AddRect (rect.ToSK (), dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);
		public void AddRoundRect (RectF rect, float rx, float ry, Direction dir) => Sk.AddRoundRect (rect.ToSK (), rx, ry, dir == Direction.Cw ? SKPathDirection.Clockwise : SKPathDirection.CounterClockwise);
		public void Close () => Sk.Close ();
		public void Reset () => Sk.Reset ();
		public enum FillType { Winding, EvenOdd, InverseWinding, InverseEvenOdd }
		public void SetFillType (FillType ft) => Sk.FillType = (SKPathFillType) (int) ft;
		public void AddPath (Path src) => Sk.AddPath (src.Sk);
	}
}
