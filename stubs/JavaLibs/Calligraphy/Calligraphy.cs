// Stand-in of the Java side of the calligraphy library (CalligraphyConfig and its Builder,
// TypefaceUtils, CalligraphyTypefaceSpan, HasTypeface, CalligraphyFactory). The library is
// registered under two packages (uk/co/chrisjenx/calligraphy and uk/co/torsaza/calligraphy): each
// class answers to the second name through a small subclass.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using JClass = Java.Lang.Class;

namespace JavaLibs.Calligraphy
{
	/// <summary>
	/// A process-wide config, made by the builder or by default, supplies the font path that the
	/// factory loads through the typeface cache and sets on each view it is given.
	/// </summary>
	[JavaClass ("uk/co/chrisjenx/calligraphy/CalligraphyConfig")]
	public class CalligraphyConfig
	{
		static CalligraphyConfig instance;
		readonly string fontPath;
		readonly int attrId;
		readonly bool customViewCreation, customViewTypefaceSupport, reflection;
		readonly Dictionary<JClass, int> styles;
		readonly HashSet<JClass> hasTypefaceViews;

		public CalligraphyConfig (Builder b)
		{
			fontPath = b.fontPath;
			attrId = b.attrId;
			customViewCreation = b.customViewCreation;
			customViewTypefaceSupport = b.hasTypefaceViews.Count > 0;
			reflection = b.reflection;
			// The styles hold only what was added to the builder, whereas the library's config
			// also starts with default style attributes for its built-in text views.
			styles = new Dictionary<JClass, int> (b.styles);
			hasTypefaceViews = new HashSet<JClass> (b.hasTypefaceViews);
		}

		public static void initDefault (CalligraphyConfig config) { lock (typeof (CalligraphyConfig)) instance = config; }
		public static CalligraphyConfig get () { lock (typeof (CalligraphyConfig)) return instance ??= new Builder ().build (); }

		public int getAttrId () => attrId;
		public string getFontPath () => fontPath;
		public bool isCustomViewCreation () => customViewCreation;
		public bool isCustomViewTypefaceSupport () => customViewTypefaceSupport;
		public bool isReflection () => reflection;
		public bool isCustomViewHasTypeface (View view) => view != null && hasTypefaceViews.Contains (JClass.FromType (view.GetType ()));
		/// <summary>The style attribute added for the view's class, or 0.</summary>
		public int getStyleForView (View view) => view != null && styles.TryGetValue (JClass.FromType (view.GetType ()), out var s) ? s : 0;

		[JavaClass ("uk/co/chrisjenx/calligraphy/CalligraphyConfig$Builder")]
		public class Builder
		{
			public const int INVALID_ATTR_ID = -1;
			internal string fontPath;
			internal int attrId = INVALID_ATTR_ID;
			internal bool customViewCreation = true, reflection = true;
			internal readonly Dictionary<JClass, int> styles = new Dictionary<JClass, int> ();
			internal readonly HashSet<JClass> hasTypefaceViews = new HashSet<JClass> ();

			public Builder () { }
			public Builder setDefaultFontPath (string path) { fontPath = string.IsNullOrEmpty (path) ? null : path; return this; }
			public Builder setFontAttrId (int id) { attrId = id; return this; }
			public Builder addCustomStyle (JClass viewClass, int styleAttr) { if (viewClass != null && styleAttr != 0) styles [viewClass] = styleAttr; return this; }
			public Builder addCustomViewWithSetTypeface (JClass viewClass) { if (viewClass != null) hasTypefaceViews.Add (viewClass); return this; }
			public Builder disableCustomViewInflation () { customViewCreation = false; return this; }
			public Builder disablePrivateFactoryInjection () { reflection = false; return this; }
			public CalligraphyConfig build () => new CalligraphyConfig (this);
		}
	}

	[JavaClass ("uk/co/torsaza/calligraphy/CalligraphyConfig")]
	public sealed class TorsazaCalligraphyConfig : CalligraphyConfig { public TorsazaCalligraphyConfig (Builder b) : base (b) { } }

	[JavaClass ("uk/co/torsaza/calligraphy/CalligraphyConfig$Builder")]
	public sealed class TorsazaCalligraphyConfigBuilder : CalligraphyConfig.Builder { }

