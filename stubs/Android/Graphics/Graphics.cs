// Stand-in of android.graphics: Bitmap, BitmapFactory, Canvas, Picture, RectF, Rect, Typeface and
// Color. Pixels live in SkiaSharp, so images really decode, scale, crop, rotate and encode.
using System;
using System.IO;
using Android.Content.Res;
using Android.Runtime;
using SkiaSharp;

namespace Android.Graphics
{
	[Register ("android/graphics/RectF", DoNotGenerateAcw = true)]
	public class RectF : Java.Lang.Object
	{
		public float Left, Top, Right, Bottom;
		public RectF () { }
		public RectF (float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public RectF (RectF r) : this (r.Left, r.Top, r.Right, r.Bottom) { }
		public RectF (Rect r) : this (r.Left, r.Top, r.Right, r.Bottom) { }
		public float Width () => Right - Left;
		public float Height () => Bottom - Top;
		public float CenterX () => (Left + Right) / 2;
		public float CenterY () => (Top + Bottom) / 2;
		public bool IsEmpty => Left >= Right || Top >= Bottom;
		public void Set (float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public void Set (RectF r) => Set (r.Left, r.Top, r.Right, r.Bottom);
		public void Offset (float dx, float dy) { Left += dx; Right += dx; Top += dy; Bottom += dy; }
		public bool Contains (float x, float y) => x >= Left && x < Right && y >= Top && y < Bottom;
		public bool Contains (RectF r) => !IsEmpty && r.Left >= Left && r.Top >= Top && r.Right <= Right && r.Bottom <= Bottom;
		public override bool Equals (object obj) => obj is RectF r && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;
		public override int GetHashCode () => HashCode.Combine (Left, Top, Right, Bottom);
		public override string ToString () => $"RectF({Left}, {Top}, {Right}, {Bottom})";
		internal SKRect ToSK () => new SKRect (Left, Top, Right, Bottom);
	}

	[Register ("android/graphics/Rect", DoNotGenerateAcw = true)]
	public class Rect : Java.Lang.Object
	{
		public int Left, Top, Right, Bottom;
		public Rect () { }
		public Rect (int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public Rect (Rect r) : this (r.Left, r.Top, r.Right, r.Bottom) { }
		public int Width () => Right - Left;
		public int Height () => Bottom - Top;
		public int CenterX () => (Left + Right) / 2;
		public int CenterY () => (Top + Bottom) / 2;
		public void Set (int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
		public override bool Equals (object obj) => obj is Rect r && r.Left == Left && r.Top == Top && r.Right == Right && r.Bottom == Bottom;
		public override int GetHashCode () => HashCode.Combine (Left, Top, Right, Bottom);
		public override string ToString () => $"Rect({Left}, {Top} - {Right}, {Bottom})";
		internal SKRect ToSK () => new SKRect (Left, Top, Right, Bottom);
	}

	[Register ("android/graphics/Bitmap", DoNotGenerateAcw = true)]
	public sealed class Bitmap : Java.Lang.Object
	{
		public sealed class Config : Java.Lang.Object
		{
			public static readonly Config Argb8888 = new Config ("ARGB_8888");
			public static readonly Config Rgb565 = new Config ("RGB_565");
			public static readonly Config Alpha8 = new Config ("ALPHA_8");
			public static readonly Config Argb4444 = new Config ("ARGB_4444");
			readonly string name;
			Config (string name) { this.name = name; }
			public override string ToString () => name;
		}

		public sealed class CompressFormat : Java.Lang.Object
		{
			public static readonly CompressFormat Png = new CompressFormat ("PNG", SKEncodedImageFormat.Png);
			public static readonly CompressFormat Jpeg = new CompressFormat ("JPEG", SKEncodedImageFormat.Jpeg);
			public static readonly CompressFormat Webp = new CompressFormat ("WEBP", SKEncodedImageFormat.Webp);
			readonly string name;
			internal SKEncodedImageFormat Format { get; }
			CompressFormat (string name, SKEncodedImageFormat f) { this.name = name; Format = f; }
			public override string ToString () => name;
		}

		internal SKBitmap Sk { get; private set; }
		public Bitmap (SKBitmap bitmap) { Sk = bitmap; }

		/// <summary>
		/// After Recycle these give 0, whereas Android logs a warning and still returns the
		/// bitmap's old size.
		/// </summary>
		public int Width => Sk?.Width ?? 0;
		public int Height => Sk?.Height ?? 0;
		public bool IsRecycled => Sk == null;
		/// <summary>
		/// Always true here, unlike Android, where BitmapFactory returns immutable bitmaps unless
		/// InMutable is set.
		/// </summary>
		public bool IsMutable => true;
		/// <summary>
		/// Always ARGB_8888, whatever config the bitmap was made with, and ByteCount and RowBytes
		/// likewise assume four bytes per pixel, unlike Android, which reports the real config and
		/// sizes.
		/// </summary>
		public Config GetConfig () => Config.Argb8888;
		public int ByteCount => Width * Height * 4;
		public int RowBytes => Width * 4;

		public static Bitmap CreateBitmap (int width, int height, Config config)
		{
			// Sizes below 1 are raised to 1 and config is ignored, unlike Android, which throws
			// IllegalArgumentException for a width or height of 0 or less.
			var b = new SKBitmap (Math.Max (1, width), Math.Max (1, height), SKColorType.Rgba8888, SKAlphaType.Premul);
			b.Erase (SKColors.Transparent);
			return new Bitmap (b);
		}

		public static Bitmap CreateBitmap (Bitmap source) => new Bitmap (source.Sk.Copy ());

		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height) => CreateBitmap (source, x, y, width, height, null, false);

		/// <summary>
		/// filter is ignored here, unlike Android, which draws a transformed bitmap unfiltered when
		/// it is false.
		/// </summary>
		public static Bitmap CreateBitmap (Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
		{
			if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > source.Width || y + height > source.Height)
				throw new Java.Lang.IllegalArgumentException ("x + width must be <= bitmap.width()");
			var sub = new SKBitmap ();
			using var crop = new SKBitmap (width, height, SKColorType.Rgba8888, SKAlphaType.Premul);
			source.Sk.ExtractSubset (sub, SKRectI.Create (x, y, width, height));
			if (m == null || m.IsIdentity)
				return new Bitmap (sub.Copy ());
			var mapped = m.Mapped (new RectF (0, 0, width, height));
			var result = new SKBitmap ((int) Math.Round (mapped.Width ()), (int) Math.Round (mapped.Height ()), SKColorType.Rgba8888, SKAlphaType.Premul);
			using (var c = new SKCanvas (result)) {
				c.Clear (SKColors.Transparent);
				c.Translate (-mapped.Left, -mapped.Top);
				c.Concat (m.Sk);
				c.DrawBitmap (sub, 0, 0);
			}
			return new Bitmap (result);
		}

		public static Bitmap CreateScaledBitmap (Bitmap src, int dstWidth, int dstHeight, bool filter)
		{
			var info = new SKImageInfo (Math.Max (1, dstWidth), Math.Max (1, dstHeight), SKColorType.Rgba8888, SKAlphaType.Premul);
			return new Bitmap (src.Sk.Resize (info, filter ? SKSamplingOptions.Default : new SKSamplingOptions (SKFilterMode.Nearest)));
		}

		/// <summary>
		/// config and isMutable are ignored, unlike Android, which converts to the asked config and
		/// makes the copy immutable when isMutable is false.
		/// </summary>
		public Bitmap Copy (Config config, bool isMutable) => new Bitmap (Sk.Copy ());

		public bool Compress (CompressFormat format, int quality, Stream stream)
		{
			using var image = SKImage.FromBitmap (Sk);
			using var data = image.Encode (format.Format, quality);
			if (data == null)
				return false;
			data.SaveTo (stream);
			stream.Flush ();
			return true;
		}

		public int GetPixel (int x, int y) => (int) (uint) Sk.GetPixel (x, y);
		public void SetPixel (int x, int y, int color) => Sk.SetPixel (x, y, (SKColor) (uint) color);
		public void GetPixels (int[] pixels, int offset, int stride, int x, int y, int width, int height)
		{
			for (int r = 0; r < height; r++)
				for (int c = 0; c < width; c++)
					pixels [offset + r * stride + c] = GetPixel (x + c, y + r);
		}
		public void EraseColor (int color) => Sk.Erase ((SKColor) (uint) color);
		public void Recycle () { Sk?.Dispose (); Sk = null; }
		public bool HasAlpha => Sk.AlphaType != SKAlphaType.Opaque;
	}

	public static class BitmapFactory
	{
		public class Options : Java.Lang.Object
		{
			public bool InJustDecodeBounds;
			public int InSampleSize = 1;
			public int OutWidth, OutHeight;
			public string OutMimeType;
			public Bitmap.Config InPreferredConfig;
			public bool InMutable, InScaled = true;
		}

		public static Bitmap DecodeFile (string pathName) => DecodeFile (pathName, null);

		public static Bitmap DecodeFile (string pathName, Options opts)
		{
			if (!File.Exists (pathName))
				return null;
			using var s = File.OpenRead (pathName);
			return DecodeStream (s, null, opts);
		}

		public static Bitmap DecodeStream (Stream stream) => DecodeStream (stream, null, null);

		public static Bitmap DecodeStream (Stream stream, Rect outPadding, Options opts)
		{
			if (stream == null)
				return null;
			var ms = new MemoryStream ();
			stream.CopyTo (ms);
			return DecodeByteArray (ms.ToArray (), 0, (int) ms.Length, opts);
		}

		public static Bitmap DecodeByteArray (byte[] data, int offset, int length) => DecodeByteArray (data, offset, length, null);

		public static Bitmap DecodeByteArray (byte[] data, int offset, int length, Options opts)
		{
			if (data == null || length <= 0)
				return null;
			using var skData = SKData.CreateCopy (new ReadOnlySpan<byte> (data, offset, length));
			using var codec = SKCodec.Create (skData);
			if (codec == null)
				return null;
			if (opts != null) {
				opts.OutWidth = codec.Info.Width;
				opts.OutHeight = codec.Info.Height;
				opts.OutMimeType = "image/" + codec.EncodedFormat.ToString ().ToLowerInvariant ();
				if (opts.InJustDecodeBounds)
					return null;
			}
			var bmp = SKBitmap.Decode (codec);
			if (bmp == null)
				return null;
			// InSampleSize divides the size exactly, unlike Android, which rounds it down to a
			// power of 2, so a sample of 3 there acts as 2.
			int sample = Math.Max (1, opts?.InSampleSize ?? 1);
			if (sample > 1) {
				var scaled = bmp.Resize (new SKImageInfo (Math.Max (1, bmp.Width / sample), Math.Max (1, bmp.Height / sample)), SKSamplingOptions.Default);
				bmp.Dispose ();
				bmp = scaled;
			}
			if (opts != null) {
				opts.OutWidth = bmp.Width;
				opts.OutHeight = bmp.Height;
			}
			return new Bitmap (bmp);
		}

		public static Bitmap DecodeResource (Resources res, int id) => DecodeResource (res, id, null);

		public static Bitmap DecodeResource (Resources res, int id, Options opts)
		{
			// The image is decoded at its stored size with no density scaling, unlike Android's
			// DecodeResource, which scales it to the screen density when InScaled is set.
			using var s = (res ?? Android.App.Application.Context.Resources).OpenRawResource (id);
			return DecodeStream (s, null, opts);
		}
	}

	/// <summary>A recording of drawing commands; its size is that of the recording.</summary>
	[Register ("android/graphics/Picture", DoNotGenerateAcw = true)]
	public class Picture : Java.Lang.Object
	{
		SKPictureRecorder recorder;
		internal SKPicture Sk { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }

		public Canvas BeginRecording (int width, int height)
		{
			Width = width;
			Height = height;
			recorder = new SKPictureRecorder ();
			return new Canvas (recorder.BeginRecording (new SKRect (0, 0, width, height)), width, height);
		}

		public void EndRecording ()
		{
			Sk = recorder?.EndRecording ();
			recorder?.Dispose ();
			recorder = null;
		}

		public void Draw (Canvas canvas)
		{
			if (Sk != null)
				canvas.Sk.DrawPicture (Sk);
		}
	}

	[Register ("android/graphics/Canvas", DoNotGenerateAcw = true)]
	public class Canvas : Java.Lang.Object
	{
		internal SKCanvas Sk { get; }
		readonly int width, height;
		public Bitmap Bitmap { get; }

		public Canvas (Bitmap bitmap)
		{
			Bitmap = bitmap;
			Sk = new SKCanvas (bitmap.Sk);
			width = bitmap.Width;
			height = bitmap.Height;
		}

		internal Canvas (SKCanvas canvas, int width, int height)
		{
			Sk = canvas;
			this.width = width;
			this.height = height;
		}

		public int Width => width;
		public int Height => height;
		public int Save () => Sk.Save ();
		public void Restore () => Sk.Restore ();
		public void RestoreToCount (int count) => Sk.RestoreToCount (count);
		public void Translate (float dx, float dy) => Sk.Translate (dx, dy);
		public void Scale (float sx, float sy) => Sk.Scale (sx, sy);
		public void Scale (float sx, float sy, float px, float py) => Sk.Scale (sx, sy, px, py);
		public void Rotate (float degrees) => Sk.RotateDegrees (degrees);
		public void Rotate (float degrees, float px, float py) => Sk.RotateDegrees (degrees, px, py);
		public void Concat (Matrix matrix) { if (matrix != null) Sk.Concat (matrix.Sk); }
		/// <summary>
		/// Always true, unlike Android, which returns whether the clip left is non-empty.
		/// </summary>
		public bool ClipRect (RectF rect) { Sk.ClipRect (rect.ToSK ()); return true; }
		public bool ClipRect (Rect rect) { Sk.ClipRect (rect.ToSK ()); return true; }
		public bool ClipRect (float left, float top, float right, float bottom) { Sk.ClipRect (new SKRect (left, top, right, bottom)); return true; }
		public bool ClipPath (Path path) { Sk.ClipPath (path.Sk, antialias: true); return true; }
		/// <summary>
		/// Clear replaces the pixels, so a translucent colour overwrites instead of blending,
		/// unlike Android, which draws this colour with source-over.
		/// </summary>
		public void DrawColor (Color color) => Sk.Clear (color.ToSK ());
		public void DrawColor (int color) => Sk.Clear ((SKColor) (uint) color);
		public void DrawARGB (int a, int r, int g, int b) => Sk.Clear (new SKColor ((byte) r, (byte) g, (byte) b, (byte) a));
		public void DrawBitmap (Bitmap bitmap, float left, float top, Paint paint) => Sk.DrawBitmap (bitmap.Sk, left, top, paint?.Sk);
		public void DrawBitmap (Bitmap bitmap, Rect src, Rect dst, Paint paint) => Sk.DrawBitmap (bitmap.Sk, src?.ToSK () ?? new SKRect (0, 0, bitmap.Width, bitmap.Height), dst.ToSK (), paint?.Sk);
		public void DrawBitmap (Bitmap bitmap, Rect src, RectF dst, Paint paint) => Sk.DrawBitmap (bitmap.Sk, src?.ToSK () ?? new SKRect (0, 0, bitmap.Width, bitmap.Height), dst.ToSK (), paint?.Sk);
		public void DrawBitmap (Bitmap bitmap, Matrix matrix, Paint paint)
		{
			Sk.Save ();
			if (matrix != null)
				Sk.Concat (matrix.Sk);
			Sk.DrawBitmap (bitmap.Sk, 0, 0, paint?.Sk);
			Sk.Restore ();
		}
		public void DrawPicture (Picture picture) => picture.Draw (this);
		public void DrawPicture (Picture picture, RectF dst)
		{
			Sk.Save ();
			if (picture.Width > 0 && picture.Height > 0) {
				Sk.Translate (dst.Left, dst.Top);
				Sk.Scale (dst.Width () / picture.Width, dst.Height () / picture.Height);
			}
			picture.Draw (this);
			Sk.Restore ();
		}
		public void DrawRect (RectF rect, Paint paint) => Sk.DrawRect (rect.ToSK (), paint.Sk);
		public void DrawRect (Rect rect, Paint paint) => Sk.DrawRect (rect.ToSK (), paint.Sk);
		public void DrawRect (float left, float top, float right, float bottom, Paint paint) => Sk.DrawRect (new SKRect (left, top, right, bottom), paint.Sk);
		public void DrawRoundRect (RectF rect, float rx, float ry, Paint paint) => Sk.DrawRoundRect (rect.ToSK (), rx, ry, paint.Sk);
		public void DrawCircle (float cx, float cy, float radius, Paint paint) => Sk.DrawCircle (cx, cy, radius, paint.Sk);
		public void DrawOval (RectF oval, Paint paint) => Sk.DrawOval (oval.ToSK (), paint.Sk);
		public void DrawArc (RectF oval, float startAngle, float sweepAngle, bool useCenter, Paint paint) => Sk.DrawArc (oval.ToSK (), startAngle, sweepAngle, useCenter, paint.Sk);
		public void DrawLine (float startX, float startY, float stopX, float stopY, Paint paint) => Sk.DrawLine (startX, startY, stopX, stopY, paint.Sk);
		public void DrawPath (Path path, Paint paint) => Sk.DrawPath (path.Sk, paint.Sk);
		public void DrawText (string text, float x, float y, Paint paint) => Sk.DrawText (text ?? "", x, y, paint.Font, paint.Sk);
		public void DrawTextOnPath (string text, Path path, float hOffset, float vOffset, Paint paint) => Sk.DrawTextOnPath (text ?? "", path.Sk, hOffset, vOffset, paint.Font, paint.Sk);
		public void DrawPaint (Paint paint) => Sk.DrawPaint (paint.Sk);
	}

	[Register ("android/graphics/Typeface", DoNotGenerateAcw = true)]
	public class Typeface : Java.Lang.Object
	{
		public const int Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3;
		/// <summary>
		/// Every face here, bold, serif and monospace included, is SkiaSharp's default face and the
		/// style is only recorded, so bold does not draw heavier, unlike Android, which maps these
		/// to their own families and weights.
		/// </summary>
		public static readonly Typeface Default = new Typeface ("sans-serif", SKTypeface.Default, TypefaceStyle.Normal);
		public static readonly Typeface DefaultBold = new Typeface ("sans-serif", SKTypeface.Default, TypefaceStyle.Bold);
		public static readonly Typeface SansSerif = Default;
		public static readonly Typeface Serif = new Typeface ("serif", SKTypeface.Default, TypefaceStyle.Normal);
		public static readonly Typeface Monospace = new Typeface ("monospace", SKTypeface.Default, TypefaceStyle.Normal);

		public string Name { get; }
		internal SKTypeface Sk { get; }
		public TypefaceStyle Style { get; }
		public bool IsBold => (Style & TypefaceStyle.Bold) != 0;
		public bool IsItalic => (Style & TypefaceStyle.Italic) != 0;

		Typeface (string name, SKTypeface sk, TypefaceStyle style) { Name = name; Sk = sk; Style = style; }

		public static Typeface CreateFromAsset (AssetManager mgr, string path)
		{
			using var s = mgr.Open (path);
			var ms = new MemoryStream ();
			s.CopyTo (ms);
			ms.Position = 0;
			// a blank placeholder font gives no glyphs: the default face draws in its place
			return new Typeface (path, SKTypeface.FromStream (ms) ?? SKTypeface.Default, TypefaceStyle.Normal);
		}

		public static Typeface CreateFromFile (string path)
			=> new Typeface (path, SKTypeface.FromFile (path) ?? SKTypeface.Default, TypefaceStyle.Normal);

		public static Typeface Create (Typeface family, TypefaceStyle style) => new Typeface (family?.Name ?? "sans-serif", family?.Sk ?? SKTypeface.Default, style);
		public static Typeface Create (string familyName, TypefaceStyle style) => new Typeface (familyName, SKTypeface.FromFamilyName (familyName) ?? SKTypeface.Default, style);
		public static Typeface DefaultFromStyle (TypefaceStyle style) => Create (Default, style);
		public override string ToString () => $"Typeface({Name})";
	}

	[Flags]
	public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }
}
