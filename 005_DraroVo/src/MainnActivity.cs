/*
 * Sets the Main layout and then decodes 1000 numbered PNG files from a relative path. Each bitmap
 * is disposed at the end of its loop pass without being shown.
 */
using System.Net.Http;
using System.Runtime;
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;

namespace DraroVo
{
    [Activity(Label = "App1", MainLauncher = false, Icon = "@drawable/icon")]
    public class MainnActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.Main);

            for (int i = 0; i < 1000; i++)
            {
                // With i = 7 the decoded path is "path/to/bitmaps/7.png". If decoding returns
                // null, the using statement skips disposal.
                var bitmap = Android.Graphics.BitmapFactory.DecodeFile($"path/to/bitmaps/{i}.png");
                using (bitmap)
                {
                }
            }
        }
    }
}
