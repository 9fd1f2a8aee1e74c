/*
 * Builds the blocked-feature message and the list of access levels from the two intent flags and
 * ZenvariaStoreActivity's shared price array. When the first price slot is -1, it fetches prices
 * in the background and rebuilds the list once they arrive. A tap on the list or on the store
 * button opens the store and closes this screen.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.Adapters;
using DraroVo.classes;

namespace DraroVo
{
    /// <summary>
    /// "Your access level lacks this": names the level that opens the screen the user tried (extra ZenvariaChat: the
    /// questions and chat, ZenvariaChild: the child's growth charts, else the "اوما بانو" tools) with the prices of
    /// the levels that include it, and leads to the store. It grants nothing.
    /// </summary>
    [Activity(Label = "سطح دسترسی", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BlockAccesActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.block_access);
            var GM = new GeneralMethods();
            bool chat = Intent.GetBooleanExtra("ZenvariaChat", false), child = Intent.GetBooleanExtra("ZenvariaChild", false);
            int[] prices = ZenvariaStoreActivity.ZenvariaPrices;
            string part = chat ? "پرسش از متخصصین و گفتگو در پرسش و پاسخ اوما" : child ? "نمودارهای رشد کودک" : "این بخش از اوما";
            string level = chat || child ? "اوما چت" : "اوما بانو";
            FindViewById<TextView>(Resource.Id.tvBlockTitle).Text = "محدودیت سطح دسترسی";
            FindViewById<TextView>(Resource.Id.tvBlockMessage).Text = GM.KindlyNameStartPersian + "، " + part + " برای کاربرانی فعال است که سطح دسترسی " + level +
                " را دارند. سطح دسترسی شما این امکان را ندارد؛ برای فعال کردن آن به فروشگاه اوما بروید.";
            // This is a function rather than an array so that the rebuild after the price fetch
            // reads the reassigned prices. The chat and child cases use price slots 1 and 2; the
            // other case uses slots 0, 4 and 2.
            Func<(string, int)[]> levels = () => chat || child
                ? new[] { ("اوما چت (تمدید سالانه)", prices[1]), ("اوما برگزیده", prices[2]) }
                : new[] { ("اوما بانو", prices[0]), ("اوما بانو دو ماهه", prices[4]), ("اوما برگزیده", prices[2]) };
            var list = FindViewById<ListView>(Resource.Id.lvBlockLevels);
            list.Adapter = new AccessLevelAdapter(this, levels());
            // A -1 in the first slot is taken to mean prices are not loaded yet. When GetPrices
            // returns false, the list keeps the values it was built with.
            if (prices[0] == -1)
                ThreadPool.QueueUserWorkItem(o => { if (APIMethodes.shared.GetPrices()) RunOnUiThread(() => { prices = ZenvariaStoreActivity.ZenvariaPrices; list.Adapter = new AccessLevelAdapter(this, levels()); }); });
            list.ItemClick += (sender, e) => OpenStore();
            FindViewById<Button>(Resource.Id.btBlockStore).Click += (sender, e) => OpenStore();
            FindViewById<LinearLayout>(Resource.Id.llBlockBack).Click += (sender, e) => Finish();
        }

        void OpenStore()
        {
            // Finishing here means that going back from the store skips this screen.
            StartActivity(typeof(ZenvariaStoreActivity));
            Finish();
        }
    }
}
