/*
 * Shows one post in a WebView under a collapsing header image, with title, relative time, like and
 * view counts, and like, dislike, pin and comment buttons. The post comes from the static
 * PostActivity.SelectedPost. OnCreate loads the post's plain page from the CDN, and if a later
 * connection check reports no internet, it renders the stored post body as local HTML instead.
 * Like and dislike send an API call on a thread-pool thread, then update icons, flags and the
 * local database on the UI thread; pinning saves the post and its header image locally. Links
 * inside the page go through WebViewClientClass, which loads other posts in place and refreshes
 * the header through the static view fields, so those fields always hold the views of the most
 * recently created instance.
 */
using System;
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;
using FFImageLoading;
using FFImageLoading.Work;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Content;
using Android.Content.PM;
using Android.Webkit;
using AndroidX.AppCompat.App;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace DraroVo
{
    [Activity(Label = "PostSingleActivity", Icon = "@drawable/ZenvariaLogo", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PostSingleNewActivity : AppCompatActivity
    {
        // Fields
        //--------------------------------------------
        static int intHeight = 0;
        /// <summary>
        /// Like state as shown on screen. It is read from the database in OnCreate and flipped only
        /// after the server accepts a like request.
        /// </summary>
        bool postliked = false;
        /// <summary>
        /// Dislike state, with the same rules as postliked. The click handlers clear one before
        /// setting the other, so at most one is set by a click.
        /// </summary>
        bool postdisliked = false;
        bool likeSending, dislikeSending; // a like or dislike request is on its way; taps meanwhile are ignored
        /// <summary>
        /// Static, so the value outlives this instance. OnCreate overwrites it from the database,
        /// and the PostPinned setter changes it.
        /// </summary>
        public static bool postpinned = false;
        public static string HtmlString;
        /// <summary>
        /// The header views are static so the nested WebViewClientClass can update them when a link
        /// loads another post.
        /// </summary>
        static TextView tvPostTitle;
        static FrameLayout FrameHeader;
        static WebView webViewPost;
        TextView tvPostParent;
        static ImageView header_image;
        static ImageButton imgLike;
        static ImageButton imgDislike;
        ImageButton imgComment;

        static ImageButton imgPinPost;
        static TextView tvlike;
        static TextView tvdislike;
        static TextView tvComment;
        static TextView tvpin;
        LinearLayout linearPin;
        LinearLayout linearLike;
        LinearLayout linearDislike;
        LinearLayout linearComment;
        ImageButton btBack;
        /// <summary>
        /// Id of the post opened in OnCreate. The like, dislike, pin, visit and database calls all
        /// use it.
        /// </summary>
        public static int PostId;
        static TextView tvLikeSingleCount;
        static TextView tvViewSingleCount;
        static TextView tvTimerSinglePost;
        string check = "";
        /// <summary>
        /// Points at the latest instance; it is set near the end of OnCreate.
        /// </summary>
        static PostSingleNewActivity THIS;
        /// <summary>
        /// Header height in pixels, measured after the first layout. While it is 0 the scroll
        /// handler does nothing.
        /// </summary>
        int initialHeaderHeight = 0;
        int lastScrollY = 0;

        /// <summary>
        /// Helper for toasts, time formatting and image download and save.
        /// </summary>
        GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Local store for pinned and liked posts; every call below names the same database file.
        /// </summary>
        Models.Database db = new Models.Database();

        // Methods
        //--------------------------------------------
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Static fields survive between instances, so both flags are reset here. The offline
            // check at the end of OnCreate only runs while offline is still true.
            offline = true;
            initialLoding = true;

            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PostPageNew);

            // Nothing below can work without a selected post, so the activity shows a toast and
            // closes. The return stops OnCreate from dereferencing null.
            if (PostActivity.SelectedPost == null)
            {
                GM.CustomToast(this, "پست مورد نظر یافت نشد.");
                Finish();
                return;
            }

            // Replaces a null LocalImage with an empty string so later code that copies or saves
            // the post never meets null there.
            if (PostActivity.SelectedPost.LocalImage == null)
            {
                PostActivity.SelectedPost.LocalImage = "";
            }

            header_image = FindViewById<ImageView>(Resource.Id.imagePostHeader);
            // Height is 0 before layout. Post queues the read until the view has been measured,
            // which the scroll handler needs.
            header_image.Post(() =>
            {
                initialHeaderHeight = header_image.Height;

            });

            webViewPost = FindViewById<WebView>(Resource.Id.webviewPost);
            webViewPost.Settings.JavaScriptEnabled = true;
            webViewPost.Settings.LoadsImagesAutomatically = true;
            webViewPost.Settings.LoadWithOverviewMode = true;

            // The client gets the header image and this activity so it can swap the header and
            // post back to the UI thread when a link is followed.
            webViewPost.SetWebViewClient(new WebViewClientClass(header_image, this));
            // --- Post Id ---
            PostId = PostActivity.SelectedPost.Id;
            // The page address is CDN + "/postplain/{id}/nomargin/". For example, id 42 gives
            // ".../postplain/42/nomargin/". The same text is kept in URL and then loaded.
            URL = GeneralMethods.ZenvariaCDN + "/postplain/" + PostId.ToString() + "/nomargin/";
            webViewPost.LoadUrl(GeneralMethods.ZenvariaCDN + "/postplain/" + PostId.ToString() + "/nomargin/");
            webViewPost.Settings.SetPluginState(WebSettings.PluginState.On);

            // Scrolling the page shrinks the header image; see WebViewPost_ScrollChange.
            webViewPost.ScrollChange += WebViewPost_ScrollChange;

            // --- Post Parent ---
            tvPostParent = FindViewById<TextView>(Resource.Id.tvHeader_Parent);
            // The parent title comes from the launching intent. btBack_Click compares it against a
            // fixed text to decide where back leads.
            tvPostParent.Text = Intent.GetStringExtra("ParentTitle");
            Android.Graphics.Typeface tf = Android.Graphics.Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile.ttf");
            tvPostParent.SetTypeface(tf, TypefaceStyle.Bold);

            // --- Database ---
            int PostState = -1;
            bool Pinned = false;
            // CheckPostState returns the stored like state and fills Pinned through the ref
            // argument.
            PostState = db.CheckPostState(PostId, ref Pinned);
            postpinned = Pinned;

            // 0 means neither, 1 means liked and 2 means disliked. Any other value, such as -1,
            // leaves both flags at their false defaults.
            if (PostState == 0)
            {
                postliked = false;
                postdisliked = false;
            }
            else if (PostState == 1)
            {
                postliked = true;
                postdisliked = false;
            }
            else if (PostState == 2)
            {
                postliked = false;
                postdisliked = true;
            }

            // --- Text View Post Title ---
            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            // The toolbar is forced left-to-right and centred whatever the locale direction is.
            toolbar.LayoutDirection = LayoutDirection.Ltr;
            toolbar.TextDirection = TextDirection.Ltr;
            toolbar.TextAlignment = TextAlignment.Center;
            SetSupportActionBar(toolbar);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            tvPostTitle = FindViewById<TextView>(Resource.Id.postTitle);
            tvPostTitle.Text = PostActivity.SelectedPost.Title;
            FrameHeader = FindViewById<FrameLayout>(Resource.Id.frame_head);

            // --- time ---
            tvTimerSinglePost = FindViewById<TextView>(Resource.Id.tvTimerSinglePost);
            // Shows the modify date as a relative "time ago" text.
            tvTimerSinglePost.Text = GM.ConvertDateToPastTime(PostActivity.SelectedPost.ModifyDate);
            // --- like count ---
            tvLikeSingleCount = FindViewById<TextView>(Resource.Id.tvPostSingleLikeCount);
            tvLikeSingleCount.Text = PostActivity.SelectedPost.LikeCount.ToString();
            // --- visit count ---
            tvViewSingleCount = FindViewById<TextView>(Resource.Id.tvPostSingleViewCount);
            tvViewSingleCount.Text = PostActivity.SelectedPost.VisitCount.ToString();

            // --- Image ---
            // --- Display Size ---

            intHeight = 0;
            // If PostActivity handed over a bitmap it is shown at once. Otherwise FFImageLoading
            // downloads the picture, retrying 3 times 200 ms apart, and shows the bundled
            // placeholder if every attempt fails.
            if (PostActivity.SelectedBitmap != null)
            {
                header_image.SetImageBitmap(PostActivity.SelectedBitmap);
            }
            else
            {
                if (PostActivity.SelectedPost != null)
                {
                    PostActivity.SelectedPost.LocalImage = "";
                }

                ImageService.Instance.LoadUrl(GeneralMethods.GetPostImageUrl(PostActivity.SelectedPost.Picture))
                   .ErrorPlaceholder("ImagePlacement", ImageSource.ApplicationBundle)
                   .Retry(3, 200).IntoAsync(header_image);
            }

            // --- Back Button ---
            btBack = FindViewById<ImageButton>(Resource.Id.btbackSingle);
            btBack.Click += btBack_Click;

            // --- Like and Dislike ---
            imgLike = FindViewById<ImageButton>(Resource.Id.imgPostSingleLike);
            imgDislike = FindViewById<ImageButton>(Resource.Id.imgPostSingleDislike);

            // --- Pin Post ---
            imgPinPost = FindViewById<ImageButton>(Resource.Id.imgPinPost);
            imgComment = FindViewById<ImageButton>(Resource.Id.imgPostSingleComment);

            tvlike = FindViewById<TextView>(Resource.Id.tvPostSingleLikeText);
            tvdislike = FindViewById<TextView>(Resource.Id.tvPostSingleDislikeText);
            tvpin = FindViewById<TextView>(Resource.Id.tvPinText);
            tvComment = FindViewById<TextView>(Resource.Id.tvPostSingleCommentText);

            linearLike = FindViewById<LinearLayout>(Resource.Id.linearPostSingleLike);
            linearDislike = FindViewById<LinearLayout>(Resource.Id.linearPostSingleDislike);
            linearPin = FindViewById<LinearLayout>(Resource.Id.linearPinPost);
            linearComment = FindViewById<LinearLayout>(Resource.Id.linearPostsSingleComment);

            // The whole row and the icon inside it share one handler, so a tap on either does the
            // same thing.
            linearLike.Click += imgLike_Click;
            linearDislike.Click += imgDislike_Click;
            linearPin.Click += imgPinPost_Click;
            linearComment.Click += imgComment_Click;

            imgLike.Click += imgLike_Click;
            imgDislike.Click += imgDislike_Click;
            imgPinPost.Click += imgPinPost_Click;
            imgComment.Click += imgComment_Click;

            // Initial icon and text colours come from the stored state: the blue drawable with
            // rgb(126,59,127) when active, the gray drawable with rgb(119,119,119) when not. The
            // click handlers reuse the same pairs.
            if (PostLiked == true)
            {
                imgLike.SetImageResource(Resource.Drawable.like_blue);
                tvlike.SetTextColor(Color.Rgb(126, 59, 127));
            }
            else
            {
                imgLike.SetImageResource(Resource.Drawable.like_gray);
                tvlike.SetTextColor(Color.Rgb(119, 119, 119));
            }

            if (PostDisliked == true)
            {
                imgDislike.SetImageResource(Resource.Drawable.dislike_blue);
                tvdislike.SetTextColor(Color.Rgb(126, 59, 127));
            }
            else
            {
                imgDislike.SetImageResource(Resource.Drawable.dislike_gray);
                tvdislike.SetTextColor(Color.Rgb(119, 119, 119));
            }

            // A pinned post has a stored copy, so its counts are refreshed in the background and
            // written back to that copy.
            if (PostPinned == true)
            {
                imgPinPost.SetImageResource(Resource.Drawable.unpin_blue);
                tvpin.SetTextColor(Color.Rgb(126, 59, 127));

                // Refresh the stored counts of the pinned post in the background
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        // As the code reads it, results[0] is the visit count and results[1] is
                        // the like count.
                        int[] results = DraroVo.classes.APIMethodes.shared.GetPost_LikeAndVisit(PostId);
                        RunOnUiThread(() =>
                        {
                            if (results != null)
                            {
                                tvViewSingleCount.Text = results[0].ToString();
                                tvLikeSingleCount.Text = results[1].ToString();
                                PostActivity.SelectedPost.VisitCount = results[0];
                                PostActivity.SelectedPost.LikeCount = results[1];
                                // the list's copy of the post over the saved row: keep the row's saving, like and image
                                var stored = db.GetTableData<Models.Post>("ZenvariaData.db").FirstOrDefault(p => p.Id == PostId) ?? PostActivity.SelectedPost;
                                PostActivity.SelectedPost.Pinned = stored.Pinned;
                                PostActivity.SelectedPost.LikeState = stored.LikeState;
                                PostActivity.SelectedPost.LocalImage = stored.LocalImage;
                                // Upserts the post with fresh counts and the preserved local
                                // fields, so the pinned copy shows current numbers offline.
                                db.InsertOrUpdateTable<Models.Post>(PostActivity.SelectedPost, "ZenvariaData.db");
                            }
                        });
                    }
                    catch
                    {
                        // A failed refresh only shows a toast; the counts from the list stay on
                        // screen.
                        RunOnUiThread(() => {
                            GM.CustomToast(this, "خطا در به‌روزرسانی آمار پست");
                        });
                    }
                });
            }
            else
            {
                imgPinPost.SetImageResource(Resource.Drawable.unpin_gray);
                tvpin.SetTextColor(Color.Rgb(119, 119, 119));
            }

            // --- Visit Post ---

            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Records a visit without waiting for it. Errors are swallowed so a failed visit
                // call never affects the page.
                try { DraroVo.classes.APIMethodes.shared.VisitPost(PostId); } catch { }
            });

            // Set last, after every static view field points at this instance's views.
            THIS = this;

            // --- Attach Animator ---
            AttachAnimator();

            // --- Check Connection ---
            if (offline)
            {
                // Checks reachability of the server. Its InternetChecked callback receives the
                // result, and false switches the page to the stored body.
                GeneralMethods.ConnectToZenvariaServer connection = new GeneralMethods.ConnectToZenvariaServer(this);
                connection.InternetChecked += ConnectZenvaria_InternetChecked;
                connection.Execute("");
            }
        }

        /// <summary>
        /// Collapses the header while the page scrolls down, at half the scroll speed. Example:
        /// density 2, initialHeaderHeight 400 px, scrollY 200 px gives pxScrollFactor (200/2)/2 =
        /// 50, then newHeight (400/2 - 50)*2 = 300 px. Scrolling back to 0 restores the full
        /// height.
        /// </summary>
        void WebViewPost_ScrollChange(object sender, View.ScrollChangeEventArgs e)
        {
            // Before the first layout the start height is unknown, and the header's own height
            // must not be computed from 0.
            if (header_image == null || initialHeaderHeight == 0)
                return;

            int scrollY = e.ScrollY;
            float density = Resources.DisplayMetrics.Density;

            // می‌تونی ضریب‌هارو تغییر بدی تا scroll بیشتر یا کمتر تاثیر کنه
            float pxScrollFactor = (scrollY / density) / 2f; // مثلا /2 یعنی نصف سریع‌تر ارتفاع می‌ره

            // The density divides out again, so this equals initialHeaderHeight - scrollY/2 in
            // pixels, truncated to an int.
            int newHeight = (int)((initialHeaderHeight  / density - pxScrollFactor) * density);

            // محدوده: 0 ت حداکثر ارتفاع اولیه
            if (newHeight < 0) newHeight = 0;
            else if (newHeight > initialHeaderHeight) newHeight = initialHeaderHeight;

            // Assigning LayoutParameters back makes the view lay itself out again with the new
            // height.
            var lp = header_image.LayoutParameters;
            lp.Height = newHeight;
            header_image.LayoutParameters = lp;
        }

        public static void AttachAnimator()
        {
        }
        /// <summary>
        /// Runs after the connection check. When there is no internet it rebuilds the page from
        /// PostActivity.SelectedPost.Body instead of the CDN page. When there is internet it does
        /// nothing, because the CDN page is already loading.
        /// </summary>
        private void ConnectZenvaria_InternetChecked(bool e)
        {
            if (e == false)
            {
                webViewPost.SetWebChromeClient(new WebChromeClient());
                webViewPost.ScrollBarSize = 0;

                webViewPost.Settings.SetPluginState(WebSettings.PluginState.On);
                // The head sets right-to-left justified text in a font loaded from the app's
                // assets, fits images to the width and links a media player script from the CDN
                // for embedded players.
                string pre = "<html>"
                            + "<head>"
                            + @"<style type=""text/css"">"
                            + " img{max-width:100%;height:auto;} "
                            + "@font-face{font-family:MyFont;src:url(\"file:///android_asset/fonts/IRANSansMobile_Medium.ttf\");} "
                            + "body{line-height:1.7;font-family:MyFont;font-size:11px;text-align:justify;direction:rtl;} "
                            + "a{text-decoration:none;color:#cc0071;} "
                            + "h1,h2{color:#008000;font-size:12px;font-weight:normal;} "
                            + "h3,h4{color:#008000;font-weight:normal;font-size:11px;} "
                            + "</style>"
                            + @"<script src='" + GeneralMethods.ZenvariaCDN + "/mediaelement/mediaelement-and-player.min.js'></script>"
                            + "</head>"
                            + "<body>";
                string after = "</body></html>";

                // The padding-top percentage is taken from the page width, so this empty block is
                // 55% as tall as the page is wide and sits before the post body.
                string body = "<div style='background-color:white;position:relative;width:100%;padding-top:55%;'></div>" + PostActivity.SelectedPost.Body;

                // Matches shortcodes such as "[video id=12]". Stripping "[video id=" and "]" from
                // the match leaves "12". An empty id such as "[video id=]" fails TryParse and is
                // left in the text.
                string pattern_video = @"(\[video id=([0-9]*)\])";
                // Each shortcode needs a network call to GetPlayerById, so the whole rebuild runs
                // off the UI thread and hands the finished HTML back with RunOnUiThread.
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    try
                    {
                        foreach (Match m in Regex.Matches(body, pattern_video))
                        {
                            if (int.TryParse(m.Value.Replace("[video id=", "").Replace("]", ""), out int Id))
                            {
                                try
                                {
                                    string playerHtml = DraroVo.classes.APIMethodes.shared.GetPlayerById(Id);
                                    // An empty reply or "-1" means there is no player, and the
                                    // shortcode stays as text. A failing call for one video is
                                    // swallowed so the other videos are still tried.
                                    if (!string.IsNullOrEmpty(playerHtml) && playerHtml != "-1")
                                    {
                                        // Player markup uses site-relative /uploads paths, which
                                        // would not resolve against the local base URL, so they
                                        // are made absolute on the CDN.
                                        playerHtml = playerHtml.Replace("src='/uploads", "src='" + GeneralMethods.ZenvariaCDN + "/uploads");
                                        body = body.Replace(m.Value, playerHtml);
                                    }
                                }
                                catch { }
                            }
                        }

                        body = body.Replace("a href=\"#", "style=\"color: #000000;\" href=\"#");
                        body = body.Replace("<video ", "<video style='width: 100%;'");

                        string HtmlString = pre + body + after;

                        RunOnUiThread(() =>
                        {
                            try
                            {
                                // The base URL makes relative references in the HTML resolve
                                // against the app's drawable resources instead of the web.
                                webViewPost.LoadDataWithBaseURL("file:///android_res/drawable/", HtmlString, "text/html", "UTF-8", null);
                            }
                            catch
                            {
                                GM.CustomToast(this, "خطا در بارگذاری محتوای آفلاین پست");
                            }
                        });
                    }
                    catch (Exception)
                    {
                        RunOnUiThread(() => {
                            GM.CustomToast(this, "خطا در پردازش محتوای پست");
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Closes this screen with a slide animation. When the parent title equals one fixed text,
        /// MainActivity is first brought to the front. If anything throws, the catch still finishes
        /// the activity.
        /// </summary>
        void btBack_Click(object sender, EventArgs e)
        {
            try
            {
                if (tvPostParent.Text == "اومای من")
                {
                    Intent Home = new Intent(this, typeof(MainActivity));
                    // ReorderToFront brings an existing MainActivity instance forward instead of
                    // stacking a new one.
                    Home.AddFlags(ActivityFlags.ReorderToFront);
                    StartActivity(Home);
                    OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
                }
                Finish();
                OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);

            }
            catch
            {
                Finish();
                OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);

            }

        }

        /// <summary>
        /// Back first walks the WebView history. Because the header views are not part of that
        /// history, they are rebuilt from the post id found in the restored URL. With no history
        /// left, back behaves like the back button.
        /// </summary>
        public override void OnBackPressed()
        {
            if (webViewPost.CanGoBack())
            {
                webViewPost.GoBack();

                // The 100 ms wait lets the WebView take up the previous page's Url before it is
                // parsed on the UI thread.
                ThreadPool.QueueUserWorkItem(async state =>
                {
                    await System.Threading.Tasks.Task.Delay(100);

                    RunOnUiThread(() =>
                    {
                        // 11 is the length of "/postplain/". If IndexOf returns -1, startIdx is
                        // 10, so a value below 11 means the URL is not a post page. Example:
                        // ".../postplain/42/nomargin/" leaves suffix "42/nomargin/", slashIdx 2
                        // and id 42.
                        int startIdx = webViewPost.Url.IndexOf("/postplain/") + 11;
                        if (startIdx < 11)
                            return;
                        string suffix = webViewPost.Url.Remove(0, startIdx);
                        int slashIdx = suffix.IndexOf('/');
                        int id;
                        if (slashIdx <= 0 || !int.TryParse(suffix.Substring(0, slashIdx), out id))
                            return;

                        // Load the post asynchronously (keeps UI responsive under load)
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            // The post and its image are fetched on a worker thread. A failed or
                            // null fetch leaves the header as it is.
                            Models.Post P = null;
                            try { P = DraroVo.classes.APIMethodes.shared.GetPostById(id); } catch { }
                            if (P == null)
                                return;
                            PostActivity.SelectedBitmap = GM.GetImageBitmapFromUrl(
                                GeneralMethods.GetPostImageUrl(P.Picture));

                            RunOnUiThread(() =>
                            {
                                header_image.SetImageBitmap(PostActivity.SelectedBitmap);
                                tvPostTitle.Text = P.Title;
                                tvLikeSingleCount.Text = P.LikeCount.ToString();
                                tvViewSingleCount.Text = P.VisitCount.ToString();
                                tvTimerSinglePost.Text = GM.ConvertDateToPastTime(P.ModifyDate);

                                if (PostActivity.SelectedBitmap != null)
                                {
                                    // Scales the bitmap's aspect ratio to the screen width. A
                                    // 1200x600 bitmap on a 1080 px wide screen gives 600/1200*1080
                                    // = 540 px as the maximum header height.
                                    int width = Resources.DisplayMetrics.WidthPixels;
                                    intHeight = (int)(PostActivity.SelectedBitmap.Height /
                                                      (double)PostActivity.SelectedBitmap.Width * width);
                                    header_image.SetMaxHeight(intHeight);
                                }
                                AttachAnimator();
                            });
                        });
                    });
                });
            }
            else
            {
                // With no page history left, this does the same as tapping the back button.
                btBack_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Lights the comment icon briefly, opens the comments screen sliding up, and restores the
        /// gray icon 400 ms later from a background delay posted back to the UI thread.
        /// </summary>
        void imgComment_Click(object sender, EventArgs e)
        {
            imgComment.SetImageResource(Resource.Drawable.comment_color);
            tvComment.SetTextColor(Color.Rgb(126, 59, 127));
            StartActivity(typeof(CommentsActivity));
            OverridePendingTransition(Resource.Animation.slide_in_bottom, Resource.Animation.slide_out_top);

            //delay and change continue
            ThreadPool.QueueUserWorkItem(async _ =>
            {
                await System.Threading.Tasks.Task.Delay(400);
                RunOnUiThread(() => {
                    imgComment.SetImageResource(Resource.Drawable.comment_gray);
                    tvComment.SetTextColor(Color.Rgb(119, 119, 119));
                });
            });
        }

        /// <summary>
        /// Switches the icon to the new state right away, then the PostPinned setter flips the flag
        /// and persists it.
        /// </summary>
        void imgPinPost_Click(object sender, EventArgs e)
        {
            if (postpinned == true)
            {
                imgPinPost.SetImageResource(Resource.Drawable.unpin_gray);
                tvpin.SetTextColor(Color.Rgb(119, 119, 119));
            }
            else
            {
                imgPinPost.SetImageResource(Resource.Drawable.unpin_blue);
                tvpin.SetTextColor(Color.Rgb(126, 59, 127));
            }

            PostPinned = !PostPinned;
        }

        /// <summary>
        /// The setter stamps Pinned and the current like state onto SelectedPost and then persists
        /// it. Pinning downloads the header image in the background, saves it as {PostId}.jpg under
        /// FilesDir/Postimages, records that path in LocalImage only if the save succeeds, and
        /// inserts the row. Unpinning a post with like state 0 deletes its row; otherwise the row
        /// is kept with Pinned false. postpinned changes at once, before the background save
        /// finishes.
        /// </summary>
        bool PostPinned
        {
            get
            {
                return postpinned;
            }
            set
            {
                PostActivity.SelectedPost.Pinned = value;
                PostActivity.SelectedPost.LikeState = GetLikeState();

                if (value == true)
                {
                    string dirPath = Application.Context.FilesDir.AbsolutePath + "/Postimages";
                    string imagePath = System.IO.Path.Combine(dirPath, PostId.ToString() + ".jpg");

                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        PostActivity.SelectedBitmap = GM.GetImageBitmapFromUrl(GeneralMethods.GetPostImageUrl(PostActivity.SelectedPost.Picture));
                        if (GM.SaveImageInPath(PostActivity.SelectedBitmap, dirPath, PostId.ToString(), Bitmap.CompressFormat.Jpeg))
                        {
                            PostActivity.SelectedPost.LocalImage = imagePath;
                        }
                        db.InserToTable<Models.Post>(PostActivity.SelectedPost, "ZenvariaData.db");
                    });
                }
                else if (PostActivity.SelectedPost.LikeState == 0)
                {
                    db.DeleteRowByPrimaryKey<Models.Post>(PostId, "ZenvariaData.db");
                }
                else
                {
                    db.InserToTable<Models.Post>(PostActivity.SelectedPost, "ZenvariaData.db");
                }

                postpinned = value;
            }
        }

        /// <summary>
        /// A liked post is first unliked, then the dislike is toggled. The two requests run
        /// independently, each behind its own sending guard.
        /// </summary>
        void imgDislike_Click(object sender, EventArgs e)
        {
            if (postliked == true && postdisliked == false)
            {
                PostLiked = false;
            }

            PostDisliked = !postdisliked;

        }
        /// <summary>
        /// The assigned value is not read: the setter always flips the current state, and both
        /// callers assign exactly the opposite of postdisliked. While a request is pending, further
        /// assignments are dropped.
        /// </summary>
        bool PostDisliked
        {
            get
            {
                return postdisliked;
            }
            set
            {
                if (dislikeSending)
                    return;
                dislikeSending = true;
                ThreadPool.QueueUserWorkItem(state =>
                {
                    int DislikeCount;

                    // postdisliked still holds the old state here, so true means this request
                    // removes the dislike.
                    if (postdisliked)
                    {
                        DislikeCount = DraroVo.classes.APIMethodes.shared.DecreasePostDisLike(PostId);
                        RunOnUiThread(() =>
                        {
                            if (DislikeCount >= 0)
                            {
                                imgDislike.SetImageResource(Resource.Drawable.dislike_gray);
                                tvdislike.SetTextColor(Color.Rgb(119, 119, 119));
                            }
                            else
                            {
                                // A negative count means the request failed. The connection check
                                // runs so the user sees the connectivity result, and the icon
                                // stays unchanged.
                                GeneralMethods.ConnectToZenvariaServer connection = new GeneralMethods.ConnectToZenvariaServer(this);
                                connection.Execute("");
                            }
                        });
                    }
                    else
                    {
                        DislikeCount = DraroVo.classes.APIMethodes.shared.IncreasePostDisLike(PostId);
                        RunOnUiThread(() =>
                        {
                            if (DislikeCount >= 0)
                            {
                                imgDislike.SetImageResource(Resource.Drawable.dislike_blue);
                                tvdislike.SetTextColor(Color.Rgb(126, 59, 127));
                            }
                            else
                            {
                                GeneralMethods.ConnectToZenvariaServer connection = new GeneralMethods.ConnectToZenvariaServer(this);
                                connection.Execute("");
                            }
                        });
                    }

                    // DB update only after successful HTTP (either branch)
                    if (DislikeCount >= 0) RunOnUiThread(() => // on the UI thread, after the like's own update, so the stored state is the last one
                    {
                        // The flag flips only now, after the server accepted, so GetLikeState
                        // below already sees the new state.
                        postdisliked = !postdisliked;

                        // A pinned post keeps its full stored row with the new like state.
                        // Otherwise only a minimal row with the id, Pinned false and the like
                        // state is written.
                        if (PostPinned == true)
                        {
                            PostActivity.SelectedPost.LikeState = GetLikeState();
                            db.InserToTable<Models.Post>(PostActivity.SelectedPost, "ZenvariaData.db");
                        }
                        else
                        {
                            Models.Post NewPost = new Models.Post()
                            {
                                Id = PostId,
                                Pinned = false,
                                LikeState = GetLikeState()
                            };
                            db.InserToTable<Models.Post>(NewPost, "ZenvariaData.db");
                        }
                    });
                    // Posted after the state update, so the UI thread runs it later in queue order
                    // and no new tap is accepted until the flag has flipped.
                    RunOnUiThread(() => dislikeSending = false);
                });
            }
        }

        /// <summary>
        /// Encodes the flags the same way OnCreate decodes CheckPostState: 1 liked, 2 disliked, 0
        /// neither. Liked is checked first.
        /// </summary>
        int GetLikeState()
        {
            if (PostLiked == true)
                return 1;
            else if (PostDisliked == true)
                return 2;
            return 0;
        }
        /// <summary>
        /// A disliked post is first un-disliked, then the like is toggled, mirroring
        /// imgDislike_Click.
        /// </summary>
        void imgLike_Click(object sender, EventArgs e)
        {
            if (postdisliked == true && postliked == false)
            {
                PostDisliked = false;
            }

            PostLiked = !postliked;

        }
        /// <summary>
        /// Like the dislike setter, this ignores the assigned value and flips postliked after the
        /// server accepts. Here the API call is wrapped in a try, so an exception counts as a
        /// failure. Either way likeSending is cleared on the UI thread before the result is
        /// applied.
        /// </summary>
        bool PostLiked
        {
            get
            {
                return postliked;
            }
            set
            {
                if (likeSending)
                    return;
                likeSending = true;
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    int LikeCount = -1;
                    bool success = false;

                    try
                    {
                        // postliked is still the old state here, so true sends the decrease
                        // request.
                        if (postliked)
                            LikeCount = DraroVo.classes.APIMethodes.shared.DecreasePostLike(PostId);
                        else
                            LikeCount = DraroVo.classes.APIMethodes.shared.IncreasePostLike(PostId);
                        // The API returns the new like count; any negative value is treated as
                        // failure.
                        success = LikeCount >= 0;
                    }
                    catch
                    {
                        success = false;
                    }

                    RunOnUiThread(() =>
                    {
                        likeSending = false;
                        if (success)
                        {
                            if (postliked)
                            {
                                imgLike.SetImageResource(Resource.Drawable.like_gray);
                                tvlike.SetTextColor(Color.Rgb(119, 119, 119));
                                postliked = false;
                            }
                            else
                            {
                                imgLike.SetImageResource(Resource.Drawable.like_blue);
                                tvlike.SetTextColor(Color.Rgb(126, 59, 127));
                                postliked = true;
                            }

                            // Shows the count the server returned rather than adding or
                            // subtracting locally.
                            tvLikeSingleCount.Text = LikeCount.ToString();

                            if (PostPinned == true)
                            {
                                PostActivity.SelectedPost.LikeState = GetLikeState();
                                db.InserToTable<Models.Post>(PostActivity.SelectedPost, "ZenvariaData.db");
                            }
                            else
                            {
                                Models.Post NewPost = new Models.Post()
                                {
                                    Id = PostId,
                                    Pinned = false,
                                    LikeState = GetLikeState()
                                };
                                db.InserToTable<Models.Post>(NewPost, "ZenvariaData.db");
                            }
                        }
                        else
                        {
                            // On failure the flag and icon stay as they were. A toast explains the
                            // failure and the connection check runs; an error in that check is
                            // swallowed.
                            GM.CustomToast(this, "عدم موفقیت در ثبت لایک، اتصال اینترنت را بررسی کنید.");
                            try
                            {
                                new GeneralMethods.ConnectToZenvariaServer(this).Execute("");
                            }
                            catch { }
                        }
                    });
                });
            }
        }

        // --- toolbar stuff ---
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Adds the share action to the toolbar.
            MenuInflater.Inflate(Resource.Menu.post_activity_menu, menu);
            return true;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Shares CDN + "/post/{id}/{permlink}" as plain text with the title as subject,
            // through the system chooser.
            if (item.ItemId == Resource.Id.action_share)
            {
                Intent SendIntent = new Intent();
                SendIntent.SetAction(Intent.ActionSend);

                SendIntent.SetType("text/plain");
                string Url = GeneralMethods.ZenvariaCDN + "/post/" + PostActivity.SelectedPost.Id.ToString() + "/" + PostActivity.SelectedPost.Permlink;
                SendIntent.PutExtra(Intent.ExtraSubject, PostActivity.SelectedPost.Title);
                SendIntent.PutExtra(Intent.ExtraText, Url);
                SendIntent.PutExtra(Intent.ExtraTitle, PostActivity.SelectedPost.Title);
                StartActivity(Intent.CreateChooser(SendIntent, "این مقاله را به اشتراک بگذارید"));
                return true;
            }
            else
            {
                // Other items, such as the home button, go to the default handling.
                return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Drops the shared bitmap reference so the image can be collected after this screen
        /// closes, then asks for a garbage collection. Errors during teardown are swallowed.
        /// </summary>
        protected override void OnDestroy()
        {
            try
            {
                base.OnDestroy();
                PostActivity.SelectedBitmap = null;

                System.GC.Collect();
            }
            catch { }
        }

        /// <summary>
        /// Handles taps on links inside the post page. Site links to posts, pages and profiles load
        /// in this same WebView and update the static header views. Any other link opens in an
        /// external app through ACTION_VIEW.
        /// </summary>
        public class WebViewClientClass : WebViewClient
        {
            ImageView ImageHeader;
            Android.App.Activity context;
            GeneralMethods GM = new GeneralMethods();

            public WebViewClientClass(ImageView imageHeader, Android.App.Activity context)
            {
                this.ImageHeader = imageHeader;
                this.context = context;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // The whole URL is lowercased, including any permlink taken from it below.
                url = url.ToLower();
                // Following a link shows the page is online, so the offline check in a later
                // OnCreate does not start from this state.
                offline = false;

                // The address is matched on the host part of the partner-site address, so any URL
                // on that host counts as a site link.
                if (url.Contains(new System.Uri(Models.API.PartnerSites.Zenvaria).Host))
                {
                    // Post pages are loaded directly, and the post id is parsed from the same
                    // "/postplain/{id}/" pattern as in OnBackPressed to refresh the header.
                    if (url.Contains("/postplain/"))
                    {
                        FrameHeader.Visibility = ViewStates.Visible;
                        ImageHeader.Visibility = ViewStates.Visible;
                        tvPostTitle.Visibility = ViewStates.Visible;

                        view.LoadUrl(url);

                        // 11 is the length of "/postplain/". The id is the text up to the next
                        // slash, and an id that does not parse leaves the header as it is.
                        int start_Index = url.IndexOf("/postplain/") + 11;
                        string id = url.Remove(0, start_Index);
                        int end_Index = id.IndexOf('/');
 
                        if (end_Index > 0)
                        {
                            int idParsed;
                            if (int.TryParse(id.Substring(0, end_Index), out idParsed))
                            {
                                ThreadPool.QueueUserWorkItem(_ =>
                                {
                                    Models.Post post = null;
                                    try { post = DraroVo.classes.APIMethodes.shared.GetPostById(idParsed); } catch { }

                                    context.RunOnUiThread(() =>
                                    {
                                        if (post != null)
                                        {
                                            // The header image is reloaded with the same retry and
                                            // placeholder settings as in OnCreate.
                                            ImageService.Instance.LoadUrl(GeneralMethods.GetPostImageUrl(post.Picture))
                                                .ErrorPlaceholder("ImagePlacement", ImageSource.ApplicationBundle)
                                                .Retry(3, 200).IntoAsync(ImageHeader);

                                            PostSingleNewActivity.tvPostTitle.Text = post.Title;
                                            PostSingleNewActivity.tvLikeSingleCount.Text = post.LikeCount.ToString();
                                            PostSingleNewActivity.tvViewSingleCount.Text = post.VisitCount.ToString();
                                            PostSingleNewActivity.tvTimerSinglePost.Text = GM.ConvertDateToPastTime(post.ModifyDate);
                                            PostSingleNewActivity.AttachAnimator();
                                        }
                                    });
                                });
                            }
                        }
                    }
                    else if (url.Contains("/page/"))
                    {
                        FrameHeader.Visibility = ViewStates.Visible;
                        ImageHeader.Visibility = ViewStates.Visible;
                        tvPostTitle.Visibility = ViewStates.Visible;

                        // 6 is the length of "/page/". The permlink runs to the next slash or to
                        // the end, so ".../page/abc/" gives "abc".
                        int start_Index = url.IndexOf("/page/") + 6;
                        string sub = url.Remove(0, start_Index);
                        int end_Index = sub.IndexOf('/');
                        string permlink = end_Index > 0 ? sub.Substring(0, end_Index) : sub;

                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            Models.Post post = null;
                            try { post = DraroVo.classes.APIMethodes.shared.GetPostByPermlink(permlink); } catch { }

                            context.RunOnUiThread(() =>
                            {
                                if (post != null)
                                {
                                    // A page link is turned into that post's plain page once the
                                    // post lookup succeeds. If the lookup fails, nothing is
                                    // loaded.
                                    view.LoadUrl(GeneralMethods.ZenvariaCDN + "/postplain/" + post.Id.ToString() + "/nomargin/");

                                    ImageService.Instance.LoadUrl(GeneralMethods.GetPostImageUrl(post.Picture))
                                        .ErrorPlaceholder("ImagePlacement", ImageSource.ApplicationBundle)
                                        .Retry(3, 200).IntoAsync(ImageHeader);

                                    PostSingleNewActivity.tvPostTitle.Text = post.Title;
                                    PostSingleNewActivity.tvLikeSingleCount.Text = post.LikeCount.ToString();
                                    PostSingleNewActivity.tvViewSingleCount.Text = post.VisitCount.ToString();
                                    PostSingleNewActivity.tvTimerSinglePost.Text = GM.ConvertDateToPastTime(post.ModifyDate);
                                    PostSingleNewActivity.AttachAnimator();
                                }
                            });
                        });
                    }
                    else if (url.Contains("/profile/"))
                    {
                        ImageHeader.Visibility = ViewStates.Gone;
                        tvPostTitle.Visibility = ViewStates.Gone;
                        FrameHeader.Visibility = ViewStates.Gone;

                        url = url.Replace("/profile/", "/profileplain/");

                        view.LoadUrl(url);

                    }

                    // Set after any site link, including ones that matched no branch.
                    initialLoding = false;

                }
                else
                {
                    // Any link outside the site is opened in an external app.
                    var uri = Android.Net.Uri.Parse(url);
                    var intent = new Intent(Intent.ActionView, uri);
                    view.Context.StartActivity(intent);
                }
                // Returning true stops the WebView from navigating on its own; every load here is
                // started explicitly.
                return true;
            }

        }

        /// <summary>
        /// True from each OnCreate until a link is followed. OnCreate runs the connection check
        /// only while it is true.
        /// </summary>
        static bool offline = true;

        public static bool flag = false;

        /// <summary>
        /// Reset to true in OnCreate and cleared once a site link is handled.
        /// </summary>
        static bool initialLoding = true;
        /// <summary>
        /// Holds the address of the page that OnCreate loads.
        /// </summary>
        static string URL = "";
    }
}
