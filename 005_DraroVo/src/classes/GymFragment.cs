/*
 * Fragment whose tapped panel opens the gym partner site in LoadURLActivity with the user logged
 * in. The click handler shows a loading dialog, then a thread-pool worker asks APIMethodes for an
 * autologin code for PartnerSites.Gym. It registers the user first when the reply is "non", and
 * posts the launch back to the UI thread. Its static dialog field is separate from DietFragment's
 * and is shared by all GymFragment instances.
 */
using System;
using Android.App;
using Android.OS;
using AndroidX.Core.View;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Transitions;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models.API;
using DraroVo.Models;
using static Android.Renderscripts.ScriptGroup;
using Android.Content.Res;
using static Android.Icu.Text.CaseMap;
using Android.Nfc;
using System.Threading;
using Android.Views.Animations;
using Newtonsoft.Json;
using Android.Print;
using AndroidX.AppCompat.Widget;
using Android.Icu.Text;
using Android.Util;
using static Android.Graphics.ColorSpace;
using AndroidX.CoordinatorLayout.Widget;
using static Android.Renderscripts.Sampler;
using Android.Webkit;
using ImageViews.Rounded;
using AndroidX.RecyclerView.Widget;
using Java.Nio;

namespace DraroVo.classes
{
    public class GymFragment : AndroidX.Fragment.App.Fragment
    {
        public static AndroidX.AppCompat.App.AlertDialog dialog;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.GymLayout, container, false);
            LinearLayout linearLayout = view.FindViewById<LinearLayout>(Resource.Id.linearLayoutGym);
            ImageView imgGym = view.FindViewById<ImageView>(Resource.Id.imgGym);
            // Clipping lets the image take its background outline's shape; a failure here is
            // swallowed.
            try { imgGym.ClipToOutline = true; } catch { }
            linearLayout.Click += LinearLayout_Click;
            return view;
        }

        private void LinearLayout_Click(object sender, EventArgs e)
        {
            // Clicks are ignored until MainActivity.allowFragment is true.
            if (MainActivity.allowFragment == false)
                return;
            var dialogBuilder = new AndroidX.AppCompat.App.AlertDialog.Builder(Activity);
            dialogBuilder.SetCancelable(true);
            // Cancelling the dialog runs AnswerVoiceActivity.MyCancelListener but does not stop
            // the worker below.
            dialogBuilder.SetOnCancelListener(new AnswerVoiceActivity.MyCancelListener(Activity));
            dialogBuilder.SetView(Resource.Layout.LoadingDialogLayout);
            dialog = dialogBuilder.Create();
            dialog.Show();


            // Written by the worker before the last UI post reads it.
            string Url = "";
            ThreadPool.QueueUserWorkItem(state =>
            {
                var loginZenvaria = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, PartnerSites.Gym);
                // No reply: show a connection toast and dismiss on the UI thread. The outer return
                // is what ends the worker, as the inner one only leaves the lambda.
                if (loginZenvaria == null)
                {
                    Activity?.RunOnUiThread(() => {
                        GeneralMethods g = new GeneralMethods();
                        g.CustomToast(this.Activity, "ارتباط با سرور آکادمی ورزشی زیستا برقرار نشد.");
                        dialog.Dismiss();
                        return;
                    });
                    return;
                }
                else
                {
                    // With no account yet, the user is registered with FormatHelper.CreateMD5 of
                    // the stored password. Only a reply beginning "success" leads to a second
                    // autologin request; otherwise the bare site address is used.
                    if (loginZenvaria.message == "non")
                    {
                        loginZenvaria = APIMethodes.shared.RegisterInSubdomain(MainActivity.PInfo.UserName, MainActivity.PInfo.FirstName, MainActivity.PInfo.LastName, FormatHelper.CreateMD5(MainActivity.PInfo.Password), MainActivity.PInfo.Mobile, MainActivity.PInfo.Email, PartnerSites.Gym);
                        if (loginZenvaria.message.StartsWith("success"))
                        {
                            loginZenvaria = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, PartnerSites.Gym);
                            // An autologin of "xyz" gives PartnerSites.Gym +
                            // "/?autologin_code=xyz".
                            Url = PartnerSites.Gym + "/?autologin_code=" + loginZenvaria.autologin;
                        }
                        else
                            Url = PartnerSites.Gym;
                        dialog.Dismiss();
                    }
                    else if (loginZenvaria.message == "error auth")
                    {
                        // "error auth" shows a support toast and stops without opening the site.
                        GeneralMethods GM = new GeneralMethods();
                        Activity?.RunOnUiThread(() => {
                            dialog.Dismiss();
                            GM.CustomToast(this.Context, "مشکلی با اعتبار سنجی شما پیش آمده است، با پشتیبانی در ارتباط باشید.");
                            return;
                        });
                        return;
                    }
                    else
                        Url = PartnerSites.Gym + "/?autologin_code=" + loginZenvaria.autologin;
                }
                Activity?.RunOnUiThread(() => {
                    // Skips the launch when the fragment lost its activity, or it is closing,
                    // during the network calls.
                    if (Activity == null || Activity.IsFinishing)
                        return;
                    var intent = new Intent(Activity, typeof(LoadURLActivity));
                    // SingleTop avoids a second LoadURLActivity when one is already on top.
                    intent.AddFlags(ActivityFlags.SingleTop);
                    intent.PutExtra("URL", Url);
                    intent.PutExtra("Title", "باشگاه ورزشی آنلاین زیستا");
                    StartActivity(intent);
                    Activity.OverridePendingTransition(Resource.Animation.slide_in, Resource.Animation.fade_out);
                    dialog.Dismiss();
                    return;
                });
            });
        }
    }
}
