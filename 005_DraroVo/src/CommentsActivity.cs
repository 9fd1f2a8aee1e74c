/*
 * Shows the comments of the currently selected post in a list, fetching them on a thread-pool
 * thread and handing the results to the UI thread through RunOnUiThread. A non-cancelable progress
 * dialog opened in OnCreate closes when the list adds its first row view, when the fetched list is
 * empty, or when the fetch returns null. OnCreate dereferences PostActivity.SelectedPost for the
 * title, so it must be non-null before this activity starts, and comments are loaded by
 * PostSingleNewActivity.PostId. New-comment and reply dialogs share one fragment tag, and refresh
 * rebuilds the adapter, falling back to an empty list and a toast.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using Java.Util.Regex;
using Newtonsoft.Json;
using DraroVo.classes;
using DraroVo.Models;
using static DraroVo.GeneralMethods;
using View = Android.Views.View;

namespace DraroVo
{
    [Activity(Label = "CommentsActivity", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class CommentsActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        private static Pattern URL_PATTERN = Pattern.Compile("(https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9]\\.[^\\s]{2,})", RegexOptions.CaseInsensitive | RegexOptions.Multiline | RegexOptions.Dotall);
        
        /// <summary>
        /// Assigned from the worker thread in OnCreate; refresh keeps its own local list and never
        /// updates this field.
        /// </summary>
        List<CommentPost> comments;
        ListView ListComments;
        CommentListAdapterRevised CAdapter;
        AndroidX.AppCompat.Widget.Toolbar mToolbar;

        private GeneralMethods GM = new GeneralMethods();

        /// <summary>
        /// Builder and dialog form the blocking progress spinner shown while the first load runs.
        /// </summary>
        AndroidX.AppCompat.App.AlertDialog.Builder builder ;
        AndroidX.AppCompat.App.AlertDialog dialog ;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            // Not cancelable, so the user cannot dismiss the spinner; only the code paths in this
            // class close it.
            builder.SetCancelable(false);
            builder.SetView(Resource.Layout.custom_progress_layout);
            dialog = builder.Create();

            SetContentView(Resource.Layout.Comments);

            ListComments = FindViewById<ListView>(Resource.Id.commentslist);
            // The spinner closes once the adapter's first row view is attached, not when the fetch
            // returns, so it stays up until rows are actually laid out.
            ListComments.ChildViewAdded += ListComments_ChildViewAdded;

            TextView txtTitle = FindViewById<TextView>(Resource.Id.txtTitle);
            txtTitle.TextSize = 13;
            txtTitle.Text = "دیدگاه کاربران در\"" + PostActivity.SelectedPost.Title + "\"";

            Button btComment = FindViewById<Button>(Resource.Id.btComment);
            btComment.Click += BtComment_Click;

            Button btRefresh = FindViewById<Button>(Resource.Id.btRefresh);

            ImageButton btnBack = FindViewById<ImageButton>(Resource.Id.btBack);
            btnBack.Click += btBack_Click;

            dialog.Show();
            ThreadPool.QueueUserWorkItem(state =>
            {
                // A null result means the fetch failed, while an empty list means the post has no
                // comments; the two branches below treat them differently.
                comments = APIMethodes.shared.Select_Comments_By_PostID(PostSingleNewActivity.PostId);
                if (comments != null)
                {
                    CAdapter = new CommentListAdapterRevised(this, comments);
                    RunOnUiThread(() => {
                        ListComments.Adapter = CAdapter;
                        CAdapter.NotifyDataSetChanged();
                        // With zero comments no row view is ever added, so ChildViewAdded never
                        // fires and the spinner has to be dismissed here instead.
                        if (comments.Count == 0)
                        {
                            dialog.Dismiss();
                        }
                    });
                }
                else{
                    RunOnUiThread(() =>
                    {
                        dialog.Dismiss();
                        // IsConnectedShowMessage is set to true before Execute, so this connection
                        // check runs with its message option enabled after a failed load.
                        new ConnectToZenvariaServer(this)
                        { IsConnectedShowMessage = true }.Execute("");
                    });
                }
            });

        }

        private void ListComments_ChildViewAdded(object sender, ViewGroup.ChildViewAddedEventArgs e)
        {
            dialog.Dismiss();
        }

       
        private void btBack_Click(object sender, EventArgs e)
        {
            OnBackPressed();
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.slide_back_out, Resource.Animation.slide_back_in);
        }


        void BtComment_Click(object sender, EventArgs e)
        {
            // A transaction is built by hand so any dialog already shown under the "dialog" tag is
            // removed before the new one is added.
            var transaction = this.FragmentManager.BeginTransaction();
            var dialogFrag = this.FragmentManager.FindFragmentByTag("dialog");

            if (dialogFrag != null)
            {
                transaction.Remove(dialogFrag);
            }

            // Adding to the back stack lets the back button pop the dialog rather than closing the
            // activity.
            transaction.AddToBackStack(null);

            // DialogFragment.Show() will take care of adding the fragment
            // in a transaction.  We also want to remove any currently showing
            // dialog, so make our own transaction and take care of that here.
            SendTextDialogFragment.NewInstance(this, null, "ارسال دیدگاه در \"" + PostActivity.SelectedPost.Title + "\"",0,PostActivity.SelectedPost.Id).Show(transaction, "dialog");
        }
        /// <summary>
        /// Opens the same dialog in reply mode: ParentId is the id of the comment being answered,
        /// and UserCommenName only appears in the dialog title.
        /// </summary>
        public void ShowDialogFroSub(string UserCommenName, int ParentId)
        {
            var transaction = this.FragmentManager.BeginTransaction();
            var dialogFrag = this.FragmentManager.FindFragmentByTag("dialog");

            if (dialogFrag != null)
            {
                transaction.Remove(dialogFrag);
            }

            transaction.AddToBackStack(null);

            // DialogFragment.Show() will take care of adding the fragment
            // in a transaction.  We also want to remove any currently showing
            // dialog, so make our own transaction and take care of that here.
            SendTextDialogFragment.NewInstance(this, null, "پاسخ به دیدگاه \"" + UserCommenName + "\"", ParentId, PostActivity.SelectedPost.Id).Show(transaction, "dialog");
            
        }

        public void refresh()
        {
            // Unlike OnCreate, no progress dialog is shown here, and exceptions from the fetch are
            // caught and turned into null.
            ThreadPool.QueueUserWorkItem(_ =>
            {
                List<CommentPost> commentsList = null;
                try
                {
                    commentsList = APIMethodes.shared.Select_Comments_By_PostID(PostSingleNewActivity.PostId);
                }
                catch
                {
                    commentsList = null; // اگر خطا داشت، null می‌ذاریم
                }
                RunOnUiThread(() =>
                {
                    CAdapter = null;

                    // An empty result and a failed fetch end the same way: for example, both zero
                    // comments and a thrown exception give an empty adapter and the same toast.
                    if (commentsList != null && commentsList.Count > 0)
                    {
                        CAdapter = new CommentListAdapterRevised(this, commentsList);
                    }
                    else
                    {
                        CAdapter = new CommentListAdapterRevised(this, new List<CommentPost>());
                        GM.CustomToast(this, "نظری برای این پست یافت نشد یا ارتباط با سرور برقرار نشد.");
                    }

                    // Replacing the adapter, rather than calling NotifyDataSetChanged, redraws the
                    // list from the new data.
                    ListComments.Adapter = CAdapter;
                });
            });
        }
    }
}
