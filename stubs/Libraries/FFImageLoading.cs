// Stand-in of Xamarin.FFImageLoading (image loading and caching): ImageService.Instance.LoadUrl/LoadFile/
// LoadCompiledResource/LoadFileFromApplicationBundle give a TaskParameter whose fluent chain (placeholders,
// retry, down-sampling, transformations, callbacks) ends with Into(ImageView): the image is downloaded or read
// off the UI thread (downloads kept in a memory cache by URL), decoded by the host's BitmapFactory, transformed,
// and set on the view on the UI thread; a newer load into the same view cancels the older one. Placeholders
// by name: CompiledResource = a drawable, ApplicationBundle = an asset (else the drawable of that name).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics;
using Android.Widget;
using FFImageLoading.Cache;
using FFImageLoading.Work;

namespace FFImageLoading
{
	public class ImageService
	{
		public static ImageService Instance { get; } = new ImageService ();
		internal static readonly HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds (30) };
		/// <summary>
		/// This table is the stub's only cache: it has no size limit and no disk layer, whereas
		/// FFImageLoading keeps a bounded memory cache of images and a disk cache of downloads.
		/// </summary>
		internal static readonly ConcurrentDictionary<string, byte[]> Cache = new ConcurrentDictionary<string, byte[]> ();
		internal static readonly ConditionalWeakTable<ImageView, IScheduledWork> Bound = new ConditionalWeakTable<ImageView, IScheduledWork> ();

		/// <summary>
		/// The cacheDuration argument is ignored in this stub, unlike FFImageLoading, which uses it
		/// as the lifetime of the download's disk-cache entry.
		/// </summary>
		public TaskParameter LoadUrl (string url, TimeSpan? cacheDuration = null) => new TaskParameter (ImageSource.Url, url);
		public TaskParameter LoadFile (string filepath) => new TaskParameter (ImageSource.Filepath, filepath);
		public TaskParameter LoadCompiledResource (string resourceName) => new TaskParameter (ImageSource.CompiledResource, resourceName);
		public TaskParameter LoadFileFromApplicationBundle (string filepath) => new TaskParameter (ImageSource.ApplicationBundle, filepath);
		public void InvalidateMemoryCache () => Cache.Clear ();
		public void CancelWorkFor (ImageView view) { if (Bound.TryGetValue (view, out var w)) w.Cancel (); }

		/// <summary>The bytes of an image by source: URL (cached), file, asset or drawable.</summary>
		internal static async Task<byte[]> ReadAsync (ImageSource source, string path, bool cache, CancellationToken ct)
		{
			var ctx = Application.Context;
			switch (source) {
			case ImageSource.Url:
				if (cache && Cache.TryGetValue (path, out var b)) return b;
				b = await Http.GetByteArrayAsync (path, ct);
				if (cache) Cache [path] = b;
				return b;
			case ImageSource.ApplicationBundle:
				foreach (var name in new [] { path, path + ".png", path + ".jpg" })
					if (File.Exists (System.IO.Path.Combine (ctx.Assets.Root ?? "", name))) {
						using var s = ctx.Assets.Open (name);
						using var m = new MemoryStream ();
						s.CopyTo (m);
						return m.ToArray ();
					}
				goto case ImageSource.CompiledResource;
			case ImageSource.CompiledResource:
				var id = ctx.Resources.GetIdentifier (System.IO.Path.GetFileNameWithoutExtension (path), "drawable", ctx.PackageName);
				if (id == 0) throw new FileNotFoundException ("No image resource " + path);
				return File.ReadAllBytes (ctx.Resources.FileOf (id));
			default:
				return File.ReadAllBytes (path);
			}
		}
	}
}

namespace FFImageLoading.Cache
{
	public enum CacheType { Memory, Disk, All, None }
}

namespace FFImageLoading.Work
{
	public enum ImageSource { Filepath, Url, ApplicationBundle, CompiledResource, Stream, EmbeddedResource }

	public interface IScheduledWork
	{
		void Cancel ();
		bool IsCancelled { get; }
		bool IsCompleted { get; }
	}

	public interface ITransformation
	{
		string Key { get; }
		Bitmap Transform (Bitmap source);
	}

