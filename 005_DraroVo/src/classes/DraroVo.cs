/*
 * Holds two infinite-scroll RecyclerView adapters with their view holders, plus a fragment that
 * shows week-by-week pregnancy information. The post adapter fills each Post row from its fields.
 * It shows a local bitmap when one decodes, and otherwise starts an FFImageLoading job whose
 * handle lives in the view holder, so that rebinding and recycling can cancel it. Its next pages
 * come from APIMethodes according to the owning PostActivity's StatusPost. The fragment keeps a
 * zero-based week SeekBar as its central state: moving it fills the week views from
 * GeneralMethods.FillMainLayout through a worker thread and the UI thread while a progress dialog
 * is shown, and the week card handlers read the selected week from it. The public message adapter
 * binds sender, text and an avatar fetched by URL, and pages through APIMethodes in the same way.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using FFImageLoading;
using FFImageLoading.Work;
using DraroVo.classes;
using DraroVo.Models;
using static DraroVo.Models.Enums;
using System;
using System.Collections.Generic;
using System.Threading;

namespace DraroVo.classes
{
    /// <summary>
    /// Adapter for post rows. Rows are created by GetViewHolder, filled by DoBindViewHolder and
    /// cleared by OnViewRecycled. The image job stored on each PostViewHolder ties those three
    /// together.
    /// </summary>
    internal class PostListAdapater : InfiniteScrollRecyclerViewAdapter<Post>
    {
        /// <summary>
        /// View tag keys. SetTag with a key requires an application resource id, so layout ids are
        /// reused as keys. KEY_IMG_TOKEN marks which load currently owns the ImageView, and
        /// KEY_IMG_URL records the URL once that load finishes.
        /// </summary>
        static readonly int KEY_IMG_TOKEN = Resource.Id.zzImageToken;
        static readonly int KEY_IMG_URL = Resource.Id.zzImageUrl;


        /// <summary>
        /// Null when the context passed in is not a PostActivity. LoadMoreItems reads StatusPost
        /// and CategoryId from it, so paging depends on that context.
        /// </summary>
        PostActivity ThisPostActivity;
        public event EventHandler<Post> ItemClick;
        GeneralMethods GM = new GeneralMethods();
        public PostListAdapater(AndroidX.RecyclerView.Widget.RecyclerView recyclerView, Android.Content.Context _context)
            : base(recyclerView)
        {
            ThisPostActivity = _context as PostActivity;
        }

 
        /// <summary>
        /// Puts an ImageView back to a neutral state before a new bind. The pending load is
        /// cancelled, with any cancel exception ignored, and the job reference is cleared in
        /// finally so it is null even if Cancel throws. The placeholder is drawn if asked, both
        /// tags are cleared and the view is made visible.
        /// </summary>
        void Reset(ImageView iv, ref IScheduledWork job, bool setPlaceholder = true)
        {
            try { job?.Cancel(); } catch { } finally { job = null; }
            if (setPlaceholder) iv.SetImageResource(Resource.Drawable.ImagePlacement);
            iv.SetTag(KEY_IMG_TOKEN, null);
            iv.SetTag(KEY_IMG_URL, null);
            iv.Visibility = Android.Views.ViewStates.Visible;
        }

        /// <summary>
        /// Starts a URL load into the view and returns its handle, cancelling any earlier job
        /// passed in. A fresh random UUID is stored in the token tag, and the Finish callback
        /// writes the URL tag only when the view still carries that same token. A load that
        /// finishes after the view was rebound or reset therefore leaves the newer state alone.
        /// Retry(3, 200) allows up to three retries 200 ms apart, and both placeholders are
        /// compiled resources named by the string arguments.
        /// </summary>
        IScheduledWork BindUrlSafe(ImageView iv, ref IScheduledWork job,string url,string loadingRes = "ImagePlacement",string errorRes = "ImagePlacement")
        {
            try { job?.Cancel(); } catch { } finally { job = null; }
            var token = Java.Util.UUID.RandomUUID().ToString();
            iv.SetTag(KEY_IMG_TOKEN, token);

            job = ImageService.Instance
                 .LoadUrl(url)
                .Retry(3, 200)
                 .FadeAnimation(false)
                 .LoadingPlaceholder(loadingRes, ImageSource.CompiledResource)
                 .ErrorPlaceholder(errorRes, ImageSource.CompiledResource)
                 .Finish(_ =>
                 {
                     // Compares the token captured in this closure with the one on the view now.
                     // Reset and OnViewRecycled clear the tag, so a finished load for an old
                     // binding finds a mismatch.
                     if (iv.GetTag(KEY_IMG_TOKEN)?.ToString() == token)
                         iv.SetTag(KEY_IMG_URL, url);
                 })
                 .Into(iv); 

            return job;
        }

        /// <summary>
        /// Binds in a fixed order: text fields first, then Reset so a reused row never shows the
        /// previous post's picture, then either the local bitmap or a network load. A local image
        /// that decodes returns early and no URL job starts. If decoding gives null, the code falls
        /// through to the picture URL.
        /// </summary>
        public override void DoBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            PostViewHolder vh = (PostViewHolder)holder;

            Post item = GetItem(position);
            // Stores the adapter position on the item itself, so code holding only the Post knows
            // its row.
            item.position = position;

            vh.Title.Text = item.Title ?? "";
            // A null body becomes an empty string before the HTML is converted to plain text, with
            // 150 passed to ConvertHtmlToText alongside it.
            vh.Definition.Text = GM.ConvertHtmlToText(item.Body ?? "", 150);
            vh.ViewCount.Text = item.VisitCount.ToString();
            vh.LikeCount.Text = item.LikeCount.ToString();
            vh.TimerPost.Text = GM.ConvertDateToPastTime(item.ModifyDate);

            Reset(vh.Image, ref vh.jobImage, true);

            if (!string.IsNullOrEmpty(item.LocalImage))
            {
                var bmp = GM.GetImageBitmapFromPath(item.LocalImage);
                if (bmp != null)
                {
                    vh.Image.SetImageBitmap(bmp);
                    return;
                }
            }

            var url = GeneralMethods.GetPostImageUrl(item.Picture);
            // Starts a load only for a non-empty URL; otherwise the placeholder from Reset stays.
            // The result is stored through both the ref parameter and the return value, so the
            // holder ends up with the new job either way.
            if (!string.IsNullOrEmpty(url))
                vh.jobImage = BindUrlSafe(vh.Image, ref vh.jobImage, url);
        }
        /// <summary>
        /// Every row inflates the same layout, matching ItemViewType's constant 0. The holder gets
        /// OnClick, so a tap reports the row position back to this adapter.
        /// </summary>
        public override RecyclerView.ViewHolder GetViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).
                         Inflate(Resource.Layout.RowPostList, parent, false);

            var vh = new PostViewHolder(view, OnClick);
            return vh;
        }
        /// <summary>
        /// One view type for all rows.
        /// </summary>
        protected override int ItemViewType(int position)
        {
            return 0;
        }

        /// <summary>
        /// Runs when a row is handed back for reuse. The pending image job is cancelled and
        /// dropped, the placeholder is drawn and both tags are cleared, so a later Finish callback
        /// of that load fails its token check. The base call runs last.
        /// </summary>
        public override void OnViewRecycled(Java.Lang.Object holderObj)
        {
            if (holderObj is PostViewHolder vh)
            {
                try { vh.jobImage?.Cancel(); } catch { }
                vh.jobImage = null;

                vh.Image.SetImageResource(Resource.Drawable.ImagePlacement);
                vh.Image.SetTag(KEY_IMG_TOKEN, null);
                vh.Image.SetTag(KEY_IMG_URL, null);
            }
            base.OnViewRecycled(holderObj);
        }

        /// <summary>
        /// Picks the page source from the activity's StatusPost. Stored yields null. All, Searching
        /// and Category each ask APIMethodes for 10 posts ordered by "id,desc", passing
        /// PostActivity.PaperCount; Searching adds the search subject and Category adds the
        /// activity's CategoryId. Any other status also yields null.
        /// </summary>
        protected override IEnumerable<Post> LoadMoreItems(int number)
        {
            switch (ThisPostActivity.StatusPost)
            {
                case PostActivity.StatusPostsEnum.Stored:
                    return null;
                case PostActivity.StatusPostsEnum.All:
                    return APIMethodes.shared.Get_Last_Post("id,desc", PostActivity.PaperCount, 10);
                case PostActivity.StatusPostsEnum.Searching:
                    return APIMethodes.shared.Get_Post_ByKeyword(PostActivity.SubjectSearching, "id,desc", PostActivity.PaperCount, 10);
                case PostActivity.StatusPostsEnum.Category:
                    return APIMethodes.shared.Get_PostsByCategory(ThisPostActivity.CategoryId, "id,desc", PostActivity.PaperCount, 10);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Turns a tapped position into its Post and raises ItemClick; with no subscribers nothing
        /// happens.
        /// </summary>
        void OnClick(int position)
        {
            var item = GetItem(position);
            ItemClick?.Invoke(this, item);
        }
    }

    /// <summary>
    /// Caches the row's child views once per inflated row, so binding does no lookups. A click on
    /// the whole row calls the listener with the holder's Position.
    /// </summary>
    public class PostViewHolder : RecyclerView.ViewHolder
    {
        public PostViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            Image = itemView.FindViewById<ImageView>(Resource.Id.post_image);
            Title = itemView.FindViewById<TextView>(Resource.Id.post_title);
            Definition = itemView.FindViewById<TextView>(Resource.Id.post_Definition);
            ViewCount = itemView.FindViewById<TextView>(Resource.Id.post_ViewCount);
            LikeCount = itemView.FindViewById<TextView>(Resource.Id.post_LikeCount);
            TimerPost = itemView.FindViewById<TextView>(Resource.Id.post_TimerPost);

            itemView.Click += (sender, e) => listener(Position);
        }
        public ImageView Image { get; }
        public TextView Title { get; }
        public TextView Definition { get; }
        public TextView ViewCount { get; }
        public TextView LikeCount { get; }
        public TextView TimerPost { get; }
        /// <summary>
        /// Handle of the image load now targeting Image. It is a public field so it can be passed
        /// by ref to Reset and BindUrlSafe and cancelled in OnViewRecycled.
        /// </summary>
        public IScheduledWork jobImage;
    }
    /// <summary>
    /// Pregnancy home screen fragment. Views are looked up in OnCreateView, and the pregnancy-only
    /// sections are shown or hidden from MainActivity.PInfo.Status. The zero-based seek bar
    /// position (week = Progress + 1) drives the text, images, checklist and video label, and is
    /// passed on by the week, checklist, video, sonography and fruit handlers.
    /// </summary>
    public class PregnancyMainFragment : AndroidX.Fragment.App.Fragment
    {
        LinearLayout LinearPregnancyWeek;
        LinearLayout LinearPregnancyWeek2;
        LinearLayout LinearBirth;
        LinearLayout linearLCheckList;
        ImageView imgvFruit;
        ImageView imgvSono;
        TextView tvDay;
        TextView tvWeek;
        TextView tvWeekText1;
        TextView tvWeekText2;
        TextView tvCheckList1;
        TextView tvCheckList2;
        TextView tvTerimester;
        TextView tvSono;
        TextView tvFruit;
        TextView tvIconWeek;
        TextView tvIconCheckList;
        TextView tvIconBirth;
        TextView tvBirth1;
        TextView tvBirth2;
        /// <summary>
        /// Used here only to count unchecked checklist items for a week.
        /// </summary>
        Database db = new Database();
        SeekBar seekbarWeek;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        Android.Net.Uri uri;
        LinearLayout LayoutPregnancy1;
        LinearLayout LayoutPregnancy2;
        FrameLayout LayoutPregnancy3;
        LinearLayout LayoutPregnancy4;
        GeneralMethods GM = new GeneralMethods();

        LinearLayout linearMenstrual;
        /// <summary>
        /// Non-cancelable progress dialog built in OnCreateView. The seek bar handler shows it and
        /// ChangeUIinProgress hides it once the week views are filled.
        /// </summary>
        AlertDialog.Builder builder;
        AlertDialog dialog;
        /// <summary>
        /// Setup order matters. The dialog exists before any handler can use it, and ShowChildBirth
        /// runs only for a pregnant status. Progress is assigned only after ProgressChanged is
        /// attached, so the assignment can make the handler fill the week views. For example, with
        /// MyWeek 12 the bar is set to 11 and the week handlers read week 12.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            builder = new AlertDialog.Builder(Activity);
            builder.SetCancelable(false);
            builder.SetView(Resource.Layout.progress);
            dialog = builder.Create();

            View view = inflater.Inflate(Resource.Layout.pregnanc_main, container, false);

            imgvFruit = view.FindViewById<ImageView>(Resource.Id.pregnancy_imgv_fruit);
            imgvSono = view.FindViewById<ImageView>(Resource.Id.pregnancy_imgv_sono);

            // The ClipToOutline assignments are wrapped so a failure here does not stop the rest
            // of the view setup.
            try
            {
                imgvSono.ClipToOutline = true;
                imgvFruit.ClipToOutline = true;
            }
            catch { }
            tvDay = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_day);
            tvWeek = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_week);
            tvWeekText1 = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_text_week_1);
            tvWeekText2 = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_text_week_2);

            LayoutPregnancy1 = view.FindViewById<LinearLayout>(Resource.Id.pregnancy_layout_1);
            LayoutPregnancy2 = view.FindViewById<LinearLayout>(Resource.Id.pregnancy_layout_2);
            LayoutPregnancy3 = view.FindViewById<FrameLayout>(Resource.Id.pregnancy_layout_3);
            LayoutPregnancy4 = view.FindViewById<LinearLayout>(Resource.Id.pregnancy_layout_4);

            tvCheckList1 = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_checklist_Mom);
            tvCheckList2 = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_checklist_Baby);
            tvTerimester = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_terimester);
            tvSono = view.FindViewById<TextView>(Resource.Id.pregnancy_sono_text);
            tvFruit = view.FindViewById<TextView>(Resource.Id.pregnancy_fruit_text);

            try
            {
                tvSono.ClipToOutline = true;
                tvFruit.ClipToOutline = true;
            }
            catch { }
            tvIconWeek = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_cal);
            tvIconCheckList = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_checklist);

            linearLCheckList = view.FindViewById<LinearLayout>(Resource.Id.linear_checklist);
            LinearPregnancyWeek = view.FindViewById<LinearLayout>(Resource.Id.linear_week1);
            view.FindViewById<LinearLayout>(Resource.Id.linear_vid).Click += LinearVid_Click;
            tvVideo = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_video);
            LinearPregnancyWeek2 = view.FindViewById<LinearLayout>(Resource.Id.linear_week2);
            LinearBirth = view.FindViewById<LinearLayout>(Resource.Id.linear_birth);
            tvIconBirth = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_flower);
            tvBirth1 = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_birth_1);
            tvBirth2 = view.FindViewById<TextView>(Resource.Id.pregnancy_txt_birth_2);
              
            seekbarWeek = view.FindViewById<SeekBar>(Resource.Id.seekbar_week);

            if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Pregnant)
                ShowChildBirth();

            LinearBirth.Click += LinearBirth_Click;
            LinearPregnancyWeek.Click += PregnancyWeek_Click;
            linearLCheckList.Click += LinearLCheckList_Click;
            imgvFruit.Click += imgvFruit_Click;
            imgvSono.Click += imgvSono_Click;
            seekbarWeek.ProgressChanged += seekbarWeek_ProgressChanged;
            // SeekBar positions start at 0 while weeks start at 1, hence the minus one.
            seekbarWeek.Progress = MainActivity.MyWeek - 1;

            // For any status other than pregnant, the four pregnancy layouts and the checklist,
            // week and birth cards are hidden, and MenstrualFragment.UpdateMenstrual is set to
            // false. Otherwise they are shown, and the profile photo, if loaded, is pushed to
            // MainActivity.
            if (MainActivity.PInfo.Status != (int)EnumPersonalStatus.Pregnant)
            {
                LayoutPregnancy1.Visibility = ViewStates.Gone;
                LayoutPregnancy2.Visibility = ViewStates.Gone;
                LayoutPregnancy3.Visibility = ViewStates.Gone;
                LayoutPregnancy4.Visibility = ViewStates.Gone;

                linearLCheckList.Visibility = ViewStates.Gone;
                LinearPregnancyWeek.Visibility = ViewStates.Gone;
                LinearBirth.Visibility = ViewStates.Gone;
                MenstrualFragment.UpdateMenstrual = false;
            }
            else
            {

                seekbarWeek.Progress = MainActivity.MyWeek - 1;
                LayoutPregnancy1.Visibility = ViewStates.Visible;
                LayoutPregnancy2.Visibility = ViewStates.Visible;
                LayoutPregnancy3.Visibility = ViewStates.Visible;
                LayoutPregnancy4.Visibility = ViewStates.Visible;

                linearLCheckList.Visibility = ViewStates.Visible;
                LinearPregnancyWeek.Visibility = ViewStates.Visible;
                LinearBirth.Visibility = ViewStates.Visible;

                var bm = GeneralMethods.ProfilePhoto;
                if (bm != null)
                    ((MainActivity)Activity).SetImageProfile(bm);


            }
            // The label gives the week as a word from NumberToLetter, taken from the bar so it
            // matches the week the video handler opens.
            tvVideo.Text = "مشاهده فیلم هفته " + GM.NumberToLetter(seekbarWeek.Progress + 1) + " بارداری";

            return view;
        }
        TextView tvVideo;
        /// <summary>
        /// Opens the video for the selected week. The URL is a base from GeneralMethods plus a path
        /// ending in "WP", the week number and ".mp4", so week 5 gives
        /// ".../uploads/media/video/WP5.mp4". AllowRefresh is set before the activity starts.
        /// </summary>
        private void LinearVid_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            var intent = new Intent(Activity, typeof(VideoSingleActivity));
            intent.PutExtra("urlVideo", GeneralMethods.ZenvariaCDN + "/uploads/media/video/WP" + (seekbarWeek.Progress + 1).ToString() + ".mp4");
            intent.PutExtra("title", "فیلم هفته " + GM.NumberToLetter(seekbarWeek.Progress + 1) + " بارداری");
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);

        }
        /// <summary>
        /// The calendar opens only with MainActivity.BanooAccess, brought to front if it is already
        /// running; without access the block screen opens instead. The checklist handler uses the
        /// same gate.
        /// </summary>
        private void LinearBirth_Click(object sender, EventArgs e)
        {
            if (MainActivity.BanooAccess)
            {
                GeneralMethods.AllowRefresh = true;
                var calendarActivity = new Intent(Activity, typeof(CalendarActivity));
                calendarActivity.AddFlags(ActivityFlags.ReorderToFront);
                StartActivity(calendarActivity);
                Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
            }
            else
            {
                base.Activity.StartActivity(typeof(BlockAccesActivity));
            }
        }

        private void LinearLCheckList_Click(object sender, EventArgs e)
        {
            if (MainActivity.BanooAccess)
            {
                GeneralMethods.AllowRefresh = true;
                Intent ChecklistActivity = new Intent(base.Activity, typeof(CheckListActivity));
                // The week is sent as a string, one more than Progress.
                ChecklistActivity.PutExtra("WeekNum", (seekbarWeek.Progress + 1).ToString());
                ChecklistActivity.PutExtra("BackActivity", "اومای من");
                StartActivity(ChecklistActivity);
                Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
            }
            else
            {

                base.Activity.StartActivity(typeof(BlockAccesActivity));
            }
        }

        private void PregnancyWeek_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            Intent WeekByWeekActivity = new Intent(base.Activity, typeof(WeekByWeekActivity));
            WeekByWeekActivity.PutExtra("WeekNum", (seekbarWeek.Progress + 1).ToString());
            WeekByWeekActivity.PutExtra("BackActivity", "اومای من");
            StartActivity(WeekByWeekActivity);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        private void imgvSono_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            var intent = new Intent(base.Activity, typeof(SonoAndImageActivity));
            // The sonography and fruit screens receive the raw zero-based Progress as an int,
            // unlike the checklist and week screens, which get Progress + 1 as a string.
            intent.PutExtra("Progress", seekbarWeek.Progress);
            base.Activity.StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }
        private void imgvFruit_Click(object sender, EventArgs e)
        {
            GeneralMethods.AllowRefresh = true;
            var intent = new Intent(base.Activity, typeof(FruitsActivity));
            intent.PutExtra("Progress", seekbarWeek.Progress);
            base.Activity.StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_right);
        }

        /// <summary>
        /// Lets other code resync the bar with MainActivity.MyWeek. Before OnCreateView has run the
        /// field is null and the call does nothing.
        /// </summary>
        public void SetSeekbarWeek()
        {
            if (seekbarWeek != null)
                seekbarWeek.Progress = MainActivity.MyWeek - 1;
        }

        /// <summary>
        /// Acts only for a pregnant status. The dialog is shown, and a worker thread calls
        /// FillMainLayout for week e.Progress + 1. It then posts ChangeUIinProgress to the UI
        /// thread, because views may only be touched there; that method calls FillMainLayout again
        /// and applies the results. The checklist and video label are updated here without waiting
        /// for the worker.
        /// </summary>
        private void seekbarWeek_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Pregnant)
            {

                int imgvSonoId = 0;
                int imgvFruitId = 0;
                int imgvuBackId = 0;

                string tvIconWeekText = "";
                string tvWeekText = "";
                string tvTerimesterText = "";
                string tvDayText = "";
                string tvSonoText = "";
                string tvFruitText = "";
                string tvWeekText1Text = "";
                string tvWeekText2Text = "";

                dialog.Show();
                Thread thread = new Thread(() =>
                {
                    GM.FillMainLayout(e.Progress + 1, out imgvSonoId, out imgvFruitId, out imgvuBackId, out tvIconWeekText, out tvWeekText, out tvTerimesterText, out tvDayText, out tvSonoText, out tvFruitText, out tvWeekText1Text, out tvWeekText2Text);
                    Activity.RunOnUiThread(() => ChangeUIinProgress(e, ref imgvSonoId, ref imgvFruitId, ref imgvuBackId, ref tvIconWeekText, ref tvWeekText, ref tvTerimesterText, ref tvDayText, ref tvSonoText, ref tvFruitText, ref tvWeekText1Text, ref tvWeekText2Text));
                });
                thread.Start();
                SetCheckListWeek(MainActivity.MyWeek);
                tvVideo.Text = "مشاهده فیلم هفته " + GM.NumberToLetter(seekbarWeek.Progress + 1) + " بارداری";
            }
        }

        /// <summary>
        /// Runs on the UI thread. Its ref parameters are overwritten by its own FillMainLayout
        /// call, so the values shown come from that call for e.Progress + 1. The dialog is hidden
        /// last.
        /// </summary>
        void ChangeUIinProgress(SeekBar.ProgressChangedEventArgs e, ref int imgvSonoId,
                                ref int imgvFruitId,
                                ref int imgvuBackId,
                                ref string tvIconWeekText,
                                ref string tvWeekText,
                                ref string tvTerimesterText,
                                ref string tvDayText,
                                ref string tvSonoText,
                                ref string tvFruitText,
                                ref string tvWeekText1Text,
                                ref string tvWeekText2Text)
        {
            GM.FillMainLayout(e.Progress + 1, out imgvSonoId, out imgvFruitId, out imgvuBackId, out tvIconWeekText, out tvWeekText, out tvTerimesterText, out tvDayText, out tvSonoText, out tvFruitText, out tvWeekText1Text, out tvWeekText2Text);

            imgvSono.SetImageResource(imgvSonoId);
            imgvFruit.SetImageResource(imgvFruitId);
            tvIconWeek.Text = tvIconWeekText;
            tvWeek.Text = tvWeekText;
            tvTerimester.Text = tvTerimesterText;
            tvDay.Text = tvDayText;
            tvSono.Text = tvSonoText;
            tvFruit.Text = tvFruitText;
            tvWeekText1.Text = tvWeekText1Text;
            tvWeekText2.Text = tvWeekText2Text;

            dialog.Hide();

        }

        /// <summary>
        /// The due date is the pregnancy start plus 279 days (7 × 40 − 1). A start year before 2000
        /// makes it return with the birth views untouched, and PregnancyStartDay must have a value.
        /// A future due date shows the days remaining. A due date at most 15 days past shows one
        /// message and a later one another: 10 days past takes the second branch, 20 days the
        /// third.
        /// </summary>
        public void ShowChildBirth()
        {
            if (MainActivity.PInfo.PregnancyStartDay.Value.Year < 2000) return;
            DateTime cBirthTime = MainActivity.PInfo.PregnancyStartDay.Value.AddDays(7 * 40 - 1);

            if (cBirthTime > DateTime.Today)
            {
                TimeSpan daysToBirth = cBirthTime.Subtract(DateTime.Today);
                tvBirth2.Text = "به زایمان شما " + daysToBirth.Days + " روز باقی مانده";
                tvBirth1.Text = "زمان زایمان: " + GM.MiladiToShamsiMonthName(cBirthTime);
                // The converted date is split on spaces and its first two pieces are shown on two
                // lines, so MiladiToShamsiMonthName must return at least two space-separated
                // parts.
                string[] birthsplit = GM.MiladiToShamsiMonthName(cBirthTime).Split(new char[] { ' ' }, StringSplitOptions.None);
                tvIconBirth.Text = birthsplit[0] + "\n" + birthsplit[1];
            }
            else
            {
                if (DateTime.Today.Subtract(cBirthTime).Days <= 15)
                {
                    tvBirth2.Text = "اگر فارغ شده اید تاریخ زایمان را وارد کنید";
                    tvBirth1.Text = "در همین روزها فارغ می شوید";
                    string[] birthsplit = GM.MiladiToShamsiMonthName(cBirthTime).Split(new char[] { ' ' }, StringSplitOptions.None);
                    tvIconBirth.Text = birthsplit[0] + "\n" + birthsplit[1];
                }
                else
                {
                    tvBirth2.Text = "روز زایمان خود را وارد نمایید";
                    tvBirth1.Text = "بارداری شما سپری شده است";
                    string[] birthsplit = GM.MiladiToShamsiMonthName(cBirthTime).Split(new char[] { ' ' }, StringSplitOptions.None);
                    tvIconBirth.Text = birthsplit[0] + "\n" + birthsplit[1];
                }
            }
        }


        /// <summary>
        /// The unchecked count always uses the week on the bar, Progress + 1. Zero shows one fixed
        /// text, otherwise the count followed by a newline. The lower message compares myweek with
        /// Progress: with the bar on week 12 (Progress 11), myweek 12 gives 12 &gt; 11 and shows
        /// the status message, while myweek 11 gives false and shows the other text.
        /// </summary>
        private void SetCheckListWeek(int myweek)
        {
            int uncheckedCount = db.GetCountUnCheckedCheclKistPregnancy(seekbarWeek.Progress + 1);
            if (uncheckedCount == 0)
                tvIconCheckList.Text = "تکمیل";
            else
                tvIconCheckList.Text = uncheckedCount + "\nمورد";

            tvCheckList1.Text = "چک لیست هفته " + GM.NumberToLetter(seekbarWeek.Progress + 1) + " بارداری";
            if (myweek > seekbarWeek.Progress)
            {

                if (uncheckedCount > 0) tvCheckList2.Text = "تعداد " + (uncheckedCount) + " مورد از چک لیست هنوز تیک نخورده است";
                else tvCheckList2.Text = "چک لیست این هفته به خوبی انجام شده است";

            }
            else
                tvCheckList2.Text = "تنها می توانید چک لیست هفته های بعدی را مشاهده نمایید";
        }

        /// <summary>
        /// For a pregnant status the checklist is first filled with MyWeek − 1. A pool thread then
        /// waits 150 ms and refills it on the UI thread with MyWeek, so the later call sets the
        /// final text.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            if (MainActivity.PInfo.Status == (int)EnumPersonalStatus.Pregnant)
            {
                SetCheckListWeek(MainActivity.MyWeek - 1);
                System.Threading.ThreadPool.QueueUserWorkItem((state) =>
                    {
                        Thread.Sleep(150);
                        base.Activity.RunOnUiThread(() => SetCheckListWeek(MainActivity.MyWeek));
                    });
            }
        }

    }
    /// <summary>
    /// Adapter for public message rows. Rows use one layout and one view type, and each page asks
    /// APIMethodes for the latest public messages.
    /// </summary>
    internal class PublicMessageListAdapater : InfiniteScrollRecyclerViewAdapter<PublicMessage>
    {
        PostActivity ThisPostActivity;
        public event EventHandler<PublicMessage> ItemClick;
        GeneralMethods GM = new GeneralMethods();
        public PublicMessageListAdapater(AndroidX.RecyclerView.Widget.RecyclerView recyclerView, Android.Content.Context _context)
            : base(recyclerView)
        {
            ThisPostActivity = _context as PostActivity;
        }

        /// <summary>
        /// A null item returns before any view is touched. The title is the optional prefix plus a
        /// space, then first name, last name, a colon and the title, so an empty prefix gives
        /// "First Last: Title".
        /// </summary>
        public override void DoBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder holder, int position)
        {
            var item = GetItem(position);
            if (item == null) return;
            item.position = position;

            ((PublicMessageViewHolder)holder).Title.Text = $"{(string.IsNullOrEmpty(item.Prefix) ? "" : item.Prefix + " ")}{item.Firstname} {item.Lastname}: {item.Title}";

            // Avatar paths longer than 9 characters lose their first 9, so a 20-character path
            // keeps its last 11. Shorter or empty paths give "" and no load starts. The request
            // asks for a 60 by 60 image through query parameters, and after up to three retries
            // falls back to the ProfileIcon3 resource.
            var cleanPath = !string.IsNullOrEmpty(item.Avatar) && item.Avatar.Length > 9 ? item.Avatar.Substring(9) : "";
            if(!string.IsNullOrEmpty(cleanPath))
            ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/img/?w=60&h=60&path=" + cleanPath)
                .ErrorPlaceholder("ProfileIcon3", FFImageLoading.Work.ImageSource.CompiledResource)
                .Retry(3, 200)
                .IntoAsync(((PublicMessageViewHolder)holder).SenderPhoto);

            ((PublicMessageViewHolder)holder).Definition.Text = GM.ConvertHtmlToText(item.Body, 150);
            ((PublicMessageViewHolder)holder).TimerPost.Text = GM.ConvertDateToPastTime(item.ModifyDate);
        }
        public override RecyclerView.ViewHolder GetViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).
                         Inflate(Resource.Layout.RowPublicMessageList, parent, false);

            var vh = new PublicMessageViewHolder(view, OnClick);
            return vh;
        }
        protected override int ItemViewType(int position)
        {
            return 0;
        }

        /// <summary>
        /// Each page asks for 10 messages, passing PostListMessageActivity.CountShow.
        /// </summary>
        protected override IEnumerable<PublicMessage> LoadMoreItems(int number)
        {
            return APIMethodes.shared.Get_Last_PublicMessages(PostListMessageActivity.CountShow, 10);
        }

        void OnClick(int position)
        {
            var item = GetItem(position);
            ItemClick?.Invoke(this, item);
        }
    }

    /// <summary>
    /// Caches the sender photo and text views. A row click reports AdapterPosition to the adapter's
    /// OnClick.
    /// </summary>
    public class PublicMessageViewHolder : RecyclerView.ViewHolder
    {
        public PublicMessageViewHolder(View itemView, Action<int> listener) : base(itemView)
        {
            SenderPhoto = itemView.FindViewById<ImageView>(Resource.Id.publicmessage_image);
            Title = itemView.FindViewById<TextView>(Resource.Id.publicmessage_title);
            Definition = itemView.FindViewById<TextView>(Resource.Id.publicmessage_Definition);
            TimerPost = itemView.FindViewById<TextView>(Resource.Id.post_TimerPost);

            itemView.Click += (sender, e) => listener(AdapterPosition);
        }
        public ImageView SenderPhoto { get; }
        public TextView Title { get; }
        public TextView Definition { get; }
        public TextView TimerPost { get; }
    }

}
