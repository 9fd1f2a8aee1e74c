/*
 * Supplies a ViewPager with an effectively endless month calendar: 1000 pages, where index 500
 * stands for the current month and each page is an inflated layout holding a CalendarMonth that
 * knows its month offset from that center. Taps on any day cell come back to one handler. That
 * handler either expands the activity's pane, or hides it and loads the day's stored menstrual
 * properties from the database into the activity. Each page view is also the pager's item key, so
 * instantiation returns the view and destruction removes that same object.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.AppCenter.Analytics;
using DraroVo.Models;
using System;
using System.Collections.Generic;
using AndroidX.ViewPager.Widget;

namespace DraroVo.classes
{
    public class CalendarPagerAdapter : PagerAdapter
    {
        LayoutInflater thisLayoutinflater;
        CalendarActivity thisActivity;
        /// <summary>
        /// Page count; with 500 as the center, month offsets run from -500 to 499.
        /// </summary>
        const int count = 1000;
        List<int> Positions;
        /// <summary>
        /// Latches to true once position 500 has been instantiated and is never reset; until then,
        /// pages are returned without being tagged or added to the container.
        /// </summary>
        bool allow = false;
        /// <summary>
        /// Static flag that is raised while a cell tap is being handled, so other code can see that
        /// a tap is in progress.
        /// </summary>
        public static bool imgPositionClicked = false;

        Database db = new Database();

        public CalendarPagerAdapter(Activity activity)
        {
            thisActivity = activity as CalendarActivity;
        }

        public override int Count => count;

        public override bool IsViewFromObject(View view, Java.Lang.Object @object)
        {
            return view == @object;
        }


        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            thisLayoutinflater = (LayoutInflater)thisActivity.ApplicationContext.GetSystemService(Context.LayoutInflaterService);
            View view = thisLayoutinflater.Inflate(Resource.Layout.activity_one_month_cal_test, container, false);
            CalendarMonth cal = view.FindViewById<CalendarMonth>(Resource.Id.calendarMonth1);

            cal.OneCalendarCellClick += calendar_OneCalendarCellClick;

            if (position == 500)
            {
                allow = true;
            }
            if (allow)
            {
                // Offset example: position 503 gets tag "calendar3" and MonthPosition 3, and
                // position 498 gets "calendar-2" and -2.
                cal.Tag = "calendar" + (position - 500);
                cal.MonthPosition = position - 500;
                container.AddView(view);
                // Only the current month's page drives the activity's background image: a
                // PregnancyBackId of -1 clears and hides it, and any other value is decoded as a
                // drawable resource and shown.
                if (cal.MonthPosition == 0)
                {
                    if (cal.PregnancyBackId == -1)
                    {
                        thisActivity.KenBurnsBack.SetImageBitmap(null);
                        thisActivity.KenBurnsBack.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        thisActivity.KenBurnsBack.Visibility = ViewStates.Visible;
                        using (Bitmap photo = BitmapFactory.DecodeResource(thisActivity.Resources, cal.PregnancyBackId))
                        {
                            thisActivity.KenBurnsBack.SetImageBitmap(photo);
                        }
                    }
                }
            }

            return view;
        }

        void calendar_OneCalendarCellClick(CalendarCell sender, bool expandOn)
        {
            CalendarPagerAdapter.imgPositionClicked = true;
            // Step marker updated between calls, so a crash report shows how far the handler got.
            int line = 0;
            try
            {
                if (thisActivity == null) return;
                line = 1;
                if (expandOn)
                {
                    line = 2;
                    thisActivity.ChangedCellProperties = false;
                    line = 3;
                    thisActivity.ExpandPane();
                    line = 4;
                }
                else
                {
                    line = 5;
                    line = 6;
                    if (thisActivity.allowHidePaneFromExternal)
                    {
                        line = 7;
                        thisActivity.HidePane();
                        line = 8;
                    }

                    // sender.Date is read with .Value, so a cell without a date throws here and is
                    // reported with step 6 or 8, depending on whether the pane was hidden.
                    MenstrualProperty day = db.GetMenstrualProperties(sender.Date.Value);
                    line = 9;
                    thisActivity.SetAllCellProperties(day);
                    line = 10;
                    thisActivity.SetSwitchVisibility();
                    line = 11;
                }
            }
            catch (Exception e)
            {
                // Errors are not rethrown; they are sent to App Center Crashes with the last step
                // number attached as the "line" property.
                Dictionary<string, string> ed = new Dictionary<string, string>();
                ed.Add("line", line.ToString());
                Microsoft.AppCenter.Crashes.Crashes.TrackError(e, ed);
            }
            CalendarPagerAdapter.imgPositionClicked = false;
        }

        public override void DestroyItem(View container, int position, Java.Lang.Object @object)
        {
            // Expects the container to be a ViewPager; the object removed is the view that
            // InstantiateItem returned.
            var v = (container as ViewPager);
            v.RemoveView((View)@object);
        }
    }
}
