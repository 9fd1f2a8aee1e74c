// The weights recorded in pregnancy, newest first (GainWeightListAdapter): a row can be deleted, which clears that
// day's MenstrualProperty.Weight and sets DeletedDone.
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "فهرست وزن گیری", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GainWeightListActivity : AppCompatActivity
    {
        /// <summary>Set when a row was deleted (the chart reloads on return).</summary>
        public static bool DeletedDone;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_gain_weight_list);
            FindViewById<ImageButton>(Resource.Id.btBackActivityWeek).Click += (s, e) =>
            {
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.slidefromrtol, Resource.Animation.slideoutrtol);
            };
            var GM = new GeneralMethods();
            // Without a pregnancy start day, days are counted from today, so today's weight is day
            // 1 and earlier weights get zero or negative days.
            var start = MainActivity.PInfo?.PregnancyStartDay?.Date ?? DateTime.Today;
            // The start date itself is day 1, so a weight 10 days after the start is day 11. That
            // day is formatted by FindWeekAndDayShort and joined to the Persian date. Weight.Value
            // is read directly, so each row from GetLastWeight must carry a weight.
            var rows = new Database().GetLastWeight().Select(m => new GainWeightProp
            {
                Id = m.Id,
                PregnancyDay = GM.FindWeekAndDayShort((m.DateMenstrual.Date - start).Days + 1) + " - " + m.DateMenstrual.toPersianDateLast(),
                Weight = m.Weight.Value,
            }).ToList();
            // An empty list still gets its adapter; the toast only tells the user nothing is
            // recorded yet.
            if (rows.Count == 0)
                GM.CustomToast(this, "هنوز وزنی در بارداری ثبت نشده است");
            FindViewById<ListView>(Resource.Id.lvGainWeight).Adapter = new GainWeightListAdapter(this, rows);
        }
    }
}
