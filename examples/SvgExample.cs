// androidsvg: parse an SVG from the assets, read its metadata, render it to a Picture, show it in an SVGImageView.
using System;
using System.IO;
using Android.App;
using Callenia.AndroidSvg;

namespace Examples
{
	/// <summary>
	/// Writes an SVG into the assets, then parses, measures and renders it, shows it in a view, and
	/// feeds the parser an invalid document.
	/// </summary>
	static class SvgExample
	{
		public static void Run ()
		{
			// The document is 200x100 with a matching viewBox. The view 'left' covers the left
			// half (0 0 100 100), where the red square sits.
			File.WriteAllText (Path.Combine (Application.Host.Assets.Root, "logo.svg"),
				"<svg xmlns='http://www.w3.org/2000/svg' version='1.1' width='200' height='100' viewBox='0 0 200 100'>" +
				"<title>Logo</title><desc>A red square and a blue circle</desc><view id='left' viewBox='0 0 100 100'/>" +
				"<rect width='100' height='100' fill='red'/><circle cx='150' cy='50' r='40' fill='#00f'/></svg>");
			// Reads the file just written, through the asset manager whose root Program set up.
			var svg = SVG.GetFromAsset (Application.Context.Assets, "logo.svg");
			Console.WriteLine ($"androidsvg {SVG.Version}: \"{svg.DocumentTitle}\" ({svg.DocumentDescription}), SVG {svg.DocumentSVGVersion}");
			Console.WriteLine ($"size {svg.DocumentWidth}x{svg.DocumentHeight}, aspect {svg.DocumentAspectRatio}, view box {svg.DocumentViewBox}, views [{string.Join (", ", svg.ViewList)}]");
			var picture = svg.RenderToPicture ();
			// Renders only the 100x100 'left' view box, scaled into 50x50.
			var left = svg.RenderViewToPicture ("left", 50, 50);
			Console.WriteLine ($"rendered to a {picture.Width}x{picture.Height} picture; view 'left' to {left.Width}x{left.Height}");
			// Width and height are SVG length strings. Going from 200x100 to 400x200 keeps the 2:1
			// ratio of the viewBox.
			svg.SetDocumentWidth ("400");
			svg.SetDocumentHeight ("200");
			picture = svg.RenderToPicture ();
			Console.WriteLine ($"after SetDocumentWidth/Height: {svg.DocumentWidth}x{svg.DocumentHeight}, picture {picture.Width}x{picture.Height}");
			var view = new SVGImageView (Application.Context);
			view.SetImageAsset ("logo.svg");
			// The view loads the same asset, and the drawable's intrinsic size reflects the
			// document size the view parsed.
			Console.WriteLine ($"SVGImageView shows a {view.Drawable.IntrinsicWidth}x{view.Drawable.IntrinsicHeight} drawable");
			try {
				// An html root is not an svg element, so SVGParseException is expected. Other
				// exceptions escape Run.
				SVG.GetFromString ("<html/>");
			} catch (SVGParseException e) {
				Console.WriteLine ("not an SVG: " + e.Message);
			}
		}
	}
}
