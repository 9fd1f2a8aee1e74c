/*
 * Shows the contact screen: it fills the version label, wires the back control, update button,
 * social buttons and website link to click handlers, and opens each target through a view or send
 * intent. The update check runs the server call on a thread-pool thread. It then returns to the UI
 * thread to show one alert, whose text and buttons depend on whether the call threw, returned
 * nothing, or returned a build number above the app's own. The GM instance serves the handlers and
 * lambdas for message prefixes, build codes and toasts. OnStart separately refreshes server
 * settings in the background each time the screen becomes visible.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Newtonsoft.Json.Linq;
using DraroVo.classes;
using DraroVo.classes.Responses;
using DraroVo.classes.Enums;
using Android.Graphics;
using Android.Net;
using DraroVo.classes.Requests;

namespace DraroVo
{
    /// <summary>
    /// The Activity attribute registers the screen in the generated manifest and fixes it to
    /// portrait orientation.
    /// </summary>
    [Activity(Label = "تماس با ما", Icon = "@drawable/ZenvariaLogo", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ContactUsActivity : AppCompatActivity
    {
        /// <summary>
        /// Shared helper used by the click handlers and by the lambdas queued in BtUpdate_Click and
        /// OnStart, which run after OnCreate has returned.
        /// </summary>
        GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The layout must be set before every FindViewById below, otherwise the lookups find
            // no views.
            SetContentView(Resource.Layout.contact_us);
            GeneralMethods generalMethods = new GeneralMethods();

            // The build version name is converted to Persian digits before it is shown.
            FindViewById<TextView>(Resource.Id.tvVersion).Text = "نسخه " + FormatHelper.toPersianNumber(generalMethods.GetBuildVersonName());

            FindViewById<LinearLayout>(Resource.Id.Layout_gmback).Click += BtBack_Click;
            Button btUpdate = FindViewById<Button>(Resource.Id.btUpdate);
            ImageButton imgbtEmail = FindViewById<ImageButton>(Resource.Id.imgbtEmail);
            ImageButton imgbtFB = FindViewById<ImageButton>(Resource.Id.imgbtFB);
            ImageButton imgbtTelegram = FindViewById<ImageButton>(Resource.Id.imgbtTelegram);
            ImageButton imgbtInstagram = FindViewById<ImageButton>(Resource.Id.imgbtInstagram);
            TextView tvZenvariaWebsite = FindViewById<TextView>(Resource.Id.tvZenvariaWebsite);
            btUpdate.Click += BtUpdate_Click;
            imgbtEmail.Click += ImgbtEmail_Click;
            imgbtFB.Click += ImgbtFB_Click;
            imgbtTelegram.Click += ImgbtTelegram_Click;
            imgbtInstagram.Click += ImgbtInstagram_Click;
            tvZenvariaWebsite.Click += TvZenvariaWebsite_Click;
        }
        private void BtUpdate_Click(object sender, EventArgs e)
        {
            // The builder is created here on the UI thread but configured and shown later inside
            // RunOnUiThread. SetCancelable(false) means the dialog closes only through one of its
            // buttons.
            AndroidX.AppCompat.App.AlertDialog.Builder alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.DialogCustomTheme);
            alert.SetCancelable(false);
            // UpdateExist is a server call, so it runs on a pool thread to keep the UI thread
            // free. Its outcome is handed to the UI lambda through the two captured locals.
            System.Threading.ThreadPool.QueueUserWorkItem(state =>
            {
                object versionObj = null;
                string errorKind = null;
                try
                {
                    // A null result counts as a server-side failure, while any exception counts as
                    // a network failure, so the two cases get different messages.
                    versionObj = APIMethodes.shared.UpdateExist(true);
                    if (versionObj == null)
                    {
                        errorKind = "server";
                    }
                }
                catch
                {
                    errorKind = "network";
                }
                // Dialogs can only be shown on the UI thread, so all alert work is marshalled back
                // here.
                RunOnUiThread(() =>
                {
                    try
                    {
                        // errorKind is null only when a non-null version object came back. The
                        // branches below therefore see exactly one of three outcomes: network
                        // error, server error, or data to compare.
                        if (errorKind == "network")
                        {
                            alert.SetMessage(GM.KindlyNameStartPersian + " مشکلی در ارتباط با سرور اوما وجود دارد، ارتباط با اینترنت خود را چک نمایید.");
                            alert.SetIcon(Resource.Drawable.Warning);
                            alert.SetTitle("به روز رسانی اوما");
                            alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                            { });
                        }
                        else if (versionObj == null)
                        {
                            alert.SetMessage(GM.KindlyNameStartPersian + " مشکلی در چک کردن به روز رسانی ایجاد شده است، با پشتیبانی در ارتباط باشید.");
                            alert.SetIcon(Resource.Drawable.Warning);
                            alert.SetTitle("به روز رسانی اوما");
                            alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                            { });
                        }
                        else
                        {
                            // The response is read through dynamic member access. A member read
                            // that fails at run time throws and ends in the catch at the bottom,
                            // which shows a toast instead of the dialog.
                            dynamic version = versionObj;
                            int serverBuildVersion = 0;
                            // Description carries the server build number. A non-numeric or zero
                            // value leaves serverBuildVersion at 0, which falls to the generic
                            // error message further down.
                            int.TryParse((string)version.Description, out serverBuildVersion);
                            if (serverBuildVersion != 0)
                            {
                                string appBuildCode = GM.GetBuildVersonCode().ToString();
                                // A local build code with a leading 4 is rewritten to start with 2
                                // before the comparison. For example, 41023 becomes 21023; a
                                // server value of 21024 then counts as newer, while 21023 does
                                // not.
                                if (appBuildCode.StartsWith("4"))
                                {
                                    appBuildCode = "2" + appBuildCode.Substring(1);
                                }
                                int appBuildCodeInt = 0;
                                // If the rewritten code does not parse, appBuildCodeInt stays 0
                                // and any positive server build counts as newer.
                                int.TryParse(appBuildCode, out appBuildCodeInt);
                                if (serverBuildVersion > appBuildCodeInt)
                                {
                                    alert.SetMessage(GM.KindlyNameStartPersian + "، هم اکنون نسخه " + FormatHelper.toPersianNumber((string)version.VersionName) + " اپلیکیشن اوما آماده به روزرسانی می باشد\n\nدانلود از :");
                                    alert.SetIcon(Resource.Drawable.Warning);
                                    alert.SetTitle("به روز رسانی اوما");
                                    // The neutral button only dismisses; the download choices are
                                    // added below.
                                    alert.SetNeutralButton("زمانی دیگر", (IntentSender, EventArgs) =>
                                    { });
                                    // The buttons depend on which of the two paths the server
                                    // filled in. Both paths give a site button and a Google Play
                                    // button. Only the Google Play path gives one button that
                                    // opens that path. Every other combination gives the site
                                    // button alone.
                                    string zenvariaPath = (string)version.ZenvariaPath;
                                    string gpPath = (string)version.GooglePlayPath;
                                    if (!string.IsNullOrEmpty(zenvariaPath) && !string.IsNullOrEmpty(gpPath))
                                    {
                                        alert.SetPositiveButton("سایت اوما", (IntentSender, EventArgs) =>
                                        {
                                            Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(zenvariaPath));
                                            StartActivity(i);
                                        });
                                        alert.SetNegativeButton("گوگل پلی", (IntentSender, EventArgs) =>
                                        {
                                            // The store link for this button is built from this
                                            // fixed package name.
                                            const string packageName = "org.example.mobileapp";
                                            try
                                            {
                                                // The market: scheme opens the Play Store app. If no
                                                // installed app handles it, StartActivity throws
                                                // ActivityNotFoundException and the catch opens the
                                                // same listing as a web page. The NewTask flag
                                                // starts the store in its own task.
                                                var uri = Android.Net.Uri.Parse("market://details?id=" + packageName);
                                                var intent = new Intent(Intent.ActionView, uri);
                                                intent.AddFlags(ActivityFlags.NewTask);
                                                StartActivity(intent);
                                            }
                                            catch (ActivityNotFoundException) // Google Play app is not installed
                                            {
                                                var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(
                                                    "https://play.google.com/store/apps/details?id=" + packageName));
                                                intent.AddFlags(ActivityFlags.NewTask);
                                                StartActivity(intent);
                                            }
                                        });
                                    }
                                    else if (string.IsNullOrEmpty(zenvariaPath) && !string.IsNullOrEmpty(gpPath))
                                    {
                                        alert.SetPositiveButton("گوگل پلی", (IntentSender, EventArgs) =>
                                        {
                                            Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(gpPath));
                                            StartActivity(i);
                                        });
                                    }
                                    else
                                    {
                                        alert.SetPositiveButton("سایت اوما", (IntentSender, EventArgs) =>
                                        {
                                            Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse(zenvariaPath));
                                            StartActivity(i);
                                        });
                                    }
                                }
                                else
                                {
                                    alert.SetMessage(GM.KindlyNameStartPersian + " اپلیکیشن اومای شما کاملا به روز می باشد.");
                                    alert.SetIcon(Resource.Drawable.Warning);
                                    alert.SetTitle("به روز رسانی اوما");
                                    alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                                    { });
                                }
                            }
                            else
                            {
                                alert.SetMessage(GM.KindlyNameStartPersian + " مشکلی در چک کردن به روز رسانی ایجاد شده است، با پشتیبانی در ارتباط باشید.");
                                alert.SetIcon(Resource.Drawable.Warning);
                                alert.SetTitle("به روز رسانی اوما");
                                alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) =>
                                { });
                            }
                        }
                        // Show creates and displays the dialog, and its inner views exist only
                        // after this call, so the styling below must follow it.
                        AndroidX.AppCompat.App.AlertDialog dialog = alert.Show();
                        TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
                        // Button1, Button2 and Button3 are the platform ids of the positive,
                        // negative and neutral buttons. Each lookup is null-checked before use.
                        Button yesButton = (Button)dialog.FindViewById(Android.Resource.Id.Button1);
                        Button noButton = (Button)dialog.FindViewById(Android.Resource.Id.Button2);
                        Button neutralButton = (Button)dialog.FindViewById(Android.Resource.Id.Button3);
                        if (messageText != null)
                        {
                            // The message gets a smaller size and a bundled Persian font loaded
                            // from assets; buttons are only resized.
                            messageText.TextSize = 11;
                            Typeface face = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                            messageText.SetTypeface(face, TypefaceStyle.Normal);
                        }
                        if (yesButton != null)
                        {
                            yesButton.TextSize = 12;
                        }
                        if (noButton != null)
                        {
                            noButton.TextSize = 12;
                        }
                        if (neutralButton != null)
                        {
                            neutralButton.TextSize = 12;
                        }
                    }
                    catch
                    {
                        // Any failure while building or styling the dialog ends here, including a
                        // failed dynamic read of the response, and only a toast is shown.
                        GM.CustomToast(this, "خطا در پردازش اطلاعات به‌روزرسانی.");
                    }
                });
            });
        }
        private void TvZenvariaWebsite_Click(object sender, EventArgs e)
        {
            // Opens the address held in GeneralMethods.ZenvariaCDN in whatever app handles view
            // intents for it.
            Android.Net.Uri uri = Android.Net.Uri.Parse(GeneralMethods.ZenvariaCDN);
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // OnStart runs on every start, including a return from another screen or app, so the
            // refresh can repeat. The toast appears only when UpdateConfigFromServer returns true.
            // It is posted to the UI thread because Task.Run executes on a pool thread.
            Task.Run(() =>
            {
                if (GeneralMethods.UpdateConfigFromServer())
                {
                    RunOnUiThread(() =>
                    {
                        GM.CustomToast(this, "تنظیمات ارتباط با سرور اوما به‌روز شد.");
                    });
                }
            });
        }
        private void ImgbtInstagram_Click(object sender, EventArgs e)
        {
            // Each social button opens a fixed web address with a view intent, letting the system
            // choose a browser or an installed app that claims the link.
            Android.Net.Uri uri = Android.Net.Uri.Parse("https://instagram.com/sampleapp");
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }
        private void ImgbtTelegram_Click(object sender, EventArgs e)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("https://telegram.me/sampleapp");
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }
        private void ImgbtFB_Click(object sender, EventArgs e)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse("https://www.facebook.com/SampleApp/");
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }
        private void ImgbtEmail_Click(object sender, EventArgs e)
        {
            // ActionSend with the message/rfc822 type asks the system for apps that handle email,
            // prefilled with the support address and a subject.
            var email = new Intent(Android.Content.Intent.ActionSend);
            email.PutExtra(Android.Content.Intent.ExtraEmail,
                         new string[] { "support@mail.example" });
            email.PutExtra(Android.Content.Intent.ExtraSubject, "پشتیبانی");
            email.SetType("message/rfc822");
            StartActivity(email);
        }
        private void BtBack_Click(object sender, EventArgs e)
        {
            // OnBackPressed finishes the screen as the system back key would.
            // OverridePendingTransition is called right after it to replace the default exit
            // animation with the slide pair.
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.slide_from_right, Resource.Animation.slide_to_left);
        }
    }
}
