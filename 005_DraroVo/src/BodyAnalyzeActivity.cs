/*
 * Shows an analysis screen that reads the measurements in AnthropometryActivity.thisBodyInfo and
 * turns them into four charts, explanatory texts and a body-shape picture. OnCreate sizes the
 * charts, then calls one builder per chart and then SetBodyShape. Each chart builder either fills
 * its TextView and chart and returns true, or records the missing measurements in listShortage and
 * returns false so OnCreate hides that chart. The setup helpers share the typeface held in tf, and
 * the private model classes supply the X/Y or Category/Value properties that the chart series bind
 * to by name. ShowShortageDialogIfNeeded then reports every missing measurement in one dialog, so
 * it must stay the last call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using Com.Syncfusion.Charts;
using static Android.Graphics.Paint;

namespace DraroVo
{
    /// <summary>
    /// Fixed to portrait; the screen takes its input from shared static state
    /// (AnthropometryActivity.thisBodyInfo, MainActivity.dpWidth, MainActivity.PInfo), and nothing
    /// here reads the starting Intent.
    /// </summary>
    [Activity(Label = "آنالیز فاکتورهای بدن", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait)]
    public class BodyAnalyzeActivity : AppCompatActivity
    {
        /// <summary>
        /// Assigned in OnCreate before SetBodyShape runs, because SetBodyShape either hides this
        /// view or swaps its image.
        /// </summary>
        private ImageView imgBody;

        /// <summary>
        /// Names of missing measurements, gathered by every chart builder and by SetBodyShape;
        /// entries are deduplicated so a measurement needed by several charts, such as the waist,
        /// appears once in the final dialog.
        /// </summary>
        private readonly List<string> listShortage = new();

        /// <summary>
        /// Weight-against-height plot filled by SetupBmiLineChart.
        /// </summary>
        private Com.Syncfusion.Charts.SfChart? chartBMI;

        /// <summary>
        /// Stacked per-age-group fat bars filled by SetupFatStackedChart.
        /// </summary>
        private Com.Syncfusion.Charts.SfChart? chartFat;

        /// <summary>
        /// Waist/hip ratio band chart filled by SetupSingleValueRangeChart.
        /// </summary>
        private Com.Syncfusion.Charts.SfChart? chartWHR;

        /// <summary>
        /// Waist/height ratio band chart, also filled by SetupSingleValueRangeChart.
        /// </summary>
        private Com.Syncfusion.Charts.SfChart? chartWHeightR;

        /// <summary>
        /// Loaded in OnCreate before any chart is built, because the setup helpers apply it to axis
        /// titles and legends.
        /// </summary>
        private Typeface tf;
        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_body_analyze);

            var btnBack = FindViewById<ImageButton>(Resource.Id.imgBodyBack);

            // Goes back and then replaces the default transition with a slide animation pair;
            // OverridePendingTransition has to come right after the call that leaves the activity.
            btnBack.Click += (s, e) =>
            {
                OnBackPressed();
                OverridePendingTransition(Resource.Animation.push_right_again, Resource.Animation.push_left_again);
            };

            chartBMI = FindViewById<SfChart>(Resource.Id.chartBMI);
            chartFat = FindViewById<SfChart>(Resource.Id.chartFat);
            chartWHR = FindViewById<SfChart>(Resource.Id.chartWHR);
            chartWHeightR = FindViewById<SfChart>(Resource.Id.chartWHeightR);

            tf = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile.ttf");

            // Chart heights are fractions of MainActivity.dpWidth: with a width of 400 the BMI and
            // fat charts get 280 and the two ratio charts get 176. All four calls use zero side
            // margins.
            SetChartSize(chartBMI, (int)(MainActivity.dpWidth * 0.7), 0, 0);
            SetChartSize(chartFat, (int)(MainActivity.dpWidth * 0.7), 0, 0);
            SetChartSize(chartWHR, (int)(MainActivity.dpWidth * 0.44), 0, 0);
            SetChartSize(chartWHeightR, (int)(MainActivity.dpWidth * 0.44), 0, 0);

            // A false result means a required measurement was missing. The chart is then set to
            // Gone, so it takes no space, while its TextView keeps the prompt the builder wrote.
            if (!BuildBMIChart())
                chartBMI.Visibility = ViewStates.Gone;

            if (!BuildFatChart())
                chartFat.Visibility = ViewStates.Gone;

            if (!BuildWHRChart())
                chartWHR.Visibility = ViewStates.Gone;

            if (!BuildWHeightRChart())
                chartWHeightR.Visibility = ViewStates.Gone;

            // The picture is 30% of dpWidth wide and wraps its height. The inverted-triangle
            // drawable is only a starting image that SetBodyShape replaces or hides.
            imgBody = FindViewById<ImageView>(Resource.Id.imgBodyShape);
            var bodyParams = new LinearLayout.LayoutParams((int)(MainActivity.dpWidth * 0.3), ViewGroup.LayoutParams.WrapContent);
            bodyParams.TopMargin = 13; 
            imgBody.LayoutParameters = bodyParams;
            imgBody.SetImageResource(Resource.Drawable.body_shape_inverttriangle);
            SetBodyShape();

            // Must run after all builders and SetBodyShape, since only then does listShortage hold
            // every missing measurement.
            ShowShortageDialogIfNeeded();
        }

        #region Size Helper

        /// <summary>
        /// Replaces the chart's layout params with full parent width and the given fixed height; a
        /// null chart is skipped.
        /// </summary>
        private void SetChartSize(SfChart? chart, int height, int left, int right)
        {
            if (chart == null) return;
            var p = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
            p.LeftMargin = left;
            p.RightMargin = right;
            chart.LayoutParameters = p;
        }

        #endregion

        #region Build Charts

        /// <summary>
        /// Divides waist by hip, draws the result as a dot over five coloured bands and writes a
        /// verdict. When waist or hip is absent, it records each missing one and returns false.
        /// </summary>
        private bool BuildWHRChart()
        {
            var tv = FindViewById<TextView>(Resource.Id.txtWHR);

            if (!AnthropometryActivity.thisBodyInfo.waist.HasValue ||
                !AnthropometryActivity.thisBodyInfo.heap.HasValue)
            {
                if (!AnthropometryActivity.thisBodyInfo.waist.HasValue)
                    AddShortage("دور کمر");

                if (!AnthropometryActivity.thisBodyInfo.heap.HasValue)
                    AddShortage("دور باسن");

                tv.Text = "شما باید دور کمر و دور باسن خود را وارد نمایید.";
                return false;
            }

            // Example: waist 72 and hip 96 give 0.75. The tests below use <=, so a value on a
            // boundary belongs to the lower band and 0.75 takes the first branch.
            double whr = AnthropometryActivity.thisBodyInfo.waist.Value / AnthropometryActivity.thisBodyInfo.heap.Value;

            // 0.6 - 0.75 : ایده آل
            // 0.75 - 0.8 : خوب
            // 0.8 - 0.85 : متوسط
            // 0.85 - 0.9 : خطر سلامتی
            // 0.9+       : خطر بالای سلامتی

            SetupSingleValueRangeChart(
                chartWHR,
                xMin: 0.6,
                xMax: 1.2,
                xTitle: "نسبت دور کمر به دور باسن",
                ranges: new[]
                {
            new RangeDef(0.60, 0.75, "ایده آل"),
            new RangeDef(0.75, 0.80, "خوب"),
            new RangeDef(0.80, 0.85, "متوسط"),
            new RangeDef(0.85, 0.90, "خطر سلامتی"),
            new RangeDef(0.90, 1.20, "خطر بالای سلامتی")
                },
                value: whr,
                valueSeriesName: "وضعیت من"
            );

            tv.Text = $"نسبت دور کمر به دور باسن شما {whr:F1} است و شما در محدوده ";

            // This chain mirrors the RangeDef limits passed to the chart above; a changed band
            // limit must be changed in both places.
            if (whr <= 0.75)
                tv.Text += "ایده آل سلامت قرار دارید";
            else if (whr <= 0.80)
                tv.Text += "خوب سلامت قرار دارید";
            else if (whr <= 0.85)
                tv.Text += "متوسط سلامت قرار دارید";
            else if (whr <= 0.90)
                tv.Text += "خطر سلامت قرار دارید";
            else
                tv.Text += "خطر بالای سلامت قرار دارید";

            return true;
        }

        /// <summary>
        /// Follows the same pattern as BuildWHRChart, but divides waist by height and uses four
        /// bands from 0.20 to 0.75.
        /// </summary>
        private bool BuildWHeightRChart()
        {
            var tv = FindViewById<TextView>(Resource.Id.txtWHeightR);

            if (!AnthropometryActivity.thisBodyInfo.waist.HasValue ||
                !AnthropometryActivity.thisBodyInfo.Height.HasValue)
            {
                // Height is checked before waist, so when both are missing height is listed first,
                // and that sets their order in the dialog.
                if (!AnthropometryActivity.thisBodyInfo.Height.HasValue)
                    AddShortage("قد");
                if (!AnthropometryActivity.thisBodyInfo.waist.HasValue)
                    AddShortage("دور کمر");

                tv.Text = "شما باید دور کمر و قد خود را وارد نمایید.";
                return false;
            }

            // Example: waist 70 and height 165 give about 0.42. That value passes the first test
            // (0.42 > 0.40) and stops at the second (<= 0.49).
            double hr = AnthropometryActivity.thisBodyInfo.waist.Value / AnthropometryActivity.thisBodyInfo.Height.Value;

            // 0.2–0.4 متوسط
            // 0.4–0.49 ایده آل
            // 0.49–0.59 خطر سلامتی
            // 0.59+ خطر بالای سلامت

            SetupSingleValueRangeChart(
                chartWHeightR,
                xMin: 0.20,
                xMax: 0.75,
                xTitle: "نسبت دور کمر به قد",
                ranges: new[]
                {
            new RangeDef(0.20, 0.40, "متوسط"),
            new RangeDef(0.40, 0.49, "ایده آل"),
            new RangeDef(0.49, 0.59, "خطر سلامتی"),
            new RangeDef(0.59, 0.75, "خطر بالای سلامتی")
                },
                value: hr,
                valueSeriesName: "وضعیت من"
            );

            tv.Text = $"نسبت دور کمر به قد شما {hr:F1} است و شما در محدوده ";

            // The limits 0.40, 0.49 and 0.59 must match the RangeDef list above.
            if (hr <= 0.40)
                tv.Text += "کمبود وزن قرار دارید.";
            else if (hr <= 0.49)
                tv.Text += "سلامت قرار دارید.";
            else if (hr <= 0.59)
                tv.Text += "اضافه وزن قرار دارید.";
            else
                tv.Text += "چاقی قرار دارید.";

            return true;
        }

        /// <summary>
        /// Estimates body-fat percent from waist, hip, neck and height, picks the reference row for
        /// the user's age and fills both the text and the stacked chart. All four measurements are
        /// required.
        /// </summary>
        private bool BuildFatChart()
        {
            var tv = FindViewById<TextView>(Resource.Id.txtFatMass);

            if (!AnthropometryActivity.thisBodyInfo.waist.HasValue ||
                !AnthropometryActivity.thisBodyInfo.heap.HasValue ||
                !AnthropometryActivity.thisBodyInfo.neck.HasValue ||
                !AnthropometryActivity.thisBodyInfo.Height.HasValue)
            {
                if (!AnthropometryActivity.thisBodyInfo.Height.HasValue) AddShortage("قد");
                if (!AnthropometryActivity.thisBodyInfo.waist.HasValue) AddShortage("دور کمر");
                if (!AnthropometryActivity.thisBodyInfo.heap.HasValue) AddShortage("دور باسن");
                if (!AnthropometryActivity.thisBodyInfo.neck.HasValue) AddShortage("دور گردن");

                tv.Text = "شما باید دور گردن، دور کمر، دور باسن و قد خود را وارد نمایید.";
                return false;
            }

            // Example: waist 70, hip 95, neck 32 and height 165 give log10(133) ≈ 2.1239 and
            // log10(165) ≈ 2.2175. The denominator is then 1.29579 − 0.74343 + 0.49006 ≈ 1.0424,
            // so the result is 495 / 1.0424 − 450 ≈ 24.9 percent.
            double fat =
                495 /
                (1.29579
                    - 0.35004 * Math.Log10(
                        AnthropometryActivity.thisBodyInfo.waist.Value
                      + AnthropometryActivity.thisBodyInfo.heap.Value
                      - AnthropometryActivity.thisBodyInfo.neck.Value
                    )
                    + 0.221 * Math.Log10(AnthropometryActivity.thisBodyInfo.Height.Value)
                ) - 450;

            // Age in whole years, used only to choose the reference row.
            int age = GetAge();

            // Continuing the example at age 28: row 26–30 has limits 19.0, 24.4 and 30.8. Since
            // 24.9 is at least IdealMax and below NormalMax, it gets the third status text.
            var groups = GetFatAgeGroups();
            var currentGroup = FindGroupForAge(groups, age);
            string fatText = GetFatStatusText(currentGroup, fat, out string fatKey);

            tv.Text = fatText;

            // سلسله‌ها: همه چربی‌ها در حالت Stacked
            SetupFatStackedChart(
                chartFat,
                groups,
                fat,
                currentGroup.Label
            );

            return true;
        }

        /// <summary>
        /// Classifies the silhouette from breast, waist and hip, and needs thigh or shoulder in
        /// some branches; it then sets the matching drawable and description. When data is missing,
        /// it hides imgBody, writes a prompt and records the measurement in listShortage.
        /// </summary>
        private void SetBodyShape()
        {
            string shape = "";
            var txt = FindViewById<TextView>(Resource.Id.txtBodyShape);

            if (AnthropometryActivity.thisBodyInfo.waist == null ||
                AnthropometryActivity.thisBodyInfo.heap == null ||
                AnthropometryActivity.thisBodyInfo.breast == null)
            {
                // Same deduplication as AddShortage, written inline.
                if (AnthropometryActivity.thisBodyInfo.waist == null && !listShortage.Exists(x => x == "دور کمر")) listShortage.Add("دور کمر");
                if (AnthropometryActivity.thisBodyInfo.heap == null && !listShortage.Exists(x => x == "دور باسن")) listShortage.Add("دور باسن");
                if (AnthropometryActivity.thisBodyInfo.breast == null && !listShortage.Exists(x => x == "دور سینه")) listShortage.Add("دور سینه");

                txt.Text = "شما باید دور کمر، دور باسن و دور سینه خود را وارد نمایید.";
                imgBody.Visibility = ViewStates.Gone;
                return;
            }

            // First family: waist smaller than both hip and breast. Breast and hip within 5 of
            // each other count as balanced; then a drop of more than 23 from either to the waist
            // gives HourGlass, otherwise Straight. Example: breast 94, hip 96, waist 70 differ by
            // 2, and 96 − 23 = 73 > 70, so HourGlass.
            if (AnthropometryActivity.thisBodyInfo.waist < AnthropometryActivity.thisBodyInfo.heap &&
                AnthropometryActivity.thisBodyInfo.waist < AnthropometryActivity.thisBodyInfo.breast)
            {
                if (Math.Abs(AnthropometryActivity.thisBodyInfo.heap.Value - AnthropometryActivity.thisBodyInfo.breast.Value) < 5)
                {
                    if (AnthropometryActivity.thisBodyInfo.heap - 23 > AnthropometryActivity.thisBodyInfo.waist ||
                        AnthropometryActivity.thisBodyInfo.breast - 23 > AnthropometryActivity.thisBodyInfo.waist)
                        shape = "HourGlass";
                    else
                        shape = "Straight";
                }
                else if (AnthropometryActivity.thisBodyInfo.breast > AnthropometryActivity.thisBodyInfo.heap)
                {
                    // Breast larger than hip: a waist more than 5 below the hip gives
                    // TopHourGlass, otherwise InvertTriAngle. Example: breast 92, hip 85, waist 70
                    // gives 80 > 70, so TopHourGlass.
                    if (AnthropometryActivity.thisBodyInfo.heap - 5 > AnthropometryActivity.thisBodyInfo.waist)
                        shape = "TopHourGlass";
                    else
                        shape = "InvertTriAngle";
                }
                else if (AnthropometryActivity.thisBodyInfo.thigh == null)
                {
                    // Hip larger than breast needs the thigh, and without it the method stops
                    // here. Otherwise twice the thigh above the hip gives TriAngle (thigh 55, hip
                    // 100 gives 110 > 100), and anything else gives Spoon.
                    imgBody.Visibility = ViewStates.Gone;
                    txt.Text = "شما باید دور ران خود را نیز وارد نمایید";
                    if (!listShortage.Exists(x => x == "دور ران")) listShortage.Add("دور ران");
                    return;
                }
                else if ((AnthropometryActivity.thisBodyInfo.thigh.Value * 2) > AnthropometryActivity.thisBodyInfo.heap)
                    shape = "TriAngle";
                else
                    shape = "Spoon";
            }
            else if (AnthropometryActivity.thisBodyInfo.breast > AnthropometryActivity.thisBodyInfo.waist &&
                     AnthropometryActivity.thisBodyInfo.waist > AnthropometryActivity.thisBodyInfo.heap)
                shape = "InvertTriAngle";
            else if (AnthropometryActivity.thisBodyInfo.breast < AnthropometryActivity.thisBodyInfo.waist &&
                     AnthropometryActivity.thisBodyInfo.waist < AnthropometryActivity.thisBodyInfo.heap &&
                     AnthropometryActivity.thisBodyInfo.thigh == null)
            {
                // Family breast < waist < hip; the branch just above handles breast > waist > hip
                // as InvertTriAngle. This null check must stay ahead of the next two branches,
                // which read thigh.Value under the same first two conditions and so are reached
                // only when thigh is set.
                imgBody.Visibility = ViewStates.Gone;
                txt.Text = "شما باید دور ران خود را نیز وارد نمایید";
                if (!listShortage.Exists(x => x == "دور ران")) listShortage.Add("دور ران");
                return;
            }
            else if (AnthropometryActivity.thisBodyInfo.breast < AnthropometryActivity.thisBodyInfo.waist &&
                     AnthropometryActivity.thisBodyInfo.waist < AnthropometryActivity.thisBodyInfo.heap &&
                     (AnthropometryActivity.thisBodyInfo.thigh.Value * 2) > AnthropometryActivity.thisBodyInfo.heap)
                shape = "TriAngle";
            else if (AnthropometryActivity.thisBodyInfo.breast < AnthropometryActivity.thisBodyInfo.waist &&
                     AnthropometryActivity.thisBodyInfo.waist < AnthropometryActivity.thisBodyInfo.heap &&
                     (AnthropometryActivity.thisBodyInfo.thigh.Value * 2) <= AnthropometryActivity.thisBodyInfo.heap)
                shape = "Spoon";
            else if (AnthropometryActivity.thisBodyInfo.waist > AnthropometryActivity.thisBodyInfo.heap &&
                     AnthropometryActivity.thisBodyInfo.waist > AnthropometryActivity.thisBodyInfo.breast)
            {
                // Waist larger than both hip and breast: a shoulder wider than the waist gives
                // Oval, otherwise Diamond. Without a shoulder value the method stops with a
                // prompt.
                if (AnthropometryActivity.thisBodyInfo.shoulder == null)
                {
                    imgBody.Visibility = ViewStates.Gone;
                    txt.Text = "شما باید دور شانه خود را نیز وارد نمایید";
                    if (!listShortage.Exists(x => x == "دور شانه")) listShortage.Add("دور شانه");
                    return;
                }
                else if (AnthropometryActivity.thisBodyInfo.shoulder > AnthropometryActivity.thisBodyInfo.waist)
                    shape = "Oval";
                else
                    shape = "Diamond";
            }

            // Combinations that no branch matches, such as waist equal to hip, leave shape empty
            // and fall to the else below, which hides the picture.
            if (shape != "")
            {
                // Each case pairs a drawable with a title line and a description. Case strings
                // must match the values assigned above exactly, because an unmatched string
                // changes nothing and leaves the starting image visible.
                switch (shape)
                {
                    case "HourGlass":
                        imgBody.SetImageResource(Resource.Drawable.body_shape_hourglass);
                        txt.Text =
                            "نوع استایل بدن: ساعت شنی شکل\n" +
                            "تبریک میگم شکل بدن شما بگونه ای است که بسیاری از زنان تلاش برای رسیدن به آن میکنند، دور سینه و دور باسن شما تقریبا هم اندازه هستند، انحنای کمر شما به زیبایی نمایان است، شانه های شما با باسن شما همراستا است، باسن نسبتا گردی دارید و که از کنار و جلو به زیبایی به نظر می رسد، طول بالاتنه و پایین تنه اباهم کاملا متناسب است، و درمجموع از هارمونی خوبی برخوردار هستید.";
                        break;

                    case "TopHourGlass":
                        imgBody.SetImageResource(Resource.Drawable.body_shape_tophourglass);
                        txt.Text =
                            "نوع استایل بدن: ساعت شنی شکل متمرکز به بالا\n" +
                            "در این نوع شکل بدن شما کمر و سینه های زیبا و مشخصی دارید و سینه ها از باسن شما بزرگتر است، شانه های شما به خوبی با باسن شما همراستا شده است.باسن نسبتا گردی دارید و که از کنار و جلو به زیبایی به نظر می رسد، طول بالاتنه و پایین تنه اباهم کاملا متناسب است، و درمجموع از هارمونی خوبی برخوردار هستید.";
                        break;

                    case "Straight":
                        imgBody.SetImageResource(Resource.Drawable.body_shape_straight);
                        txt.Text =
                            "نوع استایل بدن: مستقیم و یا مستطیلی شکل\n" +
                            "شکل بدن شما متعارف ترین و مرسوم ترین شکل موجود است، باسن و دورسینه شما باهم متعادل است و نسبتا همسان می باشد. انحنای دور کمر شما کاملا مشخص نیست، افزایش وزن شما بیشتر در بدنه اصلی و سپس در بالای ران و بازوها اضافه می شود.انحنای پایینی پاها احتمالا یکی از جذاب ترین بخش های بدن شما می باشد.";
                        break;

                    case "TriAngle":
                        imgBody.SetImageResource(Resource.Drawable.body_shape_triangle);
                        txt.Text =
                            "نوع استایل بدن: مثلثی و یا گلابی شکل\n" +
                            "دور باسن شما بزرگتر از دور سینه شما است، دور کمر شما به زیبایی نمایان است، شما گردنی ظریف و باریک متناسب با بازوها و شانه ها دارید، وزن گیری ابتدایی شما در ناحیه باسن و پاها است که به دنبال آن وزن در شکم و بخش بالایی بدن اضافه خواهد شد. کمر شما یکی از زیباترین بخشهای بدن شما میباشد.";
                        break;

                    case "Spoon":
                        txt.Text =
                            "نوع استایل بدن: قاشقی و یا 8 شکل\n" +
                            "دور باسن شما از دور سینه تان بزرگتر است، شما انحنای کمر مشخصی دارید، باسن شما تاقچه ای شکل است، و تمایل برای وزن گیری در شکم و پهلوهای شما بیشتر است، قسمت پایین پاها و بازوهای شما از اندامهای جذاب شما می باشند.";
                        imgBody.SetImageResource(Resource.Drawable.body_shape_spoon);
                        break;

                    case "InvertTriAngle":
                        imgBody.SetImageResource(Resource.Drawable.body_shape_inverttriangle);
                        txt.Text =
                            "نوع استایل بدن: مثلثی معکوس شکل\n" +
                            "شما بالاتنه بزگتری نسبت به پایین تنه دارید، شانه های پهن، سینه های کافی و پشت عریضی دارید، باسن کوچکی دارید و بدن شما تمایل به وزن گیری در دو طرف آن دارد، پاهای شما به زیبایی شکل گرفته و نمایان است.";
                        break;

                    case "Oval":
                        imgBody.SetImageResource(Resource.Drawable.body_shape_oval);
                        txt.Text =
                            "نوع استایل بدن: بیضی یا سیبی شکل\n" +
                            "شما سینه های بزرگ و میان تنه بزرگ و باسن باریکی دارید، کمر شما قابل تشخیص نیست و عریض ترین بخش بدن شما می باشد.شما صورت پهن و گردن نسبتا کلفتی دارید، باسن صافی و پاهای باریکی دارید. زیباترین قسمت بدن شما پاهای خوش شکل شما می باشد.";
                        break;

                    case "Diamond":
                        imgBody.SetImageResource(Resource.Drawable.body_shape_diamond);
                        txt.Text =
                            "نوع استایل بدن: لوزی یا الماسی شکل\n" +
                            "این نوع شکل کمتر دیده می شود، باسن شما از دور سینه و دور شانه تان بزگتر است، بدن شما تمایل به اضافه وزن در شکم و باسن و لگن و بخش پایینی دارد، دور کمر شما پهن ترین بخش بدن شما است، بخش پایینی پای شما از اندامهای جذاب شما می باشد. شما بازوهای به نسبت باریکی نیز دارید.";
                        break;
                }
            }
            else
            {
                imgBody.Visibility = ViewStates.Gone;
                txt.Text = "شما باید دور کمر، دور سینه و دور باسن خود را وارد نمایید";
            }
        }

        /// <summary>
        /// Computes BMI and a frame-dependent ideal BMI from height, weight and wrist, writes the
        /// advice text and plots the user against constant-BMI curves. Height is divided by 100
        /// before squaring, so it is taken in centimetres.
        /// </summary>
        private bool BuildBMIChart()
        {
            var tv = FindViewById<TextView>(Resource.Id.txtBodyInfo);

            double height;
            double weight;
            string frameText;

            if (AnthropometryActivity.thisBodyInfo.Height == null ||
                AnthropometryActivity.thisBodyInfo.Weight == null ||
                AnthropometryActivity.thisBodyInfo.wrist == null)
            {
                if (AnthropometryActivity.thisBodyInfo.Height == null)
                    AddShortage("قد");
                if (AnthropometryActivity.thisBodyInfo.Weight == null)
                    AddShortage("وزن");
                if (AnthropometryActivity.thisBodyInfo.wrist == null)
                    AddShortage("دور مچ");

                tv.Text = "شما باید قد، وزن و دور مچ خود را وارد نمایید";
                return false;
            }

            height = AnthropometryActivity.thisBodyInfo.Height.Value;
            weight = AnthropometryActivity.thisBodyInfo.Weight.Value;

            // Frame size
            if (AnthropometryActivity.thisBodyInfo.Height / AnthropometryActivity.thisBodyInfo.wrist > 11)
                frameText = "ریز";
            else if (AnthropometryActivity.thisBodyInfo.Height / AnthropometryActivity.thisBodyInfo.wrist >= 10.1)
                frameText = "متوسط";
            else
                frameText = "درشت";

            // Height divided by wrist: above 11 gives the first frame label, 10.1 to 11 the middle
            // one, and below 10.1 the third. Example: height 165 and wrist 15 give exactly 11,
            // which is not above 11, so the middle label applies. The same ratio drives idealBMI.
            double frameValue = AnthropometryActivity.thisBodyInfo.Height.Value /
                                AnthropometryActivity.thisBodyInfo.wrist.Value;

            double idealBMI;

            // Between 8.6 and 12.5 the ideal BMI falls linearly from 24 to 19.5 as the ratio
            // grows, and ratios outside that span clamp to those ends. Example ratio 11: (1.5 /
            // 3.9) × 4.5 + 19.5 ≈ 21.23.
            if (frameValue <= 12.5 && frameValue >= 8.6)
            {
                idealBMI = ((12.5 - frameValue) / 3.9) * 4.5 + 19.5;
            }
            else if (frameValue > 12.5)
            {
                idealBMI = 19.5;
            }
            else
            {
                idealBMI = 24;
            }

            // BMI شما
            double bmi = weight / Math.Pow(height / 100, 2);

            // Continuing: weight 60 at height 165 gives BMI 60 / 1.65² ≈ 22.04, which lies inside
            // 21.23 ± 1, so the text reports the ideal range. The same idealBMI also places the
            // two ideal curves in the chart.
            tv.Text = BuildBmiText(bmi, idealBMI, frameText);

            SetupBmiLineChart(chartBMI, idealBMI, weight, height);

            return true;
        }


        #endregion

        #region Chart Setup Helpers

        /// <summary>
        /// Draws one value as a dot over coloured bands. X is the ratio and the hidden Y axis spans
        /// −1 to 1; each RangeDef becomes a strip line filling that height, and the dot sits at Y 0
        /// in the middle. Existing series and annotations are cleared first so that repeated setup
        /// does not pile up.
        /// </summary>
        private void SetupSingleValueRangeChart(
    SfChart chart,
    double xMin,
    double xMax,
    string xTitle,
    RangeDef[] ranges,
    double value,
    string valueSeriesName)
        {
            chart.Series?.Clear();
            chart.Annotations?.Clear();

            // محور X به‌صورت نسبت واقعی
            chart.PrimaryAxis = new NumericalAxis
            {
                Minimum = xMin,
                Maximum = xMax
            };

            // The title typeface is set through a cast to ChartLabelStyle, so tf must already be
            // loaded.
            chart.PrimaryAxis.Title.Text = xTitle;
            ((ChartLabelStyle)chart.PrimaryAxis.Title).Typeface = tf;

            // محور ثانویه کم‌اندازه چون فقط برای نمایش نوار استفاده می‌شود
            chart.SecondaryAxis = new NumericalAxis
            {
                Minimum = -1,
                Maximum = 1
            };
            chart.SecondaryAxis.Visibility = Visibility.Hidden;

            // Cast to reach StripLines, which exist on NumericalAxis.
            var axis = ((NumericalAxis)chart.PrimaryAxis);

            // نوارهای رنگی
            axis.StripLines?.Clear();

            foreach (var r in ranges)
            {
                // Start and Width come from the band ends: 0.75–0.80 gives Start 0.75 and Width
                // 0.05. The colour is looked up by title, so titles must match GetRangeColor's
                // cases.
                var sl = new NumericalStripLine
                {
                    Start = r.Start,
                    Width = r.End - r.Start,
                    SegmentStart = -1,
                    SegmentEnd = 1,
                    FillColor = GetRangeColor(r.Title),
                    Visibility = Visibility.Visible,
                    Segmented = true
                };
                
                axis.StripLines.Add(sl);
            }

            // داده مقدار کاربر
            var pts = new ObservableCollection<ChartPoint>
    {
        new ChartPoint(value, 0)
    };

            // A single-point series. A value outside xMin–xMax lies outside the visible axis
            // range, and the legend shows the series as a circle.
            chart.Series.Add(new ScatterSeries
            {
                ItemsSource = pts,
                XBindingPath = "X",
                YBindingPath = "Y",
                Label = valueSeriesName,
                ScatterHeight = 13,
                ScatterWidth = 13,
                Color = Color.CornflowerBlue,
                StrokeColor = Color.Black,
                StrokeWidth = 1,
                LegendIcon = ChartLegendIcon.Circle
            });

            // Strip lines are not series, so the dot's label is the only legend entry here.
            chart.Legend.Visibility = Visibility.Visible;
            chart.Legend.IconVisibility = Visibility.Visible;
            chart.Legend.LabelStyle.Typeface = tf;
            chart.Legend.LabelStyle.TextSize = 11;
            chart.Legend.ItemMarginRight = 3;
            chart.Legend.ItemMarginLeft = 3;
        }

        /// <summary>
        /// Draws one horizontal bar per age group, split into stacked segments whose lengths are
        /// the gaps between that group's thresholds. Each bar therefore spans 0 to 40, with four
        /// coloured zones split at LowMax, IdealMax and NormalMax.
        /// </summary>
        private void SetupFatStackedChart(
    SfChart chart,
    List<FatAgeGroup> groups,
    double fatPercent,
    string currentGroupLabel)
        {
            chart.Series?.Clear();
            chart.Annotations?.Clear();

            // The 0–40 value axis matches the total of each stack, which is why the top segment is
            // 40 − NormalMax.
            chart.SecondaryAxis = new NumericalAxis { Minimum = 0, Maximum = 40 };
            chart.SecondaryAxis.Title.Text = "درصد چربی";
            ((ChartLabelStyle)chart.SecondaryAxis.Title).Typeface = tf;


            // The category axis holds the group labels, and Inversed reverses their order along
            // the axis.
            chart.PrimaryAxis = new CategoryAxis { Inversed = true };
            chart.PrimaryAxis.Title.Text = "گروه سنی";
            ((ChartLabelStyle)chart.PrimaryAxis.Title).Typeface = tf;


            var low = new ObservableCollection<FatRow>();
            var ideal = new ObservableCollection<FatRow>();
            var normal = new ObservableCollection<FatRow>();
            var high = new ObservableCollection<FatRow>();
            var top = new ObservableCollection<FatRow>();

            // The five collections are filled in step, one row per group, so index i in every
            // collection is the same group. Example for 17–20: 10, 6.7, 5.4, 6.7 and 11.2, which
            // add up to 40.
            foreach (var g in groups)
            {
                // The first segment of 10 belongs to the transparent first series, so the visible
                // colours start at 10 percent.
                low.Add(new FatRow(g.Label, 10));
                ideal.Add(new FatRow(g.Label, g.LowMax - 10));
                normal.Add(new FatRow(g.Label, g.IdealMax - g.LowMax));
                high.Add(new FatRow(g.Label, g.NormalMax - g.IdealMax));
                top.Add(new FatRow(g.Label, 40 - g.NormalMax));
            }

            // لایهٔ پایه (از 0 تا 10)
            chart.Series.Add(new StackingBarSeries
            {
                ItemsSource = low,
                XBindingPath = "Category",
                YBindingPath = "Value",
                Color = Color.Transparent
            });
            // Series are stacked in the order they are added. Each Label becomes a legend entry,
            // and the transparent base series has no Label.
            chart.Series.Add(new StackingBarSeries
            {
                ItemsSource = ideal,
                XBindingPath = "Category",
                YBindingPath = "Value",
                Label = "کمبود چربی",
                Color = Color.Rgb(246, 249, 173)
            });
            chart.Series.Add(new StackingBarSeries
            {
                ItemsSource = normal,
                XBindingPath = "Category",
                YBindingPath = "Value",
                Label = "چربی ایده آل",
                Color = Color.Rgb(186, 215, 157)
            });
            chart.Series.Add(new StackingBarSeries
            {
                ItemsSource = high,
                XBindingPath = "Category",
                YBindingPath = "Value",
                Label = "چربی قابل قبول",
                Color = Color.Rgb(168, 184, 208)
            });
            chart.Series.Add(new StackingBarSeries
            {
                ItemsSource = top,
                XBindingPath = "Category",
                YBindingPath = "Value",
                Label = "چربی بالا",
                Color = Color.Rgb(235, 155, 155)
            });

            chart.Legend.IconVisibility = Visibility.Visible;
            chart.Legend.Visibility = Visibility.Visible;
            chart.Legend.LabelStyle.Typeface = tf;
            chart.Legend.LabelStyle.TextSize = 11;
            chart.Legend.ItemMarginRight = 3;
            chart.Legend.ItemMarginLeft = 3;
        }

        /// <summary>
        /// Plots weight on X (30–120) against height on Y (130–210), with five constant-BMI curves,
        /// the user's point and two zero-width rectangles that serve as guide lines from the axes
        /// to that point.
        /// </summary>
        private void SetupBmiLineChart(
            SfChart chart,
            double idealBMI,
            double myWeight,
            double myHeight)
        {
            chart.Series?.Clear();
            chart.Annotations?.Clear();

            chart.PrimaryAxis = new NumericalAxis { Minimum = 30, Maximum = 120 };
            chart.PrimaryAxis.Title.Text = "وزن (کیلوگرم)";
            ((ChartLabelStyle)chart.PrimaryAxis.Title).Typeface = tf;


            chart.SecondaryAxis = new NumericalAxis { Minimum = 130, Maximum = 210 };
            chart.SecondaryAxis.Title.Text = "قد (سانتیمتر)";
            ((ChartLabelStyle)chart.SecondaryAxis.Title).Typeface = tf;

            // Fixed limits 18.5, 25 and 30, followed by the ideal band idealBMI ± 1, the same band
            // BuildBmiText tests against.
            chart.Series.Add(MakeBmiLineSeries(18.5, "مرز BMI 18.5"));
            chart.Series.Add(MakeBmiLineSeries(25, "مرز BMI 25"));
            chart.Series.Add(MakeBmiLineSeries(30, "مرز BMI 30"));
            chart.Series.Add(MakeBmiLineSeries(idealBMI - 1, "ایده آل - 1"));
            chart.Series.Add(MakeBmiLineSeries(idealBMI + 1, "ایده آل + 1"));

            var userPoint = new ObservableCollection<ChartPoint>
            {
                new ChartPoint(myWeight, myHeight)
            };

            chart.Series.Add(new ScatterSeries
            {
                ItemsSource = userPoint,
                XBindingPath = "X",
                YBindingPath = "Y",
                Label = "وضعیت من"
            });

            // X1 equals X2, so this rectangle collapses to a vertical line from height 130 up to
            // the user's height; the next one is the horizontal line from weight 30 to the user's
            // weight.
            chart.Annotations.Add(new RectangleAnnotation
            {
                X1 = myWeight,
                X2 = myWeight,
                Y1 = 130,
                Y2 = myHeight,
                StrokeWidth = 1
            });

            chart.Annotations.Add(new RectangleAnnotation
            {
                Y1 = myHeight,
                Y2 = myHeight,
                X1 = 30,
                X2 = myWeight,
                StrokeWidth = 1
            });

            chart.Legend.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Samples weight = height² × bmi / 10000 every 5 from height 130 to 210, which gives 17
        /// points. Example: bmi 25 at height 170 gives 28900 × 25 / 10000 = 72.25.
        /// </summary>
        private FastLineSeries MakeBmiLineSeries(double bmi, string label)
        {
            var pts = new ObservableCollection<ChartPoint>();

            for (double h = 130; h <= 210; h += 5)
            {
                double w = Math.Pow(h, 2) * bmi / 10000.0;
                pts.Add(new ChartPoint(w, h));
            }

            return new FastLineSeries
            {
                ItemsSource = pts,
                XBindingPath = "X",
                YBindingPath = "Y",
                Label = label
            };
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Adds a name only once; the order of first addition is the order shown in the dialog.
        /// </summary>
        private void AddShortage(string title)
        {
            if (!listShortage.Contains(title))
                listShortage.Add(title);
        }

        /// <summary>
        /// Integer division of whole days by 365, which ignores leap days: 10,000 days gives 27.
        /// BirthDay must be set, since .Value is read.
        /// </summary>
        private int GetAge()
        {
            return DateTime.Now.Subtract(MainActivity.PInfo.BirthDay.Value).Days / 365;
        }

        /// <summary>
        /// Rows run in ascending age with LowMax &lt; IdealMax &lt; NormalMax &lt; 40 in each,
        /// which keeps every segment width in SetupFatStackedChart positive. The last row covers
        /// ages 56 to 200.
        /// </summary>
        private List<FatAgeGroup> GetFatAgeGroups()
        {
            return new List<FatAgeGroup>
    {
        new FatAgeGroup("17 تا 20", 17, 20, 16.7, 22.1, 28.8),
        new FatAgeGroup("21 تا 25", 21, 25, 17.8, 23.2, 29.8),
        new FatAgeGroup("26 تا 30", 26, 30, 19.0, 24.4, 30.8),
        new FatAgeGroup("31 تا 35", 31, 35, 20.0, 25.2, 31.6),
        new FatAgeGroup("36 تا 40", 36, 40, 21.2, 26.3, 32.6),
        new FatAgeGroup("41 تا 45", 41, 45, 22.2, 27.2, 33.4),
        new FatAgeGroup("46 تا 50", 46, 50, 23.3, 28.2, 34.3),
        new FatAgeGroup("51 تا 55", 51, 55, 24.3, 29.1, 35.0),
        new FatAgeGroup("بالای 56", 56, 200, 25.5, 30.2, 35.9)
    };
        }

        /// <summary>
        /// Returns the first row whose inclusive range contains age; any age that matches no row,
        /// including one under 17, gets the last row.
        /// </summary>
        private FatAgeGroup FindGroupForAge(List<FatAgeGroup> groups, int age)
        {
            foreach (var g in groups)
            {
                if (age >= g.MinAge && age <= g.MaxAge)
                    return g;
            }
            return groups[groups.Count - 1];
        }

        /// <summary>
        /// Thresholds are strict, so a value equal to LowMax already falls in the second band.
        /// Example with limits 19.0, 24.4 and 30.8: 24.9 sets fatKey to "normalFat".
        /// </summary>
        private string GetFatStatusText(FatAgeGroup g, double fatPercent, out string fatKey)
        {
            if (fatPercent < g.LowMax)
            {
                fatKey = "lowFat";
                return $"چربی بدن شما {fatPercent:F1} درصد است و شما در محدوده کمبود چربی قرار دارید.";
            }
            if (fatPercent < g.IdealMax)
            {
                fatKey = "idealFat";
                return $"چربی بدن شما {fatPercent:F1} درصد است و شما در محدوده چربی ایده آل قرار دارید.";
            }
            if (fatPercent < g.NormalMax)
            {
                fatKey = "normalFat";
                return $"چربی بدن شما {fatPercent:F1} درصد است و شما در محدوده چربی قابل قبول قرار دارید.";
            }

            fatKey = "highFat";
            return $"چربی بدن شما {fatPercent:F1} درصد است و شما در محدوده چربی بالا قبول قرار دارید.";
        }

        /// <summary>
        /// Reads height and weight again from thisBodyInfo, so it relies on BuildBMIChart's null
        /// checks having passed. There are three outcomes: inside idealBmi ± 1 (exclusive), inside
        /// 18.5–25, or outside that range.
        /// </summary>
        private string BuildBmiText(double bmi, double idealBmi, string frame)
        {
            double height = AnthropometryActivity.thisBodyInfo.Height.Value;
            double weight = AnthropometryActivity.thisBodyInfo.Weight.Value;

            string s = $"فاکتور BMI شما {bmi:F1} است، ";

            if (bmi < idealBmi + 1 && bmi > idealBmi - 1)
            {
                s += $"استخوان بندی شما {frame} بوده و وزن شما: {weight:F1} کیلوگرم و در محدوده ایده آل قرار دارد";
                return s;
            }

            // The target is the nearer edge of the ideal band: idealBmi + 1 when above it,
            // idealBmi − 1 when below. Example: height 165, idealBmi 21.23 and weight 65 (BMI ≈
            // 23.88) give 27225 × 22.23 / 10000 ≈ 60.52, so the text asks for a loss of about
            // 4.48.
            double idealWeight = bmi > idealBmi
                ? (Math.Pow(height, 2) * (idealBmi + 1)) / 10000
                : (Math.Pow(height, 2) * (idealBmi - 1)) / 10000;

            if (bmi <= 25 && bmi >= 18.5)
            {
                if (bmi > idealBmi)
                {
                    var down = weight - idealWeight;
                    s += $"استخوان بندی شما {frame} بوده و شما در محدوده وزن نرمال قرار دارید، با این حال وزن ایده آل برای شما {idealWeight:F1} کیلوگرم است که برای دستیابی به آن لازم است {down:F1} کیلوگرم از وزن خود بکاهید.";
                }
                else
                {
                    var up = -weight + idealWeight;
                    s += $"استخوان بندی شما {frame} بوده و شما در محدوده وزن نرمال قرار دارید، با این حال وزن ایده آل برای شما {idealWeight:F1} کیلوگرم است که برای دستیابی به آن لازم است {up:F1} کیلوگرم وزن اضافه نمایید.";
                }
                return s;
            }

            // Outside 18.5–25 the amount is measured to the nearer normal limit rather than to
            // idealWeight. Example: height 165 and weight 81.7 (BMI 30) give 81.7 − 68.06 ≈ 13.64
            // above the BMI-25 weight; every BMI above 25 uses the else branch.
            if (bmi < 18.5)
            {
                var down = (Math.Pow(height, 2) * 18.5) / 10000 - weight;
                s += $"استخوان بندی شما {frame} بوده و وزن ایده آل برای شما {idealWeight:F1} کیلوگرم است و شما {down:F1} کیلوگرم نسبت به محدوده نرمال کمبود وزن دارید.";
            }
            else
            {
                var up = -(Math.Pow(height, 2) * 25) / 10000 + weight;
                s += $"استخوان بندی شما {frame} بوده و وزن ایده آل برای شما {idealWeight:F1} کیلوگرم است و شما {up:F1} کیلوگرم نسبت به محدوده نرمال اضافه وزن دارید.";
            }

            return s;
        }

        /// <summary>
        /// Colours are keyed by band title, and any title not listed gets light gray. Both ratio
        /// charts use these titles, so a given title has the same colour in both.
        /// </summary>
        private Android.Graphics.Color GetRangeColor(string title)
        {
            switch (title)
            {
                case "ایده آل": return Color.Rgb(186, 215, 157);
                case "خوب": return Color.Rgb(168, 184, 208);
                case "متوسط": return Color.Rgb(246, 249, 173);
                case "خطر سلامتی": return Color.Rgb(235, 155, 155);
                case "خطر بالای سلامتی": return Color.Rgb(233, 90, 90);
                default: return Color.LightGray;
            }
        }

        #endregion

        #region Shortage Dialog

        /// <summary>
        /// Builds one sentence from listShortage. A single item uses the first template; several
        /// are joined with "، " between items and " و " before the last, so A, B, C becomes "A، B و
        /// C".
        /// </summary>
        private void ShowShortageDialogIfNeeded()
        {
            if (listShortage.Count <= 0) return;

            string msg;

            if (listShortage.Count == 1)
                msg = "شما باید اندازه " + listShortage[0] + " را نیز وارد نمایید";
            else
            {
                msg = "شما باید اندازه های ";
                for (int i = 0; i < listShortage.Count; i++)
                {
                    if (i == 0)
                        msg += listShortage[i];
                    else if (i == listShortage.Count - 1)
                        msg += " و " + listShortage[i];
                    else
                        msg += "، " + listShortage[i];
                }
                msg += " را وارد نمایید.";
            }

            var dlg = new AndroidX.AppCompat.App.AlertDialog.Builder(this, Resource.Style.CustomAlertDialogTheme);
            dlg.SetMessage(msg);
            dlg.SetPositiveButton("فهمیدم!", (s, e) => { return; });
            dlg.SetIcon(Resource.Drawable.light_bulb);
            dlg.SetTitle("نقص در اندازه های تعیین شده");
            // The dialog is not cancelable, so only the button closes it; the button handler adds
            // nothing to the default dismissal.
            dlg.SetCancelable(false);

            var d = dlg.Show();

            // The message TextView exists only after Show, so its size and font are changed
            // afterwards, using a separate medium font asset rather than tf.
            var textView = (TextView)d.FindViewById(global::Android.Resource.Id.Message);
            textView.TextSize = 11;
            Typeface tff = Typeface.CreateFromAsset(Assets, "fonts/IRANSansMobile_Medium.ttf");
            textView.SetTypeface(tff, TypefaceStyle.Normal);
        }

        #endregion

        #region Internal Models

        /// <summary>
        /// Series bind to these properties by name through XBindingPath "X" and YBindingPath "Y",
        /// so renaming them would stop the series from binding.
        /// </summary>
        private class ChartPoint
        {
            public ChartPoint(double x, double y) { X = x; Y = y; }
            public double X { get; set; }
            public double Y { get; set; }
        }

        /// <summary>
        /// Category and Value are the binding paths of every fat series; Category is the age-group
        /// label that ties the five segments of one bar together.
        /// </summary>
        private class FatRow
        {
            public FatRow(string category, double value)
            {
                Category = category;
                Value = value;
            }

            public string Category { get; set; }
            public double Value { get; set; }
        }

        /// <summary>
        /// One reference row: an inclusive age range plus the upper limits of the first three fat
        /// bands.
        /// </summary>
        private class FatAgeGroup
        {
            public string Label { get; }
            public int MinAge { get; }
            public int MaxAge { get; }
            public double LowMax { get; }
            public double IdealMax { get; }
            public double NormalMax { get; }

            public FatAgeGroup(string label, int minAge, int maxAge, double lowMax, double idealMax, double normalMax)
            {
                Label = label;
                MinAge = minAge;
                MaxAge = maxAge;
                LowMax = lowMax;
                IdealMax = idealMax;
                NormalMax = normalMax;
            }
        }

        /// <summary>
        /// A band on the ratio axis: End − Start becomes the strip width and Title selects the
        /// colour.
        /// </summary>
        private class RangeDef
        {
            public double Start { get; }
            public double End { get; }
            public string Title { get; }

            public RangeDef(double start, double end, string title)
            {
                Start = start;
                End = end;
                Title = title;
            }
        }

        #endregion
    }
}
