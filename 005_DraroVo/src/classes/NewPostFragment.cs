/*
 * The home card of articles and public messages: the newest article (marked new
 * until it is opened; PersonalInfo.NewPostId keeps the last one opened) opens in PostSingleNewActivity
 * with the parent title "اومای من", whose back key returns here; the last public message (the profile's
 * LastSeenPublicMessage…, marked new when the services set NewPublicMessageReceived) opens the list of
 * messages, PostListMessageActivity.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using DraroVo.Models;

namespace DraroVo.classes
{
    public class NewPostFragment : AndroidX.Fragment.App.Fragment
    {
        /// <summary>
        /// The card on screen between OnResume and OnPause, or null; the setter below refreshes
        /// only this one.
        /// </summary>
        static NewPostFragment current;
        /// <summary>
        /// Static, so the flag outlives the fragment and a card created later still shows it.
        /// </summary>
        static bool newPublicMessage;

        /// <summary>Set when a public message has come (the card marks it new); cleared once the messages are opened.</summary>
        public static bool NewPublicMessageReceived
        {
            get => newPublicMessage;
            set
            {
                newPublicMessage = value;
                // Taken into a local first, so an OnPause that clears current meanwhile cannot
                // null it between the check and the call; the refresh runs on the UI thread, so
                // the setter may be called from any thread.
                var f = current;
                f?.Activity?.RunOnUiThread(f.ShowPublicMessage);
            }
        }

        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        /// <summary>
        /// Stays null until a fetch returns a post; a fetch that returns nothing keeps the previous
        /// one.
        /// </summary>
        Post latestPost;
        PublicMessage latestMessage;
        ImageView imgPost;
        TextView tvPostTitle, tvPostDefinition, tvPostMark, tvMessageTitle, tvMessageDefinition, tvMessageMark;

        /// <summary>
        /// Only finds the views and wires the taps; the contents are filled in OnResume.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.NewPostCard, container, false);
            imgPost = view.FindViewById<ImageView>(Resource.Id.imgNewPost);
            tvPostTitle = view.FindViewById<TextView>(Resource.Id.tvNewPostTitle);
            tvPostDefinition = view.FindViewById<TextView>(Resource.Id.tvNewPostDefinition);
            tvPostMark = view.FindViewById<TextView>(Resource.Id.tvNewPostMark);
            tvMessageTitle = view.FindViewById<TextView>(Resource.Id.tvPublicMessageTitle);
            tvMessageDefinition = view.FindViewById<TextView>(Resource.Id.tvPublicMessageDefinition);
            tvMessageMark = view.FindViewById<TextView>(Resource.Id.tvPublicMessageMark);
            view.FindViewById<LinearLayout>(Resource.Id.linearNewPost).Click += Post_Click;
            view.FindViewById<LinearLayout>(Resource.Id.linearNewPublicMessage).Click += PublicMessage_Click;
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            current = this;
            ShowPublicMessage();
            // The newest post comes as the first of one item ordered "id,desc". A public message
            // is fetched only when the profile has no last-seen title, because ShowPublicMessage
            // prefers that title.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var post = APIMethodes.shared.Get_Last_Post("id,desc", 0, 1)?.FirstOrDefault();
                var message = string.IsNullOrEmpty(MainActivity.PInfo?.LastSeenPublicMessageTitle) ? APIMethodes.shared.Get_Last_PublicMessages(0, 1)?.FirstOrDefault() : null;
                // With no Activity (the fragment detached meanwhile) nothing is shown; null
                // results leave the older post and message in place.
                Activity?.RunOnUiThread(() =>
                {
                    if (post != null)
                        latestPost = post;
                    if (message != null)
                        latestMessage = message;
                    ShowPost();
                    ShowPublicMessage();
                });
            });
        }

        public override void OnPause()
        {
            base.OnPause();
            if (current == this)
                current = null;
        }

        void ShowPost()
        {
            // tvPostTitle is null before OnCreateView, so this is safe to call early.
            if (tvPostTitle == null || latestPost == null)
                return;
            tvPostTitle.Text = latestPost.Title;
            tvPostDefinition.Text = GM.ConvertHtmlToText(latestPost.Body ?? "", 150);
            // The mark shows when the post is newer than the last one opened (0 without a
            // profile); e.g. post 120 with NewPostId 118 shows it.
            tvPostMark.Visibility = latestPost.Id > (MainActivity.PInfo?.NewPostId ?? 0) ? ViewStates.Visible : ViewStates.Gone;
            var url = GeneralMethods.GetPostImageUrl(latestPost.Picture);
            // An empty URL leaves the image as it is; a failing load is tried three times, 200 ms
            // apart, then shows the placeholder.
            if (!string.IsNullOrEmpty(url))
                ImageService.Instance.LoadUrl(url)
                    .ErrorPlaceholder("ImagePlacement", FFImageLoading.Work.ImageSource.CompiledResource)
                    .Retry(3, 200)
                    .IntoAsync(imgPost);
        }

        void ShowPublicMessage()
        {
            if (tvMessageTitle == null)
                return;
            var info = MainActivity.PInfo;
            // The profile's last-seen title wins over the fetched message; with neither, the texts
            // are left unchanged.
            if (!string.IsNullOrEmpty(info?.LastSeenPublicMessageTitle))
            {
                tvMessageTitle.Text = info.LastSeenPublicMessageTitle.Trim();
                tvMessageDefinition.Text = GM.ConvertHtmlToText(info.LastSeenPublicMessageDefinition ?? "", 150);
            }
            else if (latestMessage != null)
            {
                // An empty Prefix adds nothing, so the title reads "Firstname Lastname: Title".
                tvMessageTitle.Text = (string.IsNullOrEmpty(latestMessage.Prefix) ? "" : latestMessage.Prefix + " ") + latestMessage.Firstname + " " + latestMessage.Lastname + ": " + latestMessage.Title;
                tvMessageDefinition.Text = GM.ConvertHtmlToText(latestMessage.Body ?? "", 150);
            }
            tvMessageMark.Visibility = newPublicMessage ? ViewStates.Visible : ViewStates.Gone;
        }

        void Post_Click(object sender, EventArgs e)
        {
            if (!MainActivity.allowFragment)
                return;
            // Before any post has arrived, the tap opens the list of posts instead.
            if (latestPost == null)
            {
                StartActivity(new Intent(Activity, typeof(PostActivity)));
                return;
            }
            // NewPostId is only raised, never lowered, and is stored, so the mark stays off after
            // the app restarts.
            if (MainActivity.PInfo != null && latestPost.Id > MainActivity.PInfo.NewPostId)
            {
                MainActivity.PInfo.NewPostId = latestPost.Id;
                db.InsertOrUpdateTable(MainActivity.PInfo, Database.dbName);
            }
            tvPostMark.Visibility = ViewStates.Gone;
            // The post reaches the next screen through PostActivity's static fields;
            // SelectedBitmap is cleared so one from an earlier selection is not reused.
            PostActivity.SelectedPost = latestPost;
            PostActivity.SelectedBitmap = null;
            var intent = new Intent(Activity, typeof(PostSingleNewActivity));
            intent.PutExtra("ParentTitle", "اومای من");
            StartActivity(intent);
            Activity.OverridePendingTransition(Resource.Animation.Mainfadein, Resource.Animation.Mainfadeout);
        }

        void PublicMessage_Click(object sender, EventArgs e)
        {
            if (!MainActivity.allowFragment)
                return;
            StartActivity(new Intent(Activity, typeof(PostListMessageActivity)));
            Activity.OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
        }
    }
}
