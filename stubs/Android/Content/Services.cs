// Stand-in of the system services a Context hands out (input method, notifications, connectivity,
// alarms, vibrator, audio, clipboard, power), android.content.ContentResolver with ContentValues
// and android.database.ICursor over files, SharedPreferences kept as XML files under the app's data
// folder (shared_prefs/NAME.xml, as Android keeps them), android.net (Uri, connectivity) and
// android.provider (Settings.Secure.AndroidId, MediaStore).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content
{
	internal static class SystemServices
	{
		public static Java.Lang.Object Get (Context context, string name) => name switch {
			Context.InputMethodService => new Views.InputMethods.InputMethodManager (),
			Context.NotificationService => new App.NotificationManager (),
			Context.ConnectivityService => new Net.ConnectivityManager (),
			Context.LayoutInflaterService => Views.LayoutInflater.From (context),
			Context.AlarmService => new App.AlarmManager (),
			Context.VibratorService => new OS.Vibrator (),
			Context.AudioService => new Media.AudioManager (),
			Context.ClipboardService => ClipboardManager.Instance,
			Context.PowerService => new OS.PowerManager (),
			Context.WindowService => new Views.WindowManager (),
			_ => null,
		};
	}

	public class ClipData : Java.Lang.Object
	{
		public string Label { get; private set; }
		public string Text { get; private set; }
		public static ClipData NewPlainText (string label, string text) => new ClipData { Label = label, Text = text };
		public static ClipData NewPlainText (Java.Lang.ICharSequence label, Java.Lang.ICharSequence text) => NewPlainText (label?.ToString (), text?.ToString ());
	}

	[Register ("android/content/ClipboardManager", DoNotGenerateAcw = true)]
	public class ClipboardManager : Java.Lang.Object
	{
		internal static readonly ClipboardManager Instance = new ClipboardManager ();
		public ClipData PrimaryClip { get; set; }
		public bool HasPrimaryClip => PrimaryClip != null;
		public string Text { get => PrimaryClip?.Text; set => PrimaryClip = ClipData.NewPlainText ("", value); }
	}

	public sealed class ContentValues : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Map = new Dictionary<string, object> ();
		public void Put (string key, string value) => Map [key] = value;
		public void Put (string key, int value) => Map [key] = value;
		public void Put (string key, long value) => Map [key] = value;
		public void Put (string key, bool value) => Map [key] = value;
		public void Put (string key, double value) => Map [key] = value;
		public string GetAsString (string key) => Map.TryGetValue (key, out var v) ? v?.ToString () : null;
	}

	/// <summary>Content is files here: file:// URIs, and MediaStore inserts land under DataDir/external.</summary>
	[Register ("android/content/ContentResolver", DoNotGenerateAcw = true)]
	public class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver Instance = new ContentResolver ();
		static string PathOf (Net.Uri uri) => uri?.Path ?? throw new Java.IO.FileNotFoundException ("No content provider: " + uri);
		public Stream OpenInputStream (Net.Uri uri) => File.Exists (PathOf (uri)) ? File.OpenRead (PathOf (uri)) : throw new Java.IO.FileNotFoundException (uri.ToString ());
		public Stream OpenOutputStream (Net.Uri uri) { Directory.CreateDirectory (System.IO.Path.GetDirectoryName (PathOf (uri))); return File.Create (PathOf (uri)); }
		/// <summary>
		/// mode is ignored and the file is always truncated, so "wa" does not append as it does on
		/// Android.
		/// </summary>
		public Stream OpenOutputStream (Net.Uri uri, string mode) => OpenOutputStream (uri);
		public string GetType (Net.Uri uri) => Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension (System.IO.Path.GetExtension (uri?.Path ?? "").TrimStart ('.'));

		public Net.Uri Insert (Net.Uri url, ContentValues values)
		{
			var dir = System.IO.Path.Combine (App.Application.Host.DataDir, "external", values.GetAsString (Provider.MediaStore.IMediaColumns.RelativePath) ?? "");
			Directory.CreateDirectory (dir);
			return Net.Uri.FromFile (new Java.IO.File (System.IO.Path.Combine (dir, values.GetAsString (Provider.MediaStore.IMediaColumns.DisplayName) ?? Guid.NewGuid ().ToString ("N"))));
		}

		/// <summary>
		/// selection, selectionArgs and sortOrder are ignored. A missing file gives null, and an
		/// existing one gives a single row with its data path, display name and size.
		/// </summary>
		public Database.ICursor Query (Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
		{
			var path = uri?.Path;
			if (path == null || !File.Exists (path))
				return null;
			var row = new Dictionary<string, string> {
				[Provider.MediaStore.MediaColumns.Data] = path, [Provider.MediaStore.IMediaColumns.DisplayName] = System.IO.Path.GetFileName (path),
				[Provider.MediaStore.IMediaColumns.Size] = new FileInfo (path).Length.ToString (),
			};
			return new Database.RowCursor (projection ?? row.Keys.ToArray (), row);
		}
	}

	[Register ("android/content/SharedPreferences", "", "")]
	public interface ISharedPreferences : IJavaObject
	{
		IDictionary<string, object> All { get; }
		bool Contains (string key);
		ISharedPreferencesEditor Edit ();
		bool GetBoolean (string key, bool defValue);
		float GetFloat (string key, float defValue);
		int GetInt (string key, int defValue);
		long GetLong (string key, long defValue);
		string GetString (string key, string defValue);
		ICollection<string> GetStringSet (string key, ICollection<string> defValues);
		void RegisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener);
		void UnregisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener);
	}

	[Register ("android/content/SharedPreferences$Editor", "", "")]
	public interface ISharedPreferencesEditor : IJavaObject
	{
		void Apply ();
		ISharedPreferencesEditor Clear ();
		bool Commit ();
		ISharedPreferencesEditor PutBoolean (string key, bool value);
		ISharedPreferencesEditor PutFloat (string key, float value);
		ISharedPreferencesEditor PutInt (string key, int value);
		ISharedPreferencesEditor PutLong (string key, long value);
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor PutStringSet (string key, ICollection<string> values);
		ISharedPreferencesEditor Remove (string key);
	}

	[Register ("android/content/SharedPreferences$OnSharedPreferenceChangeListener", "", "")]
	public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
	{
		void OnSharedPreferenceChanged (ISharedPreferences sharedPreferences, string key);
	}

	/// <summary>One preferences file: DataDir/shared_prefs/NAME.xml in Android's format, written on Commit/Apply.</summary>
	internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
	{
		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences> ();
		readonly string file;
		readonly Dictionary<string, object> map = new Dictionary<string, object> ();
		/// <summary>
		/// Listeners are held strongly here, whereas Android keeps them weakly, so a listener that
		/// is never unregistered stays alive.
		/// </summary>
		readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener> ();

		internal static void Reset () { lock (open) open.Clear (); }

		public static SharedPreferences Open (string name)
		{
			lock (open) {
				var file = System.IO.Path.Combine (App.Application.Host.DataDir, "shared_prefs", name + ".xml");
				if (!open.TryGetValue (file, out var p))
					open [file] = p = new SharedPreferences (file);
				return p;
			}
		}

		SharedPreferences (string file)
		{
			this.file = file;
			if (!File.Exists (file))
				return;
			foreach (var e in XDocument.Load (file).Root.Elements ()) {
				string key = (string) e.Attribute ("name"), v = (string) e.Attribute ("value");
				var inv = System.Globalization.CultureInfo.InvariantCulture;
				map [key] = e.Name.LocalName switch {
					"int" => int.Parse (v), "long" => long.Parse (v), "float" => float.Parse (v, inv), "boolean" => v == "true",
					"set" => (object) e.Elements ().Select (x => x.Value).ToList (), _ => e.Value,
				};
			}
		}

		void Save ()
		{
			XElement El (KeyValuePair<string, object> kv) => kv.Value switch {
				string s => new XElement ("string", new XAttribute ("name", kv.Key), s),
				bool b => new XElement ("boolean", new XAttribute ("name", kv.Key), new XAttribute ("value", b ? "true" : "false")),
				float f => new XElement ("float", new XAttribute ("name", kv.Key), new XAttribute ("value", f.ToString (System.Globalization.CultureInfo.InvariantCulture))),
				ICollection<string> set => new XElement ("set", new XAttribute ("name", kv.Key), set.Select (x => new XElement ("string", x))),
				_ => new XElement (kv.Value is int ? "int" : "long", new XAttribute ("name", kv.Key), new XAttribute ("value", kv.Value)),
			};
			Directory.CreateDirectory (System.IO.Path.GetDirectoryName (file));
			lock (map)
				new XDocument (new XElement ("map", map.Select (El))).Save (file);
		}

		/// <summary>
		/// A stored value of another type gives the default here instead of the ClassCastException
		/// Android throws.
		/// </summary>
		T Get<T> (string key, T def) { lock (map) return map.TryGetValue (key, out var v) && v is T t ? t : def; }
		public IDictionary<string, object> All { get { lock (map) return new Dictionary<string, object> (map); } }
		public bool Contains (string key) { lock (map) return map.ContainsKey (key); }
		public bool GetBoolean (string key, bool defValue) => Get (key, defValue);
		public float GetFloat (string key, float defValue) => Get (key, defValue);
		public int GetInt (string key, int defValue) => Get (key, defValue);
		public long GetLong (string key, long defValue) => Get (key, defValue);
		public string GetString (string key, string defValue) => Get (key, defValue);
		public ICollection<string> GetStringSet (string key, ICollection<string> defValues) => Get (key, defValues);
		public void RegisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener) => listeners.Add (listener);
		public void UnregisterOnSharedPreferenceChangeListener (ISharedPreferencesOnSharedPreferenceChangeListener listener) => listeners.Remove (listener);
		public ISharedPreferencesEditor Edit () => new Editor (this);

		sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
		{
			readonly SharedPreferences p;
			readonly Dictionary<string, object> changes = new Dictionary<string, object> ();
			bool clear;
			public Editor (SharedPreferences p) { this.p = p; }
			ISharedPreferencesEditor Put (string key, object value) { changes [key] = value; return this; }
			public ISharedPreferencesEditor PutBoolean (string key, bool value) => Put (key, value);
			public ISharedPreferencesEditor PutFloat (string key, float value) => Put (key, value);
			public ISharedPreferencesEditor PutInt (string key, int value) => Put (key, value);
			public ISharedPreferencesEditor PutLong (string key, long value) => Put (key, value);
			public ISharedPreferencesEditor PutString (string key, string value) => Put (key, value);
			public ISharedPreferencesEditor PutStringSet (string key, ICollection<string> values) => Put (key, values?.ToList ());
			public ISharedPreferencesEditor Remove (string key) => Put (key, null);
			public ISharedPreferencesEditor Clear () { clear = true; return this; }
			/// <summary>
			/// Apply writes the file synchronously, unlike Android, which writes it in the
			/// background.
			/// </summary>
			public void Apply () => Commit ();
			public bool Commit ()
			{
				lock (p.map) {
					if (clear)
						p.map.Clear ();
					foreach (var kv in changes)
						if (kv.Value == null) p.map.Remove (kv.Key); else p.map [kv.Key] = kv.Value;
				}
				p.Save ();
				// Each key put or removed is reported even when its value did not change, where
				// Android reports only changed keys. Listeners are called on the committing
				// thread, not the main thread.
				foreach (var l in p.listeners.ToArray ())
					foreach (var key in changes.Keys)
						l.OnSharedPreferenceChanged (p, key);
				// Always true here; a failed write throws instead of giving false as on Android.
				return true;
			}
		}
	}
}

