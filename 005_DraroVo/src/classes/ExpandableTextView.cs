/*
 * Vertical LinearLayout built in code that shows text limited to a few lines, plus a centered icon
 * button that toggles between the collapsed and full height. Each tap animates the TextView's
 * MaxLines from its current value to the target count and swaps the icon. The expanded flag
 * records which state the next tap reverses. Text and MaxLines expose the inner TextView to
 * callers.
 */
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace DraroVo.classes
{
    public class ExpandableTextView : LinearLayout
    {
        private TextView textView;
        private ImageButton btnExpand;
        private bool expanded = false;
        /// <summary>
        /// Collapsed line limit; the MaxLines property changes it.
        /// </summary>
        private int maxLines = 3;
        /// <summary>
        /// Kept so a new tap can cancel an animation still running.
        /// </summary>
        private ValueAnimator currentAnimator;

        public ExpandableTextView(Context context) : base(context) { Init(context, null); }
        public ExpandableTextView(Context context, IAttributeSet attrs) : base(context, attrs) { Init(context, attrs); }
        public ExpandableTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Init(context, attrs); }

        /// <summary>
        /// All three constructors route here; attrs is accepted but not read.
        /// </summary>
        private void Init(Context context, IAttributeSet attrs)
        {
            Orientation = Android.Widget.Orientation.Vertical;

            // متن
            textView = new TextView(context);
            textView.SetMaxLines(maxLines);

            // فاصله داخلی
            int paddingLeftRight = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 15, context.Resources.DisplayMetrics);
            int paddingTopBottom = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 3, context.Resources.DisplayMetrics);
            textView.SetPadding(paddingLeftRight, paddingTopBottom, paddingLeftRight, paddingTopBottom);
            textView.SetTextSize(ComplexUnitType.Sp, 12); // سایز فونت متن

            // آیکن
            btnExpand = new ImageButton(context);
            btnExpand.SetImageResource(Resource.Drawable.sample_dot); // آیکن پایین
            btnExpand.SetBackgroundColor(Android.Graphics.Color.Transparent);

            // تنظیم اندازه و وسط‌چین کردن آیکن
            var iconLayoutParams = new LayoutParams(140, 140) // عرض و ارتفاع آیکن
            {
                Gravity = GravityFlags.CenterHorizontal,
                TopMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 2, context.Resources.DisplayMetrics) // فاصله از متن
            };
            // The 140 by 140 icon size above is given in pixels, not converted from dp like the
            // paddings and margin.
            btnExpand.SetScaleType(ImageView.ScaleType.CenterInside);

            // کلیک آیکن
            btnExpand.Click += (s, e) =>
            {
                // Starting from the live MaxLines lets a tap during a running animation continue
                // from the partial value.
                int startLines = textView.MaxLines;
                int endLines;

                if (!expanded)
                {
                    endLines = textView.LineCount; // همه متن
                    btnExpand.SetImageResource(Resource.Drawable.sample_up); // آیکن بالا
                }
                else
                {
                    endLines = maxLines; // محدود شده
                    btnExpand.SetImageResource(Resource.Drawable.sample_dot); // آیکن پایین
                }

                AnimateLines(startLines, endLines);
                // The flag flips even when AnimateLines returns early because the line counts
                // match, so the icon and state still toggle.
                expanded = !expanded;
            };

            // اضافه کردن ویو‌ها
            AddView(textView, new LinearLayout.LayoutParams(
                LayoutParams.MatchParent, LayoutParams.WrapContent));

            AddView(btnExpand, iconLayoutParams); // آیکن وسط‌چین با فاصله

        }

        private void AnimateLines(int startLines, int endLines)
        {
            currentAnimator?.Cancel();
            // Equal counts mean nothing to animate; the previous animator has already been
            // cancelled by then.
            int lineDifference = Math.Abs(endLines - startLines);
            if (lineDifference == 0) return;

            // محاسبه مدت زمان بر اساس تعداد خطوط
            int durationPerLine = 25; // مثلا هر خط 25 میلی‌ثانیه
            int minDuration = 150;    // حداقل مدت زمان
            int maxDuration = 500;    // حداکثر مدت زمان

            // 25 ms per line, clamped to 150–500 ms: 10 lines give 250 ms, 3 lines give 75 raised
            // to 150, and 40 lines give 1000 cut to 500.
            int totalDuration = lineDifference * durationPerLine;
            totalDuration = Math.Max(minDuration, Math.Min(totalDuration, maxDuration));

            var animator = ValueAnimator.OfInt(startLines, endLines);
            currentAnimator = animator;
            animator.SetDuration(totalDuration);
            animator.Update += (s, e) =>
            {
                // Each frame sets an intermediate line count, so the height grows or shrinks a
                // line at a time.
                int value = (int)((ValueAnimator)s).AnimatedValue;
                textView.SetMaxLines(value);
            };
            animator.Start();
        }


        public string Text
        {
            get => textView.Text;
            set => textView.Text = value;
        }

        public int MaxLines
        {
            get => maxLines;
            set
            {
                maxLines = value;
                // While expanded the new limit is only stored, and it applies on the next
                // collapse.
                if (!expanded)
                    textView.SetMaxLines(maxLines);
            }
        }
    }
}
