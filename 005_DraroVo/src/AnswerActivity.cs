/*
 * Runs the chat room for one question. It loads stored and server answers into a list, polls the
 * server every second for new answers, deletions and like counts, and lets the user send text,
 * stickers and images, and reply to, copy or delete messages. OnCreate fills the header from the
 * launching Intent. A pool thread then merges database answers with the result of
 * Get_ChatRoom_Start, and on the UI thread it binds an AnswerListAdapter and starts the poll
 * timer. The timer is one-shot and is re-armed after each round. The static ChatIsbusy flag keeps
 * polling, sending and pin changes from overlapping, and Waitingsend holds a send until the flag
 * clears. The pin switch decides whether answers and the question record are written to the local
 * database, and QuestionsActivity.SelectedQuestion receives the seen-until id and the counts as
 * they change.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.Core.Content;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Android.Text;
using Android.Text.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Media;
using Microsoft.AppCenter.Crashes;
using DraroVo.classes;
using DraroVo.Models;
using Refractored.Fab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using AlertDialog = AndroidX.AppCompat.App.AlertDialog;

namespace DraroVo
{
    [Activity(Label = "سلامت اوما", Theme = "@style/ChatRoomTheme", LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AnswerActivity : AppCompatActivity
    {
        /// <summary>
        /// Local database wrapper. Every write in this activity goes to the same database file
        /// through InserToTable or InsertOrUpdateTable.
        /// </summary>
        Models.Database db = new Models.Database();
        APIMethodes apiM = APIMethodes.shared;
        GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Replaced by the out parameter of Get_ChatRoom_Start. If that call leaves it null, the
        /// loader closes the activity before anything reads the questioner's name or avatar.
        /// </summary>
        Models.User Questioner = new Models.User();
        /// <summary>
        /// Set by the poll loop to the id of the answer whose like count was updated most recently.
        /// </summary>
        public int NowLikedId;
        InputMethodManager imm;
        private bool SwitchCheckCancle = true;
        int YToch;
        /// <summary>
        /// Answer id carried from OnStop into the next reload in OnStart or the next poll. Each of
        /// those uses it once and then sets it back to 0.
        /// </summary>
        int answerId = 0;
        /// <summary>
        /// Static, so every instance of this activity shares it. It is true while a poll, a send or
        /// a pin change is in flight, and each of those paths clears it when it finishes.
        /// </summary>
        public static bool ChatIsbusy = false;
        /// <summary>
        /// Mirrors the pin switch. When it is true, the poll loop saves the updated question row
        /// after new items arrive, and OnStart may reload answers from the database.
        /// </summary>
        public bool QuestionPinned;
        /// <summary>
        /// Index into resultAnswers of the first unread answer, used by Fab_Click. Fab_Click sets
        /// it to -1 after jumping there, so the next press goes to the end of the list.
        /// </summary>
        public int unreadposition;
        SwitchCompat switchNotification;
        public ListView listviewAnswers;
        FloatingActionButton fab;
        EditText etText;
        ImageView imgSend;
        int QuestionId;
        int UserQuestionId;
        protected AnswerListAdapter adapter;
        protected List<Answer> resultAnswers;
        /// <summary>
        /// Matches http or https addresses and bare www addresses whose host is followed by a dot
        /// and at least two non-space characters. Linkify applies it to the question definition
        /// text.
        /// </summary>
        private static Java.Util.Regex.Pattern URL_PATTERN = Java.Util.Regex.Pattern.Compile(
      "(https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9]\\.[^\\s]{2,})"
, Java.Util.Regex.RegexOptions.CaseInsensitive | Java.Util.Regex.RegexOptions.Multiline | Java.Util.Regex.RegexOptions.Dotall);
        /// <summary>
        /// Poll timer with AutoReset off. Every elapse stops it, and it is started again only after
        /// the work for that round has been queued, or directly when the chat is busy.
        /// </summary>
        private System.Timers.Timer TChat;
        private TextView tvdefinition;
        /// <summary>
        /// Id of the last answer the user has seen. It starts from SelectedQuestion and is then
        /// overwritten by the out value of db.CheckQuestionState.
        /// </summary>
        public int SeenUntillId;
        private AndroidX.AppCompat.Widget.Toolbar mtoolbar;
        private PopupWindow popupCopyReply;
        private LinearLayout linearReplyBottom;
        /// <summary>
        /// Set in OnDestroy. Callbacks already queued to the UI thread check it so that they do not
        /// touch views or lists that have been released.
        /// </summary>
        bool disposed;
        /// <summary>
        /// Records a send pressed while ChatIsbusy was set. The next timer elapse that finds the
        /// chat free calls imgSend_Click again instead of polling.
        /// </summary>
        bool Waitingsend;
        AlertDialog.Builder builder;
        AlertDialog dialog;
        /// <summary>
        /// Rows of at most four stickers each, rebuilt whenever a category tile or the
        /// used-stickers tile is clicked.
        /// </summary>
        List<Models.Sticker[]> Stickers = new List<Models.Sticker[]>();
        /// <summary>
        /// Answer that was long-pressed most recently. Reply, copy and delete all act on it, and
        /// sending a sticker uses its id as the parent.
        /// </summary>
        protected Models.Answer ReplyTo;
        TextView tvNameReply, tvTextReply;
        ImageView imgRemove;
        /// <summary>
        /// Builds the screen and reads the question fields from the Intent. The heavy loading runs
        /// on a pool thread, and the final binding is posted back to the UI thread.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            disposed = false;
            // One loading dialog is reused for the initial load and for pin changes. Cancelling it
            // runs MyCancelListener, which leaves the activity.
            builder = new AlertDialog.Builder(this);
            builder.SetCancelable(true);
            builder.SetOnCancelListener(new MyCancelListener(this));
            builder.SetView(Resource.Layout.alert_single_question);
            dialog = builder.Create();
            // The adapter and answer list are cleared before loading. AnswerStartReload is static,
            // so it is reset here as well.
            adapter = null;
            resultAnswers = null;
            AnswerStartReload = false;
            SetContentView(Resource.Layout.AnswerLayout);
            listviewAnswers = FindViewById<ListView>(Resource.Id.listviewQuestions);

            // An optional background image stored in the app files directory. The using block
            // disposes the managed Bitmap wrapper once the image has been handed to the view.
            string path = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "oomabackground.jpg");
            if (System.IO.File.Exists(path))
            {
                var imgView = FindViewById<ImageView>(Resource.Id.chatroombackground);
                using (Bitmap bm = GM.GetImageBitmapFromPath(path))
                {
                    imgView.SetImageBitmap(bm);
                }
            }

            fab = FindViewById<FloatingActionButton>(Resource.Id.fab);
            fab.AttachToListView(listviewAnswers, null, null);
            fab.Click += Fab_Click;
            mtoolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);

            // The header occupies list position 0, so list positions run one ahead of
            // resultAnswers indexes. The +1 in the GetChildAt calls and the Count - 1 comparisons
            // elsewhere depend on this.
            View HeaderView = LayoutInflater.Inflate(Resource.Layout.headeranswers, null);
            listviewAnswers.AddHeaderView(HeaderView);
            TextView tvname = FindViewById<TextView>(Resource.Id.tvname);
            TextView tvChatRoomWeekStatus = FindViewById<TextView>(Resource.Id.tvChatRoomWeekStatus);

            TextView tvdescription = FindViewById<TextView>(Resource.Id.tvtitle);

            tvdefinition = FindViewById<TextView>(Resource.Id.tvdefinition);
            TextView tvtimeago = FindViewById<TextView>(Resource.Id.tvtimeago);
            TextView tvvisit = FindViewById<TextView>(Resource.Id.tvvisit);
            Button btEdit = FindViewById<Button>(Resource.Id.btEdit);
            btShowPreviuos = FindViewById<Button>(Resource.Id.btpreviouse);
            TextView tvCatTitle = FindViewById<TextView>(Resource.Id.tvCatTitle);
            imgRemove = FindViewById<ImageView>(Resource.Id.imgRemove);
            imgRemove.Click += ImgRemove_Click;
            linearReplyBottom = FindViewById<LinearLayout>(Resource.Id.linearReplyBottom);
            linearReplyBottom.Visibility = ViewStates.Gone;
            ImageView imgReplyClose = FindViewById<ImageView>(Resource.Id.imgReplyClose);
            tvNameReply = FindViewById<TextView>(Resource.Id.tvnameReply);
            tvTextReply = FindViewById<TextView>(Resource.Id.tvtextReply);
            imgReplyClose.Click += ImgReplyClose_Click;

            etText = FindViewById<EditText>(Resource.Id.etText);
            etText.FocusChange += EtText_FocusChange;
            var imgAttach = FindViewById<ImageView>(Resource.Id.imgAttach);
            imgAttach.Click += ImgAttach_Click;

            var imgSticker = FindViewById<ImageButton>(Resource.Id.imgsticker);
            linearstickerCat = FindViewById<LinearLayout>(Resource.Id.linearstickerCat);
            imgSticker.Click += ImgSticker_Click;

            btDownload = FindViewById<Button>(Resource.Id.btDownload);
            btDownload.Visibility = ViewStates.Invisible;
            btDownload.Click += BtDownload_Click;

            LinearStickers = FindViewById<LinearLayout>(Resource.Id.linearStickers);
            LinearStickers.Visibility = ViewStates.Gone;
            lvStickers = FindViewById<ListView>(Resource.Id.lvstickers);

            // The sticker panel is sized to half of MainActivity.dpHeight.
            var parames = LinearStickers.LayoutParameters;
            parames.Height = MainActivity.dpHeight / 2;
            LinearStickers.LayoutParameters = parames;

            tvdescription.Text = this.Intent.GetStringExtra("QuestionTitle");
            string toolbarTitle = this.Intent.GetStringExtra("ToolbarTitle");
            // Stored definitions use <br/> for line breaks, so these are converted to real
            // newlines before Linkify scans the text.
            tvdefinition.Text = this.Intent.GetStringExtra("QuestionDefinition").Replace("<br/>", "\r\n");
            tvvisit.Text = FormatHelper.toPersianNumber(this.Intent.GetStringExtra("VisitCount"));
            tvtimeago.Text = FormatHelper.toPersianNumber(this.Intent.GetStringExtra("CreatedDate"));
            tvCatTitle.Text = FormatHelper.toPersianNumber(this.Intent.GetStringExtra("Category"));
            // Both ids fall back to -1 when the Intent does not carry them.
            QuestionId = this.Intent.GetIntExtra("QuestionId", -1);
            UserQuestionId = this.Intent.GetIntExtra("UserQuestionId", -1);
            ImageView imgphoto = FindViewById<ImageView>(Resource.Id.chatroomimgphoto);
            BlockUsers = this.Intent.GetBooleanExtra("BlockUsers", false);
            imgphoto.Click += Imgphoto_Click;
            Bitmap bt = null;
            listviewAnswers.RequestFocus();
            Linkify.AddLinks(tvdefinition, URL_PATTERN, "");
            imgSend = FindViewById<ImageView>(Resource.Id.imgSend);
            imgSend.Click += imgSend_Click;
            SeenUntillId = QuestionsActivity.SelectedQuestion.SeenUntilId;
            TextView tvType = FindViewById<TextView>(Resource.Id.tvType);
            switchNotification = FindViewById<SwitchCompat>(Resource.Id.switchActiveNotification);
            SwitchCheckCancle = true;
            // CheckQuestionState returns whether the question is pinned locally and overwrites
            // SeenUntillId through its out parameter. SelectedQuestion keeps the value only when
            // the stored value is larger.
            QuestionPinned = db.CheckQuestionState(QuestionId, out SeenUntillId);
            if (SeenUntillId > QuestionsActivity.SelectedQuestion.SeenUntilId)
                QuestionsActivity.SelectedQuestion.SeenUntilId = SeenUntillId;

            // Opening a pinned question counts as reading it, so the unread count is cleared and
            // QuestionsActivity is told to refresh when it starts.
            if (QuestionPinned)
            {
                QuestionsActivity.SelectedQuestion.UnreadCount = 0;
                QuestionsActivity.UpdateOnStart = true;
                QuestionsActivity.UntilSeenId = SeenUntillId;
            }
            // The switch is set here, before its CheckedChange handler is attached further down.
            // Setting the initial state therefore does not call the add or remove notification
            // API.
            switchNotification.Checked = QuestionPinned;
            SwitchCheckCancle = false;

            ImageButton imgBack = FindViewById<ImageButton>(Resource.Id.btBack);
            LinearLayout llBack = FindViewById<LinearLayout>(Resource.Id.llBack);
            imgBack.Click += btBack_Click;
            llBack.Click += btBack_Click;
            tvType.Text = toolbarTitle;
            switchNotification.CheckedChange += switchNotification_CheckedChange;
            dialog.Show();
            ThreadPool.QueueUserWorkItem(o =>
            {
                // The switch state is read once at the start so the whole load uses one consistent
                // value.
                bool Ischecked = switchNotification.Checked;
                int errorcount = 0;
                // Reads stored answers starting at offset 0. An errorcount of exactly 500 makes
                // the older-answers button appear, and that button pages further through
                // BtShowPreviuos_Click.
                List<Models.Answer> resultAnswersdb = db.GetAnswersOfQuestion(QuestionId, 0, out errorcount);
                if (errorcount == 500)
                {
                    RunOnUiThread(() =>
                    {
                        btShowPreviuos.Visibility = ViewStates.Visible;
                        btShowPreviuos.Click += BtShowPreviuos_Click;
                    });
                }
                // Pinned case. The list starts from the stored rows, and only fetched answers with
                // an id greater than the current maximum are appended. For example, stored ids 10,
                // 11 and 12 with fetched ids 11, 12 and 13 add only 13, and 13 becomes the
                // seen-until id.
                if (Ischecked)
                {
                    if (resultAnswers != null)
                        resultAnswers.Clear();
                    resultAnswers = new List<Models.Answer>();
                    resultAnswers.AddRange(resultAnswersdb);
                    List<Models.Answer> fetched;
                    if (QuestionsActivity.curentQuestion != null)
                    {
                        // The trailing true argument is passed unless the current question's
                        // switch is checked and the user name is neither of the two admin names
                        // tested here.
                        if (QuestionsActivity.curentQuestion.switchNotofication.Checked && MainActivity.PInfo.UserName.ToLower() != "admin1" && MainActivity.PInfo.UserName.ToLower() != "admin3")
                            fetched = apiM.Get_ChatRoom_Start(this, QuestionId, Database.FromAnswerId, UserQuestionId, out Questioner, Ischecked, true);
                        else
                            fetched = apiM.Get_ChatRoom_Start(this, QuestionId, Database.FromAnswerId, UserQuestionId, out Questioner, Ischecked);
                    }
                    else
                        fetched = apiM.Get_ChatRoom_Start(this, QuestionId, Database.FromAnswerId, UserQuestionId, out Questioner, Ischecked, true);
                    if (fetched != null)
                    {
                        foreach (Models.Answer item in fetched)
                        {
                            // When the list is empty, Max cannot be called, so the first fetched
                            // item is added directly and marks the seen-until id.
                            if (resultAnswers.Count == 0)
                            {
                                resultAnswers.Add(item);
                                QuestionsActivity.SelectedQuestion.SeenUntilId = item.id;
                                QuestionsActivity.UntilSeenId = item.id;
                            }
                            else if (item.id > resultAnswers.Max(c => c.id))
                            {
                                resultAnswers.Add(item);
                                if (QuestionsActivity.SelectedQuestion.SeenUntilId < item.id)
                                {
                                    QuestionsActivity.SelectedQuestion.SeenUntilId = item.id;
                                    QuestionsActivity.UntilSeenId = item.id;
                                }
                            }
                        }
                        // Saves the question with the new answer count and seen-until id.
                        QuestionsActivity.SelectedQuestion.AnswerCount = resultAnswers.Count();
                        db.InserToTable<Models.Question>(QuestionsActivity.SelectedQuestion, "ZenvariaData.db");
                    }
                }
                else
                {
                    // Unpinned case. The server list becomes the whole list, and any stored rows
                    // only lend their Liked flag to the fetched answer with the same id.
                    if (resultAnswers != null)
                        resultAnswers.Clear();
                    resultAnswers = new List<Models.Answer>();
                    if (QuestionsActivity.curentQuestion != null)
                    {
                        if (QuestionsActivity.curentQuestion.switchNotofication.Checked)
                            resultAnswers = apiM.Get_ChatRoom_Start(this, QuestionId, Database.FromAnswerId, UserQuestionId, out Questioner, Ischecked, true);
                        else
                            resultAnswers = apiM.Get_ChatRoom_Start(this, QuestionId, Database.FromAnswerId, UserQuestionId, out Questioner, Ischecked);
                    }
                    else
                        resultAnswers = apiM.Get_ChatRoom_Start(this, QuestionId, Database.FromAnswerId, UserQuestionId, out Questioner, Ischecked, true);

                    if (resultAnswers != null)
                    {
                        foreach (var item in resultAnswersdb)
                        {
                            var fetchedAnswer = resultAnswers.Find(c => c.id == item.id);
                            if (fetchedAnswer != null)
                                fetchedAnswer.Liked = item.Liked;
                        }
                        QuestionsActivity.SelectedQuestion.AnswerCount = resultAnswers.Count();
                    }
                }

                // Without questioner data the screen cannot be shown. The loading dialog is
                // closed, a fresh urlRand is built from the current ticks, and the activity backs
                // out.
                if (Questioner == null)
                {
                    dialog.Dismiss();
                    APIMethodes.urlRand = "?rand=" + System.DateTime.Now.Ticks.ToString();
                    this.OnBackPressed();
                    return;
                }
                if (!string.IsNullOrEmpty(Questioner.Avatar))
                {
                    // The avatar is fetched at 90 by 90 pixels from the CDN, using the path after
                    // the first nine characters of Avatar. It is downloaded here, off the UI
                    // thread, and set on the view later.
                    bt = GM.GetImageBitmapFromUrl(GeneralMethods.ZenvariaCDN + "/img/?w=90&h=90&path=" + Questioner.Avatar.Substring(9, Questioner.Avatar.Length - 9));
                }
                // When the server returned no list, the adapter stays null. The poll loop then
                // returns without fetching.
                if (resultAnswers != null)
                {
                    adapter = new AnswerListAdapter(this, resultAnswers);
                    adapter.ClickRepliedMessage += Adapter_ClickRepliedMessage;
                    adapter.LongClickMessage += Adapter_LongClickMessage;
                }

                RunOnUiThread(
                    delegate
                    {

                        // The activity may have been destroyed while loading, in which case
                        // nothing is bound.
                        if (!disposed)
                        {
                            listviewAnswers.Adapter = adapter;
                            // Finds the seen answer and steps to the next one if any follows it.
                            // For ids 5, 6 and 7 with 6 seen, index 1 becomes 2. When the id is
                            // not found, -1 becomes 0 on a non-empty list.
                            unreadposition = resultAnswers.FindIndex(c => c.id == SeenUntillId);
                            if (resultAnswers.Count > unreadposition + 1)
                                unreadposition += 1;
                            listviewAnswers.RequestFocus();
                            // The list count includes the header, so the jump button appears once
                            // there are at least three answers.
                            if (listviewAnswers.Count >= 4)
                                fab.Visibility = ViewStates.Visible;
                            else
                                fab.Visibility = ViewStates.Invisible;
                            tvname.Text = Questioner.Firstname + " " + Questioner.Lastname;
                            // Week status is hidden when it is empty or when the questioner is the
                            // support account or one of the admin names.
                            if (string.IsNullOrEmpty(Questioner.StatusWeek) || Questioner.Username.ToLower() == "support" || Questioner.Username == "admin1" || Questioner.Username == "admin3")
                                tvChatRoomWeekStatus.Visibility = ViewStates.Gone;
                            else
                            {
                                // When the status contains this word, it is prefixed with the word
                                // for week.
                                if (Questioner.StatusWeek.Contains("بارداری"))
                                    tvChatRoomWeekStatus.Text = "هفته " + Questioner.StatusWeek;
                                else
                                    tvChatRoomWeekStatus.Text = Questioner.StatusWeek;
                                tvChatRoomWeekStatus.Visibility = ViewStates.Visible;
                            }

                            if (!string.IsNullOrEmpty(Questioner.Avatar))
                            {
                                imgphoto.SetImageBitmap(bt);
                            }
                            else
                            {
                                imgphoto.SetImageResource(Resource.Drawable.Noimageround);
                            }
                            // The tag holds the full avatar URL for the views that read it.
                            imgphoto.Tag = GeneralMethods.ZenvariaCDN + Questioner.Avatar;

                            // Polling starts only after the adapter is bound, because
                            // TChat_Elapsed does nothing while the adapter is null.
                            InstantaneuselyChat();

                            // Everything loaded counts as seen. The question row is saved only
                            // when the switch is on, since unpinned questions are not kept
                            // locally.
                            if (resultAnswers.Count > 0)
                            {
                                QuestionsActivity.SelectedQuestion.SeenUntilId = resultAnswers.Max(c => c.id);
                            }
                            QuestionsActivity.SelectedQuestion.UnreadCount = 0;
                            if (switchNotification.Checked)
                            {
                                db.InserToTable<Models.Question>(QuestionsActivity.SelectedQuestion, "ZenvariaData.db");
                            }
                        }
                        if (dialog != null)
                            dialog.Dismiss();

                    });
            });
            // The support and admin accounts may always edit the question.
            if (MainActivity.PInfo.UserName.ToLower() == "support" || MainActivity.PInfo.UserName.ToLower() == "admin1" || MainActivity.PInfo.UserName.ToLower() == "admin3")
            {
                btEdit.Visibility = ViewStates.Visible;
                btEdit.Click += BtEdit_Click;
            }
            // On the asker's own question the input is never blocked. The remove icon appears
            // unless the RemoveMine extra is set, and editing is allowed for 15 minutes after
            // CreatedDateType. For example, a question created at 10:00 can be edited at 10:14 but
            // not at 10:16.
            if (MainActivity.PInfo.ID == UserQuestionId)
            {
                BlockUsers = false;
                if (!this.Intent.GetBooleanExtra("RemoveMine", false))
                    imgRemove.Visibility = ViewStates.Visible;
                DateTime createdDate = DateTime.Parse(this.Intent.GetStringExtra("CreatedDateType"));
                TimeSpan elapsed = DateTime.Now.Subtract(createdDate);
                if (elapsed.TotalMinutes < 15)
                {
                    btEdit.Visibility = ViewStates.Visible;
                    btEdit.Click += BtEdit_Click;
                }
            }
            else if (MainActivity.PInfo.UserName.ToLower() == "support" || MainActivity.PInfo.UserName.ToLower() == "admin1" || MainActivity.PInfo.UserName.ToLower() == "admin3")
            {
                BlockUsers = false;
            }
            else if (BlockUsers)
            {
                etText.Enabled = false;
                imgSticker.Enabled = false;
                etText.SetTextColor(Color.DarkGray);
                etText.Text = "امکان پاسخگویی تنها توسط متخصصین";
                FindViewById<LinearLayout>(Resource.Id.linearSendBox).SetBackgroundResource(Resource.Drawable.shap_section_gray);
            }
        }

        /// <summary>
        /// Downloads every sticker in the selected category when it is not yet marked Downloaded.
        /// Users without MainActivity.BanooAccess are sent to BlockAccesActivity instead.
        /// </summary>
        private void BtDownload_Click(object sender, EventArgs e)
        {
            if (MainActivity.BanooAccess)
            {
                if (StickersCat.Status != "Downloaded")
                {
                    try
                    {
                        AlertDialog.Builder builder = new AlertDialog.Builder(this);
                        builder.SetView(Resource.Layout.alert_single_question);
                        AlertDialog dialog = builder.Create();
                        dialog.SetCancelable(false);
                        dialog.Show();
                        int errorcount = 0;
                        // On a pool thread, each sticker is fetched as an .svg from the category
                        // path into stickers/<category id> under the files directory. Each
                        // successful file gets a database row, and each failure adds to
                        // errorcount.
                        ThreadPool.QueueUserWorkItem(c =>
                        {
                            foreach (Models.Sticker[] stickeee in Stickers)
                            {
                                for (int i = 0; i < stickeee.Count(); i++)
                                {
                                    string path = Android.App.Application.Context.FilesDir.AbsolutePath + "/stickers/" + StickersCat.id;
                                    if (GM.DownloadSticker(StickersCat.CategoryPath + "/" + stickeee[i].Name + ".svg", path, stickeee[i].Name + ".svg") == false)
                                        errorcount++;
                                    else
                                        db.InserToTable(stickeee[i], "ZenvariaData.db");
                                }
                            }
                            // The category is marked Downloaded only when fewer than five files
                            // failed. For example, 3 failures out of 40 still mark it. The toast
                            // is shown in either case.
                            if (errorcount < 5)
                            {
                                StickersCat.Status = "Downloaded";
                                db.InserToTable(StickersCat, "ZenvariaData.db");
                            }
                            RunOnUiThread(() =>
                            {
                                dialog.Dismiss();
                                GM.CustomToast(this, "استیکرها با موفقیت از سرور اوما بارگذاری شد");
                                LinearStickers.Visibility = ViewStates.Gone;
                                // Clearing the category strip makes ImgSticker_Click rebuild it
                                // from the database on the next open, so the new status icon
                                // appears.
                                linearstickerCat.RemoveAllViews();
                                lvStickers.Adapter = null;
                            });
                        });
                    }
                    catch
                    {
                        this.dialog.Dismiss();
                    }
                }
            }
            else
                this.StartActivity(typeof(BlockAccesActivity));
        }

        /// <summary>
        /// Focusing the text box closes the sticker panel. OnBackPressed relies on this to hide the
        /// panel.
        /// </summary>
        private void EtText_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
                LinearStickers.Visibility = ViewStates.Gone;
        }
        public static bool startattach = true;

        LinearLayout LinearStickers, linearstickerCat;
        ImageView PreImg;
        ListView lvStickers;
        Models.StickersCategory StickersCat;
        StickerLoaderAdapter Stickadapter;
        private Button btShowPreviuos;
        private Button btDownload;
        bool BlockUsers = false;

        /// <summary>
        /// Toggles the sticker panel. Opening it hides the keyboard and clears focus so
        /// EtText_FocusChange does not close the panel again straight away.
        /// </summary>
        private void ImgSticker_Click(object sender, EventArgs e)
        {
            if (LinearStickers.Visibility == ViewStates.Gone)
            {
                imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(etText.WindowToken, 0);
                LinearStickers.Visibility = ViewStates.Visible;
                etText.ClearFocus();
                // The category strip is built only when it is empty, that is on the first open or
                // after a download has cleared it.
                if (linearstickerCat.ChildCount == 0)
                {
                    List<Models.StickersCategory> liststickCat = db.GetStickerCategory(true);
                    if (liststickCat != null)
                        UpdateStickeCategory(liststickCat);

                    // The server is asked for new categories once per run, gated by
                    // MainActivity.CheckedStickers. The stored StickerVersionCode is sent, or 0
                    // when it is null.
                    if (MainActivity.CheckedStickers == false)
                    {
                        int versioncode = 0;
                        if (MainActivity.PInfo.StickerVersionCode != null)
                            versioncode = (int)MainActivity.PInfo.StickerVersionCode;
                        ThreadPool.QueueUserWorkItem(delegate
                        {
                            List<Models.StickersCategory> liststickCatNew = apiM.GetNewStickersCategory(versioncode);
                            MainActivity.CheckedStickers = true;
                            if (liststickCatNew != null && liststickCatNew.Count != 0)
                            {
                                foreach (Models.StickersCategory Scat in liststickCatNew)
                                {
                                    db.InserToTable<Models.StickersCategory>(Scat, "ZenvariaData.db");
                                }
                                // After the new categories are stored, the list is reloaded from
                                // the database. The highest VersionCode becomes the user's
                                // StickerVersionCode. If saving the user record fails, a toast is
                                // shown and the strip is not refreshed.
                                liststickCat.Clear();
                                liststickCat = db.GetStickerCategory(true);
                                MainActivity.PInfo.StickerVersionCode = liststickCat.Max(c => c.VersionCode);
                                if (!db.InsertOrUpdateTable<Models.PersonalInfo>(MainActivity.PInfo, "ZenvariaData.db"))
                                {
                                    RunOnUiThread(() => Toast.MakeText(this, "مشکل در ذخیره سازی اطلاعات", ToastLength.Long).Show());
                                    return;
                                }
                                RunOnUiThread(() =>
                                {
                                    UpdateStickeCategory(liststickCat);
                                    GM.CustomToast(this, GM.KindlyName + " استیکر های اوما به ویرایشگر اضافه شد");
                                });
                            }
                        });
                    }
                }
            }
            else
            {
                LinearStickers.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// The first tile opens the used stickers. Each category tile then shows
        /// stickers/main/&lt;id&gt;.png, or the copy in the update subfolder while the category is
        /// not downloaded.
        /// </summary>
        private void UpdateStickeCategory(List<Models.StickersCategory> liststickCat)
        {
            if (liststickCat.Count != 0)
            {
                var imv = new ImageView(this);
                imv.SetAdjustViewBounds(true);
                var lp = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
                imv.LayoutParameters = lp;
                imv.SetScaleType(ImageView.ScaleType.CenterInside);
                imv.SetImageResource(Resource.Drawable.usedsticker2);
                imv.Click += ImgLastUse_Click;
                linearstickerCat.AddView(imv);

                string path2 = Android.App.Application.Context.FilesDir.AbsolutePath + "/stickers/main";
                foreach (Models.StickersCategory itemm in liststickCat)
                {
                    string path = path2 + "/" + itemm.id.ToString() + ".png";
                    ImageView img = new ImageView(this);
                    img.SetAdjustViewBounds(true);
                    img.LayoutParameters = lp;
                    img.SetScaleType(ImageView.ScaleType.CenterInside);
                    if (itemm.Status == "Downloaded")
                        img.SetImageBitmap(GM.GetImageBitmapFromPath(path));
                    else
                        img.SetImageBitmap(GM.GetImageBitmapFromPath(path2 + "/update/" + itemm.id.ToString() + ".png"));
                    // The tag holds eight strings in a fixed order: id, text, path, status, image
                    // URL, priority, version code and free flag. Imgcat_Click parses them back by
                    // index, so both places must keep this order.
                    string[] cat = { itemm.id.ToString(), itemm.CategoryText, itemm.CategoryPath, itemm.Status, itemm.ImageUrl, itemm.Priority.ToString(), itemm.VersionCode.ToString(), itemm.IsFree.ToString() };
                    img.Tag = cat;
                    // Medical questions show only free categories. The click handler is still
                    // attached to tiles that are never added.
                    if (QuestionsActivity.SelectedQuestion.Type == "medical")
                    {
                        if (itemm.IsFree == true)
                            linearstickerCat.AddView(img);
                    }
                    else
                        linearstickerCat.AddView(img);
                    img.Click += Imgcat_Click;
                }
            }
        }

        /// <summary>
        /// Shows the stickers the user has used. The chosen tile is highlighted, and the previously
        /// selected one is reset to white.
        /// </summary>
        private void ImgLastUse_Click(object sender, EventArgs e)
        {
            if (PreImg != null)
                PreImg.SetBackgroundColor(Color.ParseColor("#ffffff"));
            btDownload.SetBackgroundResource(Resource.Drawable.shap_section_gray_seldown);
            btDownload.SetTextColor(Color.ParseColor("#738182"));
            btDownload.Text = "استیکر های استفاده شده";
            btDownload.Visibility = ViewStates.Visible;
            (sender as ImageView).SetBackgroundColor(Color.ParseColor("#efefef"));
            PreImg = sender as ImageView;
            List<Models.Sticker> listt = db.GetStickersUsed();
            Stickers.Clear();
            // Splits the list into rows of four, with one shorter row for any remainder. For 10
            // stickers, i = 0 and i = 4 give full rows, and i = 8 takes the branch for two, giving
            // rows of 4, 4 and 2.
            for (int i = 0; i < listt.Count; i += 4)
            {
                if ((i + 4) <= listt.Count)
                {
                    Models.Sticker[] list = { listt[i], listt[i + 1], listt[i + 2], listt[i + 3] };
                    Stickers.Add(list);
                }
                else if (i + 3 == listt.Count)
                {
                    Models.Sticker[] list = { listt[i], listt[i + 1], listt[i + 2] };
                    Stickers.Add(list);
                }
                else if (i + 2 == listt.Count)
                {
                    Models.Sticker[] list = { listt[i], listt[i + 1] };
                    Stickers.Add(list);
                }
                else if (i + 1 == listt.Count)
                {
                    Models.Sticker[] list = { listt[i] };
                    Stickers.Add(list);
                }
            }
            // The adapter is built on a pool thread and assigned to the list view on the UI
            // thread.
            ThreadPool.QueueUserWorkItem(state =>
            {
                StickerLoaderUsedAdapter StickUsedadapter = new StickerLoaderUsedAdapter(this, Stickers);
                StickUsedadapter.SelectSticker += Stickadapter_SelectSticker;
                RunOnUiThread(() =>
                {
                    lvStickers.Adapter = StickUsedadapter;
                });
            });
        }

        /// <summary>
        /// Opens one category. The tile's string tag is turned back into a StickersCategory that
        /// the download button and the adapter use.
        /// </summary>
        private void Imgcat_Click(object sender, EventArgs e)
        {
            if (PreImg != null)
                PreImg.SetBackgroundColor(Color.ParseColor("#ffffff"));
            btDownload.Visibility = ViewStates.Visible;
            ImageView img = sender as ImageView;
            string[] stickerCat = img.Tag.ToArray<string>();
            img.SetBackgroundColor(Color.ParseColor("#efefef"));
            PreImg = img;
            StickersCat = new Models.StickersCategory()
            {
                id = int.Parse(stickerCat[0]),
                CategoryText = stickerCat[1],
                CategoryPath = stickerCat[2],
                Status = stickerCat[3],
                ImageUrl = stickerCat[4],
                Priority = int.Parse(stickerCat[5]),
                VersionCode = int.Parse(stickerCat[6]),
                IsFree = bool.Parse(stickerCat[7])
            };
            List<Models.Sticker> listt;
            // Downloaded categories list their stickers from the database. Otherwise the list
            // comes from the server, and the button is styled as a call to download.
            if (stickerCat[3] == "Downloaded")
            {
                btDownload.SetBackgroundResource(Resource.Drawable.shap_section_gray_seldown);
                btDownload.SetTextColor(Color.ParseColor("#738182"));
                btDownload.Text = "استیکر " + stickerCat[1];
                listt = db.GetStickers(int.Parse(stickerCat[0])) as List<Models.Sticker>;
            }
            else
            {
                btDownload.SetBackgroundResource(Resource.Drawable.folan_sticker);
                btDownload.Text = "استیکر " + stickerCat[1] + " را بارگذاری کنید";
                btDownload.SetTextColor(Color.ParseColor("#ffffff"));
                listt = apiM.SelectStickersByCategory(int.Parse(stickerCat[0])) as List<Models.Sticker>;
            }
            // Paid categories on medical questions get explanatory button text instead of the
            // download prompt.
            if (StickersCat.IsFree == false && QuestionsActivity.SelectedQuestion.Type == "medical")
            {
                btDownload.SetTextColor(Color.ParseColor("#738182"));
                btDownload.Text = "استیکر " + stickerCat[1] + " در پرسش های عمومی فعال است.";
            }
            Stickers.Clear();
            // Same grouping into rows of four as the used-stickers view.
            for (int i = 0; i < listt.Count; i += 4)
            {
                if ((i + 4) <= listt.Count)
                {
                    Models.Sticker[] list = { listt[i], listt[i + 1], listt[i + 2], listt[i + 3] };
                    Stickers.Add(list);
                }
                else if (i + 3 == listt.Count)
                {
                    Models.Sticker[] list = { listt[i], listt[i + 1], listt[i + 2] };
                    Stickers.Add(list);
                }
                else if (i + 2 == listt.Count)
                {
                    Models.Sticker[] list = { listt[i], listt[i + 1] };
                    Stickers.Add(list);
                }
                else if (i + 1 == listt.Count)
                {
                    Models.Sticker[] list = { listt[i] };
                    Stickers.Add(list);
                }
            }
            ThreadPool.QueueUserWorkItem(state =>
            {
                Stickadapter = new StickerLoaderAdapter(this, null, StickersCat.CategoryPath, StickersCat, Stickers);
                Stickadapter.SelectSticker += Stickadapter_SelectSticker;
                RunOnUiThread(() =>
                {
                    lvStickers.Adapter = Stickadapter;
                });
            });
        }

        /// <summary>
        /// Sends the chosen sticker, using ReplyTo's id as the parent when ReplyTo is set. Usage is
        /// recorded only when the API reports success, and the panel and reply bar close either
        /// way.
        /// </summary>
        private void Stickadapter_SelectSticker(int id, string CategoryId, string StickerName)
        {
            // sending message
            int? ReplyId = null;
            if (ReplyTo != null)
                ReplyId = ReplyTo.id;
            if (apiM.SendSticker(StickerName, CategoryId, QuestionId, ReplyId, QuestionsActivity.SelectedQuestion.Type))
            {
                db.SetUseSticker(id);
            }
            LinearStickers.Visibility = ViewStates.Gone;
            linearReplyBottom.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Loads the next page of older stored answers, using the current list size as the offset,
        /// and inserts them at the front. The button hides once errorcount is no longer 500.
        /// </summary>
        private void BtShowPreviuos_Click(object sender, EventArgs e)
        {
            int errorcount = 0;
            List<Models.Answer> resultAnswersdb = db.GetAnswersOfQuestion(QuestionId, resultAnswers.Count, out errorcount);
            resultAnswers.InsertRange(0, resultAnswersdb);
            adapter.NotifyDataSetChanged();
            if (errorcount != 500)
            {
                btShowPreviuos.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Asks for confirmation before removing the question from the user's list. A result of 1
        /// hides the icon and unchecks the switch, which fires switchNotification_CheckedChange and
        /// so unpins and deletes the local copy.
        /// </summary>
        private void ImgRemove_Click(object sender, EventArgs e)
        {

            AlertDialog.Builder builder = new AlertDialog.Builder(this, Resource.Style.FarsiSoft);
            builder.SetMessage(GM.KindlyNameStartPersian + " آیا میخواهید این سوال برای همیشه از فهرست پرسش و پاسخ های شما حذف شود؟");
            builder.SetTitle("حذف از فهرست پرسش و پاسخ من");
            builder.SetPositiveButton("بلی!", (IntentSender, EventArgs) =>
            {
                if (apiM.RemoeFrmMyQyestion(QuestionId) == 1)
                {
                    imgRemove.Visibility = ViewStates.Gone;
                    switchNotification.Checked = false;
                }
            });
            builder.SetNegativeButton("خیر", (IntentSender, EventArgs) =>
            {
            });
            builder.SetCancelable(false);
            builder.SetIcon(Resource.Drawable.ic_info);
            var dialog = builder.Show();

            // The dialog's message and button views are looked up after Show, so the font and text
            // sizes can be applied to them.
            TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
            messageText.TextSize = 11;
            Typeface face = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
            messageText.SetTypeface(face, TypefaceStyle.Normal);

            Android.Widget.Button b1 = (Android.Widget.Button)dialog.FindViewById(Android.Resource.Id.Button1);
            Android.Widget.Button b2 = (Android.Widget.Button)dialog.FindViewById(Android.Resource.Id.Button2);
            Android.Widget.Button b3 = (Android.Widget.Button)dialog.FindViewById(Android.Resource.Id.Button3);
            b1.TextSize = 12;
            b2.TextSize = 12;
            b3.TextSize = 12;
        }

        /// <summary>
        /// Hands the question id to QuestionsActivity through static edit-mode fields, then opens
        /// that activity.
        /// </summary>
        private void BtEdit_Click(object sender, EventArgs e)
        {
            QuestionsActivity.EditMode = true;
            QuestionsActivity.EditModeId = QuestionId;
            Intent intent = new Intent(this, typeof(QuestionsActivity));
            this.StartActivity(intent);
            this.OverridePendingTransition(Resource.Animation.pull_left_in, Resource.Animation.pull_left_out);
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void ImgReplyClose_Click(object sender, EventArgs e)
        {
            linearReplyBottom.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Opens a reply, copy and delete popup over the long-pressed message and stores that
        /// answer in ReplyTo. The list stays disabled until one of the popup actions re-enables it
        /// and sets adapter.freez back to -100.
        /// </summary>
        private void Adapter_LongClickMessage(int id, int position, int Xposition, int ExtraPosition, bool Isent)
        {
            if (ExtraPosition == 18)
                ExtraPosition = 59;
            listviewAnswers.Enabled = false;
            View popupLayout = LayoutInflater.Inflate(Resource.Layout.popup_layout, null);
            // The +1 skips the header row when converting an adapter position into a visible child
            // index.
            float y = ((ViewGroup)listviewAnswers.GetChildAt(position - listviewAnswers.FirstVisiblePosition + 1)).GetY();
            ImageView imgclose = popupLayout.FindViewById<ImageView>(Resource.Id.imgclose);
            imgclose.Click += Imgclose_Click;
            TextView tvReply = popupLayout.FindViewById<TextView>(Resource.Id.tvreply);
            tvReply.Click += TvReply_Click;
            TextView tvCopy = popupLayout.FindViewById<TextView>(Resource.Id.tvCopy);
            LinearLayout linearCopy = popupLayout.FindViewById<LinearLayout>(Resource.Id.linearCopy);
            tvCopy.Click += TvCopy_Click;
            TextView tvDelete = popupLayout.FindViewById<TextView>(Resource.Id.tvdelete);
            LinearLayout linearDelete = popupLayout.FindViewById<LinearLayout>(Resource.Id.linearDelete);
            Answer answer = resultAnswers[position];
            ReplyTo = answer;
            // Sticker and image messages, recognised by their body prefixes, cannot be copied.
            if (ReplyTo.Body.StartsWith("stk: |~|") || ReplyTo.Body.StartsWith("imgSource:"))
            {
                tvCopy.Visibility = ViewStates.Gone;
                linearCopy.Visibility = ViewStates.Gone;
            }
            popupCopyReply = new PopupWindow(popupLayout, ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            popupCopyReply.AnimationStyle = Resource.Style.popup_anim_style;
            // Delete is offered only on the user's own messages or to the support account. In that
            // case the popup's x offset is also shifted left by 170.
            if (answer.User_id != MainActivity.PInfo.ID && MainActivity.PInfo.UserName != "support")
            {
                tvDelete.Visibility = ViewStates.Gone;
                linearDelete.Visibility = ViewStates.Gone;
            }
            else
            {
                tvDelete.Click += TvDelete_Click;
                Xposition = Xposition - 170;

            }
            // Sent messages anchor the popup with right gravity and received messages with left
            // gravity, both placed below the toolbar at the row's y position.
            if (Isent)
            {
                popupCopyReply.ShowAtLocation(listviewAnswers.GetChildAt(position - listviewAnswers.FirstVisiblePosition + 1), GravityFlags.Right | GravityFlags.Top, Xposition + popupCopyReply.Width, (int)y + mtoolbar.Height + ExtraPosition + 15);
                if (popupCopyReply.Width <= 10)
                {
                    popupCopyReply.ShowAtLocation(listviewAnswers.GetChildAt(position - listviewAnswers.FirstVisiblePosition + 1), GravityFlags.Right | GravityFlags.Top, Xposition + popupCopyReply.Width, (int)y + mtoolbar.Height + ExtraPosition + 15);
                }
            }
            else
            {
                popupCopyReply.ShowAtLocation(listviewAnswers.GetChildAt(position - listviewAnswers.FirstVisiblePosition + 1), GravityFlags.Left | GravityFlags.Top, Xposition + popupCopyReply.Width, (int)y + mtoolbar.Height + ExtraPosition + 15);
                if (popupCopyReply.Width <= 10)
                {
                    popupCopyReply.ShowAtLocation(listviewAnswers.GetChildAt(position - listviewAnswers.FirstVisiblePosition + 1), GravityFlags.Left | GravityFlags.Top, Xposition + popupCopyReply.Width, (int)y + mtoolbar.Height + ExtraPosition + 15);
                }
            }
        }

        /// <summary>
        /// Deletion is allowed within seven minutes of CreatedDate, or at any time for support. For
        /// example, a message from 10:00 can be deleted until 10:07.
        /// </summary>
        private void TvDelete_Click(object sender, EventArgs e)
        {
            if (DateTime.Now < ReplyTo.CreatedDate.AddMinutes(7) || MainActivity.PInfo.UserName == "support")
            {
                AlertDialog.Builder builder = new AlertDialog.Builder(this, Resource.Style.FarsiSoft);
                builder.SetMessage(GM.KindlyNameStartPersian + " آیا از حذف این پیام اطمینان دارید؟");
                builder.SetTitle("حذف پیام");
                builder.SetPositiveButton("بلی!", (IntentSender, EventArgs) =>
                {
                    // Only the server is asked to delete here. resultAnswers is not changed by
                    // this handler.
                    apiM.DeleteAnswer(ReplyTo.id, ReplyTo.Question_id, ReplyTo.User_id);
                    listviewAnswers.Enabled = true;
                    adapter.freez = -100;
                    adapter.NotifyDataSetChanged();
                    popupCopyReply.Dismiss();
                });
                builder.SetNegativeButton("خیر", (IntentSender, EventArgs) =>
                {
                    listviewAnswers.Enabled = true;
                    adapter.freez = -100;
                    adapter.NotifyDataSetChanged();
                    popupCopyReply.Dismiss();
                });
                builder.SetCancelable(false);
                builder.SetIcon(Resource.Drawable.ic_info);
                var dialog = builder.Show();

                TextView messageText = (TextView)dialog.FindViewById(Android.Resource.Id.Message);
                Typeface face = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
                messageText.SetTypeface(face, TypefaceStyle.Normal);
                messageText.TextSize = 11;
                Android.Widget.Button b1 = (Android.Widget.Button)dialog.FindViewById(Android.Resource.Id.Button1);
                Android.Widget.Button b2 = (Android.Widget.Button)dialog.FindViewById(Android.Resource.Id.Button2);
                Android.Widget.Button b3 = (Android.Widget.Button)dialog.FindViewById(Android.Resource.Id.Button3);
                b1.TextSize = 12;
                b2.TextSize = 12;
                b3.TextSize = 12;
            }
            else
                GM.CustomToast(this, "تنها 7 دقیقه فرصت پاک کردن پیام دارید!");
        }

        /// <summary>
        /// Copies the long-pressed answer as plain text, with &lt;br/&gt; turned into newlines,
        /// then closes the popup.
        /// </summary>
        private void TvCopy_Click(object sender, EventArgs e)
        {
            Android.Content.ClipboardManager clipboard = (Android.Content.ClipboardManager)GetSystemService(ClipboardService);
            ClipData line = ClipData.NewPlainText("ZenvariaClipborad", ReplyTo.Body.Replace("<br/>", "\n"));
            clipboard.PrimaryClip = line;
            GM.CustomToast(this, "پاسخ کپی شد");
            listviewAnswers.Enabled = true;
            adapter.freez = -100;
            adapter.NotifyDataSetChanged();
            popupCopyReply.Dismiss();
        }

        /// <summary>
        /// Fills the reply bar from ReplyTo. Sticker and image bodies are split on "|~|", and the
        /// third or second part is shown after a label. For example, "stk: |~|a|~|b" shows "b".
        /// </summary>
        private void TvReply_Click(object sender, EventArgs e)
        {
            linearReplyBottom.Visibility = ViewStates.Visible;
            if (ReplyTo.Body.StartsWith("stk: |~|"))//stk
            {
                tvTextReply.Text = "استیکر " + ReplyTo.Body.Split("|~|", StringSplitOptions.None)[2];
            }
            else if (ReplyTo.Body.StartsWith("imgSource:"))//image
            {
                tvTextReply.Text = "تصویر " + ReplyTo.Body.Split("|~|", StringSplitOptions.None)[1];
            }
            else
            {
                tvTextReply.Text = ReplyTo.Body.Replace("<br/>", "");
            }

            tvNameReply.Text = ReplyTo.Firstname + " " + ReplyTo.Lastname;
            listviewAnswers.Enabled = true;
            adapter.freez = -100;
            adapter.NotifyDataSetChanged();
            popupCopyReply.Dismiss();
        }

        private void Imgclose_Click(object sender, EventArgs e)
        {
            listviewAnswers.Enabled = true;
            adapter.freez = -100;
            adapter.NotifyDataSetChanged();
            popupCopyReply.Dismiss();
        }


        /// <summary>
        /// Records the raw y of each touch that reaches the activity.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            YToch = (int)e.RawY;
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Scrolls to the replied-to message, then pulses it. After 150 ms, the visible row's
        /// container scales to 0.8 over 300 ms and back once. It returns when the position is
        /// negative or the row is not laid out.
        /// </summary>
        private void Adapter_ClickRepliedMessage(int ParentId, int position)
        {
            try
            {
                if (position < 0)
                    return;
                listviewAnswers.SetSelection(position);
                ThreadPool.QueueUserWorkItem(d =>
                {
                    Thread.Sleep(150);
                    RunOnUiThread(delegate

                    {
                        if (position - listviewAnswers.FirstVisiblePosition >= 0)
                        {
                            View container = listviewAnswers.GetChildAt(position - listviewAnswers.FirstVisiblePosition + 1);
                            if (container == null)
                                return;
                            LinearLayout ll = container.FindViewById<LinearLayout>(Resource.Id.containerr);
                            if (ll == null)
                                return;
                            ScaleAnimation anim2 = new ScaleAnimation(1.0f, 0.8f, 1.0f, 0.8f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
                            anim2.FillAfter = true;
                            anim2.Duration = 300;
                            anim2.RepeatMode = RepeatMode.Reverse;
                            anim2.RepeatCount = 1;
                            ll.StartAnimation(anim2);
                        }
                        return;
                    });
                });
            }
            catch
            {
            }
        }

        /// <summary>
        /// While the sticker panel is open, Back focuses the text box, which closes the panel
        /// through EtText_FocusChange, instead of finishing.
        /// </summary>
        public override void OnBackPressed()
        {
            if (LinearStickers.Visibility == ViewStates.Visible)
                etText.RequestFocus();
            else
            {
                this.Finish();
            }
        }
        private void Imgphoto_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ProfileVisitActivity));
            intent.PutExtra("UserId", Questioner.id);
            this.StartActivity(intent);
        }

        /// <summary>
        /// On API 23 to 32, reading external storage must be granted before SendImageActivity
        /// opens. Otherwise it is requested with code 1019. API 33 and above, and older versions,
        /// open it directly.
        /// </summary>
        private void ImgAttach_Click(object sender, EventArgs e)
        {
            Intent intentpro;
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if ((int)ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == 0 || (int)Build.VERSION.SdkInt >= 33)
                {
                    intentpro = new Intent(this, typeof(SendImageActivity));
                    intentpro.PutExtra("QuestionId", QuestionId);
                    this.StartActivity(intentpro);
                }
                else
                    this.RequestPermissions(new string[] { Android.Manifest.Permission.ReadExternalStorage }, 1019);
            }
            else
            {
                intentpro = new Intent(this, typeof(SendImageActivity));
                intentpro.PutExtra("QuestionId", QuestionId);
                this.StartActivity(intentpro);
            }
        }

        /// <summary>
        /// Request codes 1019 and 1020 both open SendImageActivity with the question id when the
        /// single permission is granted, and show a toast when it is refused.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == 1019 && grantResults.Length == 1)
            {
                if ((int)grantResults[0] == (int)Permission.Granted)
                {
                    Intent intent1 = new Intent(this, typeof(SendImageActivity));
                    intent1.PutExtra("QuestionId", QuestionId);
                    this.StartActivity(intent1);
                }
                else
                    GM.CustomToast(this, "اجازه دسترسی به گالری داده نشد!");
            }
            if (requestCode == 1020 && grantResults.Length == 1)
            {
                if ((int)grantResults[0] == (int)Permission.Granted)
                {
                    Intent intent2 = new Intent(this, typeof(SendImageActivity));
                    intent2.PutExtra("QuestionId", QuestionId);
                    this.StartActivity(intent2);
                }
                else
                    GM.CustomToast(this, "اجازه دسترسی به گالری داده نشد!");
            }
        }

        private void MDialog0_CancelEvent(object sender, EventArgs e)
        {
            this.OnBackPressed();
        }



        /// <summary>
        /// If the view is already past the first unread answer, the button jumps to the end.
        /// Otherwise it jumps to that answer and sets the index to -1, so the next press goes to
        /// the end. The button colour is reset to the idle white.
        /// </summary>
        private void Fab_Click(object sender, EventArgs e)
        {
            if (listviewAnswers.LastVisiblePosition > unreadposition)
                listviewAnswers.SetSelection(listviewAnswers.Count - 1);
            else
            {
                listviewAnswers.SetSelection(unreadposition);
                unreadposition = -1;
            }
            fab.ColorNormal = Color.ParseColor("#ccffffff");
        }
        /// <summary>
        /// Cancel listener for the loading dialog. Cancelling refreshes urlRand from the current
        /// ticks and backs out of the given activity.
        /// </summary>
        public class MyCancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            Activity CX;
            public MyCancelListener(Activity cx)
            {
                this.CX = cx;
            }
            public MyCancelListener() : base()
            {
            }

            public void OnCancel(IDialogInterface dialog)
            {
                APIMethodes.urlRand = "?rand=" + DateTime.Now.Ticks.ToString();
                this.CX.OnBackPressed();
            }
        }

        /// <summary>
        /// Pins or unpins the question on the server. While another operation holds ChatIsbusy, the
        /// change is undone by setting the switch back.
        /// </summary>
        private void switchNotification_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (!ChatIsbusy)
            {
                ChatIsbusy = true;
                bool done = true;
                dialog.Show();
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        // Pinning stores the question and every loaded answer locally, but only
                        // after the server accepts. A failure runs CheckConnection and leaves
                        // QuestionPinned as it was.
                        if (e.IsChecked)
                        {
                            if (apiM.AddQuestionNotification(QuestionId))
                            {
                                db.InserToTable<Models.Question>(QuestionsActivity.SelectedQuestion, "ZenvariaData.db");
                                foreach (Answer item in resultAnswers)
                                {
                                    db.InserToTable<Answer>(item, "ZenvariaData.db");
                                }
                            }
                            else
                            {
                                GM.CheckConnection(this);
                                done = false;
                            }
                        }
                        else
                        {
                            // Unpinning deletes the question and its answers locally. If the
                            // pinned list is the one showing in QuestionsActivity, the row is also
                            // removed from that adapter.
                            if (apiM.RemoveQuestionNotification(QuestionId))
                            {
                                db.DeleteQuestionWithTheirAnswers(QuestionId);
                                if (QuestionsActivity.status == QuestionsActivity.StatusQuestionsEnum.pinned)
                                {
                                    RunOnUiThread(delegate
                                    {
                                        if (QuestionsActivity.adapter != null)
                                            QuestionsActivity.adapter.RemoveItem(QuestionId);
                                    });
                                }
                            }
                            else
                            {
                                GM.CheckConnection(this);
                                done = false;
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Exceptions are swallowed, so the dialog is closed and ChatIsbusy is cleared
                    // on every path.
                    if (done)
                        QuestionPinned = e.IsChecked;
                    RunOnUiThread(delegate
                    {
                        dialog.Dismiss();
                        ChatIsbusy = false;
                    });
                });
            }
            else
            {
                this.switchNotification.Checked = !e.IsChecked;
            }
        }

        private void btBack_Click(object sender, EventArgs e)
        {
            this.Finish();
            this.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.pull_left_out);
        }
        /// <summary>
        /// Sends the typed text. Blocked users and empty input return at once, and users without
        /// MainActivity.ZenvariaChat go to BlockAccesActivity.
        /// </summary>
        private void imgSend_Click(object sender, EventArgs e)
        {
            if (BlockUsers)
                return;
            if (TextUtils.IsEmpty(etText.Text))
                return;
            int line = 0;

            if (MainActivity.ZenvariaChat)
            {
                // The button switches to a loading icon and is disabled until the send finishes.
                if (!Waitingsend)
                {
                    imgSend.SetImageResource(Resource.Drawable.loadingdot);
                    imgSend.Enabled = false;
                }
                // When another operation is running, the send is queued through Waitingsend.
                // TChat_Elapsed calls this method again once the chat is free.
                if (!ChatIsbusy)
                {
                    Waitingsend = false; ChatIsbusy = true;

                    // line records the last step reached and is passed to catchSendMethode, so
                    // crash reports show where the send failed.
                    int Done = 0;
                    line = 0;
                    ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        line = 1;
                        // The answer is sent as a reply only while the reply bar is visible and
                        // ReplyTo is set. Otherwise the parent id is -1. A positive return from
                        // apiM.Answer counts as success.
                        int parentId = -1;
                        if (linearReplyBottom.Visibility == ViewStates.Visible && ReplyTo != null)
                        {
                            line = 2; parentId = ReplyTo.id;
                        }
                        line = 3;
                        Done = apiM.Answer(etText.Text, QuestionId, parentId, QuestionsActivity.SelectedQuestion.Type) > 0 ? 1 : 0;
                    }
                    catch (Exception ee)
                    {
                        catchSendMethode(line, ee);
                    }
                    RunOnUiThread(delegate
                      {

                          if (Done > 0)
                        {
                            try
                            {
                                line = 5;

                                linearReplyBottom.Visibility = ViewStates.Gone;
                                line = 6;

                                // The send sound plays only when the ringer is in normal mode.
                                if (GM.GetRingerMode(this) == RingerMode.Normal)
                                {
                                    line = 7;
                                    MediaPlayer MSendMsg = MediaPlayer.Create(this, Resource.Raw.popup);
                                    line = 8;
                                    MSendMsg.Start();
                                    line = 9;
                                }
                            }
                            catch (Exception ee)
                            {
                                catchSendMethode(line, ee);
                            }
                            try
                            {
                                line = 10;
                                listviewAnswers.RequestFocusFromTouch();
                                line = 11;
                                listviewAnswers.RequestFocus();
                                line = 12;
                                // Clearing the box only after a successful send keeps the text for
                                // another try on failure.
                                etText.Text = "";
                                line = 13;
                                etText.RequestFocus();
                                line = 14;

                                fab.ColorNormal = Color.ParseColor("#ccffffff");
                                line = 15;
                            }
                            catch (Exception ee)
                            {
                                catchSendMethode(line, ee);
                            }
                        }

                          // Runs whether or not the send succeeded. The button is restored, the
                          // busy flag is cleared, and the poll is kicked after 1 ms so the new
                          // message appears quickly. A timer is created if none exists.
                          try
                          {
                              line = 16;
                              imgSend.Enabled = true;
                              line = 17;
                              imgSend.SetImageResource(Resource.Drawable.send_botton);
                              line = 18;
                              ChatIsbusy = false;
                              if (TChat != null)
                              {
                                  line = 19;
                                  if (!TChat.Enabled)
                                  {
                                      TChat.Interval = 1;
                                      line = 20;
                                      TChat.Start();
                                  }
                              }
                              else
                              {
                                  line = 21;
                                  InstantaneuselyChat();
                                  line = 22;
                              }
                          }
                          catch (Exception ee)
                          {
                              catchSendMethode(line, ee);
                          }
                      });
                });
                }
                else
                    Waitingsend = true;
            }
            else
            {
                Intent intent = new Intent(this, typeof(BlockAccesActivity));
                intent.PutExtra("ZenvariaChat", true);
                this.StartActivity(intent);
            }
        }

        /// <summary>
        /// Reports the exception together with the step number, then clears the busy flag and
        /// restarts polling, or creates the timer if none exists.
        /// </summary>
        private void catchSendMethode(int line, Exception ee)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("line", line.ToString());
            Crashes.TrackError(ee, dic);
            if (TChat != null)
            {
                ChatIsbusy = false;
                if (!TChat.Enabled)
                {
                    TChat.Start();
                }
            }
            else
                InstantaneuselyChat();
        }

        /// <summary>
        /// Clearing ChatRoomIsRunning makes the next elapse stop the poll loop. The current
        /// Database.FromAnswerId is saved so OnStart or the next poll can continue from it.
        /// </summary>
        protected override void OnStop()
        {
            GeneralMethods.ChatRoomIsRunning = false;
            answerId = Database.FromAnswerId;
            if (TChat != null)
                TChat.Stop();
            base.OnStop();
        }
        public static bool AnswerStartReload = false;
        /// <summary>
        /// Resumes polling. On a pinned question with AnswerStartReload set, it first appends
        /// stored answers newer than the current maximum, saved from answerId on.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            startattach = true;
            GeneralMethods.ChatRoomIsRunning = true;
            if (QuestionPinned)
            {
                if (AnswerStartReload)
                {
                    bool added = false;
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        List<Models.Answer> stored = db.GetAnswersOfQuestion(QuestionId, answerId);
                        answerId = 0;
                        RunOnUiThread(delegate
                        {

                            // Only rows with an id above the current maximum are added, so rows
                            // already in the list are not repeated.
                            if (stored != null && stored.Count > 0)
                            {
                                added = true;
                                int Maxid = 0;
                                if (resultAnswers != null && resultAnswers.Count > 0)
                                    Maxid = resultAnswers.Max(c => c.id);
                                foreach (var item in stored)
                                {
                                    if (item.id > Maxid)
                                    {
                                        resultAnswers.Add(item);
                                        if (QuestionsActivity.SelectedQuestion.SeenUntilId < item.id)
                                        {
                                            QuestionsActivity.SelectedQuestion.SeenUntilId = item.id;
                                            QuestionsActivity.UntilSeenId = item.id;
                                        }
                                    }
                                }
                                QuestionsActivity.SelectedQuestion.AnswerCount = resultAnswers.Count();
                            }
                            // When rows were added, the list refreshes, unread is cleared, the
                            // question row is saved while the switch is on, and the view scrolls
                            // to the end.
                            if (added)
                            {
                                adapter.NotifyDataSetChanged();
                                QuestionsActivity.SelectedQuestion.UnreadCount = 0;
                                if (switchNotification.Checked)
                                {
                                    db.InserToTable<Models.Question>(QuestionsActivity.SelectedQuestion, "ZenvariaData.db");
                                }
                                listviewAnswers.SetSelection(listviewAnswers.Count - 1);
                            }

                            dialog.Dismiss();
                        });
                    });
                }
            }
            // In both branches, ChatIsbusy is cleared first so the next elapse is not skipped by a
            // flag left over from before the stop.
            if (TChat == null)
            {
                ChatIsbusy = false;
                InstantaneuselyChat();
            }
            else
            {
                ChatIsbusy = false;
                if (!TChat.Enabled)
                {
                    TChat.Start();
                }
            }

            // The reload request is consumed whether or not it ran.
            AnswerStartReload = false;
        }
        /// <summary>
        /// Creates a new one-shot timer that first fires after one second. Each call replaces the
        /// TChat reference with the new timer.
        /// </summary>
        public void InstantaneuselyChat()
        {
            TChat = new System.Timers.Timer(1000);
            TChat.AutoReset = false;
            TChat.Start();
            TChat.Elapsed += TChat_Elapsed;
        }

        /// <summary>
        /// One poll round. It stops the timer, leaves it stopped once the chat room is no longer
        /// running, and restores the one-second interval after the 1 ms kick used by sends.
        /// </summary>
        private void TChat_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            TChat.AutoReset = false;
            TChat.Stop();
            if (!GeneralMethods.ChatRoomIsRunning)
            {
                TChat.Stop();
                return;
            }
            TChat.Interval = 1000;
            if (!ChatIsbusy)
            {
                // A queued send takes the place of this round's poll.
                if (Waitingsend)
                {
                    imgSend_Click(this, new EventArgs());
                }
                else
                {
                    ChatIsbusy = true;
                    // Before the adapter is bound, the busy flag is released and the round ends
                    // without a fetch.
                    if (adapter == null)
                    {
                        ChatIsbusy = false;
                        return;
                    }
                    ThreadPool.QueueUserWorkItem(state =>
                    {
                        try
                        {
                            List<Models.Answer> fetched;
                            if (QuestionsActivity.curentQuestion != null)
                            {
                                // Same choice of call form as the start request in OnCreate. The
                                // saved answerId is used once and then reset.
                                if (QuestionsActivity.curentQuestion.switchNotofication.Checked && MainActivity.PInfo.UserName.ToLower() != "admin1" && MainActivity.PInfo.UserName.ToLower() != "admin3")
                                    fetched = apiM.Get_ChatRoom_Notification(this, QuestionId, Database.FromAnswerId, answerId, switchNotification.Checked, true);
                                else
                                    fetched = apiM.Get_ChatRoom_Notification(this, QuestionId, Database.FromAnswerId, answerId, switchNotification.Checked);
                            }
                            else
                                fetched = apiM.Get_ChatRoom_Notification(this, QuestionId, Database.FromAnswerId, answerId, switchNotification.Checked, true);
                            answerId = 0;
                            bool added = false;
                            bool deleted = false;
                            bool MyAnswer = false;
                            bool IsLike = false;
                            RunOnUiThread(delegate
                            {
                                if (!disposed)
                                {
                                    if (fetched != null)
                                    {
                                        // Fetched items fall into three kinds by User_id. Items
                                        // with the id marked as deletions carry the id of the
                                        // answer to remove in their Body. Items with the second
                                        // fixed id carry "answerId|count" like updates. All other
                                        // items are new answers.
                                        foreach (Models.Answer item in fetched)
                                        {
                                            IsLike = false;
                                            // An item written by the current user counts as the
                                            // user's own activity: the list scrolls to the end and
                                            // no vibration is made.
                                            if (item.User_id == MainActivity.PInfo.ID)
                                            {
                                                MyAnswer = true;
                                            }
                                            if (item.User_id == 198508)//deleted
                                            {
                                                int DeleteId = -1;
                                                // A Body that does not parse leaves DeleteId at 0,
                                                // so nothing is removed. The item still marks the
                                                // round as changed.
                                                int.TryParse(item.Body, out DeleteId);
                                                if (DeleteId > 0)
                                                {
                                                    db.DeleteRowByPrimaryKey<Models.Answer>(DeleteId, "ZenvariaData.db");
                                                    Answer delee = resultAnswers.Find(c => c.id == DeleteId);
                                                    if (delee != null)
                                                    {
                                                        resultAnswers.Remove(delee);
                                                        QuestionsActivity.SelectedQuestion.AnswerCount--;
                                                        QuestionsActivity.SelectedQuestion.SeenUntilId = item.id;
                                                        QuestionsActivity.UntilSeenId = item.id;
                                                    }
                                                }
                                                deleted = true;
                                                added = true;
                                            }
                                            else if (item.User_id == 227159)
                                            {
                                                IsLike = true;
                                                int LikeId = 0;
                                                // For example, a Body of "42|5" sets answer 42's
                                                // LikeCount to 5 in the list and in the database.
                                                string[] arr = item.Body.Split('|');
                                                int.TryParse(arr[0], out LikeId);
                                                if (LikeId != 0)
                                                {
                                                    Answer Lovee = resultAnswers.Find(c => c.id == LikeId);
                                                    if (Lovee != null)
                                                    {
                                                        NowLikedId = LikeId;
                                                        Lovee.LikeCount = int.Parse(arr[1]);
                                                        QuestionsActivity.SelectedQuestion.SeenUntilId = item.id;
                                                        QuestionsActivity.UntilSeenId = item.id;
                                                        db.UpdateAnswerLike(LikeId, Lovee.LikeCount);
                                                    }
                                                }
                                                added = true;
                                            }
                                            else
                                            {
                                                resultAnswers.Add(item);
                                                QuestionsActivity.SelectedQuestion.AnswerCount++;
                                                QuestionsActivity.SelectedQuestion.SeenUntilId = item.id;
                                                QuestionsActivity.UntilSeenId = item.id;
                                                added = true;
                                            }
                                        }
                                    }
                                    // Pinned questions save the updated row whenever anything
                                    // changed.
                                    if (QuestionPinned & added)
                                    {

                                        db.InserToTable<Models.Question>(QuestionsActivity.SelectedQuestion, "ZenvariaData.db");
                                    }
                                    if (disposed)
                                        return;
                                    if (added)
                                    {
                                        QuestionsActivity.SelectedQuestion.AnswerCount = resultAnswers.Count();
                                        adapter.NotifyDataSetChanged();
                                        // New messages scroll into view when the user is within
                                        // one row of the end, or when the message is their own.
                                        // Otherwise the jump button is tinted and shown. Deletions
                                        // and likes do not scroll.
                                        if (!deleted & !IsLike)
                                        {
                                            if (listviewAnswers.LastVisiblePosition >= listviewAnswers.Count - 2 | MyAnswer)
                                            {
                                                listviewAnswers.SetSelection(listviewAnswers.Count - 1);
                                            }
                                            else
                                            {
                                                fab.ColorNormal = Color.ParseColor("#ccacd036");
                                                fab.Show(true);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With nothing new, the rows are still redrawn if the list
                                        // count, minus the header, disagrees with resultAnswers.
                                        if (resultAnswers.Count != listviewAnswers.Count - 1)
                                            listviewAnswers.InvalidateViews();
                                        if (listviewAnswers.LastVisiblePosition == listviewAnswers.Count - 1)
                                        {
                                            fab.ColorNormal = Color.ParseColor("#ccffffff");
                                        }
                                    }
                                    if (disposed)
                                        return;
                                    // Others' new messages vibrate for 70 ms unless the ringer is
                                    // silent. Deletions and likes do not.
                                    if (MyAnswer == false && added == true)
                                    {
                                        if (GM.GetRingerMode(this) != RingerMode.Silent && deleted == false && IsLike == false)
                                        {
                                            Vibrator vib = (Vibrator)GetSystemService(Android.Content.Context.VibratorService);
                                            vib.Vibrate(70);
                                        }
                                    }

                                }
                            });
                        }
                        finally
                        {
                            ChatIsbusy = false;
                            if (!TChat.Enabled)
                            {
                                TChat.Start();
                            }
                        }
                    });
                }
            }
            else
            {
                // While another operation is busy, this round only re-arms the timer so it tries
                // again in a second.
                if (ChatIsbusy == true)
                {
                    if (!TChat.Enabled)
                    {
                        TChat.Start();
                    }
                }
            }
        }
        /// <summary>
        /// disposed is set before the views are released, so callbacks still queued see it and
        /// skip. Any exception during cleanup is swallowed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            try
            {
                disposed = true;
                listviewAnswers.Dispose();
                if (Stickadapter != null)
                    Stickadapter.Dispose();
                if (lvStickers != null)
                    lvStickers.Dispose();
                adapter.Dispose();
                adapter = null;
                listviewAnswers = null;
                resultAnswers.Clear();
                resultAnswers = null;
                Java.Lang.JavaSystem.Gc();
            }
            catch
            {
            }
        }
    }
}