namespace Android.Preferences
{
	using Android.Content;

	public static class PreferenceManager
	{
		public static ISharedPreferences GetDefaultSharedPreferences (Context context) => SharedPreferences.Open ((context ?? App.Application.Context).PackageName + "_preferences");
	}
}

namespace Android.Database
{
	[Register ("android/database/Cursor", "", "")]
	public interface ICursor : IJavaObject
	{
		int Count { get; }
		bool MoveToFirst ();
		bool MoveToNext ();
		int GetColumnIndex (string columnName);
		int GetColumnIndexOrThrow (string columnName);
		string GetString (int columnIndex);
		int GetInt (int columnIndex);
		long GetLong (int columnIndex);
		void Close ();
	}

	/// <summary>A cursor over one row (what a file URI's query gives).</summary>
	internal sealed class RowCursor : Java.Lang.Object, ICursor
	{
		readonly string[] columns;
		readonly Dictionary<string, string> row;
		int pos = -1;
		public RowCursor (string[] columns, Dictionary<string, string> row) { this.columns = columns; this.row = row; }
		public int Count => 1;
		public bool MoveToFirst () { pos = 0; return true; }
		public bool MoveToNext () => ++pos == 0;
		public int GetColumnIndex (string columnName) => Array.IndexOf (columns, columnName);
		public int GetColumnIndexOrThrow (string columnName) => GetColumnIndex (columnName) is var i && i >= 0 ? i : throw new Java.Lang.IllegalArgumentException ("column '" + columnName + "' does not exist");
		public string GetString (int columnIndex) => row.TryGetValue (columns [columnIndex], out var v) ? v : null;
		public int GetInt (int columnIndex) => int.TryParse (GetString (columnIndex), out var v) ? v : 0;
		public long GetLong (int columnIndex) => long.TryParse (GetString (columnIndex), out var v) ? v : 0;
		public void Close () { }
	}
}

