// Runs the app as the device does: the replacement server in this process on 127.0.0.1, the
// settings pointed at it, a fresh data folder for each test, and the launcher started through the
// host's activity runtime.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.Views;
using Android.Widget;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace DraroVo.Tests
{
	public sealed class ServerFixture : IDisposable
	{
		public WebApplication App { get; }
		public string Url { get; }
		public string DataDir { get; } = Path.Combine (Path.GetTempPath (), "drarovo-tests-" + Guid.NewGuid ().ToString ("N"));
		public readonly System.Collections.Concurrent.ConcurrentQueue<string> Log = new System.Collections.Concurrent.ConcurrentQueue<string> ();

		public ServerFixture ()
		{
			Server.ZenvariaServer.Log += Log.Enqueue;
			App = Server.ZenvariaServer.Start ("http://127.0.0.1:0", Path.Combine (DataDir, "server"));
			Url = Server.ZenvariaServer.Address (App);
			Environment.SetEnvironmentVariable ("ZENVARIA_API", Url + "/api");
			Environment.SetEnvironmentVariable ("ZENVARIA_CDN", Url);
			Environment.SetEnvironmentVariable ("ZENVARIA_SITES", Url);
		}

		/// <summary>The last activation code the server "sent" by SMS to that mobile.</summary>
		public string CodeFor (string mobile)
			=> Log.Select (l => Regex.Match (l, "SMS to " + mobile + ": code (\\d+)")).Last (m => m.Success).Groups [1].Value;

		public void Dispose ()
		{
			App.StopAsync ().Wait ();
			try { Directory.Delete (DataDir, true); } catch { }
		}
	}

	[CollectionDefinition ("host")]
	public class HostCollection : ICollectionFixture<ServerFixture> { }

	/// <summary>Base of the app's tests: a fresh device with an empty data folder.</summary>
	[Collection ("host")]
	public abstract class AppTest
	{
		protected readonly ServerFixture Server;
		protected static readonly System.Reflection.Assembly AppAssembly = typeof (DraroVo.MainActivity).Assembly;

		protected AppTest (ServerFixture server)
		{
			Server = server;
			var bin = Path.GetDirectoryName (AppAssembly.Location);
			DraroVo.Models.Database.CloseAllConnections ();
			ActivityThread.Configure (Path.Combine (server.DataDir, "app-" + Guid.NewGuid ().ToString ("N")), Path.Combine (bin, "Assets"),
				Path.Combine (bin, "Resources"), typeof (DraroVo.Resource), AppAssembly);
			// the last test's screens, closed by Configure, may have reopened the old data folder's database
			DraroVo.Models.Database.CloseAllConnections ();
			DraroVo.MainActivity.PInfo = null;
			DraroVo.MainActivity.CheckedStickers = false;
		}

		protected static Activity Launch () => Start (ActivityThread.LauncherType (AppAssembly));

		protected static Activity Start (Type activity)
		{
			ActivityThread.Start (activity);
			ActivityThread.WaitIdle ();
			return ActivityThread.Current;
		}

		protected static T View<T> (int id) where T : View => ActivityThread.Run (() => ActivityThread.Current.FindViewById<T> (id));

		protected static void Tap (int id)
		{
			ActivityThread.Run (() => ActivityThread.Current.FindViewById (id).PerformClick ());
			ActivityThread.WaitIdle ();
		}

		protected static void Type (int id, string text) => ActivityThread.Run (() => ActivityThread.Current.FindViewById<TextView> (id).Text = text);

		/// <summary>An action posted to the server as the app posts it.</summary>
		protected string Post (params (string key, string value) [] fields)
		{
			using var http = new HttpClient ();
			var form = new FormUrlEncodedContent (fields.Select (f => new KeyValuePair<string, string> (f.key, f.value)).Append (new KeyValuePair<string, string> ("api_key", global::Server.ZenvariaServer.ApiKey)));
			return http.PostAsync (Server.Url + "/api", form).Result.Content.ReadAsStringAsync ().Result.Trim ();
		}

		protected static void Until (Func<bool> done)
		{
			for (int i = 0; i < 150 && !ActivityThread.Run (done); i++)
				ActivityThread.Wait (100);
			Assert.True (ActivityThread.Run (done), "the screen did not change");
		}

		protected static string Text (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById<TextView> (id).Text);
	}
}
