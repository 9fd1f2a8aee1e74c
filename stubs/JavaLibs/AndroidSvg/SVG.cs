// Stand-in of the Java side of androidsvg's SVG class (com/callenia/androidsvg/SVG): parses a document
// with System.Xml (width and height with their units, viewBox, preserveAspectRatio, title, desc,
// version, <view>s, style sheets with their @imports), answers and changes its metadata, and renders
// it into a Picture or onto a Canvas. Drawing is a plain renderer: see Renderer below.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;

namespace JavaLibs.AndroidSvg
{
	[JavaClass ("com/callenia/androidsvg/SVG")]
	public sealed class SVG
	{
		public const string VERSION = "1.4";
		public const string SvgNamespace = "http://www.w3.org/2000/svg";
		const int DefaultPictureWidth = 512, DefaultPictureHeight = 512;

		static volatile SVGExternalFileResolver fileResolver;
		static volatile bool internalEntitiesEnabled = true;

		/// <summary>The parsed document's root element.</summary>
		public XElement Root { get; }
		public Length? Width { get; private set; }
		public Length? Height { get; private set; }
		public Box ViewBox { get; private set; }
		public PreserveAspectRatio AspectRatio { get; private set; }
		public string Title { get; }
		public string Description { get; }
		public string SvgVersion { get; }
		/// <summary>The document's style sheets, @imports and xml-stylesheets resolved (not applied by the plain renderer).</summary>
		public string Css { get; }
		float renderDpi = 96f;

		SVG (XDocument doc)
		{
			Root = doc.Root;
			if (!IsSvg (Root, "svg"))
				throw new SVGParseException ($"the root element is <{doc.Root?.Name.LocalName}>, not <svg>");
			Width = LengthAttr (Root, "width");
			Height = LengthAttr (Root, "height");
			ViewBox = ViewBoxAttr (Root);
			AspectRatio = ParAttr (Root);
			SvgVersion = (string) Root.Attribute ("version");
			Title = Root.Elements ().FirstOrDefault (e => IsSvg (e, "title"))?.Value;
			Description = Root.Elements ().FirstOrDefault (e => IsSvg (e, "desc"))?.Value;
			Css = ReadStyleSheets (doc);
		}

		static bool IsSvg (XElement e, string localName)
			=> e != null && e.Name.LocalName == localName && (e.Name.NamespaceName == "" || e.Name.NamespaceName == SvgNamespace);

		internal IEnumerable<XElement> SvgDescendants (string localName) => Root.Descendants ().Where (e => IsSvg (e, localName));

		static Length? LengthAttr (XElement e, string name)
		{
			var v = (string) e.Attribute (name);
			if (v == null)
				return null;
			var l = Length.Parse (v);
			if (l.Value < 0)
				throw new SVGParseException ($"<{e.Name.LocalName}> {name} is negative");
			return l;
		}

