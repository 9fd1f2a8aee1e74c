// The namespace ImageDownloaderLib that GalleryChildrenAdapter and DietFragment import (docs/missing.md §5):
// a small downloader of pictures into a folder, keeping what it fetched.
using System.IO;
using System.Net.Http;

namespace ImageDownloaderLib
{
    public static class ImageDownloader
    {
        static readonly HttpClient http = new HttpClient();

        /// <summary>The local copy of url in folder (fetched once); null when it cannot be fetched.</summary>
        public static string Fetch(string url, string folder, string fileName)
        {
            string path = Path.Combine(folder, fileName);
            if (File.Exists(path))
                return path;
            try
            {
                byte[] bytes = http.GetByteArrayAsync(url).Result;
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(path, bytes);
                return path;
            }
            catch
            {
                return null;
            }
        }
    }
}
