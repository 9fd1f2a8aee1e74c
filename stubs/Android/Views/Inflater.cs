// Stand-in of android.view.LayoutInflater, the AttributeSet of a layout element and
// android.content.res.TypedArray. Inflate reads the layout's XML file (Resources.FileOf) and creates
// each view by its class: framework views by short name (TextView, LinearLayout, WebView, …), other
// views by full class name (C# name, or Java name as [Register] or Xamarin's lower-cased namespace
// gives it, e.g. androidx.recyclerview.widget.RecyclerView), through their (Context, IAttributeSet)
// constructor; then it applies the attributes the app reads back (id, text, hint, visibility,
// enabled, checked, src, max, progress, entries, tag, layout size) and adds the children
// (<include>, <merge>; <fragment> becomes a FrameLayout of that id holding the fragment).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public class InflateException : Java.Lang.RuntimeException
	{
		public InflateException (string message) : base (message) { }
	}

	[Register ("android/view/LayoutInflater", DoNotGenerateAcw = true)]
	public class LayoutInflater : Java.Lang.Object
	{
		static Dictionary<string, Type> types;
		static int assemblyCount;
		public LayoutInflater (Context context) { Context = context; }
		public Context Context { get; }
		public static LayoutInflater From (Context context) => new LayoutInflater (context ?? App.Application.Context);
		public LayoutInflater CloneInContext (Context newContext) => new LayoutInflater (newContext);

		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		public View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var e = XDocument.Load (Context.Resources.FileOf (resource)).Root;
			if (e.Name.LocalName == "merge") {
				if (root == null || !attachToRoot)
					throw new InflateException ("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren (e, root);
				return root;
			}
			var view = Create (e, root);
			if (root != null && attachToRoot) {
				root.AddView (view);
				return root;
			}
			return view;
		}

		void AddChildren (XElement parent, ViewGroup group)
		{
			foreach (var e in parent.Elements ()) {
				switch (e.Name.LocalName) {
				case "requestFocus": case "tag":
					continue;
				case "include":
					var attrs = new XmlAttributeSet (e, Context.Resources);
					var layout = XDocument.Load (Context.Resources.FileOf (attrs.ResourceId (null, "layout"))).Root;
					if (layout.Name.LocalName == "merge") {
						AddChildren (layout, group);
						continue;
					}
					var included = Create (layout, group);
					Apply (included, attrs, group);
					group.AddView (included);
					continue;
				case "fragment":
					group.AddView (Fragment (e, group));
					continue;
				default:
					group.AddView (Create (e, group));
					continue;
				}
			}
		}

		View Fragment (XElement e, ViewGroup group)
		{
			var attrs = new XmlAttributeSet (e, Context.Resources);
			var frame = new FrameLayout (Context);
			Apply (frame, attrs, group);
			var type = FindFragmentType (attrs.Android ("name") ?? attrs.Get (null, "class"));
			if (Context is App.Activity a && type != null)
				App.ActivityThread.Post (() => a.AddInflatedFragment (Activator.CreateInstance (type), frame.Id, attrs.Android ("tag")));
			return frame;
		}

		View Create (XElement e, ViewGroup parent)
		{
			var name = e.Name.LocalName == "view" ? (string) e.Attribute ("class") : e.Name.LocalName;
			var type = FindType (name) ?? throw new InflateException ($"Binary XML file line #{((System.Xml.IXmlLineInfo) e).LineNumber}: Error inflating class {name}");
			var attrs = new XmlAttributeSet (e, Context.Resources);
			View view;
			try {
				view = type.GetConstructor (new [] { typeof (Context), typeof (IAttributeSet) }) is ConstructorInfo c
					? (View) c.Invoke (new object [] { Context, attrs })
					: (View) Activator.CreateInstance (type, Context);
			} catch (TargetInvocationException x) {
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture (x.InnerException).Throw ();
				throw;
			}
			Apply (view, attrs, parent);
			if (view is ViewGroup g)
				AddChildren (e, g);
			view.FinishInflate ();
			return view;
		}

		static Type FindFragmentType (string name) => name == null ? null : AppDomain.CurrentDomain.GetAssemblies ()
			.Select (a => a.GetType (name, false, true)).FirstOrDefault (t => t != null) ?? App.ActivityThread.FindClass (name);

		/// <summary>The view class of a layout element's name.</summary>
		public static Type FindType (string name)
		{
			if (name == null)
				return null;
			lock (typeof (LayoutInflater)) {
				var key = name.ToLowerInvariant ();
				if (types == null || (!types.ContainsKey (key) && AppDomain.CurrentDomain.GetAssemblies ().Length != assemblyCount))
					Index ();
				return types.TryGetValue (key, out var t) ? t : null;
			}
		}

		static void Index ()
		{
			if (App.ActivityThread.AppAssembly is Assembly app)
				foreach (var r in app.GetReferencedAssemblies ())
					try { Assembly.Load (r); } catch { }
			types = new Dictionary<string, Type> ();
			var asms = AppDomain.CurrentDomain.GetAssemblies ();
			assemblyCount = asms.Length;
			foreach (var asm in asms.Where (a => !a.IsDynamic)) {
				Type[] all;
				try { all = asm.GetTypes (); } catch (ReflectionTypeLoadException x) { all = x.Types.Where (t => t != null).ToArray (); }
				foreach (var t in all.Where (t => typeof (View).IsAssignableFrom (t) && !t.IsAbstract && !t.IsGenericTypeDefinition)) {
					types [t.FullName.Replace ('+', '.').ToLowerInvariant ()] = t;
					if (t.GetCustomAttribute<RegisterAttribute> (false) is RegisterAttribute reg && reg.Name.Contains ('/'))
						types.TryAdd (reg.Name.Replace ('/', '.').Replace ('$', '.').ToLowerInvariant (), t);
					if (t.Namespace is "Android.Widget" or "Android.Views" or "Android.Webkit")
						types.TryAdd (t.Name.ToLowerInvariant (), t);
				}
			}
		}

		/// <summary>What the app reads back from a layout element's attributes.</summary>
		void Apply (View v, XmlAttributeSet a, ViewGroup parent)
		{
			v.AdoptContext (Context);
			if (a.Android ("id") != null) v.Id = a.ResourceId (XmlAttributeSet.AndroidNs, "id");
			if (a.Android ("visibility") is string vis) v.Visibility = vis == "gone" ? ViewStates.Gone : vis == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (a.Android ("enabled") is string en) v.Enabled = en != "false";
			if (a.Android ("tag") is string tag) v.Tag = a.Text ("tag");
			if (a.Android ("layout_width") != null || a.Android ("layout_height") != null)
				v.LayoutParameters = parent is LinearLayout
					? new LinearLayout.LayoutParams (a.Size ("layout_width"), a.Size ("layout_height"), a.Float ("layout_weight"))
					: new ViewGroup.LayoutParams (a.Size ("layout_width"), a.Size ("layout_height"));
			if (v is TextView tv) {
				if (a.Android ("text") != null) tv.Text = a.Text ("text");
				if (a.Android ("hint") != null) tv.Hint = a.Text ("hint");
				if (a.Android ("inputType") is string it) tv.InputType = Text.InputTypesParser.Parse (it);
				if (v is CompoundButton cb && a.Android ("checked") == "true") cb.Checked = true;
			}
			if (v is ImageView iv && (a.Android ("src") ?? a.Get (null, "srcCompat")) is string src && src.StartsWith ("@"))
				iv.SetImageResource (a.ResourceId (null, src.Contains ("srcCompat") ? "srcCompat" : a.Android ("src") != null ? "src" : "srcCompat"));
			if (v is ProgressBar pb) {
				if (a.Android ("max") is string max) pb.Max = (int) a.Float ("max");
				if (a.Android ("progress") is string p) pb.Progress = (int) a.Float ("progress");
			}
			if (v is LinearLayout ll && a.Android ("orientation") is string o) ll.Orientation = o == "vertical" ? Widget.Orientation.Vertical : Widget.Orientation.Horizontal;
			if (v is AbsSpinner sp && a.Android ("entries") is string entries && entries.StartsWith ("@"))
				sp.Adapter = new ArrayAdapter<string> (v.Context, Resource.Layout.SimpleSpinnerItem, v.Context.Resources.GetStringArray (a.ResourceId (XmlAttributeSet.AndroidNs, "entries")));
		}
	}

	/// <summary>The attributes of one layout element, with @type/name values resolved through Resources.</summary>
	public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		public const string AndroidNs = "http://schemas.android.com/apk/res/android";
		readonly List<(string ns, string name, string value)> list;
		readonly Resources res;

		public XmlAttributeSet (XElement e, Resources res)
		{
			this.res = res;
			list = e.Attributes ().Where (a => !a.IsNamespaceDeclaration).Select (a => (a.Name.NamespaceName, a.Name.LocalName, a.Value)).ToList ();
		}

		public int AttributeCount => list.Count;
		public string GetAttributeName (int index) => list [index].name;
		public string GetAttributeValue (int index) => list [index].value;
		public string GetAttributeValue (string namespaceUri, string name) => Get (namespaceUri, name);
		public int GetAttributeResourceValue (string namespaceUri, string attribute, int defaultValue) => Get (namespaceUri, attribute) == null ? defaultValue : ResourceId (namespaceUri, attribute);
		public int GetAttributeIntValue (string namespaceUri, string attribute, int defaultValue) => int.TryParse (Get (namespaceUri, attribute), out var v) ? v : defaultValue;
		public bool GetAttributeBooleanValue (string namespaceUri, string attribute, bool defaultValue) => Get (namespaceUri, attribute) is string s ? s == "true" : defaultValue;
		public float GetAttributeFloatValue (string namespaceUri, string attribute, float defaultValue) => float.TryParse (Get (namespaceUri, attribute), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

		/// <summary>The raw value of an attribute; a null namespace matches any.</summary>
		public string Get (string ns, string name)
		{
			foreach (var a in list)
				if (a.name == name && (ns == null || a.ns == ns || (ns.Length == 0 && a.ns != AndroidNs)))
					return a.value;
			return null;
		}

		internal string Android (string name) => Get (AndroidNs, name);

		/// <summary>The value as text: literal, or a @string/ resource.</summary>
		internal string Text (string name, string ns = AndroidNs) => Resolve (Get (ns, name));

		internal string Resolve (string v)
		{
			if (v == null || !v.StartsWith ("@") || v.StartsWith ("@android:"))
				return v?.StartsWith ("\\@") == true ? v.Substring (1) : v;
			var (kind, name) = Split (v);
			var id = res.GetIdentifier (name, kind, null);
			return kind == "string" && id != 0 ? res.GetString (id) : v;
		}

		static (string kind, string name) Split (string v)
		{
			var s = v.TrimStart ('@', '+', '?');
			int slash = s.IndexOf ('/');
			return (slash < 0 ? "" : s.Substring (0, slash), s.Substring (slash + 1));
		}

		/// <summary>The resource id an @kind/name (or @+id/name) value names; a framework name gives android.R's id.</summary>
		public int ResourceId (string ns, string name)
		{
			var v = Get (ns, name);
			if (v == null || !v.StartsWith ("@"))
				return 0;
			var (kind, n) = Split (v);
			if (kind.StartsWith ("android:"))
				return Resource.IdOf (kind.Substring (8), n);
			return res.GetIdentifier (n, kind == "anim" ? "animation" : kind == "dimen" ? "dimension" : kind == "attr" ? "attribute" : kind, null) is var id && id != 0 ? id : kind == "id" ? res.NewId (n) : 0;
		}

		internal int Size (string name) => Android (name) switch {
			"match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
			"wrap_content" or null => ViewGroup.LayoutParams.WrapContent,
			_ => (int) Math.Round (Dimension (Android (name))),
		};

		internal float Float (string name) => float.TryParse (Resolve (Android (name)), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0;

		internal float Dimension (string v)
		{
			if (v != null && v.StartsWith ("@")) {
				var id = res.GetIdentifier (Split (v).name, "dimension", null);
				return id == 0 ? 0 : res.GetDimension (id);
			}
			return Resources.ParseDimension (v, res.DisplayMetrics);
		}
	}
}

