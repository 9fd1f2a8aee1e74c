/*
 * One public message and its comments, as CommentsActivity is for a post:
 * the sender, title, text and time, then the comments (CommentListAdapterRevised, which knows this
 * screen by its title "پیام اومایی"); a comment or a reply goes through SendTextDialogFragment, which
 * calls refresh() after sending. The message comes from SetMessage (the list, or the services before
 * their notification opens this screen by name), else from the last one the profile keeps.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using FFImageLoading;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "پیام اومایی", Theme = "@style/MyTheme", Icon = "@drawable/ZenvariaLogo", ScreenOrientation = ScreenOrientation.Portrait)]
    public class PublicMessagesActivity : AppCompatActivity
    {
        static PublicMessage message;

        /// <summary>The message the screen shows when it opens next.</summary>
        public static void SetMessage(PublicMessage publicMessage)
        {
            message = publicMessage;
        }

        GeneralMethods GM = new GeneralMethods();
        PublicMessage shown;
        ListView listComments;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = "پیام اومایی";
            SetContentView(Resource.Layout.PublicMessages);
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => OnBackPressed();

            string heading;
            shown = message;
            if (shown != null)
                heading = (string.IsNullOrEmpty(shown.Prefix) ? "" : shown.Prefix + " ") + shown.Firstname + " " + shown.Lastname + ": " + shown.Title;
            else if (MainActivity.PInfo?.LastSeenPublicMessageId > 0)
            {
                var info = MainActivity.PInfo;
                shown = new PublicMessage { Id = info.LastSeenPublicMessageId.Value, Title = info.LastSeenPublicMessageTitle, Body = info.LastSeenPublicMessageDefinition, Avatar = info.LastSeenPublicMessageAvatar };
                heading = info.LastSeenPublicMessageTitle?.Trim();
            }
            else
            {
                GM.CustomToast(this, "پیام مورد نظر یافت نشد.");
                Finish();
                return;
            }
            NewPostFragment.NewPublicMessageReceived = false;

            FindViewById<TextView>(Resource.Id.txtTitle).Text = "پیام اومایی";
            FindViewById<TextView>(Resource.Id.publicmessage_title).Text = heading;
            FindViewById<TextView>(Resource.Id.publicmessage_Definition).Text = GM.ConvertHtmlToText(shown.Body ?? "");
            FindViewById<TextView>(Resource.Id.post_TimerPost).Text = shown.ModifyDate.Year > 1 ? GM.ConvertDateToPastTime(shown.ModifyDate) : "";
            var photo = FindViewById<ImageView>(Resource.Id.publicmessage_image);
            if (shown.Avatar?.Length > 9)
                ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/img/?w=60&h=60&path=" + shown.Avatar.Substring(9))
                    .ErrorPlaceholder("ProfileIcon3", FFImageLoading.Work.ImageSource.CompiledResource)
                    .Retry(3, 200)
                    .IntoAsync(photo);

            listComments = FindViewById<ListView>(Resource.Id.commentslist);
            FindViewById<Button>(Resource.Id.btComment).Click += (s, e) => ShowSendDialog("ارسال دیدگاه در \"" + shown.Title + "\"", 0);
            FindViewById<Button>(Resource.Id.btRefresh).Click += (s, e) => refresh();
            refresh();
        }

        /// <summary>Opens the reply dialog for the comment of <paramref name="name"/>.</summary>
        public void ShowDialogFroSub(string name, int parentId)
        {
            ShowSendDialog("پاسخ به دیدگاه \"" + name + "\"", parentId);
        }

        void ShowSendDialog(string title, int parentId)
        {
            var transaction = FragmentManager.BeginTransaction();
            var old = FragmentManager.FindFragmentByTag("dialog");
            if (old != null)
                transaction.Remove(old);
            transaction.AddToBackStack(null);
            SendTextDialogFragment.NewInstance(this, null, title, parentId, shown.Id).Show(transaction, "dialog");
        }

        /// <summary>Loads the comments of the message again.</summary>
        public void refresh()
        {
            int id = shown.Id;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var comments = APIMethodes.shared.Select_Comments_By_PostID(id);
                RunOnUiThread(() =>
                {
                    listComments.Adapter = new CommentListAdapterRevised(this, comments ?? new List<CommentPost>());
                    if (comments == null)
                        GM.CustomToast(this, "ارتباط با سرور برقرار نشد.");
                });
            });
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            OverridePendingTransition(Resource.Animation.slide_back_out, Resource.Animation.slide_back_in);
        }
    }
}
