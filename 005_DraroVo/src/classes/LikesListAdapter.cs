/*
 * The rows of DialogLikes: who liked an answer, up to four users a row, each with
 * the avatar and name. A tap on a user opens the profile.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using FFImageLoading;
using DraroVo.Models;

namespace DraroVo.classes
{
    /// <summary>
    /// Each item is one row: an array of users, of which at most four are shown.
    /// </summary>
    public class LikesListAdapter : BaseAdapter<User[]>
    {
        /// <summary>
        /// The three arrays are parallel: index i names the cell, photo and name of the same slot,
        /// and their length bounds the loop.
        /// </summary>
        static readonly int[] Cells = { Resource.Id.linLiker1, Resource.Id.linLiker2, Resource.Id.linLiker3, Resource.Id.linLiker4 };
        static readonly int[] Photos = { Resource.Id.imgLiker1, Resource.Id.imgLiker2, Resource.Id.imgLiker3, Resource.Id.imgLiker4 };
        static readonly int[] Names = { Resource.Id.tvLiker1, Resource.Id.tvLiker2, Resource.Id.tvLiker3, Resource.Id.tvLiker4 };
        readonly Activity context;
        readonly List<User[]> rows;

        public LikesListAdapter(Activity context, List<User[]> rows)
        {
            this.context = context;
            this.rows = rows;
        }

        public override User[] this[int position] => rows[position];
        public override int Count => rows.Count;
        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var row = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.likeslist_row, parent, false);
            var users = rows[position];
            for (int i = 0; i < Cells.Length; i++)
            {
                var cell = row.FindViewById<LinearLayout>(Cells[i]);
                var user = i < users.Length ? users[i] : null;
                // Invisible rather than Gone keeps an empty slot's space, so the users of a short
                // row stay in their columns; a recycled row also hides slots it no longer fills.
                cell.Visibility = user == null ? ViewStates.Invisible : ViewStates.Visible;
                if (user == null)
                    continue;
                row.FindViewById<TextView>(Names[i]).Text = (user.Firstname + " " + user.Lastname).Trim();
                var photo = row.FindViewById<ImageView>(Photos[i]);
                // An Avatar of nine characters or fewer gets the default icon; otherwise its first
                // nine characters are dropped and the rest goes as the path of a 60×60 picture
                // from the CDN.
                if (string.IsNullOrEmpty(user.Avatar) || user.Avatar.Length <= 9)
                    photo.SetImageResource(Resource.Drawable.ProfileIcon4);
                else
                    ImageService.Instance.LoadUrl(GeneralMethods.ZenvariaCDN + "/img/?w=60&h=60&path=" + user.Avatar.Substring(9)).Into(photo);
                // The user's id rides on the cell's Tag for User_Click to read back.
                cell.Tag = user.id;
                // Removing before adding keeps a recycled cell at one handler, so a tap opens one
                // profile, not several.
                cell.Click -= User_Click;
                cell.Click += User_Click;
            }
            return row;
        }

        void User_Click(object sender, System.EventArgs e)
        {
            var intent = new Intent(context, typeof(ProfileVisitActivity));
            intent.PutExtra("UserId", int.Parse((sender as View).Tag.ToString()));
            context.StartActivity(intent);
        }
    }
}
