// Stand-in of the Java side of androidsvg (com/callenia/androidsvg): the values and helpers around
// SVG — RenderOptions, PreserveAspectRatio, SVGParseException, the external file resolvers and
// SVGImageView — plus the length and box values the parser keeps. Reached from the binding
// 001_AndroidSvg through stubs/Android's JNI layer; calls back into managed overrides of
// SVGExternalFileResolver through JavaBridge.Call.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace JavaLibs.AndroidSvg
{
	/// <summary>Thrown for a document that is not XML, whose root is not &lt;svg&gt;, or for a bad attribute value.</summary>
	[JavaClass ("com/callenia/androidsvg/SVGParseException")]
	public class SVGParseException : JavaThrowable
	{
		public SVGParseException (string message) : base (message) { }
	}

	/// <summary>A rectangle as SVG writes it: origin and size.</summary>
	public sealed class Box
	{
		public float MinX, MinY, Width, Height;
		public Box (float minX, float minY, float width, float height) { MinX = minX; MinY = minY; Width = width; Height = height; }
		public Box (Box b) : this (b.MinX, b.MinY, b.Width, b.Height) { }
		public float MaxX => MinX + Width;
		public float MaxY => MinY + Height;
		public RectF ToRectF () => new RectF (MinX, MinY, MaxX, MaxY);
	}

	public enum Unit { px, em, ex, @in, cm, mm, pt, pc, percent }

	/// <summary>An SVG length: a number and its unit.</summary>
	public readonly struct Length
	{
		public float Value { get; }
		public Unit Unit { get; }
		public Length (float value, Unit unit = Unit.px) { Value = value; Unit = unit; }
		public bool IsZero => Value == 0f;

		/// <summary>In pixels at that DPI; em, ex and percent are left as their number (the renderer resolves them).</summary>
		public float FloatValue (float dpi)
		{
			switch (Unit) {
			case Unit.@in: return Value * dpi;
			case Unit.cm: return Value * dpi / 2.54f;
			case Unit.mm: return Value * dpi / 25.4f;
			case Unit.pt: return Value * dpi / 72f;
			case Unit.pc: return Value * dpi / 6f;
			default: return Value;
			}
		}

		static readonly Regex pattern = new Regex (@"^\s*([+-]?(?:\d+\.?\d*|\.\d+)(?:[eE][+-]?\d+)?)\s*(px|em|ex|in|cm|mm|pt|pc|%)?\s*$", RegexOptions.CultureInvariant);

		public static Length Parse (string s)
		{
			var m = s == null ? null : pattern.Match (s);
			if (m == null || !m.Success)
				throw new SVGParseException ("not a length: " + s);
			float v = float.Parse (m.Groups [1].Value, NumberStyles.Float, CultureInfo.InvariantCulture);
			var unit = m.Groups [2].Value switch {
				"" => Unit.px, "%" => Unit.percent, "in" => Unit.@in,
				var u => (Unit) Enum.Parse (typeof (Unit), u),
			};
			return new Length (v, unit);
		}
	}

	[JavaClass ("com/callenia/androidsvg/PreserveAspectRatio")]
	public sealed class PreserveAspectRatio
	{
		public enum Alignment { none, xMinYMin, xMidYMin, xMaxYMin, xMinYMid, xMidYMid, xMaxYMid, xMinYMax, xMidYMax, xMaxYMax }
		public enum Scale { meet, slice }

		public static readonly PreserveAspectRatio LETTERBOX = new PreserveAspectRatio (Alignment.xMidYMid, Scale.meet);

		readonly Alignment? alignment;
		readonly Scale? scale;

		public PreserveAspectRatio (Alignment? alignment, Scale? scale) { this.alignment = alignment; this.scale = scale; }

		public Alignment? getAlignment () => alignment;
		public Scale? getScale () => scale;

		/// <summary>Parses the attribute's value: "[defer] &lt;align&gt; [meet|slice]".</summary>
		public static PreserveAspectRatio of (string value)
		{
			var parts = (value ?? "").Split ((char[]) null, StringSplitOptions.RemoveEmptyEntries).SkipWhile ((p, i) => i == 0 && p == "defer").ToList ();
			if (!(parts.Count is 1 or 2) || !Enum.GetNames (typeof (Alignment)).Contains (parts [0]) || (parts.Count == 2 && !(parts [1] is "meet" or "slice")))
				throw new SVGParseException ("bad preserveAspectRatio: " + value);
			return new PreserveAspectRatio (Enum.Parse<Alignment> (parts [0]), parts.Count == 1 ? null : Enum.Parse<Scale> (parts [1]));
		}

		public override bool Equals (object obj) => obj is PreserveAspectRatio p && p.alignment == alignment && p.scale == scale;
		public override int GetHashCode () => HashCode.Combine (alignment, scale);
		public override string ToString () => ((alignment?.ToString () ?? "") + " " + (scale?.ToString () ?? "")).Trim ();
	}

	[JavaClass ("com/callenia/androidsvg/RenderOptions")]
	public sealed class RenderOptions
	{
		public string Css { get; private set; }
		public PreserveAspectRatio AspectRatio { get; private set; }
		public string TargetId { get; private set; }
		public string ViewId { get; private set; }
		public Box ViewBox { get; private set; }
		public Box ViewPort { get; private set; }

		public RenderOptions () { }

		public RenderOptions (RenderOptions other)
		{
			if (other == null)
				return;
			Css = other.Css;
			AspectRatio = other.AspectRatio;
			TargetId = other.TargetId;
			ViewId = other.ViewId;
			ViewBox = other.ViewBox == null ? null : new Box (other.ViewBox);
			ViewPort = other.ViewPort == null ? null : new Box (other.ViewPort);
		}

		public static RenderOptions create () => new RenderOptions ();

		public RenderOptions css (string css) { Css = css; return this; }
		public RenderOptions preserveAspectRatio (PreserveAspectRatio preserveAspectRatio) { AspectRatio = preserveAspectRatio; return this; }
		public RenderOptions target (string targetId) { TargetId = targetId; return this; }
		public RenderOptions view (string viewId) { ViewId = viewId; return this; }
		public RenderOptions viewBox (float minX, float minY, float width, float height) { ViewBox = new Box (minX, minY, width, height); return this; }
		public RenderOptions viewPort (float minX, float minY, float width, float height) { ViewPort = new Box (minX, minY, width, height); return this; }

		/// <summary>As the library: true when the sheet holds at least one rule.</summary>
		public bool hasCss () => CssRuleCount (Css) > 0;
		public bool hasPreserveAspectRatio () => AspectRatio != null;
		public bool hasTarget () => TargetId != null;
		public bool hasView () => ViewId != null;
		public bool hasViewBox () => ViewBox != null;
		public bool hasViewPort () => ViewPort != null;

		static readonly Regex rule = new Regex (@"[^{};@]+\{[^{}]*\}");
		static int CssRuleCount (string css)
			=> css == null ? 0 : rule.Matches (Regex.Replace (css, @"/\*.*?\*/", "", RegexOptions.Singleline)).Count;
	}

	/// <summary>The base resolver: resolves nothing. A managed subclass's overrides are reached through the bridge.</summary>
	[JavaClass ("com/callenia/androidsvg/SVGExternalFileResolver")]
	public class SVGExternalFileResolver
	{
		public SVGExternalFileResolver () { }
		public virtual Typeface resolveFont (string fontFamily, int fontWeight, string fontStyle) => null;
		public virtual Bitmap resolveImage (string filename) => null;
		public virtual bool isFormatSupported (string mimeType) => false;
		public virtual string resolveCSSStyleSheet (string url) => null;

		// calls made by the library: a managed override answers if there is one
		internal static Bitmap ResolveImage (SVGExternalFileResolver r, string href)
			=> (Bitmap) JavaBridge.Call (r, "resolveImage", "(Ljava/lang/String;)Landroid/graphics/Bitmap;", href);
		internal static string ResolveCss (SVGExternalFileResolver r, string url)
			=> (string) JavaBridge.Call (r, "resolveCSSStyleSheet", "(Ljava/lang/String;)Ljava/lang/String;", url);
	}

	/// <summary>Resolves fonts, images and style sheets from the app's assets.</summary>
	[JavaClass ("com/callenia/androidsvg/SimpleAssetResolver")]
	public class SimpleAssetResolver : SVGExternalFileResolver
	{
		static readonly string[] supportedFormats = { "image/svg+xml", "image/png", "image/jpeg", "image/gif", "image/bmp", "image/webp" };

		readonly AssetManager assetManager;

		public SimpleAssetResolver (AssetManager assetManager)
		{
			this.assetManager = assetManager ?? throw new Java.Lang.IllegalArgumentException ("assetManager is null");
		}

		public override bool isFormatSupported (string mimeType) => Array.IndexOf (supportedFormats, mimeType) >= 0;

		/// <summary>"family.ttf", else "family.otf", from the assets; null if neither is there.</summary>
		public override Typeface resolveFont (string fontFamily, int fontWeight, string fontStyle)
		{
			foreach (var ext in new [] { ".ttf", ".otf" }) {
				try {
					return Typeface.CreateFromAsset (assetManager, fontFamily + ext);
				} catch (Exception) { }
			}
			return null;
		}

		public override Bitmap resolveImage (string filename)
		{
			try {
				using var s = assetManager.Open (filename);
				return BitmapFactory.DecodeStream (s);
			} catch (Exception) {
				return null;
			}
		}

		public override string resolveCSSStyleSheet (string url)
		{
			try {
				using var s = assetManager.Open (url);
				using var r = new StreamReader (s);
				return r.ReadToEnd ();
			} catch (Exception) {
				return null;
			}
		}
	}

	/// <summary>The drawable SVGImageView shows: a recorded Picture, drawn into the drawable's bounds.</summary>
	public sealed class PictureDrawable : Drawable
	{
		public Picture Picture { get; }
		public PictureDrawable (Picture picture) { Picture = picture; }
		public override int IntrinsicWidth => Picture?.Width ?? -1;
		public override int IntrinsicHeight => Picture?.Height ?? -1;
		public override void Draw (Canvas canvas)
		{
			if (Picture != null)
				canvas.DrawPicture (Picture, new RectF (Bounds));
		}
	}

	/// <summary>An ImageView showing an SVG: the managed peer (the binding's SVGImageView) gets a PictureDrawable.
	/// The layout attributes svg and css are not read: no layout of the app names this view.</summary>
	[JavaClass ("com/callenia/androidsvg/SVGImageView")]
	public class SVGImageView
	{
		readonly Context context;
		public SVG Svg { get; private set; }
		public RenderOptions Options { get; } = new RenderOptions ();

		public SVGImageView (Context context) { this.context = context; }
		public SVGImageView (Context context, IAttributeSet attrs) : this (context) { }
		public SVGImageView (Context context, IAttributeSet attrs, int defStyle) : this (context) { }

		public void setSVG (SVG svg)
		{
			Svg = svg ?? throw new Java.Lang.IllegalArgumentException ("setSVG: svg is null");
			DoRender ();
		}

		public void setSVG (SVG svg, string css)
		{
			Svg = svg ?? throw new Java.Lang.IllegalArgumentException ("setSVG: svg is null");
			Options.css (css);
			DoRender ();
		}

		public void setCSS (string css)
		{
			Options.css (css);
			DoRender ();
		}

		/// <summary>Loads an SVG from the assets (synchronously here); a failure is logged and leaves the view as it was.</summary>
		public void setImageAsset (string filename)
		{
			try {
				setSVG (SVG.getFromAsset ((context ?? Android.App.Application.Context).Assets, filename));
			} catch (Exception e) {
				Console.Error.WriteLine ($"SVGImageView: cannot load {filename}: {e.Message}");
			}
		}

		void DoRender ()
		{
			if (Svg == null)
				return;
			var picture = Svg.renderToPicture (Options);
			(JavaBridge.PeerOf (this) as Android.Widget.ImageView)?.SetImageDrawable (new PictureDrawable (picture));
		}
	}
}
