/*
 * Growth charts of the active child: weight, height and head circumference by age, and
 * weight for height, each against the WHO normal range (median ± 2 SD, GrowthStandards). A value typed in is
 * stored as today's ChildMeasurement; the list of a type opens ChildGrowthListActivity, where rows are deleted.
 * The chart is a paid tool (C, "اوما چت"): without it the access page opens instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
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
using DraroVo.Controleres;
using DraroVo.Models;

namespace DraroVo
{
    /// <summary>
    /// Draws one growth chart at a time, and the static TypeGraph remembers which one across taps,
    /// visits, the tooltip and the add button. OnCreate first checks the paid tool and an active
    /// child, before any layout is set. It then draws at once and draws again from a background
    /// work item when GrowthStandards.EnsureLoaded returns true, so the normal-range lines may
    /// appear late. Each ShowGraph call rebuilds every series from the database: the two limit
    /// lines, then either the child's line by age in months or, for weight for height, one point
    /// from the newest row holding both values. Adding a value or returning after a deletion
    /// redraws the same type.
    /// </summary>
    [Activity(Label = "نمودار رشد کودک", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ChildGrowthActivity : AppCompatActivity
    {
        /// <summary>The chart shown: "Weight", "Height", "Head" or "WeightHeight" (read by ChartTooltipBehaviorChild).</summary>
        public static string TypeGraph = "Weight";
        Database db = new Database();
        GeneralMethods GM = new GeneralMethods();
        Child child;
        SfChart chart;
        TextView tvTitle, tvGuide;
        EditText etValue;
        Button btAdd;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // The cached active child is used first; the database is queried only when
            // MainActivity holds none.
            child = MainActivity.ActiveChild ?? db.GetActiveChild();
            // Without the paid tool the access page opens with ZenvariaChild set, and this screen
            // finishes before any view field is assigned.
            if (!MainActivity.ZenvariaChat)
            {
                Intent intent = new Intent(this, typeof(BlockAccesActivity));
                intent.PutExtra("ZenvariaChild", true);
                StartActivity(intent);
                Finish();
                return;
            }
            // ShowGraph reads child.Name and child.id, so with no child the screen closes before
            // anything is drawn.
            if (child == null)
            {
                GM.CustomToast(this, "ابتدا اطلاعات فرزند خود را وارد نمایید.");
                Finish();
                return;
            }
            SetContentView(Resource.Layout.ChildGrowthLayout);
            tvTitle = FindViewById<TextView>(Resource.Id.tvTitle);
            tvGuide = FindViewById<TextView>(Resource.Id.tvGuide);
            etValue = FindViewById<EditText>(Resource.Id.etValue);
            btAdd = FindViewById<Button>(Resource.Id.btAdd);
            chart = FindViewById<SfChart>(Resource.Id.chartGrowth);
            chart.Behaviors.Add(new ChartTooltipBehaviorChild());
            FindViewById<ImageButton>(Resource.Id.btBack).Click += (s, e) => Finish();
            FindViewById<Button>(Resource.Id.btWeight).Click += (s, e) => ShowGraph("Weight");
            FindViewById<Button>(Resource.Id.btHeight).Click += (s, e) => ShowGraph("Height");
            FindViewById<Button>(Resource.Id.btHead).Click += (s, e) => ShowGraph("Head");
            FindViewById<Button>(Resource.Id.btWeightHeight).Click += (s, e) => ShowGraph("WeightHeight");
            FindViewById<Button>(Resource.Id.btList).Click += BtList_Click;
            btAdd.Click += BtAdd_Click;
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frmToolbarMain, new ToolbarMainFragment()).Commit();

            // The first draw uses whatever standards are already loaded. The background item
            // redraws only when EnsureLoaded returns true, through RunOnUiThread because views may
            // only be touched on the UI thread.
            ShowGraph(TypeGraph);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                if (GrowthStandards.EnsureLoaded(db))
                    RunOnUiThread(() => ShowGraph(TypeGraph));
            });
        }

        protected override void OnResume()
        {
            base.OnResume();
            // chart stays null when OnCreate returned early, so this check skips the redraw for a
            // screen with no views. The flag is cleared first so that one deletion causes one
            // redraw.
            if (ChildGrowthListActivity.DeletedDone && chart != null)
            {
                ChildGrowthListActivity.DeletedDone = false;
                ShowGraph(TypeGraph);
            }
        }

        /// <summary>
        /// Any type other than the three, WeightHeight included, yields null, so no measurement
        /// becomes a point for it.
        /// </summary>
        static double? ValueOf(ChildMeasurement m, string type) => type == "Weight" ? m.Weight : type == "Height" ? m.Height : type == "Head" ? m.Head : null;

        static string NameOf(string type) => type == "Weight" ? "وزن" : type == "Height" ? "قد" : type == "Head" ? "دور سر" : "وزن به قد";

        /// <summary>
        /// Every type except Weight falls into centimetres, WeightHeight included; ShowGraph writes
        /// kilograms itself for that case.
        /// </summary>
        static string UnitOf(string type) => type == "Weight" ? "کیلوگرم" : "سانتیمتر";

        void ShowGraph(string type)
        {
            // Stored before drawing so that OnResume, BtAdd_Click and the tooltip all follow the
            // chart last shown.
            TypeGraph = type;
            bool weightHeight = type == "WeightHeight";
            tvTitle.Text = "نمودار " + NameOf(type) + " " + child.Name;
            etValue.Text = "";
            etValue.Hint = weightHeight ? "" : NameOf(type) + " امروز (" + UnitOf(type) + ")";
            // Weight for height is derived from stored rows, so it has no input field or add
            // button.
            etValue.Visibility = btAdd.Visibility = weightHeight ? ViewStates.Gone : ViewStates.Visible;

            var measurements = db.GetChildMeasurement(child.id);
            var lower = new ObservableCollection<thisChildGrowth>();
            var upper = new ObservableCollection<thisChildGrowth>();
            // Clamped at zero so a birthdate after today gives age 0, not a negative one. Only the
            // weight-for-height limits use it, and the flag passed is true from 730 days on.
            int ageDays = Math.Max(0, (DateTime.Today - child.Birthdate.Date).Days);
            if (weightHeight)
                GrowthStandards.WeightForHeightLimits(db, child.Gender, ageDays >= 730, lower, upper);
            else
                GrowthStandards.Limits(db, type, child.Gender, lower, upper);

            // Series and both axes are replaced on every call, so switching type leaves none of
            // the previous chart's lines.
            chart.Series.Clear();
            chart.PrimaryAxis = new NumericalAxis();
            chart.PrimaryAxis.Title.Text = weightHeight ? "قد (سانتیمتر)" : "سن (ماه)";
            chart.SecondaryAxis = new NumericalAxis();
            chart.SecondaryAxis.Title.Text = (weightHeight ? "وزن" : NameOf(type)) + " (" + (weightHeight ? "کیلوگرم" : UnitOf(type)) + ")";
            chart.Series.Add(Line(lower, "حد پایین طبیعی", Color.ParseColor("#e57373")));
            chart.Series.Add(Line(upper, "حد بالای طبیعی", Color.ParseColor("#64b5f6")));

            double? x = null, value = null;
            if (weightHeight)
            {
                // Only rows holding both weight and height count, and the last one by InputDate is
                // the newest. For example, qualifying rows from day 10 and day 40 give the day-40
                // row; rows with only one of the two values are ignored.
                var last = measurements.Where(m => m.Weight != null && m.Height != null).OrderBy(m => m.InputDate).LastOrDefault();
                if (last != null)
                {
                    x = last.Height;
                    value = last.Weight;
                    chart.Series.Add(new ScatterSeries
                    {
                        ItemsSource = new ObservableCollection<WeightToHeight> { new WeightToHeight { Height = last.Height.Value, Value = last.Weight.Value } },
                        XBindingPath = "Height",
                        YBindingPath = "Value",
                        Label = child.Name,
                        Color = Color.ParseColor("#9671b1"),
                        TooltipEnabled = true
                    });
                }
            }
            else
            {
                var points = new ObservableCollection<thisChildGrowth>();
                // Sorted by date so the line runs left to right; rows without a value of this type
                // are skipped.
                foreach (var m in measurements.OrderBy(m => m.InputDate))
                {
                    double? v = ValueOf(m, type);
                    if (v == null)
                        continue;
                    // Days are turned into months by dividing by 30.4375 (365.25 / 12) and
                    // rounding to two places, so day 100 lands at x = 3.29.
                    int day = Math.Max(0, (m.InputDate.Date - child.Birthdate.Date).Days);
                    points.Add(new thisChildGrowth { Day = day, X = Math.Round(day / 30.4375, 2), Value = v.Value });
                }
                if (points.Count > 0)
                {
                    // After the sort the last point is the newest, and its age and value feed the
                    // guide text.
                    x = points.Last().X;
                    value = points.Last().Value;
                    chart.Series.Add(Line(points, child.Name, Color.ParseColor("#9671b1")));
                }
            }
            chart.Legend.Visibility = Visibility.Visible;

            if (value == null)
                tvGuide.Text = "هنوز " + NameOf(type) + " " + child.Name + " را وارد نکرده اید.";
            else
            {
                // Both limits are looked up at the same x as the value. If either is null, no
                // verdict is appended.
                double? low = GrowthStandards.At(lower, x.Value), high = GrowthStandards.At(upper, x.Value);
                string state = low == null || high == null ? "" : value < low ? " (کمتر از حد طبیعی)" : value > high ? " (بیشتر از حد طبیعی)" : " (در محدوده طبیعی)";
                tvGuide.Text = FormatHelper.toPersianNumber("آخرین " + (weightHeight ? "وزن به قد: " + value + " کیلوگرم در قد " + x + " سانتیمتر" : NameOf(type) + ": " + value + " " + UnitOf(type)) + state);
            }
        }

        /// <summary>
        /// Every line binds X and Value of thisChildGrowth, so the limit collections and the
        /// child's points share one shape.
        /// </summary>
        static FastLineSeries Line(ObservableCollection<thisChildGrowth> points, string label, Color color) => new FastLineSeries
        {
            ItemsSource = points,
            XBindingPath = "X",
            YBindingPath = "Value",
            Label = label,
            Color = color,
            TooltipEnabled = true
        };

        private void BtAdd_Click(object sender, EventArgs e)
        {
            string type = TypeGraph;
            // Weight is accepted from 0.3 to 60 kg, height from 15 to 180 cm and head from 15 to
            // 70 cm.
            double max = type == "Weight" ? 60 : type == "Height" ? 180 : 70, min = type == "Weight" ? 0.3 : 15;
            // Persian digits become Latin ones and '/' becomes '.', then parsing uses the
            // invariant culture, so "3/5" reads as 3.5 on any device locale.
            if (!double.TryParse(FormatHelper.toEnglishNumber(etValue.Text ?? "").Trim().Replace('/', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value) || value < min || value > max)
            {
                GM.CustomToast(this, "لطفا " + NameOf(type) + " را بصورت صحیح وارد نمایید.");
                return;
            }
            // Each entry is a new row dated today with only one of the three values set. This is
            // why the chart and the list filter rows by the value of their own type.
            var measurement = new ChildMeasurement { ChildId = child.id, InputDate = DateTime.Today };
            if (type == "Weight")
                measurement.Weight = value;
            else if (type == "Height")
                measurement.Height = value;
            else
                measurement.Head = value;
            db.InserToTable(measurement, Database.dbName);
            GM.CustomToast(this, NameOf(type) + " " + child.Name + " ثبت شد.");
            ShowGraph(type);
        }

        private void BtList_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ChildGrowthListActivity));
            // There is no weight-for-height list, so that chart opens the weight list.
            intent.PutExtra("Type", TypeGraph == "WeightHeight" ? "Weight" : TypeGraph);
            StartActivity(intent);
        }
    }
}
