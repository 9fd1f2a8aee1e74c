// Tests of the androidsvg binding (001_AndroidSvg) through its managed API.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Callenia.AndroidSvg;
using Xunit;

namespace DraroVo.Tests.Libraries
{
	/// <summary>
	/// Classes in the xUnit "host" collection never run in parallel, which matters because the
	/// constructor replaces the process-wide host.
	/// </summary>
	[Collection ("host")]
	public class AndroidSvgTests : IDisposable
	{
		/// <summary>
		/// A 200 by 100 document whose viewBox has the same size, so its aspect ratio is 200 / 100
		/// = 2; it has the title T and one view, v1, which later tests look up.
		/// </summary>
		const string Sample = "<svg xmlns='http://www.w3.org/2000/svg' width='200' height='100' viewBox='0 0 200 100'><title>T</title><view id='v1' viewBox='0 0 100 50'/></svg>";
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own GUID-named
		/// directory, which Dispose removes.
		/// </summary>
		readonly string dir = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "svg-tests-" + Guid.NewGuid ().ToString ("N"));

		static class R { public static class Raw { public const int logo = 0x7f0e0001; } }

		/// <summary>
		/// Writes Sample both as the asset sample.svg and as the raw resource logo.svg, then points
		/// Application at these folders, so Application.Context reads its assets and resources
		/// under dir.
		/// </summary>
		public AndroidSvgTests ()
		{
			Directory.CreateDirectory (System.IO.Path.Combine (dir, "assets"));
			Directory.CreateDirectory (System.IO.Path.Combine (dir, "res", "raw"));
			File.WriteAllText (System.IO.Path.Combine (dir, "assets", "sample.svg"), Sample);
			File.WriteAllText (System.IO.Path.Combine (dir, "res", "raw", "logo.svg"), Sample);
			Application.Configure (new AndroidHost {
				DataDir = System.IO.Path.Combine (dir, "data"),
				Assets = new AssetManager (System.IO.Path.Combine (dir, "assets")),
				Resources = new Resources (System.IO.Path.Combine (dir, "res"), typeof (R)),
			});
		}

		/// <summary>
		/// Resets the static SVG settings that tests change, the resolver and
		/// InternalEntitiesEnabled, so no test sees another's state, then deletes dir along with
		/// every file the tests added.
		/// </summary>
		public void Dispose ()
		{
			SVG.DeregisterExternalFileResolver ();
			SVG.InternalEntitiesEnabled = true;
			Directory.Delete (dir, true);
		}

		[Fact]
		public void ParsesMetadataFromEachSource ()
		{
			var svg = SVG.GetFromString (Sample);
			Assert.Equal (200f, svg.DocumentWidth);
			Assert.Equal (100f, svg.DocumentHeight);
			Assert.Equal (2f, svg.DocumentAspectRatio);
			Assert.Equal (new RectF (0, 0, 200, 100), svg.DocumentViewBox);
			Assert.Equal ("T", svg.DocumentTitle);
			Assert.Equal (new [] { "v1" }, svg.ViewList);
			Assert.Null (svg.DocumentPreserveAspectRatio);
			// The asset, stream and raw resource loaders read the same text and are checked by
			// title and width only.
			foreach (var other in new [] {
				SVG.GetFromAsset (Application.Context.Assets, "sample.svg"),
				SVG.GetFromInputStream (new MemoryStream (System.Text.Encoding.UTF8.GetBytes (Sample))),
				SVG.GetFromResource (Application.Context, R.Raw.logo),
			})
				Assert.Equal (("T", 200f), (other.DocumentTitle, other.DocumentWidth));
		}

		[Fact]
		public void SettersChangeGetters ()
		{
			var svg = SVG.GetFromString (Sample);
			svg.SetDocumentWidth ("300");
			svg.DocumentHeight = 150f;
			Assert.Equal ((300f, 150f, 2f), (svg.DocumentWidth, svg.DocumentHeight, svg.DocumentAspectRatio));
			// The arguments are x, y, width and height, while RectF holds left, top, right and
			// bottom: 10 + 50 = 60 and 10 + 25 = 35.
			svg.SetDocumentViewBox (10, 10, 50, 25);
			Assert.Equal (new RectF (10, 10, 60, 35), svg.DocumentViewBox);
			svg.RenderDPI = 192f;
			// Inch units follow RenderDPI, so 1in at 192 DPI reads back as 192; a percentage
			// height below reads as -1.
			svg.SetDocumentWidth ("1in");
			Assert.Equal (192f, svg.DocumentWidth);
			svg.SetDocumentHeight ("50%");
			Assert.Equal (-1f, svg.DocumentHeight);
			var par = SVG.GetFromString ("<svg preserveAspectRatio='xMinYMax slice'/>").DocumentPreserveAspectRatio;
			svg.DocumentPreserveAspectRatio = par;
			Assert.Same (par, svg.DocumentPreserveAspectRatio);
			Assert.Throws<SVGParseException> (() => svg.SetDocumentWidth ("wide"));
		}

