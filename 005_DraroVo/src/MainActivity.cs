/*
 * The launcher and hub. It loads the single PersonalInfo row into PInfo; with no
 * registered user (no row or no SerialNumber) it opens EnteranceActivity and closes. Otherwise it
 * shows the hub: the card of the user's status (cycle, pregnancy or parenting), the unread answers,
 * new posts, the partner-site cards, the profile form (InfoFragment "MainInfo") and the bottom
 * toolbar, each in its container of layoutMain. It receives the results of the screens that those
 * fragments start, starts the polling service and retries what the push service left pending. Its
 * statics are the app-wide state that the other screens read.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.classes.Enums;
using DraroVo.Models;

namespace DraroVo
{
    /// <summary>
    /// Entry point of the app; SingleTop reuses the running instance when it is relaunched while on
    /// top, instead of creating a new one.
    /// </summary>
    [Activity(Label = "اوما", MainLauncher = true, Icon = "@drawable/ZenvariaLogo", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : AppCompatActivity
    {
        /// <summary>
        /// The loaded profile row that InfoActivity and the other screens read and update in place.
        /// </summary>
        public static PersonalInfo PInfo { get; set; }
        public static Child ActiveChild { get; set; }
        /// <summary>Pregnancy week, set by PersonalInfo.PregnancyStartDay.</summary>
        public static int MyWeek { get; set; }
        /// <summary>Paid levels, set by GeneralMethods.DetectAccess.</summary>
        public static bool BanooAccess, ZenvariaChat;
        /// <summary>The home cards act only once the hub has started.</summary>
        public static bool allowFragment;
        /// <summary>
        /// MainIsActive is true between OnResume and OnPause; setting changeChild elsewhere makes
        /// the next OnResume run ChildrenChanged.
        /// </summary>
        public static bool MainIsActive, changeChild, CheckedStickers;
        /// <summary>
        /// These hold pixel counts from DisplayMetrics, and DisplayDensity converts them, e.g. 1080
        /// px at density 3 is 360 dp.
        /// </summary>
        public static int dpWidth, dpHeight;
        public static float DisplayDensity;

        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        MenstrualFragment menstrualFragment;
        PregnancyMainFragment pregnancyFragment;
        ParentingFragment parentingFragment;
        InfoFragment infoFragment;
        /// <summary>
        /// The status whose card is on screen, compared with PInfo.Status to decide whether the
        /// card must be replaced.
        /// </summary>
        byte? shownStatus;
        /// <summary>
        /// Ensures the delayed end of the form's initial loading is posted only on the first
        /// resume.
        /// </summary>
        bool infoLoaded;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The device id is cached in a static, so it is read only once per process.
            if (string.IsNullOrEmpty(GeneralMethods.android_id))
                GeneralMethods.android_id = Settings.Secure.GetString(ContentResolver, Settings.Secure.AndroidId);
            PInfo = db.GetTableData<PersonalInfo>(Database.dbName).FirstOrDefault();
            if (string.IsNullOrEmpty(PInfo?.SerialNumber))
            {
                StartActivity(typeof(EnteranceActivity));
                Finish();
                // The return comes before the layout and fragments are set up, so infoFragment
                // stays null and OnResume returns early.
                return;
            }

            SetContentView(Resource.Layout.layoutMain);
            var metrics = Resources.DisplayMetrics;
            dpWidth = metrics.WidthPixels;
            dpHeight = metrics.HeightPixels;
            DisplayDensity = metrics.Density;
            ActiveChild = db.GetActiveChild();
            GM.DetectAccess("MainActivity");
            // The initial data database is copied from the assets only when absent, and a failed
            // copy is swallowed, so the app carries on without it.
            if (!File.Exists(Database.GetDbPath("ZenvariaDataInitial.db")))
                try { Database.CopyDatabaseFromAsset(this, "ZenvariaDataInitial.db"); } catch { }

            infoFragment = new InfoFragment();
            infoFragment.OnSaveInfo += InfoFragment_OnSaveInfo;
            // The handler moves the update onto the UI thread, so the event may be raised from any
            // thread.
            infoFragment.OnServerChanegdProfileImage += (sender, e) => RunOnUiThread(() => SetImageProfile(GeneralMethods.ProfilePhoto));
            var transaction = SupportFragmentManager.BeginTransaction();
            // StatusCard also records shownStatus and which card field holds the fragment.
            transaction.Add(Resource.Id.frmStatusCard, StatusCard(), "StatusCard");
            transaction.Add(Resource.Id.frmAnswerNotifications, new AnswerNotificationsFragment(), "AnswerNotifications");
            transaction.Add(Resource.Id.frmNewPost, new NewPostFragment(), "NewPost");
            transaction.Add(Resource.Id.frmDiet, new DietFragment(), "Diet");
            transaction.Add(Resource.Id.frmGym, new GymFragment(), "Gym");
            transaction.Add(Resource.Id.frmShopping, new ShoppingFragment(), "Shopping");
            transaction.Add(Resource.Id.frmInfo, infoFragment, "MainInfo");
            transaction.Add(Resource.Id.frmToolbar, new ToolbarMainFragment(), "ToolbarMain");
            // All the home cards, the form and the toolbar are added in one transaction.
            transaction.Commit();

            GM.RunZenvariaService(this);
            // Prices are fetched on a pool thread, and nothing here waits for them.
            System.Threading.ThreadPool.QueueUserWorkItem(o => APIMethodes.shared.GetPrices());
            ZenvariaFirebaseMessagingService.CreateNotificationChannel(this);
            if (GeneralMethods.UseFirebaseNotifications)
                ZenvariaFirebaseMessagingService.RequestAndSendCurrentToken();
            // The notification channel is created before the token request and the retry of
            // pending syncs, since on Android 8 and later notifications need a channel.
            ZenvariaFirebaseMessagingService.ProcessPendingSyncs(this);
            // Set last, so the home cards act only after every step above has run.
            allowFragment = true;
        }

        /// <summary>The card of PInfo.Status: pregnancy (1), parenting (2), else the menstrual cycle.</summary>
        AndroidX.Fragment.App.Fragment StatusCard()
        {
            // All three fields are cleared, so only the one matching shownStatus is non-null; the
            // callers test these fields to know which card is shown.
            menstrualFragment = null;
            pregnancyFragment = null;
            parentingFragment = null;
            shownStatus = PInfo.Status;
            // A null Status or any value other than the two named cases falls to the menstrual
            // card.
            switch (PInfo.Status)
            {
                case (byte)Enums.EnumPersonalStatus.Pregnant:
                    return pregnancyFragment = new PregnancyMainFragment();
                case (byte)Enums.EnumPersonalStatus.NewBorn:
                    return parentingFragment = new ParentingFragment();
                default:
                    return menstrualFragment = new MenstrualFragment();
            }
        }

        void ShowStatusCard()
        {
            // Replace removes the old card in that container, and the new one takes the same tag.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frmStatusCard, StatusCard(), "StatusCard").Commit();
        }

        void InfoFragment_OnSaveInfo(object sender, int? preStatus)
        {
            ActiveChild = db.GetActiveChild();
            // A status changed by the save gets a new card. Otherwise the shown card refreshes in
            // place: the pregnancy week and birth, or the menstrual ring only when its flag is
            // set; the parenting card is not refreshed here.
            if (PInfo.Status != shownStatus)
                ShowStatusCard();
            else if (pregnancyFragment != null)
            {
                pregnancyFragment.SetSeekbarWeek();
                pregnancyFragment.ShowChildBirth();
            }
            else if (menstrualFragment != null && MenstrualFragment.UpdateMenstrual)
            {
                // The flag is cleared before refreshing, so OnResume does not repeat the refresh.
                MenstrualFragment.UpdateMenstrual = false;
                menstrualFragment.RefreshMenstrualRing();
            }
            GM.CustomToast(this, "اطلاعات با موفقیت ذخیره شد");
        }

        /// <summary>Shows a new profile photo on the profile card.</summary>
        public void SetImageProfile(Bitmap bitmap)
        {
            // The form's view is null before it is created or after it is destroyed, and a null
            // bitmap is ignored.
            if (bitmap != null && infoFragment?.View != null)
                infoFragment.SetImageProfile(bitmap);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Cancelled or failed results are ignored for every request.
            if (resultCode != Result.Ok)
                return;
            switch (requestCode)
            {
                case (int)HubRequest.ProfilePhoto:
                    SetImageProfile(GeneralMethods.ProfilePhoto);
                    break;
                case (int)HubRequest.AlbumCover:
                    // The album cover lives in the app's private files directory; when it is
                    // missing, the placeholder image is shown.
                    var cover = System.IO.Path.Combine(FilesDir.AbsolutePath, "AlbumChild.png");
                    // Nothing happens unless the parenting card is shown and its image view
                    // exists.
                    if (parentingFragment?.imgPreTake == null)
                        break;
                    if (File.Exists(cover))
                        parentingFragment.imgPreTake.SetImageBitmap(GM.GetImageBitmapFromPath(cover));
                    else
                        parentingFragment.imgPreTake.SetImageResource(Resource.Drawable.ImagePlacement);
                    break;
                case (int)HubRequest.FirstChild:
                case (int)Enums.ActivityResults.ChildrenActivity:
                    // Both requests take the same path, and a null data intent counts as no
                    // RemoveParenting.
                    ChildrenChanged(data?.GetBooleanExtra("RemoveParenting", false) ?? false);
                    break;
            }
        }

        /// <summary>After the children screens: leave parenting, or show the (new) active child.</summary>
        void ChildrenChanged(bool removeParenting)
        {
            ActiveChild = db.GetActiveChild();
            // Example: the last child is deleted while the status is NewBorn. ActiveChild is null,
            // so the status becomes Provide, ChildBirth is cleared, the row is saved, and the card
            // is replaced.
            if (!removeParenting && ActiveChild == null && PInfo.Status == (byte)Enums.EnumPersonalStatus.NewBorn)
            {
                PInfo.Status = (byte)Enums.EnumPersonalStatus.Provide;
                PInfo.ChildBirth = null;
                db.InsertOrUpdateTable(PInfo, Database.dbName);
                removeParenting = true;
            }
            // Leaving parenting or any status change rebuilds the card and the whole form;
            // otherwise only the parenting card and the form's child section are refreshed.
            if (removeParenting || PInfo.Status != shownStatus)
            {
                ShowStatusCard();
                infoFragment?.refresh();
            }
            else
            {
                parentingFragment?.Refresh();
                infoFragment?.RefreshChild();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A null form means OnCreate redirected, so none of the resume work applies.
            if (infoFragment == null)
                return;
            MainIsActive = true;
            if (!infoLoaded)
            {
                // The form's spinners report their first selections once laid out; after that, changes are the user's.
                infoLoaded = true;
                new Handler(Looper.MainLooper).PostDelayed(() => { if (infoFragment != null) infoFragment.initialloading = false; }, 500);
            }
            // Other screens may change PInfo.Status while the hub is in the background, so the
            // card is checked again here.
            if (PInfo.Status != shownStatus)
                ShowStatusCard();
            if (MenstrualFragment.UpdateMenstrual && menstrualFragment != null)
            {
                MenstrualFragment.UpdateMenstrual = false;
                menstrualFragment.RefreshMenstrualRing();
            }
            if (changeChild)
            {
                changeChild = false;
                ChildrenChanged(false);
            }
            if (GeneralMethods.AllowRefresh)
            {
                // AllowRefresh is a one-shot flag: it is cleared first, then access levels, answer
                // notifications and the pregnancy week are recomputed.
                GeneralMethods.AllowRefresh = false;
                GM.DetectAccess("MainActivity");
                AnswerNotificationsFragment.RefreshAnswerNotification();
                pregnancyFragment?.SetSeekbarWeek();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Cleared here, so the other screens see the hub as inactive until the next OnResume.
            MainIsActive = false;
        }
    }
}
