/*
 * Draws a ring for the current day of the menstrual cycle and fills three text lines (phase, days,
 * pregnancy chance) from MainActivity.PInfo. OnCreateView finds the text views and then calls
 * TodayInMenstrual, which writes those texts and returns the 1-based cycle day, or 0 when data is
 * missing. That day is passed into the RingShape, and AnimateInitialRing is posted so the ring
 * sweeps in after layout. RefreshMenstrualRing recomputes and redraws at full progress, but only
 * once that first animation has ended. Tapping the ring opens CalendarActivity and tells it,
 * through an extra, whether to open the menstrual info form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Animation;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics.Drawables.Shapes;
using Android.OS;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using DraroVo.Localization;
using DraroVo.Models;

namespace DraroVo.classes
{
    public class MenstrualFragment : Fragment
    {
        private GeneralMethods GM = new GeneralMethods();
        private TextView tvPeriodIn;
        private TextView tvDays;
        private TextView tvChance;
        private ImageView imgShape;

        /// <summary>
        /// Replaced on every CreateRingDrawable call. The animator and RefreshMenstrualRing always
        /// act on the current pair.
        /// </summary>
        private RingShape ringShape;
        private ShapeDrawable ringDrawable;
        /// <summary>
        /// Stays false until the intro animation ends, and AnimateInitialRing resets it to false.
        /// RefreshMenstrualRing does nothing while it is false.
        /// </summary>
        private bool initialAnimationFinished;

        public static bool UpdateMenstrual = false;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            View v;
            v = inflater.Inflate(Resource.Layout.menstrual_fragment, container, false);
            imgShape = v.FindViewById<ImageView>(Resource.Id.imgShape);
            tvPeriodIn = v.FindViewById<TextView>(Resource.Id.tvPeriodIn);
            tvDays = v.FindViewById<TextView>(Resource.Id.tvDays);
            tvChance = v.FindViewById<TextView>(Resource.Id.tvChance);

            // Must come after the FindViewById calls, because TodayInMenstrual writes into
            // tvPeriodIn, tvDays and tvChance. Progress 0 keeps the ring undrawn until the
            // animation starts.
            ringDrawable = CreateRingDrawable(TodayInMenstrual(),0);

            v.FindViewById<TextView>(Resource.Id.tvMenstrualDate).Text = GetTodayString();

            imgShape.SetImageDrawable(ringDrawable);
            // Post delays the animation until imgShape is attached and has been laid out, so the
            // first frames are drawn at the real size.
            imgShape.Post(() => { AnimateInitialRing(); });

            imgShape.Click += ImgShape_Click;

            
            return v;
            

        }

        /// <summary>
        /// Rebuilds the ring without animation and reruns TodayInMenstrual, so the texts and the
        /// day number are refreshed together. It returns early while the intro runs, which keeps it
        /// from replacing the drawable that the animator is updating.
        /// </summary>
        public void RefreshMenstrualRing()
        {
            if (!initialAnimationFinished)
            {
                return;
            }

            imgShape.SetImageDrawable(null);
            // Progress 1 draws the ring complete at once.
            ringDrawable = CreateRingDrawable(TodayInMenstrual(),1);
            imgShape.SetImageDrawable(ringDrawable);
        }

        /// <summary>
        /// Creates a new RingShape for the given day with fixed margin, radius and thickness and
        /// the given starting progress. It also stores the shape in ringShape so later code can
        /// change DrawProgress. The 1000 by 1000 intrinsic size gives the ImageView a size to scale
        /// the drawable from.
        /// </summary>
        private ShapeDrawable CreateRingDrawable(int today,float progress)
        {
            ringShape = new RingShape(
                margin: 30,
                radius: 455,
                thickness: 45,
                today: today);

            ringShape.DrawProgress = progress;

            var drawable = new ShapeDrawable(ringShape);
            drawable.SetIntrinsicHeight(1000);
            drawable.SetIntrinsicWidth(1000);

            return drawable;
        }

        /// <summary>
        /// Runs the intro animation in steps. It resets the ring to progress 0, hides the three
        /// texts and shrinks the ring to 96%. It then animates DrawProgress from 0 to 1 over 850 ms
        /// with a decelerating curve. At the end it fades the texts in over 220 ms and scales the
        /// ring back to 100% over 180 ms.
        /// </summary>
        private void AnimateInitialRing()
        {
            // Nothing to animate if CreateRingDrawable has not run yet.
            if (ringShape == null || ringDrawable == null)
            {
                return;
            }

            initialAnimationFinished = false;
            ringShape.DrawProgress = 0f;
            ringDrawable.InvalidateSelf();
            imgShape.Invalidate();
            tvPeriodIn.Alpha = 0f;
            tvDays.Alpha = 0f;
            tvChance.Alpha = 0f;
            imgShape.ScaleX = 0.96f;
            imgShape.ScaleY = 0.96f;

            var animator = ValueAnimator.OfFloat(0f, 1f);
            animator.SetDuration(850);
            animator.SetInterpolator(new DecelerateInterpolator());
            // Each frame writes the eased fraction into the shape. It then invalidates both the
            // drawable and the view so the partial ring is redrawn.
            animator.Update += (sender, e) =>
            {
                float value = (float)e.Animation.AnimatedValue;
                ringShape?.DrawProgress = value;
                ringDrawable?.InvalidateSelf();
                imgShape?.Invalidate();
            };
            animator.AnimationEnd += (sender, e) =>
            {
                // From here on RefreshMenstrualRing may replace the ring.
                initialAnimationFinished = true;
                // Forces the ring to full progress whatever value the last update frame carried.
                ringShape.DrawProgress = 1f;
                ringDrawable.InvalidateSelf();
                imgShape.Invalidate();
                tvPeriodIn.Animate().Alpha(1f).SetDuration(220).Start();
                tvDays.Animate().Alpha(1f).SetDuration(220).Start();
                tvChance.Animate().Alpha(1f).SetDuration(220).Start();
                imgShape.Animate().ScaleX(1f).ScaleY(1f).SetDuration(180).Start();
            };
            animator.Start();
        }

        /// <summary>
        /// Both branches start CalendarActivity with ReorderToFront and the same transition. They
        /// differ only in the OpenMenstrualInfo extra, which is true when tvDays shows one of the
        /// two placeholder texts. MenstrualNotCompeleted sets one placeholder, and the
        /// irregular-cycle branch of TodayInMenstrual sets the other when the expected cycle is
        /// over.
        /// </summary>
        private void ImgShape_Click(object sender, EventArgs e)
        {

            if (tvDays.Text == "تکمیل مشخصات" || tvDays.Text == "تعیین روز پریود")
            {
                Intent intent = new Intent(this.Activity, typeof(CalendarActivity));
                intent.AddFlags(ActivityFlags.ReorderToFront);
                intent.PutExtra("OpenMenstrualInfo", true);
                StartActivity(intent);
                this.Activity.OverridePendingTransition(Resource.Animation.pull_out, Resource.Animation.fade_out);
            }
            else
            {
                Intent intent = new Intent(this.Activity, typeof(CalendarActivity));
                intent.AddFlags(ActivityFlags.ReorderToFront);
                intent.PutExtra("OpenMenstrualInfo", false);
                StartActivity(intent);
                this.Activity.OverridePendingTransition(Resource.Animation.pull_out, Resource.Animation.fade_out);
            }

        }

        /// <summary>
        /// Builds the header text from three parts separated by spaces. The first is the Persian
        /// weekday name chosen by the switch. The second is the day of the month from
        /// PersianCalendar. The third is the month name that GM.MonthNumberToName returns for the
        /// Persian month number.
        /// </summary>
        private string GetTodayString()
        {
            var persian = new PersianCalendar();
            string todayString = "";
            switch (DateTime.Today.DayOfWeek)
            {
                case System.DayOfWeek.Sunday:
                    todayString = "یکشنبه";
                    break;
                case System.DayOfWeek.Monday:
                    todayString = "دوشنبه";
                    break;
                case System.DayOfWeek.Tuesday:
                    todayString = "سه شنبه";
                    break;
                case System.DayOfWeek.Wednesday:
                    todayString = "چهارشنبه";
                    break;
                case System.DayOfWeek.Thursday:
                    todayString = "پنجشنبه";
                    break;
                case System.DayOfWeek.Friday:
                    todayString = "جمعه";
                    break;
                case System.DayOfWeek.Saturday:
                    todayString = "شنبه";
                    break;
                default:
                    break;
            }
            // Day and month come from the Persian calendar, while the weekday comes from
            // DateTime.DayOfWeek, which does not depend on the calendar.
            todayString = todayString + " " + persian.GetDayOfMonth(DateTime.Today).ToString() + " " + GM.MonthNumberToName(persian.GetMonth(DateTime.Today));
            return todayString;
        }

        /// <summary>
        /// Returns the 1-based day of the current cycle for the ring, or 0 when the data is
        /// incomplete or the irregular cycle has passed its maximum length. As a side effect it
        /// sets all three text views. The path depends on PInfo.RegularMenstrual: null means
        /// missing data, true selects the fixed-length cycle rules, and false selects the min/max
        /// rules for irregular cycles.
        /// </summary>
        private int TodayInMenstrual()
        {
            // i is set as a progress marker before each step. If anything throws, the catch
            // reports the exception to App Center Crashes with the last marker under the key
            // "line" and returns 0.
            int i = 0;
            try
            {
                i = 1;
                // Resets the size to 24 sp first, because the placeholder branches shrink tvDays
                // to 18 sp.
                tvDays.SetTextSize(Android.Util.ComplexUnitType.Sp, 24);
                if (MainActivity.PInfo.RegularMenstrual != null)
                {
                    i = 2;
                    if ((bool)MainActivity.PInfo.RegularMenstrual)
                    {
                        i = 3;
                        if (MainActivity.PInfo.LMP != null)
                        {
                            i = 4;
                            // Takes the days since LMP modulo the cycle length, so dayCount is the
                            // 0-based day in the current cycle even when LMP is several cycles
                            // old. For example, with MenstrualLength 28 and LMP 30 days ago, 30 %
                            // 28 = 2. A null MenstrualLength makes the cast throw, and 0 makes the
                            // modulo throw; both end in the catch.
                            int dayCount = DateTime.Today.Subtract((DateTime)MainActivity.PInfo.LMP).Days % (int)MainActivity.PInfo.MenstrualLength;
                            // befor counts the days until the next expected period and ranges from
                            // 1 to MenstrualLength when LMP is not in the future. Ovulation is
                            // placed at befor 15: the branches below report days since or until
                            // that point and grade the pregnancy chance by distance from it.
                            int befor = (int)MainActivity.PInfo.MenstrualLength - dayCount;
                            i = 5;
                            // befor 9 to 11 reports ovulation 15 - befor days ago, so 4 to 6 days.
                            // befor 1 to 8 reports the period in befor days. Both grade the chance
                            // as negligible.
                            if (befor < 12)
                            {
                                if (befor > 8)
                                {
                                    tvPeriodIn.Text = "تخمک گذاری در";
                                    tvDays.Text = FormatHelper.toPersianNumber((15 - befor).ToString()) + " روز قبل";
                                    tvChance.Text = "احتمال ناچیز بارداری";
                                }
                                else
                                {
                                    tvPeriodIn.Text = "پریود در";
                                    tvDays.Text = FormatHelper.toPersianNumber(befor.ToString()) + " روز بعد";
                                    tvChance.Text = "احتمال ناچیز بارداری";
                                }
                            }
                            else if (befor == 12)
                            {
                                // befor 12 and 13 are ovulation 3 and 2 days ago with low chance,
                                // 14 is yesterday with high chance, and 15 is today with the
                                // highest grade.
                                tvPeriodIn.Text = "تخمک گذاری در";
                                tvDays.Text = FormatHelper.toPersianNumber((3).ToString()) + " روز قبل";
                                tvChance.Text = "احتمال پایین بارداری";
                            }
                            else if (befor == 13)
                            {
                                tvPeriodIn.Text = "تخمک گذاری در";
                                tvDays.Text = FormatHelper.toPersianNumber(2.ToString()) + " روز قبل";
                                tvChance.Text = "احتمال پایین بارداری";
                            }
                            else if (befor == 14)
                            {
                                i = 6;
                                tvPeriodIn.Text = "تخمک گذاری در";
                                tvDays.Text = "دیروز";
                                tvChance.Text = "احتمال بالای بارداری";
                            }
                            else if (befor == 15)
                            {
                                tvPeriodIn.Text = "تخمک گذاری در";
                                tvDays.Text = "امروز";
                                tvChance.Text = "احتمال بسیار بالای بارداری";
                            }
                            else if (befor <= 17 && befor >= 16)
                            {
                                // befor 16 and 17 mean ovulation in 1 or 2 days with high chance.
                                // befor 18 and 19, handled next, mean 3 or 4 days with low chance.
                                tvPeriodIn.Text = "تخمک گذاری در";
                                tvDays.Text = FormatHelper.toPersianNumber((befor - 15).ToString()) + " روز بعد";
                                tvChance.Text = "احتمال بالای بارداری";
                            }
                            else if (befor == 18 || befor == 19)
                            {
                                tvPeriodIn.Text = "تخمک گذاری در";
                                tvDays.Text = FormatHelper.toPersianNumber((befor - 15).ToString()) + " روز بعد";
                                tvChance.Text = "احتمال پایین بارداری";
                            }
                            else if (dayCount < MainActivity.PInfo.PeriodLength)
                            {
                                // Reached only when befor is above 19. The day counts as a
                                // bleeding day while dayCount is below PeriodLength; a null
                                // PeriodLength makes that comparison false. For example, with
                                // length 28, PeriodLength 5 and dayCount 2, befor is 26 and the
                                // text shows period day 3.
                                i = 7;
                                tvPeriodIn.Text = "عادت ماهیانه";
                                tvDays.Text = "روز " + FormatHelper.toPersianNumber((dayCount + 1).ToString()) + " پریود";
                                i = 8;
                                if (befor > 19)
                                {
                                    tvChance.Text = "احتمال ناچیز بارداری";
                                }
                                else if (befor == 18 || befor == 19)
                                {
                                    tvChance.Text = "احتمال پایین بارداری";
                                }
                                else
                                {
                                    tvChance.Text = "احتمال بالای بارداری";
                                }
                                i = 9;
                            }
                            else
                            {
                                // Covers the days after bleeding ends and before the fertile
                                // window. For example, with length 28 and dayCount 6, befor is 22
                                // and the text shows ovulation in 7 days with negligible chance.
                                i = 10;
                                tvPeriodIn.Text = "تخمک گذاری در";
                                tvDays.Text = FormatHelper.toPersianNumber((befor - 15).ToString()) + " روز بعد";
                                tvChance.Text = "احتمال ناچیز بارداری";
                                i = 11;
                            }
                            // The 1-based day is returned to the ring, for example dayCount 2
                            // gives 3.
                            return dayCount + 1;

                        }
                        else
                        {
                            // A regular cycle without LMP cannot be placed, so the placeholder is
                            // shown and the ring gets day 0.
                            i = 12;
                            MenstrualNotCompeleted();
                            i = 13;
                            return 0;
                        }
                    }
                    else
                    {
                        i = 14;
                        // The irregular path needs MenstrualMax, MenstrualMin, PeriodLength and
                        // LMP. If any is null, control falls through to MenstrualNotCompeleted
                        // below.
                        if (MainActivity.PInfo.MenstrualMax != null && MainActivity.PInfo.MenstrualMin != null && MainActivity.PInfo.PeriodLength != null)
                        {
                            if (MainActivity.PInfo.LMP != null)
                            {
                                i = 15;
                                // Applies only while today is earlier than LMP plus MenstrualMax.
                                // Past that, the else branch asks for a new period date.
                                if (MainActivity.PInfo.LMP.Value.AddDays((int)MainActivity.PInfo.MenstrualMax) > DateTime.Today)
                                {
                                    i = 16;
                                    tvDays.SetTextSize(Android.Util.ComplexUnitType.Sp, 24);
                                    // minDay is the number of days until the earliest expected
                                    // period, and maxDay is the spread between the longest and
                                    // shortest cycle. Later, minDay + maxDay gives the days until
                                    // the latest expected period. Each of the two distances is
                                    // scored 0 to 3 with the ovulation table of the regular path,
                                    // and the scores are stored in chanc and ch.
                                    int minDay = (int)MainActivity.PInfo.MenstrualMin - DateTime.Today.Subtract((DateTime)MainActivity.PInfo.LMP).Days;
                                    int maxDay = (int)MainActivity.PInfo.MenstrualMax - (int)MainActivity.PInfo.MenstrualMin;
                                    int chanc = 0;
                                    int daynow = DateTime.Today.Subtract((DateTime)MainActivity.PInfo.LMP).Days;

                                    // Shows the cycle day since LMP. The bleeding-day branches
                                    // below replace this text.
                                    tvDays.Text = FormatHelper.toPersianNumber(((daynow + 1).ToString())) + " دوره";



                                    tvPeriodIn.Text = "روز";
                                    i = 17;
                                    // Scores the earliest-period distance: 12, 13, 18 and 19 score
                                    // 1; 14, 16 and 17 score 2; 15 scores 3; every other value
                                    // scores 0.
                                    if (minDay < 12)
                                    {
                                        if (minDay > 8)
                                        {
                                            tvChance.Text = "احتمال ناچیز بارداری";
                                        }

                                    }
                                    else if (minDay == 12)
                                    {
                                        chanc = 1;
                                    }
                                    else if (minDay == 13)
                                    {
                                        chanc = 1;
                                    }
                                    else if (minDay == 14)
                                    {
                                        chanc = 2;
                                    }
                                    else if (minDay == 15)
                                    {
                                        chanc = 3;
                                    }
                                    else if (minDay <= 17 && minDay > 15)
                                    {
                                        chanc = 2;
                                    }
                                    else if (minDay == 18 || minDay == 19)
                                    {
                                        chanc = 1;
                                    }
                                    else if (daynow < (int)MainActivity.PInfo.PeriodLength)
                                    {
                                        // Reached for minDay values of 0 to 8 or 20 and above
                                        // while daynow is within PeriodLength. It switches the
                                        // texts to the bleeding-day form and scores 0 here.
                                        i = 18;
                                        tvPeriodIn.Text = "عادت ماهیانه";
                                        tvDays.Text = "روز " + FormatHelper.toPersianNumber((daynow + 1).ToString()) + " پریود";

                                        if (minDay <= 19)
                                        {
                                            if (minDay == 18 || minDay == 19)
                                            {
                                                chanc = 1;
                                            }
                                            else
                                            {
                                                chanc = 0;
                                            }
                                        }
                                        i = 19;

                                    }
                                    else
                                    {
                                        chanc = 0;
                                    }

                                    i = 20;
                                    int ch = 0;


                                    // minDay is reused from here to hold the distance to the
                                    // latest expected period. It is scored with the same table
                                    // into ch.
                                    minDay = minDay + maxDay;
                                    i = 21;
                                    if (minDay < 12)
                                    {
                                        if (minDay > 8)
                                        {
                                            tvChance.Text = "احتمال ناچیز بارداری";
                                        }

                                    }
                                    else if (minDay == 12)
                                    {
                                        ch = 1;
                                    }
                                    else if (minDay == 13)
                                    {
                                        ch = 1;
                                    }
                                    else if (minDay == 14)
                                    {
                                        ch = 2;
                                    }
                                    else if (minDay == 15)
                                    {
                                        ch = 3;
                                    }
                                    else if (minDay <= 17 && minDay > 15)
                                    {

                                        ch = 2;
                                    }
                                    else if (minDay == 18 || minDay == 19)
                                    {
                                        ch = 1;
                                    }
                                    else if (daynow < (int)MainActivity.PInfo.PeriodLength)
                                    {
                                        // Same bleeding-day override as for the earliest-period
                                        // score, now judged on the latest-period distance.
                                        i = 22;
                                        tvPeriodIn.Text = "عادت ماهیانه";
                                        tvDays.Text = "روز " + FormatHelper.toPersianNumber((daynow + 1).ToString()) + " پریود";

                                        if (minDay <= 19)
                                        {
                                            if (minDay == 18 || minDay == 19)
                                            {
                                                ch = 1;
                                            }
                                            else
                                            {
                                                ch = 0;
                                            }
                                        }
                                        i = 22;

                                    }
                                    else
                                    {
                                        ch = 0;
                                    }

                                    // Combines the two scores, and every path below sets tvChance,
                                    // replacing any earlier text. Both 0 gives negligible. A sum
                                    // of 1 gives very low. 1 and 1 gives low. Otherwise the
                                    // default is fairly low: 3 with both nonzero gives medium,
                                    // both at least 2 gives high, and a sum of 4 gives medium.
                                    // Example: Min 26, Max 32, LMP 10 days ago, PeriodLength 5
                                    // gives minDay 16 (score 2), then 22 (score 0), so the sum is
                                    // 2 and the result is fairly low.
                                    if (chanc == 0 && ch == 0)
                                    {
                                        tvChance.Text = "احتمال ناچیز بارداری";
                                    }
                                    else if (ch + chanc == 1)
                                    {
                                        tvChance.Text = "احتمال خیلی پایین بارداری";
                                    }
                                    else if (ch == 1 && chanc == 1)
                                    {
                                        tvChance.Text = "احتمال پایین بارداری";
                                    }
                                    else
                                    {
                                        tvChance.Text = "احتمال نسبتا پایین بارداری";
                                        if (ch + chanc == 3)
                                        {
                                            if (ch != 0 && chanc != 0)
                                            {
                                                tvChance.Text = "احتمال متوسط بارداری";
                                            }
                                        }
                                        else if (ch >= 2 && chanc >= 2)
                                        {
                                            tvChance.Text = "احتمال بالای بارداری";
                                        }
                                        else if (ch + chanc == 4)
                                        {
                                            tvChance.Text = "احتمال متوسط بارداری";
                                        }
                                    }

                                    i = 23;


                                    // No modulo is needed here, because this branch runs only
                                    // while daynow is below MenstrualMax.
                                    return daynow + 1;
                                }
                                else
                                {
                                    // The longest expected cycle has passed. The view asks for a
                                    // new period date in the smaller 18 sp size and gives the ring
                                    // day 0.
                                    i = 24;
                                    tvPeriodIn.Text = "دوره جدید";
                                    tvDays.Text = "تعیین روز پریود";
                                    tvDays.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
                                    tvChance.Text = "احتمال بارداری نامشخص";
                                    i = 25;
                                    return 0;
                                }
                            }
                        }
                        MenstrualNotCompeleted();
                        return 0;
                    }
                }
                else
                {
                    i = 26;
                    MenstrualNotCompeleted();
                    return 0;
                }
            }
            catch (Exception ex) { var a = new Dictionary<string, string> { { "line", i.ToString() } }; Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, a); return 0; }
        }

        /// <summary>
        /// Writes the missing-data placeholders. Its tvDays text is one of the two that
        /// ImgShape_Click checks to open the menstrual info form.
        /// </summary>
        private void MenstrualNotCompeleted()
        {
            tvPeriodIn.Text = "نقض اطلاعات عادت ماهیانه";
            tvDays.Text = "تکمیل مشخصات";
            tvDays.SetTextSize(Android.Util.ComplexUnitType.Sp, 18);
            tvChance.Text = "احتمال بارداری نامشخص";
        }
    }
}