		[Fact]
		public void WithoutViewBox_AspectComesFromWidthAndHeight ()
		{
			// With no viewBox, 2in and 1in read as 192 and 96, which is 96 per inch by default,
			// giving a ratio of 192 / 96 = 2.
			var svg = SVG.GetFromString ("<svg width='2in' height='1in'/>");
			Assert.Null (svg.DocumentViewBox);
			Assert.Equal ((192f, 96f, 2f), (svg.DocumentWidth, svg.DocumentHeight, svg.DocumentAspectRatio));
			// With only a viewBox, the width reads as -1 and the ratio comes from the box: 30 / 10
			// = 3.
			var boxOnly = SVG.GetFromString ("<svg viewBox='0 0 30 10'/>");
			Assert.Equal ((-1f, 3f), (boxOnly.DocumentWidth, boxOnly.DocumentAspectRatio));
		}

		[Fact]
		public void MalformedInput_ThrowsSVGParseException ()
		{
			// Non-XML text, a root other than svg (whose tag is named in the message) and a
			// viewBox of three numbers instead of four all throw SVGParseException.
			Assert.Throws<SVGParseException> (() => SVG.GetFromString ("not xml at all"));
			var e = Assert.Throws<SVGParseException> (() => SVG.GetFromString ("<html><svg/></html>"));
			Assert.Contains ("<html>", e.Message);
			Assert.Throws<SVGParseException> (() => SVG.GetFromString ("<svg viewBox='0 0 10'/>"));
		}

		[Fact]
		public void InternalEntitiesFollowTheSetting ()
		{
			const string doc = "<!DOCTYPE svg [<!ENTITY who 'Ana'>]><svg><title>&who;</title></svg>";
			// The test starts from the default of true, which Dispose restores after the switch
			// below.
			Assert.True (SVG.InternalEntitiesEnabled);
			Assert.Equal ("Ana", SVG.GetFromString (doc).DocumentTitle);
			SVG.InternalEntitiesEnabled = false;
			Assert.Throws<SVGParseException> (() => SVG.GetFromString (doc));
		}

		/// <summary>
		/// Logs each callback in call order; images come back as a 4 by 4 bitmap and style sheets
		/// as one rule.
		/// </summary>
		class RecordingResolver : SVGExternalFileResolver
		{
			public readonly List<string> Calls = new List<string> ();
			public override Bitmap ResolveImage (string filename) { Calls.Add ("image " + filename); return Bitmap.CreateBitmap (4, 4, Bitmap.Config.Argb8888); }
			public override string ResolveCSSStyleSheet (string url) { Calls.Add ("css " + url); return "rect { fill: red }"; }
		}

		[Fact]
		public void RegisteredResolverIsCalledBack ()
		{
			const string doc = "<svg xmlns:xlink='http://www.w3.org/1999/xlink' width='20' height='20'><style>@import url(extra.css);</style><image xlink:href='a.png' width='10' height='10'/></svg>";
			var resolver = new RecordingResolver ();
			SVG.RegisterExternalFileResolver (resolver);
			var svg = SVG.GetFromString (doc);
			// After parsing and one render, the log holds the imported CSS first and then the
			// image.
			svg.RenderToPicture ();
			Assert.Equal (new [] { "css extra.css", "image a.png" }, resolver.Calls);
			SVG.DeregisterExternalFileResolver ();
			// Once deregistered, the resolver gets no more calls, so the count stays at 2.
			svg.RenderToPicture ();
			Assert.Equal (2, resolver.Calls.Count);
			Assert.Equal ("1.4", SVG.Version);
		}

		[Fact]
		public void SimpleAssetResolverReadsTheAssets ()
		{
			// The PNG goes into dir/assets, the folder the AssetManager reads, so the resolver
			// finds it by name.
			using (var f = File.Create (System.IO.Path.Combine (dir, "assets", "a.png")))
				Bitmap.CreateBitmap (3, 2, Bitmap.Config.Argb8888).Compress (Bitmap.CompressFormat.Png, 100, f);
			File.WriteAllText (System.IO.Path.Combine (dir, "assets", "s.css"), "rect{fill:red}");
			var r = new SimpleAssetResolver (Application.Context.Assets);
			// Images decode at their real size, here 3 by 2; a missing image or an unknown font
			// gives null, and a style sheet gives back its text.
			Assert.Equal ((3, 2), (r.ResolveImage ("a.png").Width, r.ResolveImage ("a.png").Height));
			Assert.Null (r.ResolveImage ("missing.png"));
			Assert.Equal ("rect{fill:red}", r.ResolveCSSStyleSheet ("s.css"));
			Assert.Null (r.ResolveFont ("NoSuchFont", 400, "normal"));
			Assert.True (r.IsFormatSupported ("image/png"));
			Assert.False (r.IsFormatSupported ("text/plain"));
		}

