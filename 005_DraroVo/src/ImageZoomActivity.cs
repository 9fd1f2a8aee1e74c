/*
 * A chat picture on the whole screen: the image of the imageURL extra.
 */
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace DraroVo
{
    [Activity(Label = "تصویر", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ImageZoomActivity : AppCompatActivity
    {
        /// <summary>
        /// Helper used for the network fetch of the bitmap and for the failure toast.
        /// </summary>
        GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.image_zoom);
            var image = FindViewById<ImageView>(Resource.Id.imgZoom);
            var progress = FindViewById<ProgressBar>(Resource.Id.waiting);
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => Finish();
            string url = Intent.GetStringExtra("imageURL");
            // The download runs on a thread-pool thread so network I/O stays off the UI thread,
            // and RunOnUiThread brings the result back because views may only be changed there.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // A missing or empty imageURL extra skips the download and ends in the same toast
                // branch as a fetch that returns null.
                var bitmap = string.IsNullOrEmpty(url) ? null : GM.GetImageBitmapFromUrl(url);
                RunOnUiThread(() =>
                {
                    // The spinner is hidden in both outcomes, success or toast.
                    progress.Visibility = ViewStates.Gone;
                    if (bitmap != null)
                        image.SetImageBitmap(bitmap);
                    else
                        GM.CustomToast(this, "تصویر دریافت نشد!");
                });
            });
        }
    }
}
