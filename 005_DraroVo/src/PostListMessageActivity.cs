/*
 * The list of public messages: the newest ten first, ten more each time
 * the list is scrolled to its end (PublicMessageListAdapater pages from CountShow); a pull reloads it.
 * A tap opens the message and its comments in PublicMessagesActivity. Reached from NewPostFragment.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "پیام های اومایی", Theme = "@style/MyTheme", Icon = "@drawable/ZenvariaLogo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PostListMessageActivity : AppCompatActivity
    {
        /// <summary>How many messages the list has loaded: the skip of the next page (APIMethodes.Get_Last_PublicMessages adds to it).</summary>
        public static int CountShow;

        GeneralMethods GM = new GeneralMethods();
        RecyclerView recyclerView;
        PublicMessageListAdapater adapter;
        SwipeRefreshLayout swipeRefresh;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PostListMessage);
            FindViewById<TextView>(Resource.Id.txtTitle).Text = "پیام های اومایی";
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => OnBackPressed();

            recyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerViewPost);
            recyclerView.SetLayoutManager(new LinearLayoutManager(this));
            adapter = new PublicMessageListAdapater(recyclerView, this);
            adapter.ItemClick += Adapter_ItemClick;
            recyclerView.SetAdapter(adapter);

            swipeRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.SwipeRefreshControl);
            swipeRefresh.Refresh += (s, e) => Load();
            NewPostFragment.NewPublicMessageReceived = false;
            Load();
        }

        void Load()
        {
            swipeRefresh.Refreshing = true;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                CountShow = 0;
                var messages = APIMethodes.shared.Get_Last_PublicMessages(CountShow, 10);
                RunOnUiThread(() =>
                {
                    adapter.SetItems(messages);
                    recyclerView.ScrollToPosition(0);
                    swipeRefresh.Refreshing = false;
                });
                if (messages == null) // none, or no connection: say which
                {
                    var check = new GeneralMethods.ConnectToZenvariaServer(this) { IsConnectedShowMessage = true };
                    check.Execute("");
                    if (check.Connected == true)
                        GM.CustomToast(this, "پیامی یافت نشد.");
                }
            });
        }

        void Adapter_ItemClick(object sender, PublicMessage message)
        {
            if (message == null)
                return;
            PublicMessagesActivity.SetMessage(message);
            StartActivity(typeof(PublicMessagesActivity));
            OverridePendingTransition(Resource.Animation.slide_in_left, Resource.Animation.slide_out_left);
        }
    }
}
