/*
 * Binds a list of chat answers to ListView rows in an AnswerVoiceActivity, drawing text, image,
 * sticker and voice messages as left or right bubbles with like counts, reply previews, date
 * headers and an unread marker. GetView decodes each answer's Body by its prefix and its '|~|'
 * separators, loads remote images through BindUrlSafe, and stores '|'-joined tags on child views
 * that the click handlers later split apart. Voice playback shares one MediaPlayer: ImgPlay_Click
 * downloads or starts a file, PlayPosition marks the playing row, and a background loop polls the
 * player every 200 ms to copy its position into that row. A quick double tap or a long press on a
 * bubble sets freez and raises LongClickMessage. Likes change the answer at once, call the API on
 * a worker thread, roll back on failure and save to the local database.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Text;
using Android.Text.Util;
using Android.Net;
using Android.Runtime;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Com.Lyft.Scissors;
using Microsoft.AppCenter.Crashes;
using DraroVo;
using DraroVo.Models;
using Org.Json;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using static System.Net.Mime.MediaTypeNames;
using Bitmap = Android.Graphics.Bitmap;
using Path = System.IO.Path;
using View = Android.Views.View;using FFImageLoading;
using FFImageLoading.Work;
using JObject = Org.Json.JSONObject;

using Java.Util.Zip;



namespace DraroVo.classes
{
    /// <summary>
    /// Adapter over the List&lt;Answer&gt; passed in; it keeps that same list object, so answers
    /// the activity adds to it appear after NotifyDataSetChanged. Row state that must survive view
    /// recycling (playback progress, VoiceStatus, likes) lives on the Answer objects, not on the
    /// views.
    /// </summary>
    public class AnswerListAdapter : BaseAdapter<Answer>
    {
        #region FFImageLoading helpers
        /// <summary>
        /// Starts an FFImageLoading load of url into iv and returns the job, which the caller
        /// stores back in its holder field. The URL tag lets a recycled view that already shows
        /// this URL keep its running job instead of reloading it. A new random token is written to
        /// the view on each new load; MethodeTools clears both tags, so after it runs the same URL
        /// loads again.
        /// </summary>
        private IScheduledWork BindUrlSafe(ImageView iv, ref IScheduledWork job, string url, string loadingRes = null, string errorRes = null)
        {
            if (iv == null) return null;

            // An empty or blank URL cancels any pending load and blanks the view. Its visibility
            // is left as it was, so the caller decides whether the view is shown.
            if (string.IsNullOrWhiteSpace(url))
            {
                try { job?.Cancel(); } catch {}
                job = null;

                try { iv.SetImageDrawable(null); } catch {}

                iv.SetTag(KEY_IMG_URL, null);
                iv.SetTag(KEY_IMG_TOKEN, null);
                return null;
            }

            iv.Visibility = ViewStates.Visible;

            // Early exit for the same URL: the earlier job is returned untouched and no new
            // request is made.
            var currentUrl = iv.GetTag(KEY_IMG_URL)?.ToString();
            if (currentUrl == url) return job;

            try { job?.Cancel(); } catch { }
            job = null;

            // A fresh token for every load. A completion callback can compare it with the view's
            // current token to tell whether the view has since been rebound to another URL.
            var token = Java.Util.UUID.RandomUUID().ToString();
            iv.SetTag(KEY_IMG_TOKEN, token);
            iv.SetTag(KEY_IMG_URL, url);

            try
            {
                // One retry 200 ms after a failure, and no fade, so recycled rows change picture
                // without a visible cross-fade.
                var task = FFImageLoading.ImageService.Instance
                    .LoadUrl(url)
                    .Retry(count: 1, delayMilliseconds: 200)
                    .FadeAnimation(false);

                // Placeholder names are looked up as compiled drawable resources; null or empty
                // names mean no placeholder for that state.
                if (!string.IsNullOrEmpty(loadingRes))
                    task = task.LoadingPlaceholder(loadingRes, ImageSource.CompiledResource);

                if (!string.IsNullOrEmpty(errorRes))
                    task = task.ErrorPlaceholder(errorRes, ImageSource.CompiledResource);

                task = task.Finish(w =>
                {
                    try
                    {
                        var cur = iv.GetTag(KEY_IMG_TOKEN)?.ToString();
                        if (cur != token) return; 
                    }
                    catch { }
                });

                // Into schedules the load on the view and returns the handle that a later call
                // uses to cancel it.
                job = task.Into(iv);
            }
            catch
            {
                // If building or scheduling the request throws, the view shows the ImagePlacement
                // drawable, but only when the caller asked for an error placeholder; the returned
                // job is null.
                try { if (!string.IsNullOrEmpty(errorRes)) iv.SetImageResource(Resource.Drawable.ImagePlacement); } catch { }
                job = null;
            }

            return job;
        }
       
        #endregion
        /// <summary>
        /// The one player shared by every voice row. StartPlayer replaces this instance whenever a
        /// different file starts, and Dispose releases it.
        /// </summary>
        MediaPlayer _player = new MediaPlayer();
        /// <summary>
        /// Raised when the reply preview of a row is tapped, with the row's position and the index
        /// of the quoted answer in the list.
        /// </summary>
        public delegate void ClickReplied(int thisPosition, int Parentposition);
        public event ClickReplied ClickRepliedMessage;

        /// <summary>
        /// Raised on a long press or a quick double tap of a bubble: answer id, row position,
        /// bubble width plus 60, the height of the headers shown above the bubble, and whether the
        /// message is the user's own.
        /// </summary>
        public delegate void LongClick(int id, int position, int BubbleWidth, int ExtraHeight, bool Isent);
        public event LongClick LongClickMessage;

        /// <summary>
        /// Raised when the user taps retry on the latest failed voice message they sent.
        /// </summary>
        public delegate void RetrySend(Answer answer);
        public event RetrySend RetrySendVoice;


        /// <summary>
        /// The constructor casts the Activity it receives; it must be an AnswerVoiceActivity,
        /// because the constructor and every handler dereference this field.
        /// </summary>
        private AnswerVoiceActivity context;
        private List<Answer> list;

        /// <summary>
        /// Bounce animation played on the own-like icon when an answer's id matches the activity's
        /// NowLikedId.
        /// </summary>
        private Animation myAnim;
        private string FilePathNowPlaying = "";

        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        /// <summary>
        /// Row index the activity reads for animation. It is set to the tapped position plus one on
        /// a bubble long press or double tap, and to the parent index plus one on a reply tap; -100
        /// means none.
        /// </summary>
        public int Animatedindex = -100;
        public View wantanimateview;
        /// <summary>
        /// Time and answer id of the last single tap; LinearBubble_Click compares a second tap
        /// against both to spot a double tap.
        /// </summary>
        private DateTime dtClicked = new DateTime();
        private int answerIdClicked = -100;
        Random rand = new Random();
        private int progress;
        /// <summary>
        /// Position of the bubble held after a long press or double tap, -100 when none. While it
        /// is set, the bubble handlers return at once, GetView attaches no new ones, and this row
        /// keeps the highlighted bubble background.
        /// </summary>
        public int freez = -100;
        private ScaleAnimation animation = new ScaleAnimation(1f, 0.8f, 1f, 0.8f, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
        /// <summary>
        /// Id of the first answer newer than the activity's SeenUntillId; the unread divider is
        /// drawn above only that row. It stays -100 when nothing qualifies.
        /// </summary>
        private int ShowSeenId = -100;
        /// <summary>
        /// True while the user drags the seekbar of the playing row, so the polling loop does not
        /// overwrite the thumb position mid-drag.
        /// </summary>
        private bool stopProgress = false;
        private string voiceFolder;
        /// <summary>
        /// List position of the row whose file is playing, -1 when none. The polling loop, the
        /// seekbar handlers and the play button all key on it.
        /// </summary>
        private int PlayPosition = -1;
        /// <summary>
        /// Keeps the polling thread alive; Dispose clears it and the loop exits within one 200 ms
        /// sleep.
        /// </summary>
        private bool whilethread = true;
        /// <summary>
        /// Guard against a second who-liked request while one is in flight; cleared by Free in
        /// ImgFindLikeHer_Click.
        /// </summary>
        private bool RequestFindLikes = false;
        /// <summary>
        /// Sets up the bounce animation, finds the unread marker and starts the background thread
        /// that follows playback. The adapter must be disposed for that thread to stop.
        /// </summary>
        public AnswerListAdapter(Activity _context, List<Answer> _list)
        {
            Animatedindex = -100;
            context = _context as AnswerVoiceActivity;
            list = _list;
            myAnim = AnimationUtils.LoadAnimation(context, Resource.Animation.bounciteextend);
            MyBounceInterpolator interpolator = new MyBounceInterpolator(0.2, 30);
            myAnim.Interpolator = interpolator;
            // List.Find returns the first match in list order. For list ids 10, 11, 12 and
            // SeenUntillId 10, ShowSeenId becomes 11; a negative SeenUntillId leaves no marker.
            if (context.SeenUntillId >= 0)
            {
                Answer a = list.Find(c => c.id > context.SeenUntillId);
                if (a != null)
                    ShowSeenId = a.id;
            }

            animation.FillAfter = true;
            animation.Duration = 300;
            animation.RepeatMode = RepeatMode.Reverse;
            animation.RepeatCount = 1;

            // Polls about five times a second. The player is read on this thread, but all list and
            // view work is posted to the UI thread.
            new System.Threading.Thread(new ThreadStart(() =>
            {
                while(whilethread)
                {
                    System.Threading.Thread.Sleep(200);

                    bool playing = false;
                    // The player may already be released or replaced by Dispose or StartPlayer, so
                    // any exception here is counted as not playing.
                    try { playing = _player != null && _player.IsPlaying; } catch { playing = false; }

                    if (playing)
                    {
                        context.RunOnUiThread(() =>
                        {
                            if (PlayPosition > -1 && context.listviewAnswers != null)
                            {
                                // The visible range includes one position past the last child.
                                // With FirstVisiblePosition 10 and 8 children, positions 10 to 18
                                // are updated.
                                int firstPosition = context.listviewAnswers.FirstVisiblePosition;
                                int lastPosition = firstPosition + context.listviewAnswers.ChildCount;

                                // Progress is copied only while the playing row is near the screen
                                // and no drag is in progress; off-screen rows catch up from
                                // SeekBarValue when they are drawn again.
                                if (PlayPosition >= firstPosition && PlayPosition <= lastPosition && !stopProgress)
                                {
                                    try
                                    {
                                        if (_player != null)
                                            this[PlayPosition].SeekBarValue = _player.CurrentPosition;

                                        // Redrawing is skipped during a scroll so the list does
                                        // not rebuild its rows while it moves; the value stored on
                                        // the answer is still kept up to date.
                                        if (!context.isScrolling)
                                            this.NotifyDataSetChanged();
                                    }
                                    catch { }
                                }
                            }
                        });
                    }
                }
            })).Start();
        }


        /// <summary>
        /// Hooked to each new player in StartPlayer. When a clip ends it returns that row to the
        /// playable state (VoiceStatus 2), rewinds its progress to zero and clears PlayPosition.
        /// Any exception is swallowed.
        /// </summary>
        private void _player_Completion(object sender, EventArgs e)
        {
            try 
            {     
                if (PlayPosition > -1)
                    this[PlayPosition].VoiceStatus = 2;
                this[PlayPosition].SeekBarValue = 0;
                PlayPosition = -1;

                this.NotifyDataSetChanged(); 
            }
            catch {} 
        }
        public override int Count
        {
            get
            {
                return list.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Out-of-range positions give null rather than throwing, so callers holding stale
        /// positions can test for null.
        /// </summary>
        public override Answer this[int index]
        {
            get
            {
                if (index < 0)
                    return null;
                if (index >= list.Count)
                    return null;
                return list[index];
            }
        }

        /// <summary>
        /// View tag keys used by BindUrlSafe and MethodeTools to record the bound URL and the
        /// current load token on each ImageView.
        /// </summary>
        private static readonly int KEY_IMG_TOKEN = Resource.Id.KEY_IMG_TOKEN;
        private static readonly int KEY_IMG_URL = Resource.Id.KEY_IMG_URL;
        /// <summary>
        /// Builds or rebinds one row. Every shown or hidden state is set explicitly on each call
        /// because a recycled row still carries whatever the previous answer left on it. The
        /// handlers depend on the order here: realheight is summed from the headers before the tags
        /// that carry it are built, and OtherLinLayoutPara is changed after it is attached.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            string thisSender = "";
            string IsZenvariaClass = "";
            int realheight = 0;
            View row = convertView;
            var item = this[position];
            AnswerRowHolder holder = null;

            // New layout params on every call: MyLinLayoutPara goes to the text area and
            // OtherLinLayoutPara to the bubble container, each with gravity set from the sender
            // side.
            Android.Widget.LinearLayout.LayoutParams MyLinLayoutPara = new Android.Widget.LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);
            Android.Widget.LinearLayout.LayoutParams OtherLinLayoutPara = new Android.Widget.LinearLayout.LayoutParams(LinearLayout.LayoutParams.WrapContent, LinearLayout.LayoutParams.WrapContent);



            // A recycled row keeps its AnswerRowHolder in Tag. Only the four image views and their
            // load jobs are cached; every other view is looked up again below.
            holder = row?.Tag as AnswerRowHolder;
            if (holder == null)
            {
                row = context.LayoutInflater.Inflate(Resource.Layout.UnReadAnswerDrawer, parent, false);
                holder = new AnswerRowHolder();
                holder.ImgMyPhoto = row.FindViewById<ImageView>(Resource.Id.ChatMyPhoto);
                holder.ImgTheirPhoto = row.FindViewById<ImageView>(Resource.Id.ChatTheirPhoto);
                holder.ImgReply = row.FindViewById<ImageView>(Resource.Id.imgReply);
                holder.ImgInside = row.FindViewById<ImageView>(Resource.Id.ChatPhotoImage);
                row.Tag = holder;
            }

            // Fixed 5-unit margins around the bubble container, always left-to-right so Left and
            // Right gravity mean the same side in every locale.
            OtherLinLayoutPara.TopMargin = 5;
            OtherLinLayoutPara.RightMargin = 5;
            OtherLinLayoutPara.LeftMargin = 5;
            OtherLinLayoutPara.BottomMargin = 5;
            OtherLinLayoutPara.LayoutDirection = LayoutDirection.Ltr;

            // IsZenvariaClass is "Yes" for the two listed user ids and for Type 2, 3 or 4. It
            // picks the left-bubble drawable, hides the week label and travels in the bubble tags.
            if (item.User_id == 2013 || item.User_id == 34814 || item.Type == 2 || item.Type == 3 || item.Type == 4)
                IsZenvariaClass = "Yes";
            else
                IsZenvariaClass = "No";

                bool HaveImage = false;
                bool HaveSticker = false;
                bool HaveVoice = false;

                string[] t = null;

                string FilePath = "";

                // Body formats are split on "|~|" with empty entries dropped, so index 1 is the
                // first non-empty segment after the prefix. Images use t[1] as the file name and
                // an optional t[2] caption; stickers use t[1] as the category id and t[2] as the
                // name.
                if (item.Body.StartsWith("imgSource:"))
                {
                    t = item.Body.Split(new string[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries);
                    HaveImage = true;
                }
                else if (item.Body.StartsWith("stk: |~|"))
                {
                    HaveSticker = true;
                    t = item.Body.Split(new string[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries);
                }
                else if (item.Body.StartsWith("voice:"))
                {
                    // Voice bodies carry the file name in t[1], a folder segment in t[2] and a
                    // duration in t[3]. For "voice:|~|abc|~|room-7|~|12" the file is
                    // FilesDir/room-7/abc.m4a.
                    HaveVoice = true;
                    t = item.Body.Split(new string[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries);
                    // voiceFolder is an adapter field; the file-move branch further down reads the
                    // value set here for this same row.
                    voiceFolder = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, t[2]);
                    FilePath = Path.Combine(voiceFolder, t[1] + ".m4a");
                    // If the folder segment or the file name resolves outside the app files
                    // directory (for example a segment with ".."), FilePath is cleared, so
                    // File.Exists fails and the move branch below is skipped.
                    if (!IsInsideFolder(Android.App.Application.Context.FilesDir.AbsolutePath, voiceFolder) || !IsInsideFolder(voiceFolder, FilePath))
                        FilePath = "";
                }
                else
                {
                    HaveImage = false;
                    HaveSticker = false;
                }



                TextView txtwhoLikechatMy = row.FindViewById<TextView>(Resource.Id.txtwhoLikechatMy);
            TextView txtwhoLikechatThier = row.FindViewById<TextView>(Resource.Id.txtwhoLikechatThier);

            ImageButton imgPlay = row.FindViewById<ImageButton>(Resource.Id.imgPlay);
            ProgressBar prgLoading = row.FindViewById<ProgressBar>(Resource.Id.prgLoading);
            TextView lblSeekbarValue = row.FindViewById<TextView>(Resource.Id.SeekbarValue);
            SeekBar seekbar = row.FindViewById<SeekBar>(Resource.Id.Seekbar);

            // Voice controls start hidden on every row; only the voice branch shows them again.
            imgPlay.Visibility = ViewStates.Gone;
            prgLoading.Visibility = ViewStates.Gone;
            lblSeekbarValue.Visibility = ViewStates.Gone;
            seekbar.Visibility = ViewStates.Gone;

            // The position tag tells ImgFindLikeHer_Click which answer's likers to fetch. The
            // -=/+= pair keeps one subscription when a recycled row is bound again.
            row.FindViewById<ImageView>(Resource.Id.btnfindLikechatMy).Tag = position;
            row.FindViewById<ImageView>(Resource.Id.btnfindLikechatMy).Click -= ImgFindLikeHer_Click;
            row.FindViewById<ImageView>(Resource.Id.btnfindLikechatMy).Click += ImgFindLikeHer_Click;

            row.FindViewById<ImageView>(Resource.Id.btnfindLikeChatThier).Click -= ImgFindLikeHer_Click;
            row.FindViewById<ImageView>(Resource.Id.btnfindLikeChatThier).Click += ImgFindLikeHer_Click;


            // The unread divider appears only above the row whose id equals ShowSeenId; every
            // other row hides it explicitly.
            if (ShowSeenId > 0)
            {
                if (item.id == ShowSeenId)
                {
                    LinearLayout linUnreadAnswer = row.FindViewById<LinearLayout>(Resource.Id.linUnReadAnswer);
                    // realheight adds up the headers shown above the bubble (height plus top and
                    // bottom margins) and is later passed as ExtraHeight. A freshly inflated row
                    // has not been laid out yet, so its Height reads 0.
                    realheight += linUnreadAnswer.Height + ((Android.Widget.LinearLayout.LayoutParams)linUnreadAnswer.LayoutParameters).TopMargin + ((Android.Widget.LinearLayout.LayoutParams)linUnreadAnswer.LayoutParameters).BottomMargin;
                    linUnreadAnswer.Visibility = ViewStates.Visible;
                }
                else
                {
                    row.FindViewById<LinearLayout>(Resource.Id.linUnReadAnswer).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                row.FindViewById<LinearLayout>(Resource.Id.linUnReadAnswer).Visibility = ViewStates.Gone;
            }
            // With no likes, both count labels and both find-likers buttons are hidden. Otherwise
            // both the own and the other side are filled, and the photo containers below decide
            // which side shows.
            if (item.LikeCount == 0)
            {
                txtwhoLikechatThier.Visibility = ViewStates.Gone;
                txtwhoLikechatMy.Visibility = ViewStates.Gone;

                row.FindViewById<ImageView>(Resource.Id.btnfindLikechatMy).Visibility = ViewStates.Gone;
                row.FindViewById<ImageView>(Resource.Id.btnfindLikeChatThier).Visibility = ViewStates.Gone;
            }
            else
            {
                txtwhoLikechatThier.Visibility = ViewStates.Visible;
                txtwhoLikechatMy.Visibility = ViewStates.Visible;
                txtwhoLikechatMy.Text = item.LikeCount.ToString();
                txtwhoLikechatThier.Text = item.LikeCount.ToString();

                row.FindViewById<ImageView>(Resource.Id.btnfindLikechatMy).Visibility = ViewStates.Visible;
                row.FindViewById<ImageView>(Resource.Id.btnfindLikeChatThier).Visibility = ViewStates.Visible;
            }

            LinearLayout LinMain = row.FindViewById<LinearLayout>(Resource.Id.LinMain);
            LinMain.SetMinimumWidth(0);
            TextView lblfullname = row.FindViewById<TextView>(Resource.Id.lblfullname);
            lblfullname.Text = item.Firstname + " " + item.Lastname;
            lblfullname.Visibility = ViewStates.Visible;

            // The time and week texts go through FormatHelper.toPersianNumber before display.
            row.FindViewById<TextView>(Resource.Id.lblTime).Text = FormatHelper.toPersianNumber(item.CreatedDate.ToShortTimeString());
            TextView lblWeek = row.FindViewById<TextView>(Resource.Id.lblWeek);
            // The week label is hidden for rows in the "Yes" class even when StatusWeek has a
            // value.
            if (string.IsNullOrEmpty(item.StatusWeek) || IsZenvariaClass == "Yes")
            {
                lblWeek.Visibility = ViewStates.Gone;
            }
            else
            {
                lblWeek.Text = "(" + FormatHelper.toPersianNumber(item.StatusWeek) + ")";
                lblWeek.Visibility = ViewStates.Visible;
            }

            TextView LinMaintxtmessage = row.FindViewById<TextView>(Resource.Id.LinMaintxtmessage);
            // The date header shows on the first row and on any row where AteAtTheSameDate reports
            // false for this answer and the one before it; its height is added to realheight.
            if (position == 0)
            {
                LinearLayout linDateChat = row.FindViewById<LinearLayout>(Resource.Id.linDateChat);
                linDateChat.Visibility = ViewStates.Visible;
                realheight += linDateChat.Height + ((Android.Widget.LinearLayout.LayoutParams)linDateChat.LayoutParameters).TopMargin + ((Android.Widget.LinearLayout.LayoutParams)linDateChat.LayoutParameters).BottomMargin;
                row.FindViewById<TextView>(Resource.Id.lbldateChat).Text = FormatHelper.toPersianDateLast(item.CreatedDate);
            }
            else
            {
                if(GM.AteAtTheSameDate(this[position].CreatedDate, this[position - 1].CreatedDate))
                {
                    row.FindViewById<LinearLayout>(Resource.Id.linDateChat).Visibility = ViewStates.Gone;
                    row.FindViewById<TextView>(Resource.Id.lbldateChat).Text = "";
                }
                else
                {
                    LinearLayout linDateChat = row.FindViewById<LinearLayout>(Resource.Id.linDateChat);
                    linDateChat.Visibility = ViewStates.Visible;
                    realheight += linDateChat.Height + ((Android.Widget.LinearLayout.LayoutParams)linDateChat.LayoutParameters).TopMargin + ((Android.Widget.LinearLayout.LayoutParams)linDateChat.LayoutParameters).BottomMargin;
                    row.FindViewById<TextView>(Resource.Id.lbldateChat).Text = FormatHelper.toPersianDateLast(item.CreatedDate);
                }
            }



            ImageView ChatMyLike = row.FindViewById<ImageView>(Resource.Id.ChatMyLike);
            ImageView ChatTheirLike = row.FindViewById<ImageView>(Resource.Id.ChatTheirLike);
            // Both like icons reflect item.Liked; only the side whose container is visible is
            // seen.
            if (item.Liked)
            {
                ChatMyLike.SetImageResource(Resource.Drawable.like);
                ChatTheirLike.SetImageResource(Resource.Drawable.like);
            }
            else
            {
                ChatMyLike.SetImageResource(Resource.Drawable.notlike);
                ChatTheirLike.SetImageResource(Resource.Drawable.notlike);
            }

            View LinthumbsUp = row.FindViewById<LinearLayout>(Resource.Id.linThumbsUp);
            LinearLayout LinthumbsUpChatMy = row.FindViewById<LinearLayout>(Resource.Id.linThumbsUpChatMy);
            // The like views carry the position as a boxed int, which LikeMethode casts straight
            // back to int, so the tag must stay an int rather than a string.
            LinthumbsUpChatMy.Tag = position;
            ChatMyLike.Tag = position;
            ChatTheirLike.Tag = position;
            // The icons call btmylike_Click directly; the containers call handlers that look the
            // icon up inside the tapped view, so both paths end in LikeMethode with the icon.
            ChatMyLike.Click -= btmylike_Click;
            ChatMyLike.Click += btmylike_Click;
            LinthumbsUp.Click -= ChatTheirLike_Click;
            LinthumbsUp.Click += ChatTheirLike_Click;
            LinthumbsUpChatMy.Click -= ChatMyLike_Click;
            LinthumbsUpChatMy.Click += ChatMyLike_Click;
            ChatTheirLike.Click -= btmylike_Click;
            ChatTheirLike.Click += btmylike_Click;

            row.FindViewById<ImageView>(Resource.Id.btnfindLikeChatThier).Tag = position;
            // Rows from the signed-in user go on the right with their own photo slot. The other
            // slot's job is cancelled and that view hidden so a recycled row does not keep another
            // user's picture.
            if (item.User_id == MainActivity.PInfo.ID)
            {
                ImageView imgmyphoto = holder.ImgMyPhoto;
                MethodeTools(holder.ImgTheirPhoto, ref holder.jobTheirPhoto, true);
                if (!string.IsNullOrEmpty(item.Avatar))
                {
                    // Substring(9) drops the first nine characters of Avatar before it goes into
                    // the CDN resize query, so Avatar must have at least nine characters; the
                    // request asks for a 60 by 60 image.
                    string s = GeneralMethods.ZenvariaCDN + "/img/?w=60&h=60&path=" + item.Avatar.Substring(9);
                    holder.jobMyPhoto = BindUrlSafe( imgmyphoto, ref holder.jobMyPhoto , s, "ProfileIcon4", "ProfileIcon4");                    
                }
                else
                {
                    holder.jobMyPhoto = BindUrlSafe( imgmyphoto, ref holder.jobMyPhoto,GeneralMethods.ZenvariaCDN + "/images/profileicon3.jpg", "ProfileIcon3", "ProfileIcon3");                   
                }
                imgmyphoto.Tag = item.User_id;
                                
                imgmyphoto.Click -= Imgprofile_Click;
                imgmyphoto.Click += Imgprofile_Click;

                row.FindViewById<LinearLayout>(Resource.Id.linMainMyPhotoContainer).Visibility = ViewStates.Visible;
                row.FindViewById<LinearLayout>(Resource.Id.linMainOtherPhotoContainer).Visibility = ViewStates.Gone;

                row.FindViewById<LinearLayout>(Resource.Id.linMyPhotoContainer).Visibility = ViewStates.Visible;
                row.FindViewById<LinearLayout>(Resource.Id.linOtherPhotoContainer).Visibility = ViewStates.Gone;

                // The held row (freez) gets the variant without the "2" suffix, the same drawable
                // the long-press and double-tap handlers apply, so the highlight survives a
                // redraw.
                if (freez != position)
                {
                    LinMain.SetBackgroundResource(Resource.Drawable.RightBubble2);
                }
                else
                {                   
                    LinMain.SetBackgroundResource(Resource.Drawable.RightBubble);
                }
                thisSender = "IDo";
                MyLinLayoutPara.Gravity = GravityFlags.Right;
                OtherLinLayoutPara.Gravity = GravityFlags.Right;
            }
            else
            {

                ImageView imgtheirphoto = holder.ImgTheirPhoto;
                // Mirror of the own-message branch: the own photo slot is cleared and hidden, and
                // the other user's photo is loaded on the left.
                MethodeTools(holder.ImgMyPhoto, ref holder.jobMyPhoto, true);
                if (!string.IsNullOrEmpty(item.Avatar))
                {
                    string theirpic = GeneralMethods.ZenvariaCDN + "/img/?w=60&h=60&path=" + item.Avatar.Substring(9);
                    holder.jobTheirPhoto = BindUrlSafe( imgtheirphoto, ref holder.jobTheirPhoto, theirpic, "ProfileIcon4", "ProfileIcon4");                   
                }
                else
                {
                    holder.jobTheirPhoto = BindUrlSafe(imgtheirphoto, ref holder.jobTheirPhoto, GeneralMethods.ZenvariaCDN + "/images/profileicon3.jpg", "ProfileIcon3", "ProfileIcon3");                    
                }
                imgtheirphoto.Tag = item.User_id;
                                
                imgtheirphoto.Click -= Imgprofile_Click;
                imgtheirphoto.Click += Imgprofile_Click;

                row.FindViewById<LinearLayout>(Resource.Id.linMyPhotoContainer).Visibility = ViewStates.Gone;
                row.FindViewById<LinearLayout>(Resource.Id.linOtherPhotoContainer).Visibility = ViewStates.Visible;

                row.FindViewById<LinearLayout>(Resource.Id.linMainMyPhotoContainer).Visibility = ViewStates.Gone;
                row.FindViewById<LinearLayout>(Resource.Id.linMainOtherPhotoContainer).Visibility = ViewStates.Visible;

                thisSender = "IDont";

                // Left bubbles choose between two drawable families by the "Yes" or "No" class,
                // again with the non-"2" variant for the held row.
                if (freez != position)
                {
                    if (IsZenvariaClass == "Yes")
                        LinMain.SetBackgroundResource(Resource.Drawable.LeftBubbleZenvaria2);
                    else
                        LinMain.SetBackgroundResource(Resource.Drawable.LeftBubbleSoft2);
                }
                else
                {
                    if (IsZenvariaClass == "Yes")
                        LinMain.SetBackgroundResource(Resource.Drawable.LeftBubbleZenvaria);
                    else
                        LinMain.SetBackgroundResource(Resource.Drawable.LeftBubbleSoft);
                }
                MyLinLayoutPara.Gravity = GravityFlags.Left;
                OtherLinLayoutPara.Gravity = GravityFlags.Left;
            }

            LinearLayout LinMainContainer = row.FindViewById<LinearLayout>(Resource.Id.LinMainContainer);
            // Replies look up the quoted answer by id in the loaded list only. If it is not
            // loaded, the preview stays hidden exactly as for a message with no parent.
            if (item.ParentId == null)
            {
                row.FindViewById<LinearLayout>(Resource.Id.LinMainParenttxt).Visibility = ViewStates.Gone;
                MethodeTools(holder.ImgReply, ref holder.jobReply, true);
            }
            else
            {
                // The minimum width of 400 set below keeps the bubble wide enough for the preview
                // when the reply itself is short.
                int index = list.FindIndex(c => c.id == (int)item.ParentId);
                if (index >= 0)
                {
                    LinearLayout LinMainParent = row.FindViewById<LinearLayout>(Resource.Id.LinMainParenttxt);
                    if (item.User_id == MainActivity.PInfo.ID)
                    {
                        LinMainParent.SetBackgroundResource(Resource.Drawable.LeftBubbleNoGreen);
                    }
                    else
                    {
                        LinMainParent.SetBackgroundResource(Resource.Drawable.LeftBubbleNoWhite);

                    }

                    LinMainParent.Visibility = ViewStates.Visible;
                    LinMain.SetMinimumWidth(400);
                    row.FindViewById<TextView>(Resource.Id.txtWho).Text = list[index].Firstname + " " + list[index].Lastname;
                    TextView txtParentBody = row.FindViewById<TextView>(Resource.Id.txtParentBody);
                    // Quoted images show a label and a 60-wide thumbnail (h=0 in the query) loaded
                    // without placeholders; BodySplit[1] is the image file name.
                    if (list[index].Body.StartsWith("imgSource: |~|" ))
                    {
                        string[] BodySplit = list[index].Body.Split(new string[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries);
                            txtParentBody.Text = "تصویر";
                            holder.ImgReply.Visibility = ViewStates.Visible;
                            string address = GeneralMethods.ZenvariaCDN + "/img/?w=60&h=0&path=/userimages/" + BodySplit[1];
                            holder.jobReply = BindUrlSafe(holder.ImgReply, ref holder.jobReply, address);                            
                    }
                    else
                    {
                        // Quoted voice messages show a fixed icon capped at 30 by 30. The reply
                        // job is cancelled first so a late thumbnail load cannot replace the icon.
                        if (list[index].Body.StartsWith("voice:|~|"))
                        {
                            MethodeTools(holder.ImgReply, ref holder.jobReply, false);                            
                            txtParentBody.Text = "صدا";
                            holder.ImgReply.Visibility = ViewStates.Visible;
                            holder.ImgReply.SetImageResource(Resource.Drawable.voiceicon);
                            holder.ImgReply.SetMaxHeight(30);
                            holder.ImgReply.SetMaxWidth(30);
                        }
                        else
                        {
                            MethodeTools(holder.ImgReply, ref holder.jobReply, true);                            
                            txtParentBody.Text = list[index].Body.Replace("<br/>", "\r\n");
                        }
                    }

                    // Tag format is parentId|parentIndex|position, for example "88|12|40";
                    // ViewReply_Click reads index 1 as the quoted row and index 2 as this row.
                    LinMainParent.Tag = item.ParentId + "|" + index + "|" + position;
                    LinMainParent.Click -= ViewReply_Click;
                    LinMainParent.Click += ViewReply_Click;                    
                }
                else
                {
                    row.FindViewById<LinearLayout>(Resource.Id.LinMainParenttxt).Visibility = ViewStates.Gone;
                    MethodeTools(holder.ImgReply, ref holder.jobReply, true);
                }
            }

            // The new params are attached here, so the later Width = -1 changes to
            // OtherLinLayoutPara in the image branch act on the object already in use.
            row.FindViewById<LinearLayout>(Resource.Id.LinChatTxt).LayoutParameters = MyLinLayoutPara;
            LinMainContainer.LayoutParameters = OtherLinLayoutPara;

            // Bubble tag is id|position|realheight|class|sender, for example "57|3|120|No|IDo".
            // The handlers read the last three fields from the end, so a longer tag with extra
            // middle fields is still read correctly.
            LinMain.Tag = item.id + "|" + position + "|" + realheight + "|" + IsZenvariaClass + "|" + thisSender;
            // Handlers are attached only while nothing is held; the handlers also return early
            // while freez is set.
            if (freez == -100)
            {
                LinMain.LongClick -= LinearBubble_LongClick;
                LinMain.LongClick += LinearBubble_LongClick;



                LinMain.Click -= LinearBubble_Click;
                LinMain.Click += LinearBubble_Click;
            }

            // The message text carries the same tag as its bubble so a press on the text behaves
            // like a press on the bubble; the handlers then colour the text view's parent.
            LinMaintxtmessage.Tag = item.id + "|" + position + "|" + realheight + "|" + IsZenvariaClass + "|" + thisSender;
            if (freez == -100)
            {
                LinMaintxtmessage.LongClick -= LinearBubble_LongClick;
                LinMaintxtmessage.LongClick += LinearBubble_LongClick;
                LinMaintxtmessage.Click -= LinearBubble_Click;
                LinMaintxtmessage.Click += LinearBubble_Click;
            }
            LinMaintxtmessage.Visibility = ViewStates.Visible;



            // Images and stickers share holder.ImgInside. Long press is wired for both, but the
            // open-full-image click is attached only for images.
            if (HaveImage || HaveSticker)
            {
                ImageView ChatPhotoImage = holder.ImgInside;
                if (freez == -100)
                {
                    ChatPhotoImage.LongClick -= LinearBubble_LongClick;
                    ChatPhotoImage.LongClick += LinearBubble_LongClick;
                }
                ChatPhotoImage.Visibility = ViewStates.Visible;
                if (HaveImage)
                {
                    // -1 is MATCH_PARENT: the picture and, below, the bubble container take the
                    // full width.
                    ChatPhotoImage.LayoutParameters.Width = -1;

                    if (freez == -100)
                    {
                        ChatPhotoImage.Click -= ImgImage_Click;
                        ChatPhotoImage.Click += ImgImage_Click;
                    }

                    ChatPhotoImage.LayoutParameters.Width = -1;

                    // Full image URL built from the file name in t[1]; the same URL goes into the
                    // tag for ImageZoomActivity.
                    string address = GeneralMethods.ZenvariaCDN + "/uploads/userimages/" + t[1];

                    holder.jobInside = BindUrlSafe(ChatPhotoImage, ref holder.jobInside, address, "ImagePlacement", "ImagePlacement");
                    // A third segment is a caption, with <br/> turned into line breaks; without it
                    // the text view is hidden and only the picture shows.
                    if (t.Length > 2)
                    {
                        LinMaintxtmessage.Text = t[2].Replace("<br/>", "\r\n");
                        OtherLinLayoutPara.Width = -1;
                    }
                    else
                    {
                        LinMaintxtmessage.Visibility = ViewStates.Gone;
                        OtherLinLayoutPara.Width = -1;
                    }

                    // This tag adds the URL as field 2, giving
                    // id|position|url|realheight|class|sender. ImgImage_Click reads index 2, and
                    // the long-press handler still finds realheight, class and sender from the
                    // end.
                    ChatPhotoImage.Tag = item.id + "|" + position + "|" + GeneralMethods.ZenvariaCDN + "/uploads/userimages/" + t[1] + "|" + realheight + "|" + IsZenvariaClass + "|" + thisSender;
                }
                if (HaveSticker)
                {
                    // -2 is WRAP_CONTENT. Stickers drop the name, week, text and bubble background
                    // so only the sticker shows.
                    ChatPhotoImage.LayoutParameters.Width = -2;
                    lblfullname.Visibility = ViewStates.Gone;
                    lblWeek.Visibility = ViewStates.Gone;
                    LinMain.Background = null;
                    ChatPhotoImage.Background = null;
                    ChatPhotoImage.SetImageDrawable(null);
                    ChatPhotoImage.SetImageBitmap(null);
                    ChatPhotoImage.SetImageURI(null);
                    ChatPhotoImage.SetMinimumWidth(0);
                    LinMaintxtmessage.Visibility = ViewStates.Gone;
                    MethodeTools(ChatPhotoImage, ref holder.jobInside, false);
                    // The sticker address is the path GetStickerCategoryPath returns for the
                    // numeric category in t[1], plus t[2] and ".png"; a non-numeric t[1] makes
                    // int.Parse throw.
                    string address = db.GetStickerCategoryPath(int.Parse(t[1])) + t[2] + ".png";
                    holder.jobInside = BindUrlSafe(ChatPhotoImage, ref holder.jobInside, address);

                    ChatPhotoImage.Tag = item.id + "|" + position + "|" + GeneralMethods.ZenvariaCDN + "/uploads/userimages/" + t[1] + "|" + realheight + "|" + IsZenvariaClass + "|" + thisSender;
                    // Sticker width is capped at a quarter of MainActivity.dpWidth.
                    ChatPhotoImage.SetMaxWidth((int)(0.25 * MainActivity.dpWidth));
                }
            }
            else if (HaveVoice)
            {
                // Voice rows use no inner image, so its job is cancelled and the view hidden.
                MethodeTools(holder.ImgInside, ref holder.jobInside, true);


                // The seekbar tag holds the position so both tracking handlers can tell whether
                // the bar belongs to the playing row.
                seekbar.StopTrackingTouch -= Seekbar_StopTrackingTouch;
                seekbar.StopTrackingTouch += Seekbar_StopTrackingTouch;
                seekbar.Tag = position;
                seekbar.StartTrackingTouch -= Seekbar_StartTrackingTouch;
                seekbar.StartTrackingTouch += Seekbar_StartTrackingTouch;

                LinMaintxtmessage.Visibility = ViewStates.Gone;
                lblSeekbarValue.Visibility = ViewStates.Visible;
                seekbar.Visibility = ViewStates.Visible;
                // With progress at zero only the total duration from t[3] is shown; otherwise the
                // label reads "elapsed - total", elapsed coming from the stored position in
                // milliseconds.
                if (item.SeekBarValue == 0)
                {
                    lblSeekbarValue.Text = GM.FixTimeFormat(t[3]);
                }
                else
                {
                    lblSeekbarValue.Text = GM.GetTime_ms(item.SeekBarValue) + " - " + GM.FixTimeFormat(t[3]);
                }

                // The checks run in a fixed order and the first match wins. A downloaded file
                // beats the status text: status 3 shows pause, anything else becomes 2 with play.
                // Seekbar max and progress come from the answer so a rebuilt row resumes at the
                // same point.
                if (System.IO.File.Exists(FilePath))
                {
                    prgLoading.Visibility = ViewStates.Gone;
                    imgPlay.Visibility = ViewStates.Visible;

                    if(item.VoiceStatus == 3)
                    {
                        imgPlay.SetImageResource(Resource.Drawable.pausevoice);
                    }
                    else
                    {
                        item.VoiceStatus = 2;
                        imgPlay.SetImageResource(Resource.Drawable.playvoice);                        
                    }

                    seekbar.Max = item.SeekBarMax;
                    seekbar.Progress = item.SeekBarValue;
                }
                else if (item.Status == "در حال ارسال")
                {
                    // An answer whose Status equals the first status text shows a spinner and gets
                    // VoiceStatus 4, which ImgPlay_Click ignores.
                    prgLoading.Visibility = ViewStates.Visible;
                    imgPlay.Visibility = ViewStates.Gone;
                    item.VoiceStatus = 4;
                }
                else if (item.Status == "ارسال نشد")
                {
                    // The second status text shows the retry icon and sets VoiceStatus 5, which
                    // lets ImgPlay_Click raise RetrySendVoice.
                    prgLoading.Visibility = ViewStates.Gone;                    
                    
                    imgPlay.SetImageResource(Resource.Drawable.tryagain);
                    
                    imgPlay.Visibility = ViewStates.Visible;
                    item.VoiceStatus = 5;
                }
                else if (FilePath != "" && item.User_id == MainActivity.PInfo.ID && IsInsideFolder(Android.App.Application.Context.FilesDir.AbsolutePath, System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, t[1] + ".m4a")) && System.IO.File.Exists(System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, t[1] + ".m4a")))
                {
                    // A file of the user's own with the same name in the files root is moved into
                    // the per-conversation folder, after the folder is created if needed, and the
                    // row becomes playable (2).
                    if (!System.IO.Directory.Exists(voiceFolder))
                    {
                        System.IO.Directory.CreateDirectory(voiceFolder);
                    }
                    System.IO.File.Move(System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, t[1] + ".m4a"), FilePath);
                    item.VoiceStatus = 2;

                    imgPlay.SetImageResource(Resource.Drawable.playvoice);
                    prgLoading.Visibility = ViewStates.Gone;                    
                    imgPlay.Visibility = ViewStates.Visible;
                }
                else if(item.VoiceStatus == 1)
                {
                    // VoiceStatus 1 is set by ImgPlay_Click while a download runs; the spinner
                    // stays until that download finishes and triggers a redraw.
                    prgLoading.Visibility = ViewStates.Visible;
                    imgPlay.Visibility = ViewStates.Gone;
                }
                else
                {
                    // The mini play icon marks a file not yet on the device; a tap on it starts
                    // the download when VoiceStatus is still 0.
                    prgLoading.Visibility = ViewStates.Gone;
                    imgPlay.Visibility = ViewStates.Visible;
                    imgPlay.SetImageResource(Resource.Drawable.playvoicemini);
                }
            }
            else
            {
                MethodeTools(holder.ImgInside, ref holder.jobInside, true);
                lblSeekbarValue.Visibility = ViewStates.Gone;
                // Plain text: <br/> becomes a line break, and Linkify turns matches of URL_PATTERN
                // into links with no scheme prefix added.
                LinMaintxtmessage.Text = item.Body.Replace("<br/>", "\r\n");
                Linkify.AddLinks(LinMaintxtmessage, URL_PATTERN, "");
            }


            // The play button is wired on every row but only shown on voice rows; ImgPlay_Click
            // reads the position back from this tag.
            imgPlay.Tag = position;
            imgPlay.Click -= ImgPlay_Click;
            imgPlay.Click += ImgPlay_Click;


            // A one-shot like animation: only for the user's own message, and NowLikedId is reset
            // so the next rebind does not replay it.
            if (item.id == context.NowLikedId)
            {
                if (item.User_id == MainActivity.PInfo.ID)
                {
                    ChatMyLike.StartAnimation(myAnim);
                    context.NowLikedId = 0;
                }
            }

            return row;

            // Resets an image slot: cancels its pending load, shows the placeholder (inner image)
            // or nothing, sets visibility from hide and clears the URL and token tags so a later
            // BindUrlSafe of the same URL really reloads.
            void MethodeTools(ImageView iv, ref IScheduledWork job, bool hide = false)
            {
                if (iv == null) return;

                try { job?.Cancel(); } catch { }
                job = null;

                try
                {
                    // It captures holder from GetView, so the inner-image check compares against
                    // this row's holder.
                    if (iv == holder.ImgInside)
                        iv.SetImageResource(Resource.Drawable.ImagePlacement);
                    else
                        iv.SetImageDrawable(null);
                }
                catch { }

                iv.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;

                try
                {
                    iv.SetTag(KEY_IMG_URL, null);
                    iv.SetTag(KEY_IMG_TOKEN, null);
                }
                catch { }
            }
        }

        #region BottomSheetVoices
        /// <summary>
        /// A drag on the playing row's bar only pauses the polling updates. A drag on any other bar
        /// pauses the player and returns the playing row to state 2 so two rows never look active.
        /// </summary>
        private void Seekbar_StartTrackingTouch(object sender, SeekBar.StartTrackingTouchEventArgs e)
        {
            if (int.Parse(e.SeekBar.Tag.ToString()) == PlayPosition)
            {
                stopProgress = true;
            }
            else
            {
                _player.Pause();
                if (PlayPosition != -1)
                {
                    this[PlayPosition].VoiceStatus = 2;
                    PlayPosition = -1;
                    this.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// On release, the playing row seeks the player; any other row stores the new value, and
        /// StartPlayer resumes from it on the next play.
        /// </summary>
        private void Seekbar_StopTrackingTouch(object sender, SeekBar.StopTrackingTouchEventArgs e)
        {
            int seekPos = int.Parse(e.SeekBar.Tag.ToString());
            if (seekPos == PlayPosition)
                _player.SeekTo(e.SeekBar.Progress);
            else if (this[seekPos] != null)
                this[seekPos].SeekBarValue = e.SeekBar.Progress;
            stopProgress = false;
        }

        /// <summary>
        /// Acts on the row's VoiceStatus: 0 starts a download, 2 plays, 3 pauses, 5 retries
        /// sending; 1 and 4 do nothing. The file path is rebuilt from the body the same way GetView
        /// does it.
        /// </summary>
        private void ImgPlay_Click(object sender, EventArgs e)
        {
            int position = int.Parse((sender as ImageButton).Tag.ToString());

            Answer item = this[position];
            string[] bodySplit = item.Body.Split(new string[] { "|~|" }, StringSplitOptions.RemoveEmptyEntries);

            string voiceFolder = System.IO.Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, bodySplit[2]);

            string FilePath = System.IO.Path.Combine(voiceFolder, bodySplit[1] + ".m4a");

            // Same path check as GetView: a body whose folder or name resolves outside the files
            // directory makes the tap do nothing.
            if (!IsInsideFolder(Android.App.Application.Context.FilesDir.AbsolutePath, voiceFolder) || !IsInsideFolder(voiceFolder, FilePath))
                return;

            // Status moves to 1 at once so the redraw shows a spinner and a second tap does
            // nothing while the download runs.
            if (item.VoiceStatus == 0)
            {
                item.VoiceStatus = 1;
                NotifyDataSetChanged();
                
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // The folder segment is split on '-' into two URL parts, the second parsed as
                    // an integer. "room-7" gives /voices/room/7/abc.m4a, and "room-07" gives the
                    // same URL.
                    var Dic = bodySplit[2].Split("-");

                    string address = GeneralMethods.ZenvariaCDN + "/voices/" + Dic[0] + "/" + int.Parse(Dic[1]) + "/" + bodySplit[1] + ".m4a";

                    bool downloaded = GM.DownloadFile(address, voiceFolder, bodySplit[1] + ".m4a");
                    if (!downloaded)
                    {
                        // Fallback: the same URL with its last three characters replaced by "mp3",
                        // still saved under the .m4a name, so GetView finds it at the usual path.
                        string second = address.Substring(0, address.Length - 3) + "mp3";
                        downloaded = GM.DownloadFile(second, voiceFolder, bodySplit[1] + ".m4a");
                    }
                    // On success the status stays 1 and the redraw lets GetView see the file and
                    // switch the row to 2; on failure the row goes back to 0 so it can be tapped
                    // again.
                    context.RunOnUiThread(() =>
                    {
                        if (!downloaded)
                            item.VoiceStatus = 0;
                        NotifyDataSetChanged();
                    });
                });



                return;
            }

            // Before a new row starts, a row still marked playing is set back to 2 so its icon
            // returns to play.
            if (item.VoiceStatus == 2)
            {
                if (PlayPosition >= 0)
                {
                    if (this[PlayPosition].VoiceStatus == 3)
                        this[PlayPosition].VoiceStatus = 2;
                }

                FileInfo info = new FileInfo(FilePath);

                if (info.Exists)
                {
                    if (info.Length == 0)
                    {
                        Android.Util.Log.Error("MediaPlayer", "File is empty.");
                    }
                    else
                    {
                        Android.Util.Log.Info("m4aSize", info.Length.ToString());
                    }

                    // Resumes from the stored SeekBarValue. The returned duration in milliseconds
                    // becomes the seekbar maximum, matching the CurrentPosition values the polling
                    // loop copies in.
                    int result = StartPlayer(FilePath, item.SeekBarValue);
                    // 0 means StartPlayer failed; the row stays in state 2 and PlayPosition keeps
                    // its old value.
                    if (result <= 0)
                    {
                        NotifyDataSetChanged();
                        return;
                    }
                    item.SeekBarMax = result;
                    PlayPosition = position;
                    item.VoiceStatus = 3;
                    NotifyDataSetChanged();
                }
            }
            else if (item.VoiceStatus == 3)
            {
                try
                {
                    PausePlayer();

                    item.VoiceStatus = 2;
                    // The pause point is saved on the answer so the next play resumes there.
                    item.SeekBarValue = _player.CurrentPosition;
                    PlayPosition = -1;
                    NotifyDataSetChanged();
                }
                catch
                {
                    // ignored
                }
            }
            else if (item.VoiceStatus == 5)
            {
                try
                {
                    // Retry is offered only for the last answer in the list sent by the current
                    // user; for any other message a toast is shown instead.
                    Answer LastanAnswer = list.Where(a => a.User_id == MainActivity.PInfo.ID).LastOrDefault();
                    if (LastanAnswer != null && LastanAnswer.id == item.id)
                    {
                        RetrySendVoice(item);
                    }
                    else
                    {
                        GM.CustomToast(context, "فقط آخرین پیام امکان ارسال مجدد دارد!");
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }
        /// <summary>
        /// Fetches who liked an answer and shows them in a DialogLikes. The loading indicator and
        /// the busy flag are always released through Free, on every early exit and after the UI
        /// callback.
        /// </summary>
        private void ImgFindLikeHer_Click(object sender, EventArgs e)
        {
            // Taps while a request is in flight are dropped.
            if (RequestFindLikes) return;
            RequestFindLikes = true;

            context.ShowLoading();
            try
            {
                // The tag must hold a valid position; otherwise loading is undone and nothing is
                // requested.
                if (!(sender is View v) || v.Tag == null)
                {
                    Free();
                    return;
                }

                if (!int.TryParse(v.Tag.ToString(), out int position))
                {
                    Free();
                    return;
                }

                if (position < 0 || position >= Count)
                {
                    Free();
                    return;
                }

                // The network call runs on a pool thread and its failure is treated as no result;
                // only a non-empty list opens the dialog.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    List<User> listuser = null;
                    try { listuser = APIMethodes.shared.FindWhoLiked(this[position].id); } catch { }

                    context.RunOnUiThread(() =>
                    {
                        try
                        {
                            if (listuser != null && listuser.Count > 0)
                            {
                                // Any dialog already tagged "dialog" is removed first, so repeated
                                // requests never stack two; the transaction is added to the back
                                // stack so Back closes it.
                                FragmentTransaction ft = context.FragmentManager.BeginTransaction();
                                Fragment prev = context.FragmentManager.FindFragmentByTag("dialog");
                                if (prev != null) ft.Remove(prev);
                                ft.AddToBackStack(null);
                                new DialogLikes(context, listuser).Show(ft, "dialog");
                            }
                        }
                        finally
                        {
                            Free();
                        }
                    });
                });
            }
            catch
            {
                Free();
            }

            // Local helper: hides the loading indicator and clears RequestFindLikes.
            void Free()
            {
                context.HideLoading();
                RequestFindLikes = false;
            }
        }
        #endregion




        /// <summary>
        /// Single taps only record the answer id and the time. A second tap on the same answer
        /// within 500 ms does what a long press does. LineNumber and the other locals only label
        /// where an exception happened in the crash report.
        /// </summary>
        private void LinearBubble_Click(object sender, EventArgs e)
        {
            int LineNumber = 0;
            string pleft = "";
            string ALength = "";
            try
            {
                // While a bubble is held, taps are ignored.
                if (freez != -100)
                    return;
                LineNumber = 1;
                string[] aClickedTag = ((sender as View).Tag).ToString().Split(new char[] { '|' });
                ALength = aClickedTag.Length.ToString();
                LineNumber = 2;
                LineNumber = 3;
                // Example: a tap on answer 57 at 0 ms is recorded; a second at 300 ms raises the
                // event; one at 700 ms just restarts the timer.
                if (answerIdClicked == int.Parse(aClickedTag[0]))
                {
                    LineNumber = 4;
                    TimeSpan ts = DateTime.Now.Subtract(dtClicked);
                    if (ts.TotalMilliseconds < 500)
                    {
                        int w = 0;
                        // The width comes from LinMain itself, or from the parent of the text view
                        // when the text was tapped.
                        if ((sender as View).Id == Resource.Id.LinMain)
                        {
                            w = (sender as LinearLayout).Width;
                        }
                        else
                        {
                            w = ((sender as View).Parent as LinearLayout).Width;
                        }
                        LineNumber = 5;
                        if (sender is LinearLayout)
                        {
                            pleft = "LinearLayout";
                            if (aClickedTag[aClickedTag.Length - 1] == "IDo")
                            {
                                LineNumber = 6;
                                (sender as LinearLayout).SetBackgroundResource(Resource.Drawable.RightBubble);
                            }
                            else
                            {
                                LineNumber = 7;
                                if (aClickedTag[aClickedTag.Length - 2] == "Yes")
                                    (sender as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleZenvaria);
                                else
                                    (sender as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleSoft);
                            }
                        }
                        else
                        {
                            pleft = "NotLinearLayout";
                            if (aClickedTag[aClickedTag.Length - 1] == "IDo")
                            {
                                LineNumber = 8;
                                ((sender as View).Parent as LinearLayout).SetBackgroundResource(Resource.Drawable.RightBubble);
                            }
                            else
                            {
                                LineNumber = 9;
                                if (aClickedTag[aClickedTag.Length - 2] == "Yes")
                                    ((sender as View).Parent as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleZenvaria);
                                else
                                    ((sender as View).Parent as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleSoft);
                            }
                        }
                        LineNumber = 10;
                        // Holding the row makes GetView keep its highlight, and later taps and
                        // presses are ignored until freez is reset.
                        freez = int.Parse(aClickedTag[1]);
                        LineNumber = 11;
                        Animatedindex = int.Parse(aClickedTag[1]) + 1;
                        LineNumber = 12;
                        // Field -3 from the end is realheight. For "57|3|120|No|IDo" this raises
                        // (57, 3, w + 60, 120, true).
                        if (aClickedTag[aClickedTag.Length - 1] == "IDo")
                            LongClickMessage?.Invoke(int.Parse(aClickedTag[0]), int.Parse(aClickedTag[1]), w + 60, int.Parse(aClickedTag[aClickedTag.Length - 3]), true);
                        else
                            LongClickMessage?.Invoke(int.Parse(aClickedTag[0]), int.Parse(aClickedTag[1]), w + 60, int.Parse(aClickedTag[aClickedTag.Length - 3]), false);
                        LineNumber = 13;
                    }
                    else
                    {
                        // Same answer but too slow: the pair restarts from this tap.
                        LineNumber = 14;
                        dtClicked = DateTime.Now;
                        answerIdClicked = int.Parse(aClickedTag[0]);
                    }
                }
                else
                {
                    LineNumber = 15;
                    dtClicked = DateTime.Now;
                    answerIdClicked = int.Parse(aClickedTag[0]);
                }
            }
            catch (System.Exception er)
            {
                // Parsing failures are reported with the last step reached, the sender kind and
                // the tag length, then dropped so a bad tag never crashes the list.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("line", LineNumber.ToString());
                dic.Add("thisSender", pleft);
                dic.Add("ALength", ALength);
                Crashes.TrackError(er, dic);
            }
        }

        /// <summary>
        /// Long-press version of the double tap: it highlights the bubble, holds the row and raises
        /// LongClickMessage with no timing check.
        /// </summary>
        private void LinearBubble_LongClick(object sender, View.LongClickEventArgs e)
        {
            // The width is measured before the try block, so a sender without a LinearLayout
            // parent fails before the crash report code.
            int realWidth = 0;
            if ((sender as View).Id == Resource.Id.LinMain)
            {
                realWidth = (sender as LinearLayout).Width;
            }
            else
            {
                realWidth = ((sender as View).Parent as LinearLayout).Width;
            }
            int LineNumber = 0;
            string ALength = "";
            string pleft = "";
            try
            {
                if (freez != -100)
                    return;
                LineNumber = 1;

                string[] aClickedTag = ((sender as View).Tag).ToString().Split(new char[] { '|' });
                ALength = aClickedTag.Length.ToString();
                LineNumber = 2;

                if (sender is LinearLayout)
                {
                    pleft = "LinearLayout";
                    if (aClickedTag[aClickedTag.Length - 1] == "IDo")
                    {
                        LineNumber = 3;
                        (sender as LinearLayout).SetBackgroundResource(Resource.Drawable.RightBubble);
                    }
                    else
                    {
                        LineNumber = 4;
                        if (aClickedTag[aClickedTag.Length - 2] == "Yes")
                            (sender as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleZenvaria);
                        else
                            (sender as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleSoft);
                    }

                }
                else
                {
                    pleft = "notLinearLayout";
                    LineNumber = 5;
                    if (aClickedTag[aClickedTag.Length - 1] == "IDo")
                    {
                        LineNumber = 6;
                        ((sender as View).Parent as LinearLayout).SetBackgroundResource(Resource.Drawable.RightBubble);
                    }
                    else
                    {
                        LineNumber = 7;
                        if (aClickedTag[aClickedTag.Length - 2] == "Yes")
                            ((sender as View).Parent as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleZenvaria);
                        else
                            ((sender as View).Parent as LinearLayout).SetBackgroundResource(Resource.Drawable.LeftBubbleSoft);
                    }

                }

                LineNumber = 8;
                // Animatedindex is one past the held row, the same as in the double-tap path.
                freez = int.Parse(aClickedTag[1]);
                Animatedindex = int.Parse(aClickedTag[1]) + 1;
                LineNumber = 9;

                if (aClickedTag[aClickedTag.Length - 1] == "IDo")
                    LongClickMessage?.Invoke(int.Parse(aClickedTag[0]), int.Parse(aClickedTag[1]), realWidth + 60, int.Parse(aClickedTag[aClickedTag.Length - 3]), true);
                else
                    LongClickMessage?.Invoke(int.Parse(aClickedTag[0]), int.Parse(aClickedTag[1]), realWidth + 60, int.Parse(aClickedTag[aClickedTag.Length - 3]), false);
                LineNumber = 10;
            }
            catch (System.Exception er)
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("line", LineNumber.ToString());
                dic.Add("thisSender", pleft);
                dic.Add("ALength", ALength);
                Crashes.TrackError(er, dic);
            }
        }

        /// <summary>
        /// Reads the tag written in GetView (parentId|parentIndex|position). It stores this row's
        /// position as the activity's unreadposition and raises ClickRepliedMessage with it and the
        /// quoted row's index.
        /// </summary>
        private void ViewReply_Click(object sender, EventArgs e)
        {
            string[] MyTag = ((sender as LinearLayout).Tag).ToString().Split(new char[] { '|' });
            Animatedindex = int.Parse(MyTag[1]) + 1;

            context.unreadposition = int.Parse(MyTag[2]);
            ClickRepliedMessage?.Invoke(int.Parse(MyTag[2]), int.Parse(MyTag[1]));
        }
        /// <summary>
        /// Opens ProfileVisitActivity for the user id stored in the photo's tag.
        /// </summary>
        private void Imgprofile_Click(object sender, EventArgs e)
        {
            Intent TheIntent = new Intent(context, typeof(ProfileVisitActivity));
            TheIntent.PutExtra("UserId", int.Parse((sender as ImageView).Tag.ToString()));
            context.StartActivity(TheIntent);
        }

        /// <summary>
        /// Opens ImageZoomActivity with field 2 of the image tag, the full image URL. A tag with
        /// fewer than three fields is ignored.
        /// </summary>
        private void ImgImage_Click(object sender, EventArgs e)
        {
            string[] MyTag = (((sender as View).Tag)?.ToString() ?? string.Empty).Split(new char[] { '|' });
            if (MyTag.Length < 3)
                return;
            Intent TheIntent = new Intent(context, typeof(ImageZoomActivity));
            TheIntent.PutExtra("imageURL", MyTag[2]);
            context.StartActivity(TheIntent);
        }
        /// <summary>
        /// The container click finds the icon inside the tapped container so LikeMethode gets the
        /// view that holds the position tag.
        /// </summary>
        private void ChatMyLike_Click(object sender, EventArgs e)
        {
            ImageView btmylike = (sender as View).FindViewById<ImageView>(Resource.Id.ChatMyLike);
            LikeMethode(btmylike);
        }
        private void ChatTheirLike_Click(object sender, EventArgs e)
        {
            ImageView btmylike = (sender as View).FindViewById<ImageView>(Resource.Id.ChatTheirLike);
            LikeMethode(btmylike);
        }

        private void btmylike_Click(object sender, EventArgs e)
        {
            ImageView icon = (sender as ImageView);
            LikeMethode(icon);
        }

        /// <summary>
        /// Toggles the like on the row named by the icon's tag. The change is shown and saved at
        /// once, then sent on a pool thread; a failed call restores the old state, redraws and
        /// saves again.
        /// </summary>
        private void LikeMethode(View V)
        {
            MediaPlayer thesong = MediaPlayer.Create(context, Resource.Raw.like);
            // A new sound player on each call releases itself when the sound ends.
            thesong.Completion += (s, a) => { try { thesong.Release(); } catch { } };

            ImageView icon = (V as ImageView);
            // The tag must be the boxed int set in GetView; a string tag would make this cast
            // throw.
            int position = (int)(icon).Tag;
            if (!this[position].Liked)
            {
                icon.SetImageResource(Resource.Drawable.like);
                this[position].Liked = true;
                this[position].LikeCount++;
                bool Done = false;
                // Done is set on the pool thread and read only inside the UI-thread callback
                // posted after it is set.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Done = APIMethodes.shared.IncreaseLikeAnswer(this[position].id);
                    context.RunOnUiThread(() =>
                    {
                        if (!Done)
                        {
                            this[position].Liked = false;
                            this[position].LikeCount--;
                            NotifyDataSetChanged();
                            db.InserToTable<Answer>(this[position], "ZenvariaData.db");
                        }
                    });
                });

                if (!thesong.IsPlaying)
                {
                    thesong.Start();
                }
            }
            else
            {
                // Unliking plays no sound, so the player just made is stopped and released at
                // once.
                thesong.Stop();
                thesong.Release();
                icon.SetImageResource(Resource.Drawable.notlike);
                this[position].Liked = false;
                bool Done;

                // The count never drops below zero. At zero the answer is only marked unliked,
                // with no API call and no rollback.
                if (this[position].LikeCount > 0)
                {
                    this[position].LikeCount--;

                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        Done = APIMethodes.shared.DecreaseLikeAnswer(this[position].id);

                        context.RunOnUiThread(() =>
                        {
                            if (!Done)
                            {
                                this[position].Liked = true;
                                this[position].LikeCount++;
                                NotifyDataSetChanged();
                                db.InserToTable<Answer>(this[position], "ZenvariaData.db");
                            }
                        });
                    });
                }
            }

            // Redraw and local save run for both branches right after the change, before the
            // network result comes back.
            NotifyDataSetChanged();
            db.InserToTable<Answer>(this[position], "ZenvariaData.db");
        }


        /// <summary>
        /// Rows are not selectable list items; all interaction goes through the child views' own
        /// handlers.
        /// </summary>
        public override bool IsEnabled(int position)
        {
            return false;
        }



        /// <summary>
        /// Stops the polling loop and shuts the player down. Stop, reset and release each run in
        /// their own try so a failure in one does not skip the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            whilethread = false;
            try
            {
                if (_player != null)
                {
                    try
                    {
                        if (_player.IsPlaying)
                            _player.Stop();
                    }
                    catch { }

                    try
                    {
                        _player.Reset();
                    }
                    catch { }

                    try
                    {
                        _player.Release();
                    }
                    catch { }

                    _player = null;
                }
            }
            catch { }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Overload without a start position. The same path as FilePathNowPlaying resumes the
        /// current player; otherwise a playing player is stopped, and a stopped one is replaced and
        /// started. It returns the player's Duration.
        /// </summary>
        public int StartPlayer(string FilePath)
        {
            if (FilePath == FilePathNowPlaying)
            {
                _player.Start();
                return _player.Duration;
            }
            else
            {
                if (_player.IsPlaying)
                {
                    _player.Stop();
                }
                else
                {
                    _player.Reset();
                    _player.Release();
                    _player = new MediaPlayer();

                    _player.Completion -= _player_Completion;
                    _player.Completion += _player_Completion;


                    _player.SetDataSource(FilePath);
                    _player.Start();


                }
                return _player.Duration;
            }
        }
        /// <summary>
        /// Used by ImgPlay_Click. It returns the duration in milliseconds, or 0 on any failure, and
        /// builds a fresh player for each new file so the old one's state cannot carry over.
        /// </summary>
        public int StartPlayer(string FilePath, int Progress)
        {
            try
            {
                // The same path as FilePathNowPlaying resumes the current player and returns its
                // duration.
                if (FilePath == FilePathNowPlaying)
                {
                    _player.Start();
                }
                else
                {
                    if (_player.IsPlaying)
                    {
                        _player.Stop();
                    }
                    if (File.Exists(FilePath))
                    {
                        if (_player != null)
                        {
                            if (_player.IsPlaying)
                                _player.Stop();
                        }

                        // The old instance is reset and released before it is replaced, and
                        // Completion is hooked on the new one so the end of the clip resets the
                        // row.
                        try
                        {
                            _player.Reset();
                            _player.Release();
                            _player = new MediaPlayer();

                            _player.Completion -= _player_Completion;
                            _player.Completion += _player_Completion;

                            _player.SetDataSource(FilePath);
                            // Prepare runs synchronously on the UI thread; SeekTo then jumps to
                            // the saved position in milliseconds before Start.
                            _player.Prepare();
                            _player.SeekTo(Progress);
                            _player.Start();
                        }
                        catch (System.Exception ex)
                        {
                            // Player errors are logged and reported as 0, which makes
                            // ImgPlay_Click leave the row unchanged.
                            Log.Error("SimpleAudioPlayer", "Playback error: " + ex.Message);
                            return 0;
                        }
                    }
                    else
                    {
                        Log.Error("SimpleAudioPlayer", "File does not exist: " + FilePath);
                        return 0;
                    }
                }

                // Duration in milliseconds becomes the row's SeekBarMax.
                return _player.Duration;
            }
            catch (System.Exception ex)
            {
                Log.Error("SimpleAudioPlayer", "Unexpected error: " + ex.Message);
                return 0;
            }
        }

        /// <summary>
        /// Public wrapper for the pause of the shared player, used by the play button when it stops
        /// a playing row.
        /// </summary>
        public void PausePlayer()
        {
            _player.Pause();
        }

        /// <summary>
        /// True only when path resolves inside baseDir. A separator is added to the root so
        /// "/files" does not match "/files2/x". Any path error counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            try
            {
                // GetFullPath collapses "." and ".." first, so "files/a/../../x" resolves outside
                // and fails the prefix test.
                string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Public seek on the shared player, in milliseconds.
        /// </summary>
        public void PlayerSeekTo(int progress)
        {
            _player.SeekTo(progress);
        }




        #region REGEX Fields
        static Java.Util.Regex.Pattern URL_PATTERN = Java.Util.Regex.Pattern.Compile("(https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9]\\.[^\\s]{2,})", Java.Util.Regex.RegexOptions.Multiline | Java.Util.Regex.RegexOptions.CaseInsensitive | Java.Util.Regex.RegexOptions.Dotall);
        #endregion
    }
}
