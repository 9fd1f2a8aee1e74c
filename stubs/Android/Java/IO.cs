// Stand-in of java.io.File and the java.io/java.util types the app and bindings name.
using System;
using System.IO;
using Android.Runtime;

namespace Java.IO
{
	[Register ("java/io/File", DoNotGenerateAcw = true)]
	public class File : Java.Lang.Object
	{
		public string AbsolutePath { get; }
		/// <summary>
		/// Keeps the full path, so Path below is absolute, whereas Java's getPath returns the path
		/// as it was given.
		/// </summary>
		public File (string path) { AbsolutePath = System.IO.Path.GetFullPath (path); }
		public File (string parent, string child) : this (System.IO.Path.Combine (parent, child)) { }
		public File (File parent, string child) : this (System.IO.Path.Combine (parent.AbsolutePath, child)) { }
		public string Path => AbsolutePath;
		public string CanonicalPath => AbsolutePath;
		public string Name => System.IO.Path.GetFileName (AbsolutePath);
		public string Parent => System.IO.Path.GetDirectoryName (AbsolutePath);
		public File ParentFile => new File (Parent);
		public bool Exists () => System.IO.File.Exists (AbsolutePath) || Directory.Exists (AbsolutePath);
		public bool IsDirectory => Directory.Exists (AbsolutePath);
		public bool IsFile => System.IO.File.Exists (AbsolutePath);
		public long Length () => IsFile ? new FileInfo (AbsolutePath).Length : 0;
		public long LastModified () => Exists () ? new DateTimeOffset (System.IO.File.GetLastWriteTimeUtc (AbsolutePath)).ToUnixTimeMilliseconds () : 0;
		/// <summary>
		/// Directory.CreateDirectory also makes missing parents, which Java's mkdir refuses to do,
		/// so Mkdir here acts like mkdirs.
		/// </summary>
		public bool Mkdir () { if (Exists ()) return false; Directory.CreateDirectory (AbsolutePath); return true; }
		public bool Mkdirs () => Mkdir ();
		public bool Delete ()
		{
			if (IsFile) { System.IO.File.Delete (AbsolutePath); return true; }
			if (IsDirectory) { Directory.Delete (AbsolutePath, false); return true; }
			return false;
		}
		public bool CreateNewFile () { if (Exists ()) return false; System.IO.File.Create (AbsolutePath).Dispose (); return true; }
		public File[] ListFiles () => IsDirectory ? Array.ConvertAll (Directory.GetFileSystemEntries (AbsolutePath), p => new File (p)) : null;
		public string[] List () => IsDirectory ? Array.ConvertAll (Directory.GetFileSystemEntries (AbsolutePath), System.IO.Path.GetFileName) : null;
		/// <summary>
		/// Java's renameTo returns false on failure; this throws instead.
		/// </summary>
		public bool RenameTo (File dest) { System.IO.File.Move (AbsolutePath, dest.AbsolutePath, true); return true; }
		public override string ToString () => AbsolutePath;
	}

	public class IOException : Java.Lang.Exception
	{
		public IOException () { }
		public IOException (string message) : base (message) { }
	}

	public class FileNotFoundException : IOException
	{
		public FileNotFoundException () { }
		public FileNotFoundException (string message) : base (message) { }
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public string Language { get; }
		public Locale (string language) { Language = language; }
		public static Locale Default => new Locale (System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName);
		public static Locale English => new Locale ("en");
		public static Locale Us => new Locale ("en");
		public override string ToString () => Language;
	}
}
