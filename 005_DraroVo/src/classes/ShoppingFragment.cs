/*
 * Shows the shopping page and, when its tile is tapped, signs the current user into the partner
 * shop and opens it in LoadURLActivity. The tap shows a cancelable waiting dialog. A thread-pool
 * work item then calls the auto-login API, registers the user first if the server reports no
 * account, and builds the URL. Each branch shown goes back to the UI thread to show a toast or
 * open the page, and dismisses the waiting dialog.
 */
using System;
using System.Threading;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;

using DraroVo.Models;

namespace DraroVo.classes
{
    public class ShoppingFragment : Fragment
    {
        /// <summary>
        /// Static, so the waiting dialog is shared across instances; each tap replaces it, and the
        /// background work dismisses whichever dialog is current when it finishes.
        /// </summary>
        public static AlertDialog dialog;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.FragmentShopping, container, false);

            LinearLayout Orange = view.FindViewById<LinearLayout>(Resource.Id.Orange);
            ImageView mainImageView = view.FindViewById<ImageView>(Resource.Id.mainImageView);
            try
            {
                // Any exception from enabling outline clipping is ignored, so the image is then
                // shown unclipped.
                mainImageView.ClipToOutline = true;
            }
            catch { }
            Orange.Click += Linear_Click;

            return view;
        }

        private void Linear_Click(object sender, EventArgs e)
        {
            // Returns before any dialog or request, so a blocked tap has no visible effect.
            if (MainActivity.allowFragment == false)
            {
                return;
            }

            AlertDialog.Builder builder = new AlertDialog.Builder(Activity);
            builder.SetCancelable(true);
            builder.SetOnCancelListener(new AnswerVoiceActivity.MyCancelListener(Activity));
            builder.SetView(Resource.Layout.waiting_dialog);
            dialog = builder.Create();
            dialog.Show();
            string url = "";
            // The network calls run off the UI thread; every UI change below goes through
            // RunOnUiThread, and none runs if the fragment is no longer attached, since Activity
            // is then null.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                LoginZenvariaSubdomain response = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, Models.API.PartnerSites.Shop);
                if (response == null)
                {
                    Activity?.RunOnUiThread(() =>
                    {
                        var GM = new GeneralMethods();
                        GM.CustomToast(Activity, "ارتباط با سرور فروشگاه ارکا برقرار نشد.");
                        dialog.Dismiss();
                    });
                    return;
                }
                else if (response.message == "non")
                {
                    // A message of "non" triggers registration with the stored profile, sending an
                    // MD5 hash of the password, followed by a second auto-login to obtain a code.
                    response = APIMethodes.shared.RegisterInSubdomain(MainActivity.PInfo.UserName, MainActivity.PInfo.FirstName, MainActivity.PInfo.LastName, FormatHelper.CreateMD5(MainActivity.PInfo.Password), MainActivity.PInfo.Mobile, MainActivity.PInfo.Email, Models.API.PartnerSites.Shop);
                    if (response.message.StartsWith("success"))
                    {
                        response = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, Models.API.PartnerSites.Shop);
                        url = Models.API.PartnerSites.Shop + "/?autologin_code=" + response.autologin;
                    }
                    else
                    {
                        // A failed registration still opens the shop, only without an auto-login
                        // code, so the user lands on the plain site.
                        url = Models.API.PartnerSites.Shop;
                    }
                }
                else if (response.message == "error auth")
                {
                    GeneralMethods GM = new GeneralMethods();
                    Activity?.RunOnUiThread(() =>
                    {
                        dialog.Dismiss();
                        GM.CustomToast(Context, "مشکلی با اعتبار سنجی شما پیش آمده است، با پشتیبانی در ارتباط باشید.");
                    });
                    return;
                }
                else
                {
                    url = Models.API.PartnerSites.Shop + "/?autologin_code=" + response.autologin;
                }

                Activity?.RunOnUiThread(() =>
                {
                    // Re-checked on the UI thread because the activity may have begun finishing
                    // while the requests ran.
                    if (Activity == null || Activity.IsFinishing)
                        return;
                    var intent = new Intent(Activity, typeof(LoadURLActivity));
                    intent.AddFlags(ActivityFlags.ReorderToFront);
                    intent.PutExtra("URL", url);
                    intent.PutExtra("Title", "فروشگاه مادر و کودک ارکا");
                    StartActivity(intent);
                    Activity.OverridePendingTransition(Resource.Animation.slideInUp, Resource.Animation.slideoutdown);
                    dialog.Dismiss();
                    return;
                });
            });
        }
    }
}
