/*
 * Two dialog fragments let the user toggle icons in a grid, with at most three selected at a time.
 * Each keeps the selected views' Ids in ListId. On close it turns them into numbers read from each
 * view's Tag and hands them to the CalendarActivity through SetimgMoods or SetimgPosition. The
 * mood dialog also shows each pick as a TextviewWithCloseButton chip in LinearKeywords. A third
 * dialog lists the stickers of one category, building its adapter on a worker thread, and on
 * request downloads every sticker file and records the stickers and the category through Database.
 * In the pickers, preselection runs from OnCreateView after the image fields are found, and
 * Dismiss relies on the view V built there.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using ImageViews.Rounded;
using DraroVo.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace DraroVo.classes
{
    /// <summary>
    /// Mood picker over seventeen RoundedImageView icons. At most three are selected at once. Each
    /// selection appears as a chip in LinearKeywords and is returned to the CalendarActivity when
    /// the dialog is dismissed.
    /// </summary>
    class DialogSelectMood : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        /// <summary>
        /// Android view Ids of the currently selected icons, in the order they were selected. These
        /// are not tag numbers; Dismiss converts them by looking each view up again.
        /// </summary>
        private List<int> ListId = new List<int>();
        RoundedImageView imgAngry, imgAsking, imgBeashamed, imgBored, imgCrying, imgDepressed, imgFun,
                         imgHappy, imgIndecisive, imgInLove, imgnaughty, imgNervous, imgReading,
                         imgSupperHappy, imgTroublemaker, imgWorry, imgMissYou;
        int IdClicked;
        CalendarActivity CX;
        /// <summary>
        /// Holds one chip per selected icon; imgClick finds chips to remove by scanning its
        /// children.
        /// </summary>
        LinearLayout LinearKeywords;
        GeneralMethods GM = new GeneralMethods();
        View V;

        /// <summary>
        /// Mood indexes to preselect, taken from the caller. Only the values 1 to 17 match a case
        /// in InitializeSelectedIcons; any other value is ignored.
        /// </summary>
        List<int> listIndex = new List<int>();

        public DialogSelectMood(CalendarActivity cx, List<int> listindex)
        {
            ListId.Clear();
            listIndex.Clear();
            CX = cx;
            // Keeps the caller's list object itself rather than a copy, so the cleared empty list
            // from the field initializer is dropped.
            this.listIndex = listindex;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Requesting a window feature only works before the dialog's content is set, which is
            // why it comes first in OnCreateView.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            V = inflater.Inflate(Resource.Layout.DialogSelectMood, container, false);
            imgAngry = V.FindViewById<RoundedImageView>(Resource.Id.imgAngry);
            imgAsking = V.FindViewById<RoundedImageView>(Resource.Id.imgAsking);
            imgBeashamed = V.FindViewById<RoundedImageView>(Resource.Id.imgBeashamed);
            imgBored = V.FindViewById<RoundedImageView>(Resource.Id.imgBored);
            imgCrying = V.FindViewById<RoundedImageView>(Resource.Id.imgCrying);
            imgDepressed = V.FindViewById<RoundedImageView>(Resource.Id.imgDepressed);
            imgFun = V.FindViewById<RoundedImageView>(Resource.Id.imgFun);
            imgHappy = V.FindViewById<RoundedImageView>(Resource.Id.imgHappy);
            imgIndecisive = V.FindViewById<RoundedImageView>(Resource.Id.imgIndecisive);
            imgInLove = V.FindViewById<RoundedImageView>(Resource.Id.imgInLove);
            imgnaughty = V.FindViewById<RoundedImageView>(Resource.Id.imgnaughty);
            imgNervous = V.FindViewById<RoundedImageView>(Resource.Id.imgNervous);
            imgReading = V.FindViewById<RoundedImageView>(Resource.Id.imgReading);
            imgSupperHappy = V.FindViewById<RoundedImageView>(Resource.Id.imgSupperHappy);
            imgTroublemaker = V.FindViewById<RoundedImageView>(Resource.Id.imgTroublemaker);
            imgMissYou = V.FindViewById<RoundedImageView>(Resource.Id.imgMissYou);
            imgWorry = V.FindViewById<RoundedImageView>(Resource.Id.imgWorry);

            // The close button goes through the overridden Dismiss, so the current selection is
            // reported back before the dialog closes.
            V.FindViewById<Button>(Resource.Id.btDismiss).Click += Bt_Click;
            LinearKeywords = V.FindViewById<LinearLayout>(Resource.Id.LinearKeywords);

            imgAngry.Click += imgClick;
            imgAsking.Click += imgClick;
            imgBeashamed.Click += imgClick;
            imgCrying.Click += imgClick;
            imgBored.Click += imgClick;
            imgDepressed.Click += imgClick;
            imgFun.Click += imgClick;
            imgHappy.Click += imgClick;
            imgIndecisive.Click += imgClick;
            imgInLove.Click += imgClick;
            imgnaughty.Click += imgClick;
            imgNervous.Click += imgClick;
            imgReading.Click += imgClick;
            imgSupperHappy.Click += imgClick;
            imgTroublemaker.Click += imgClick;
            imgWorry.Click += imgClick;
            imgMissYou.Click += imgClick;

            // Preselection has to follow the FindViewById calls above, because it writes border
            // colors on the image fields they fill.
            InitializeSelectedIcons();
            return V;
        }

        /// <summary>
        /// Maps each caller index to one icon through the fixed switch below. The icon gets the
        /// selected border color, a chip is added whose text is the part of its Tag after the first
        /// '-', and its view Id is recorded. Example: index 3 picks imgInLove, and a Tag of the
        /// form "n-label" gives the chip text "label". No count limit is checked here, so every
        /// listed index is applied.
        /// </summary>
        public void InitializeSelectedIcons()
        {
            foreach(int index in listIndex)
            {
                TextviewWithCloseButton text = new TextviewWithCloseButton(CX, false);
                switch (index)
                {
                    case 1:
                        imgnaughty.BorderColor = Color.ParseColor("#90a97cca");
                        // Split('-')[1] needs the Tag to contain a '-'; without one the index is
                        // out of range.
                        text.Text = imgnaughty.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgnaughty.Id);
                        break;
                    case 2:
                        imgHappy.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgHappy.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgHappy.Id);
                        break;
                    case 3:
                        imgInLove.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgInLove.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgInLove.Id);
                        break;
                    case 4:
                        imgFun.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgFun.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgFun.Id);
                        break;
                    case 5:
                        imgSupperHappy.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgSupperHappy.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgSupperHappy.Id);
                        break;
                    case 6:
                        imgReading.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgReading.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgReading.Id);
                        break;
                    case 7:
                        imgBeashamed.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgBeashamed.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgBeashamed.Id);
                        break;
                    case 8:
                        imgBored.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgBored.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgBored.Id);
                        break;
                    case 9:
                        imgIndecisive.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgIndecisive.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgIndecisive.Id);
                        break;
                    case 10:
                        imgDepressed.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgDepressed.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgDepressed.Id);
                        break;
                    case 11:
                        imgAngry.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgAngry.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgAngry.Id);
                        break;
                    case 12:
                        imgCrying.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgCrying.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgCrying.Id);
                        break;
                    case 13:
                        imgAsking.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgAsking.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgAsking.Id);
                        break;
                    case 14:
                        imgNervous.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgNervous.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgNervous.Id);
                        break;
                    case 15:
                        imgTroublemaker.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgTroublemaker.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgTroublemaker.Id);
                        break;
                    case 16:
                        imgWorry.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgWorry.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgWorry.Id);
                        break;
                    case 17:
                        imgMissYou.BorderColor = Color.ParseColor("#90a97cca");
                        text.Text = imgMissYou.Tag.ToString().Split('-')[1];
                        LinearKeywords.AddView(text);
                        ListId.Add(imgMissYou.Id);
                        break;
                }

            }

        }

        /// <summary>
        /// Button handler; routes through the override so the result is delivered.
        /// </summary>
        private void Bt_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
        /// <summary>
        /// For each selected view Id, finds the view in V and parses the text before the first '-'
        /// of its Tag as an int; a Tag "12-label" contributes 12. The list is passed to SetimgMoods
        /// in selection order before the fragment is actually dismissed. If nothing is selected, an
        /// empty list is passed.
        /// </summary>
        public override void Dismiss()
        {
            List<int> IconsTag = new List<int>();
            foreach (int item in ListId)
            {
                // int.Parse throws if the Tag's prefix is not an integer.
                IconsTag.Add(int.Parse(V.FindViewById<RoundedImageView>(item).Tag.ToString().Split('-')[0]));
            }
            CX.SetimgMoods(IconsTag);
            base.Dismiss();
        }

        /// <summary>
        /// Toggles one icon. A selected icon is removed from ListId, gets the unselected border
        /// color and loses its chip. An unselected icon is added only while fewer than three are
        /// selected.
        /// </summary>
        void imgClick(object sender, EventArgs e)
        {
            RoundedImageView img = sender as RoundedImageView;
            if (ListId.Contains(img.Id))
            {
                ListId.Remove(img.Id);
                img.BorderColor = Color.ParseColor("#90a1cb39");

                for (int i = 0; i < LinearKeywords.ChildCount; i++)
                {
                    if(LinearKeywords.GetChildAt(i) is TextviewWithCloseButton)
                    {
                        TextviewWithCloseButton text1 = LinearKeywords.GetChildAt(i) as TextviewWithCloseButton;
                        // Chips are matched by a substring test against the whole Tag string, not
                        // by equality with the label.
                        if (img.Tag.ToString().Contains(text1.Text))
                        {
                            LinearKeywords.RemoveViewAt(i);
                        }
                    }
                }
            }
            else
            {
                // With three icons already selected, a fourth click only shows a toast about the
                // limit; nothing else changes.
                if (ListId.Count >= 3)
                {
                    GM.CustomToast(CX, "حداکثر 3 حالت قابل انتخاب است.");
                    return;
                }
                ListId.Add(img.Id);
                img.BorderColor = Color.ParseColor("#90a97cca");

                TextviewWithCloseButton text = new TextviewWithCloseButton(CX, false);
                // Chip text follows the same Tag rule as InitializeSelectedIcons, so a chip
                // created here is found again by the substring test on deselection.
                text.Text = img.Tag.ToString().Split('-')[1];
                LinearKeywords.AddView(text);

            }
        }
    }

    /// <summary>
    /// Position picker over thirteen icons. It uses the same toggle rule and three-item cap as the
    /// mood picker, but shows no chips, and each Tag is a bare integer.
    /// </summary>
    class DialogSelectPosition : AndroidX.AppCompat.App.AppCompatDialogFragment
    {
        private List<int> ListId = new List<int>();
        RoundedImageView imgPosition1, imgPosition2, imgPosition3, imgPosition4, imgPosition5, imgPosition6, imgPosition7,
                         imgPosition8, imgPosition9, imgPosition10, imgPosition11, imgPosition12, imgPosition13;
        int IdClicked;
        CalendarActivity CX;
        GeneralMethods GM = new GeneralMethods();
        View V;
        /// <summary>
        /// The caller's list of positions to preselect, 1 to 13; it is kept by reference.
        /// </summary>
        List<int> listIndex = new List<int>();
        public DialogSelectPosition(CalendarActivity cx, List<int> listindex)
        {
            listIndex = listindex;
            CX = cx;
        }

        /// <summary>
        /// Index n marks imgPosition n (for n from 1 to 13) with the selected border and records
        /// its view Id; any other value does nothing. This must run after OnCreateView has found
        /// the views, which is why it is called there.
        /// </summary>
        public void InitializeSelectedIcons()
        {
            foreach (int index in listIndex)
            {
                new TextviewWithCloseButton(CX, false);
                switch (index)
                {
                    case 1:
                        imgPosition1.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition1.Id);
                        break;
                    case 2:
                        imgPosition2.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition2.Id);
                        break;
                    case 3:
                        imgPosition3.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition3.Id);
                        break;
                    case 4:
                        imgPosition4.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition4.Id);
                        break;
                    case 5:
                        imgPosition5.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition5.Id);
                        break;
                    case 6:
                        imgPosition6.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition6.Id);
                        break;
                    case 7:
                        imgPosition7.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition7.Id);
                        break;
                    case 8:
                        imgPosition8.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition8.Id);
                        break;
                    case 9:
                        imgPosition9.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition9.Id);
                        break;
                    case 10:
                        imgPosition10.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition10.Id);
                        break;
                    case 11:
                        imgPosition11.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition11.Id);
                        break;
                    case 12:
                        imgPosition12.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition12.Id);
                        break;
                    case 13:
                        imgPosition13.BorderColor = Color.ParseColor("#90a97cca");
                        ListId.Add(imgPosition13.Id);
                        break;

                }

            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            // Views are found in V and stored in the image fields, which the switch and Dismiss
            // then use.
            V = inflater.Inflate(Resource.Layout.DialogSelectPosition, container, false);
            imgPosition1 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition1);
            imgPosition2 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition2);
            imgPosition3 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition3);
            imgPosition4 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition4);
            imgPosition5 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition5);
            imgPosition6 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition6);
            imgPosition7 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition7);
            imgPosition8 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition8);
            imgPosition9 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition9);
            imgPosition10 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition10);
            imgPosition11 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition11);
            imgPosition12 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition12);
            imgPosition13 = V.FindViewById<RoundedImageView>(Resource.Id.imgPosition13);

            V.FindViewById<Button>(Resource.Id.btDismiss).Click += Bt_Click;

            imgPosition1.Click += imgClick;
            imgPosition2.Click += imgClick;
            imgPosition3.Click += imgClick;
            imgPosition4.Click += imgClick;
            imgPosition5.Click += imgClick;
            imgPosition6.Click += imgClick;
            imgPosition7.Click += imgClick;
            imgPosition8.Click += imgClick;
            imgPosition9.Click += imgClick;
            imgPosition10.Click += imgClick;
            imgPosition11.Click += imgClick;
            imgPosition12.Click += imgClick;
            imgPosition13.Click += imgClick;

            // Runs after the click handlers are attached; it only sets borders and ListId, so it
            // triggers no clicks.
            InitializeSelectedIcons();
            return V;
        }

        private void Bt_Click(object sender, EventArgs e)
        {
            Dismiss();
        }
        /// <summary>
        /// Parses each selected view's whole Tag as an int (a Tag "7" yields 7), passes the list to
        /// SetimgPosition, then closes the dialog.
        /// </summary>
        public override void Dismiss()
        {
            List<int> IconsTag = new List<int>();
            foreach (int item in ListId)
            {
                IconsTag.Add(int.Parse(V.FindViewById<RoundedImageView>(item).Tag.ToString()));
            }
            CX.SetimgPosition(IconsTag);
            base.Dismiss();
        }
        void imgClick(object sender, EventArgs e)
        {
            RoundedImageView img = sender as RoundedImageView;
            if (ListId.Contains(img.Id))
            {
                ListId.Remove(img.Id);
                // Deselected position icons get a grey border, a different color from the mood
                // picker's unselected one.
                img.BorderColor = Color.ParseColor("#99999999");
            }
            else
            {
                // Same cap as the mood picker: at most three positions can be selected.
                if (ListId.Count >= 3)
                {
                    GM.CustomToast(CX, "حداکثر 3 حالت قابل انتخاب است.");
                    return;
                }
                ListId.Add(img.Id);
                img.BorderColor = Color.ParseColor("#90a97cca");
            }
        }

    }

    /// <summary>
    /// Shows the stickers of one category and lets the user download the whole category when the
    /// access rules allow it.
    /// </summary>
    class DialogStickers : DialogFragment
    {
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();
        Activity CX;
        private string folderpath;
        /// <summary>
        /// Stickers arranged as arrays; both the adapter and the download loop walk each array in
        /// turn.
        /// </summary>
        private List<Sticker[]> liststickers;
        private StickersCategory StickerCat;
        public string StickerText { get; }
        public string StickerCatId { get; }
        LinearLayout LinearKeywords;
        View V;
        private StickerLoaderAdapter adapter;
        /// <summary>
        /// Set in OnDestroy. It is read on the UI thread to throw away an adapter that finishes
        /// building after the dialog is gone.
        /// </summary>
        private bool destroyed;

        /// <summary>
        /// Copies the folder path, title text and id from the category up front; later code reads
        /// these fields instead of the category.
        /// </summary>
        public DialogStickers(Activity cx, StickersCategory stickercat, List<Sticker[]> liststickers)
        {
            CX = cx;
            folderpath = stickercat.CategoryPath;
            this.liststickers = liststickers;
            this.StickerText = stickercat.CategoryText;
            StickerCatId = stickercat.id.ToString();
            StickerCat = stickercat;
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            V = inflater.Inflate(Resource.Layout.DialogStickers, container, false);
            ListView listview1 = V.FindViewById<ListView>(Resource.Id.listview1);
            V.FindViewById<TextView>(Resource.Id.txtSTitle).Text = StickerText;

            // The adapter is built on a pool thread. Only the hand-off to the ListView is posted
            // back to the UI thread, where views may be touched.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                var newAdapter = new StickerLoaderAdapter(CX, this, folderpath, StickerCat, liststickers);
                CX.RunOnUiThread(() =>
                {
                    // This check and OnDestroy both run on the UI thread, so the flag cannot
                    // change between the check and the assignment. An adapter that arrives late is
                    // disposed instead of being attached.
                    if (destroyed)
                    {
                        newAdapter.Dispose();
                        return;
                    }
                    adapter = newAdapter;
                    listview1.Adapter = adapter;
                });
            });

            var btnDownload = V.FindViewById<Button>(Resource.Id.btnDownload);
            // The button is hidden once the category Status is "Downloaded". Otherwise free
            // categories and users with BanooAccess get the plain download label, and everyone
            // else gets a label naming the access level needed.
            if (StickerCat.Status == "Downloaded")
                btnDownload.Visibility = ViewStates.Gone;
            else if (StickerCat.IsFree)
                btnDownload.Text = "دانلود استیکر";
            else if (!MainActivity.BanooAccess)
                btnDownload.Text = "دانلود برای سطح دسترسی اوما بانو";
            else
                btnDownload.Text = "دانلود استیکر";

            btnDownload.Click += BtDownload_Click;

            return V;
        }

        void BtDownload_Click(object sender, EventArgs e)
        {
            // The permission test matches the label rules above: access or a free category may
            // download, and every other user is sent to BlockAccesActivity.
            if (MainActivity.BanooAccess || StickerCat.IsFree)
            {
                AndroidX.AppCompat.App.AlertDialog.Builder dialog = new AndroidX.AppCompat.App.AlertDialog.Builder(CX);
                dialog.SetView(Resource.Layout.downloadingdialog);
                AndroidX.AppCompat.App.AlertDialog alert = dialog.Create();
                // The progress dialog is shown on the UI thread before the work starts, and it is
                // dismissed only in the UI callback posted at the end.
                alert.Show();
                // Incremented on the worker thread and read in the UI callback that is posted
                // after the loop finishes, so the callback sees the final total.
                int errorcount = 0;
                ThreadPool.QueueUserWorkItem((state) =>
                {
                    foreach (Sticker[] list in liststickers)
                    {
                        int count = list.Count();
                        for (int i = 0; i < count; i++)
                        {
                            // Each file is saved into FilesDir/stickers/<category id> under its
                            // sticker name plus ".svg". It is fetched from the category path plus
                            // the same file name.
                            string imagepath = Application.Context.FilesDir.AbsolutePath + "/stickers/" + StickerCatId;
                            if (!GM.DownloadSticker(folderpath + "/" + list[i].Name + ".svg", imagepath, list[i].Name + ".svg"))
                            {
                                errorcount++;
                            }
                            else
                            {
                                // Only stickers whose download succeeded get a database row;
                                // failed ones are just counted.
                                db.InserToTable(list[i], "ZenvariaData.db");
                            }
                        }
                    }
                    // Up to four failures still count as success. With 20 stickers and 4 failures,
                    // the category is marked Downloaded and saved. With 5 failures, Status is left
                    // unchanged and nothing is saved for the category.
                    if (errorcount < 5)
                    {
                        StickerCat.Status = "Downloaded";
                        db.InserToTable(StickerCat, "ZenvariaData.db");
                    }
                    CX.RunOnUiThread(() =>
                    {
                        alert.Dismiss();
                        if (errorcount >= 5)
                        {
                            GM.CustomToast(CX, "دانلود برخی از استیکرها ناموفق بود، دوباره تلاش کنید");
                        }
                        else
                        {
                            GM.CustomToast(CX, "استیکرها با موفقیت از سرور اوما بارگذاری شد");
                        }

                        // Lets an image editor host refresh its sticker toolbar, whether or not
                        // the download fully succeeded.
                        if (CX is ImageEditorActivity)
                        {
                            (CX as ImageEditorActivity).UpdateToolbarSticker();
                        }
                        // After a batch with five or more failures the dialog stays open, so the
                        // download button can be pressed again.
                        if (errorcount < 5)
                            Dismiss();
                    });
                });
            }
            else
            {
                Activity.StartActivity(typeof(BlockAccesActivity));
            }

        }
        /// <summary>
        /// Sizes the shown window to 80% of the screen width and 70% of its height; for example, a
        /// 1080×2340 screen gives 864×1638 after the int casts.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            Window window = Dialog.Window;
            DisplayMetrics dm = Resources.DisplayMetrics;
            window.SetLayout((int)(dm.WidthPixels * 0.8), (int)(dm.HeightPixels * 0.7));
            window.SetGravity(GravityFlags.CenterVertical);
            // Replaces the gravity set on the line above, so the window ends up centered both
            // ways.
            window.SetGravity(GravityFlags.Center);
        }

        /// <summary>
        /// Marks the dialog destroyed before disposing, so a pending adapter post sees the flag and
        /// disposes its own adapter.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            destroyed = true;
            adapter?.Dispose();
        }
    }
}