namespace Android.Net
{
	/// <summary>android.net.Uri over System.Uri; a file path becomes file://.</summary>
	[Register ("android/net/Uri", DoNotGenerateAcw = true)]
	public sealed class Uri : Java.Lang.Object, OS.IParcelable
	{
		readonly string text;
		readonly System.Uri uri;
		Uri (string text) { this.text = text; System.Uri.TryCreate (text, UriKind.Absolute, out uri); }
		public static Uri Parse (string uriString) => new Uri (uriString ?? "");
		public static Uri FromFile (Java.IO.File file) => new Uri (new System.Uri (file.AbsolutePath).AbsoluteUri);
		public static readonly Uri Empty = new Uri ("");
		public string Scheme => uri?.Scheme ?? (text.Contains (':') ? text.Substring (0, text.IndexOf (':')) : null);
		public string Host => uri?.Host;
		public int Port => uri?.Port ?? -1;
		public string Path => uri == null ? null : uri.IsFile ? uri.LocalPath : System.Uri.UnescapeDataString (uri.AbsolutePath);
		public string Query => uri?.Query.TrimStart ('?');
		public string Fragment => uri?.Fragment.TrimStart ('#');
		public string LastPathSegment => Path?.Split ('/').LastOrDefault (s => s.Length > 0);
		public IList<string> PathSegments => Path?.Split ('/', StringSplitOptions.RemoveEmptyEntries) ?? new string [0];
		public string SchemeSpecificPart => Scheme == null ? text : text.Substring (Scheme.Length + 1);
		public string GetQueryParameter (string key)
		{
			foreach (var pair in (Query ?? "").Split ('&')) {
				var kv = pair.Split ('=', 2);
				if (System.Uri.UnescapeDataString (kv [0]) == key)
					return kv.Length > 1 ? System.Uri.UnescapeDataString (kv [1].Replace ('+', ' ')) : "";
			}
			return null;
		}
		public override string ToString () => text;
		public override bool Equals (object obj) => obj is Uri u && u.text == text;
		public override int GetHashCode () => text.GetHashCode ();
	}