	/// <summary>What to load and how: built by ImageService, run by Into/IntoAsync.</summary>
	public class TaskParameter
	{
		internal TaskParameter (ImageSource source, string path) { Source = source; Path = path; }
		public ImageSource Source { get; }
		public string Path { get; }
		public (string path, ImageSource source)? LoadingPlaceholderPath { get; private set; }
		public (string path, ImageSource source)? ErrorPlaceholderPath { get; private set; }
		public int RetryCount { get; private set; }
		public int RetryDelayInMs { get; private set; }
		public int DownSampleWidth { get; private set; }
		public int DownSampleHeight { get; private set; }
		public CacheType? CacheType { get; private set; }
		public List<ITransformation> Transformations { get; } = new List<ITransformation> ();
		internal Action<IScheduledWork> OnFinish;
		internal Action OnSuccess;
		internal Action<Exception> OnError;

		public TaskParameter LoadingPlaceholder (string path, ImageSource source = ImageSource.Filepath) { LoadingPlaceholderPath = (path, source); return this; }
		public TaskParameter ErrorPlaceholder (string path, ImageSource source = ImageSource.Filepath) { ErrorPlaceholderPath = (path, source); return this; }
		public TaskParameter Retry (int count = 0, int delayMilliseconds = 0) { RetryCount = count; RetryDelayInMs = delayMilliseconds; return this; }
		public TaskParameter DownSample (int width = 0, int height = 0) { DownSampleWidth = width; DownSampleHeight = height; return this; }
		public TaskParameter WithCache (CacheType cacheType) { CacheType = cacheType; return this; }
		/// <summary>
		/// The fade settings are ignored here and the image is set at once, whereas FFImageLoading
		/// fades a newly loaded image in when the animation is enabled.
		/// </summary>
		public TaskParameter FadeAnimation (bool enabled, bool? enabledOnCachedImages = null, int? duration = null) => this;
		public TaskParameter Transform (ITransformation transformation) { Transformations.Add (transformation); return this; }
		public TaskParameter Transform (IEnumerable<ITransformation> transformations) { Transformations.AddRange (transformations); return this; }
		public TaskParameter Finish (Action<IScheduledWork> action) { OnFinish = action; return this; }
		public TaskParameter Success (Action action) { OnSuccess = action; return this; }
		public TaskParameter Error (Action<Exception> action) { OnError = action; return this; }

		public IScheduledWork Into (ImageView imageView) { var w = new ImageLoaderTask (this, imageView); w.Start (); return w; }
		/// <summary>Completes when the image is set; faults with the error (after the error placeholder).</summary>
		public Task IntoAsync (ImageView imageView) => ((ImageLoaderTask) Into (imageView)).Task;
	}

	sealed class ImageLoaderTask : IScheduledWork
	{
		readonly TaskParameter p;
		readonly ImageView view;
		readonly CancellationTokenSource cts = new CancellationTokenSource ();
		readonly TaskCompletionSource tcs = new TaskCompletionSource (TaskCreationOptions.RunContinuationsAsynchronously);
		public ImageLoaderTask (TaskParameter p, ImageView view) { this.p = p; this.view = view; }
		public Task Task => tcs.Task;
		public bool IsCancelled => cts.IsCancellationRequested;
		public bool IsCompleted { get; private set; }
		public void Cancel () { cts.Cancel (); tcs.TrySetCanceled (); }

		public void Start ()
		{
			if (view == null) { tcs.TrySetException (new ArgumentNullException ("imageView")); return; }
			if (ImageService.Bound.TryGetValue (view, out var old)) old.Cancel ();
			ImageService.Bound.AddOrUpdate (view, this);
			if (p.LoadingPlaceholderPath is var (lp, ls)) Set (Load (lp, ls));
			System.Threading.Tasks.Task.Run (async () => {
				Bitmap bitmap = null;
				Exception error = null;
				for (int i = 0; ; i++) {
					try {
						bitmap = Decode (await ImageService.ReadAsync (p.Source, p.Path, p.CacheType != Cache.CacheType.None, cts.Token));
						foreach (var t in p.Transformations) bitmap = t.Transform (bitmap);
						break;
					} catch (Exception e) when (!IsCancelled && i < p.RetryCount) {
						await System.Threading.Tasks.Task.Delay (p.RetryDelayInMs);
					} catch (Exception e) { error = e; break; }
				}
				ActivityThread.Post (() => Done (bitmap, error));
			});
		}

		Bitmap Decode (byte[] data)
		{
			var b = BitmapFactory.DecodeByteArray (data, 0, data.Length) ?? throw new InvalidDataException ("Not an image: " + p.Path);
			int w = p.DownSampleWidth, h = p.DownSampleHeight;
			if (w <= 0 && h <= 0 || (w <= 0 || b.Width <= w) && (h <= 0 || b.Height <= h)) return b;
			double f = Math.Min (w > 0 ? (double) w / b.Width : double.MaxValue, h > 0 ? (double) h / b.Height : double.MaxValue);
			return Bitmap.CreateScaledBitmap (b, Math.Max (1, (int) (b.Width * f)), Math.Max (1, (int) (b.Height * f)), true);
		}

