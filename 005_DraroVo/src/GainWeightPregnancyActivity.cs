// Weight gain in pregnancy: the weights recorded since the pregnancy began (MenstrualProperty.Weight) on a chart by
// week, between the lower and upper limits of a healthy gain for the pre-pregnancy BMI (IOM 2009: 0.5-2 kg in the first
// 13 weeks, then evenly up to the total; twins have their own totals). Today's weight, the height and the weight before
// pregnancy are entered with DialogNumeric; the list of weights is GainWeightListActivity.
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Com.Syncfusion.Charts;
using DraroVo.classes;
using DraroVo.Models;

namespace DraroVo
{
    [Activity(Label = "وزن گیری در بارداری", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GainWeightPregnancyActivity : AppCompatActivity
    {
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();
        SfChart chart;
        TextView txtStatus, txtRange;
        /// <summary>
        /// Holds only the Twins flag. Refresh reads it each time it runs, so the choice of limits
        /// follows the stored flag, not the checkbox.
        /// </summary>
        ISharedPreferences prefs;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_gain_weight);
            var trans = SupportFragmentManager.BeginTransaction();
            trans.Add(Resource.Id.toolbar_gainweight, new ToolbarMainFragment(), "ToolbarHealth");
            trans.Commit();
            prefs = GetSharedPreferences("zenvaria_gainweight", FileCreationMode.Private);

            chart = FindViewById<SfChart>(Resource.Id.chartGainWeight);
            chart.Behaviors.Add(new ChartTooltipBehaviorExt());
            txtStatus = FindViewById<TextView>(Resource.Id.txtGainWeightStatus);
            txtRange = FindViewById<TextView>(Resource.Id.txtGainWeightRange);

            // Each button opens DialogNumeric with its range and the latest stored value. The save
            // action writes to the anthropometry store, and Ask then redraws the chart.
            FindViewById<Button>(Resource.Id.btTodayWeight).Click += (s, e) =>
                Ask("وزن امروز من", 30, 200, db.GetLastWeight().FirstOrDefault()?.Weight, "کیلوگرم", v => db.insertPropertyToAnthropometry(v, "weight"));
            FindViewById<Button>(Resource.Id.btHeight).Click += (s, e) =>
                Ask("قد", 100, 220, db.GetLastHeight(), "سانتیمتر", v => db.insertPropertyToAnthropometry(v, "height"));
            FindViewById<Button>(Resource.Id.btPreWeight).Click += (s, e) =>
            {
                // The pre-pregnancy weight is saved with the pregnancy start date passed along;
                // without a start day this button does nothing.
                if (MainActivity.PInfo?.PregnancyStartDay is DateTime start)
                    Ask("وزن پیش از بارداری", 30, 200, db.GetLastWeightPrePregnancy(), "کیلوگرم", v => db.insertPropertyToAnthropometry(v, "weight", start));
            };
            var twins = FindViewById<CheckBox>(Resource.Id.chbTwins);
            twins.Checked = prefs.GetBoolean("Twins", false);
            twins.CheckedChange += (s, e) =>
            {
                // The flag must be stored before Refresh, because Refresh reads it from prefs.
                prefs.Edit().PutBoolean("Twins", e.IsChecked).Apply();
                Refresh();
            };
            FindViewById<Button>(Resource.Id.btGainWeightList).Click += (s, e) =>
            {
                StartActivity(typeof(GainWeightListActivity));
                OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
            };
            FindViewById<ImageButton>(Resource.Id.btHelpGainWeight).Click += (s, e) =>
            {
                var intent = new Intent(this, typeof(HelpActivity));
                intent.PutExtra("HelpType", "GainWeight");
                StartActivity(intent);
                OverridePendingTransition(Resource.Animation.pushDownInAnimation, Resource.Animation.push_down_out);
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // The flag is cleared on each resume. The chart is rebuilt anyway, so rows deleted in
            // the list are gone on return.
            GainWeightListActivity.DeletedDone = false;
            Refresh();
        }

        /// <summary>
        /// A null value from the dialog saves nothing. Any other value is saved and redrawn at
        /// once, so the chart always matches the store.
        /// </summary>
        void Ask(string title, int min, int max, double? value, string unit, Action<double> save)
        {
            var dialog = DialogNumeric.NewInstance(this, null, title, min, max, value, unit);
            dialog.ValueChanged += (sender, v) =>
            {
                if (v.HasValue)
                {
                    save(v.Value);
                    Refresh();
                }
            };
            dialog.Show(SupportFragmentManager, "DialogNumeric");
        }

        /// <summary>Total gain (kg) at the end of pregnancy, lower and upper, for a pre-pregnancy BMI.</summary>
        static (double low, double high) TotalGain(double bmi, bool twins) =>
            twins ? (bmi < 25 ? (17, 25) : bmi < 30 ? (14, 23) : (11, 19))
                  : (bmi < 18.5 ? (12.5, 18) : bmi < 25 ? (11.5, 16) : bmi < 30 ? (7, 11.5) : (5, 9));

        /// <summary>
        /// Straight-line limit: the pre-pregnancy weight plus firstTrimester spread over weeks
        /// 0–13, then the rest of the total spread over weeks 13–40. Weeks past 40 stay at the
        /// total. Example: pre 60, firstTrimester 2, total 16, week 26.5 gives 60 + 2 + 14 × 13.5 /
        /// 27 = 69.
        /// </summary>
        static double Limit(double pre, double firstTrimester, double total, double week) =>
            pre + (week <= 13 ? firstTrimester * week / 13 : firstTrimester + (total - firstTrimester) * (Math.Min(week, 40) - 13) / 27);

        /// <summary>
        /// Starts from scratch on every call (series cleared, axes recreated), so repeated calls
        /// from resume, the dialogs or the twins box don't stack series.
        /// </summary>
        void Refresh()
        {
            chart.Series.Clear();
            txtRange.Text = "";
            if (!(MainActivity.PInfo?.PregnancyStartDay is DateTime startDay))
            {
                txtStatus.Text = "برای استفاده از این بخش، تاریخ شروع بارداری خود را در اطلاعات کاربری وارد نمایید";
                return;
            }
            var start = startDay.Date;
            var mine = new ObservableCollection<WeekWeight>(db.GetLastWeight().OrderBy(m => m.DateMenstrual).Select(m =>
            {
                // Day 1 is the start date; Week = (day − 1) / 7, so day 15 plots at week 2.
                int day = (m.DateMenstrual.Date - start).Days + 1;
                return new WeekWeight { Day = day, Weight = m.Weight.Value, Week = (day - 1) / 7.0 };
            }));
            double? pre = db.GetLastWeightPrePregnancy(), height = db.GetLastHeight();
            // The pre-pregnancy weight becomes a week-0 point unless a weight was already recorded
            // on the start day, so the points begin at the baseline.
            if (pre.HasValue && !mine.Any(p => p.Day == 1))
                mine.Insert(0, new WeekWeight { Day = 1, Weight = pre.Value, Week = 0 });

            chart.PrimaryAxis = new NumericalAxis { Minimum = 0, Maximum = 40 };
            chart.PrimaryAxis.Title.Text = "هفته بارداری";
            chart.SecondaryAxis = new NumericalAxis();
            chart.SecondaryAxis.Title.Text = "وزن (کیلوگرم)";

            var last = mine.LastOrDefault();
            // The limits need both values. BMI is weight over height in metres squared: 60 kg at
            // 165 cm gives 60 / 1.65² ≈ 22.0, which picks the 11.5–16 kg band for one baby.
            if (pre.HasValue && height.HasValue && height > 0)
            {
                var (low, high) = TotalGain(pre.Value / Math.Pow(height.Value / 100, 2), prefs.GetBoolean("Twins", false));
                var lower = new ObservableCollection<WeekWeight>();
                var upper = new ObservableCollection<WeekWeight>();
                // This gives 41 points, weeks 0 to 40. The lower curve gains 0.5 kg by week 13 and
                // the upper 2 kg, each then rising to its own total.
                for (int w = 0; w <= 40; w++)
                {
                    lower.Add(new WeekWeight { Day = -1, Weight = Limit(pre.Value, 0.5, low, w), Week = w });
                    upper.Add(new WeekWeight { Day = -2, Weight = Limit(pre.Value, 2, high, w), Week = w });
                }
                chart.Series.Add(new FastLineSeries { ItemsSource = lower, XBindingPath = "Week", YBindingPath = "Weight", Label = "حد پایین", Color = Color.Gray, TooltipEnabled = true });
                chart.Series.Add(new FastLineSeries { ItemsSource = upper, XBindingPath = "Week", YBindingPath = "Weight", Label = "حد بالا", Color = Color.DarkGray, TooltipEnabled = true });
                // Only the latest point is judged, against the limits at its own week. If that
                // point is the day-1 baseline or earlier, no gain has been recorded, and the user
                // is asked for today's weight.
                if (last != null && last.Day > 1)
                {
                    // With the example above at week 26.5 the upper limit is 69, so a weight of 70
                    // reports more than the healthy range.
                    double lo = Limit(pre.Value, 0.5, low, last.Week), hi = Limit(pre.Value, 2, high, last.Week);
                    txtRange.Text = ("حد بالا: " + hi.ToString("F1") + "\nحد پایین: " + lo.ToString("F1")).toPersianNumber();
                    txtStatus.Text = last.Weight < lo ? "وزن گیری شما کمتر از محدوده مناسب است"
                        : last.Weight > hi ? "وزن گیری شما بیشتر از محدوده مناسب است"
                        : "وزن گیری شما در محدوده مناسب قرار دارد";
                }
                else
                    txtStatus.Text = "وزن امروز خود را وارد نمایید";
            }
            else
                txtStatus.Text = "برای نمایش محدوده مناسب وزن گیری، قد و وزن پیش از بارداری خود را وارد نمایید";
            // The user's points become a series only when there is at least one. Without them the
            // chart shows just the limit lines, or nothing at all when the limits are missing too.
            if (mine.Count > 0)
                chart.Series.Add(new ScatterSeries { ItemsSource = mine, XBindingPath = "Week", YBindingPath = "Weight", Label = "وزن من", Color = Color.Rgb(126, 59, 127), TooltipEnabled = true });
            chart.Legend.Visibility = Visibility.Visible;
        }
    }
}
