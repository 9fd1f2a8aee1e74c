using System.Collections.Generic;
using Android.Graphics;

namespace ImageDownloaderLib
{
    /// <summary>Downloads pictures (blocking; call off the UI thread) and keeps the last ones in memory by URL.</summary>
    public static class ImageDownloader
    {
        const int Capacity = 20;
        static readonly Dictionary<string, Bitmap> cache = new Dictionary<string, Bitmap>();
        static readonly Queue<string> order = new Queue<string>();

        /// <summary>The picture at url, or null when it cannot be fetched or decoded.</summary>
        public static Bitmap Download(string url)
        {
            lock (cache)
                if (cache.TryGetValue(url, out var known))
                    return known;
            var bitmap = new DraroVo.GeneralMethods().GetImageBitmapFromUrl(url);
            if (bitmap != null)
                lock (cache)
                {
                    if (!cache.ContainsKey(url))
                        order.Enqueue(url);
                    cache[url] = bitmap;
                    while (order.Count > Capacity)
                        cache.Remove(order.Dequeue());
                }
            return bitmap;
        }
    }
}
