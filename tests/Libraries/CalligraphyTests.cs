// Calligraphy binding: font config, typeface cache, span and the HasTypeface callback.
using System;
using System.IO;
using Path = System.IO.Path;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Calligraphy;
using Xunit;

namespace DraroVo.Tests.Libraries
{
	/// <summary>
	/// Runs serially with the other "host" tests, since Host replaces the process-wide host.
	/// </summary>
	[Collection ("host")]
	public class CalligraphyTests
	{
		/// <summary>
		/// The path is relative to the assets root; Host writes an empty file there.
		/// </summary>
		const string Font = "fonts/IRANSansMobile.ttf";

		/// <summary>
		/// Creates a fixed temp folder holding the font file, configures the application with an
		/// AssetManager on it and returns that manager, so tests load typefaces through the same
		/// one the host uses.
		/// </summary>
		static AssetManager Host ()
		{
			var dir = Path.Combine (Path.GetTempPath (), "drarovo-tests-calligraphy");
			Directory.CreateDirectory (Path.Combine (dir, "assets", "fonts"));
			File.WriteAllBytes (Path.Combine (dir, "assets", Font), new byte [0]);
			var assets = new AssetManager (Path.Combine (dir, "assets"));
			Application.Configure (new AndroidHost { DataDir = Path.Combine (dir, "data"), Assets = assets });
			return assets;
		}

		/// <summary>
		/// Keeps the typeface passed to SetTypeface, so a test can see that the callback ran.
		/// </summary>
		sealed class FontView : View, IHasTypeface
		{
			public Typeface Got;
			public FontView (Context context) : base (context) { }
			public void SetTypeface (Typeface typeface) => Got = typeface;
		}

		[Fact]
		public void BuilderOptionsReachTheDefaultConfig ()
		{
			// AttrId reads back the font attribute id 7; registering ImageView makes
			// IsCustomViewHasTypeface true for it but false for TextView, and custom view
			// inflation is turned off.
			var config = new CalligraphyConfig.Builder ().SetDefaultFontPath (Font).SetFontAttrId (7)
				.AddCustomViewWithSetTypeface (Java.Lang.Class.FromType (typeof (ImageView))).DisableCustomViewInflation ().Build ();
			CalligraphyConfig.InitDefault (config);
			// Get returns the very instance that InitDefault stored.
			var got = CalligraphyConfig.Get ();
			Assert.Same (config, got);
			Assert.Equal ((Font, 7), (got.FontPath, got.AttrId));
			Assert.False (got.IsCustomViewCreation);
			Assert.True (got.IsCustomViewTypefaceSupport && got.IsReflection);
			Assert.True (got.IsCustomViewHasTypeface (new ImageView (Application.Context)));
			Assert.False (got.IsCustomViewHasTypeface (new TextView (Application.Context)));
		}

		[Fact]
		public void TypefaceIsLoadedOnceAndItsSpanSetsThePaint ()
		{
			var assets = Host ();
			var typeface = TypefaceUtils.Load (assets, Font);
			// Loads are cached by path, so the second call returns the same Typeface.
			Assert.Same (typeface, TypefaceUtils.Load (assets, Font));
			Assert.True (TypefaceUtils.IsLoaded (typeface));
			Assert.False (TypefaceUtils.IsLoaded (Typeface.Default));
			var paint = new TextPaint ();
			// The span puts its typeface on the paint it updates.
			TypefaceUtils.GetSpan (typeface).UpdateDrawState (paint);
			Assert.Same (typeface, paint.Typeface);
		}

		[Fact]
		public void AViewWithHasTypefaceGetsTheDefaultFontThroughItsCallback ()
		{
			var assets = Host ();
			CalligraphyConfig.InitDefault (new CalligraphyConfig.Builder ().SetDefaultFontPath (Font).Build ());
			var view = new FontView (Application.Context);
			// the library's inflater hands each created view to its factory
			JavaLibs.Calligraphy.CalligraphyFactory.onViewCreated (view);
			// The callback receives the cached typeface for the default font path.
			Assert.Same (TypefaceUtils.Load (assets, Font), view.Got);
		}
	}
}
