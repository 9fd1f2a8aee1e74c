// Stand-in of android.content.res.Resources and android.app.Application: ids of the app's generated
// Resource class are matched to the files and values of its Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;

namespace Android.Content.Res
{
	[Register ("android/content/res/Resources", DoNotGenerateAcw = true)]
	public class Resources : Java.Lang.Object
	{
		readonly Dictionary<int, (string kind, string name)> names = new Dictionary<int, (string, string)> ();
		readonly Dictionary<(string kind, string name), int> ids = new Dictionary<(string, string), int> ();
		int nextId = 0x7f7f0000;
		readonly Dictionary<(string, string), string> values = new Dictionary<(string, string), string> ();
		readonly Dictionary<string, string[]> arrays = new Dictionary<string, string[]> ();
		public string ResDir { get; }
		public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics ();
		public Configuration Configuration { get; } = new Configuration ();

		public Resources (string resDir, Type resourceClass)
		{
			ResDir = resDir;
			if (resourceClass != null)
				foreach (var kind in resourceClass.GetNestedTypes ().Where (k => k.Name != "Styleable"))
					foreach (var f in kind.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.FieldType == typeof (int)))
						names [(int) f.GetValue (null)] = (kind.Name.ToLowerInvariant (), f.Name);
			foreach (var kind in typeof (Android.Resource).GetNestedTypes ())
				foreach (var f in kind.GetFields ().Where (f => f.FieldType == typeof (int)))
					names.TryAdd ((int) f.GetValue (null), (kind.Name.ToLowerInvariant (), "android:" + f.Name));
			foreach (var n in names)
				ids.TryAdd (n.Value, n.Key);
			var valuesDir = resDir == null ? null : System.IO.Path.Combine (resDir, "values");
			if (valuesDir != null && Directory.Exists (valuesDir))
				foreach (var file in Directory.GetFiles (valuesDir, "*.xml"))
					foreach (var e in XDocument.Load (file).Root.Elements ()) {
						var name = (string) e.Attribute ("name");
						if (name == null)
							continue;
						var kind = e.Name.LocalName == "item" ? (string) e.Attribute ("type") : e.Name.LocalName;
						if (kind.EndsWith ("-array") || kind == "array")
							arrays [name] = e.Elements ("item").Select (i => i.Value).ToArray ();
						else
							values [(kind, name)] = e.Value;
					}
		}

		/// <summary>The kind ("layout", "drawable", …) and name of an id, or null.</summary>
		public (string kind, string name)? Lookup (int id) => names.TryGetValue (id, out var n) ? n : null;

		/// <summary>
		/// defPackage is ignored and name is matched as given, so the "package:type/entry" form
		/// that Android accepts finds nothing here.
		/// </summary>
		public int GetIdentifier (string name, string defType, string defPackage)
		{
			lock (ids)
				return defType != null ? (ids.TryGetValue ((defType.ToLowerInvariant (), name), out var id) ? id : 0)
					: names.FirstOrDefault (p => p.Value.name == name).Key;
		}

		/// <summary>An id for an @+id/ name the app's Resource class lacks (so printing still names it).</summary>
		public int NewId (string name)
		{
			lock (ids) {
				if (ids.TryGetValue (("id", name), out var id))
					return id;
				ids [("id", name)] = ++nextId;
				names [nextId] = ("id", name);
				return nextId;
			}
		}

		public Android.Graphics.Drawables.Drawable GetDrawable (int id) => GetDrawable (id, null);
		/// <summary>
		/// Any id gives a drawable here: only a known color id gets a ColorDrawable, and an unknown
		/// id gets a ResourceDrawable instead of the NotFoundException Android throws.
		/// </summary>
		public Android.Graphics.Drawables.Drawable GetDrawable (int id, Theme theme)
		{
			if (Lookup (id) is var (kind, name) && kind == "color" && values.TryGetValue (("color", name), out var c))
				return new Android.Graphics.Drawables.ColorDrawable (Android.Graphics.Color.ParseColor (c));
			return new Android.Graphics.Drawables.ResourceDrawable (id);
		}

		/// <summary>A dimension ("12dp", "14sp", "3px", "2.5") in pixels.</summary>
		public static float ParseDimension (string v, Android.Util.DisplayMetrics m)
		{
			v = v?.Trim () ?? "0";
			var num = new string (v.TakeWhile (c => char.IsDigit (c) || c == '.' || c == '-').ToArray ());
			float f = float.Parse (num.Length == 0 ? "0" : num, System.Globalization.CultureInfo.InvariantCulture);
			return v.EndsWith ("dp") || v.EndsWith ("dip") ? f * m.Density : v.EndsWith ("sp") ? f * m.ScaledDensity : f;
		}

		public string GetResourceEntryName (int resid) => Lookup (resid)?.name ?? throw new NotFoundException ("Resource ID #0x" + resid.ToString ("x"));

