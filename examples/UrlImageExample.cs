// UrlImageViewHelper: the loader's downloaders, which of them takes each kind of URL, and a download
// of a file:// URL (a temp file) whose stream goes to a callback before the completion runs.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Ralvaria;

namespace Examples
{
	static class UrlImageExample
	{
		sealed class Printer : Java.Lang.Object, IUrlDownloaderUrlDownloaderCallback
		{
			public void OnDownloadComplete (IUrlDownloader downloader, Stream stream, string filename)
				=> Console.WriteLine ($"{downloader.GetType ().Name} handed the callback \"{new StreamReader (stream).ReadToEnd ()}\" for {filename}");
		}

		public static void Run ()
		{
			var downloaders = UrlImageViewHelper.Downloaders;
			Console.WriteLine ("downloaders: " + string.Join (", ", downloaders.Select (d => d.GetType ().Name)));
			foreach (var url in new [] { "https://cdn.example/a.png", "file:///android_asset/fonts/a.ttf", "content://com.android.contacts/contacts/7", "file:///sdcard/b.jpg" })
				Console.WriteLine ($"{url} -> {downloaders.First (d => d.CanDownloadUrl (url)).GetType ().Name}");
			var path = Path.Combine (Path.GetTempPath (), "drarovo-examples", "hello.txt");
			File.WriteAllText (path, "hello, url image");
			new FileUrlDownloader ().Download (Application.Context, "file://" + path, "hello.txt", new Printer (), new Java.Lang.Runnable (() => Console.WriteLine ("completion ran")));
		}
	}
}
