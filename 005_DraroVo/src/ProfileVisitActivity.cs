/*
 * Shows another user's public profile, with all network work done before any view is touched.
 * OnCreate reads the user id from the intent and then works on a worker thread: it fetches the
 * profile, and it downloads the avatar when the avatar path is long enough. Back on the UI thread
 * it hides the progress bar, then either shows a failure toast or hands the profile and bitmap to
 * Show. Show only writes views and never calls the server.
 */
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using ImageDownloaderLib;
using ImageViews.Rounded;
using DraroVo.classes;
using DraroVo.classes.Responses;
using DraroVo.Models;

namespace DraroVo
{
    /// <summary>The public profile of another user (extra UserId): picture, name, username, "about me" and joining date.</summary>
    [Activity(Label = "نمایه کاربر", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ProfileVisitActivity : AppCompatActivity
    {
        readonly GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.profile_visit);
            FindViewById<LinearLayout>(Resource.Id.llProfileVisitBack).Click += (sender, e) => Finish();
            // A missing UserId extra gives 0, and the request is still made with that id.
            int userId = Intent.GetIntExtra("UserId", 0);
            var progress = FindViewById<ProgressBar>(Resource.Id.prgProfileVisit);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // A null result here is the only failure case the UI thread checks; it then shows
                // the toast instead of the profile.
                ProfileVisit profile = ProfileVisitResponse.From(APIMethodes.shared.GetProfileVisit(userId));
                Android.Graphics.Bitmap avatar = null;
                // A null Avatar makes the comparison false, so no download is tried. Substring(9)
                // drops the first nine characters and sends the rest as the CDN path; for example,
                // a 12-character avatar sends its last 3 characters.
                if (profile != null && profile.Avatar?.Length > 9)
                    avatar = ImageDownloader.Download(GeneralMethods.ZenvariaCDN + "/img/?w=300&h=300&path=" + profile.Avatar.Substring(9));
                RunOnUiThread(() =>
                {
                    // The progress bar is hidden in both outcomes, before the null check.
                    progress.Visibility = ViewStates.Gone;
                    if (profile == null)
                    {
                        GM.CustomToast(this, "اطلاعات این کاربر دریافت نشد.");
                        return;
                    }
                    Show(profile, avatar);
                });
            });
        }

        void Show(ProfileVisit profile, Android.Graphics.Bitmap avatar)
        {
            var image = FindViewById<RoundedImageView>(Resource.Id.imgProfileVisitAvatar);
            // The bitmap is null when there was no usable avatar or the download returned nothing;
            // either way ProfileIcon4 is shown.
            if (avatar != null)
                image.SetImageBitmap(avatar);
            else
                image.SetImageResource(Resource.Drawable.ProfileIcon4);
            // The space is added only with a prefix, so a name without one does not start with a
            // space.
            string prefix = string.IsNullOrEmpty(profile.Prefix) ? "" : profile.Prefix + " ";
            FindViewById<TextView>(Resource.Id.tvProfileVisitName).Text = prefix + profile.Firstname + " " + profile.Lastname;
            FindViewById<TextView>(Resource.Id.tvProfileVisitUsername).Text = profile.Username;
            FindViewById<TextView>(Resource.Id.tvProfileVisitAbout).Text = string.IsNullOrEmpty(profile.About_me) ? "نمایه متنی ندارد." : profile.About_me;
            // A registration year of 2000 or earlier, including the default DateTime year 1,
            // leaves the date line blank.
            FindViewById<TextView>(Resource.Id.tvProfileVisitDate).Text = profile.RegisterDate.Year > 2000 ? "عضو اوما از " + GM.MiladiToShamsiMonthName(profile.RegisterDate) : "";
        }
    }
}
