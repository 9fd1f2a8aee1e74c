// UrlImageViewHelper binding: the URL downloaders (each for its scheme: the stream goes to
// the callback, then the completion runs) and the loader's state and constants.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Org.Apache.Http;
using Org.Apache.Http.Message;
using Ralvaria;
using Xunit;

namespace DraroVo.Tests.Libraries
{
	/// <summary>
	/// Runs serially with the other "host" tests, which share the configured host.
	/// </summary>
	[Collection ("host")]
	public class UrlImageViewHelperTests
	{
		/// <summary>
		/// Copies each downloaded stream into Bytes and logs the downloader type, the file name and
		/// PendingDownloads at callback time; the completion logs "done", so Events records the
		/// order of the two.
		/// </summary>
		sealed class Callback : Java.Lang.Object, IUrlDownloaderUrlDownloaderCallback
		{
			public readonly List<string> Events = new List<string> ();
			public byte[] Bytes;
			public void OnDownloadComplete (IUrlDownloader downloader, Stream stream, string filename)
			{
				var copy = new MemoryStream ();
				stream.CopyTo (copy);
				Bytes = copy.ToArray ();
				Events.Add ($"{downloader.GetType ().Name} {filename} pending={UrlImageViewHelper.PendingDownloads}");
			}
			/// <summary>
			/// Always passes "x.png" as the file name; the tests read Events right after this
			/// returns, so they rely on both calls having run by then.
			/// </summary>
			public Callback Download (IUrlDownloader downloader, string url)
			{
				downloader.Download (Application.Context, url, "x.png", this, new Java.Lang.Runnable (() => Events.Add ("done")));
				return this;
			}
		}

		/// <summary>
		/// Adds the header X-Token: t1 to every request.
		/// </summary>
		sealed class Headers : Java.Lang.Object, UrlImageViewHelper.IRequestPropertiesCallback
		{
			public IList<INameValuePair> GetHeadersForRequest (Context context, string url) => new List<INameValuePair> { new BasicNameValuePair ("X-Token", "t1") };
		}

		[Fact]
		public async Task HttpDownloadSendsTheHeadersHandsTheBytesToTheCallbackThenCompletes ()
		{
			// Binding port 0 gets a free port from the system, which is then released for
			// HttpListener to use.
			var free = new TcpListener (IPAddress.Loopback, 0);
			free.Start ();
			int port = ((IPEndPoint) free.LocalEndpoint).Port;
			free.Stop ();
			using var server = new HttpListener ();
			server.Prefixes.Add ($"http://127.0.0.1:{port}/");
			server.Start ();
			var png = new byte [] { 0x89, 0x50, 0x4e, 0x47, 1, 2, 3 };
			var tokens = new List<string> ();
			// Serves exactly two requests and records each X-Token header; only /x.png gets the
			// bytes, and any other path gets 404.
			var serve = Task.Run (() => {
				for (int i = 0; i < 2; i++) {
					var c = server.GetContext ();
					tokens.Add (c.Request.Headers ["X-Token"]);
					if (c.Request.Url.AbsolutePath == "/x.png")
						c.Response.OutputStream.Write (png);
					else
						c.Response.StatusCode = 404;
					c.Response.Close ();
				}
			});
			var http = new HttpUrlDownloader { RequestPropertiesCallback = new Headers () };
			var ok = new Callback ().Download (http, $"http://127.0.0.1:{port}/x.png");
			// The download still counts as pending while its callback runs.
			Assert.Equal (new [] { "HttpUrlDownloader x.png pending=1", "done" }, ok.Events);
			Assert.Equal (png, ok.Bytes);
			// a missing file reaches no callback, but the completion still runs
			Assert.Equal (new [] { "done" }, new Callback ().Download (http, $"http://127.0.0.1:{port}/missing.png").Events);
			// Waits at most five seconds for the server loop to finish both requests.
			await serve.WaitAsync (TimeSpan.FromSeconds (5));
			Assert.Equal (new [] { "t1", "t1" }, tokens);
		}

		[Fact]
		public void FileAndAssetDownloadsReadTheirFilesAndEachDownloaderRefusesOtherSchemes ()
		{
			var dir = Directory.CreateTempSubdirectory ("urlimage").FullName;
			Application.Configure (new AndroidHost { DataDir = Path.Combine (dir, "data"), Assets = new Android.Content.Res.AssetManager (dir) });
			File.WriteAllBytes (Path.Combine (dir, "a.png"), new byte [] { 1, 2, 3 });
			var file = new Callback ().Download (new FileUrlDownloader (), "file://" + Path.Combine (dir, "a.png"));
			Assert.Equal (new [] { "FileUrlDownloader x.png pending=1", "done" }, file.Events);
			Assert.Equal (new byte [] { 1, 2, 3 }, file.Bytes);
			Assert.Equal (new byte [] { 1, 2, 3 }, new Callback ().Download (new AssetUrlDownloader (), "file:///android_asset/a.png").Bytes);

			// Pairs each downloader with one URL of the scheme it handles.
			var own = new Dictionary<IUrlDownloader, string> {
				[new HttpUrlDownloader ()] = "https://host/a.png",
				[new AssetUrlDownloader ()] = "file:///android_asset/a.png",
				[new ContactContentUrlDownloader ()] = "content://com.android.contacts/contacts/1/photo",
				[new ContentUrlDownloader ()] = "content://media/external/images/1",
				[new FileUrlDownloader ()] = "file:///sdcard/a.png",
			};
			// Every downloader is tried on every URL and must accept its own and refuse the rest,
			// except ContentUrlDownloader, which accepts both content URLs.
			foreach (var (downloader, mine) in own)
				foreach (var url in own.Values) {
					// a contacts URL is a content URL too
					bool expected = url == mine || downloader is ContentUrlDownloader && url.StartsWith ("content://");
					Assert.True (downloader.CanDownloadUrl (url) == expected, $"{downloader.GetType ().Name} {url}");
				}
		}

		[Fact]
		public void LoaderHasFiveDownloadersNothingPendingAndItsConstants ()
		{
			// The loader holds these five downloaders in this order.
			Assert.Equal (new [] { typeof (HttpUrlDownloader), typeof (AssetUrlDownloader), typeof (ContactContentUrlDownloader), typeof (ContentUrlDownloader), typeof (FileUrlDownloader) },
				UrlImageViewHelper.Downloaders.Select (d => d.GetType ()));
			// The HTTP downloader allows caching and the file downloader does not.
			Assert.True (UrlImageViewHelper.Downloaders [0].AllowCache ());
			Assert.False (UrlImageViewHelper.Downloaders [4].AllowCache ());
			Assert.Equal (0, UrlImageViewHelper.PendingDownloads);
			Assert.True (UrlImageViewHelper.UseBitmapScaling);
			// One day in milliseconds: 24 × 60 × 60 × 1000 = 86,400,000.
			Assert.Equal (86400000, UrlImageViewHelper.CacheDurationOneDay);
			Assert.NotNull (DrawableCache.Instance);
			Assert.Equal ("UrlImageViewHelper", Constants.Logtag);
			Assert.Equal (104, BuildConfig.VersionCode);
			Assert.True (BuildConfig.Debug);
		}
	}
}
