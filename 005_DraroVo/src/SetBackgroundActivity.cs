/*
 * The chat background: shows the picture of the ImagePath extra (the
 * current background from QuestionsActivity, or a wallpaper WallpaperListAdapter saved) and sets it as
 * FilesDir/oomabackground.jpg, which the chat draws behind the answers. From the current background
 * it leads to another wallpaper or removes it.
 */
using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace DraroVo
{
    [Activity(Label = "پس زمینه گفتگو", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SetBackgroundActivity : AppCompatActivity
    {
        GeneralMethods GM = new GeneralMethods();
        string imagePath, backgroundPath;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.set_background);
            backgroundPath = Path.Combine(FilesDir.AbsolutePath, "oomabackground.jpg");
            imagePath = Intent.GetStringExtra("ImagePath");
            bool current = imagePath == backgroundPath;
            if (File.Exists(imagePath))
                FindViewById<ImageView>(Resource.Id.mainImageView).SetImageBitmap(Android.Graphics.BitmapFactory.DecodeFile(imagePath));
            var btConfirm = FindViewById<Button>(Resource.Id.btConfirm);
            btConfirm.Visibility = current || !File.Exists(imagePath) ? ViewStates.Gone : ViewStates.Visible;
            btConfirm.Click += BtConfirm_Click;
            var btRemove = FindViewById<Button>(Resource.Id.btRemove);
            btRemove.Visibility = File.Exists(backgroundPath) ? ViewStates.Visible : ViewStates.Gone;
            btRemove.Click += BtRemove_Click;
            FindViewById<Button>(Resource.Id.btList).Click += (s, e) => StartActivity(typeof(WallpapersActivity));
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => Finish();
        }

        private void BtConfirm_Click(object sender, EventArgs e)
        {
            File.Copy(imagePath, backgroundPath, true);
            GM.CustomToast(this, "پس زمینه گفتگوها تنظیم شد");
            Done();
        }

        private void BtRemove_Click(object sender, EventArgs e)
        {
            File.Delete(backgroundPath);
            GM.CustomToast(this, "پس زمینه گفتگوها حذف شد");
            Done();
        }

        /// <summary>Back to the questions, closing the wallpaper list on the way.</summary>
        void Done()
        {
            SetResult(Result.Ok);
            var intent = new Intent(this, typeof(QuestionsActivity));
            intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
            StartActivity(intent);
            Finish();
        }
    }
}