namespace Android.Content.Res
{
	using Android.Views;

	/// <summary>The values of a styleable's attributes in an element (custom views read theirs this way).</summary>
	[Register ("android/content/res/TypedArray", DoNotGenerateAcw = true)]
	public class TypedArray : Java.Lang.Object
	{
		readonly Resources res;
		readonly XmlAttributeSet set;
		readonly int[] attrs;
		internal TypedArray (Resources res, IAttributeSet set, int[] attrs) { this.res = res; this.set = set as XmlAttributeSet; this.attrs = attrs ?? new int [0]; }

		string Raw (int index) => index < 0 || index >= attrs.Length || set == null ? null : res.Lookup (attrs [index])?.name is string n ? set.Get (null, n) : null;
		public int Length () => attrs.Length;
		public bool HasValue (int index) => Raw (index) != null;
		public string GetString (int index) => set?.Resolve (Raw (index));
		public Java.Lang.ICharSequence GetText (int index) => GetString (index) is string s ? new Java.Lang.String (s) : null;
		public string GetNonResourceString (int index) => Raw (index);
		public bool GetBoolean (int index, bool defValue) => Raw (index) is string s ? s == "true" : defValue;
		public int GetInt (int index, int defValue) => int.TryParse (GetString (index), out var v) ? v : defValue;
		public int GetInteger (int index, int defValue) => GetInt (index, defValue);
		public float GetFloat (int index, float defValue) => float.TryParse (GetString (index), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defValue;
		public float GetDimension (int index, float defValue) => Raw (index) is string s ? set.Dimension (s) : defValue;
		public int GetDimensionPixelSize (int index, int defValue) => Raw (index) is string s ? (int) Math.Round (set.Dimension (s)) : defValue;
		public int GetResourceId (int index, int defValue) => Raw (index) is string s && s.StartsWith ("@") ? set.ResourceId (null, res.Lookup (attrs [index])?.name) : defValue;
		public Graphics.Color GetColor (int index, Graphics.Color defValue)
		{
			var s = Raw (index);
			if (s == null) return defValue;
			return s.StartsWith ("@") ? res.GetColor (GetResourceId (index, 0)) : Graphics.Color.ParseColor (s);
		}
		public int GetColor (int index, int defValue) => Raw (index) == null ? defValue : GetColor (index, Graphics.Color.Black).ToArgb ();
		public Graphics.Drawables.Drawable GetDrawable (int index) => GetResourceId (index, 0) is var id && id != 0 ? res.GetDrawable (id) : null;
		public void Recycle () { }
	}
}
