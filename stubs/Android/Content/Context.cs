// Stand-in of android.content.Context, ContextWrapper, android.app.Application, AssetManager and
// Resources. The host (stubs/Device or a test) chooses the app's data folder and the folders that
// hold its assets and resources.
using System;
using System.IO;
using Android.Runtime;

namespace Android.Content
{
	[Register ("android/content/Context", DoNotGenerateAcw = true)]
	public abstract class Context : Java.Lang.Object
	{
		protected Context () { }
		protected Context (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Res.AssetManager Assets => Android.App.Application.Host.Assets;
		public virtual Res.Resources Resources => Android.App.Application.Host.Resources;
		public virtual Java.IO.File FilesDir => new Java.IO.File (Android.App.Application.Host.DataDir);
		public virtual Java.IO.File CacheDir => new Java.IO.File (System.IO.Path.Combine (Android.App.Application.Host.DataDir, "cache"));
		public virtual Context ApplicationContext => Android.App.Application.Context;
		public virtual string PackageName => Android.App.Application.Host.PackageName;
		public virtual string GetString (int resId) => Resources.GetString (resId);
		public virtual string GetString (int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString (resId, formatArgs);

		// system services (GetSystemService) and what a context starts, sends, registers and opens
		public const string InputMethodService = "input_method", NotificationService = "notification", ConnectivityService = "connectivity",
			LayoutInflaterService = "layout_inflater", AlarmService = "alarm", VibratorService = "vibrator", AudioService = "audio",
			ClipboardService = "clipboard", PowerService = "power", WindowService = "window", TelephonyService = "phone",
			DownloadService = "download", ActivityService = "activity", KeyguardService = "keyguard", WifiService = "wifi", LocationService = "location";
		public virtual Java.Lang.Object GetSystemService (string name) => SystemServices.Get (this, name);
		public virtual ContentResolver ContentResolver => ContentResolver.Instance;
		public virtual PM.PackageManager PackageManager => new PM.PackageManager ();
		public virtual PM.ApplicationInfo ApplicationInfo => new PM.ApplicationInfo { PackageName = PackageName };
		public virtual Android.OS.Looper MainLooper => Android.OS.Looper.MainLooper;
		public virtual Res.Resources.Theme Theme => new Res.Resources.Theme ();
		public Android.Graphics.Color GetColor (int id) => Resources.GetColor (id);
		public Android.Graphics.Drawables.Drawable GetDrawable (int id) => Resources.GetDrawable (id);
		public Res.TypedArray ObtainStyledAttributes (Android.Util.IAttributeSet set, int[] attrs) => new Res.TypedArray (Resources, set, attrs);
		/// <summary>
		/// defStyleAttr and defStyleRes are ignored, so no default style applies, unlike Android.
		/// </summary>
		public Res.TypedArray ObtainStyledAttributes (Android.Util.IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => ObtainStyledAttributes (set, attrs);
		public virtual PM.Permission CheckSelfPermission (string permission) => Android.App.ActivityThread.Denied.Contains (permission) ? PM.Permission.Denied : PM.Permission.Granted;
		/// <summary>
		/// Always Granted here; Android checks whether the caller and the app hold the permission.
		/// </summary>
		public virtual PM.Permission CheckCallingOrSelfPermission (string permission) => PM.Permission.Granted;

		public virtual void StartActivity (Intent intent) => Android.App.ActivityThread.StartFrom (this, intent, -1, null);
		public void StartActivity (Type type) => StartActivity (new Intent (this, type));
		public virtual ComponentName StartService (Intent service) => Android.App.ActivityThread.StartService (service);
		public virtual ComponentName StartForegroundService (Intent service) => StartService (service);
		public virtual bool StopService (Intent name) => Android.App.ActivityThread.StopService (name.TargetType ?? Android.App.ActivityThread.FindClass (name.Component?.ClassName));
		public virtual void SendBroadcast (Intent intent) => Android.App.ActivityThread.Broadcast (intent);
		/// <summary>
		/// Returns null here even when a sticky broadcast matches the filter; Android returns the
		/// latest matching sticky intent.
		/// </summary>
		public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter) { receiver.RegisteredBy = this; Android.App.ActivityThread.Register (receiver, filter); return null; }
		/// <summary>
		/// The flags are ignored by this stub.
		/// </summary>
		public Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags) => RegisterReceiver (receiver, filter);
		public virtual void UnregisterReceiver (BroadcastReceiver receiver) => Android.App.ActivityThread.Unregister (receiver);
		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode) => SharedPreferences.Open (name);

		public virtual Java.IO.File GetExternalFilesDir (string type) => Dir (System.IO.Path.Combine ("external", type ?? ""));
		public virtual Java.IO.File ExternalCacheDir => Dir ("external/cache");
		public virtual Java.IO.File GetDir (string name, FileCreationMode mode) => Dir ("app_" + name);
		public virtual Java.IO.File GetDatabasePath (string name) => new Java.IO.File (System.IO.Path.Combine (Dir ("databases").AbsolutePath, name));
		public virtual Stream OpenFileInput (string name) => File.OpenRead (System.IO.Path.Combine (FilesDir.AbsolutePath, name));
		public virtual Stream OpenFileOutput (string name, FileCreationMode mode)
			=> new FileStream (System.IO.Path.Combine (FilesDir.AbsolutePath, name), mode.HasFlag (FileCreationMode.Append) ? FileMode.Append : FileMode.Create);
		public virtual bool DeleteFile (string name) { var p = System.IO.Path.Combine (FilesDir.AbsolutePath, name); if (!File.Exists (p)) return false; File.Delete (p); return true; }
		static Java.IO.File Dir (string sub) => new Java.IO.File (Directory.CreateDirectory (System.IO.Path.Combine (Android.App.Application.Host.DataDir, sub)).FullName);
	}

	[Flags] public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, MultiProcess = 4, Append = 32768, EnableWriteAheadLogging = 8 }
	[Flags] public enum ReceiverFlags { VisibleToInstantApps = 1, Exported = 2, NotExported = 4 }

	public class ContextWrapper : Context
	{
		Context baseContext;
		public ContextWrapper () { }
		public ContextWrapper (Context baseContext) { this.baseContext = baseContext; }
		protected ContextWrapper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public Context BaseContext => baseContext;
		protected virtual void AttachBaseContext (Context @base) => baseContext = @base;
	}
}

namespace Android.Content.Res
{
	[Register ("android/content/res/AssetManager", DoNotGenerateAcw = true)]
	public sealed class AssetManager : Java.Lang.Object
	{
		public string Root { get; }
		public AssetManager (string root) { Root = root; }

		string Full (string fileName) => System.IO.Path.Combine (Root ?? "", fileName.TrimStart ('/'));

		public Stream Open (string fileName)
		{
			var path = Full (fileName);
			if (!System.IO.File.Exists (path))
				throw new Java.IO.FileNotFoundException (fileName);
			return System.IO.File.OpenRead (path);
		}

		public Stream Open (string fileName, Access accessMode) => Open (fileName);

		public string[] List (string path)
		{
			var dir = Full (path);
			if (!Directory.Exists (dir))
				return new string [0];
			return Array.ConvertAll (Directory.GetFileSystemEntries (dir), System.IO.Path.GetFileName);
		}
	}

	public enum Access { Unknown = 0, Random = 1, Streaming = 2, Buffer = 3 }
}
