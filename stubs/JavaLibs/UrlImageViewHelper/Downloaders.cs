// Stand-in of the Java side of urlimageviewhelper's downloaders (com/elvavan/urlimageviewhelper/
// UrlDownloader and its HttpUrlDownloader, AssetUrlDownloader, ContentUrlDownloader,
// ContactContentUrlDownloader, FileUrlDownloader): each accepts the URLs of its scheme, opens the
// URL's stream, hands it to the callback's onDownloadComplete, then runs the completion.
using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading;
using Android.Content;
using Android.Runtime;
using Org.Apache.Http;

namespace JavaLibs.UrlImage
{
	[JavaClass ("com/elvavan/urlimageviewhelper/UrlDownloader")]
	public abstract class UrlDownloader
	{
		public virtual bool allowCache () => false;
		public abstract bool canDownloadUrl (string url);
		protected abstract Stream Open (Context context, string url);

		/// <summary>Opens the URL and calls back with its stream; the completion runs whether or not that worked.</summary>
		public void download (Context context, string url, string filename, object callback, object completion)
		{
			// In this stub, Open, the callback and the completion all run on the calling thread
			// before download returns, unlike the library's HTTP downloader, which does the
			// transfer in a background task and runs the completion after it.
			Interlocked.Increment (ref UrlImageViewHelper.pendingDownloads);
			try {
				using (var stream = Open (context ?? Android.App.Application.Context, url))
					JavaBridge.Call (callback, "onDownloadComplete", "(Lcom/elvavan/urlimageviewhelper/UrlDownloader;Ljava/io/InputStream;Ljava/lang/String;)V", this, stream, filename);
			} catch (Exception e) when (e is IOException || e is Java.IO.IOException || e is HttpRequestException || e is UnauthorizedAccessException) {
				Console.Error.WriteLine ($"{Constants.LOGTAG}: {url}: {e.Message}");
			} finally {
				Interlocked.Decrement (ref UrlImageViewHelper.pendingDownloads);
				if (completion is Java.Lang.IRunnable run)
					run.Run ();
				else if (completion != null)
					JavaBridge.Call (completion, "run", "()V");
			}
		}
	}

	[JavaClass ("com/elvavan/urlimageviewhelper/HttpUrlDownloader")]
	public class HttpUrlDownloader : UrlDownloader
	{
		static readonly HttpClient client = new HttpClient ();
		object requestPropertiesCallback;

		public object getRequestPropertiesCallback () => requestPropertiesCallback;
		public void setRequestPropertiesCallback (object callback) => requestPropertiesCallback = callback;
		public override bool allowCache () => true;
		public override bool canDownloadUrl (string url) => url.StartsWith ("http://") || url.StartsWith ("https://");

		protected override Stream Open (Context context, string url)
		{
			var request = new HttpRequestMessage (HttpMethod.Get, url);
			var headers = requestPropertiesCallback ?? UrlImageViewHelper.getRequestPropertiesCallback ();
			if (headers != null && JavaBridge.Call (headers, "getHeadersForRequest", "(Landroid/content/Context;Ljava/lang/String;)Ljava/util/ArrayList;", context, url) is IEnumerable list)
				foreach (INameValuePair h in list)
					request.Headers.TryAddWithoutValidation (h.Name, h.Value);
			var response = client.Send (request, HttpCompletionOption.ResponseHeadersRead);
			response.EnsureSuccessStatusCode ();
			return response.Content.ReadAsStream ();
		}
	}

	[JavaClass ("com/elvavan/urlimageviewhelper/AssetUrlDownloader")]
	public class AssetUrlDownloader : UrlDownloader
	{
		internal const string Prefix = "file:///android_asset/";
		public override bool canDownloadUrl (string url) => url.StartsWith (Prefix);
		protected override Stream Open (Context context, string url) => context.Assets.Open (Uri.UnescapeDataString (url.Substring (Prefix.Length)));
	}

	[JavaClass ("com/elvavan/urlimageviewhelper/FileUrlDownloader")]
	public class FileUrlDownloader : UrlDownloader
	{
		public override bool canDownloadUrl (string url) => url.StartsWith ("file:/") && !url.StartsWith (AssetUrlDownloader.Prefix);
		protected override Stream Open (Context context, string url) => File.OpenRead (Uri.UnescapeDataString ("/" + url.Substring (5).TrimStart ('/')));
	}

	[JavaClass ("com/elvavan/urlimageviewhelper/ContentUrlDownloader")]
	public class ContentUrlDownloader : UrlDownloader
	{
		public override bool canDownloadUrl (string url) => url.StartsWith ("content://");
		// The host has no content resolver to open a content:// URL with, so none opens.
		protected override Stream Open (Context context, string url) => throw new Java.IO.FileNotFoundException ("no content provider for " + url);
	}

	[JavaClass ("com/elvavan/urlimageviewhelper/ContactContentUrlDownloader")]
	public class ContactContentUrlDownloader : ContentUrlDownloader
	{
		public override bool canDownloadUrl (string url) => url.StartsWith ("content://com.android.contacts/");
	}
}
