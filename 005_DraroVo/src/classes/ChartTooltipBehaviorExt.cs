/*
 * Supplies two Syncfusion chart tooltips, each showing a day heading and a one-decimal weight line
 * in a vertical layout. ChartTooltipBehaviorExt reads WeekWeight points and casts their Day to
 * int, while ChartTooltipBehaviorExt2 reads thisChildGrowth points and uses their Value. Both map
 * days 1, -1 and -2 to fixed headings and pass every other day to
 * GeneralMethods.FindWeekAndDayShort.
 */
using Android.Graphics;
using Android.Widget;
using Com.Syncfusion.Charts;

namespace DraroVo.classes
{
    class ChartTooltipBehaviorExt : ChartTooltipBehavior
    {
        GeneralMethods GM = new GeneralMethods();
        protected override Android.Views.View GetView(TooltipView tooltipView)
        {
            var layout = new LinearLayout(Chart.Context);
            var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            layout.Orientation = Android.Widget.Orientation.Vertical;
            layout.LayoutParameters = layoutParams;


            var textview1 = new TextView(Chart.Context);
            // Points must be WeekWeight or this cast throws; the int cast drops any fraction of
            // Day, so 15.7 becomes 15.
            var d = (int)((WeekWeight)tooltipView.ChartDataPoint).Day;
            // Day 1 and the special values -1 and -2 get fixed headings; every other day,
            // including 0, goes to the week-and-day formatter.
            if (d == 1)
            {
                textview1.Text = "روز آغاز بارداری";
            }

            else if (d == -1)
            {
                textview1.Text = "حد پایین";
            }

            else if (d == -2)
            {
                textview1.Text = "حد بالا";
            }

            else
            {
                textview1.Text = GM.FindWeekAndDayShort(d);
            }
            textview1.TextSize = 11;
            textview1.SetTextColor(Color.White);
            textview1.Gravity = Android.Views.GravityFlags.Center;

            var textView2 = new TextView(Chart.Context);
            // Weight is rounded to one decimal, so 62.46 gives "62.5", before
            // FormatHelper.toPersianNumber is applied.
            textView2.Text = "وزن: " + FormatHelper.toPersianNumber(((WeekWeight)tooltipView.ChartDataPoint).Weight.ToString("F1")) + " کیلوگرم";
            textView2.TextSize = 11;
            textView2.SetTextColor(Color.White);
            textView2.Gravity = Android.Views.GravityFlags.Center;

            var face = Typeface.CreateFromAsset(Chart.Context.Assets, "fonts/IRANSansMobile.ttf");
            textView2.Typeface = face;
            textview1.Typeface = face;

            layout.AddView(textview1);
            layout.AddView(textView2);
            tooltipView.AddView(layout);
            // The layout is added to the tooltip view, and that view is what the chart displays.
            return tooltipView;
        }
    }
    /// <summary>
    /// Produces the same output as ChartTooltipBehaviorExt, but for thisChildGrowth points whose
    /// Value holds the weight.
    /// </summary>
    class ChartTooltipBehaviorExt2 : ChartTooltipBehavior
    {
        GeneralMethods GM = new GeneralMethods();
        protected override Android.Views.View GetView(TooltipView tooltipView)
        {
            var layout = new LinearLayout(Chart.Context);
            var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent);
            layout.Orientation = Android.Widget.Orientation.Vertical;
            layout.LayoutParameters = layoutParams;


            var textview1 = new TextView(Chart.Context);

            var d = ((thisChildGrowth)tooltipView.ChartDataPoint).Day;
            if (d == 1)
            {
                textview1.Text = "روز آغاز بارداری";
            }

            else if (d == -1)
            {
                textview1.Text = "حد پایین";
            }

            else if (d == -2)
            {
                textview1.Text = "حد بالا";
            }

            else
            {
                textview1.Text = GM.FindWeekAndDayShort(d);
            }
            textview1.TextSize = 11;
            textview1.SetTextColor(Color.White);
            textview1.Gravity = Android.Views.GravityFlags.Center;

            var textView2 = new TextView(Chart.Context);

            // Value is rounded to one decimal, so 7.04 gives "7.0", before
            // FormatHelper.toPersianNumber is applied.
            textView2.Text = "وزن: " + FormatHelper.toPersianNumber(((thisChildGrowth)tooltipView.ChartDataPoint).Value.ToString("F1")) + " کیلوگرم";
            textView2.TextSize = 11;
            textView2.SetTextColor(Color.White);
            textView2.Gravity = Android.Views.GravityFlags.Center;

            var face = Typeface.CreateFromAsset(Chart.Context.Assets, "fonts/IRANSansMobile.ttf");
            textView2.Typeface = face;
            textview1.Typeface = face;

            layout.AddView(textview1);
            layout.AddView(textView2);
            tooltipView.AddView(layout);
            return tooltipView;
        }
    }
}
