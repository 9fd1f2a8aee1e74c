// Stand-in of android.content.Intent, ComponentName, IntentFilter, BroadcastReceiver,
// android.os.Bundle and android.content.pm's enums, PackageManager and PackageInfo. An Intent names
// its activity by type or class name, or carries an action (implicit: the host records it).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>Key/value pairs of any type the app puts, read back with the matching getter.</summary>
	[Register ("android/os/Bundle", DoNotGenerateAcw = true)]
	public sealed class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Map = new Dictionary<string, object> ();
		public Bundle () { }
		public Bundle (Bundle b) { if (b != null) foreach (var kv in b.Map) Map [kv.Key] = kv.Value; }

		T Get<T> (string key, T def) => key != null && Map.TryGetValue (key, out var v) && v is T t ? t : def;
		public int Size () => Map.Count;
		public bool IsEmpty => Map.Count == 0;
		public ICollection<string> KeySet () => Map.Keys.ToList ();
		public bool ContainsKey (string key) => Map.ContainsKey (key);
		public void Remove (string key) => Map.Remove (key);
		public void Clear () => Map.Clear ();
		public void PutAll (Bundle b) { foreach (var kv in b.Map) Map [kv.Key] = kv.Value; }
		public Java.Lang.Object Get (string key) => Map.TryGetValue (key, out var v) ? v as Java.Lang.Object ?? JavaValue (v) : null;
		static Java.Lang.Object JavaValue (object v) => v switch { string s => s, int i => i, bool b => b, long l => l, double d => d, float f => f, _ => null };

		public void PutString (string key, string value) => Map [key] = value;
		public void PutInt (string key, int value) => Map [key] = value;
		public void PutBoolean (string key, bool value) => Map [key] = value;
		public void PutLong (string key, long value) => Map [key] = value;
		public void PutDouble (string key, double value) => Map [key] = value;
		public void PutFloat (string key, float value) => Map [key] = value;
		public void PutStringArray (string key, string[] value) => Map [key] = value;
		public void PutIntArray (string key, int[] value) => Map [key] = value;
		public void PutStringArrayList (string key, IList<string> value) => Map [key] = value;
		public void PutIntegerArrayList (string key, IList<Java.Lang.Integer> value) => Map [key] = value;
		public void PutBundle (string key, Bundle value) => Map [key] = value;
		public void PutParcelable (string key, IParcelable value) => Map [key] = value;
		public void PutSerializable (string key, Java.IO.ISerializable value) => Map [key] = value;
		public void PutCharSequence (string key, Java.Lang.ICharSequence value) => Map [key] = value?.ToString ();

		public string GetString (string key) => Get<string> (key, null);
		public string GetString (string key, string defaultValue) => Get (key, defaultValue);
		public int GetInt (string key, int defaultValue = 0) => Get (key, defaultValue);
		public bool GetBoolean (string key, bool defaultValue = false) => Get (key, defaultValue);
		/// <summary>
		/// An int stored under the key is widened and returned here; Android's getLong gives the
		/// default for a key that holds an int.
		/// </summary>
		public long GetLong (string key, long defaultValue = 0) => Map.TryGetValue (key ?? "", out var v) && v is int i ? i : Get (key, defaultValue);
		public double GetDouble (string key, double defaultValue = 0) => Get (key, defaultValue);
		public float GetFloat (string key, float defaultValue = 0) => Get (key, defaultValue);
		public string[] GetStringArray (string key) => Get<string[]> (key, null);
		public int[] GetIntArray (string key) => Get<int[]> (key, null);
		public IList<string> GetStringArrayList (string key) => Get<IList<string>> (key, null);
		public IList<Java.Lang.Integer> GetIntegerArrayList (string key) => Get<IList<Java.Lang.Integer>> (key, null);
		public Bundle GetBundle (string key) => Get<Bundle> (key, null);
		public Java.Lang.Object GetParcelable (string key) => Get<Java.Lang.Object> (key, null);
		public Java.IO.ISerializable GetSerializable (string key) => Get<Java.IO.ISerializable> (key, null);
		public string GetCharSequence (string key) => Get<string> (key, null);
		public override string ToString () => "Bundle[{" + string.Join (", ", Map.Select (kv => kv.Key + "=" + kv.Value)) + "}]";
	}

	[Register ("android/os/Parcelable", "", "")]
	public interface IParcelable : IJavaObject { }

	[Register ("android/os/IBinder", "", "")]
	public interface IBinder : IJavaObject { }

	public class Binder : Java.Lang.Object, IBinder { }
}

