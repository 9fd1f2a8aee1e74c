/*
 * A dialog fragment that lists the users who liked something, grouped four to a row. The
 * constructor drops users whose Username repeats and splits the rest into arrays of up to four in
 * ListUsers. OnCreateView inflates the popup, builds a LikesListAdapter from those groups on a
 * thread-pool thread, and sets it on the ListView on the UI thread. OnResume sizes the window to
 * 80% of the screen's width and 70% of its height and centers it, and OnDestroy disposes the
 * adapter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using DraroVo.Models;

namespace DraroVo.classes
{
    class DialogLikes : DialogFragment
    {
        Activity CX;
        View V;
        LikesListAdapter adapter;
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();

        [System.Obsolete]
        public DialogLikes(Activity cx, List<User> listUsers) : base()
        {
            // GroupBy keeps groups in first-seen order, so the first user with each Username is
            // kept in its original position.
            listUsers = listUsers.GroupBy(c => c.Username).Select(i => i.FirstOrDefault()).ToList();
            CX = cx;

            // With 10 users, i=0 and i=4 give full groups of four. At i=8, neither i+3 nor i+2 is
            // below 10, but i+1=9 is, so the last group is [8, 9], making three rows.
            for (int i = 0; i < listUsers.Count; i+=4)
            {
                if(i+3 < listUsers.Count)
                {
                    User[] users = new User[] { listUsers[i],listUsers[i+1], listUsers[i +2],listUsers[i+3] };
                    ListUsers.Add(users);
                }else if(i + 2 < listUsers.Count)
                {
                    User[] users = new User[] { listUsers[i], listUsers[i + 1], listUsers[i + 2] };
                    ListUsers.Add(users);
                }
                else if(i+1 < listUsers.Count)
                {
                    User[] users = new User[] { listUsers[i], listUsers[i + 1] };
                    ListUsers.Add(users);
                }
                else
                {
                    User[] users = new User[] { listUsers[i]};
                    ListUsers.Add(users);
                }
            }

        }

        /// <summary>
        /// Field initializers run before the constructor body, so this list already exists when the
        /// constructor adds to it.
        /// </summary>
        List<User[]> ListUsers = new List<User[]>();

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The title feature has to be requested before the dialog's content is set.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);



            V = inflater.Inflate(Resource.Layout.likespopup, container, false);
            ListView listview1 = V.FindViewById<ListView>(Resource.Id._listview);

            TextView tvTitle = V.FindViewById<TextView>(Resource.Id.textView1);
            tvTitle.Text = "اومایی هایی که پسندیدند!";
            Button btClose = V.FindViewById<Button>(Resource.Id.bt1);
            btClose.Click += Btclose_Click;
            ThreadPool.QueueUserWorkItem(o => {


                adapter = new LikesListAdapter(CX, ListUsers);
                CX.RunOnUiThread(new System.Action(() => {
                    listview1.Adapter = adapter;
                }));
            });
            return V;
        }

        private void Btclose_Click(object sender, System.EventArgs e)
        {
            Dismiss();
        }


        public override void OnResume()
        {
            base.OnResume();
            Window window = Dialog.Window;
            var metrics = Resources.DisplayMetrics;
            // On a 1080×2000 screen the window becomes 864×1400 pixels.
            window.SetLayout((int)(metrics.WidthPixels * 0.8), (int)(metrics.HeightPixels * 0.7));
            window.SetGravity(GravityFlags.CenterVertical);
            // This call replaces the previous gravity, and Center centers the window on both axes.
            window.SetGravity(GravityFlags.Center);

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            adapter.Dispose();

        }

    }
}
