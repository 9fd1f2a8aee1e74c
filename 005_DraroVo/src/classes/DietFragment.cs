/*
 * Fragment whose tapped panel sends the user to the diet partner site already logged in.
 * OnCreateView wires the panel click. LinearLayout_Click shows a loading dialog, then on a
 * thread-pool thread asks APIMethodes for an autologin code, registering the user first when the
 * reply message is "non". It then posts back to the UI thread to open LoadURLActivity with the
 * built URL. The static dialog field is shared by every instance of this fragment and is dismissed
 * on each exit path.
 */
using System;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using ImageViews.Rounded;
using DraroVo.Models;
using System.Threading;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using Android.Net;
using System.IO;
using Android.Transitions;
using Android.Graphics;
using ImageDownloaderLib;
using Newtonsoft.Json;
using Android.Views.Animations;
using DraroVo.Models.API;
using Android.Graphics.Drawables;
using Android.App.Roles;
using Android.Runtime;
using Java.Lang.Ref;

namespace DraroVo.classes
{
    public class DietFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// Static, so a second click replaces the reference and later Dismiss calls reach only the
        /// newest dialog.
        /// </summary>
        public static AndroidX.AppCompat.App.AlertDialog dialog;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.DietLayout, container, false);
            LinearLayout linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearLayout);
            ImageView imgDiet = view.FindViewById<ImageView>(Resource.Id.imgDiet);
            // ClipToOutline makes the image follow its background's outline shape; any failure
            // setting it is swallowed so the view still loads.
            try { imgDiet.ClipToOutline = true; } catch { }
            linearLayout.Click += LinearLayout_Click;
            return view;
        }

        private void LinearLayout_Click(object sender, EventArgs e)
        {
            // Clicks are ignored while MainActivity.allowFragment is false.
            if (MainActivity.allowFragment == false)
                return;
            var dialogBuilder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
            dialogBuilder.SetCancelable(true);
            // Cancelling the dialog hands control to AnswerVoiceActivity.MyCancelListener; nothing
            // here stops the worker queued below, which keeps running.
            dialogBuilder.SetOnCancelListener(new AnswerVoiceActivity.MyCancelListener(Activity));
            dialogBuilder.SetView(Resource.Layout.LoadingDialogLayout);
            dialog = dialogBuilder.Create();
            dialog.Show();



            // Assigned on the worker thread before the final UI post reads it through the closure.
            string Url = "";
            ThreadPool.QueueUserWorkItem(state =>
            {
                var loginZenvaria = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, PartnerSites.Diet);
                // A null reply means no answer from the server: toast and dismiss on the UI
                // thread. The outer return is what stops the worker, since the return inside the
                // lambda only ends that lambda.
                if (loginZenvaria == null)
                {
                    Activity?.RunOnUiThread(() => {
                       GeneralMethods g = new GeneralMethods();
                        g.CustomToast(this.Activity, "ارتباط با سرور زیستا دایت برقرار نشد.");
                        dialog.Dismiss();
                        return;
                    });
                    return;
                }
                else
                {
                    // "non" means no account on the partner site yet, so the user is registered
                    // with FormatHelper.CreateMD5 of the stored password. Only a reply starting
                    // with "success" leads to a second request for a code; otherwise the plain
                    // site address is opened without login.
                    if (loginZenvaria.message == "non")
                    {
                        loginZenvaria = APIMethodes.shared.RegisterInSubdomain(MainActivity.PInfo.UserName, MainActivity.PInfo.FirstName, MainActivity.PInfo.LastName, FormatHelper.CreateMD5(MainActivity.PInfo.Password), MainActivity.PInfo.Mobile, MainActivity.PInfo.Email, PartnerSites.Diet);
                        if (loginZenvaria.message.StartsWith("success"))
                        {
                            loginZenvaria = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, PartnerSites.Diet);
                            // For example an autologin of "abc" yields PartnerSites.Diet +
                            // "/?autologin_code=abc".
                            Url = PartnerSites.Diet + "/?autologin_code=" + loginZenvaria.autologin;
                        }
                        else
                            Url = PartnerSites.Diet;
                        dialog.Dismiss();
                    }
                    else if (loginZenvaria.message == "error auth")
                    {
                        // "error auth" aborts with a support toast and never opens the site.
                        GeneralMethods GM = new GeneralMethods();
                        Activity?.RunOnUiThread(() =>
                        {
                            dialog.Dismiss();
                            GM.CustomToast(this.Context, "مشکلی با اعتبار سنجی شما پیش آمده است، با پشتیبانی در ارتباط باشید.");
                            return;
                        });
                        
                        return;
                    }
                    else
                        Url = PartnerSites.Diet + "/?autologin_code=" + loginZenvaria.autologin;
                }
                Activity?.RunOnUiThread(() =>
                {
                    // The fragment may have been detached or its activity closed while the network
                    // calls ran, so nothing is launched then.
                    if (Activity == null || Activity.IsFinishing)
                        return;
                    var intent = new Intent(Activity, typeof(LoadURLActivity));
                    // SingleTop reuses a LoadURLActivity already on top of the stack instead of
                    // stacking another.
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.PutExtra("URL", Url);
                    intent.PutExtra("Title", "کلینیک تغذیه زیستا دایت");
                    StartActivity(intent);
                    Activity.OverridePendingTransition(Resource.Animation.slide_in, Resource.Animation.fade_out);
                    dialog.Dismiss();
                    return;
                });
                
            });


        }

    }
}
