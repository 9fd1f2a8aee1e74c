/*
 * Shows the entry screen that leads to login or account activation, and refreshes the server
 * connection settings in the background. OnCreate starts the refresh on a thread-pool task and
 * then inflates the layout and wires the two buttons. The refresh runs alongside the layout setup
 * and does not touch it. Its toast is posted back to the UI thread and only appears when the
 * refresh reports success.
 */
using System;
using Android.App;
using Android.OS;
using ImageViews.KenBurns;
using Android.Content;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Widget;

namespace DraroVo
{
    [
        Activity(
            MainLauncher=false, 
            Label = "ثبت نام | ورود", 
            Icon = "@drawable/ZenvariaLogoTiny",
            Theme = "@style/MyTheme",
            ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait
        )
    ]
    public class EnteranceActivity : AppCompatActivity
    {
        /// <summary>
        /// Used only to show the toast once the settings refresh succeeds.
        /// </summary>
        GeneralMethods GM = new GeneralMethods() ;
        ViewSwitcher viewSwitcher;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // The refresh runs off the UI thread so network access does not hold up OnCreate. The
            // toast has to be marshalled back with RunOnUiThread because views may only be touched
            // on the UI thread.
            Task.Run(() =>
            {
                bool load = GeneralMethods.UpdateConfigFromServer();

                // A false result from the refresh shows nothing, so a failed update is silent.
                if (load)
                    RunOnUiThread(() =>
                    {
                        GM.CustomToast(this, "تنظیمات ارتباط با سرور اوما به‌روز شد.");
                    });
            });

            SetContentView(Resource.Layout.layoutEnterance);

            viewSwitcher        = FindViewById<ViewSwitcher>(Resource.Id.viewSwitcher);

            Button btLogin      = FindViewById<Button>(Resource.Id.btLogin);
            Button btActivate  = FindViewById<Button>(Resource.Id.btActive);
            btActivate.Click   += BtActivate_Click;
            btLogin.Click      += BtLogin_Click;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
        }

        private void BtLogin_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(LoginActivity));
            // The fade pair replaces the default transition. This activity is not finished, so
            // Back from the login screen returns here.
            OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
        }

        private void BtActivate_Click(object sender, EventArgs e)
        {
            StartActivity(typeof(ActiveActivity));
            // Same fade transition as the login button. The activation screen also stacks on top
            // of this one.
            OverridePendingTransition(Resource.Animation.fadein, Resource.Animation.fadeout);
        }
    }
}
