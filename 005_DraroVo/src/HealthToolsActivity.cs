// The health tools tab of ToolbarMainFragment: the kick counter, the body analyser (AnthropometryActivity), weight gain
// in pregnancy and the child's growth charts (behind the chat level, as from ParentingFragment).
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;

namespace DraroVo
{
    /// <summary>
    /// Portrait-only screen that hosts the shared top toolbar and one card per health tool.
    /// </summary>
    [Activity(Label = "ابزارهای سلامت", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class HealthToolsActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_health_tools);
            var trans = SupportFragmentManager.BeginTransaction();
            // The toolbar fragment goes into the toolbar_healthtools container under the tag
            // "ToolbarHealth", and it is committed before the card handlers are wired.
            trans.Add(Resource.Id.toolbar_healthtools, new ToolbarMainFragment(), "ToolbarHealth");
            trans.Commit();

            // Each unrestricted card opens its screen through Open, so every tool gets the same
            // slide animation.
            FindViewById<LinearLayout>(Resource.Id.llKickCounter).Click += (s, e) => Open(typeof(KickCounterActivity));
            FindViewById<LinearLayout>(Resource.Id.llAnthropometry).Click += (s, e) => Open(typeof(AnthropometryActivity));
            FindViewById<LinearLayout>(Resource.Id.llGainWeight).Click += (s, e) => Open(typeof(GainWeightPregnancyActivity));
            FindViewById<LinearLayout>(Resource.Id.llChildGrowth).Click += (s, e) =>
            {
                // ZenvariaChat is the static access flag that GeneralMethods.DetectAccess sets;
                // when it is false, the block screen opens instead, with the "ZenvariaChild" extra
                // and without the slide animation.
                if (MainActivity.ZenvariaChat)
                    Open(typeof(ChildGrowthActivity));
                else
                {
                    var intent = new Intent(this, typeof(BlockAccesActivity));
                    intent.PutExtra("ZenvariaChild", true);
                    StartActivity(intent);
                }
            };
        }

        /// <summary>
        /// Starts the given activity type from this screen, then overrides the transition for that
        /// launch.
        /// </summary>
        void Open(Type activity)
        {
            StartActivity(new Intent(this, activity));
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }
    }
}