		[Fact]
		public void PictureSizeFollowsArgumentsViewPortOrDocument ()
		{
			var svg = SVG.GetFromString (Sample);
			// Across these lines the size comes from the document, from explicit width and height,
			// from a RenderOptions viewport, or from the size given for a view.
			Assert.Equal ((200, 100), Size (svg.RenderToPicture ()));
			Assert.Equal ((100, 50), Size (svg.RenderToPicture (100, 50)));
			Assert.Equal ((100, 50), Size (svg.RenderToPicture (RenderOptions.Create ().ViewPort (0, 0, 100, 50))));
			Assert.Equal ((100, 50), Size (svg.RenderViewToPicture ("v1", 100, 50)));
			// Width 300 with a 2:1 viewBox gives a height of 300 / 2 = 150; with neither a size
			// nor a viewBox the picture is 512 by 512.
			Assert.Equal ((300, 150), Size (SVG.GetFromString ("<svg width='300' viewBox='0 0 200 100'/>").RenderToPicture ()));
			Assert.Equal ((512, 512), Size (SVG.GetFromString ("<svg/>").RenderToPicture ()));
		}

		static (int, int) Size (Picture p) => (p.Width, p.Height);

		[Fact]
		public void RenderToCanvasFitsTheViewBoxAsPreserveAspectRatioSays ()
		{
			// xMinYMin, which means meet by default, scales the 10 by 10 box by min(100 / 10, 50 /
			// 10) = 5 to 50 by 50 at the left edge, so (10, 25) is red and (75, 25) stays
			// transparent, 0.
			var svg = SVG.GetFromString ("<svg viewBox='0 0 10 10' preserveAspectRatio='xMinYMin'><rect width='10' height='10' fill='red'/></svg>");
			var bitmap = Bitmap.CreateBitmap (100, 50, Bitmap.Config.Argb8888);
			svg.RenderToCanvas (new Canvas (bitmap));
			Assert.Equal (Color.Red.ToArgb (), bitmap.GetPixel (10, 25));
			Assert.Equal (0, bitmap.GetPixel (75, 25));
		}

		[Fact]
		public void RenderOptionsHasFlags ()
		{
			var o = RenderOptions.Create ();
			// A fresh RenderOptions has no flag set; each setter returns the same object, so the
			// setters chain.
			Assert.False (o.HasCss || o.HasView || o.HasViewBox || o.HasViewPort || o.HasTarget || o.HasPreserveAspectRatio);
			var par = SVG.GetFromString ("<svg preserveAspectRatio='none'/>").DocumentPreserveAspectRatio;
			Assert.Same (o, o.Css ("rect { fill: red }").View ("v1").ViewBox (0, 0, 10, 10).ViewPort (0, 0, 5, 5).Target ("t").PreserveAspectRatio (par));
			Assert.True (o.HasCss && o.HasView && o.HasViewBox && o.HasViewPort && o.HasTarget && o.HasPreserveAspectRatio);
			// A CSS string that holds only a comment has no rule, so HasCss stays false.
			Assert.False (RenderOptions.Create ().Css ("/* no rules */").HasCss);
		}

		[Fact]
		public void ImageViewHoldsTheRenderedSvg ()
		{
			var view = new SVGImageView (Application.Context);
			view.SetSVG (SVG.GetFromString (Sample));
			Assert.Equal ((200, 100), (view.Drawable.IntrinsicWidth, view.Drawable.IntrinsicHeight));
			var before = view.Drawable;
			view.SetCSS ("rect { fill: red }");
			Assert.NotSame (before, view.Drawable);
			// A missing asset keeps the previous drawable, so the width is still 200.
			view.SetImageAsset ("missing.svg");
			Assert.Equal (200, view.Drawable.IntrinsicWidth);
			File.WriteAllText (System.IO.Path.Combine (dir, "assets", "wide.svg"), "<svg width='300' height='50'/>");
			view.SetImageAsset ("wide.svg");
			Assert.Equal ((300, 50), (view.Drawable.IntrinsicWidth, view.Drawable.IntrinsicHeight));
		}
	}
}
