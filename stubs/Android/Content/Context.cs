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
	}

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
