using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.classes.Requests;

namespace DraroVo
{
    /// <summary>
    /// A private visit costs more credit than the user has: shows the price (60% with "اوما چت") and the credit, and
    /// opens the purchase page of the site for the rest, as the store does. Buying happens there, never here.
    /// </summary>
    [Activity(Label = "ویزیت خصوصی", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AskingPrivateActivity : AppCompatActivity
    {
        readonly GeneralMethods GM = new GeneralMethods();
        TextView tvMessage;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.asking_private);
            tvMessage = FindViewById<TextView>(Resource.Id.tvAskingPrivateMessage);
            FindViewById<Button>(Resource.Id.btAskingPrivatePay).Click += (sender, e) =>
                StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(LicensePage.Url(MainActivity.PInfo.UserName, "PrivateVisit"))));
            FindViewById<LinearLayout>(Resource.Id.llAskingPrivateBack).Click += (sender, e) => Finish();
            ShowCredit();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
            // Back from the purchase page: read the credit again.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                try { APIMethodes.shared.GetUserAccesAndCredit(); } catch { }
                RunOnUiThread(ShowCredit);
            });
        }

        void ShowCredit()
        {
            int price = ZenvariaStoreActivity.ZenvariaPrices[3];
            if (MainActivity.ZenvariaChat)
                price = (int)(price * 0.6);
            double credit = MainActivity.PInfo.UserCredit ?? 0;
            if (price < 0)
                tvMessage.Text = "هزینه ویزیت خصوصی از سرور اوما دریافت نشد، ارتباط با اینترنت خود را بررسی نمایید.";
            else if (credit >= price)
                tvMessage.Text = GM.KindlyNameStartPersian + ("، اعتبار اومایی شما (" + credit + " تومان) برای ثبت پرسش خصوصی کافی است.").toPersianNumber();
            else
                tvMessage.Text = GM.KindlyNameStartPersian + ("، هزینه هر ویزیت خصوصی " + price + " تومان و اعتبار اومایی شما " + credit +
                    " تومان است. برای ثبت پرسش خصوصی، " + (price - credit) + " تومان به اعتبار خود بیفزایید.").toPersianNumber();
        }
    }
}
