// Calligraphy: sets the default font, loads it through the typeface cache and applies its span.
using System;
using System.IO;
using Android.App;
using Android.Text;
using Calligraphy;

namespace Examples
{
	/// <summary>
	/// Configures the font library, loads one font twice, and applies it to a paint, printing each
	/// result.
	/// </summary>
	static class CalligraphyExample
	{
		public static void Run ()
		{
			// The path is relative to the asset root, and the same string serves as both the
			// config default and the Load argument.
			const string font = "fonts/IRANSansMobile.ttf";
			var assets = Application.Context.Assets;
			// The file must exist under the asset root before Load reads it.
			Directory.CreateDirectory (System.IO.Path.Combine (assets.Root, "fonts"));
			File.WriteAllBytes (System.IO.Path.Combine (assets.Root, font), new byte [0]); // a blank placeholder font
			// The builder's settings take effect only through InitDefault, and Get then reads back
			// that installed config.
			CalligraphyConfig.InitDefault (new CalligraphyConfig.Builder ().SetDefaultFontPath (font).DisableCustomViewInflation ().Build ());
			var config = CalligraphyConfig.Get ();
			Console.WriteLine ($"default font: {config.FontPath}, attr id {config.AttrId}, custom view creation {config.IsCustomViewCreation}, reflection {config.IsReflection}");
			var typeface = TypefaceUtils.Load (assets, font);
			// Prints whether a second Load returns the same instance and whether IsLoaded reports
			// it cached, instead of assuming either.
			Console.WriteLine ($"loaded {typeface}; loaded again, same object: {ReferenceEquals (typeface, TypefaceUtils.Load (assets, font))}; cached: {TypefaceUtils.IsLoaded (typeface)}");
			var paint = new TextPaint ();
			// UpdateDrawState writes the span's typeface into the paint, and the paint's Typeface
			// is printed next.
			TypefaceUtils.GetSpan (typeface).UpdateDrawState (paint);
			Console.WriteLine ($"a {nameof (CalligraphyTypefaceSpan)} set the paint's typeface to {paint.Typeface}");
		}
	}
}
