// The checklist of a pregnancy week: the CheckLists rows of ZenvariaDataInitial.db whose week range holds it, ticked
// in place by CheckListAdapter (boxes of weeks after the current one stay disabled). Started by PregnancyMainFragment
// with WeekNum (the week, as text) and BackActivity (the name of the screen the back button returns to).
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "CheckListActivity", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class CheckListActivity : AppCompatActivity
    {
        GeneralMethods GM = new GeneralMethods();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_checklist);
            int week = int.TryParse(Intent.GetStringExtra("WeekNum"), out var w) ? w : Math.Max(1, MainActivity.MyWeek);
            FindViewById<TextView>(Resource.Id.tvBackTitle).Text = Intent.GetStringExtra("BackActivity") ?? "";
            FindViewById<TextView>(Resource.Id.tvWeekTitle).Text = "چک لیست هفته " + GM.NumberToLetter(week) + " بارداری";
            FindViewById<ImageButton>(Resource.Id.btBackActivityWeek).Click += (s, e) =>
            {
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.slidefromrtol, Resource.Animation.slideoutrtol);
            };
            var items = new Database().GetCheckListBYNum(week) ?? new List<CheckLists>();
            if (items.Count == 0)
                GM.CustomToast(this, "برای این هفته موردی در چک لیست وجود ندارد");
            FindViewById<ListView>(Resource.Id.lvCheckList).Adapter = new CheckListAdapter(this, items, week);
        }
    }
}
