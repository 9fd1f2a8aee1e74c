/*
 * The user's children: a ChildCell each (photo, name, age; the active child framed).
 * A tap selects the child (SelectedChild) and opens ChildInfoActivity to edit it (and make it active or
 * delete it); "new child" opens it empty. Started for a result by InfoFragment and SelectImageActivity: a
 * change returns Ok (with ChildInfoActivity's extras, e.g. RemoveParenting) so that the caller refreshes.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "فرزندان من", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChildrenActivity : AppCompatActivity
    {
        /// <summary>The child that ChildInfoActivity edits (null for a new one).</summary>
        public static Child SelectedChild;
        /// <summary>How many children are stored (ChildInfoActivity makes the first one active).</summary>
        public static int childrenCount;
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();
        LinearLayout linearChildren;
        TextView tvEmpty;
        bool changed;
        Intent resultData;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ChildrenLayout);
            linearChildren = FindViewById<LinearLayout>(Resource.Id.LinearChildren);
            tvEmpty = FindViewById<TextView>(Resource.Id.tvEmpty);
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => OnBackPressed();
            FindViewById<Button>(Resource.Id.btAddChild).Click += BtAddChild_Click;
            LoadChildren();
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Children stored on the server but not on this device come in too.
                var children = APIMethodes.shared.GetChildren(true);
                if (children != null && children.Count != childrenCount)
                    RunOnUiThread(LoadChildren);
            });
        }

        void LoadChildren()
        {
            var children = db.GetTableData<Child>(Database.dbName)?.ToList() ?? new System.Collections.Generic.List<Child>();
            childrenCount = children.Count;
            linearChildren.RemoveAllViews();
            foreach (var child in children.OrderByDescending(c => c.Active).ThenBy(c => c.Birthdate))
            {
                var cell = new ChildCell(this) { ChildId = child.id, Gender = child.Gender };
                cell.ChildName = child.Name;
                cell.Age = GM.GetMonthAndDayForChild(Math.Max(0, (DateTime.Today - child.Birthdate.Date).Days));
                cell.UrlSrc = child.Image;
                cell.Selected = child.Active;
                cell.ChildCellClick += ChildCell_Click;
                linearChildren.AddView(cell);
            }
            tvEmpty.Visibility = childrenCount == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void ChildCell_Click(ChildCell cell, int childId)
        {
            SelectedChild = db.GetTableData<Child>(Database.dbName).Where(c => c.id == childId).FirstOrDefault();
            if (SelectedChild == null)
                return;
            Intent intent = new Intent(this, typeof(ChildInfoActivity));
            intent.PutExtra("Type", "Edit");
            StartActivityForResult(intent, 12);
        }

        private void BtAddChild_Click(object sender, EventArgs e)
        {
            SelectedChild = null;
            Intent intent = new Intent(this, typeof(ChildInfoActivity));
            intent.PutExtra("Type", "Insert");
            StartActivityForResult(intent, 11);
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            SelectedChild = null;
            if (resultCode != Result.Ok)
                return;
            changed = true;
            resultData = data;
            MainActivity.ActiveChild = db.GetActiveChild();
            if (data != null && data.GetBooleanExtra("RemoveParenting", false))
            {
                OnBackPressed();
                return;
            }
            LoadChildren();
        }

        public override void OnBackPressed()
        {
            SetResult(changed ? Result.Ok : Result.Canceled, resultData);
            Finish();
        }
    }
}
