/*
 * Shows a scrolling list of posts in one of four modes (latest, keyword search, a single category,
 * or locally pinned posts) and lets the user switch between them from a search field, a right-hand
 * category drawer, a switch and pull-to-refresh. Every mode change goes through the StatusPost
 * setter. The setter records the mode, resets PaperCount and shows a blocking wait dialog. It then
 * fetches on a thread-pool thread and hands the result to the shared adapter on the UI thread. The
 * SearchReady setter restyles the title field to match the current mode. Static fields carry the
 * tapped post and its bitmap out to the single-post screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DraroVo.classes;
using DraroVo.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DraroVo
{
    [Activity(Label = "PostActivity", Theme = "@style/MyTheme", Icon = "@drawable/ZenvariaLogo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PostActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        /// <summary>
        /// Toolbar fragment added in OnCreate under the tag "ToolbarPost".
        /// </summary>
        ToolbarMainFragment newToolbarMain;
        RecyclerView recycleViewPost;
        GeneralMethods GM = new GeneralMethods();
        /// <summary>
        /// Category used by the Category mode fetch; set by FilterCategory and set to -1 by
        /// ClearFilterCategory.
        /// </summary>
        public int CategoryId;
        TextView tvCategories;
        string CategoryTitle;
        /// <summary>
        /// Public static fields are shared by every instance and can be read without a reference to
        /// this activity; SelectedPost and SelectedBitmap are filled just before the single-post
        /// activity starts.
        /// </summary>
        public static Models.Post SelectedPost;
        public static Bitmap SelectedBitmap;
        public static string Timee;
        bool searchready;
        Database db = new Database();
        /// <summary>
        /// Backing field for StatusPost; it defaults to All (0), so a new activity starts in All
        /// mode.
        /// </summary>
        StatusPostsEnum statuspost;
        PostListAdapater adapter;
        DrawerLayout mDrawerLayout;
        EditText tvPostTitle;
        View mRightDrawer;
        TextView tvSearch;
        List<Category> ListCategory;
        ListView listViewCategory;

        /// <summary>
        /// Result of the first load in OnCreate; OnStart checks it for null to decide whether to
        /// run the server connection check.
        /// </summary>
        Post[] PostResults;
        SwipeRefreshLayout SwipRefresh;
        public static bool JustStoredPost = false;
        AndroidX.AppCompat.App.AlertDialog.Builder builder;
        AndroidX.AppCompat.App.AlertDialog dialog;
        InputMethodManager imm;

        /// <summary>
        /// Paging argument passed to every fetch; each mode change resets it to 0, so results
        /// always start from the newest post.
        /// </summary>
        public static int PaperCount = 0;
        public static bool runfirst = true;

        /// <summary>
        /// Setup order matters: the wait dialog is built before any view lookups so the loader can
        /// show it, and the adapter is only created inside the background callback, so StatusPost
        /// must not be set before that callback has run.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Non-cancelable dialog with the waiting layout; it stays up until a load's UI
            // callback dismisses it.
            builder = new AndroidX.AppCompat.App.AlertDialog.Builder(this);
            builder.SetCancelable(false);
            builder.SetView(Resource.Layout.WaitingDialog);
            dialog = builder.Create();
            PaperCount = 0;
            JustStoredPost = false;
            SetContentView(Resource.Layout.PostLayout);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.ToolbarMainPost);
            SwipRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshControl);
            SwipRefresh.Refresh += SwipRefresh_Refresh;
            imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
            toolbar.LayoutDirection = LayoutDirection.Ltr;
            toolbar.TextDirection = TextDirection.Ltr;
            toolbar.TextAlignment = TextAlignment.Center;
            toolbar.SetTitle(Resource.String.ApplicationName);

            tvPostTitle = FindViewById<EditText>(Resource.Id.tvPostTitle);
            tvPostTitle.EditorAction += TvPostTitle_EditorAction;

            tvSearch = FindViewById<TextView>(Resource.Id.tvSerach);

            SetSupportActionBar(toolbar);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);

            recycleViewPost = FindViewById<RecyclerView>(Resource.Id.recyclerViewPost);
            mRightDrawer = FindViewById(Resource.Id.right_drawer);
            dialog.Show();

            mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            var ft = SupportFragmentManager.BeginTransaction();
            newToolbarMain = new ToolbarMainFragment();
            ft.Add(Resource.Id.ToolbarMainLayout, newToolbarMain, "ToolbarPost");
            ft.Commit();
            var layoutManager = new LinearLayoutManager(this);
            layoutManager.Orientation = LinearLayoutManager.Vertical;
            recycleViewPost.SetLayoutManager(layoutManager);
            // The first page of latest posts and the category list are fetched off the UI thread,
            // then the adapter and category list are bound on the UI thread. The category ListView
            // is only bound when the category fetch returned a non-null list.
            ThreadPool.QueueUserWorkItem(state =>
            {
                PostResults = APIMethodes.shared.Get_Last_Post("id,desc", PostActivity.PaperCount, 5);
                ListCategory = APIMethodes.shared.Get_Categories();
                RunOnUiThread(() =>
                {
                    adapter = new PostListAdapater(recycleViewPost, this);
                    adapter.ItemClick += adapter_ItemClick;
                    recycleViewPost.SetAdapter(adapter);
                    adapter.SetItems(PostResults);
                    if (ListCategory != null)
                    {
                        listViewCategory = FindViewById<ListView>(Resource.Id.listviewCategory);
                        var adapter2 = new CategoryListAdapter(this, ListCategory);
                        listViewCategory.Adapter = adapter2;
                    }
                    // Dismissed here, after the items are set, to close the dialog shown just
                    // before this work was queued.
                    dialog.Dismiss();
                });
                Switch switchPost = FindViewById<Switch>(Resource.Id.switchPost);
                switchPost.CheckedChange += switchPost_CheckedChange;
            });

            ImageButton btn_serach = this.FindViewById<ImageButton>(Resource.Id.btSerach);

            btn_serach.Click += btSearch_Click;

            // The mode is still All at this point, so this applies the All styling: a disabled,
            // centred title field with the fixed hint and a hidden search label.
            SearchReady = false;
            recycleViewPost.RequestFocus();


            tvPostTitle.KeyListener = DialerKeyListener.Instance;  /* Restrict key inputs for normal text input. */
            tvPostTitle.InputType = InputTypes.ClassText;

            GM.RunZenvariaService(this);
        }

        /// <summary>
        /// Reassigning the current mode re-runs that mode's load from PaperCount 0. Each branch
        /// then clears SwipRefresh.Refreshing once its results are set.
        /// </summary>
        private void SwipRefresh_Refresh(object sender, EventArgs e)
        {
            StatusPost = statuspost;
        }

        /// <summary>
        /// Pressing the keyboard's search action behaves the same as the search button.
        /// </summary>
        private void TvPostTitle_EditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (e.ActionId == ImeAction.Search)
            {
                SubjectSerach();
            }
        }

        /// <summary>
        /// Checking the switch shows pinned posts and unchecking it returns to the latest posts.
        /// JustStoredPost mirrors the choice in a static field. The category list adapter is then
        /// replaced with a new one over the same ListCategory.
        /// </summary>
        private void switchPost_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            if (e.IsChecked)
            {
                JustStoredPost = true;
                StatusPost = StatusPostsEnum.Stored;
            }
            else
            {
                JustStoredPost = false;
                StatusPost = StatusPostsEnum.All;
            };
            if (ListCategory != null)
            {
                var adapter2 = new CategoryListAdapter(this, ListCategory);
                listViewCategory.Adapter = null;
                listViewCategory.Adapter = adapter2;
            }
        }

        /// <summary>
        /// Empty override that does not call the base, so the back key does nothing on this screen.
        /// </summary>
        public override void OnBackPressed()
        {
        }

        /// <summary>
        /// Opens MainActivity with the same fade-in and fade-out animations used elsewhere in this
        /// class.
        /// </summary>
        private void imgFetalIcon_Click(object sender, EventArgs e)
        {
            var i = new Intent(this, typeof(MainActivity));
            StartActivity(i);
            OverridePendingTransition(Resource.Animation.Mainfadein, Resource.Animation.Mainfadeout);
        }

        /// <summary>
        /// Remembers the tapped post and copies the image shown in its row into SelectedBitmap. It
        /// then opens PostSingleNewActivity with a "ParentTitle" extra describing the list it came
        /// from.
        /// </summary>
        void adapter_ItemClick(object sender, Post e)
        {
            SelectedPost = e;
            PostViewHolder view = (PostViewHolder)recycleViewPost.FindViewHolderForAdapterPosition(e.position);
            // If the row's view holder can't be found or its drawing cache fails, the exception is
            // caught and the bitmap is taken from GM.GetImageBitmapFromPath with the post's
            // LocalImage.
            try
            {
                view.Image.BuildDrawingCache(true);
                SelectedBitmap = Bitmap.CreateBitmap(view.Image.GetDrawingCache(true));
            }
            catch { SelectedBitmap = GM.GetImageBitmapFromPath(e.LocalImage); }
            var i = new Intent(this, typeof(PostSingleNewActivity));
            // All, Category and Stored modes pass the title field's current hint. Searching passes
            // a fixed prefix followed by the typed text.
            if (StatusPost == StatusPostsEnum.Category || statuspost == StatusPostsEnum.All || statuspost == StatusPostsEnum.Stored)
            {
                i.PutExtra("ParentTitle", tvPostTitle.Hint);
            }
            else if (statuspost == StatusPostsEnum.Searching)
            {
                i.PutExtra("ParentTitle", "نتایج جستجو در " + tvPostTitle.Text);
            }
            StartActivity(i);
            OverridePendingTransition(Resource.Animation.Mainfadein, Resource.Animation.Mainfadeout);
        }

        void btSearch_Click(object sender, EventArgs e)
        {
            SubjectSerach();
        }

        /// <summary>
        /// PostResults is still null when the background load from OnCreate hasn't assigned it yet,
        /// as on a first start. In that case a ConnectToZenvariaServer task runs with
        /// IsConnectedShowMessage set.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
            if (PostResults == null)
            {
                GeneralMethods.ConnectToZenvariaServer getCurlCategoryData = new GeneralMethods.ConnectToZenvariaServer(this) { IsConnectedShowMessage = true };
                getCurlCategoryData.Execute("");
            }
        }
        /// <summary>
        /// Two-step search. The first call, with SearchReady false, only turns the field into an
        /// editable search box. A later call with text starts a Searching load. A later call with
        /// an empty field turns search mode back off. Example: tap, type "x", tap results in
        /// editable, then Searching for "x".
        /// </summary>
        void SubjectSerach()
        {
            tvPostTitle.RequestFocus();
            imm.ShowSoftInput(tvPostTitle, ShowFlags.Implicit);
            if (SearchReady)
            {
                if (string.IsNullOrEmpty(tvPostTitle.Text))
                {
                    SearchReady = !SearchReady;
                }
                else
                {
                    StatusPost = StatusPostsEnum.Searching;
                }
            }
            else
            {
                SearchReady = !SearchReady;
            }
        }
        /// <summary>
        /// Each case assigns statuspost before touching SearchReady. This order matters because the
        /// SearchReady setter reads StatusPost to choose its styling.
        /// </summary>
        public StatusPostsEnum StatusPost
        {
            get => statuspost;
            set
            {
                switch (value)
                {
                    case StatusPostsEnum.All:
                        {
                            statuspost = value;
                            SearchReady = false;
                            PaperCount = 0;
                            dialog.Show();
                            // Latest-posts load. After binding, the list scrolls to the top and
                            // the keyboard is hidden. The drawer is closed only if it is open.
                            ThreadPool.QueueUserWorkItem(state =>
                            {
                                var result = APIMethodes.shared.Get_Last_Post("id,desc", PaperCount, 5);
                                RunOnUiThread(() =>
                                {
                                    adapter.SetItems(result);
                                    recycleViewPost.ScrollToPosition(0);
                                    imm.HideSoftInputFromWindow(tvPostTitle.WindowToken, 0);
                                    if (mDrawerLayout.IsDrawerOpen(mRightDrawer))
                                    {
                                        mDrawerLayout.CloseDrawer(mRightDrawer);
                                    }
                                    SwipRefresh.Refreshing = false;
                                    dialog.Dismiss();
                                });
                            });
                            break;
                        }
                    // Searching does not set SearchReady, so the field stays editable and keeps
                    // the typed text.
                    case StatusPostsEnum.Searching:
                        {
                            statuspost = value;
                            PaperCount = 0;
                            // The typed text is copied into the static SubjectSearching before the
                            // worker starts. The worker reads that field, and SearchReady restores
                            // it when search is re-enabled.
                            SubjectSearching = tvPostTitle.Text;
                            PaperCount = 0;
                            dialog.Show();
                            ThreadPool.QueueUserWorkItem(state =>
                            {
                                var result = APIMethodes.shared.Get_Post_ByKeyword(SubjectSearching, "id,desc", PaperCount, 5);
                                RunOnUiThread(() =>
                                {
                                    adapter.SetItems(result);
                                    imm.HideSoftInputFromWindow(tvPostTitle.WindowToken, 0);
                                    SwipRefresh.Refreshing = false;
                                });
                                // The scroll and dialog dismissal are posted as a second UI action
                                // 150 ms after the items are set. They therefore run after the
                                // adapter already holds the search results.
                                Thread.Sleep(150);
                                RunOnUiThread(() =>
                                {

                                    recycleViewPost.ScrollToPosition(0);
                                    dialog.Dismiss();
                                });
                            });
                            break;
                        }
                    case StatusPostsEnum.Category:
                        {
                            statuspost = value;
                            SearchReady = false;
                            PaperCount = 0;
                            dialog.Show();
                            ThreadPool.QueueUserWorkItem(state =>
                            {
                                // Uses the CategoryId set by FilterCategory before this mode was
                                // assigned.
                                var result = APIMethodes.shared.Get_PostsByCategory(CategoryId, "id,desc", PaperCount, 5);
                                RunOnUiThread(() =>
                                {
                                    adapter.SetItems(result);
                                    recycleViewPost.ScrollToPosition(0);
                                    // Unlike the All branch, this closes the drawer without first
                                    // checking whether it is open.
                                    mDrawerLayout.CloseDrawer(mRightDrawer);
                                    SwipRefresh.Refreshing = false;
                                    dialog.Dismiss();
                                });
                            });
                            break;
                        }
                    case StatusPostsEnum.Stored:
                        {
                            statuspost = value;
                            SearchReady = false;
                            PaperCount = 0;
                            dialog.Show();
                            ThreadPool.QueueUserWorkItem(state =>
                            {
                                // Stored mode reads the Post table of the local "ZenvariaData.db"
                                // instead of the server. It keeps only pinned posts that have a
                                // non-null Body, newest Id first.
                                Models.Post[] resultFav = db.GetTableData<Post>("ZenvariaData.db").ToArray();
                                // This LINQ query is deferred, so the filtering and ordering
                                // actually run when SetItems enumerates it on the UI thread. The
                                // array above is already materialized.
                                var PinnedPost = from a in resultFav where a.Pinned && a.Body != null orderby a.Id descending select a;
                                RunOnUiThread(() =>
                                {
                                    adapter.SetItems(PinnedPost);
                                    recycleViewPost.ScrollToPosition(0);
                                    SwipRefresh.Refreshing = false;
                                    mDrawerLayout.CloseDrawer(mRightDrawer);
                                    dialog.Dismiss();
                                });
                            });
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// When set to true, the title field becomes an editable, right-aligned search box with
        /// black text and the search label shown. Its text is restored to SubjectSearching only in
        /// Searching mode.
        /// </summary>
        public bool SearchReady
        {
            get => searchready;
            set
            {
                searchready = value;
                if (searchready)
                {
                    tvPostTitle.Enabled = true;
                    tvPostTitle.Hint = "عبارت مورد نظر را وارد کنید";
                    tvPostTitle.SetHintTextColor(Color.LightGray);
                    tvPostTitle.SetTextSize(ComplexUnitType.Sp, 12);

                    tvSearch.Visibility = ViewStates.Visible;
                    tvPostTitle.Gravity = GravityFlags.Right;
                    tvPostTitle.SetTextColor(Color.Black);

                    if (StatusPost == StatusPostsEnum.Searching)
                    {
                        tvPostTitle.Text = SubjectSearching;
                    }
                    else
                    {
                        tvPostTitle.Text = "";
                    }
                }
                else
                {
                    if (StatusPost == StatusPostsEnum.All)
                    {
                        tvPostTitle.SetTextColor(Color.White);
                        tvPostTitle.Text = "";
                        tvPostTitle.Enabled = false;
                        tvPostTitle.Hint = "دانشنامه سلامت اوما";
                        tvPostTitle.SetTextSize(ComplexUnitType.Sp, 14);
                        tvPostTitle.SetHintTextColor(Color.White);

                        tvSearch.Visibility = ViewStates.Gone;
                        tvPostTitle.Gravity = GravityFlags.Center;
                    }
                    else if (StatusPost == StatusPostsEnum.Category)
                    {
                        tvPostTitle.SetTextColor(Color.White);
                        tvPostTitle.Text = "";
                        tvPostTitle.Enabled = false;
                        tvPostTitle.Hint = CategoryTitle;

                        tvPostTitle.SetTextSize(ComplexUnitType.Sp, 14);
                        tvPostTitle.SetHintTextColor(Color.White);

                        tvSearch.Visibility = ViewStates.Gone;
                        tvPostTitle.Hint = CategoryTitle;
                        tvPostTitle.Gravity = GravityFlags.Center;
                    }
                    else if (StatusPost == StatusPostsEnum.Stored)
                    {
                        tvPostTitle.SetTextColor(Color.White);
                        tvPostTitle.Text = "";
                        tvPostTitle.Enabled = false;
                        tvPostTitle.Hint = "مقالات پیش از این ذخیره شده";
                        tvPostTitle.SetTextSize(ComplexUnitType.Sp, 14);
                        tvPostTitle.SetHintTextColor(Color.White);

                        tvSearch.Visibility = ViewStates.Gone;
                        tvPostTitle.Gravity = GravityFlags.Center;
                    }
                    else if (StatusPost == StatusPostsEnum.Searching)
                    {
                        tvPostTitle.Text = "";
                        tvPostTitle.Enabled = false;
                        tvPostTitle.SetTextSize(ComplexUnitType.Sp, 14);

                        tvSearch.Visibility = ViewStates.Gone;
                        tvPostTitle.Gravity = GravityFlags.Center;
                        tvPostTitle.SetHintTextColor(Color.White);
                    }
                }

            }
        }
        /// <summary>
        /// Explicit values make All the default, which is the mode a new instance starts in.
        /// </summary>
        public enum StatusPostsEnum
        {
            All = 0,
            Searching = 1,
            Category = 2,
            Stored = 3
        }
        /// <summary>
        /// Last submitted search text, shared statically; empty until the first search.
        /// </summary>
        public static string SubjectSearching = "";


        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.PostMenu, menu);
            return true;
        }
        /// <summary>
        /// Handles the menu item whose string form is "PostMenu" as a toggle for the right drawer.
        /// Every call returns true.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (Android.Resource.Id.Home != item.GroupId)
            {
                if (item.ToString() == "PostMenu")
                {
                    // Closing the drawer puts back the hint for the current mode. In Searching
                    // mode it re-enables the search box instead, which restores the last search
                    // text.
                    if (mDrawerLayout.IsDrawerOpen(mRightDrawer))
                    {
                        mDrawerLayout.CloseDrawer(mRightDrawer);
                        if (StatusPost == StatusPostsEnum.Category)
                        {
                            tvPostTitle.Hint = CategoryTitle;
                        }
                        else if (statuspost == StatusPostsEnum.All)
                        {
                            tvPostTitle.Hint = "دانشنامه سلامت اوما";
                        }
                        else if (statuspost == StatusPostsEnum.Stored)
                        {
                            tvPostTitle.Hint = "مقالات پیش از این ذخیره شده";
                        }
                        else if (statuspost == StatusPostsEnum.Searching)
                        {
                            SearchReady = true;
                        }
                    }
                    else
                    {
                        // Opening the drawer turns search off, which applies the current mode's
                        // styling. It then replaces the hint with the drawer's own title.
                        mDrawerLayout.OpenDrawer(mRightDrawer);
                        SearchReady = false;
                        tvPostTitle.Hint = "دسته بندی مطالب دانشنامه اوما";

                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Called with the chosen category. The id and title are stored before the mode changes
        /// because the Category load reads CategoryId and the SearchReady styling reads
        /// CategoryTitle.
        /// </summary>
        public void FilterCategory(int categoryId, string categoryTitle)
        {
            CategoryId = categoryId;
            CategoryTitle = categoryTitle;
            StatusPost = StatusPostsEnum.Category;
        }
        /// <summary>
        /// Resets the category to -1 and an empty title, then reloads the latest posts in All mode.
        /// </summary>
        public void ClearFilterCategory()
        {

            CategoryId = -1;
            CategoryTitle = "";
            StatusPost = StatusPostsEnum.All;
        }
    }
}
