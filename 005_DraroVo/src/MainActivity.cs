/*
 * The launcher and hub (docs/missing.md 2.1). It loads the single PersonalInfo row into PInfo; with no
 * registered user (no row or no SerialNumber) it opens EnteranceActivity and closes. Otherwise it
 * shows the hub: the card of the user's status and the other home fragments, each in its container
 * of layoutMain. Its statics are the app-wide state that the other screens read.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "اوما", MainLauncher = true, Icon = "@drawable/ZenvariaLogo", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : AppCompatActivity
    {
        public static PersonalInfo PInfo { get; set; }
        public static Child ActiveChild { get; set; }
        /// <summary>Pregnancy week, set by PersonalInfo.PregnancyStartDay.</summary>
        public static int MyWeek { get; set; }
        /// <summary>Paid levels, set by GeneralMethods.DetectAccess.</summary>
        public static bool BanooAccess, ZenvariaChat;
        /// <summary>The home cards act only once the hub has started.</summary>
        public static bool allowFragment;
        public static bool MainIsActive, changeChild, CheckedStickers;
        public static int dpWidth, dpHeight;
        public static float DisplayDensity;

        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        MenstrualFragment menstrualFragment;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (string.IsNullOrEmpty(GeneralMethods.android_id))
                GeneralMethods.android_id = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
            PInfo = db.GetTableData<PersonalInfo>(Database.dbName).FirstOrDefault();
            if (string.IsNullOrEmpty(PInfo?.SerialNumber))
            {
                StartActivity(typeof(EnteranceActivity));
                Finish();
                return;
            }

            SetContentView(Resource.Layout.layoutMain);
            var metrics = Resources.DisplayMetrics;
            dpWidth = metrics.WidthPixels;
            dpHeight = metrics.HeightPixels;
            DisplayDensity = metrics.Density;
            ActiveChild = db.GetActiveChild();
            GM.DetectAccess("MainActivity");
            if (!File.Exists(Database.GetDbPath("ZenvariaDataInitial.db")))
                try { Database.CopyDatabaseFromAsset(this, "ZenvariaDataInitial.db"); } catch { }

            // The status card: 0 (cycle) is the only one in the build yet; 1 (pregnancy) and
            // 2 (parenting) come with their fragments.
            var transaction = SupportFragmentManager.BeginTransaction();
            if (PInfo.Status == (byte)Enums.EnumPersonalStatus.Provide)
                transaction.Add(Resource.Id.frmStatusCard, menstrualFragment = new MenstrualFragment(), "MenstrualMain");
            transaction.Commit();
            allowFragment = true;
        }

        protected override void OnResume()
        {
            base.OnResume();
            MainIsActive = true;
            if (MenstrualFragment.UpdateMenstrual && menstrualFragment != null)
            {
                MenstrualFragment.UpdateMenstrual = false;
                menstrualFragment.RefreshMenstrualRing();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            MainIsActive = false;
        }
    }
}