		static Bitmap Load (string path, ImageSource source)
		{
			try {
				var data = ImageService.ReadAsync (source, path, true, default).GetAwaiter ().GetResult ();
				return BitmapFactory.DecodeByteArray (data, 0, data.Length);
			} catch { return null; }
		}

		void Set (Bitmap b) { if (b != null) view.SetImageBitmap (b); }

		void Done (Bitmap bitmap, Exception error)
		{
			if (IsCancelled) return;
			IsCompleted = true;
			if (error == null) {
				view.SetImageBitmap (bitmap);
				p.OnSuccess?.Invoke ();
			} else {
				if (p.ErrorPlaceholderPath is var (ep, es)) Set (Load (ep, es));
				p.OnError?.Invoke (error);
			}
			p.OnFinish?.Invoke (this);
			if (error == null) tcs.TrySetResult (); else tcs.TrySetException (error);
		}
	}
}

namespace FFImageLoading.Transformations
{
	using FFImageLoading.Work;
	using Path = Android.Graphics.Path;

	/// <summary>Base of the transformations: the source is drawn, clipped by a path, onto a new bitmap.</summary>
	public abstract class TransformationBase : ITransformation
	{
		public virtual string Key => GetType ().Name;
		public abstract Bitmap Transform (Bitmap source);

		protected static Bitmap Clip (Bitmap source, int x, int y, int w, int h, Func<RectF, Path> shape)
		{
			var result = Bitmap.CreateBitmap (w, h, Bitmap.Config.Argb8888);
			var canvas = new Canvas (result);
			canvas.ClipPath (shape (new RectF (0, 0, w, h)));
			canvas.DrawBitmap (source, -x, -y, null);
			return result;
		}
	}

	/// <summary>The centred square of the image, cut to a circle.</summary>
	public class CircleTransformation : TransformationBase
	{
		public CircleTransformation () { }
		/// <summary>
		/// Border size and colour are ignored in this stub, so the circle gets no border, whereas
		/// FFImageLoading draws a ring of that width and colour around it.
		/// </summary>
		public CircleTransformation (double borderSize, string borderHexColor) { }
		public override Bitmap Transform (Bitmap source)
		{
			int side = Math.Min (source.Width, source.Height);
			return Clip (source, (source.Width - side) / 2, (source.Height - side) / 2, side, side, r => {
				var path = new Path ();
				path.AddCircle (r.CenterX (), r.CenterY (), side / 2f, Path.Direction.Cw);
				return path;
			});
		}
	}

	/// <summary>The image with rounded corners of the given radius (pixels).</summary>
	public class RoundedTransformation : TransformationBase
	{
		readonly double radius;
		public RoundedTransformation (double radius) { this.radius = radius; }
		/// <summary>
		/// The crop ratios are ignored here, so the image keeps its own proportions, whereas
		/// FFImageLoading first crops it to the given width-to-height ratio.
		/// </summary>
		public RoundedTransformation (double radius, double cropWidthRatio, double cropHeightRatio) : this (radius) { }
		public override string Key => "RoundedTransformation," + radius;
		public override Bitmap Transform (Bitmap source) => Clip (source, 0, 0, source.Width, source.Height, r => {
			var path = new Path ();
			path.AddRoundRect (r, (float) radius, (float) radius, Path.Direction.Cw);
			return path;
		});
	}
}

namespace FFImageLoading.Views
{
	using Android.Content;
	using Android.Util;

	/// <summary>The library's image view (an ImageView the service loads into).</summary>
	public class ImageViewAsync : ImageView
	{
		public ImageViewAsync (Context context) : base (context) { }
		public ImageViewAsync (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ImageViewAsync (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) { }
	}
}

namespace FFImageLoading.Extensions
{
	/// <summary>dp ↔ pixels by the device's density.</summary>
	public static class UnitsExtensions
	{
		static float Density => Application.Context.Resources.DisplayMetrics.Density;
		public static int DpToPixels (this int dp) => (int) Math.Round (dp * Density);
		public static int DpToPixels (this double dp) => (int) Math.Round (dp * Density);
		public static int PixelsToDp (this int px) => (int) Math.Round (px / Density);
		public static int PixelsToDp (this double px) => (int) Math.Round (px / Density);
	}
}
