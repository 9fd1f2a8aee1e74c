// Stand-in of the rest of android.os (Vibrator, PowerManager, Environment, Process),
// android.util (Log to standard error, TypedValue), android.media (a MediaPlayer
// that plays nothing but keeps its state, AudioManager, AudioAttributes), ParcelFileDescriptor with
// java.io.FileDescriptor, and java.lang.JavaSystem.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/Vibrator", DoNotGenerateAcw = true)]
	public class Vibrator : Java.Lang.Object
	{
		/// <summary>
		/// This is always true and every Vibrate call does nothing, while Android reports the
		/// device's hardware and runs the motor.
		/// </summary>
		public bool HasVibrator => true;
		public void Vibrate (long milliseconds) { }
		public void Vibrate (long[] pattern, int repeat) { }
		public void Vibrate (VibrationEffect vibe) { }
		public void Cancel () { }
	}

	public class VibrationEffect : Java.Lang.Object
	{
		public const int DefaultAmplitude = -1;
		public static VibrationEffect CreateOneShot (long milliseconds, int amplitude) => new VibrationEffect ();
		public static VibrationEffect CreateWaveform (long[] timings, int repeat) => new VibrationEffect ();
	}

	[Flags] public enum ParcelFileMode { ReadOnly = 268435456, WriteOnly = 536870912, ReadWrite = 805306368, Create = 134217728, Truncate = 67108864 }

	/// <summary>An open file: its descriptor is the file's path here.</summary>
	public class ParcelFileDescriptor : Java.Lang.Object, IDisposable
	{
		public Java.IO.FileDescriptor FileDescriptor { get; private set; }
		/// <summary>
		/// The mode is ignored, so a missing file throws even with Create, which on Android creates
		/// the file.
		/// </summary>
		public static ParcelFileDescriptor Open (Java.IO.File file, ParcelFileMode mode) => file.Exists () ? new ParcelFileDescriptor { FileDescriptor = new Java.IO.FileDescriptor (file.AbsolutePath) } : throw new Java.IO.FileNotFoundException (file.AbsolutePath);
		public void Close () { }
		public override void Dispose () { }
	}

	[Register ("android/os/PowerManager", DoNotGenerateAcw = true)]
	public class PowerManager : Java.Lang.Object
	{
		public bool IsIgnoringBatteryOptimizations (string packageName) => !Android.App.ActivityThread.BatteryOptimized;
		public bool IsInteractive => true;
	}

	/// <summary>External storage is DataDir/external.</summary>
	public static class Environment
	{
		public const string DirectoryPictures = "Pictures", DirectoryDownloads = "Download", DirectoryDcim = "DCIM", DirectoryMusic = "Music", DirectoryMovies = "Movies", MediaMounted = "mounted";
		/// <summary>
		/// Creates the folder on each access, which Android's directory getters leave to the app.
		/// </summary>
		static Java.IO.File Dir (string sub) => new Java.IO.File (System.IO.Directory.CreateDirectory (System.IO.Path.Combine (App.Application.Host.DataDir, "external", sub)).FullName);
		public static Java.IO.File ExternalStorageDirectory => Dir ("");
		public static Java.IO.File GetExternalStoragePublicDirectory (string type) => Dir (type ?? "");
		/// <summary>
		/// Fixed at mounted, unlike Android, which reports the storage's real state.
		/// </summary>
		public static string ExternalStorageState => MediaMounted;
		public static Java.IO.File DataDirectory => new Java.IO.File (App.Application.Host.DataDir);
	}

	public static class Process
	{
		public static int MyPid () => System.Environment.ProcessId;
		/// <summary>The app kills itself: every activity finishes (the device goes on).</summary>
		public static void KillProcess (int pid) { foreach (var a in App.ActivityThread.Stack) a.Finish (); }
	}

}

namespace Android.Util
{
	public enum LogPriority { Verbose = 2, Debug = 3, Info = 4, Warn = 5, Error = 6, Assert = 7 }

	/// <summary>android.util.Log: lines go to standard error as "W/Tag: message".</summary>
	public static class Log
	{
		static int Write (string level, string tag, string msg) { Console.Error.WriteLine ($"{level}/{tag}: {msg}"); return 0; }
		/// <summary>
		/// Verbose and Debug write nothing, and every method returns 0, where Android logs all
		/// levels and returns the bytes written.
		/// </summary>
		public static int Verbose (string tag, string msg) => 0;
		public static int Debug (string tag, string msg) => 0;
		public static int Info (string tag, string msg) => Write ("I", tag, msg);
		public static int Warn (string tag, string msg) => Write ("W", tag, msg);
		public static int Warn (string tag, string msg, Java.Lang.Throwable tr) => Write ("W", tag, msg + " " + tr?.Message);
		public static int Warn (string tag, string format, params object [] args) => Write ("W", tag, string.Format (format, args));
		public static int Error (string tag, string msg) => Write ("E", tag, msg);
		public static int Error (string tag, string msg, Java.Lang.Throwable tr) => Write ("E", tag, msg + " " + tr?.Message);
		public static int Wtf (string tag, string msg) => Write ("F", tag, msg);
		/// <summary>
		/// Ignores the tag and passes Info and above, where Android uses each tag's level setting,
		/// by default Info.
		/// </summary>
		public static bool IsLoggable (string tag, LogPriority level) => level >= LogPriority.Info;
	}

	public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch {
			ComplexUnitType.Dip => value * metrics.Density, ComplexUnitType.Sp => value * metrics.ScaledDensity,
			ComplexUnitType.Pt => value * metrics.Xdpi / 72, ComplexUnitType.In => value * metrics.Xdpi, ComplexUnitType.Mm => value * metrics.Xdpi / 25.4f, _ => value,
		};
		public int Data, ResourceId, Type;
	}
}

