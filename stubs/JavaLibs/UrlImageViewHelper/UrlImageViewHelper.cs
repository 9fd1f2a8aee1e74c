// Stand-in of the Java side of urlimageviewhelper's loader state (com/elvavan/urlimageviewhelper/
// UrlImageViewHelper's statics, UrlImageViewHelper$ZombieDrawable, DrawableCache and its base
// SoftReferenceHashTable, Constants, BuildConfig).
using System;
using System.Collections.Generic;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;

namespace JavaLibs.UrlImage
{
	[JavaClass ("com/elvavan/urlimageviewhelper/UrlImageViewHelper")]
	public sealed class UrlImageViewHelper
	{
		// tried in this order: the contacts downloader before the general content one
		static readonly List<object> downloaders = new List<object> {
			new HttpUrlDownloader (), new AssetUrlDownloader (), new ContactContentUrlDownloader (), new ContentUrlDownloader (), new FileUrlDownloader () };
		internal static int pendingDownloads;
		static object requestPropertiesCallback;
		static bool useBitmapScaling = true;

		public static List<object> getDownloaders () => downloaders;
		public static int getPendingDownloads () => pendingDownloads;
		public static object getRequestPropertiesCallback () => requestPropertiesCallback;
		public static void setRequestPropertiesCallback (object callback) => requestPropertiesCallback = callback;
		public static bool getUseBitmapScaling () => useBitmapScaling;
		public static void setUseBitmapScaling (bool value) => useBitmapScaling = value;
	}

	/// <summary>A table whose values the collector may take back when memory runs short.</summary>
	[JavaClass ("com/elvavan/urlimageviewhelper/SoftReferenceHashTable")]
	public class SoftReferenceHashTable
	{
		readonly Dictionary<object, WeakReference> table = new Dictionary<object, WeakReference> ();

		public object put (object key, object value) { lock (table) { var old = get (key); table [key] = new WeakReference (value); return old; } }
		public object get (object key) { lock (table) return table.TryGetValue (key, out var r) ? r.Target : null; }
		public object remove (object key) { lock (table) { var old = get (key); table.Remove (key); return old; } }
	}

	/// <summary>The drawables shown for each URL.</summary>
	[JavaClass ("com/elvavan/urlimageviewhelper/DrawableCache")]
	public sealed class DrawableCache : SoftReferenceHashTable
	{
		static readonly DrawableCache instance = new DrawableCache ();
		public static DrawableCache getInstance () => instance;
	}

	/// <summary>A bitmap drawable of a URL, kept in the DrawableCache until headshot() drops it there.</summary>
	[JavaClass ("com/elvavan/urlimageviewhelper/UrlImageViewHelper$ZombieDrawable")]
	public class ZombieDrawable
	{
		readonly string url;
		public Bitmap bitmap;
		public bool dead;

		public ZombieDrawable (string url, Resources resources, Bitmap bitmap)
		{
			this.url = url;
			this.bitmap = bitmap;
			DrawableCache.getInstance ().put (url, this);
		}

		public void headshot ()
		{
			dead = true;
			if (DrawableCache.getInstance ().get (url) == this)
				DrawableCache.getInstance ().remove (url);
		}
	}

	[JavaClass ("com/elvavan/urlimageviewhelper/Constants")]
	public abstract class Constants
	{
		public const string LOGTAG = "UrlImageViewHelper";
		public const bool LOG_ENABLED = false;
		public const int HONEYCOMB = 11;
	}

	[JavaClass ("com/elvavan/urlimageviewhelper/BuildConfig")]
	public sealed class BuildConfig
	{
		public static readonly bool DEBUG = true; // BUILD_TYPE "debug"
		public const int VERSION_CODE = 104;
	}
}