namespace Java.IO
{
	[Register ("java/io/Serializable", "", "")]
	public interface ISerializable : IJavaObject { }
}

namespace Android.Content.PM
{
	public enum Permission { Denied = -1, Granted = 0 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, SensorLandscape = 6, SensorPortrait = 7, FullSensor = 10, Locked = 14 }
	[Flags] public enum ConfigChanges { Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, LayoutDirection = 8192, FontScale = 1073741824 }
	public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
	[Flags] public enum ForegroundService { TypeNone = 0, TypeDataSync = 1, TypeMediaPlayback = 2, TypePhoneCall = 4, TypeLocation = 8, TypeConnectedDevice = 16, TypeMediaProjection = 32, TypeCamera = 64, TypeMicrophone = 128, TypeHealth = 256, TypeRemoteMessaging = 512, TypeSystemExempted = 1024, TypeShortService = 2048, TypeSpecialUse = 1073741824 }
	[Flags] public enum PackageInfoFlags { Activities = 1, MetaData = 128 }

	public class PackageInfo : Java.Lang.Object
	{
		public string PackageName;
		public int VersionCode = 1;
		public string VersionName = "1.0";
		public long LongVersionCode => VersionCode;
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		public string PackageName;
		public string DataDir => Android.App.Application.Host.DataDir;
	}

