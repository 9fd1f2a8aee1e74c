/*
 * GeneralMethods members of the calendar area (docs/missing.md 2.2): the grid parameters of a Persian
 * month, which CalendarMonth lays out as 6 rows of 7 days, the week starting on Saturday.
 */
using System;
using System.Globalization;

namespace DraroVo
{
    public partial class GeneralMethods
    {
        /// <summary>First column (0 = Saturday … 6 = Friday) and number of days of Persian month m of year y.</summary>
        public void GetCalendarParameters(int y, int m, out int firstWeekday, out int daysInMonth)
        {
            var pc = new PersianCalendar();
            daysInMonth = pc.GetDaysInMonth(y, m);
            firstWeekday = ((int)pc.ToDateTime(y, m, 1, 0, 0, 0, 0).DayOfWeek + 1) % 7;
        }
    }
}