	/// <summary>Loads each font asset once and keeps it, with one span per typeface.</summary>
	[JavaClass ("uk/co/torsaza/calligraphy/TypefaceUtils")]
	public class TypefaceUtils
	{
		static readonly Dictionary<string, Typeface> fonts = new Dictionary<string, Typeface> ();
		static readonly Dictionary<Typeface, CalligraphyTypefaceSpan> spans = new Dictionary<Typeface, CalligraphyTypefaceSpan> ();
		protected TypefaceUtils () { }

		public static Typeface load (AssetManager assets, string path)
		{
			lock (fonts) {
				if (fonts.TryGetValue (path, out var tf))
					return tf;
				try {
					return fonts [path] = Typeface.CreateFromAsset (assets, path);
				} catch (Exception e) {
					Console.Error.WriteLine ($"Calligraphy: can't create asset from {path}: {e.Message}");
					return null;
				}
			}
		}

		public static bool isLoaded (Typeface typeface) { lock (fonts) return typeface != null && fonts.ContainsValue (typeface); }

		public static CalligraphyTypefaceSpan getSpan (Typeface typeface)
		{
			if (typeface == null)
				return null;
			lock (spans)
				return spans.TryGetValue (typeface, out var s) ? s : spans [typeface] = new CalligraphyTypefaceSpan (typeface);
		}
	}

	[JavaClass ("uk/co/chrisjenx/calligraphy/TypefaceUtils")]
	public sealed class ChrisjenxTypefaceUtils : TypefaceUtils { }

	/// <summary>A span that draws and measures its text in one typeface, keeping a bold style the paint asked for.</summary>
	[JavaClass ("uk/co/torsaza/calligraphy/CalligraphyTypefaceSpan")]
	public class CalligraphyTypefaceSpan
	{
		readonly Typeface typeface;
		public CalligraphyTypefaceSpan (Typeface typeface) { this.typeface = typeface ?? throw new ArgumentException ("typeface is null"); }
		public void updateDrawState (TextPaint paint) => apply (paint);
		public void updateMeasureState (TextPaint paint) => apply (paint);

		void apply (Paint paint)
		{
			var old = paint.Typeface;
			// Only a bold style the typeface lacks is faked here; the library also skews the text
			// when an italic style is missing.
			if (old != null && old.IsBold && !typeface.IsBold)
				paint.FakeBoldText = true;
			paint.Typeface = typeface;
		}
	}

	[JavaClass ("uk/co/chrisjenx/calligraphy/CalligraphyTypefaceSpan")]
	public sealed class ChrisjenxCalligraphyTypefaceSpan : CalligraphyTypefaceSpan { public ChrisjenxCalligraphyTypefaceSpan (Typeface t) : base (t) { } }

	[JavaClass ("uk/co/torsaza/calligraphy/HasTypeface")]
	public interface HasTypeface { void setTypeface (Typeface typeface); }

	[JavaClass ("uk/co/chrisjenx/calligraphy/HasTypeface")]
	public interface ChrisjenxHasTypeface : HasTypeface { }

	/// <summary>What the library's inflater does with each view it creates: give it the default font.</summary>
	[JavaClass ("uk/co/torsaza/calligraphy/CalligraphyFactory")]
	public class CalligraphyFactory
	{
		const string HasTypefaceName = "uk/co/torsaza/calligraphy/HasTypeface";

		public static View onViewCreated (View view)
		{
			var config = CalligraphyConfig.get ();
			// This stub uses only the default font path, unlike the library, which first looks for
			// a font path in the view's attributes, style and theme.
			var tf = view == null || config.getFontPath () == null ? null : TypefaceUtils.load (view.Context.Assets, config.getFontPath ());
			if (tf == null)
				return view;
			JavaBridge.EnsureLoaded ();
			if (JavaBridge.IsInstanceOf (view, JavaBridge.FindClass (HasTypefaceName)))
				JavaBridge.Call (view, "setTypeface", "(Landroid/graphics/Typeface;)V", tf);
			else if (view is TextView || config.isCustomViewHasTypeface (view))
				view.GetType ().GetMethod ("SetTypeface", BindingFlags.Public | BindingFlags.Instance, null, new [] { typeof (Typeface) }, null)?.Invoke (view, new object [] { tf });
			return view;
		}
	}

	[JavaClass ("uk/co/chrisjenx/calligraphy/CalligraphyFactory")]
	public sealed class ChrisjenxCalligraphyFactory : CalligraphyFactory { }
}
