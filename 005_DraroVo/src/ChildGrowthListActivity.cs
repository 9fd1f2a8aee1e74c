/*
 * The measurements of one type ("Weight", "Height", "Head"; extra "Type") of the active child, newest first.
 * ChildGrowthListAdapter deletes a row and sets DeletedDone, so that the chart redraws.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    /// <summary>
    /// Builds the list for one measurement type from all stored measurements of the active child.
    /// Each row is paired with its value of that type, rows lacking it are dropped, and the rest
    /// are sorted newest first. Each remaining row becomes a ChildGrowthtProp holding its Shamsi
    /// date and the child's age on that date.
    /// </summary>
    [Activity(Label = "اندازه های رشد کودک", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChildGrowthListActivity : AppCompatActivity
    {
        /// <summary>Set when a row was deleted; the growth chart redraws and clears it.</summary>
        public static bool DeletedDone;
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ChildGrowthListLayout);
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => Finish();
            // A missing extra falls back to Weight. Any type other than Weight or Height is
            // treated as Head, both in the title and in the value read.
            string type = Intent.GetStringExtra("Type") ?? "Weight";
            Child child = MainActivity.ActiveChild ?? db.GetActiveChild();
            if (child == null)
            {
                Finish();
                return;
            }
            string name = type == "Weight" ? "وزن" : type == "Height" ? "قد" : "دور سر";
            FindViewById<TextView>(Resource.Id.tvTitle).Text = "لیست " + name + " " + child.Name;

            // Pairing each row with its value lets the null filter and the projection read it
            // once, and deleted rows are addressed by the kept id.
            var list = db.GetChildMeasurement(child.id)
                .Select(m => (m, v: type == "Weight" ? m.Weight : type == "Height" ? m.Height : m.Head))
                .Where(p => p.v != null)
                .OrderByDescending(p => p.m.InputDate)
                .Select(p => new ChildGrowthtProp
                {
                    Id = p.m.id,
                    ChildAge = GM.MiladiToShamsi(p.m.InputDate) + " - " + GM.GetMonthAndDayForChild(Math.Max(0, (p.m.InputDate.Date - child.Birthdate.Date).Days)),
                    Value = p.v.Value
                })
                .ToList();
            // The adapter is set even for an empty list, in which case only the empty-state text
            // below is shown.
            FindViewById<ListView>(Resource.Id.listview1).Adapter = new ChildGrowthListAdapter(this, list, type);
            TextView tvEmpty = FindViewById<TextView>(Resource.Id.tvEmpty);
            tvEmpty.Text = "هنوز " + name + " " + child.Name + " را وارد نکرده اید.";
            tvEmpty.Visibility = list.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
