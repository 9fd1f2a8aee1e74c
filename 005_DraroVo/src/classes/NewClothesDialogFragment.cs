/*
 * Shows a dialog that cannot be cancelled and lists clothes as ClothCell views in the layout's ll
 * container. Each cell takes its image from the static Bitmaps array at the same index as
 * ListCloth. Cells without an image are left out, and OnStart dismisses the dialog when none were
 * added. The shop link signs the user in to the partner shop on a thread pool thread, registering
 * the user first when needed. It then opens LoadURLActivity with the resulting URL. Dismiss
 * recycles every bitmap and clears the static state.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Graphics;
using AndroidX.Core.Content;
using DraroVo.Models;
using AndroidX.AppCompat.App;
using FFImageLoading;
using Java.IO;
using AndroidX.Fragment.App;
using Android.Widget;
using Android.Media;
using System.Threading;

namespace DraroVo.classes
{
    class NewClothesDialogFragment : AppCompatDialogFragment
    {

        List<Cloth> ListCloth;
        /// <summary>
        /// Indexed like ListCloth and shared through a static field. Dismiss recycles these bitmaps
        /// and sets the array to null, so it must be filled again before another dialog can show
        /// images.
        /// </summary>
        public static Bitmap[] Bitmaps;
        public static int ShowCount = 0;
        /// <summary>
        /// Reset to false by OnDestroy, the close icon, a cell click and Dismiss.
        /// </summary>
        public static bool IsShowing = false;
        private bool added = false;
        /// <summary>
        /// Static progress dialog shown while the shop login runs. The background callbacks dismiss
        /// it on the failure paths.
        /// </summary>
        public static AlertDialog dialog;

        public NewClothesDialogFragment(Context cx, List<Cloth> listCloth)
        {

            ListCloth = listCloth;
            // Not cancelable, so only the close icon, a cell click, the shop flow or the
            // empty-list check in OnStart close it.
            this.Cancelable = false;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            IsShowing = false;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = inflater.Inflate(Resource.Layout.dialog_newcloth, container, false);
            LinearLayout ll = v.FindViewById<LinearLayout>(Resource.Id.ll);
            ImageView imgClose = v.FindViewById<ImageView>(Resource.Id.imgClose);
            TextView tvShop = v.FindViewById<TextView>(Resource.Id.tvShop);
            imgClose.Click += BtClose_Click;
            tvShop.Click += TvShop_Click;

            List<ClothCell> clothCell = new List<ClothCell>();
            try
            {
                for (int i = 0; i < ListCloth.Count; i++)
                {

                    clothCell.Add(new ClothCell(this.Activity));
                    // -2 and -1 are Android's WrapContent and MatchParent, so each cell is as wide
                    // as its content and fills the row height.
                    LinearLayout.LayoutParams p = new LinearLayout.LayoutParams(-2, -1);
                    clothCell[i].LayoutParameters = p;
                    clothCell[i].ClothCellClick += NewClothesDialogFragment_ClothCellClick;
                    clothCell[i].ClothName = ListCloth[i].ClothName;
                    try
                    {
                        // A null or too-short Bitmaps array throws here. The exception is ignored,
                        // BtImage stays unset and the cell is skipped below.
                        clothCell[i].BtImage = Bitmaps[i];
                    }
                    catch { }
                    clothCell[i].ClothId = ListCloth[i].ClothID;
                    clothCell[i].TextSize = 11f;
                    // Links the cell to the shop's product page, with the cloth ID as the p query
                    // parameter.
                    clothCell[i].URL = Models.API.PartnerSites.Shop + "/?p=" + ListCloth[i].ClothID;
                    // Names that contain this phrase get no price. All others get the price in
                    // Persian digits followed by the currency word.
                    if (ListCloth[i].ClothName.Contains("تیکه باز"))
                    {
                        clothCell[i].Price = "";
                    }
                    else
                    {
                        clothCell[i].Price = FormatHelper.toPersianNumber(ListCloth[i].Price.ToString()) + " تومان";
                    }

                    // Only cells with an image are placed in the layout. added records that at
                    // least one was shown, for the check in OnStart.
                    if (clothCell[i].BtImage != null)
                    {
                        ll.AddView(clothCell[i]);
                        added = true;
                    }
                }
            }
            catch
            {
            }

            return v;
        }

        public override void OnStart()
        {
            base.OnStart();
            // With no visible cells the dialog would be empty, so it closes as soon as it starts.
            if (!added)
            {
                this.Dismiss();
            }
        }

        private void BtClose_Click(object sender, EventArgs e)
        {
            this.Dismiss();
            IsShowing = false;
        }

        /// <summary>
        /// Shows the progress dialog, then runs the network calls on a thread pool thread. The
        /// autologin is looked up by mobile number. A null result shows a toast. The message "non"
        /// means no account, so the user is registered and a new autologin code is fetched; if
        /// registration does not report success, the plain shop URL is used. "error auth" shows a
        /// support toast. Any other result uses its autologin code directly.
        /// </summary>
        private void TvShop_Click(object sender, EventArgs e)
        {

            var builder = new AlertDialog.Builder(this.Activity);
            builder.SetCancelable(true);
            builder.SetOnCancelListener(new AnswerVoiceActivity.MyCancelListener(this.Activity));
            builder.SetView(Resource.Layout.layout_progressShop);
            dialog = builder.Create();
            dialog.Show();


            string url = "";
            ThreadPool.QueueUserWorkItem(state =>
            {
                LoginZenvariaSubdomain login;
                login = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, Models.API.PartnerSites.Shop);
                if (login == null)
                {
                    // UI work must go through RunOnUiThread, since this code runs on a worker
                    // thread.
                    this.Activity.RunOnUiThread(() =>
           {
               GeneralMethods GM = new GeneralMethods();
               GM.CustomToast(this.Activity, "ارتباط با سرور فروشگاه اوما برقرار نشد.");
               dialog.Dismiss();
               // This return leaves only the UI lambda, and the return after it ends the worker.
               return;
           });
                    return;
                }
                if (login.message == "non")
                {
                    // The password is sent as an MD5 hash made by FormatHelper.CreateMD5, together
                    // with the profile fields from MainActivity.PInfo.
                    login = APIMethodes.shared.RegisterInSubdomain(MainActivity.PInfo.UserName, MainActivity.PInfo.FirstName, MainActivity.PInfo.LastName, FormatHelper.CreateMD5(MainActivity.PInfo.Password), MainActivity.PInfo.Mobile,
                MainActivity.PInfo.Email, Models.API.PartnerSites.Shop);
                    if (login.message.StartsWith("success"))
                    {
                        login = APIMethodes.shared.GetAutoLogin(MainActivity.PInfo.Mobile, Models.API.PartnerSites.Shop);
                        // After a successful registration a fresh autologin call supplies the code
                        // for the URL.
                        url = Models.API.PartnerSites.Shop + "/shop/?autologin_code=" + login.autologin;
                    }
                    else
                    {
                        url = Models.API.PartnerSites.Shop + "/shop/";
                    }

                }
                else
                {
                    if (login.message == "error auth")
                    {
                        GeneralMethods GM = new GeneralMethods();
                        this.Activity.RunOnUiThread(() =>
               {
                   dialog.Dismiss();
                   GM.CustomToast(this.Context, "مشکلی با اعتبار سنجی شما پیش آمده است، با پشتیبانی در ارتباط باشید.");
                   return;
               });
                        return;
                    }
                    url = Models.API.PartnerSites.Shop + "/shop/?autologin_code=" + login.autologin;
                }
                // Opens the shop URL in LoadURLActivity with a fixed title. It then dismisses this
                // dialog, which also recycles the bitmaps.
                this.Activity.RunOnUiThread(() =>
           {
               Intent intent = new Intent(this.Activity, typeof(LoadURLActivity));
               intent.AddFlags(ActivityFlags.ReorderToFront);
               intent.PutExtra("URL", url);
               intent.PutExtra("Title", "فروشگاه مادر و کودک اوما");
               this.Activity.StartActivity(intent);
               this.Activity.OverridePendingTransition(Resource.Animation.pull_in, Resource.Animation.fade_out);
               this.Dismiss();

           });
                return;
            });

        }


        /// <summary>
        /// A tap on any cell only closes the dialog.
        /// </summary>
        private void NewClothesDialogFragment_ClothCellClick(ClothCell cell, int ClothId)
        {
            this.Dismiss();
            IsShowing = false;
        }

        /// <summary>
        /// Calls base.Dismiss before recycling each bitmap. Errors for single bitmaps, including
        /// null entries, are ignored. Recycled bitmaps cannot be drawn again, so the array is set
        /// to null. If base.Dismiss itself throws, the catch still clears Bitmaps and IsShowing.
        /// </summary>
        public override void Dismiss()
        {
            try
            {
                base.Dismiss();
                if (Bitmaps != null)
                {
                    foreach (Bitmap b in Bitmaps)
                    {
                        try
                        {
                            b.Recycle();
                        }
                        catch
                        {

                        }
                    }
                }
                Bitmaps = null;
                IsShowing = false;
            }
            catch
            {
                Bitmaps = null;
                IsShowing = false;
            }


        }
    }
}
