/*
 * Builds the Syncfusion chart tooltip for child growth charts: a heading line and a value line,
 * white and centered, stacked vertically inside the given tooltip view. A WeightToHeight point
 * shows its weight and height. Any other point is treated as thisChildGrowth, labelled by its day,
 * and shown with the measurement selected by the static ChildGrowthActivity.TypeGraph.
 */
using Android.Graphics;
using Android.Widget;
using Com.Syncfusion.Charts;

namespace DraroVo.classes
{
    class ChartTooltipBehaviorChild : ChartTooltipBehavior
    {
        GeneralMethods GM = new GeneralMethods();
        protected override Android.Views.View GetView(TooltipView tooltipView)
        {
            var layout = new LinearLayout(Chart.Context);
            var layoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
            layout.Orientation = Android.Widget.Orientation.Vertical;
            layout.LayoutParameters = layoutParams;


            var textview1 = new TextView(Chart.Context);
            var textView2 = new TextView(Chart.Context);
            if (tooltipView.ChartDataPoint is WeightToHeight)
            {
                textview1.Text = "آخرین داده وارد شده";
                // Values here use the default ToString, unlike the one-decimal format used in the
                // other branch.
                textView2.Text = "وزن: " + ((WeightToHeight)tooltipView.ChartDataPoint).Value.ToString() + " کیلوگرم" + "\n" + "قد: " + ((WeightToHeight)tooltipView.ChartDataPoint).Height.ToString() + " سانتیمتر";
            }
            else
            {
                // Any point that is not a WeightToHeight must be a thisChildGrowth, or this cast
                // throws.
                var d = ((thisChildGrowth)tooltipView.ChartDataPoint).Day;

                // Days 0, -1 and -2 are special values with fixed headings; other days become a
                // month-and-day label from GeneralMethods.
                if (d == 0)
                {
                    textview1.Text = "روز تولد";
                }

                else if (d == -1)
                {
                    textview1.Text = "حد پایین طبیعی";
                }

                else if (d == -2)
                {
                    textview1.Text = "حد بالای طبیعی";
                }

                else
                {
                    textview1.Text = GM.GetMonthAndDayForChild(d);
                }
                // A TypeGraph value not matched here leaves the second line empty.
                switch (ChildGrowthActivity.TypeGraph)
                {
                    case "Weight":

                        // Value is rounded to one decimal before FormatHelper.toPersianNumber is
                        // applied, so 3.46 becomes "3.5".
                        textView2.Text = "وزن: " + FormatHelper.toPersianNumber(((thisChildGrowth)tooltipView.ChartDataPoint).Value.ToString("F1")) + " کیلوگرم";
                        break;
                    case "Height":
                        textView2.Text = "قد: " + FormatHelper.toPersianNumber(((thisChildGrowth)tooltipView.ChartDataPoint).Value.ToString("F1")) + " سانتیمتر";
                        break;
                    case "Head":
                        textView2.Text = "دور سر: " + FormatHelper.toPersianNumber(((thisChildGrowth)tooltipView.ChartDataPoint).Value.ToString("F1")) + " سانتیمتر";
                        break;
                    case "WeightHeight":
                        textView2.Text = "وزن: " + FormatHelper.toPersianNumber(((thisChildGrowth)tooltipView.ChartDataPoint).Value.ToString("F1")) + " کیلوگرم";
                        break;
                }
            }


            textview1.TextSize = 11;
            textview1.SetTextColor(Color.White);
            textview1.Gravity = Android.Views.GravityFlags.Center;


            textView2.TextSize = 11;
            textView2.SetTextColor(Color.White);
            textView2.Gravity = Android.Views.GravityFlags.Center;

            // The font is loaded from assets each time a tooltip is built.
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