		public string GetString (int id)
		{
			var n = Lookup (id) ?? throw new NotFoundException ("String resource ID #0x" + id.ToString ("x"));
			return values.TryGetValue (("string", n.name), out var v) ? v : throw new NotFoundException ("String resource " + n.name);
		}

		/// <summary>
		/// string.Format fills {0} placeholders, so Java-style specifiers such as %s or %1$d, which
		/// Android fills in, are left unformatted here.
		/// </summary>
		public string GetString (int id, params Java.Lang.Object[] formatArgs) => string.Format (GetString (id), formatArgs);

		public string[] GetStringArray (int id)
		{
			var n = Lookup (id) ?? throw new NotFoundException ("Array resource ID #0x" + id.ToString ("x"));
			return arrays.TryGetValue (n.name, out var v) ? v : throw new NotFoundException ("Array resource " + n.name);
		}

		public Android.Graphics.Color GetColor (int id) => GetColor (id, null);

		public Android.Graphics.Color GetColor (int id, Theme theme)
		{
			var n = Lookup (id) ?? throw new NotFoundException ("Color resource ID #0x" + id.ToString ("x"));
			return values.TryGetValue (("color", n.name), out var v) ? Android.Graphics.Color.ParseColor (v) : throw new NotFoundException ("Color resource " + n.name);
		}

		public float GetDimension (int id)
		{
			var n = Lookup (id) ?? throw new NotFoundException ("Dimension resource ID #0x" + id.ToString ("x"));
			// A known id with no dimen value gives 0 here, where Android throws NotFoundException.
			return ParseDimension (values.TryGetValue (("dimen", n.name), out var s) ? s : "0", DisplayMetrics);
		}

		public int GetDimensionPixelSize (int id) => (int) Math.Round (GetDimension (id));

		/// <summary>The file of a file resource (layout, drawable, raw, anim, menu, mipmap, xml).</summary>
		public string FileOf (int id)
		{
			var n = Lookup (id) ?? throw new NotFoundException ("Resource ID #0x" + id.ToString ("x"));
			var folder = n.kind == "animation" ? "anim" : n.kind;
			if (ResDir != null)
				foreach (var dir in Directory.GetDirectories (ResDir).Where (d => System.IO.Path.GetFileName (d).Split ('-') [0] == folder))
					foreach (var f in Directory.GetFiles (dir))
						if (string.Equals (System.IO.Path.GetFileNameWithoutExtension (f).Replace (".9", ""), n.name, StringComparison.OrdinalIgnoreCase))
							return f;
			throw new NotFoundException ($"Resource {n.kind}/{n.name} has no file");
		}

		public Stream OpenRawResource (int id) => File.OpenRead (FileOf (id));

		public class Theme : Java.Lang.Object
		{
			/// <summary>
			/// The theme, defStyleAttr and defStyleRes are ignored here; Android would also resolve
			/// values from them.
			/// </summary>
			public TypedArray ObtainStyledAttributes (Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray (Android.App.Application.Host.Resources, set, attrs);
			public TypedArray ObtainStyledAttributes (int[] attrs) => new TypedArray (Android.App.Application.Host.Resources, null, attrs);
		}

		public class NotFoundException : Java.Lang.RuntimeException
		{
			public NotFoundException () { }
			public NotFoundException (string name) : base (name) { }
		}
	}

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation = Orientation.Portrait;
		/// <summary>
		/// These are fixed values, not read from the host, unlike Android's configuration, which
		/// follows the device.
		/// </summary>
		public int ScreenWidthDp = 411, ScreenHeightDp = 820, DensityDpi = 420;
		public float FontScale = 1;
		public Java.Util.Locale Locale = new Java.Util.Locale ("fa");
	}
}

namespace Android.Util
{
	public class DisplayMetrics : Java.Lang.Object
	{
		public int WidthPixels = 1080, HeightPixels = 2160;
		public float Density = 2.625f, ScaledDensity = 2.625f, Xdpi = 420, Ydpi = 420;
		public int DensityDpi = 420;
		public const int DensityDefault = 160;
	}
}

namespace Android.App
{
	/// <summary>What the host chose for the running app: its data folder, assets and resources.</summary>
	public sealed class AndroidHost
	{
		public string DataDir = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "android-app");
		public string PackageName = "com.app";
		public AssetManager Assets = new AssetManager (null);
		public Resources Resources = new Resources (null, null);
	}

	[Register ("android/app/Application", DoNotGenerateAcw = true)]
	public class Application : ContextWrapper
	{
		static Context context;
		public static AndroidHost Host { get; private set; } = new AndroidHost ();

		public static Context Context => context ??= new Application ();

		/// <summary>Set by the host before the app starts.</summary>
		public static void Configure (AndroidHost host)
		{
			Host = host;
			Directory.CreateDirectory (host.DataDir);
			context = null;
		}

		public Application () { }
		protected Application (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public virtual void OnCreate () { }
	}
}
