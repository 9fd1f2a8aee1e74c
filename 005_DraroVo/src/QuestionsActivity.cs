/*
 * Runs the question-and-answer screen. It shows lists of questions fetched from the server in
 * pages of ten, a form for asking or editing a question, a keyword search mode, and a notification
 * mode that lists questions stored in the local database. Tab changes go through
 * SetColorOfSelectedButton, which recolors the tab buttons and assigns StatusQuestion. That setter
 * swaps the visible panels and fetches the first page on a pool thread, then posts the result back
 * with RunOnUiThread. Answer syncing and timer polling share AnswerVoiceActivity.ChatIsbusy as a
 * busy flag, and both move questions with new answers to the top of QuestionResults. Static fields
 * such as UpdateOnStart, OpenInNotiftMode and EditMode are read again in OnStart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Newtonsoft.Json;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    /// <summary>
    /// SingleTop launch mode means a new intent for an instance already on top arrives in
    /// OnNewIntent instead of OnCreate. Both methods therefore start the answer sync from the
    /// intent extras.
    /// </summary>
    [Activity(Label = "سلامت اوما", MainLauncher = false, Icon = "@drawable/ZenvariaLogo", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class QuestionsActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Category adapter for the ask form's spinner. The type radio handlers, ClearAskItems and
        /// OnCreate each replace it with a new instance, so code reads the current one through this
        /// field; the placeholder position equals its Count.
        /// </summary>
        private HintAdapter adapterHint;

        ToolbarMainFragment newToolbarMain;
        /// <summary>
        /// One-shot answer-polling timer created by InstantaneuselyChat. It stays null until that
        /// method runs, and OnStop stops it only when it exists.
        /// </summary>
        System.Timers.Timer TChat;

        /// <summary>
        /// Read in OnStart. When true, the notification switch is turned on and the flag is
        /// cleared, so it affects a single start.
        /// </summary>
        public static bool OpenInNotiftMode = false;
        /// <summary>
        /// Set by Adapter_ItemClick from the tapped question's position. The value -1 means no
        /// question has been opened since the class loaded.
        /// </summary>
        public static int position = -1;
        /// <summary>
        /// Despite the name, this holds the tapped question's id, not a list index. OnStart passes
        /// it with UntilSeenId to adapter.UpdateUnreadAnswer when UpdateOnStart is set.
        /// </summary>
        public static int index = -1;
        public static int UntilSeenId = -1;

        /// <summary>
        /// Notification-mode switch. Checked means the list shows locally stored questions under
        /// the pinned status. Its label is cleared while searching and restored when search mode
        /// ends.
        /// </summary>
        public AndroidX.AppCompat.Widget.SwitchCompat switchNotofication;

        /// <summary>
        /// Static copy of the last value assigned to StatusQuestion, including Ask. The getter
        /// returns the instance field statusquestion instead.
        /// </summary>
        public static StatusQuestionsEnum status = StatusQuestionsEnum.All;
        /// <summary>
        /// Keyword of the current search, copied from etQuestionTitle when the Searching status
        /// starts. LoadMoreQuestionsAsync reads it again for later pages.
        /// </summary>
        public static string SubjectSearching = "";
        /// <summary>
        /// Offset for keyword search pages. It is reset to 0 when a new search starts and is passed
        /// as the offset with a page size of 10.
        /// </summary>
        public static int PaperCount = 0;

        Android.Widget.TextView etKeyword;
        Android.Widget.TextView tvGuide;
        /// <summary>
        /// linearkeywords holds the keyword chips, and linearKeywordPlus is shown and hidden
        /// together with it. lkeywords is the whole keyword area, which the type radios show or
        /// hide.
        /// </summary>
        LinearLayout linearkeywords, linearKeywordPlus, lkeywords;

        /// <summary>
        /// When true, OnStart refreshes the unread-answer marker for the question whose id is in
        /// index and then clears the flag.
        /// </summary>
        public static bool UpdateOnStart = false;
        /// <summary>
        /// Offset for the paged All, Mine and Hot calls. OnCreate clears it, and each of those
        /// statuses resets it to 0 before loading the first page.
        /// </summary>
        public static int QuestionCount = 0;
        public static bool runfirst = true;

        /// <summary>
        /// Lets OnStart load the current list once. OnStart sets it to false after calling
        /// SetColorOfSelectedButton, so later starts keep the shown list unless something sets it
        /// true again.
        /// </summary>
        public static bool AllowQuestionUpdate = true;

        RecyclerView recycleViewQuestion;
        string CategoryTitle;

        /// <summary>
        /// Filled with the height of the bottom button bar when the All list loads. The other
        /// statuses leave it unchanged.
        /// </summary>
        public static int MarginBottomRecylcer = 0;

        /// <summary>
        /// When true, the ask form edits the existing question with id EditModeId instead of
        /// creating one. The list buttons and ClearAskItems set it back to false, and so does a
        /// finished edit submission.
        /// </summary>
        public static bool EditMode = false;
        public static int EditModeId = 0;
        /// <summary>
        /// The question last opened from the list, made available to other screens through this
        /// static field.
        /// </summary>
        public static Question SelectedQuestion;
        public static Bitmap SelectedBitmap;
        private GeneralMethods GM = new GeneralMethods();
        public static string Timee;
        InputMethodManager imm;
        View ViewAskQuestion;

        /// <summary>
        /// Current status returned by StatusQuestion. Only the StatusQuestion setter writes it,
        /// plus the edit-submit path that restores statusBeforeAsk.
        /// </summary>
        StatusQuestionsEnum statusquestion;

        /// <summary>
        /// Status shown before the ask form opened. The Ask case saves it so that an edit
        /// submission can return to the earlier tab.
        /// </summary>
        static StatusQuestionsEnum statusBeforeAsk;

        /// <summary>
        /// Static reference to the list adapter. Each OnCreate recreates it and binds it to that
        /// instance's LoadMoreQuestionsAsync.
        /// </summary>
        public static QuestionListAdapter adapter;
        DrawerLayout mDrawerLayout;
        View mRightDrawer;

        /// <summary>
        /// True while the StatusQuestion setter runs. During that time the switch handler returns
        /// early, so the setter's own switchNotofication.Checked = false does not re-enter
        /// SetColorOfSelectedButton.
        /// </summary>
        bool changingStatus = false;
        /// <summary>
        /// Set around a programmatic switch change in SyncAnswersForNotificationMode. The switch
        /// handler still changes the status to pinned but does not start a second sync.
        /// </summary>
        bool suppressNotificationSwitchSync = false;

        private Database db = new Database();
        /// <summary>
        /// Questions kept for answer merging and notification mode. Only the pinned status and
        /// ReloadNotificationQuestionsFromLocal fill it, from the local database. While it is null,
        /// RefreshQuestionsFromAnswers does nothing and OnStart runs a server connection check.
        /// </summary>
        List<Question> QuestionResults;

        #region Asking

        EditText EtAskTitle, etAskDefinition;
        RadioButton rbCommon, rbMedical, rbPrivate;

        /// <summary>
        /// Horizontal scroller around the keyword chips. It is scrolled to its right end after
        /// chips are added so the newest chip is in view.
        /// </summary>
        HorizontalScrollView scroll;


        #endregion

        SwipeRefreshLayout SwipRefresh;

        ImageButton btSearchQuestions;

        Button btAllQuestions;
        Button btMyQuestions;
        Button btHotQuestions;
        Button btAskQuestion;

        AndroidX.AppCompat.Widget.Toolbar toolbar;
        LinearLayout FrameButtons;

        bool searchready { get; set; }
        /// <summary>
        /// Switches etQuestionTitle between a search box and a centered header. True enables the
        /// field with a hint and shows tvSearch; it keeps the keyword when the status is already
        /// Searching and empties the field otherwise. False disables the field, hides tvSearch and
        /// restores the switch label. Outside Searching it also clears the text and brings back the
        /// header hint. The setter only restyles views and loads no list.
        /// </summary>
        public bool SearchReady
        {
            get
            {
                return searchready;
            }

            set
            {
                searchready = value;

                if (searchready)
                {
                    etQuestionTitle.Enabled = true;

                    etQuestionTitle.Hint = "عبارت مورد نظر را وارد کنید";
                    etQuestionTitle.SetHintTextColor(Color.LightGray);
                    switchNotofication.Text = "";
                    etQuestionTitle.SetTextSize(Android.Util.ComplexUnitType.Dip, 12);
                    tvSearch.Visibility = ViewStates.Visible;
                    etQuestionTitle.Gravity = GravityFlags.Right;
                    etQuestionTitle.SetTextColor(Color.Black);
                    // Re-entering search mode while search results are shown puts the previous
                    // keyword back in the field for editing.
                    if (StatusQuestion == StatusQuestionsEnum.Searching)
                        etQuestionTitle.Text = SubjectSearching;
                    else
                    {
                        etQuestionTitle.Text = "";
                        etQuestionTitle.Invalidate();
                    }
                }
                else
                {
                    // In Searching mode the keyword stays visible as a centered header, and only
                    // its styling changes.
                    if (StatusQuestion == StatusQuestionsEnum.Searching)
                    {
                        etQuestionTitle.Enabled = false;
                        etQuestionTitle.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
                        tvSearch.Visibility = ViewStates.Gone;
                        etQuestionTitle.Gravity = GravityFlags.Center;
                        etQuestionTitle.SetHintTextColor(Color.White);
                        switchNotofication.Text = "اعلان های من";
                    }
                    else
                    {
                        etQuestionTitle.SetTextColor(Color.White);
                        etQuestionTitle.Text = "";
                        etQuestionTitle.Enabled = false;
                        etQuestionTitle.Hint = "پرسش و پاسخ اوما";
                        etQuestionTitle.SetTextSize(Android.Util.ComplexUnitType.Dip, 14);
                        etQuestionTitle.SetHintTextColor(Color.White);
                        switchNotofication.Text = "اعلان های من";
                        tvSearch.Visibility = ViewStates.Gone;
                        etQuestionTitle.Gravity = GravityFlags.Center;
                    }

                }
            }
        }

        EditText etQuestionTitle;
        TextView tvSearch;
        Button btQuestion;

        AndroidX.AppCompat.App.AlertDialog.Builder builder;
        /// <summary>
        /// Loading dialog built once in OnCreate and shown before each network load. It is not
        /// cancelable, so every load path has to end in SafeDismissLoadingDialog.
        /// </summary>
        AndroidX.AppCompat.App.AlertDialog dialog;

        Spinner spinnerCategory;
        /// <summary>
        /// Controls whether other users may answer. Its enabled state also matters: submission sets
        /// blockUser only when the box is enabled and unchecked.
        /// </summary>
        CheckBox chbAllowUsers;

        RadioGroup RG;

        /// <summary>
        /// Binds views and handlers, sets up the list adapter with scroll paging, restores the
        /// preference checkboxes from the saved personal info, and finally acts on the intent
        /// extras. Later code here dereferences MainActivity.PInfo without checks, so this method
        /// loads it from the local database when it is not set yet.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Starts this instance's paging at offset 0.
            QuestionsActivity.QuestionCount = 0;
            GeneralMethods.AllowRefresh = false;

            SetContentView(Resource.Layout.AskingNewQuestionOMI);

            #region Calculate Android MetrixRatio

            // A width below 10 counts as not yet measured. In that case the display metrics are
            // read here, in pixels, and stored on MainActivity.
            if (MainActivity.dpWidth < 10)
            {
                var a = Resources.DisplayMetrics;
                MainActivity.dpWidth = a.WidthPixels;
                MainActivity.dpHeight = a.HeightPixels;
                MainActivity.DisplayDensity = a.Density;
            }

            #endregion

            // Builds the reusable loading dialog from a custom layout. Because of
            // SetCancelable(false) the user cannot close it; only SafeDismissLoadingDialog does.
            builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            builder.SetCancelable(false);
            builder.SetView(Resource.Layout.ExpertIconDialog);
            dialog = builder.Create();

            this.SwipRefresh = FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout>(Resource.Id.SwipRefresh);
            this.btSearchQuestions = FindViewById<ImageButton>(Resource.Id.btSearchQuestions);
            this.etQuestionTitle = FindViewById<EditText>(Resource.Id.etQuestionTitle);
            this.etQuestionTitle.EditorAction += EtQuestionTitle_EditorAction;
            RG = FindViewById<RadioGroup>(Resource.Id.RG);
            imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

            btSearchQuestions.Click += BtSearchQuestions_Click;
            tvSearch = FindViewById<TextView>(Resource.Id.tvSearch);

            SwipRefresh.Refresh += SwipRefresh_Refresh;
            toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            FrameButtons = FindViewById<LinearLayout>(Resource.Id.FrameButtons);
            linearKeywordPlus = FindViewById<LinearLayout>(Resource.Id.linearKeywordPlus);
            ViewAskQuestion = FindViewById<View>(Resource.Id.Ask);
            toolbar.LayoutDirection = LayoutDirection.Ltr;
            toolbar.TextDirection = TextDirection.Ltr;
            toolbar.TextAlignment = TextAlignment.Center;
            // When no personal info is cached, the first row of the PersonalInfo table is used. An
            // empty table leaves PInfo null.
            if (MainActivity.PInfo == null)
            {
                var tableData = db.GetTableData<PersonalInfo>("ZenvariaData.db");
                if (tableData.Count() > 0)
                    MainActivity.PInfo = tableData.FirstOrDefault();
            }

            GM.DetectAccess("detect8");
            // Reads the device's Android ID once and caches it; the answer-notification requests
            // send it.
            if (GeneralMethods.android_id == "")
                GeneralMethods.android_id = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);

            toolbar.SetTitle(Resource.String.app_QuestionsActivity);


            switchNotofication = FindViewById<AndroidX.AppCompat.Widget.SwitchCompat>(Resource.Id.switchNotofication);
            switchNotofication.CheckedChange += switchNotofication_CheckedChange;

            SetSupportActionBar(toolbar);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);


            recycleViewQuestion = FindViewById<RecyclerView>(Resource.Id.recycleViewQuestion);
            mRightDrawer = FindViewById<View>(Resource.Id.right_drawer);

            btAllQuestions = FindViewById<Button>(Resource.Id.btAllQuestions);
            btAskQuestion = FindViewById<Button>(Resource.Id.btAskQuestion);
            btHotQuestions = FindViewById<Button>(Resource.Id.btHotQuestions);
            btMyQuestions = FindViewById<Button>(Resource.Id.btMyQuestions);

            // For a fixed list of staff user names the my-questions button gets a different label.
            // It still switches to the Mine status.
            if (MainActivity.PInfo.UserName == "admin1" || MainActivity.PInfo.UserName == "admin3" || MainActivity.PInfo.UserName == "admin2" || MainActivity.PInfo.UserName == "support" || MainActivity.PInfo.UserName == "oomasan")
                btMyQuestions.Text = "پرسشهای خصوصی";

            btAllQuestions.Click += btAllQuestions_Click;
            btAskQuestion.Click += btAskQuestion_Click;
            btMyQuestions.Click += btMyQuestions_Click;
            btHotQuestions.Click += btHotQuestions_Click;

            mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            // Uses a vertical linear layout for the question list.
            RecyclerView.LayoutManager LManager = new LinearLayoutManager(this);
            (LManager as LinearLayoutManager).Orientation = LinearLayoutManager.Vertical;
            recycleViewQuestion.SetLayoutManager(LManager);

            // The adapter gets LoadMoreQuestionsAsync as its load callback, and the scroll
            // listener below calls adapter.LoadMoreItemsAsync. LoadMoreQuestionsAsync returns an
            // empty list to any call that overlaps one still running.
            adapter = new QuestionListAdapter(this, async () => await LoadMoreQuestionsAsync());
            adapter.ItemClick += Adapter_ItemClick;
            recycleViewQuestion.SetAdapter(adapter);

            recycleViewQuestion.AddOnScrollListener(new EndlessRecyclerOnScrollListener(async () =>
            {
                await adapter.LoadMoreItemsAsync();
            }));




            Button BtBackground = FindViewById<Button>(Resource.Id.BtBackground);
            BtBackground.Click += BtBackground_Click;

            Button BtBattry = FindViewById<Button>(Resource.Id.BtBattry);
            BtBattry.Click += BtBattry_Click;

            recycleViewQuestion.RequestFocus();

            linearkeywords = this.FindViewById<LinearLayout>(Resource.Id.linearkeywords);
            lkeywords = this.FindViewById<LinearLayout>(Resource.Id.lkeywords);

            Button btKeyword = this.FindViewById<Button>(Resource.Id.btKeyword);
            btKeyword.Click += btKeyword_Click;


            etKeyword = FindViewById<TextView>(Resource.Id.etKeyword);

            tvGuide = FindViewById<TextView>(Resource.Id.tvGuide);

            linearkeywords.ChildViewAdded += linearkeywords_ChildViewAdded;
            linearkeywords.ChildViewRemoved += linearkeywords_ChildViewRemoved;

            this.btQuestion = FindViewById<Button>(Resource.Id.btQuestion);
            btQuestion.Click += btQuestion_Click;

            scroll = FindViewById<HorizontalScrollView>(Resource.Id.scroll);


            this.EtAskTitle = FindViewById<EditText>(Resource.Id.EtAskTitle);
            etAskDefinition = FindViewById<EditText>(Resource.Id.etAskDefinition);



            rbCommon = FindViewById<RadioButton>(Resource.Id.rbCommon);
            rbCommon.CheckedChange += RbCommon_CheckedChange;

            rbMedical = FindViewById<RadioButton>(Resource.Id.rbMedical);
            rbMedical.CheckedChange += RbMedical_CheckedChange;

            rbPrivate = FindViewById<RadioButton>(Resource.Id.rbPrivate);

            rbPrivate.CheckedChange += RbPrivate_CheckedChange;

            etQuestionTitle.KeyListener = DialerKeyListener.Instance;
            etQuestionTitle.InputType = Android.Text.InputTypes.ClassText;



            // Adds the header toolbar fragment, tagged ToolbarPost, into the HeaderToolbarFragment
            // container.
            AndroidX.Fragment.App.FragmentTransaction transaction = this.SupportFragmentManager.BeginTransaction();
             newToolbarMain = new ToolbarMainFragment();
            transaction.Add(Resource.Id.HeaderToolbarFragment, newToolbarMain, "ToolbarPost");
            transaction.Commit();

            // Puts the title field in the disabled header look that SearchReady = false produces
            // outside Searching.
            etQuestionTitle.Enabled = false;
            etQuestionTitle.Hint = "پرسش و پاسخ اوما";
            etQuestionTitle.SetHintTextColor(Color.White);

            #region PreferencesInfoUser


            {
                // Each preference checkbox shows the inverse of a Block flag on PInfo, so checked
                // means the topic is not blocked. Its handler writes the inverted value back and
                // saves PInfo to the local database.
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbPrePregnancy);
                checkbox.Checked = !MainActivity.PInfo.BlockPrePregnancy;
                checkbox.CheckedChange += ChbPrePregnancy_CheckedChange;
            }

            {
                // Here, and in the blocks below, the handler is attached before Checked is
                // assigned. If the assignment changes the state, the handler runs once and saves
                // PInfo with the value it already had. The block above assigns before attaching,
                // so it saves nothing.
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbPregnancy);
                checkbox.CheckedChange += ChbPregnancy_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockPregnancy;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbLactation);
                checkbox.CheckedChange += ChbLactation_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockLactation;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbContraception);
                checkbox.CheckedChange += ChbContraception_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockContraception;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbOtherMedical);
                checkbox.CheckedChange += ChbOtherMedical_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockOtherMedical;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbCommonMedical);
                checkbox.CheckedChange += ChbCommonMedical_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockCommonMedical;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbSelectName);
                checkbox.CheckedChange += ChbSelectName_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockSelectName;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbMedicalCenters);
                checkbox.CheckedChange += ChbMedicalCenters_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockMedicalCenters;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbFoodOrder);
                checkbox.CheckedChange += ChbFoodOrder_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockFoodOrder;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbReligious);
                checkbox.CheckedChange += ChbReligious_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockReligious;
            }

            {
                CheckBox checkbox;
                checkbox = FindViewById<CheckBox>(Resource.Id.chbOtherCommon);
                checkbox.CheckedChange += ChbOtherCommon_CheckedChange;
                checkbox.Checked = !MainActivity.PInfo.BlockOtherCommon;
            }

            #endregion

            spinnerCategory = FindViewById<Spinner>(Resource.Id.spinnerCategory);

            // The blank category list is shown until a question type is chosen. Selecting position
            // adapterHint.Count selects the placeholder slot, and btQuestion_Click treats that
            // position as no category chosen.
            adapterHint = new HintAdapter(this, Resource.Drawable.abc_ratingbar_small_material, GeneralMethods.BlankCategories);
            adapterHint.SetDropDownViewResource(Resource.Layout.SpinnerItemlayout);
            spinnerCategory.Adapter = adapterHint;
            spinnerCategory.SetSelection(this.adapterHint.Count);

            chbAllowUsers = FindViewById<CheckBox>(Resource.Id.chbAllowUsers);

            // AskPrivate opens the ask form with the private type already selected. The
            // shownotification or syncAnswers extra starts an answer sync in notification mode,
            // which also turns the switch on.
            var ShowNotification = Intent.GetBooleanExtra("shownotification", false);
            if (Intent.GetBooleanExtra("AskPrivate", false))
                Ask(true);
            // Publishes this instance through the static curentQuestion field.
            curentQuestion = this;
            SyncAnswersForNotificationMode(ShowNotification || Intent.GetBooleanExtra("syncAnswers", false));

            // Starts the background service through GM, with this activity as context.
            GM.RunZenvariaService(this);
        }


        /// <summary>
        /// Runs for intents delivered to the existing single-top instance. Only the notification
        /// and sync extras are handled here; AskPrivate is not.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            var showNotification = intent.GetBooleanExtra("shownotification", false);

            SyncAnswersForNotificationMode(showNotification || intent.GetBooleanExtra("syncAnswers", false));
        }

        /// <summary>
        /// Fetches answers newer than Database.FromAnswerId on a pool thread and merges their
        /// questions into the list on the UI thread. AnswerVoiceActivity.ChatIsbusy serves as a
        /// shared busy flag. When it is already set, this call only stops the refresh spinner. When
        /// it is free, it stays set until the UI-thread finally block clears it. A failed request
        /// leaves result null, which RefreshQuestionsFromAnswers ignores.
        /// </summary>
        private void SyncAnswersForNotificationMode(bool openNotificationMode)
        {
            if (!AnswerVoiceActivity.ChatIsbusy)
            {
                AnswerVoiceActivity.ChatIsbusy = true;

                ThreadPool.QueueUserWorkItem(_ =>
                {
                    List<Models.Answer> result = null;

                    try
                    {
                        // Without personal info no request is made and result stays null.
                        if (MainActivity.PInfo != null)
                        {
                            // The request needs the Android ID, so it is read again here when
                            // blank.
                            if (string.IsNullOrWhiteSpace(GeneralMethods.android_id))
                                GeneralMethods.android_id = Android.Provider.Settings.Secure.GetString(ContentResolver, Android.Provider.Settings.Secure.AndroidId);

                            result = APIMethodes.shared.Get_Answers_Notification(
                                this,
                                Models.Database.FromAnswerId,
                                MainActivity.PInfo.SerialNumber,
                                GeneralMethods.android_id,
                                openNotificationMode
                            );
                        }
                    }
                    catch { }

                    RunOnUiThread(() =>
                    {
                        try
                        {
                            // Turning the switch on fires its handler, which sets the pinned
                            // status and loads the local list. The suppress flag stops that
                            // handler from starting another sync, and the finally clears the flag
                            // even if the handler throws.
                            if (openNotificationMode && switchNotofication != null)
                            {
                                try
                                {
                                    suppressNotificationSwitchSync = true;
                                    switchNotofication.Checked = true;
                                }
                                finally
                                {
                                    suppressNotificationSwitchSync = false;
                                }
                            }

                            // Moves questions that got new answers to the top of the list already
                            // in memory.
                            RefreshQuestionsFromAnswers(result);

                            // اگر واقعاً در حالت اعلان‌ها هستیم و سوال محلی داریم، باز هم رندر محلی را تضمین کن
                            if (openNotificationMode && switchNotofication != null && switchNotofication.Checked)
                                ReloadNotificationQuestionsFromLocal();
                        }
                        finally
                        {
                            // The spinner stops and the busy flag is released even when merging
                            // throws.
                            if (SwipRefresh != null)
                                SwipRefresh.Refreshing = false;

                            AnswerVoiceActivity.ChatIsbusy = false;
                        }
                    });
                });
            }
            else
            {
                // Another sync is running, so this call only ends the pull-to-refresh animation.
                if (SwipRefresh != null)
                    SwipRefresh.Refreshing = false;
            }
        }

        /// <summary>
        /// Shows the locally stored questions at once, then asks the server for new answers, which
        /// reorder them.
        /// </summary>
        private void StartNotificationModeRefresh()
        {
            ReloadNotificationQuestionsFromLocal();
            SyncAnswersForNotificationMode(true);
        }

        /// <summary>
        /// Moves each question that has at least one entry in answers to the top of
        /// QuestionResults, using the fresh copy from the local database. Ids are de-duplicated
        /// first, and each is inserted at index 0 in turn, so the last distinct id ends up first.
        /// Example: answers for questions 5, 7, 5 give ids [5, 7]; a list [9, 7, 3] becomes [9, 3]
        /// after removal and [7, 5, 9, 3] after insertion. A question missing from the database
        /// stays removed. The adapter is rebound only when at least one id was found.
        /// </summary>
        private void RefreshQuestionsFromAnswers(List<Models.Answer> answers)
        {
            // اطمینان از وجود نتایج و لیست که قبلا بارگذاری شده
            if (answers == null || QuestionResults == null)
                return;

            var seenQuestionIds = new List<int>();
            foreach (var item in answers)
            {
                if (!seenQuestionIds.Contains(item.Question_id))
                {
                    seenQuestionIds.Add(item.Question_id);

                    // پیدا کردن سوال قدیمی در لیست و حذف آن
                    var oldItem = QuestionResults.Find(c => c.id == item.Question_id);
                    if (oldItem != null)
                        QuestionResults.Remove(oldItem);
                }
            }

            // افزودن سوالات به روز شده به بالای لیست
            foreach (var item in seenQuestionIds)
            {
                var newQuestion = db.GetQuestion(item);
                if (newQuestion != null)
                    QuestionResults.Insert(0, newQuestion);
            }

            // نمایش لیست به‌روز شده در RecyclerView
            if (seenQuestionIds.Count > 0)
                adapter.SetItems(QuestionResults);
        }

        /// <summary>
        /// Replaces QuestionResults with every question in the local database, newest ModifiedDate
        /// first, and rebinds the adapter. Any exception, such as a database failure, is swallowed.
        /// If the read fails, the adapter keeps its earlier items.
        /// </summary>
        private void ReloadNotificationQuestionsFromLocal()
        {
            try
            {
                var tableData = db.GetTableData<Question>("ZenvariaData.db").ToList();
                QuestionResults = tableData.OrderByDescending(c => c.ModifiedDate).ToList();

                adapter.SetItems(QuestionResults ?? new List<Question>());
                adapter.NotifyDataSetChanged();
            }
            catch { }
        }

        /// <summary>
        /// Handles one missing permission per tap. On API 33 and later the notification permission
        /// is requested first. Once that is granted, the system screen for a battery-optimization
        /// exemption opens. Only when both are in place does a dialog say full access was already
        /// given. needsNextStep turns false as soon as one step is launched.
        /// </summary>
        private void BtBattry_Click(object sender, EventArgs e)
        {
            bool needsNextStep = true;

            if ((int)Android.OS.Build.VERSION.SdkInt >= 33)
            {
                if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != Permission.Granted)
                {
                    needsNextStep = false;
                    AndroidX.Core.App.ActivityCompat.RequestPermissions(
                        this,
                        new string[] { Android.Manifest.Permission.PostNotifications },
                        1021
                    );
                }
            }

            if (needsNextStep)
            {
                var pm = (PowerManager)GetSystemService(PowerService);
                if (!pm.IsIgnoringBatteryOptimizations(this.PackageName))
                {
                    needsNextStep = false;
                    var intent = new Intent(Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
                    // The exemption intent needs a package URI that names this app.
                    intent.SetData(Android.Net.Uri.Parse("package:" + this.PackageName));
                    this.StartActivity(intent);
                }
            }

            if (needsNextStep)
            {
                var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.myAlertDialogStyle);
                var message = GM.KindlyNameStartPersian + "، پیش از این اجازه کامل به اپلیکیشن برای ارسال نوتیفیکیشن در حال پس زمینه داده شده است!";
                builder.SetMessage(message);
                builder.SetTitle("سطح دسترسی");
                builder.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => { });

                builder.SetCancelable(false);
                builder.SetIcon(Resource.Drawable.question_mark);

                // Show returns the dialog, and its built-in message TextView gets a smaller text
                // size and a bundled font. The other dialogs in this class repeat this pattern.
                var aDialog = (TextView)builder.Show().FindViewById(Android.Resource.Id.Message);
                aDialog.TextSize = 11;

                Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                aDialog.SetTypeface(tf, TypefaceStyle.Normal);
            }
        }

        #region LoadMore
        /// <summary>
        /// Fetches the next page of ten for the current status on a pool thread. All, Mine and Hot
        /// use QuestionCount as the offset. Searching uses PaperCount and the saved keyword. Ask,
        /// pinned and any other status yield an empty list, and a null reply becomes an empty list.
        /// While _isLoading is set, other calls return an empty list at once. The finally clears it
        /// even when a request throws. This method does not advance QuestionCount or PaperCount.
        /// </summary>
        private async Task<List<Question>> LoadMoreQuestionsAsync()
        {
            if (_isLoading)
                return new List<Question>();

            _isLoading = true;

            try
            {
            switch (StatusQuestion)
                {
                    case StatusQuestionsEnum.All:
                        return await Task.Run(() => APIMethodes.shared.Get_Last_Questions_Real(QuestionsActivity.QuestionCount, 10) ?? new List<Question>());

                    case StatusQuestionsEnum.Mine:
                        return await Task.Run(() => APIMethodes.shared.Get_Questions_ByUser(MainActivity.PInfo.ID, QuestionsActivity.QuestionCount, 10) ?? new List<Question>());

                    case StatusQuestionsEnum.Hot:
                        return await Task.Run(() => APIMethodes.shared.Get_Last_Questions_Update(QuestionsActivity.QuestionCount, 10) ?? new List<Question>());

                    case StatusQuestionsEnum.Searching:
                        {
                            var results = await Task.Run(() =>
                            {
                                var arr = APIMethodes.shared.Get_Question_ByKeyword(QuestionsActivity.SubjectSearching, "id,desc", QuestionsActivity.PaperCount, 10);
                                return (arr?.ToList()) ?? new List<Question>();
                            });
                            return results;
                        }

                    default:
                        return new List<Question>();
                }
            }
            finally
            {
                _isLoading = false;
            }
        }

        #endregion



        /// <summary>
        /// Back presses are consumed without calling the base method, so the back button does not
        /// close this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            
        }

        /// <summary>
        /// When the private type is selected, the category list switches to medical categories,
        /// allow-users is forced off and locked, the private-visit guide is shown and the keyword
        /// area is hidden. A thread then refreshes the user's access and credit. On the UI thread
        /// the credit is compared with the private price: the fourth entry of
        /// ZenvariaStoreActivity.ZenvariaPrices, cut to 60 percent when MainActivity.ZenvariaChat
        /// is set. Example: 50000 becomes 30000 with the flag. If the credit is lower,
        /// AskingPrivateActivity opens.
        /// </summary>
        private void RbPrivate_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                // Empties the old adapter before a new one takes its place.
                adapterHint.Clear();

                adapterHint = new HintAdapter(this, Resource.Drawable.abc_ratingbar_small_material, GeneralMethods.MedicalCategories);
                adapterHint.SetDropDownViewResource(Resource.Layout.SpinnerItemlayout);
                spinnerCategory.Adapter = adapterHint;
                // Selects the placeholder slot, so a category has to be picked again after the
                // type changes.
                spinnerCategory.SetSelection(this.adapterHint.Count);

                // With the box disabled, submission never sets blockUser, so private questions are
                // sent with blockUser false.
                chbAllowUsers.Checked = false;
                chbAllowUsers.Enabled = false;
                tvGuide.Text = "در ویزیت خصوصی تنها پزشک دسترسی به سوال شما دارد و زمان پاسخ گویی رسمی بین ساعات 11 صبح تا 11 شب ظرف مدت 60 دقیقه می باشد، این زمان در باقی ساعات شبانه روز وابسته به امکان پاسخگویی از طرف پزشک طولانی تر خواهد بود. معمولا پاسخها بصورت پیام صوتی بوده و در صورت لزوم نسخه تصویری و نسخه الکترونیک (تنها برای دارندگان بیمه تأمین اجتماعی) ارسال می شود. مدت زمان ویزیت آنلاین و ارتباط با پزشک برای هر پرسش 60 دقیقه می باشد که بعد از شروع به پاسخ دهی از طرف پزشک در نظر گرفته میشود و در مواقعی که پزشک تجویز آزمایش و ... دارد بنا به صلاحدید امکان ارسال پیام در ادامه ویزیت آنلاین برای کاربر ایجاد می گردد. ";

                lkeywords.Visibility = ViewStates.Gone;

                int money = 0;

                new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    APIMethodes.shared.GetUserAccesAndCredit();

                    RunOnUiThread(() =>
                    {
                        if (MainActivity.ZenvariaChat)
                            money = (int)(ZenvariaStoreActivity.ZenvariaPrices[3] * 0.6);
                        else
                            money = ZenvariaStoreActivity.ZenvariaPrices[3];

                        if (MainActivity.PInfo.UserCredit < money)
                        {
                            StartActivity(typeof(AskingPrivateActivity));
                            OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
                        }
                    });

                })).Start();


            }
        }

        /// <summary>
        /// If a background image was saved under the app's files directory, it opens in
        /// SetBackgroundActivity with result code 73. Otherwise the wallpaper list opens. Both
        /// paths apply the enter and exit animations.
        /// </summary>
        private void BtBackground_Click(object sender, EventArgs e)
        {
            var destPath = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "oomabackground.jpg");

            if (System.IO.File.Exists(destPath))
            {
                var intent = new Intent(this, typeof(SetBackgroundActivity));
                intent.PutExtra("ImagePath", destPath);
                StartActivityForResult(intent, 73);
                OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
                return;
            }
                StartActivity(typeof(WallpapersActivity));
                OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
        }

        /// <summary>
        /// Medical type: loads the medical categories, enables allow-users and checks it by
        /// default, and shows the keyword area with its guide text. This is the only type where the
        /// user can uncheck the box, which makes the submission set blockUser.
        /// </summary>
        private void RbMedical_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                adapterHint.Clear();

                adapterHint = new HintAdapter(this, Resource.Drawable.abc_ratingbar_small_material, GeneralMethods.MedicalCategories);
                adapterHint.SetDropDownViewResource(Resource.Layout.SpinnerItemlayout);
                spinnerCategory.Adapter = adapterHint;
                spinnerCategory.SetSelection(this.adapterHint.Count);

                chbAllowUsers.Enabled = true;
                chbAllowUsers.Checked = true;
                tvGuide.Text = "پرسشهای تخصصی توسط متخصصین و اومایی ها پاسخ داده می شوند، پاسخها بصورت متنی بوده و امکان ارسال صدا در این نوع پرسش وجود ندراد، برای هر پرسش لازم است حداقل یک کلمه کلیدی وارد کرده و کلید اضافه کردن را بزنید. کلمات کلیدی هر پرسش بیانگر موضوعات مربوط به آن پرسش در یک یا چند کلمه می باشند. برای مثال برای مادر بارداری که سرماخورده است، سرماخوردگی در بارداری و آبرزیش بینی می تواند مورد استفاده قرار بگیرد.\nفیلم آموزشی ارسال صحیح پرسش: " + GeneralMethods.ZenvariaCDN + "/post/71071/v/" + "\nتوجه: متخصصین تنها پاسخگوی سوالات تخصصی هستند و محدودیت ارسال 3 پرسش تخصصی در هر هفته وجود دارد!\nبرای پاسخگوی توسط کارشناسان و متخصصین اوما عنوان سوال باید چکیده ای از موضوع سوال باشد، همچنین سوالات تخصصی که کاربر تنها سایر کاربران را مخاطب پرسش خود قرار میدهد پاسخی از طرف اوما داده نخواهد شد.";
                lkeywords.Visibility = ViewStates.Visible;


            }
        }

        /// <summary>
        /// Common type: loads the common categories and keeps allow-users checked and locked, so a
        /// common question is never sent with blockUser set.
        /// </summary>
        private void RbCommon_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                adapterHint.Clear();

                adapterHint = new HintAdapter(this, Resource.Drawable.abc_ratingbar_small_material, GeneralMethods.CommonCategories);
                adapterHint.SetDropDownViewResource(Resource.Layout.SpinnerItemlayout);
                spinnerCategory.Adapter = adapterHint;
                spinnerCategory.SetSelection(this.adapterHint.Count);

                chbAllowUsers.Checked = true;
                chbAllowUsers.Enabled = false;
                tvGuide.Text = "برای هر پرسش لازم است حداقل یک کلمه کلیدی وارد کرده و کلید اضافه کردن را بزنید. کلمات کلیدی هر پرسش بیانگر موضوعات مربوط به آن پرسش در یک یا چند کلمه می باشند. برای مثال برای مادر بارداری که سرماخورده است، سرماخوردگی در بارداری و آبرزیش بینی می تواند مورد استفاده قرار بگیرد" + "پرسشهای عمومی تنها توسط اومایی ها پاسخ داده میشوند و امکان ارسال صدا و متن در این پرسشها وجود دارد. برای هر پرسش لازم است حداقل یک کلمه کلیدی وارد کرده و کلید اضافه کردن را بزنید. کلمات کلیدی هر پرسش بیانگر موضوعات مربوط به آن پرسش در یک یا چند کلمه می باشند. برای مثال برای مادر بارداری که سرماخورده است، سرماخوردگی در بارداری و آبرزیش بینی می تواند مورد استفاده قرار بگیرد.\nفیلم آموزشی ارسال صحیح پرسش: " + GeneralMethods.ZenvariaCDN + "/post/71071/v/" + "\nتوجه: سوالات عمومی توسط کاربران پاسخ داده میشوند و محدودیتی در ارسال سوالات عمومی وجود ندارد.";
                lkeywords.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Stores the inverse of the checkbox state and saves the whole PInfo row. Each preference
        /// handler below does the same for its own flag.
        /// </summary>
        private void ChbOtherCommon_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockOtherCommon = !e.IsChecked;
            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbReligious_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockReligious = !e.IsChecked;
            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbFoodOrder_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockFoodOrder = !e.IsChecked;
            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbMedicalCenters_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockMedicalCenters = !e.IsChecked;
            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbSelectName_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockSelectName = !e.IsChecked;
            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbCommonMedical_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockCommonMedical = !e.IsChecked;

            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbOtherMedical_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockOtherMedical = !e.IsChecked;
            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbContraception_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockContraception = !e.IsChecked;
            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbLactation_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockLactation = !e.IsChecked;

            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbPregnancy_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockPregnancy = !e.IsChecked;

            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        private void ChbPrePregnancy_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            MainActivity.PInfo.BlockPrePregnancy = !e.IsChecked;

            db.InsertOrUpdateTable(MainActivity.PInfo, "ZenvariaData.db");
        }

        /// <summary>
        /// Only the keyboard's Search action starts SubjectSerach; other editor actions are
        /// ignored.
        /// </summary>
        private void EtQuestionTitle_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Search)
            {
                SubjectSerach();
            }
        }

        /// <summary>
        /// Search runs only when MainActivity.ZenvariaChat is set. Otherwise a cancelable dialog
        /// explains the access limit.
        /// </summary>
        private void BtSearchQuestions_Click(object sender, EventArgs e)
        {
            if (MainActivity.ZenvariaChat)
            {
                SubjectSerach();
            }
            else
            {
                using (var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.myAlertDialogStyle))
                {
                    var message = GM.KindlyNameStartPersian + "، جستجو در سوالات برای اومایی هایی که سطح دسرتسیِ اوما بانو را فعال دارند در دسترس می باشد.";
                    builder.SetMessage(message);
                    builder.SetTitle("محدودیت دسترسی");
                    builder.SetPositiveButton("درسته!", (IntentSender, EventArgs) => { });

                    builder.SetCancelable(true);
                    builder.SetIcon(Resource.Drawable.question_mark);
                    var aDialog = (TextView)builder.Show().FindViewById(Android.Resource.Id.Message);
                    aDialog.TextSize = 11;
                    Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                    aDialog.SetTypeface(tf, TypefaceStyle.Normal);
                }
            }
        }

        /// <summary>
        /// Works as a three-state toggle, driven by SearchReady and the typed text. The first call
        /// sets SearchReady to true and makes the field editable. A later call with empty text sets
        /// it back to false and restores the header. A later call with text sets StatusQuestion to
        /// Searching directly, which runs the keyword query. That bypasses
        /// SetColorOfSelectedButton, so the tab colors and _isLoading stay as they were. The
        /// keyboard is forced open on every call.
        /// </summary>
        private void SubjectSerach()
        {
            etQuestionTitle.RequestFocus();
            imm.ShowSoftInput(etQuestionTitle, Android.Views.InputMethods.ShowFlags.Forced);

            if (SearchReady)
            {
                if (string.IsNullOrEmpty(etQuestionTitle.Text))
                {
                    this.switchNotofication.Text = "اعلان های من";
                    SearchReady = !SearchReady;
                }
                else
                {
                    switchNotofication.Text = "";
                    StatusQuestion = StatusQuestionsEnum.Searching;
                }
            }
            else
            {
                switchNotofication.Text = "";
                SearchReady = !SearchReady;
            }
        }

        /// <summary>
        /// When the switch is on, pull-to-refresh reloads notification mode. Otherwise the current
        /// status is applied again, which refetches the first page and stops the spinner in the
        /// setter's callback.
        /// </summary>
        private void SwipRefresh_Refresh(object sender, EventArgs e)
        {
            if (switchNotofication != null && switchNotofication.Checked)
            {
                StartNotificationModeRefresh();
                return;
            }

            SetColorOfSelectedButton(StatusQuestion);
        }

        /// <summary>
        /// Turning the switch on sets the pinned status and starts a sync, unless
        /// SyncAnswersForNotificationMode changed the switch itself. Turning it off returns to All.
        /// Changes made by the StatusQuestion setter are ignored through changingStatus.
        /// </summary>
        private void switchNotofication_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (changingStatus)
                return;

            if (e.IsChecked)
            {
                SetColorOfSelectedButton(StatusQuestionsEnum.pinned);
                if (!suppressNotificationSwitchSync)
                    StartNotificationModeRefresh();
            }
            else
            {
                SetColorOfSelectedButton(StatusQuestionsEnum.All);
            }
        }

        /// <summary>
        /// Validates the ask form, builds the tag string and submits a new or edited question on a
        /// pool thread. Submitting needs MainActivity.ZenvariaChat or the private type; otherwise
        /// BlockAccesActivity opens. All validation messages are collected first and shown together
        /// in one dialog, and nothing is sent while any rule fails.
        /// </summary>
        private void btQuestion_Click(object sender, EventArgs e)
        {
            if (MainActivity.ZenvariaChat || rbPrivate.Checked)
            {
                // Collapses runs of spaces before the word count. Example: three spaces between
                // two words become two after the first pass and one after the second.
                while (EtAskTitle.Text.Contains("  "))
                    EtAskTitle.Text = EtAskTitle.Text.Replace("  ", " ");

                string tags = "";

				System.Collections.Generic.List<string> ListError = new System.Collections.Generic.List<string>();
				if (!rbCommon.Checked && !rbMedical.Checked && !rbPrivate.Checked)
					ListError.Add("نوع تخصصی یا عمومی  و یا ویزیت خصوصی پرسش را انتخاب کنید.");

				// The placeholder sits at position adapterHint.Count, so that id means no category
				// was chosen.
				if (spinnerCategory.SelectedItemId == adapterHint.Count)
					ListError.Add("گروه پرسش را انتخاب کنید.");

				if (EtAskTitle.Text.Length == 0)
					ListError.Add("عنوان سوال را وارد نمایید.");

				// The title needs at least four space-separated parts and 14 characters. Example:
				// "my head hurts a lot" has 5 parts and 19 characters and passes; "sore throat"
				// fails both checks.
				if (EtAskTitle.Text.Split(' ').Count() < 4 || EtAskTitle.Length() < 14)
					ListError.Add("عنوان سوال شما باید حداقل 4 کلمه باشد.");

				if (etAskDefinition.Text.Length == 0)
					ListError.Add("متن سوال را وارد نمایید.");
				else if (etAskDefinition.Text.Length < 10)
					ListError.Add("متن سوال را بصورت کامل وارد نمایید.");



				// Keywords are required except for private questions. Tags are the chip texts
				// joined with commas, so chips "cold" and "fever" give "cold,fever,". For types
				// other than private the final comma is then cut, giving "cold,fever".
				if (linearkeywords.ChildCount == 0 && !rbPrivate.Checked)
					ListError.Add("کلمات کلیدی مربوط به سوال را وارد نمایید.");
                else
				{
					for (int i = 0; i < linearkeywords.ChildCount; i++)
					{
						if (linearkeywords.GetChildAt(i) is TextviewWithCloseButton)
						{
							TextviewWithCloseButton chi = (TextviewWithCloseButton)linearkeywords.GetChildAt(i);
							tags += chi.Text + ",";
						}
					}

                    // Private questions keep the trailing comma, and with no chips their tags stay
                    // empty.
                    if(!rbPrivate.Checked)
					    tags = tags.Substring(0, tags.Length - 1);
				}

                if (ListError.Count > 0)
                {
                    string errorList = "";
                    foreach (var Question in ListError)
                        errorList += Question + "\n";

					if (errorList != "")
					{
						// Drops the newline added after the last message.
						errorList = errorList.Substring(0, errorList.Length - 1);

						using (var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.myAlertDialogStyle))
						{
							builder.SetMessage(GM.KindlyNameStartPersian + "، نکات زیر را رعایت فرمایید!\n" + errorList);
							builder.SetTitle("خطا در پر کردن سوال");
							builder.SetPositiveButton("فهمیدم!", (IntentSender, EventArgs) => { });

							builder.SetCancelable(true);
							builder.SetIcon(Resource.Drawable.question_mark);
							var aDialog = (TextView)builder.Show().FindViewById(Android.Resource.Id.Message);
							aDialog.TextSize = 11;
							Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
							aDialog.SetTypeface(tf, TypefaceStyle.Normal);
						}
					}
                }
				else
                {

                    

                    // Maps the checked radio to the type string sent to the server. Validation has
                    // already ensured that one radio is checked.
                    string Type = "";
                    if (rbMedical.Checked)
                        Type = "medical";
                    else if (rbCommon.Checked)
                        Type = "common";
                    else if (rbPrivate.Checked)
                        Type = "private";

                    // The loading dialog stays up during the request and is dismissed after both
                    // UI posts below have been queued.
                    dialog.Show();
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // blockUser is true only when allow-users is enabled and unchecked, which
                        // only the medical type allows.
                        bool blockUser = false;
                        if (chbAllowUsers.Enabled && !chbAllowUsers.Checked)
                            blockUser = true;

                        int result = -1;
                        string error = "";


                        // Edit mode sends EditModeId and no type, because the type radios are
                        // locked while editing. A new question also returns an error text through
                        // the out parameter.
                        if (EditMode)
                        {
                            result = APIMethodes.shared.EditQuestion(EtAskTitle.Text, etAskDefinition.Text, tags, EditModeId, spinnerCategory.SelectedItem.ToString(), blockUser);
                        }
                        else
                        {
                            result = APIMethodes.shared.AskQuestion(EtAskTitle.Text, etAskDefinition.Text, tags, Type, spinnerCategory.SelectedItem.ToString(), blockUser, out error);
                        }

                        RunOnUiThread(() =>
                        {

                            // Result codes: above 0 is success and clears the form; -1 is the
                            // limit on medical questions per seven days; 0 shows the connection or
                            // account error with the returned text; -2 means too little credit for
                            // a private question. For -2 the dialog opens a top-up screen or
                            // unchecks the private radio.
                            if (result > 0)
                            {
                                GM.CustomToast(this, "پرسش شما با موفقیت ثبت گردید");
                                this.etAskDefinition.Text = "";
                                EtAskTitle.Text = "";
                                etKeyword.Text = "";
                                linearkeywords.RemoveAllViews();


                            }
                            else if (result == -1)
                            {
                                GM.CustomToast(this, "شما در هر 7 روز تنها مجاز به ارسال 3 پرسش تخصصی میباشید");
                            }
                            else if (result == 0)
                            {
                                using (var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.myAlertDialogStyle))
                                {
                                    builder.SetMessage(GM.KindlyNameStartPersian + " مشکلی در ارتباط با اینترنت و یا کاربری شما وجود دارد." + "\n\n" + error);
                                    builder.SetTitle("خطا در ارسال سوال");
                                    builder.SetPositiveButton("فهمدیم!", (IntentSender, EventArgs) => { });

                                    builder.SetCancelable(true);
                                    builder.SetIcon(Resource.Drawable.question_mark);
                                    var aDialog = (TextView)builder.Show().FindViewById(Android.Resource.Id.Message);
                                    aDialog.TextSize = 11;
                                    Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                                    aDialog.SetTypeface(tf, TypefaceStyle.Normal);
                                }
                            }
                            else if (result == -2)
                            {
                                using (var builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.myAlertDialogStyle))
                                {
                                    var message = GM.KindlyNameStartPersian + "، شما اعتبار لازم برای پرسیدن سوال خصوصی پزشکی و ویزیت آنلاین پزشکی را ندارید!";
                                    builder.SetMessage(message);
                                    builder.SetTitle("سطح دسترسی");
                                    builder.SetPositiveButton("افزایش اعتبار", (IntentSender, EventArgs) =>
                                    {
                                        StartActivity(typeof(AskingPrivateActivity));
                                        OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
                                    });

                                    builder.SetNegativeButton("انصراف!", (IntentSender, EventArgs) =>
                                    {
                                        rbPrivate.Checked = false;
                                    });


                                    builder.SetCancelable(false);
                                    builder.SetIcon(Resource.Drawable.question_mark);
                                    var aDialog = (TextView)builder.Show().FindViewById(Android.Resource.Id.Message);
                                    aDialog.TextSize = 11;
                                    Typeface tf = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                                    aDialog.SetTypeface(tf, TypefaceStyle.Normal);
                                }

                            }

                        });
                        
                            // Waits 150 ms before the second UI post, which restores the list view
                            // and hides the keyboard.
                            Thread.Sleep(150);

                        RunOnUiThread(() =>
                        {
                        
                            // After an edit, the form closes and statusquestion goes back to the
                            // tab saved before asking. That tab is highlighted by color only, with
                            // no reload; a saved status with no case falls back to Mine, which
                            // does reload. EditMode is then cleared. For a new question, a result
                            // of 0 or more switches to the All list, while -1 and -2 keep the form
                            // open.
                            if (EditMode)
                            {
                                ViewAskQuestion.Visibility = ViewStates.Gone;
                                SwipRefresh.Visibility = ViewStates.Visible;
                                statusquestion = statusBeforeAsk;

                                btAllQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                                btHotQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                                btAskQuestion.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                                btMyQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                                spinnerCategory.SetSelection(this.adapterHint.Count);


                                switch (statusBeforeAsk)
                                {
                                    case StatusQuestionsEnum.All:
                                        btAllQuestions.SetBackgroundColor(Color.ParseColor("#f2c64bb3"));
                                        break;

                                    case StatusQuestionsEnum.Mine:
                                        btMyQuestions.SetBackgroundColor(Color.ParseColor("#f2c64bb3"));
                                        break;

                                    case StatusQuestionsEnum.Hot:
                                        btHotQuestions.SetBackgroundColor(Color.ParseColor("#f2c64bb3"));
                                        break;

                                    case StatusQuestionsEnum.Searching:
                                        break;

                                    default:
                                        SetColorOfSelectedButton(StatusQuestionsEnum.Mine);
                                        break;
                                }

                                EditMode = false;

                                

                            }
                            else if(result >= 0)
                                SetColorOfSelectedButton(StatusQuestionsEnum.All);

                            // Hides the keyboard for all three form fields.
                            var imm = (InputMethodManager)GetSystemService(Service.InputMethodService);

                            imm.HideSoftInputFromWindow(EtAskTitle.WindowToken, HideSoftInputFlags.None);
                            imm.HideSoftInputFromWindow(etAskDefinition.WindowToken, HideSoftInputFlags.None);
                            imm.HideSoftInputFromWindow(etKeyword.WindowToken, HideSoftInputFlags.None);
                        });
                        SafeDismissLoadingDialog();




                    });





                }
            } else
            {
                Intent StorIntent = new Intent(this, typeof(BlockAccesActivity));
                StorIntent.PutExtra("ZenvariaChat", true);
                StartActivity(StorIntent);
                OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
            }
        }


        /// <summary>
        /// _isLoading stops LoadMoreQuestionsAsync from running two page loads at once;
        /// SetColorOfSelectedButton clears it on every tab change.
        /// </summary>
        bool _isLoading = false;
        /// <summary>
        /// Records that the edit form has been filled for the current edit, so OnStart fetches the
        /// question only once. OnStop clears it only when EditMode is off.
        /// </summary>
        bool editLoaded = false;

        /// <summary>
        /// Keeps the chip row and linearKeywordPlus visible only while at least one keyword chip
        /// exists; the added handler below follows the same rule.
        /// </summary>
        private void linearkeywords_ChildViewRemoved(object sender, ViewGroup.ChildViewRemovedEventArgs e)
        {
            if (linearkeywords.ChildCount == 0)
            {
                linearkeywords.Visibility = ViewStates.Gone;
                linearKeywordPlus.Visibility = ViewStates.Gone;

            }
            else
            {
                linearkeywords.Visibility = ViewStates.Visible;
                linearKeywordPlus.Visibility = ViewStates.Visible;
            }
        }

        private void linearkeywords_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {

            if (linearkeywords.ChildCount == 0)
            {
                linearkeywords.Visibility = ViewStates.Gone;
                linearKeywordPlus.Visibility = ViewStates.Gone;

            }
            else
            {
                linearkeywords.Visibility = ViewStates.Visible;
                linearKeywordPlus.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Turns the typed keyword into a removable chip in linearkeywords and clears the input;
        /// empty text is ignored. The scroll to the right end runs on the UI thread after a 150 ms
        /// pause on a pool thread, so it comes after the add has been handled.
        /// </summary>
        private void btKeyword_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(etKeyword.Text))
                return;

            var y = new TextviewWithCloseButton(this, true);
            y.Text = etKeyword.Text;
           

            linearkeywords.AddView(y);
            etKeyword.Text = "";

            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(150);
                RunOnUiThread(() =>
                {

                    scroll.FullScroll(FocusSearchDirection.Right);
                });


            });


        }

        /// <summary>
        /// Each list button leaves edit mode before it switches tabs.
        /// </summary>
        private void btHotQuestions_Click(object sender, EventArgs e)
        {
            EditMode = false;
            SetColorOfSelectedButton(StatusQuestionsEnum.Hot);
        }

        private void btMyQuestions_Click(object sender, EventArgs e)
        {
            EditMode = false;
            SetColorOfSelectedButton(StatusQuestionsEnum.Mine);
        }

        private void btAskQuestion_Click(object sender, EventArgs e)
        {
            Ask(false);
        }

        /// <summary>
        /// Opens the ask form in a cleared, new-question state. The 100 ms sleep runs on the
        /// calling thread. After it the private radio is checked, and its handler loads the medical
        /// categories and checks the user's credit.
        /// </summary>
        private void Ask(bool Private)
        {
            SetColorOfSelectedButton(StatusQuestionsEnum.Ask);
            ClearAskItems();
            Thread.Sleep(100);
            if (Private)
                rbPrivate.Checked = true;
        }

        private void btAllQuestions_Click(object sender, EventArgs e)
        {
            EditMode = false;
            SetColorOfSelectedButton(StatusQuestionsEnum.All);
        }

        public static void QuestionChenage()
        {
        }

        /// <summary>
        /// Opens AnswerVoiceActivity for the tapped question and passes its fields as extras.
        /// position and index change only for a non-negative position and otherwise keep their old
        /// values. The category extra joins the category with a type label, or holds just the label
        /// when the category is empty; any type other than medical or private gets the common
        /// label. A null BlockUsers or RemoveMine becomes false. The toolbar title follows the
        /// current status and stays empty for Ask and Searching.
        /// </summary>
        private void Adapter_ItemClick(object sender, Question e)
        {
            if (e.position >= 0)
            {
                position = e.position;
                index = e.id;
            }

            QuestionsActivity.SelectedQuestion = e;

            Intent intent = new Intent(this, typeof(AnswerVoiceActivity));
            intent.PutExtra("QuestionTitle", e.Title);
            intent.PutExtra("QuestionDefinition", e.Body);
            intent.PutExtra("CreatedDateType", e.CreatedDate.ToString());
            intent.PutExtra("CreatedDate", GM.ConvertDateToPastTime(e.CreatedDate));
            intent.PutExtra("VisitCount", e.Visit_Count.ToString());
            intent.PutExtra("QuestionId", e.id);
            intent.PutExtra("UserQuestionId", e.User_id);
            if (!string.IsNullOrEmpty(e.Category))
            {
                if (e.Type == "medical")
                    intent.PutExtra("Category", e.Category + " | تخصصی");
                else if (e.Type == "private")
                    intent.PutExtra("Category", e.Category + " | خصوصی");
                else
                    intent.PutExtra("Category", e.Category + " | عمومی");
            }
            else
            {
                if (e.Type == "medical")
                    intent.PutExtra("Category", "تخصصی");
                else if (e.Type == "private")
                    intent.PutExtra("Category", "خصوصی");
                else
                    intent.PutExtra("Category", "عمومی");
            }

            if (!e.BlockUsers.HasValue)
                intent.PutExtra("BlockUsers", false);
            else
            {
                if (e.BlockUsers.Value)
                    intent.PutExtra("BlockUsers", true);
                else
                    intent.PutExtra("BlockUsers", false);
            }

            if (!e.RemoveMine.HasValue)
                intent.PutExtra("RemoveMine", false);
            else
            {
                if (e.RemoveMine.Value)
                    intent.PutExtra("RemoveMine", true);
                else
                    intent.PutExtra("RemoveMine", false);
            }


            var toolbarTitle = "";
            switch (StatusQuestion)
            {
                case QuestionsActivity.StatusQuestionsEnum.All:
                    toolbarTitle = "آخرین پرسش ها";
                    break;

                case QuestionsActivity.StatusQuestionsEnum.Mine:
                    toolbarTitle = "پرسش و پاسخ من";
                    break;

                case QuestionsActivity.StatusQuestionsEnum.Hot:
                    toolbarTitle = "پرسش های فعال";
                    break;

                case QuestionsActivity.StatusQuestionsEnum.pinned:
                    toolbarTitle = "اعلان های من";
                    break;
            }
            intent.PutExtra("ToolbarTitle", toolbarTitle);

            this.StartActivity(intent);
            this.OverridePendingTransition(Resource.Animation.testdownppp, Resource.Animation.exit);

        }

        /// <summary>
        /// Restores state each time the screen becomes visible. It marks the questions screen as
        /// running for the polling check and applies flags set by other screens. It fills the form
        /// in edit mode and loads the list once when allowed. When no notification list is held, it
        /// checks the server connection.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            btQuestion.Text = "ارسال پرسش";

            GeneralMethods.QuestionsIsRunning = true;

            if (UpdateOnStart)
            {
                // Updates the unread marker for the question id in index up to UntilSeenId, then
                // redraws the list.
                adapter.UpdateUnreadAnswer(index, UntilSeenId);
                adapter.NotifyDataSetChanged();
                UpdateOnStart = false;
            }
            else if (OpenInNotiftMode)
            {
                // Setting the switch fires its handler, which enters notification mode and starts
                // a sync.
                switchNotofication.Checked = true;
                OpenInNotiftMode = false;
            }

            // In edit mode, the question with EditModeId is fetched once per edit. An empty reply
            // resets editLoaded so the next start tries again. The reply holds the question as
            // JSON under Question and a comma-separated tag string under Tags.
            if (EditMode && !editLoaded)
            {
                editLoaded = true;
                ThreadPool.QueueUserWorkItem(state =>
                {
                var clickQ = APIMethodes.shared.GetQuestionById(EditModeId);
                RunOnUiThread(() =>
                {
                if (clickQ.Count() == 0)
                {
                    editLoaded = false;
                    return;
                }

                Question Q = JsonConvert.DeserializeObject<Question>(clickQ["Question"].ToString());

                // The type cannot change during an edit, and any type other than common shows as
                // medical. Checking a radio fires its handler, which rebuilds the category adapter
                // and sets allow-users. The lines after it then overwrite the box from the
                // question, so the order matters.
                rbCommon.Enabled = false;
                rbMedical.Enabled = false;

                if (Q.Type == "common")
                    rbCommon.Checked = true;
                else
                    rbMedical.Checked = true;

                // A null BlockUsers counts as letting other users answer.
                if (!Q.BlockUsers.HasValue)
                    chbAllowUsers.Checked = true;
                else
                    chbAllowUsers.Checked = !Q.BlockUsers.Value;

                var tags = clickQ["Tags"].ToString();
                EtAskTitle.Text = Q.Title;

                // Stored bodies use <br/> for line breaks; they are turned back into CRLF for
                // editing.
                etAskDefinition.Text = Q.Body.Replace("<br/>", "\r\n");

                // Shows the form through the Ask status. Unlike Ask(), this does not call
                // ClearAskItems, so the values set above stay.
                SetColorOfSelectedButton(StatusQuestionsEnum.Ask);
                string[] tagList = tags.Split(',');
                // An empty tag string adds no chips. Otherwise each comma-separated part becomes
                // one chip.
                if (!string.IsNullOrEmpty(tags))
                {

                    foreach (var item in tagList)
                    {
                        TextviewWithCloseButton b = new TextviewWithCloseButton(this, true);
                        b.Text = item;


                        linearkeywords.AddView(b);
                    }
                }
                etKeyword.Text = "";

                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Thread.Sleep(150);
                    RunOnUiThread(() =>
                    {

                        scroll.FullScroll(FocusSearchDirection.Right);
                    });


                });

                // Relabels the submit button for editing. This runs later on the UI thread than
                // OnStart's first line, which restores the default label.
                btQuestion.Text = "تأیید ویرایش";
                // Selects the question's category if the adapter set by the radio handler above
                // contains it; otherwise the placeholder stays selected.
                int CategoryID = adapterHint.GetPosition(Q.Category);
                if (CategoryID >= 0)
                {
                    spinnerCategory.SetSelection(CategoryID);

                }
                });
                });
            }

            // Loads the current status once. statusquestion starts at All, the enum's zero value,
            // so the first start shows the latest questions.
            if (AllowQuestionUpdate)
            {
                SetColorOfSelectedButton(StatusQuestion);
                AllowQuestionUpdate = false;
            }

            // With no notification list in memory, a server connection check runs and may show a
            // message.
            if (QuestionResults == null)
            {
                GeneralMethods.ConnectToZenvariaServer conn = new GeneralMethods.ConnectToZenvariaServer(this);
                conn.IsConnectedShowMessage = true;
                conn.Execute("");
            }

            // Each start clears the shared ChatIsbusy flag, whether or not the timer exists, which
            // releases a sync left marked busy.
            if (TChat == null)
                AnswerVoiceActivity.ChatIsbusy = false;
            else
                AnswerVoiceActivity.ChatIsbusy = false;
        }

        /// <summary>
        /// Resets the form for a new question. It leaves edit mode, restores the submit label,
        /// unchecks all type radios and unlocks common and medical. It rebinds the blank category
        /// list at its placeholder and clears the title, body and chips. Removing the chips fires
        /// the removal handler, which hides the chip row. The keyword input field is not cleared
        /// here.
        /// </summary>
        private void ClearAskItems()
        {
            EditMode = false;
            btQuestion.Text = "ارسال پرسش";
            RG.ClearCheck();

            rbMedical.Enabled = true;
            rbCommon.Enabled = true;

            adapterHint = new HintAdapter(this, Resource.Drawable.abc_ratingbar_small_material, GeneralMethods.BlankCategories);
            adapterHint.SetDropDownViewResource(Resource.Layout.SpinnerItemlayout);
            spinnerCategory.Adapter = adapterHint;
            spinnerCategory.SetSelection(this.adapterHint.Count);
            etAskDefinition.Text = "";
            EtAskTitle.Text = "";
            linearkeywords.RemoveAllViews();
        }

        /// <summary>
        /// Marks the screen as not running, so the polling callback stops the timer. editLoaded is
        /// kept while still editing, so returning does not refetch the question. The timer is
        /// stopped if one exists, and the loading dialog is closed.
        /// </summary>
        protected override void OnStop()
        {
            GeneralMethods.QuestionsIsRunning = false;
            if (!EditMode)
                editLoaded = false;
            if (TChat != null)
                TChat.Stop();
            SafeDismissLoadingDialog();
            base.OnStop();
        }


        /// <summary>
        /// Assigning a status swaps the visible panel and loads its list. All, Mine and Hot reset
        /// QuestionCount, show the loading dialog and fetch the first ten items on a pool thread.
        /// The UI post binds them, scrolls to the top and dismisses the dialog; an exception binds
        /// an empty list and shows an error toast. Ask only swaps panels, pinned reads the local
        /// database synchronously, and Searching runs a keyword query. changingStatus stays true
        /// during the assignment, so the switch handler ignores switch changes made here.
        /// </summary>
        public StatusQuestionsEnum StatusQuestion
        {
            get
            {
                return statusquestion;
            }

            set
            {
                changingStatus = true;

                status = value;
                switch (status)
                {
                    case StatusQuestionsEnum.All:
                        {
                            statusquestion = status;
                            SearchReady = false;
                            // Turning the switch off here does not lead back into
                            // SetColorOfSelectedButton, because changingStatus is true.
                            switchNotofication.Checked = false;
                            ViewAskQuestion.Visibility = ViewStates.Gone;
                            SwipRefresh.Visibility = ViewStates.Visible;
                            QuestionCount = 0;

                            dialog.Show();
                     
                            ThreadPool.QueueUserWorkItem(_ =>
                            {
                                try
                                {


                                    // First page: offset 0, ten items.
                                    var resultTask = APIMethodes.shared.Get_Last_Questions_Real(0, 10);

                                    var listResult = resultTask != null ? resultTask : new List<Question>();

                                    RunOnUiThread(() =>
                                    {
                                        // Stores the bottom bar height; only the All case does
                                        // this.
                                        MarginBottomRecylcer = FrameButtons.Height;
                                        adapter.SetItems(listResult);
                                        recycleViewQuestion.ScrollToPosition(0);
                                        SwipRefresh.Refreshing = false;
                                        SafeDismissLoadingDialog();
                                        // An empty list, from no data or a null reply, only shows
                                        // a toast.
                                        if (listResult.Count == 0)
                                        {
                                            GM.CustomToast(this, "موردی پیدا نشد یا خطا در دریافت اطلاعات.");
                                        }


                                    });
                                }
                                catch (Exception ex)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        adapter.SetItems(new List<Question>());
                                        SwipRefresh.Refreshing = false;
                                        SafeDismissLoadingDialog();
                                        GM.CustomToast(this, "خطا در دریافت اطلاعات. اتصال اینترنت را بررسی کنید.");
                                    });
                                }
                            });


                        }
                        break;

                    case StatusQuestionsEnum.Mine:
                        {
                            statusquestion = status;
                            SearchReady = false;
                            switchNotofication.Checked = false;
                            ViewAskQuestion.Visibility = ViewStates.Gone;
                            SwipRefresh.Visibility = ViewStates.Visible;
                            QuestionCount = 0;
                            dialog.Show();

                            ThreadPool.QueueUserWorkItem(_ =>
                            {
                                try
                                {
                                    // Requests the first page of questions owned by the current
                                    // user's ID.
                                    var resultTask = APIMethodes.shared.Get_Questions_ByUser(MainActivity.PInfo.ID, 0, 10);

                                    var listResult = resultTask != null ? resultTask : new List<Question>();


                                    RunOnUiThread(() =>
                                    {
                                        adapter.SetItems(listResult);
                                        recycleViewQuestion.ScrollToPosition(0);
                                        SwipRefresh.Refreshing = false;
                                        SafeDismissLoadingDialog();
                                        if (listResult.Count == 0)
                                        {
                                            GM.CustomToast(this, "شما هنوز هیچ سوالی را مطرح نکرده‌اید یا مشکلی در دریافت داده‌ها بود.");
                                        }

                                    });
                                }
                                catch (Exception ex)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        adapter.SetItems(new List<Question>());
                                        SwipRefresh.Refreshing = false;
                                        SafeDismissLoadingDialog();
                                        GM.CustomToast(this, "خطا در دریافت اطلاعات. لطفاً اتصال اینترنت را بررسی کنید.");
                                    });
                                }
                            });



                        }
                        break;


                    case StatusQuestionsEnum.Hot:
                        {
                            statusquestion = status;
                            SearchReady = false;
                            switchNotofication.Checked = false;
                            ViewAskQuestion.Visibility = ViewStates.Gone;
                            SwipRefresh.Visibility = ViewStates.Visible;
                            QuestionCount = 0;
                            dialog.Show();

                            ThreadPool.QueueUserWorkItem(_ =>
                            {
                                try
                                {

                                    var resultTask = APIMethodes.shared.Get_Last_Questions_Update(0, 10);

                                    var listResult = resultTask != null ? resultTask : new List<Question>();
                                    



                                    RunOnUiThread(() =>
                                    {
                                        adapter.SetItems(listResult);
                                        recycleViewQuestion.ScrollToPosition(0);
                                        SwipRefresh.Refreshing = false;
                                        SafeDismissLoadingDialog();
                                        if (listResult.Count == 0)
                                        {
                                            GM.CustomToast(this, "موردی پیدا نشد یا خطا در دریافت اطلاعات.");
                                        }

                                    });
                                }
                                catch (Exception ex)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        adapter.SetItems(new List<Question>());
                                        SwipRefresh.Refreshing = false;
                                        SafeDismissLoadingDialog();
                                        GM.CustomToast(this, "خطا در دریافت اطلاعات. لطفاً اتصال اینترنت را بررسی کنید.");
                                    });
                                }
                            });



                        }
                        break;

                    case StatusQuestionsEnum.Ask:
                        {
                            // Saves the tab being left before the status becomes Ask, so an edit
                            // submission can return to it.
                            statusBeforeAsk = statusquestion;
                            statusquestion = status;
                            SearchReady = false;
                            switchNotofication.Checked = false;
                            ViewAskQuestion.Visibility = ViewStates.Visible;
                            SwipRefresh.Visibility = ViewStates.Gone;
                            SwipRefresh.Refreshing = false;
                        }
                        break;

                    // This case is reached from the switch handler and does not change the switch.
                    // It replaces QuestionResults with all locally stored questions, newest
                    // ModifiedDate first, reading on the calling thread.
                    case StatusQuestionsEnum.pinned:
                        {
                            statusquestion = status;
                            SearchReady = false;
                            QuestionResults = null;
                            ViewAskQuestion.Visibility = ViewStates.Gone;
                            SwipRefresh.Visibility = ViewStates.Visible;

                            var tableData = db.GetTableData<Question>("ZenvariaData.db").ToList();
                            QuestionResults = tableData.OrderByDescending(c => c.ModifiedDate).ToList();

                            // The caller is already on the UI thread, so this post binds the list
                            // and shows the toast right away.
                            RunOnUiThread(() =>
                            {
                                adapter.SetItems(QuestionResults ?? new List<Question>());
                                adapter.NotifyDataSetChanged();
                                SwipRefresh.Refreshing = false;
                                if (QuestionResults == null || QuestionResults.Count() == 0)
                                {
                                    GM.CustomToast(this, "شما هیچ اعلانی برای پرسش‌ها فعال نکرده‌اید.");
                                }
                            });
                        }
                        break;

                    // Searching keeps the current panels and starts over at PaperCount 0, saving
                    // the text in etQuestionTitle as the keyword. QuestionCount is not changed.
                    case StatusQuestionsEnum.Searching:
                        {
                            statusquestion = status;
                            this.switchNotofication.Text = "";
                            QuestionsActivity.PaperCount = 0;
                            QuestionsActivity.SubjectSearching = etQuestionTitle.Text;
                            QuestionsActivity.PaperCount = 0;

                            dialog.Show();

                            ThreadPool.QueueUserWorkItem(_ =>
                            {
                                try
                                {
                                    var resultArr = APIMethodes.shared.Get_Question_ByKeyword(QuestionsActivity.SubjectSearching, "id,desc", QuestionsActivity.PaperCount, 10);
                                    var listResult = resultArr != null ? resultArr.ToList() : new List<Question>();

                                    RunOnUiThread(() =>
                                    {
                                        adapter.SetItems(listResult);
                                        imm.HideSoftInputFromWindow(etQuestionTitle.WindowToken, HideSoftInputFlags.None);
                                        SwipRefresh.Refreshing = false;

                                        if (listResult.Count == 0)
                                        {
                                            GM.CustomToast(this, "موردی یافت نشد یا مشکلی در دریافت داده‌ها بود.");
                                        }
                                    });

                                    // The scroll to the top and the dialog dismissal are posted
                                    // separately, 150 ms after the results are bound.
                                    Thread.Sleep(150);

                                    RunOnUiThread(() =>
                                    {
                                        recycleViewQuestion.ScrollToPosition(0);
                                        SafeDismissLoadingDialog();
                                    });
                                }
                                catch (Exception ex)
                                {
                                    RunOnUiThread(() =>
                                    {
                                        adapter.SetItems(new List<Question>());
                                        GM.CustomToast(this, "خطا در دریافت اطلاعات. لطفاً اتصال اینترنت را بررسی کنید.");
                                        SwipRefresh.Refreshing = false;
                                        SafeDismissLoadingDialog();
                                    });
                                }
                            });

                        }
                        break;

                }
                // Cleared once every case has run. The network cases go on in pool threads after
                // this point, but their UI posts do not change the switch.
                changingStatus = false;
            }

        }

        /// <summary>
        /// Dismisses the loading dialog if it is showing and the activity is neither finishing nor
        /// destroyed. Exceptions from dismissal are swallowed, so any path can call this without
        /// checks.
        /// </summary>
        private void SafeDismissLoadingDialog()
        {
            try
            {
                if (this.IsFinishing || this.IsDestroyed) return;
                if (dialog != null && dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
            catch { }
        }


        /// <summary>
        /// Entry point for tab changes. It clears _isLoading so the new list can page, colors the
        /// selected tab with the highlight color and the others with the base color, then assigns
        /// StatusQuestion, which does the loading. pinned gives all four tabs the base color.
        /// Searching leaves the colors as they are and only enables the title field.
        /// </summary>
        private void SetColorOfSelectedButton(StatusQuestionsEnum questionstatus)
        {
            _isLoading = false;
            switch (questionstatus)
            {
                case StatusQuestionsEnum.All:
                    {
                        etQuestionTitle.Enabled = false;
                        btAllQuestions.SetBackgroundColor(Color.ParseColor("#f2c64bb3"));
                        btHotQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btAskQuestion.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btMyQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        StatusQuestion = StatusQuestionsEnum.All;

                    }
                    break;

                case StatusQuestionsEnum.Mine:
                    {
                        etQuestionTitle.Enabled = false;
                        btAllQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btHotQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btAskQuestion.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btMyQuestions.SetBackgroundColor(Color.ParseColor("#f2c64bb3"));
                        StatusQuestion = StatusQuestionsEnum.Mine;

                    }
                    break;


                case StatusQuestionsEnum.Hot:
                    {
                        etQuestionTitle.Enabled = false;
                        btAllQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btHotQuestions.SetBackgroundColor(Color.ParseColor("#f2c64bb3"));
                        btAskQuestion.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btMyQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        StatusQuestion = StatusQuestionsEnum.Hot;

                    }
                    break;




                case StatusQuestionsEnum.Ask:
                    {
                        etQuestionTitle.Enabled = false;
                        btAllQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btHotQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btAskQuestion.SetBackgroundColor(Color.ParseColor("#f2c64bb3"));
                        btMyQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        StatusQuestion = StatusQuestionsEnum.Ask;

                    }
                    break;

                case StatusQuestionsEnum.pinned:
                    {
                        etQuestionTitle.Enabled = false;
                        btAllQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btHotQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btAskQuestion.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        btMyQuestions.SetBackgroundColor(Color.ParseColor("#f2b988dd"));
                        StatusQuestion = StatusQuestionsEnum.pinned;

                    }
                    break;

                case StatusQuestionsEnum.Searching:
                    {
                        etQuestionTitle.Enabled = true;
                        StatusQuestion = StatusQuestionsEnum.Searching;
                    }
                    break;

            }

        }

        /// <summary>
        /// Creates a one-shot polling timer: 5 s when MainActivity.ZenvariaChat is set and 10 s
        /// otherwise. AutoReset is false, so each tick fires once and TChat_Elapsed starts it again
        /// after a poll. Each call creates a new timer and replaces the field.
        /// </summary>
        public void InstantaneuselyChat()
        {
            if (MainActivity.ZenvariaChat)
            {
                TChat = new System.Timers.Timer(5000);
            }
            else
            {
                TChat = new System.Timers.Timer(10000);
            }
            TChat.AutoReset = false;
            TChat.Start();
            TChat.Elapsed += TChat_Elapsed;
        }

        /// <summary>
        /// Runs on a timer thread. While the questions screen is running and no sync holds
        /// ChatIsbusy, it fetches new answers without notification mode. It then moves the answered
        /// questions to the top of QuestionResults, as RefreshQuestionsFromAnswers does, and
        /// restarts the timer unless the user has one of a fixed set of staff names. When the flag
        /// is busy it only restarts the timer. When the screen has stopped, it stops the timer.
        /// </summary>
        private void TChat_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (GeneralMethods.QuestionsIsRunning)
            {

                if (!AnswerVoiceActivity.ChatIsbusy)
                {
                    AnswerVoiceActivity.ChatIsbusy = true;
                    var seenQuestionIds = new List<int>();

                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        try
                        {
                            // Passes false for notification mode, unlike the syncs started from
                            // intents and the switch.
                            var newAnswers = APIMethodes.shared.Get_Answers_Notification(this, Models.Database.FromAnswerId, MainActivity.PInfo.SerialNumber, GeneralMethods.android_id, false);

                            RunOnUiThread(() =>
                            {
                                try
                                {
                                    if (newAnswers != null)
                                    {
                                        foreach (var item in newAnswers)
                                        {

                                            if (seenQuestionIds != null)
                                            {
                                                if (!seenQuestionIds.Contains(item.Question_id))
                                                {
                                                    seenQuestionIds.Add(item.Question_id);
                                                    if (QuestionResults != null)
                                                    {
                                                        var staleQuestion = QuestionResults.Find(c => c.id == item.Question_id);
                                                        if (staleQuestion != null)
                                                            QuestionResults.Remove(staleQuestion);
                                                    }
                                                }
                                            }

                                        }


                                    }
                                    if (seenQuestionIds != null)
                                    {
                                        foreach (var item in seenQuestionIds)
                                        {
                                            // Questions found in the local database are inserted
                                            // at index 0 one by one, so the last distinct id ends
                                            // up on top.
                                            if (db.GetQuestion(item) != null)
                                                QuestionResults.Insert(0, db.GetQuestion(item));
                                        }

                                        if (seenQuestionIds.Count > 0)
                                        {
                                            adapter.SetItems(QuestionResults);
                                        }
                                    }

                                    // Releases the busy flag before restarting the timer, so the
                                    // next tick can poll.
                                    AnswerVoiceActivity.ChatIsbusy = false;
                                    if (MainActivity.PInfo.UserName != "support" && MainActivity.PInfo.UserName != "admin1" && MainActivity.PInfo.UserName != "admin3" && !TChat.Enabled)
                                        TChat.Start();
                                }
                                catch (Exception error)
                                {
                                }
                            });
                        }
                        catch (System.Exception ex)
                        {
                            // A failed request releases the flag and starts the timer again.
                            AnswerVoiceActivity.ChatIsbusy = false;
                            if (TChat != null && !TChat.Enabled)
                                TChat.Start();
                        }
                    });
                }
                else
                {
                    if (TChat != null && !TChat.Enabled)
                        TChat.Start();
                }
            }
            else
            {
                TChat.Stop();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Inflates the drawer menu into the toolbar.
            MenuInflater.Inflate(Resource.Menu.drawer_view, menu);
            return true;
        }

        /// <summary>
        /// Any menu item toggles the right-side drawer: it opens when closed and closes when open.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (!mDrawerLayout.IsDrawerOpen(mRightDrawer))
                mDrawerLayout.OpenDrawer(mRightDrawer);
            else
                mDrawerLayout.CloseDrawer(mRightDrawer);
            return true;
        }

        /// <summary>
        /// Screen modes held by StatusQuestion: three server lists, the ask form, pinned for the
        /// notification list from the local database, and keyword search. All has the value 0,
        /// which makes it the starting value of the statusquestion field.
        /// </summary>
        public enum StatusQuestionsEnum
        {
            All = 0,
            Mine = 1,
            Hot = 2,
            Ask = 3,
            pinned = 4,
            Searching = 5,
        }

        /// <summary>
        /// Static reference to the most recently created instance, set in OnCreate.
        /// </summary>
        public static QuestionsActivity curentQuestion;
    }
}
