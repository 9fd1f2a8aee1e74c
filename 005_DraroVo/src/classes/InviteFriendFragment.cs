/*
 * Builds the invitation card: a text naming the user as introducer with the reward from
 * ZenvariaStoreActivity.ZenvariaPrices[5], and a share button that opens a chooser for a
 * plain-text message. The invite count is fetched on a pool thread, parsed with
 * ZenvariaJsonResult, and written back on the UI thread.
 */
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraroVo.classes.APIPath;

namespace DraroVo.classes
{
    /// <summary>
    /// The store's invitation card: how many friends joined naming this user as their introducer (GetFriendInvited),
    /// the credit an invitation earns, and a share of the app with the user's name as introducer.
    /// </summary>
    public class InviteFriendFragment : AndroidX.Fragment.App.Fragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.invite_friend, container, false);
            var tvCount = view.FindViewById<TextView>(Resource.Id.tvInviteCount);
            string username = MainActivity.PInfo?.UserName;
            // With a reward of zero or less, the text ends with a plain period and leaves out the
            // credit clause.
            int reward = ZenvariaStoreActivity.ZenvariaPrices[5];
            view.FindViewById<TextView>(Resource.Id.tvInviteText).Text = "دوستان خود را به اوما دعوت کنید تا هنگام ثبت نام، نام کاربری شما (" + username +
                ") را به عنوان معرف وارد کنند" + (reward > 0 ? "؛ با هر دعوت موفق " + reward.ToString().toPersianNumber() + " تومان اعتبار اومایی می گیرید." : ".");
            view.FindViewById<Button>(Resource.Id.btInviteShare).Click += (sender, e) =>
            {
                var share = new Intent(Intent.ActionSend);
                share.SetType("text/plain");
                share.PutExtra(Intent.ExtraText, "اپلیکیشن اوما را نصب کنید و هنگام ثبت نام، " + username + " را به عنوان معرف وارد نمایید.");
                StartActivity(Intent.CreateChooser(share, "دعوت از دوستان"));
            };
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var reply = ZenvariaJsonResult.Parse(APIMethodes.shared.GetFriendInvited());
                // If the fragment is no longer attached, Activity is null and the result is
                // dropped. A non-numeric reply has a null Code, and null >= 0 is false, so it
                // shows the failure text like "-2" does. A reply of "3" shows the count in Persian
                // digits.
                Activity?.RunOnUiThread(() => tvCount.Text = reply.Code >= 0
                    ? ("تاکنون " + reply.Code + " نفر با دعوت شما به اوما پیوسته اند.").toPersianNumber()
                    : "تعداد دعوت های شما دریافت نشد.");
            });
            return view;
        }
    }
}
