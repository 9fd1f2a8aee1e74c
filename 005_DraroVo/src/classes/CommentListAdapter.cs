/*
 * Two adapters turn lists of CommentPost into comment rows with the author's name, a relative
 * time, an avatar and a reply button. Top-level comments (Parent_id 0) and replies get different
 * styling. Both adapters store a reply-target id and the author's display name on the reply button
 * under two integer tag keys. Their click handlers read these back and call ShowDialogFroSub on
 * the host activity, which they pick by comparing the activity's Title. CommentListAdapterRevised
 * also turns URLs in the text into links, indents replies with margins, loads a fallback avatar
 * from the CDN, opens ProfileVisitActivity when the avatar is tapped, and reports click errors to
 * App Center.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using DraroVo.Models;

namespace DraroVo.classes
{
    public class CommentListAdapter : BaseAdapter<CommentPost>
    {
        Activity context;
        
        List<CommentPost> list;
        GeneralMethods GM = new GeneralMethods();
        public CommentListAdapter(Activity _context, List<CommentPost> _list)
        {
            context = _context;
            list = _list;
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override CommentPost this[int index]
        {
            get { return list[index]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.commentlist_row, parent, false);

            CommentPost item = this[position];
          
            view.FindViewById<TextView>(Resource.Id._published_comment).Text = item.Comment;
            view.FindViewById<TextView>(Resource.Id._tvTime).Text = GM.ConvertDateToPastTime(item.DateTime);
            view.FindViewById<TextView>(Resource.Id._tvUsername).Text = item.Firstname + " " +  item.Lastname;

            Button btReply = view.FindViewById<Button>(Resource.Id._replyBt);

            // Both tag keys are written on every bind, so a recycled button always carries the
            // current item's values.
            btReply.SetTag(1653248723, GetReplyParentId(item));
            btReply.SetTag(1653248724, item.Firstname + " " + item.Lastname);
            btReply.Click -= Bt_Click;
            btReply.Click += Bt_Click;

            if (!string.IsNullOrEmpty(item.Avatar))
            {
                // The first nine characters of Avatar are cut off, so Avatar must be at least nine
                // characters long; a 20-character path sends its last 11. The CDN is asked for a
                // 45×45 image, and the compiled ProfileIcon4 resource is shown if the load fails.
                ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/img/?w=45&h=45&path=" + item.Avatar.Substring(9, item.Avatar.Length - 9))
                                .ErrorPlaceholder("ProfileIcon4", FFImageLoading.Work.ImageSource.CompiledResource)
                                .IntoAsync(view.FindViewById<ImageView>(Resource.Id._roundedImg));

            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id._roundedImg).SetImageResource(Resource.Drawable.ProfileIcon4);
                
            }

            // Top-level rows hide the reply frames and use the darker palette. Every branch sets
            // every view it touches, so a recycled row never keeps the other style.
            if (item.Parent_id == 0)
            {
                view.FindViewById<LinearLayout>(Resource.Id.retweetFrame).Visibility = ViewStates.Gone;
                view.FindViewById<LinearLayout>(Resource.Id.retweetFrameInner).Visibility = ViewStates.Gone;
                view.FindViewById<LinearLayout>(Resource.Id.commentInnerPalette).Visibility = ViewStates.Gone;

                view.FindViewById<LinearLayout>(Resource.Id.commentPalette).SetBackgroundColor(Color.Rgb(238, 238, 238));
                view.FindViewById<LinearLayout>(Resource.Id.replyPalette).Visibility = ViewStates.Gone;
                
                view.FindViewById<LinearLayout>(Resource.Id.commentBoard).SetBackgroundColor(Color.Rgb(193, 193, 205));
                btReply.Visibility = ViewStates.Visible;


            }
           else
            {
                view.FindViewById<LinearLayout>(Resource.Id.retweetFrame).Visibility = ViewStates.Visible;
                view.FindViewById<LinearLayout>(Resource.Id.retweetFrameInner).Visibility = ViewStates.Visible;
                view.FindViewById<LinearLayout>(Resource.Id.commentInnerPalette).Visibility = ViewStates.Visible;
                view.FindViewById<LinearLayout>(Resource.Id.replyPalette).Visibility = ViewStates.Gone;

                view.FindViewById<LinearLayout>(Resource.Id.commentPalette).SetBackgroundColor(Color.Rgb(253, 253, 253));
                view.FindViewById<LinearLayout>(Resource.Id.commentBoard).SetBackgroundColor(Color.Rgb(231, 231, 244));
     
               
                btReply.Visibility = ViewStates.Visible;


            }
            
            return view;
        }

        /// <summary>
        /// A reply to a reply is attached to the same top-level parent, so threads stay one level
        /// deep. For example, id 7 with parent 0 gives 7, and id 9 with parent 7 also gives 7.
        /// </summary>
        private int GetReplyParentId(CommentPost item)
        {
            if(item.Parent_id != 0)
            {
                return item.Parent_id;
            }else
            {
                return item.id;
            }
        }

        void Bt_Click(object sender, EventArgs e)
        {
            Button btReply = sender as Button;

            // The host is chosen by its window title; any other title is cast to CommentsActivity.
            if (context.Title == "PublicMessagesActivity")
            {
                (context as PublicMessagesActivity).ShowDialogFroSub(btReply.GetTag(1653248724).ToString(), int.Parse(btReply.GetTag(1653248723).ToString()));

            }
            else
            {
                (context as CommentsActivity).ShowDialogFroSub(btReply.GetTag(1653248724).ToString(), int.Parse(btReply.GetTag(1653248723).ToString()));

            }
        }

    
    }

    public class CommentListAdapterRevised : BaseAdapter<CommentPost>
    {
        Activity context;

        List<CommentPost> list;
        GeneralMethods GM = new GeneralMethods();
        public CommentListAdapterRevised(Activity _context, List<CommentPost> _list)
        {
            context = _context;
            list = _list;
        }

        public override int Count
        {
            get { return list.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override CommentPost this[int index]
        {
            get { return list[index]; }
        }

        /// <summary>
        /// The pattern matches http or https addresses and addresses starting with www, where a
        /// host is followed by a dot and at least two non-space characters. It is static, so it is
        /// compiled once and shared by every row.
        /// </summary>
        static Java.Util.Regex.Pattern URL_PATTERN = Java.Util.Regex.Pattern.Compile("(https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9][a-zA-Z0-9-]+[a-zA-Z0-9]\\.[^\\s]{2,}|https?:\\/\\/(?:www\\.|(?!www))[a-zA-Z0-9]\\.[^\\s]{2,}|www\\.[a-zA-Z0-9]\\.[^\\s]{2,})", Java.Util.Regex.RegexOptions.CaseInsensitive | Java.Util.Regex.RegexOptions.Multiline | Java.Util.Regex.RegexOptions.Dotall);
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
                view = context.LayoutInflater.Inflate(Resource.Layout.revised_commentlist_row, parent, false);

            CommentPost item = this[position];

            TextView txt = view.FindViewById<TextView>(Resource.Id._published_comment);
            txt.Text = item.Comment;
            // An empty scheme adds no prefix to the matched text, so each link is used exactly as
            // it appears in the comment.
            Android.Text.Util.Linkify.AddLinks(txt, URL_PATTERN, "");

            view.FindViewById<TextView>(Resource.Id._tvTime).Text = GM.ConvertDateToPastTime(item.DateTime);
            view.FindViewById<TextView>(Resource.Id._tvUsername).Text = item.Firstname + " " + item.Lastname;

            Button btReply = view.FindViewById<Button>(Resource.Id._replyBt);

            btReply.SetTag(1653248723, GetReplyParentId(item));
            btReply.SetTag(1653248724, item.Firstname + " " + item.Lastname);
            btReply.Click -= Bt_Click;
            btReply.Click += Bt_Click;

            var img_user = view.FindViewById<ImageView>(Resource.Id._roundedImg);

            if (!string.IsNullOrEmpty(item.Avatar))
            {
                ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/img/?w=45&h=45&path=" +
                                                                 item.Avatar.Substring(9, item.Avatar.Length - 9))
                                .ErrorPlaceholder("ProfileIcon4", FFImageLoading.Work.ImageSource.CompiledResource)
                                .Retry(3, 200)
                                .IntoAsync(img_user);

            }
            else
            {
                // When a user has no avatar, a default profile image is fetched from the CDN, with
                // the same local placeholder if that fails.
                ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/uploads/media/2018/04/18/7080-profileicon3.png")
                                .ErrorPlaceholder("ProfileIcon4", FFImageLoading.Work.ImageSource.CompiledResource)
                                .Retry(3, 200)
                                .IntoAsync(img_user);
            }

            // The boxed User_id is unboxed by the (int) cast in Imgprofile_Click.
            img_user.Tag = item.User_id;
            img_user.Click -= Imgprofile_Click;
            img_user.Click += Imgprofile_Click;

            var paletteComment = view.FindViewById<LinearLayout>(Resource.Id.commentInnerPalette);
            // New LayoutParams are built on every bind, so a recycled row never keeps a reply's
            // margins.
            var paletteLP = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);


            if (item.Parent_id == 0)
            {
                paletteComment.SetBackgroundColor(Color.Rgb(238, 238, 238));
                view.FindViewById<LinearLayout>(Resource.Id.commentBoard).SetBackgroundColor(Color.Rgb(193, 193, 205));
                btReply.Visibility = ViewStates.Visible;
                paletteLP.RightMargin = 0;
                paletteLP.LeftMargin = 0;
                paletteLP.BottomMargin = 0;
            }
            else
            {
                paletteComment.SetBackgroundColor(Color.Rgb(253, 253, 253));
                view.FindViewById<LinearLayout>(Resource.Id.commentBoard).SetBackgroundColor(Color.Rgb(231, 231, 244));
                btReply.Visibility = ViewStates.Visible;

                // Replies are indented by 25 pixels on the left, right and bottom, while top-level
                // comments use zero margins.
                paletteLP.RightMargin = 25;
                paletteLP.LeftMargin = 25;
                paletteLP.BottomMargin = 25;
            }

            paletteComment.LayoutParameters = paletteLP;

            return view;
        }

        private int GetReplyParentId(CommentPost item)
        {
            if (item.Parent_id != 0)
            {
                return item.Parent_id;
            }
            else
            {
                return item.id;
            }
        }

        void Bt_Click(object sender, EventArgs e)
        {
            // line records the last step reached and is sent with the crash report to show where
            // the failure happened.
            int line = 0;
            try
            {
                line = 1;
                Button btReply = sender as Button;
                line = 2;

                var activity = context as Activity;
                line = 3;

                // The host is told apart by its window title, compared with a fixed string; any
                // other title goes to CommentsActivity.
                if (activity.Title == "پیام اومایی")
                {
                    line = 4;
                    (context as PublicMessagesActivity).ShowDialogFroSub(btReply.GetTag(1653248724).ToString(), int.Parse(btReply.GetTag(1653248723).ToString()));
                    line = 5;

                }
                else
                {
                    line = 6;

                    (context as CommentsActivity).ShowDialogFroSub(btReply.GetTag(1653248724).ToString(), int.Parse(btReply.GetTag(1653248723).ToString()));
                    line = 7;

                }
            }
            catch (Exception ex)
            {
                var CustomProperties = new Dictionary<string, string>
                                        { { "line", line.ToString() } };
                // The exception is only reported, so the tap quietly does nothing.
                Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, CustomProperties);
            }
        }

        void Imgprofile_Click(Object sender, EventArgs e)
        {
            var profileactivity = new Intent(context, typeof(ProfileVisitActivity));
            profileactivity.PutExtra("UserId", (int)(sender as ImageView).Tag);
            context.StartActivity(profileactivity);
        }

    }
}
