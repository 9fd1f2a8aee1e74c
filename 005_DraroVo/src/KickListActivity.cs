/*
 * Shows every saved Kick record, newest first, under a header row in a list. The rows are read
 * once in OnCreate, so records saved while this screen is open appear only when it is opened
 * again. The back button leaves through the normal back action.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.Widget;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "KickListActivity")]
    public class KickListActivity : AppCompatActivity
    {
        Database db = new Database();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_kicklist);
            ListView listView = FindViewById<ListView>(Resource.Id.lvKickAll);
            // The header is added before the adapter is set, so it stays above the records as the
            // first list item.
            var header = LayoutInflater.Inflate(Resource.Layout.header,null);
            listView.AddHeaderView(header);
            // Sorting by Id descending puts the newest record first, because SetKickId gives each
            // new record the highest Id.
            var k = db.GetTableData<Kick>("ZenvariaData.db").OrderByDescending(c=>c.Id).ToList();
            KickListAdapter klAdapter = new KickListAdapter(this, k);
            listView.Adapter = klAdapter;
            ImageButton btBack = FindViewById<ImageButton>(Resource.Id.btBackActivityWeek);
            btBack.Click += btBack_Click;
        }

        private void btBack_Click(object sender, EventArgs e)
        {
            OnBackPressed();
            OverridePendingTransition(Resource.Animation.slidefromrtol, Resource.Animation.slideoutrtol);
        }
    }
}
