// Stand-in of android.os (Build, Handler, Looper), android.text's event arguments and movement
// method, and org.apache.http's name-value pair.
using System;
using Android.Runtime;

namespace Android.OS
{
	public enum BuildVersionCodes { Base = 1, Kitkat = 19, Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

	public static class Build
	{
		public static string Manufacturer => "stand-in";
		public static string Model => "DraroVo device";
		public static class VERSION
		{
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
			public static string Release => "13";
		}
	}

	[Register ("android/os/Looper", DoNotGenerateAcw = true)]
	public sealed class Looper : Java.Lang.Object
	{
		public static Looper MainLooper { get; } = new Looper ();
		/// <summary>
		/// Gives the main looper on every thread, where Android gives null on a thread that has no
		/// prepared looper.
		/// </summary>
		public static Looper MyLooper () => MainLooper;
	}

	/// <summary>Posts work to the UI thread's queue (the host's SynchronizationContext, else runs it at once).</summary>
	[Register ("android/os/Handler", DoNotGenerateAcw = true)]
	public class Handler : Java.Lang.Object
	{
		/// <summary>
		/// By default this runs the action at once and ignores the delay, where Android queues it
		/// on the looper's thread.
		/// </summary>
		public static Func<Action, long, bool> Poster = (a, delay) => { a (); return true; };
		public Handler () { }
		public Handler (Looper looper) { }
		protected Handler (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
		public bool Post (Action action) => Poster (action, 0);
		public bool Post (Java.Lang.IRunnable r) => Poster (r.Run, 0);
		public bool PostDelayed (Action action, long delayMillis) => Poster (action, delayMillis);
		public bool PostDelayed (Java.Lang.IRunnable r, long delayMillis) => Poster (r.Run, delayMillis);
	}
}

namespace Android.Text
{
	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs (string text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
		public string Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod : IJavaObject { }

	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod ();
	}
}

namespace Org.Apache.Http
{
	[Register ("org/apache/http/NameValuePair", "", "")]
	public interface INameValuePair : IJavaObject
	{
		string Name { get; }
		string Value { get; }
	}
}
