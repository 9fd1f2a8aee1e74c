/*
 * Hosts the profile form for a user who is registered but has no status yet. The shared
 * MainActivity.PInfo is loaded if needed, and a missing serial number sends the user to
 * EnteranceActivity instead. InfoFragment raises OnSaveInfo after a save; once a status exists,
 * the hub is restarted on top of the cleared stack. OnResume ends the form's initial-loading
 * phase, and an OK result from the children screen reloads the active child into the form.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    /// <summary>
    /// First-run profile: InfoFragment (tag "InfoActivation", so it neither redirects here nor asks the server) until
    /// the user saves a status; then the hub opens.
    /// </summary>
    [Activity(Label = "اطلاعات شخصی", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class InfoActivity : AppCompatActivity
    {
        InfoFragment info;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // PInfo is a static shared with the hub, so an already loaded row is reused; otherwise
            // the first PersonalInfo row is read.
            if (MainActivity.PInfo == null)
                MainActivity.PInfo = new Database().GetTableData<PersonalInfo>(Database.dbName).FirstOrDefault();
            // The null-conditional covers both cases: no row at all, and a row without a
            // SerialNumber.
            if (string.IsNullOrEmpty(MainActivity.PInfo?.SerialNumber))
            {
                StartActivity(typeof(EnteranceActivity));
                Finish();
                // Returning here leaves info null, so OnResume and OnActivityResult do nothing for
                // this finishing screen.
                return;
            }
            SetContentView(Resource.Layout.activity_info);
            info = new InfoFragment();
            info.OnSaveInfo += (sender, preStatus) =>
            {
                // A save that still leaves Status null keeps the user on this form.
                if (MainActivity.PInfo.Status == null)
                    return;
                var intent = new Intent(this, typeof(MainActivity));
                // ClearTop removes any activities above an existing MainActivity in the task, so
                // the hub opens without this form behind it.
                intent.AddFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
                Finish();
            };
            SupportFragmentManager.BeginTransaction().Add(Resource.Id.frmInfoActivation, info, "InfoActivation").Commit();
        }

        protected override void OnResume()
        {
            // info is null only when OnCreate redirected, so no delayed reset is posted then.
            base.OnResume();
            // After the form's first layout its spinner selections are the user's.
            if (info != null)
                new Handler(Looper.MainLooper).PostDelayed(() => info.initialloading = false, 500);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only an OK result from the children screen matters here; every other request or
            // result is ignored.
            if (resultCode != Result.Ok || requestCode != (int)Enums.ActivityResults.ChildrenActivity)
                return;
            // The active child is reloaded into the shared static before the form redraws its
            // child section from it.
            MainActivity.ActiveChild = new Database().GetActiveChild();
            info?.RefreshChild();
        }
    }
}
