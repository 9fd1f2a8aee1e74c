// Runs one short example of a binding library: dotnet run --project examples -- svg|calligraphy|kenburns|showmore|urlimage
using System;
using System.IO;
using Android.App;

namespace Examples
{
	/// <summary>
	/// Sets up a temporary Android host, then runs the example named by the first argument.
	/// </summary>
	static class Program
	{
		/// <summary>
		/// Returns 0 after an example runs, or 2 with a usage line for an unknown or missing name.
		/// </summary>
		static int Main (string[] args)
		{
			// UrlImageExample writes into this same temp folder, relying on Main having created
			// it.
			var dir = Path.Combine (Path.GetTempPath (), "drarovo-examples");
			Directory.CreateDirectory (Path.Combine (dir, "assets"));
			// Must run before any example touches Application.Context, because the data directory
			// and the asset manager rooted at the assets folder come from this host.
			Application.Configure (new AndroidHost { DataDir = Path.Combine (dir, "data"), Assets = new Android.Content.Res.AssetManager (Path.Combine (dir, "assets")) });
			// With no arguments the switch gets an empty string, which matches no case and falls
			// through to the usage message.
			switch (args.Length > 0 ? args [0] : "") {
			case "svg": SvgExample.Run (); return 0;
			case "calligraphy": CalligraphyExample.Run (); return 0;
			case "kenburns": KenBurnsExample.Run (); return 0;
			case "showmore": ShowMoreExample.Run (); return 0;
			case "urlimage": UrlImageExample.Run (); return 0;
			}
			// Usage goes to standard error, and exit code 2 marks a wrong argument.
			Console.Error.WriteLine ("usage: dotnet run --project examples -- svg|calligraphy|kenburns|showmore|urlimage");
			return 2;
		}
	}
}