		internal static Box ViewBoxAttr (XElement e)
		{
			var v = (string) e.Attribute ("viewBox");
			if (v == null)
				return null;
			var parts = v.Split (new [] { ' ', ',', '\t', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
			var n = new float [4];
			if (parts.Length != 4 || !parts.Select ((p, i) => float.TryParse (p, NumberStyles.Float, CultureInfo.InvariantCulture, out n [i])).All (ok => ok))
				throw new SVGParseException ("viewBox needs four numbers: " + v);
			if (n [2] < 0)
				throw new SVGParseException ("viewBox width is negative");
			if (n [3] < 0)
				throw new SVGParseException ("viewBox height is negative");
			return new Box (n [0], n [1], n [2], n [3]);
		}

		internal static PreserveAspectRatio ParAttr (XElement e)
		{
			var v = (string) e.Attribute ("preserveAspectRatio");
			return v == null ? null : PreserveAspectRatio.of (v);
		}

		// ---- style sheets ----

		static readonly Regex import = new Regex (@"@import\s+(?:url\(\s*(['""]?)(?<u>[^'"")]*)\1\s*\)|(['""])(?<u>[^'""]*)\2)[^;]*;?");
		static readonly Regex pseudoAttr = new Regex (@"(\w+)\s*=\s*(['""])(.*?)\2");

		static string ReadStyleSheets (XDocument doc)
		{
			var sb = new StringBuilder ();
			foreach (var pi in doc.Nodes ().OfType<XProcessingInstruction> ().Where (p => p.Target == "xml-stylesheet")) {
				var attrs = pseudoAttr.Matches (pi.Data).ToDictionary (m => m.Groups [1].Value, m => m.Groups [3].Value);
				attrs.TryGetValue ("type", out var type);
				attrs.TryGetValue ("alternate", out var alternate);
				if (attrs.TryGetValue ("href", out var href) && (type == null || type == "text/css") && alternate != "yes")
					sb.Append (Resolve (href, 0)).Append ('\n');
			}
			foreach (var style in doc.Root.Descendants ().Where (e => IsSvg (e, "style"))) {
				var type = (string) style.Attribute ("type");
				if (type == null || type == "text/css")
					sb.Append (WithImports (style.Value, 0)).Append ('\n');
			}
			var css = sb.ToString ().Trim ();
			return css.Length == 0 ? null : css;
		}

		/// <summary>A sheet with each @import replaced by what the registered resolver gives for it.</summary>
		static string WithImports (string css, int depth)
			=> import.Replace (css, m => depth < 8 ? Resolve (m.Groups ["u"].Value, depth + 1) : "");

		static string Resolve (string url, int depth)
		{
			var r = fileResolver;
			var css = r == null ? null : SVGExternalFileResolver.ResolveCss (r, url);
			return css == null ? "" : WithImports (css, depth);
		}

		// ---- loading ----

		static SVG Parse (Func<XmlReaderSettings, XmlReader> open)
		{
			var settings = new XmlReaderSettings {
				DtdProcessing = internalEntitiesEnabled ? DtdProcessing.Parse : DtdProcessing.Ignore,
				XmlResolver = null,
				MaxCharactersFromEntities = 10_000_000,
			};
			XDocument doc;
			try {
				using var reader = open (settings);
				doc = XDocument.Load (reader);
			} catch (XmlException e) {
				throw new SVGParseException ("not an SVG document: " + e.Message);
			}
			return new SVG (doc);
		}

		public static SVG getFromString (string svg)
		{
			if (svg == null)
				throw new SVGParseException ("no SVG text");
			return Parse (settings => XmlReader.Create (new StringReader (svg), settings));
		}

		/// <summary>Reads the whole stream; a gzipped (svgz) stream is unpacked first.</summary>
		public static SVG getFromInputStream (Stream @is)
		{
			if (@is == null)
				throw new SVGParseException ("no input stream");
			var ms = new MemoryStream ();
			@is.CopyTo (ms);
			ms.Position = 0;
			Stream s = ms;
			if (ms.Length >= 2 && ms.GetBuffer () [0] == 0x1f && ms.GetBuffer () [1] == 0x8b)
				s = new GZipStream (ms, CompressionMode.Decompress);
			return Parse (settings => XmlReader.Create (s, settings));
		}

		public static SVG getFromAsset (AssetManager assetManager, string filename)
		{
			using var s = assetManager.Open (filename);
			return getFromInputStream (s);
		}

		[JavaSignature ("(Landroid/content/res/Resources;I)Lcom/callenia/androidsvg/SVG;")]
		public static SVG getFromResource (Resources resources, int resourceId)
		{
			using var s = resources.OpenRawResource (resourceId);
			return getFromInputStream (s);
		}

		[JavaSignature ("(Landroid/content/Context;I)Lcom/callenia/androidsvg/SVG;")]
		public static SVG getFromResource (Context context, int resourceId) => getFromResource (context.Resources, resourceId);

		// ---- library settings ----

		public static string getVersion () => VERSION;
		public static void registerExternalFileResolver (SVGExternalFileResolver fileResolver) => SVG.fileResolver = fileResolver;
		public static void deregisterExternalFileResolver () => fileResolver = null;
		internal static SVGExternalFileResolver FileResolver => fileResolver;
		public static bool isInternalEntitiesEnabled () => internalEntitiesEnabled;
		public static void setInternalEntitiesEnabled (bool enable) => internalEntitiesEnabled = enable;

		// ---- metadata ----

		public float getRenderDPI () => renderDpi;
		public void setRenderDPI (float dpi) => renderDpi = dpi;

		static bool Usable (Length? l) => l != null && !l.Value.IsZero && l.Value.Unit != Unit.percent && l.Value.Unit != Unit.em && l.Value.Unit != Unit.ex;

		/// <summary>(width, height) in pixels, or (-1, -1) when the width (or a given height) is missing, zero or relative.</summary>
		(float w, float h) DocumentSize ()
		{
			if (!Usable (Width))
				return (-1, -1);
			float w = Width.Value.FloatValue (renderDpi);
			if (Height != null) {
				if (!Usable (Height))
					return (-1, -1);
				return (w, Height.Value.FloatValue (renderDpi));
			}
			return (w, ViewBox != null && ViewBox.Width != 0 ? w * ViewBox.Height / ViewBox.Width : w);
		}

		public float getDocumentWidth () => DocumentSize ().w;
		public float getDocumentHeight () => DocumentSize ().h;

		[JavaSignature ("(F)V")]
		public void setDocumentWidth (float pixels) => Width = new Length (pixels);
		[JavaSignature ("(Ljava/lang/String;)V")]
		public void setDocumentWidth (string value) => Width = Length.Parse (value);
		[JavaSignature ("(F)V")]
		public void setDocumentHeight (float pixels) => Height = new Length (pixels);
		[JavaSignature ("(Ljava/lang/String;)V")]
		public void setDocumentHeight (string value) => Height = Length.Parse (value);

		/// <summary>width / height when both are absolute, else that of the view box, else -1.</summary>
		public float getDocumentAspectRatio ()
		{
			if (Width != null && Height != null && Width.Value.Unit != Unit.percent && Height.Value.Unit != Unit.percent) {
				if (Width.Value.IsZero || Height.Value.IsZero)
					return -1f;
				return Width.Value.FloatValue (renderDpi) / Height.Value.FloatValue (renderDpi);
			}
			if (ViewBox != null && ViewBox.Width != 0 && ViewBox.Height != 0)
				return ViewBox.Width / ViewBox.Height;
			return -1f;
		}

		public RectF getDocumentViewBox () => ViewBox?.ToRectF ();
		public void setDocumentViewBox (float minX, float minY, float width, float height) => ViewBox = new Box (minX, minY, width, height);
		public PreserveAspectRatio getDocumentPreserveAspectRatio () => AspectRatio;
		public void setDocumentPreserveAspectRatio (PreserveAspectRatio preserveAspectRatio) => AspectRatio = preserveAspectRatio;
		public string getDocumentTitle () => Title;
		public string getDocumentDescription () => Description;
		public string getDocumentSVGVersion () => SvgVersion;

		/// <summary>The ids of the document's &lt;view&gt; elements.</summary>
		public HashSet<string> getViewList ()
			=> new HashSet<string> (SvgDescendants ("view").Select (v => (string) v.Attribute ("id")).Where (id => id != null));

		// ---- rendering ----

		[JavaSignature ("(Landroid/graphics/Canvas;)V")]
		public void renderToCanvas (Canvas canvas) => renderToCanvas (canvas, (RenderOptions) null);

		[JavaSignature ("(Landroid/graphics/Canvas;Landroid/graphics/RectF;)V")]
		public void renderToCanvas (Canvas canvas, RectF viewPort)
		{
			var o = new RenderOptions ();
			if (viewPort != null)
				o.viewPort (viewPort.Left, viewPort.Top, viewPort.Width (), viewPort.Height ());
			renderToCanvas (canvas, o);
		}

		[JavaSignature ("(Landroid/graphics/Canvas;Lcom/callenia/androidsvg/RenderOptions;)V")]
		public void renderToCanvas (Canvas canvas, RenderOptions renderOptions)
		{
			var o = new RenderOptions (renderOptions);
			if (!o.hasViewPort ())
				o.viewPort (0f, 0f, canvas.Width, canvas.Height);
			new Renderer (this, canvas).Render (o);
		}

		public Picture renderToPicture () => renderToPicture ((RenderOptions) null);

		/// <summary>A picture as big as the options' view port, else the document's size, else 512×512.</summary>
		public Picture renderToPicture (RenderOptions renderOptions)
		{
			var viewBox = renderOptions?.ViewBox ?? ViewBox;
			if (renderOptions != null && renderOptions.hasViewPort ())
				return renderToPicture (Ceil (renderOptions.ViewPort.MaxX), Ceil (renderOptions.ViewPort.MaxY), renderOptions);
			if (Width != null && Width.Value.Unit != Unit.percent && Height != null && Height.Value.Unit != Unit.percent)
				return renderToPicture (Ceil (Width.Value.FloatValue (renderDpi)), Ceil (Height.Value.FloatValue (renderDpi)), renderOptions);
			if (Width != null && Width.Value.Unit != Unit.percent && viewBox != null && viewBox.Width != 0) {
				float w = Width.Value.FloatValue (renderDpi);
				return renderToPicture (Ceil (w), Ceil (w * viewBox.Height / viewBox.Width), renderOptions);
			}
			if (Height != null && Height.Value.Unit != Unit.percent && viewBox != null && viewBox.Height != 0) {
				float h = Height.Value.FloatValue (renderDpi);
				return renderToPicture (Ceil (h * viewBox.Width / viewBox.Height), Ceil (h), renderOptions);
			}
			return renderToPicture (DefaultPictureWidth, DefaultPictureHeight, renderOptions);
		}

		static int Ceil (float f) => (int) Math.Ceiling (f);

		public Picture renderToPicture (int widthInPixels, int heightInPixels) => renderToPicture (widthInPixels, heightInPixels, null);

		public Picture renderToPicture (int widthInPixels, int heightInPixels, RenderOptions renderOptions)
		{
			var picture = new Picture ();
			var canvas = picture.BeginRecording (widthInPixels, heightInPixels);
			var o = new RenderOptions (renderOptions);
			if (!o.hasViewPort ())
				o.viewPort (0f, 0f, widthInPixels, heightInPixels);
			new Renderer (this, canvas).Render (o);
			picture.EndRecording ();
			return picture;
		}

		public Picture renderViewToPicture (string viewId, int widthInPixels, int heightInPixels)
			=> renderToPicture (widthInPixels, heightInPixels, new RenderOptions ().view (viewId));

		public void renderViewToCanvas (string viewId, Canvas canvas) => renderToCanvas (canvas, new RenderOptions ().view (viewId));

		public void renderViewToCanvas (string viewId, Canvas canvas, RectF viewPort)
		{
			var o = new RenderOptions ().view (viewId);
			if (viewPort != null)
				o.viewPort (viewPort.Left, viewPort.Top, viewPort.Width (), viewPort.Height ());
			renderToCanvas (canvas, o);
		}
	}

	/// <summary>
	/// A plain renderer. It sets up the view port and the view box transform (with preserveAspectRatio,
	/// from the options, the chosen &lt;view&gt; or the document) and then draws only: &lt;rect&gt; and &lt;circle&gt;
	/// filled with their fill colour (attribute or style, inherited through &lt;g&gt;), and &lt;image&gt;, whose
	/// bitmap the registered SVGExternalFileResolver gives (resolved when drawn, as in the library),
	/// stretched into its box. Everything else (paths, text, strokes, transforms, gradients, CSS, data:
	/// URLs, clipping beyond the view port) is not drawn.
	/// </summary>
	sealed class Renderer
	{
		readonly SVG doc;
		readonly Canvas canvas;
		Box viewBox;

		public Renderer (SVG doc, Canvas canvas) { this.doc = doc; this.canvas = canvas; }

		public void Render (RenderOptions o)
		{
			var viewPort = o.ViewPort;
			viewBox = o.ViewBox ?? doc.ViewBox;
			var par = o.AspectRatio ?? doc.AspectRatio;
			if (o.hasView ()) {
				var view = doc.SvgDescendants ("view").FirstOrDefault (v => (string) v.Attribute ("id") == o.ViewId);
				if (view == null) {
					Console.Error.WriteLine ($"SVG: no <view> with id {o.ViewId}");
					return;
				}
				viewBox = SVG.ViewBoxAttr (view);
				if (viewBox == null) {
					Console.Error.WriteLine ($"SVG: <view> {o.ViewId} has no viewBox");
					return;
				}
				par = o.AspectRatio ?? SVG.ParAttr (view);
			}
			par ??= PreserveAspectRatio.LETTERBOX;
			int save = canvas.Save ();
			canvas.ClipRect (viewPort.MinX, viewPort.MinY, viewPort.MaxX, viewPort.MaxY);
			canvas.Translate (viewPort.MinX, viewPort.MinY);
			if (viewBox != null && viewBox.Width > 0 && viewBox.Height > 0)
				ApplyViewBox (viewPort, viewBox, par);
			DrawChildren (doc.Root, Prop (doc.Root, "fill") ?? "black");
			canvas.RestoreToCount (save);
		}

		void ApplyViewBox (Box viewPort, Box vb, PreserveAspectRatio par)
		{
			float sx = viewPort.Width / vb.Width, sy = viewPort.Height / vb.Height;
			var align = par.getAlignment ();
			if (align == null || align == PreserveAspectRatio.Alignment.none) {
				canvas.Scale (sx, sy);
				canvas.Translate (-vb.MinX, -vb.MinY);
				return;
			}
			float scale = par.getScale () == PreserveAspectRatio.Scale.slice ? Math.Max (sx, sy) : Math.Min (sx, sy);
			float dx = -vb.MinX, dy = -vb.MinY;
			float imageW = viewPort.Width / scale, imageH = viewPort.Height / scale;
			var name = align.ToString ();
			if (name.StartsWith ("xMid")) dx -= (vb.Width - imageW) / 2;
			else if (name.StartsWith ("xMax")) dx -= vb.Width - imageW;
			if (name.EndsWith ("YMid")) dy -= (vb.Height - imageH) / 2;
			else if (name.EndsWith ("YMax")) dy -= vb.Height - imageH;
			canvas.Scale (scale, scale);
			canvas.Translate (dx, dy);
		}

		void DrawChildren (XElement parent, string fill)
		{
			foreach (var e in parent.Elements ()) {
				if (e.Name.NamespaceName != "" && e.Name.NamespaceName != SVG.SvgNamespace)
					continue;
				if (Prop (e, "display") == "none")
					continue;
				var f = Prop (e, "fill") ?? fill;
				switch (e.Name.LocalName) {
				case "g":
				case "a":
					DrawChildren (e, f);
					break;
				case "rect": {
					// The rx and ry attributes are not read here, so a rounded rectangle is drawn
					// with square corners, unlike the library, which rounds them.
					float x = Len (e, "x", 'x'), y = Len (e, "y", 'y'), w = Len (e, "width", 'x'), h = Len (e, "height", 'y');
					if (w > 0 && h > 0 && FillPaint (f) is Paint p)
						canvas.DrawRect (x, y, x + w, y + h, p);
					break;
				}
				case "circle": {
					float r = Len (e, "r", 'r');
					if (r > 0 && FillPaint (f) is Paint p)
						canvas.DrawCircle (Len (e, "cx", 'x'), Len (e, "cy", 'y'), r, p);
					break;
				}
				case "image":
					DrawImage (e);
					break;
				}
			}
		}

		void DrawImage (XElement e)
		{
			var href = (string) e.Attribute ("href") ?? (string) e.Attribute (XName.Get ("href", "http://www.w3.org/1999/xlink"));
			float w = Len (e, "width", 'x'), h = Len (e, "height", 'y');
			if (href == null || w <= 0 || h <= 0)
				return;
			var resolver = SVG.FileResolver;
			if (resolver == null)
				return;
			var bitmap = SVGExternalFileResolver.ResolveImage (resolver, href);
			if (bitmap == null) {
				Console.Error.WriteLine ($"SVG: no bitmap for image {href}");
				return;
			}
			float x = Len (e, "x", 'x'), y = Len (e, "y", 'y');
			// The library fits the bitmap into this box according to the image's
			// preserveAspectRatio, centred and letterboxed by default; this stub ignores that
			// attribute and always stretches the bitmap to fill the whole box.
			canvas.DrawBitmap (bitmap, null, new RectF (x, y, x + w, y + h), null);
		}

		/// <summary>A presentation property: from the style attribute, else the attribute of that name.</summary>
		static string Prop (XElement e, string name)
		{
			var style = (string) e.Attribute ("style");
			if (style != null)
				foreach (var decl in style.Split (';')) {
					int colon = decl.IndexOf (':');
					if (colon > 0 && decl.Substring (0, colon).Trim () == name)
						return decl.Substring (colon + 1).Trim ();
				}
			return ((string) e.Attribute (name))?.Trim ();
		}

		/// <summary>A coordinate in user units; percentages are of the view box (or view port) size.</summary>
		float Len (XElement e, string name, char axis)
		{
			var v = (string) e.Attribute (name);
			if (v == null)
				return 0f;
			Length l;
			try { l = Length.Parse (v); } catch (SVGParseException) { return 0f; }
			if (l.Unit != Unit.percent)
				return l.FloatValue (doc.getRenderDPI ());
			float w = viewBox?.Width ?? canvas.Width, h = viewBox?.Height ?? canvas.Height;
			float basis = axis == 'x' ? w : axis == 'y' ? h : (float) Math.Sqrt ((w * w + h * h) / 2);
			return l.Value * basis / 100f;
		}

		/// <summary>
		/// Only these eight colour names are known here, and rgb() forms are not parsed. The
		/// library accepts the full set of SVG colour keywords as well as rgb(), so any other fill
		/// leaves the shape undrawn in this stub.
		/// </summary>
		static readonly Dictionary<string, uint> named = new Dictionary<string, uint> {
			["black"] = 0x000000, ["white"] = 0xffffff, ["red"] = 0xff0000, ["green"] = 0x008000,
			["blue"] = 0x0000ff, ["yellow"] = 0xffff00, ["gray"] = 0x808080, ["grey"] = 0x808080,
		};

		/// <summary>A fill paint for #rgb, #rrggbb or a basic colour name; null for none or anything else.</summary>
		static Paint FillPaint (string fill)
		{
			uint? c = null;
			var s = fill?.Trim ().ToLowerInvariant ();
			if (s == null || s == "none")
				return null;
			if (s.StartsWith ("#") && uint.TryParse (s.Substring (1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var hex)) {
				if (s.Length == 7) c = hex;
				else if (s.Length == 4) c = ((hex >> 8) & 0xf) * 0x110000 + ((hex >> 4) & 0xf) * 0x1100 + (hex & 0xf) * 0x11;
			} else if (named.TryGetValue (s, out var n)) {
				c = n;
			}
			if (c == null)
				return null;
			// Every fill is painted fully opaque. The opacity and fill-opacity properties are
			// never read here, whereas the library applies both to the paint.
			var p = new Paint { AntiAlias = true, Color = new Color (unchecked ((int) (0xff000000 | c.Value))) };
			p.SetStyle (Android.Graphics.Paint.Style.Fill);
			return p;
		}
	}
}