	[Register ("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
	public class PackageManager : Java.Lang.Object
	{
		public const string FeatureCamera = "android.hardware.camera";
		public PackageInfo GetPackageInfo (string packageName, int flags) => GetPackageInfo (packageName, (PackageInfoFlags) flags);
		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			var v = Android.App.ActivityThread.AppAssembly?.GetName ().Version;
			// Android reads these from the installed package; here they come from the app
			// assembly's version, so 2.3 gives VersionCode 203 and VersionName "2.3", and 0.0
			// gives VersionCode 1.
			var info = new PackageInfo { PackageName = packageName, VersionCode = v == null ? 1 : Math.Max (1, v.Major * 100 + v.Minor), VersionName = v == null ? "1.0" : $"{v.Major}.{v.Minor}" };
			// The installed package's version is the one its manifest declares (Properties/AndroidManifest.xml beside the app).
			var manifest = System.IO.Path.Combine (System.IO.Path.GetDirectoryName (Android.App.ActivityThread.AppAssembly?.Location ?? "") ?? "", "Properties", "AndroidManifest.xml");
			if (System.IO.File.Exists (manifest)) {
				var root = System.Xml.Linq.XDocument.Load (manifest).Root;
				System.Xml.Linq.XNamespace android = "http://schemas.android.com/apk/res/android";
				if (int.TryParse ((string) root.Attribute (android + "versionCode"), out int code)) info.VersionCode = code;
				info.VersionName = (string) root.Attribute (android + "versionName") ?? info.VersionName;
			}
			return info;
		}
		public Intent GetLaunchIntentForPackage (string packageName)
			=> Android.App.ActivityThread.LauncherType (Android.App.ActivityThread.AppAssembly) is Type t ? new Intent (Android.App.Application.Context, t) : null;
		/// <summary>
		/// Always false here, so callers see no camera or other feature, unlike a real device.
		/// </summary>
		public bool HasSystemFeature (string name) => false;
		/// <summary>
		/// Always Granted, whatever the permission or package.
		/// </summary>
		public Permission CheckPermission (string permName, string pkgName) => Permission.Granted;
	}
}

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		SingleTop = 536870912, NewTask = 268435456, NoHistory = 1073741824, ClearTop = 67108864, ClearTask = 32768,
		ReorderToFront = 131072, NoAnimation = 65536, LaunchedFromHistory = 1048576, BroughtToFront = 4194304,
		ExcludeFromRecents = 8388608, GrantReadUriPermission = 1, GrantWriteUriPermission = 2, MultipleTask = 134217728,
	}

	[Register ("android/content/ComponentName", DoNotGenerateAcw = true)]
	public sealed class ComponentName : Java.Lang.Object
	{
		public ComponentName (string pkg, string cls) { PackageName = pkg; ClassName = cls; }
		public ComponentName (Context pkg, string cls) : this (pkg?.PackageName, cls) { }
		public ComponentName (Context pkg, Type cls) : this (pkg?.PackageName, cls.FullName) { }
		public ComponentName (Context pkg, Java.Lang.Class cls) : this (pkg?.PackageName, cls.Name) { }
		public string PackageName { get; }
		public string ClassName { get; }
		/// <summary>
		/// Gives the text after the last dot; Android keeps the leading dot (".MainActivity") when
		/// the class lies in the package and otherwise returns the full class name.
		/// </summary>
		public string ShortClassName => ClassName?.Substring (ClassName.LastIndexOf ('.') + 1);
		public override string ToString () => $"ComponentInfo{{{PackageName}/{ClassName}}}";
	}

	[Register ("android/content/Intent", DoNotGenerateAcw = true)]
	public class Intent : Java.Lang.Object, OS.IParcelable
	{
		public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW", ActionSend = "android.intent.action.SEND",
			ActionSendto = "android.intent.action.SENDTO", ActionDial = "android.intent.action.DIAL", ActionCall = "android.intent.action.CALL",
			ActionPick = "android.intent.action.PICK", ActionGetContent = "android.intent.action.GET_CONTENT", ActionChooser = "android.intent.action.CHOOSER",
			ActionEdit = "android.intent.action.EDIT", ActionBootCompleted = "android.intent.action.BOOT_COMPLETED",
			ActionMediaScannerScanFile = "android.intent.action.MEDIA_SCANNER_SCAN_FILE", ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT",
			ActionScreenOn = "android.intent.action.SCREEN_ON", ActionScreenOff = "android.intent.action.SCREEN_OFF", ActionUserPresent = "android.intent.action.USER_PRESENT";
		public const string ExtraText = "android.intent.extra.TEXT", ExtraSubject = "android.intent.extra.SUBJECT", ExtraEmail = "android.intent.extra.EMAIL",
			ExtraTitle = "android.intent.extra.TITLE", ExtraIntent = "android.intent.extra.INTENT", ExtraStream = "android.intent.extra.STREAM",
			ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE", ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
		public const string CategoryDefault = "android.intent.category.DEFAULT", CategoryBrowsable = "android.intent.category.BROWSABLE",
			CategoryLauncher = "android.intent.category.LAUNCHER", CategoryHome = "android.intent.category.HOME", CategoryOpenable = "android.intent.category.OPENABLE";

		Bundle extras;
		readonly List<string> categories = new List<string> ();

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, Type type) { TargetType = type; Component = new ComponentName (packageContext, type); }
		public Intent (Context packageContext, Java.Lang.Class cls) { Component = new ComponentName (packageContext, cls); }
		public Intent (Intent o)
		{
			Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; TargetType = o.TargetType; Component = o.Component; Package = o.Package;
			extras = o.extras == null ? null : new Bundle (o.extras);
			categories.AddRange (o.categories);
		}

		/// <summary>The activity/service/receiver class, when the intent names it by type.</summary>
		public Type TargetType { get; private set; }
		public string Action { get; set; }
		public Net.Uri Data { get; set; }
		public string DataString => Data?.ToString ();
		public string Type { get; set; }
		public string Package { get; set; }
		public ActivityFlags Flags { get; set; }
		public ComponentName Component { get; set; }
		public ICollection<string> Categories => categories;
		public Bundle Extras => extras == null ? null : new Bundle (extras);
		Bundle E => extras ??= new Bundle ();

		public Intent SetAction (string action) { Action = action; return this; }
		public Intent SetData (Net.Uri data) { Data = data; Type = null; return this; }
		public Intent SetType (string type) { Type = type; Data = null; return this; }
		public Intent SetDataAndType (Net.Uri data, string type) { Data = data; Type = type; return this; }
		public Intent SetPackage (string packageName) { Package = packageName; return this; }
		public Intent SetFlags (ActivityFlags flags) { Flags = flags; return this; }
		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public Intent AddCategory (string category) { categories.Add (category); return this; }
		public Intent SetClass (Context packageContext, Type type) { TargetType = type; Component = new ComponentName (packageContext, type); return this; }
		public Intent SetClassName (Context packageContext, string className) { TargetType = null; Component = new ComponentName (packageContext, className); return this; }
		public Intent SetClassName (string packageName, string className) { TargetType = null; Component = new ComponentName (packageName, className); return this; }
		public Intent SetComponent (ComponentName component) { TargetType = null; Component = component; return this; }

		public static Intent CreateChooser (Intent target, string title)
		{
			var i = new Intent (ActionChooser);
			i.E.Map [ExtraIntent] = target;
			i.E.Map [ExtraTitle] = title;
			return i;
		}
		public static Intent CreateChooser (Intent target, Java.Lang.ICharSequence title) => CreateChooser (target, title?.ToString ());

		Intent Put (string name, object value) { E.Map [name] = value; return this; }
		public Intent PutExtra (string name, string value) => Put (name, value);
		public Intent PutExtra (string name, int value) => Put (name, value);
		public Intent PutExtra (string name, bool value) => Put (name, value);
		public Intent PutExtra (string name, long value) => Put (name, value);
		public Intent PutExtra (string name, double value) => Put (name, value);
		public Intent PutExtra (string name, float value) => Put (name, value);
		/// <summary>
		/// The short is stored as an int, so GetIntExtra reads it back here, which Android would
		/// not.
		/// </summary>
		public Intent PutExtra (string name, short value) => Put (name, (int) value);
		public Intent PutExtra (string name, char value) => Put (name, value);
		public Intent PutExtra (string name, string[] value) => Put (name, value);
		public Intent PutExtra (string name, int[] value) => Put (name, value);
		public Intent PutExtra (string name, long[] value) => Put (name, value);
		public Intent PutExtra (string name, Bundle value) => Put (name, value);
		public Intent PutExtra (string name, OS.IParcelable value) => Put (name, value);
		public Intent PutExtra (string name, Java.IO.ISerializable value) => Put (name, value);
		public Intent PutExtra (string name, Java.Lang.ICharSequence value) => Put (name, value?.ToString ());
		public Intent PutExtras (Bundle extras) { E.PutAll (extras); return this; }
		public Intent PutExtras (Intent src) { if (src.extras != null) E.PutAll (src.extras); return this; }
		public Intent PutStringArrayListExtra (string name, IList<string> value) => Put (name, value);
		public Intent PutIntegerArrayListExtra (string name, IList<Java.Lang.Integer> value) => Put (name, value);
		public void RemoveExtra (string name) => extras?.Remove (name);
		public bool HasExtra (string name) => extras != null && extras.ContainsKey (name);

		/// <summary>
		/// Any stored value comes back through ToString; Android returns null when the value is not
		/// a string.
		/// </summary>
		public string GetStringExtra (string name) => extras?.Map.TryGetValue (name, out var v) == true ? v?.ToString () : null;
		public int GetIntExtra (string name, int defaultValue) => extras?.GetInt (name, defaultValue) ?? defaultValue;
		public bool GetBooleanExtra (string name, bool defaultValue) => extras?.GetBoolean (name, defaultValue) ?? defaultValue;
		public long GetLongExtra (string name, long defaultValue) => extras?.GetLong (name, defaultValue) ?? defaultValue;
		public double GetDoubleExtra (string name, double defaultValue) => extras?.GetDouble (name, defaultValue) ?? defaultValue;
		public float GetFloatExtra (string name, float defaultValue) => extras?.GetFloat (name, defaultValue) ?? defaultValue;
		public char GetCharExtra (string name, char defaultValue) => extras?.Map.TryGetValue (name, out var v) == true && v is char c ? c : defaultValue;
		public string[] GetStringArrayExtra (string name) => extras?.GetStringArray (name);
		public int[] GetIntArrayExtra (string name) => extras?.GetIntArray (name);
		public IList<string> GetStringArrayListExtra (string name) => extras?.GetStringArrayList (name);
		public Bundle GetBundleExtra (string name) => extras?.GetBundle (name);
		public Java.Lang.Object GetParcelableExtra (string name) => extras?.Map.TryGetValue (name, out var v) == true ? v as Java.Lang.Object : null;
		public Java.IO.ISerializable GetSerializableExtra (string name) => extras?.GetSerializable (name);
		public string GetCharSequenceExtra (string name) => GetStringExtra (name);

		/// <summary>A one-line description: action or class, data, type and extras (for the device's printout).</summary>
		public override string ToString ()
		{
			// Android prints "Intent { act=… }" instead; this format belongs to the stub only.
			var parts = new List<string> { Action ?? TargetType?.FullName ?? Component?.ClassName ?? "(no action)" };
			if (Data != null) parts.Add (Data.ToString ());
			if (Type != null) parts.Add ("type=" + Type);
			if (extras != null)
				foreach (var kv in extras.Map)
					parts.Add (kv.Key + "=" + (kv.Value is Array a ? string.Join (",", a.Cast<object> ()) : kv.Value));
			return string.Join (" ", parts);
		}
	}

	public class ActivityNotFoundException : Java.Lang.RuntimeException
	{
		public ActivityNotFoundException () { }
		public ActivityNotFoundException (string message) : base (message) { }
	}

	[Register ("android/content/IntentFilter", DoNotGenerateAcw = true)]
	public class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string> ();
		public IntentFilter () { }
		public IntentFilter (string action) { actions.Add (action); }
		public void AddAction (string action) => actions.Add (action);
		public void AddCategory (string category) { }
		public int Priority { get; set; }
		public bool HasAction (string action) => actions.Contains (action);
		/// <summary>
		/// Only the action is checked: AddCategory keeps nothing and data and type are never
		/// compared, where Android also matches categories, data and type.
		/// </summary>
		public bool Matches (Intent intent) => intent.Action != null && actions.Contains (intent.Action);
	}

	[Register ("android/content/BroadcastReceiver", DoNotGenerateAcw = true)]
	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver () { }
		protected BroadcastReceiver (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		internal Context RegisteredBy;
		public abstract void OnReceive (Context context, Intent intent);
		/// <summary>
		/// Finish on the returned PendingResult does nothing; Android uses it to end the
		/// asynchronous broadcast.
		/// </summary>
		public PendingResult GoAsync () => new PendingResult ();
		/// <summary>
		/// Always false and AbortBroadcast does nothing, unlike Android during an ordered
		/// broadcast.
		/// </summary>
		public bool IsOrderedBroadcast => false;
		public void AbortBroadcast () { }

		public sealed class PendingResult : Java.Lang.Object { public void Finish () { } }
	}
}