namespace Android.Media
{
	public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }
	public enum AudioUsageKind { Unknown = 0, Media = 1, Notification = 5, NotificationRingtone = 6, Alarm = 4 }
	public enum AudioContentType { Unknown = 0, Speech = 1, Music = 2, Movie = 3, Sonification = 4 }

	[Register ("android/media/AudioManager", DoNotGenerateAcw = true)]
	public class AudioManager : Java.Lang.Object
	{
		public RingerMode RingerMode { get; set; } = RingerMode.Normal;
		public bool SpeakerphoneOn { get; set; }
	}

	[Register ("android/media/AudioAttributes", DoNotGenerateAcw = true)]
	public sealed class AudioAttributes : Java.Lang.Object
	{
		public AudioUsageKind Usage { get; private set; }
		public AudioContentType ContentType { get; private set; }

		public sealed class Builder : Java.Lang.Object
		{
			readonly AudioAttributes a = new AudioAttributes ();
			public Builder SetUsage ([GeneratedEnum] AudioUsageKind usage) { a.Usage = usage; return this; }
			public Builder SetContentType ([GeneratedEnum] AudioContentType contentType) { a.ContentType = contentType; return this; }
			public AudioAttributes Build () => a;
		}
	}

	/// <summary>Plays nothing: it keeps the data source and whether it plays; Completion is raised by Complete().</summary>
	[Register ("android/media/MediaPlayer", DoNotGenerateAcw = true)]
	public class MediaPlayer : Java.Lang.Object
	{
		public string DataSource { get; private set; }
		public bool IsPlaying { get; private set; }
		public bool Looping { get; set; }
		/// <summary>
		/// Fixed at 0, where Android gives the media's length in milliseconds.
		/// </summary>
		public int Duration => 0;
		public int CurrentPosition { get; private set; }
		public event EventHandler Completion;
		public event EventHandler Prepared;
		public event EventHandler<ErrorEventArgs> Error;
		public static MediaPlayer Create (Context context, int resid) { context.Resources.FileOf (resid); return new MediaPlayer { DataSource = "res:" + resid }; }
		public static MediaPlayer Create (Context context, Net.Uri uri) => new MediaPlayer { DataSource = uri?.ToString () };
		public void SetDataSource (string path) => DataSource = path;
		public void SetDataSource (Java.IO.FileDescriptor fd) => DataSource = fd.Path;
		public void SetDataSource (Context context, Net.Uri uri) => DataSource = uri?.ToString ();
		public void SetAudioAttributes (AudioAttributes attributes) { }
		public void SetVolume (float left, float right) { }
		public void Prepare () { }
		public void PrepareAsync () => App.ActivityThread.Post (() => Prepared?.Invoke (this, EventArgs.Empty));
		public void Start () => IsPlaying = true;
		public void Pause () => IsPlaying = false;
		public void Stop () => IsPlaying = false;
		public void SeekTo (int msec) => CurrentPosition = msec;
		public void Reset () { IsPlaying = false; DataSource = null; CurrentPosition = 0; }
		public void Release () => Reset ();
		/// <summary>The track ends (as the device plays to the end).</summary>
		public void Complete () { IsPlaying = false; Completion?.Invoke (this, EventArgs.Empty); }

		[Register ("android/media/MediaPlayer$OnCompletionListener", "", "")]
		public interface IOnCompletionListener : IJavaObject { void OnCompletion (MediaPlayer mp); }
		[Register ("android/media/MediaPlayer$OnInfoListener", "", "")]
		public interface IOnInfoListener : IJavaObject { bool OnInfo (MediaPlayer mp, MediaInfo what, int extra); }
		[Register ("android/media/MediaPlayer$OnPreparedListener", "", "")]
		public interface IOnPreparedListener : IJavaObject { void OnPrepared (MediaPlayer mp); }

		public class ErrorEventArgs : EventArgs
		{
			public ErrorEventArgs (bool handled, MediaPlayer mp, MediaError what, int extra) { Handled = handled; Mp = mp; What = what; Extra = extra; }
			public bool Handled { get; set; }
			public MediaPlayer Mp { get; }
			public MediaError What { get; }
			public int Extra { get; }
		}
	}

	public enum MediaError { Unknown = 1, ServerDied = 100 }
	public enum MediaInfo { Unknown = 1, VideoRenderingStart = 3, BufferingStart = 701, BufferingEnd = 702 }

}

namespace Java.IO
{
	public sealed class FileDescriptor : Java.Lang.Object
	{
		internal string Path;
		internal FileDescriptor (string path) { Path = path; }
		/// <summary>
		/// True while the file exists, unlike Java, where it tells whether the descriptor is still
		/// open.
		/// </summary>
		public bool Valid () => System.IO.File.Exists (Path);
	}
}

namespace Java.Lang
{
	public static class JavaSystem
	{
		public static long CurrentTimeMillis () => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds ();
		public static long NanoTime () => System.Diagnostics.Stopwatch.GetTimestamp () * (1_000_000_000L / System.Diagnostics.Stopwatch.Frequency);
		/// <summary>
		/// Knows only line.separator; every other key gives null, even those that Java always
		/// defines.
		/// </summary>
		public static string GetProperty (string key) => key == "line.separator" ? "\n" : null;
		public static string LineSeparator () => "\n";
		/// <summary>The app exits: every activity finishes (the host process goes on).</summary>
		public static void Exit (int status) => Android.OS.Process.KillProcess (0);
		public static void Gc () => GC.Collect ();
	}
}
