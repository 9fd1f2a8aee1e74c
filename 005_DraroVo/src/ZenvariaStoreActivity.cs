/*
 * Activity screen where the user views their name, credit and current access labels, and buys or
 * renews access packages at the prices returned by ZenvariaPrices. Each purchase button checks the
 * static MainActivity flags first and either explains the current access in a dialog or hands off
 * to SendToOnlinePay, which opens the license page in a browser with the user name and an access
 * code. The browser can return through the drarovostore scheme with param1=bought; OnCreate then
 * refreshes access and credit on a worker thread and shows a success dialog that restarts
 * MainActivity. Dialogs share one lazily created AlertDialog.Builder, and the shown code reads
 * user data from MainActivity.PInfo without null checks.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using static Android.App.ActionBar;
using DraroVo.classes;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;
using FragmentTransaction = AndroidX.Fragment.App.FragmentTransaction;

namespace DraroVo
{
    /// <summary>
    /// NoHistory drops this activity from the back stack once it leaves the screen. The browsable
    /// ActionView filter on the drarovostore scheme lets a browser link start it again, and
    /// OnCreate reads that link from Intent.Data.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "ZenvariaStore", Theme = "@style/MyTheme" , NoHistory = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "drarovostore")]
    public class ZenvariaStoreActivity : AppCompatActivity
    {
        InviteFriendFragment InviteFriend;
        GeneralMethods GM = new GeneralMethods();
        LinearLayout linearBack;
        FragmentTransaction trans;
        // One builder is reused by every dialog and created on first use. Each dialog overwrites
        // the message, title and positive button before Show, so anything set earlier and not set
        // again carries over to the next dialog.
        AlertDialog.Builder alert;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ZenvariaStoreLayout);
            // The fragment is added to frameZenvariaStore under the tag "ZenvariaStore". Commit
            // only schedules the transaction; it is applied on a later main-thread pass, not
            // inside OnCreate.
            trans = SupportFragmentManager.BeginTransaction();
            InviteFriendFragment inviteFriend = new InviteFriendFragment();
            trans.Add(Resource.Id.frameZenvariaStore, inviteFriend, "ZenvariaStore");
            trans.Commit();

            FindViewById<TextView>(Resource.Id.tvTitle).Text = MainActivity.PInfo.FirstName + " " + MainActivity.PInfo.LastName;

            TextView tvAccount = FindViewById<TextView>(Resource.Id.tvUserAccount);
            // Credit is shown with FormatHelper.toPersianNumber digits and the currency word; the
            // same format is rebuilt after a purchase refresh.
            tvAccount.Text = FormatHelper.toPersianNumber(MainActivity.PInfo.UserCredit.ToString()) + " تومان";
            FindViewById<Button>(Resource.Id.btExplainBanoo).Click += BtExplainBanoo_Click;
            FindViewById<FrameLayout>(Resource.Id.frmCreadit).Click += FrmCreadit_Click;

            Button btBanooRenew = FindViewById<Button>(Resource.Id.btBanooRenew);

            this.linearBack = FindViewById< LinearLayout>(Resource.Id.linear_back);
            linearBack.Click += LinearBack_Click;

            btBanooRenew.Click += BtBanooRenew_Click;
            // Price indexes are fixed per button: 1 renews, 0 buys and 4 is the two-month package.
            // While prices are not loaded the getter returns -1 in every slot, so the label shows
            // that value. Every read runs the getter again.
            btBanooRenew.Text = "پرداخت " + FormatHelper.toPersianNumber(ZenvariaPrices[1].ToString()) + " تومان";

            Button btBuyBanoo = FindViewById<Button>(Resource.Id.btBuyBanoo);
            Button btBanooTwoMonth = FindViewById<Button>(Resource.Id.btBanooTwoMonth);

            btBuyBanoo.Click += BtBuyBanoo_Click;
            btBuyBanoo.Text = "پرداخت " + FormatHelper.toPersianNumber(ZenvariaPrices[0].ToString()) + " تومان";

            btBanooTwoMonth.Text = "پرداخت " + FormatHelper.toPersianNumber(ZenvariaPrices[4].ToString()) + " تومان";
            btBanooTwoMonth.Click += BtBanooTwoMonth_Click;

            LinearLayout llayout = FindViewById<LinearLayout>(Resource.Id.linear_access_user_icons);
            object Green = MainActivity.PInfo.Acces;
            // Only true when the activity was opened through the custom scheme with a param1 query
            // value equal to "bought", ignoring case.
            if (Intent.Data != null && Intent.Data.GetQueryParameter("param1").ToLower() == "bought")
            {
                // The refresh runs on the thread pool so network work stays off the UI thread.
                // Views are touched only inside RunOnUiThread.
                ThreadPool.QueueUserWorkItem(new WaitCallback(o =>
                {
                    // Runs before the UI block is queued, so the credit read inside that block
                    // sees whatever this call stored in PInfo.
                    APIMethodes.shared.GetUserAccesAndCredit();
                    GM.DetectAccess("detect6");
                    RunOnUiThread(new Action(() => {
                        bool HaveEndTime = false;
                        GM.GetAccessNames(MainActivity.PInfo.Acces, out HaveEndTime);
                        GM.DetectAccess("detect7");
                        tvAccount.Text = FormatHelper.toPersianNumber(MainActivity.PInfo.UserCredit.ToString()) + " تومان";

                        if (this.alert == null)
                        {
                            this.alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
                        }
                        alert.SetMessage(GM.KindlyNameStartPersian + "، ممنون از شما، پرداخت شما با موفقیت انجام شد و سطح دسترسی شما ارتقاء یافت.");
                        alert.SetTitle("سطح دسترسی");
                        // The dialog cannot be cancelled, so leaving it means pressing this
                        // button. That starts MainActivity again and finishes this screen.
                        alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                            StartActivity(typeof(MainActivity));
                            Finish();
                            return;
                        });
                        alert.SetCancelable(false);
                        alert.SetIcon(Resource.Drawable.ic_call_black);
                        AlertDialog dlg = alert.Show();

                        // Android.Resource.Id.Message is the framework's message view inside the
                        // dialog. It can only be found after Show has built the dialog, which is
                        // why styling comes last.
                        TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
                        messageText.TextSize = 11;
                        Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                        messageText.SetTypeface(font, TypefaceStyle.Normal);
                    }));


                }));
            }

            bool IsDaim = false;
            // Each access name becomes a rounded chip: wrap-content size, 7/2 margins, 10/5
            // padding and dark grey text, appended to linear_access_user_icons in list order. An
            // empty list adds no chips. The end-time flag is not used here.
            List<string> AtasList = GM.GetAccessNames(MainActivity.PInfo.Acces, out IsDaim);
            foreach (var item in AtasList)
            {
                TextView tv = new TextView(this);
                tv.Text = item; ;
                tv.TextSize = 11;
                LinearLayout.LayoutParams layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
                layoutParams.SetMargins(7, 2, 7, 2);
                tv.SetPadding(10, 5, 10, 5);
                tv.SetTextColor(Color.ParseColor("#444444"));
                tv.Background = Resources.GetDrawable(Resource.Drawable.rounded_corner);
                tv.LayoutParameters = layoutParams;
                llayout.AddView(tv);
            }
        }
        // Builds the access sentence used by the purchase dialogs. Names are joined with " و "
        // inside an opening parenthesis, and the trailing three-character separator is cut. For
        // example, ["A","B"] gives "(A و B و ", then "(A و B". The closing parenthesis is added in
        // each branch. With no names the string is just "(" and Substring gets a negative length,
        // which throws ArgumentOutOfRangeException.
        string AccessMessage()
        {
            bool HaveEndTime = false;
            var AccessNames = GM.GetAccessNames(MainActivity.PInfo.Acces, out HaveEndTime);
            GM.DetectAccess("detect7");
            string AccessName = "(";
            foreach (var item in AccessNames)
            {
                AccessName += FormatHelper.toPersianNumber(item) + " و ";
            }
            AccessName = AccessName.Substring(0, AccessName.Length - 3);

            // HaveEndTime from GetAccessNames picks the text. The first branch says access is
            // active and suggests yearly renewal afterwards. The second says it has ended, and
            // swaps "تا تاریخ" (until date) for "از تاریخ" (from date) inside the names.
            if (HaveEndTime)
            {
                AccessName = " سطح دسترسی شما " + AccessName + ") فعال است، بعد از اتمام زمان از تمدید سالانه اوما استفاده نمایید.";
            }
            else
            {
                AccessName = " سطح دسترسی شما " + AccessName.Replace("تا تاریخ", "از تاریخ") + ") به پایان رسیده است، اکنون از بخش تمدید سالانه اوما پرداخت نمایید.";
            }

            return AccessName;
        }
        // If BanooAccess is already true, the screen only explains the current access and no
        // payment starts. Otherwise it pays price slot 4 under access code "Banoo2".
        private void BtBanooTwoMonth_Click(object sender, EventArgs e)
        {
            if (MainActivity.BanooAccess == true)
            {
                if (this.alert == null)
                {
                    this.alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
                }
                alert.SetMessage(GM.KindlyNameStartPersian + "، " + AccessMessage());
                alert.SetTitle("سطح دسترسی");
                alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                    return;
                });
                alert.SetCancelable(false);
                alert.SetIcon(Resource.Drawable.ic_call_black);
                AlertDialog dlg = alert.Show();

                TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
                messageText.TextSize = 11;
                Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(font, TypefaceStyle.Normal);
                return;
            }
            SendToOnlinePay("Banoo2", ZenvariaPrices[4]);
        }
        // ReorderToFront brings an existing LoadURLActivity forward instead of stacking a new one.
        // URL and Title travel as intent extras.
        private void BtExplainFullA_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(LoadURLActivity));
            intent.AddFlags(ActivityFlags.ReorderToFront);
            intent.PutExtra("URL", "http://shop/zenvaria.example");
            intent.PutExtra("Title", "فروشگاه مادر و کودک اوما");
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.abc_slide_in_up, Resource.Animation.abc_slide_in_bottom);
        }
        // Opens the landing page under GeneralMethods.ZenvariaCDN in LoadURLActivity with a
        // slide-up transition.
        private void BtExplainBanoo_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(LoadURLActivity));
            intent.PutExtra("URL", GeneralMethods.ZenvariaCDN + "/landingpage/oomaappforapp");
            intent.PutExtra("Title", "سطح دسترسی اوما بانو");
            StartActivity(intent);
            OverridePendingTransition(Resource.Animation.abc_slide_in_up, Resource.Animation.abc_slide_in_bottom);
        }

        // A -1 in slot 0 means prices were not cached when this ran. The same getter call has
        // already queued a background fetch, so this dialog asks the user to check their
        // connection and try again.
        protected override void OnStart()
        {
            base.OnStart();
            if (ZenvariaPrices[0] == -1)
            {
                AndroidX.AppCompat.App.AlertDialog.Builder Dialog = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
                Dialog.SetMessage("لطفا ارتباط با اینترنت خود را چک نموده و دوباره اقدام نمایید!");
                Dialog.SetTitle("مشکل در ارتباط با سرور");
                Dialog.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                    return;
                });
                Dialog.SetCancelable(false);
                Dialog.SetIcon(Resource.Drawable.ic_call_black);
                AlertDialog dlg = Dialog.Show();

                TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
                messageText.TextSize = 11;
                Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(font, TypefaceStyle.Normal);
            }
        }
        // Returns the static APIMethodes.oomaprices array once it is set. Until then, each read
        // queues a new GetPrices call on the thread pool and returns at once. The null check right
        // after queuing normally still finds nothing, so six -1 values come back unless another
        // fetch has already finished. Errors inside the worker are swallowed; the outer catch only
        // covers the queuing itself.
        public static int[] ZenvariaPrices
        {
            get
            {
                if (APIMethodes.oomaprices != null)
                {
                    return APIMethodes.oomaprices;
                }
                try
                {
                    ThreadPool.QueueUserWorkItem(o =>
                    {
                        try{ APIMethodes.shared.GetPrices(); }
                        catch{}
                    });
                    return APIMethodes.oomaprices == null ? new int[] { -1, -1, -1, -1, -1, -1 } : APIMethodes.oomaprices;
                }
                catch
                {
                    return new int[] { -1, -1, -1, -1, -1, -1 };
                }
            }
        }
        // Same guard as the two-month button. If access is active, a dialog explains it; otherwise
        // it pays slot 0 under access code "Banoo".
        public void BtBuyBanoo_Click(object sender, EventArgs e)
        {
            if (MainActivity.BanooAccess == true)
            {
                if (this.alert == null)
                {
                    this.alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
                }
                alert.SetMessage(GM.KindlyNameStartPersian + "، " + AccessMessage());
                alert.SetTitle("سطح دسترسی");
                alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                    return;
                });
                alert.SetCancelable(false);
                alert.SetIcon(Resource.Drawable.ic_call_black);
                AlertDialog dlg = alert.Show();

                TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
                messageText.TextSize = 11;
                Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(font, TypefaceStyle.Normal);
                return;
            }
            SendToOnlinePay("Banoo", ZenvariaPrices[0]);
        }
        // Checks run in order. An active ZenvariaChat means nothing needs renewing. Next, a user
        // without BanooAccess is told renewal is only for existing Banoo holders. Only then does
        // it pay slot 1 under code "ZenvariaChat".
        private void BtBanooRenew_Click(object sender, EventArgs e)
        {
            if (MainActivity.ZenvariaChat == true)
            {
                if (this.alert == null)
                {
                    this.alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
                }
                alert.SetMessage(GM.KindlyNameStartPersian + " هم اکنون اوما چت برای شما فعال است و نیاز به تمدید ندارد.");
                alert.SetTitle("سطح دسترسی");
                alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                    return;
                });
                alert.SetCancelable(false);
                alert.SetIcon(Resource.Drawable.ic_call_black);
                AlertDialog dlg = alert.Show();

                TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
                messageText.TextSize = 11;
                Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(font, TypefaceStyle.Normal);

                return;
            }
            if (MainActivity.BanooAccess == false)
            {
                if (this.alert == null)
                {
                    this.alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
                }
                alert.SetMessage(GM.KindlyNameStartPersian + " تمدید سالانه بخش پرسش و پاسخ، برای کاربرانی فعال است که پیش از این سطح دسترسی اوما بانو را برای خود فعال نموده اند و اکنون می خواهند بخش پرسش و پاسخ سالانه را تمدید نمایند.");
                alert.SetTitle("سطح دسترسی");
                alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                    return;
                });
                alert.SetCancelable(false);
                alert.SetIcon(Resource.Drawable.ic_call_black);
                AlertDialog dlg = alert.Show();

                TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
                messageText.TextSize = 11;
                Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(font, TypefaceStyle.Normal);

                return;
            }

            SendToOnlinePay("ZenvariaChat", ZenvariaPrices[1]);
        }


        // Credit is only taken into account when it exceeds 100. For example, price 50000 and
        // credit 20000 give PriceNow 30000, so a dialog shows the remaining amount before the
        // browser opens. With credit 60000, or with credit of 100 or less, the browser opens
        // directly. Every path opens the same license URL, built from the user name and the access
        // code.
        void SendToOnlinePay(string Access, double AccessPrice)
        {
            // UserCredit is read through .Value here, so a null credit throws
            // InvalidOperationException before any branch runs.
            if (MainActivity.PInfo.UserCredit.Value > 100)
            {
                if (this.alert == null)
                {
                    this.alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
                }
                double PriceNow = (AccessPrice - (double)MainActivity.PInfo.UserCredit);
                if (PriceNow > 0)
                {
                    // The int cast truncates any fraction. This amount is printed with ToString
                    // rather than converted with toPersianNumber, unlike the credit beside it.
                    var price = (int)(AccessPrice - MainActivity.PInfo.UserCredit);
                    alert.SetMessage(GM.KindlyNameStartPersian + "، اعتبار اومایی شما " + FormatHelper.toPersianNumber(MainActivity.PInfo.UserCredit.ToString()) + " تومان است\nشما باید مبلغ " + price.ToString() + " تومان برای دریافت این پکیج پرداخت نمایید.");
                    alert.SetTitle("خرید پکیج سلامت بانوان اوما");
                    alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                        // The license page opens in whatever app handles ActionView for the URL. A
                        // completed payment comes back through the drarovostore scheme handled in
                        // OnCreate.
                        Android.Net.Uri uri = Android.Net.Uri.Parse(Models.API.PartnerSites.Zenvaria + "/License/index/?Username=" + MainActivity.PInfo.UserName + "&Acces=" + Access);
                        Intent intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                        return;
                    });
                    alert.SetCancelable(false);
                    alert.SetIcon(Resource.Drawable.ic_call_black);
                    AlertDialog dlg = alert.Show();

                    TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
                    messageText.TextSize = 11;
                    Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
                    messageText.SetTypeface(font, TypefaceStyle.Normal);
                    return;
                }
                else
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(Models.API.PartnerSites.Zenvaria + "/License/index/?Username=" + MainActivity.PInfo.UserName + "&Acces=" + Access);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);
                }
            }
            else
            {
                Android.Net.Uri uri = Android.Net.Uri.Parse(Models.API.PartnerSites.Zenvaria + "/License/index/?Username=" + MainActivity.PInfo.UserName + "&Acces=" + Access);
                Intent intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            }

        }
        // Opens the license page for access code "FullA" directly, with no access or credit
        // checks.
        void Bt_Click(object sender, EventArgs e)
        {
            Android.Net.Uri uri = Android.Net.Uri.Parse(Models.API.PartnerSites.Zenvaria + "/License/index/?Username=" + MainActivity.PInfo.UserName + "&Acces=FullA");
            Intent intent = new Intent(Intent.ActionView, uri);
            StartActivity(intent);
        }

        // OnBackPressed finishes this activity; the transition override then replaces the default
        // exit animation with a fade and zoom.
        private void LinearBack_Click(object sender, EventArgs e)
        {
            OnBackPressed();
            this.OverridePendingTransition(Resource.Animation.abc_fade_out, Resource.Animation.zoom_forward_out);
        }
        // Reports the user's credit. A user without BanooAccess, or with BanooAccess but no
        // ZenvariaChat, gets the suggestion to invite friends for credit. Only when both flags are
        // true does the message say Banoo access is active.
        private void FrmCreadit_Click(object sender, EventArgs e)
        {
            if (this.alert == null)
            {
                this.alert = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.MyTheme_mAlertDialog);
            }
            if (MainActivity.BanooAccess == false)
            {
                alert.SetMessage(GM.KindlyNameStartPersian + "، اعتبار اومایی شما " + FormatHelper.toPersianNumber(MainActivity.PInfo.UserCredit.ToString()) + " تومان است\n" + "در حال حاضر تنها راه صرفه جویی در هزینه و دریافت اعتبار خرید، دعوت کردن اومایی از دوستان خود می باشد.");
            }
            else
            {
                if (MainActivity.ZenvariaChat)
                {
                    alert.SetMessage(GM.KindlyNameStartPersian + "، اعتبار اومایی شما " + FormatHelper.toPersianNumber(MainActivity.PInfo.UserCredit.ToString()) + " تومان است\n" + "در حال حاضر سطح دسترسی اوما بانو برای شما فعال است.");
                }
                else
                {
                    alert.SetMessage(GM.KindlyNameStartPersian + "، اعتبار اومایی شما " + FormatHelper.toPersianNumber(MainActivity.PInfo.UserCredit.ToString()) + " تومان است\n" + "در حال حاضر تنها راه صرفه جویی در هزینه و دریافت اعتبار خرید، دعوت کردن اومایی از دوستان خود می باشد.");
                }
            }
            alert.SetTitle("اعتبار اومایی");
            alert.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => {
                return;
            });
            alert.SetCancelable(false);
            alert.SetIcon(Resource.Drawable.ic_call_black);
            AlertDialog dlg = alert.Show();

            TextView messageText = (TextView)dlg.FindViewById(Android.Resource.Id.Message);
            messageText.TextSize = 11;
            Typeface font = Typeface.CreateFromAsset(this.Assets, "fonts/IRANSansMobile_Medium.ttf");
            messageText.SetTypeface(font, TypefaceStyle.Normal);
        }
    }
}
