/*
 * Requests storage permissions on creation and then downloads a fixed MP3 URL into the app's files
 * directory. It checks that the file exists and is non-empty, then plays it. StartPlayerAsync runs
 * these steps in order: download, verify, reset or recreate the shared MediaPlayer, set the data
 * source, prepare, seek and start. It returns the track duration, or 0 if any step fails.
 * OnDestroy releases the player and clears the field. The other download helpers differ in how
 * they report failure: DownloadAdvance throws, while the others log and return false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Android.Widget;
using System.Net;
using System.Net.Http;
using Java.Net;
using System.Security.Cryptography.X509Certificates;
using Java.Interop;

namespace DraroVo
{
    [Activity(Label = "hehey")]
    public class Activity3 : AppCompatActivity
    {
        /// <summary>
        /// The player is created in OnCreate, reused by every StartPlayerAsync call, and released
        /// and set to null in OnDestroy.
        /// </summary>
        private MediaPlayer _player;
        /// <summary>
        /// Request code passed with the permission request and matched in
        /// OnRequestPermissionsResult.
        /// </summary>
        const int RequestStorageId = 0;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            _player = new MediaPlayer();
            // The request only starts the system dialog. OnCreate continues at once and does not
            // wait for OnRequestPermissionsResult.
            RequestPermissions();
            var s = "https://media.example/voices/2024/07/638559479807028690.mp3";
            // The task is not awaited, so OnCreate returns while the download runs, and the
            // returned duration is discarded.
            StartPlayerAsync(s, 0);
            
        }
        
        
        
        
        /// <summary>
        /// Throws HttpRequestException on a non-success status and returns true otherwise. The body
        /// is copied with the synchronous CopyTo.
        /// </summary>
        private async Task<bool> DownloadAdvance(string urll, string filePath)
        {
            var httpClient = new HttpClient();
            var url = new System.Uri(urll);
            using (var response = await httpClient.GetAsync(url))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new System.Net.Http.HttpRequestException($"URL {url} not loaded. {response.StatusCode}");
                }

                var responseStream = await response.Content.ReadAsStreamAsync();
                using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    responseStream.CopyTo(fileStream);
                    return true;
                }
            }
        }

        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
        }
        
        

        /// <summary>
        /// Returns false on a non-success status or on any exception, so callers get a bool instead
        /// of an exception. Returns true after the whole body has been written.
        /// </summary>
        public async Task<bool> DownloadFileAsync(string url, string localFilePath)
        {
            try
            {
                using (HttpClient httpClient = new HttpClient())
                {
                    using (HttpResponseMessage response = await httpClient.GetAsync(url))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            Android.Util.Log.Error("error1", $"Error downloading file. Status code: {response.StatusCode}");
                            return false;
                        }

                        using (var stream = await response.Content.ReadAsStreamAsync())
                        using (var fileStream = new System.IO.FileStream(localFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                        {
                            byte[] buffer = new byte[1024 * 1024]; 
                            int bytesRead;
                            long totalBytes = 0;

                            // The loop ends when ReadAsync returns 0. totalBytes adds up each
                            // partial read for the completion log.
                            while ((bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await fileStream.WriteAsync(buffer, 0, bytesRead);
                                totalBytes += bytesRead;
                            }

                            Android.Util.Log.Info("info1", $"Download completed. Total bytes written: {totalBytes}");
                            return true;
                        }
                        
                    }
                    
                }
            }
            catch (Exception exception)
            {
                Android.Util.Log.Error("error2", "Error downloading file: " + exception.Message);
                return false;

            }
        }
        
                
                
        

        
        

        private void RequestPermissions()
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.M) // Check for Android 6.0 (Marshmallow) or above
            {
                // If either permission is missing, both are requested together.
                if (CheckSelfPermission(Android.Manifest.Permission.ReadExternalStorage) != Permission.Granted ||
                    CheckSelfPermission(Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                {
                    RequestPermissions(new string[]
                    {
                        Android.Manifest.Permission.ReadExternalStorage,
                        Android.Manifest.Permission.WriteExternalStorage
                    }, RequestStorageId);
                }
            }
        }
        

        
                
        public async Task<int> StartPlayerAsync(string url, int progress)
        {
            var filePath = Path.Combine(FilesDir.AbsolutePath, System.DateTime.Now.Ticks.ToString() + ".mp3"); // Ensure unique file name

            bool downloadSuccess = await DownloadFileAsync(url, filePath);
            // Activity state is checked after the await because the activity may have been
            // destroyed during the download. Returning 0 stops the else branch below from creating
            // a new player after OnDestroy.
            if (!downloadSuccess || IsDestroyed)
            {
                return 0;
            }

            if (!VerifyFileContent(filePath))
            {
                return 0;
            }

            try
            {
                // Stop is called only while playing. Reset returns the player to its idle state so
                // SetDataSource can be called again.
                if (_player is not null)
                {
                    if (_player.IsPlaying)
                    {
                        _player.Stop();
                    }
                    _player.Reset();
                }
                else
                {
                    _player = new MediaPlayer();
                }

                // The using block closes the descriptor as soon as SetDataSource returns.
                using (var parcelFileDescriptor = ParcelFileDescriptor.Open(new Java.IO.File(filePath), ParcelFileMode.ReadOnly))
                {
                    _player.SetDataSource(parcelFileDescriptor.FileDescriptor);
                }

                // Prepare blocks until the player is ready, and it must finish before SeekTo and
                // Start.
                _player.Prepare();
                // progress is a position in milliseconds. The call from OnCreate passes 0, so
                // playback starts at the beginning.
                _player.SeekTo(progress);
                _player.Start();
                // Duration is in milliseconds, so a 3-minute track returns 180000.
                return _player.Duration;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("MediaPlayer", "Error starting player: " + ex.Message);
                return 0;
            }
        }
        /// <summary>
        /// EnsureSuccessStatusCode throws on a non-success status. The catch turns that, and any
        /// I/O error, into false. FileShare.None blocks other opens while the file is being
        /// written.
        /// </summary>
        private async Task<bool> DownloadFileAsync2(string url, string filePath)
        {
            try
            {
                using (var client = new System.Net.Http.HttpClient())
                {
                    var response = await client.GetAsync(url);
                    response.EnsureSuccessStatusCode();

                    using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None))
                    {
                        await response.Content.CopyToAsync(fileStream);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("MediaPlayer", "Error downloading file: " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// WebClient.DownloadFile blocks the calling thread until the whole file has been written
        /// or an exception is caught.
        /// </summary>
        private bool DownloadFile(string url, string filePath)
        {
            try
            {
                using (var webclient = new System.Net.WebClient())
                {
                    webclient.DownloadFile(url, filePath);
                }

                return true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("MediaPlayer", "Error downloading file: " + ex.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Checks that the file exists, is non-empty and can be opened and read. The bytes are not
        /// inspected. ReadBytes(4) returns fewer bytes without throwing for a shorter file, so a
        /// 1-byte file passes.
        /// </summary>
        private bool VerifyFileContent(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    Android.Util.Log.Error("MediaPlayer", "File does not exist.");
                    return false;
                }

                var fileInfo = new FileInfo(filePath);
                if (fileInfo.Length == 0)
                {
                    Android.Util.Log.Error("MediaPlayer", "File is empty.");
                    return false;
                }

                using (var reader = new BinaryReader(System.IO.File.Open(filePath, System.IO.FileMode.Open)))
                {
                    reader.ReadBytes(4);
                }

                return true;
            }
            catch (Exception ex)
            {
                Android.Util.Log.Error("MediaPlayer", "Error verifying file content: " + ex.Message);
                return false;
            }
        }
        

        /// <summary>
        /// Releases the player's native resources and sets the field to null after the base
        /// teardown.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (_player is not null)
            {
                _player.Stop();
                _player.Release();
                _player = null;
            }
        }
        
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            if (requestCode == RequestStorageId)
            {
                // Only the first result is checked, which is the read permission because it is
                // first in the requested array. A denial is logged and nothing else changes.
                if (grantResults.Length > 0 && grantResults[0] != Permission.Granted)
                {
                    Android.Util.Log.Error("MediaPlayer", "Permission denied.");
                }
            }
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        
    }
}