	public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }

	/// <summary>The device is on line (Wi-Fi); whether the server answers is the server's business.</summary>
	[Register ("android/net/NetworkInfo", DoNotGenerateAcw = true)]
	public class NetworkInfo : Java.Lang.Object
	{
		public bool IsConnected => true;
		public bool IsConnectedOrConnecting => true;
		public bool IsAvailable => true;
		public ConnectivityType Type => ConnectivityType.Wifi;
		public string TypeName => "WIFI";
	}

	public enum TransportType { Cellular = 0, Wifi = 1, Bluetooth = 2, Ethernet = 3, Vpn = 4 }
	public enum NetCapability { Internet = 12, Validated = 16 }

	public class Network : Java.Lang.Object { }

	public class NetworkCapabilities : Java.Lang.Object
	{
		public bool HasTransport ([GeneratedEnum] TransportType transportType) => transportType == TransportType.Wifi;
		/// <summary>
		/// Every capability is reported present, whatever the network.
		/// </summary>
		public bool HasCapability ([GeneratedEnum] NetCapability capability) => true;
	}

	[Register ("android/net/ConnectivityManager", DoNotGenerateAcw = true)]
	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo ActiveNetworkInfo => new NetworkInfo ();
		public Network ActiveNetwork => new Network ();
		public NetworkInfo GetNetworkInfo (ConnectivityType networkType) => new NetworkInfo ();
		public NetworkCapabilities GetNetworkCapabilities (Network network) => network == null ? null : new NetworkCapabilities ();
		public NetworkInfo[] GetAllNetworkInfo () => new [] { new NetworkInfo () };
	}
}

namespace Android.Provider
{
	using Android.Content;

	public static class Settings
	{
		public const string ActionRequestIgnoreBatteryOptimizations = "android.settings.REQUEST_IGNORE_BATTERY_OPTIMIZATIONS";
		public const string ActionApplicationDetailsSettings = "android.settings.APPLICATION_DETAILS_SETTINGS";

		public static class Secure
		{
			public const string AndroidId = "android_id";

			/// <summary>The device's id: made once per data folder and kept there, as a device keeps it.</summary>
			public static string GetString (ContentResolver resolver, string name)
			{
				// Any name but AndroidId gives null here, where Android would return that
				// setting's stored value.
				if (name != AndroidId)
					return null;
				var file = System.IO.Path.Combine (App.Application.Host.DataDir, ".android_id");
				lock (typeof (Secure)) {
					if (!File.Exists (file))
						File.WriteAllText (file, Guid.NewGuid ().ToString ("N").Substring (0, 16));
					return File.ReadAllText (file).Trim ();
				}
			}
		}
	}

	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE", ExtraOutput = "output";

		public static class MediaColumns
		{
			public const string Data = "_data";
		}

		public static class IMediaColumns
		{
			public const string Data = "_data", DisplayName = "_display_name", MimeType = "mime_type", RelativePath = "relative_path", Size = "_size", Title = "title";
		}

		public static class Images
		{
			public static class Media
			{
				public static readonly Net.Uri ExternalContentUri = Net.Uri.Parse ("content://media/external/images/media");
				public static Graphics.Bitmap GetBitmap (ContentResolver cr, Net.Uri url) { using var s = cr.OpenInputStream (url); return Graphics.BitmapFactory.DecodeStream (s); }
			}
		}
	}
}
