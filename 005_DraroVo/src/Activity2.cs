/*
 * Downloads a file from a URL to a local path over HTTP and logs the outcome to the Android log.
 * The activity's OnCreate only runs the base setup. DownloadFileAsync streams the response body
 * into the file in chunks. If the status is not a success, it logs the status and returns
 * normally. If a network or file error occurs, it logs the error and rethrows it.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Android.Widget;
using Java.Security;

namespace DraroVo
{
    [Activity(Label = "Activity2")]
    public class Activity2 : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        

        public async System.Threading.Tasks.Task DownloadFileAsync(string url, string localFilePath)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    using (HttpResponseMessage response = await httpClient.GetAsync(url))
                    {
                        // A non-success status ends the task without an exception, so a caller can
                        // only tell this case from success by the "error1" log entry.
                        if (!response.IsSuccessStatusCode)
                        {
                            Android.Util.Log.Error("error1",
                                $"Error downloading file. Status code: {response.StatusCode}");
                            return;
                        }

                        // FileMode.Create truncates an existing file at localFilePath, or creates
                        // the file if it is missing.
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        using (var fileStream =
                               new System.IO.FileStream(localFilePath, System.IO.FileMode.Create,
                                   System.IO.FileAccess.Write))
                        {
                            byte[] buffer = new byte[1024 * 1024];
                            int bytesRead;
                            long totalBytes = 0;

                            // ReadAsync returns 0 only at the end of the stream. Each pass writes
                            // just bytesRead bytes, because a read can fill less than the 1 MiB
                            // buffer.
                            while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await fileStream.WriteAsync(buffer, 0, bytesRead);
                                totalBytes += bytesRead;
                            }

                            Android.Util.Log.Info("info1", $"Download completed. Total bytes written: {totalBytes}");
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Android.Util.Log.Error("error2", "Error downloading file: " + exception.Message);
                // The bare throw keeps the original stack trace after logging, so callers still
                // see the failure.
                throw;
            }
        }
    }
}
