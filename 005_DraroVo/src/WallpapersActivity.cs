/*
 * The wallpapers offered for the chat background: APIMethodes.GetWallpapers
 * in rows of three (WallpaperListAdapter); a tap saves the picture and opens SetBackgroundActivity.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    /// <summary>
    /// Tapping a picture saves it and opens SetBackgroundActivity, but that happens in
    /// WallpaperListAdapter, which gets this activity and the rows built below.
    /// </summary>
    [Activity(Label = "پس زمینه گفتگو", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class WallpapersActivity : AppCompatActivity
    {
        GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.wallpapers);
            // A dpWidth under 10 is taken as not yet set, so it is filled with the screen width in
            // pixels.
            if (MainActivity.dpWidth < 10)
                MainActivity.dpWidth = Resources.DisplayMetrics.WidthPixels;
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => Finish();
            var list = FindViewById<ListView>(Resource.Id.listview1);
            var progress = FindViewById<ProgressBar>(Resource.Id.waiting);
            // The wallpaper list is fetched on a pool thread. The result is applied inside
            // RunOnUiThread because the views may only be changed on the UI thread.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var wallpapers = APIMethodes.shared.GetWallpapers();
                RunOnUiThread(() =>
                {
                    progress.Visibility = Android.Views.ViewStates.Gone;
                    // The spinner is hidden in every case. On a null or empty reply the user gets
                    // a toast, and the list is left with no adapter.
                    if (wallpapers == null || wallpapers.Count == 0)
                    {
                        GM.CustomToast(this, "تصاویر پس زمینه دریافت نشد، اتصال اینترنت را بررسی کنید.");
                        return;
                    }
                    // The rows are groups of three: 7 wallpapers give rows of 3, 3 and 1, since
                    // Skip(6).Take(3) returns only what is left, so the last row may be shorter.
                    var rows = new List<Wallpaper[]>();
                    for (int i = 0; i < wallpapers.Count; i += 3)
                        rows.Add(wallpapers.Skip(i).Take(3).ToArray());
                    list.Adapter = new WallpaperListAdapter(this, rows);
                });
            });
        }
    }
}
