/*
 * Builds one month page of a Persian-calendar grid and paints each of its 42 day cells with a
 * state, milestone text and indicator flags. Setting MonthPosition (an offset from today's Persian
 * month) does the work: it resolves the month's first date, gets the day-1 cell offset and day
 * count from GeneralMethods, pushes them into every cell, and then calls SetDaysCompeletely. That
 * method reads the profile in MainActivity.PInfo, the recorded periods in
 * CalendarActivity.PeriodList and the per-day records from Database. From these it sets a
 * pregnancy, lactation or cycle state for each cell, and forecast, fertile and period marks on
 * top. Cell clicks are forwarded through OneCalendarCellClick, and a static selected-month
 * position is shared by every instance, so only one page holds the selection.
 */
using Android.Content;
using Android.Views;
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.Util;
using DraroVo.classes;
using System.Globalization;
using Microsoft.AppCenter.Crashes;
using DraroVo.Models;
using static DraroVo.Models.Enums;
using System.Linq;

namespace DraroVo.classes
{
    /// <summary>
    /// A custom LinearLayout that inflates calendar_month into itself and keeps references to the
    /// 42 CalendarCell children it contains.
    /// </summary>
    public class CalendarMonth : LinearLayout
    {
        /// <summary>
        /// Static, so every CalendarMonth page shares it; together with CellSelected it tells a
        /// second click on the same cell apart from a click on a cell with the same IdCell on
        /// another page.
        /// </summary>
        private static  Int32 SelectedMonthPosition;
        /// <summary>
        /// Persian year and month of today, static and shared; every new instance overwrites both
        /// in initialize, and YearAndMonthAndDay counts MonthPosition offsets from them.
        /// </summary>
        public static int yearNow;
        public static int monthNow;

        /// <summary>
        /// Drawable resource id for the page background, or -1 for none; SetDaysCompeletely resets
        /// it to -1 first and sets it only for pregnancy pages.
        /// </summary>
        public int PregnancyBackId =-1;
        /// <summary>
        /// A single PersianCalendar shared by all instances to convert between Persian
        /// year/month/day and DateTime and to step months.
        /// </summary>
        private static PersianCalendar PDate = new PersianCalendar();
        private GeneralMethods GM = new GeneralMethods();


        private View V;


        public delegate void OneCalendarCellEventHandler(CalendarCell sender, Boolean expandOn);
        /// <summary>
        /// Index k holds the view with id calendarCell(k+1); day d of the month sits at index
        /// InitialDayOfMonth + d - 1, and every loop below indexes the array that way.
        /// </summary>
        public CalendarCell[] CalendarCellsArray = new CalendarCell[42];

        private int monthposition;
        /// <summary>
        /// The cell last clicked or auto-selected as today; it is null until the first selection,
        /// and YearAndMonthAndDay reports day -1 while it is null.
        /// </summary>
        public CalendarCell CellSelected;
        /// <summary>
        /// Array index of the cell that shows day 1, filled by
        /// GeneralMethods.GetCalendarParameters; cells before it and after InitialDayOfMonth +
        /// NumberOfDaysInTheMonth - 1 are padding.
        /// </summary>
        public int InitialDayOfMonth;
        public int NumberOfDaysInTheMonth;

        DateTime firstDateinMonth;
        /// <summary>
        /// DateTime of day 1 of today's Persian month, fixed in initialize; MonthPosition offsets
        /// are added to it to find each page's first date.
        /// </summary>
        DateTime dtFirstDayOfThisMonth;

        private Database db = new Database();

        private Context ThisContext;

        /// <summary>
        /// Constructor used when the view is inflated from XML; it stores the context and runs
        /// initialize, so the cells exist but no month is loaded until MonthPosition is set.
        /// </summary>
        public CalendarMonth(Context context, IAttributeSet attributeSet) : base(context, attributeSet)
        {
            ThisContext = context;
            initialize();
        }

        /// <summary>
        /// Captures today's Persian year and month, derives the first date of that month, inflates
        /// the layout and wires the cells, in that order.
        /// </summary>
        public void initialize()
        {
            yearNow = PDate.GetYear(DateTime.Today);
            monthNow = PDate.GetMonth(DateTime.Today);
            dtFirstDayOfThisMonth = PDate.ToDateTime(yearNow, monthNow, 1, 0, 0, 0, 0);
            // Inflate must run before InitializeCells, because FindViewById only finds the cells
            // once calendar_month has been added as children of this layout.
            V = Inflate(this.Context, Resource.Layout.calendar_month, this);
            InitializeCells();

        }

        /// <summary>
        /// Raised for every cell click and for the automatic selection of today; the bool is true
        /// only when the already selected cell on the same page is clicked again.
        /// </summary>
        public event OneCalendarCellEventHandler OneCalendarCellClick;

        /// <summary>
        /// Fills CalendarCellsArray from the 42 layout ids in order and subscribes
        /// item_CalendarCellClick on each cell.
        /// </summary>
        private void InitializeCells()
        {
            CalendarCellsArray[0] = FindViewById<CalendarCell>(Resource.Id.calendarCell1);
            CalendarCellsArray[1] = FindViewById<CalendarCell>(Resource.Id.calendarCell2);
            CalendarCellsArray[2] = FindViewById<CalendarCell>(Resource.Id.calendarCell3);
            CalendarCellsArray[3] = FindViewById<CalendarCell>(Resource.Id.calendarCell4);
            CalendarCellsArray[4] = FindViewById<CalendarCell>(Resource.Id.calendarCell5);
            CalendarCellsArray[5] = FindViewById<CalendarCell>(Resource.Id.calendarCell6);
            CalendarCellsArray[6] = FindViewById<CalendarCell>(Resource.Id.calendarCell7);
            CalendarCellsArray[7] = FindViewById<CalendarCell>(Resource.Id.calendarCell8);
            CalendarCellsArray[8] = FindViewById<CalendarCell>(Resource.Id.calendarCell9);
            CalendarCellsArray[9] = FindViewById<CalendarCell>(Resource.Id.calendarCell10);

            CalendarCellsArray[10] = FindViewById<CalendarCell>(Resource.Id.calendarCell11);
            CalendarCellsArray[11] = FindViewById<CalendarCell>(Resource.Id.calendarCell12);
            CalendarCellsArray[12] = FindViewById<CalendarCell>(Resource.Id.calendarCell13);
            CalendarCellsArray[13] = FindViewById<CalendarCell>(Resource.Id.calendarCell14);
            CalendarCellsArray[14] = FindViewById<CalendarCell>(Resource.Id.calendarCell15);
            CalendarCellsArray[15] = FindViewById<CalendarCell>(Resource.Id.calendarCell16);
            CalendarCellsArray[16] = FindViewById<CalendarCell>(Resource.Id.calendarCell17);
            CalendarCellsArray[17] = FindViewById<CalendarCell>(Resource.Id.calendarCell18);
            CalendarCellsArray[18] = FindViewById<CalendarCell>(Resource.Id.calendarCell19);
            CalendarCellsArray[19] = FindViewById<CalendarCell>(Resource.Id.calendarCell20);

            CalendarCellsArray[20] = FindViewById<CalendarCell>(Resource.Id.calendarCell21);
            CalendarCellsArray[21] = FindViewById<CalendarCell>(Resource.Id.calendarCell22);
            CalendarCellsArray[22] = FindViewById<CalendarCell>(Resource.Id.calendarCell23);
            CalendarCellsArray[23] = FindViewById<CalendarCell>(Resource.Id.calendarCell24);
            CalendarCellsArray[24] = FindViewById<CalendarCell>(Resource.Id.calendarCell25);
            CalendarCellsArray[25] = FindViewById<CalendarCell>(Resource.Id.calendarCell26);
            CalendarCellsArray[26] = FindViewById<CalendarCell>(Resource.Id.calendarCell27);
            CalendarCellsArray[27] = FindViewById<CalendarCell>(Resource.Id.calendarCell28);
            CalendarCellsArray[28] = FindViewById<CalendarCell>(Resource.Id.calendarCell29);
            CalendarCellsArray[29] = FindViewById<CalendarCell>(Resource.Id.calendarCell30);

            CalendarCellsArray[30] = FindViewById<CalendarCell>(Resource.Id.calendarCell31);
            CalendarCellsArray[31] = FindViewById<CalendarCell>(Resource.Id.calendarCell32);
            CalendarCellsArray[32] = FindViewById<CalendarCell>(Resource.Id.calendarCell33);
            CalendarCellsArray[33] = FindViewById<CalendarCell>(Resource.Id.calendarCell34);
            CalendarCellsArray[34] = FindViewById<CalendarCell>(Resource.Id.calendarCell35);
            CalendarCellsArray[35] = FindViewById<CalendarCell>(Resource.Id.calendarCell36);
            CalendarCellsArray[36] = FindViewById<CalendarCell>(Resource.Id.calendarCell37);
            CalendarCellsArray[37] = FindViewById<CalendarCell>(Resource.Id.calendarCell38);
            CalendarCellsArray[38] = FindViewById<CalendarCell>(Resource.Id.calendarCell39);
            CalendarCellsArray[39] = FindViewById<CalendarCell>(Resource.Id.calendarCell40);

            CalendarCellsArray[40] = FindViewById<CalendarCell>(Resource.Id.calendarCell41);
            CalendarCellsArray[41] = FindViewById<CalendarCell>(Resource.Id.calendarCell42);

            // If the layout lacks any of the 42 ids, FindViewById returns null for it and this
            // loop throws NullReferenceException.
            foreach (var calendarcell in CalendarCellsArray)
            {
                calendarcell.CalendarCellClick += new CalendarCell.CalendarCellEventHandler(item_CalendarCellClick);
            }
        }

        protected override void OnFinishInflate()
        {
        }
        /// <summary>
        /// Keeps one selection across all pages. A repeat click on the selected cell of the
        /// selected page is passed on with true. Any other click clears IsSelected on the old cell,
        /// stores the new cell and this page's position, and passes it on with false.
        /// </summary>
        void item_CalendarCellClick(CalendarCell sender, EventArgs e)
        {


            if (CellSelected != null)
            {
                // Both the cell id and the page must match; the same IdCell on a different month
                // page counts as a new selection.
                if ((CellSelected.IdCell == sender.IdCell) && (MonthPosition == SelectedMonthPosition))
                    OneCalendarCellClick(sender, true);
                else
                {
                    // The previous cell is deselected before CellSelected is replaced, otherwise
                    // two cells would show as selected.
                    CellSelected.IsSelected = false;
                    CellSelected = sender;
                    SelectedMonthPosition = MonthPosition;
                    OneCalendarCellClick(sender, false);
                }
            }
            else
            {
                CellSelected = sender;
                SelectedMonthPosition = MonthPosition;
                OneCalendarCellClick(sender, false);
            }
        }

        /// <summary>
        /// DateTime of day 1 of the shown Persian month; the MonthPosition setter writes it and
        /// every date-range check in SetDaysCompeletely reads it.
        /// </summary>
        public DateTime FirstDateinMonth
        {
            get { return firstDateinMonth; }
            set { firstDateinMonth = value; }
        }

        /// <summary>
        /// Returns [Persian year, Persian month, selected day or -1] for the page, computed from
        /// monthNow, yearNow and MonthPosition.
        /// </summary>
        public int[] YearAndMonthAndDay
        {
            get
            {
                // C# % and / truncate toward zero, so remain has the sign of MonthPosition and
                // stays in -11..11. The three branches then carry into the year. Example: monthNow
                // 1, MonthPosition -1 gives remain -1, addYear 0, sum 0, so month 12 of yearNow -
                // 1. Example: monthNow 12, MonthPosition 13 gives remain 1, addYear 1, sum 13, so
                // month 1 of yearNow + 2.
                int remain = MonthPosition % 12;
                int addYear = MonthPosition / 12;
                int[] res = new int[3];
                if (monthNow + remain <= 0)
                {
                    res[1] = monthNow + remain + 12;
                    res[0] = yearNow + addYear -1;
                }
                else if (monthNow + remain > 12)
                {
                    res[1] = monthNow + remain - 12;
                    res[0] = yearNow + addYear+1;
                }
                else
                {
                    res[1] = monthNow + remain;
                    res[0] = yearNow + addYear;
                }

                // The day comes from the selected cell's DayInt, which holds even if that cell was
                // selected on another page.
                if (CellSelected != null)
                    res[2] = CellSelected.DayInt;
                else
                    res[2] = -1;

                return res;
            }
        }

        /// <summary>
        /// Offset in months from today's Persian month (0 is the current month, negative is
        /// earlier). Setting it reloads the whole page: first date, grid parameters, each cell's
        /// day, then all states and marks.
        /// </summary>
        public int MonthPosition
        {
            get { return monthposition; }
            set
            {
                monthposition = value;

                // Persian month arithmetic from day 1 of the current month. For example, -1 gives
                // day 1 of the previous Persian month, with month lengths following the Persian
                // calendar.
                FirstDateinMonth = PDate.AddMonths(dtFirstDayOfThisMonth, MonthPosition);

                // YearAndMonthAndDay is evaluated twice here and recomputes the year and month
                // each time from the monthposition just stored.
                GM.GetCalendarParameters(YearAndMonthAndDay[0], YearAndMonthAndDay[1], out InitialDayOfMonth, out NumberOfDaysInTheMonth);

                // Each cell receives the day-1 offset, the day count and the first date, and gets
                // its day from these before any state is painted.
                foreach (var SetCalendarCell in CalendarCellsArray)
                {
                    SetCalendarCell.SetDay(InitialDayOfMonth, NumberOfDaysInTheMonth, FirstDateinMonth);
                }

                // false because InitialDayOfMonth and NumberOfDaysInTheMonth were fetched just
                // above; a true call would only repeat that request.
                SetDaysCompeletely(false);

                foreach (var calendarCell in CalendarCellsArray)
                {
                    calendarCell.SetDay(InitialDayOfMonth, NumberOfDaysInTheMonth, FirstDateinMonth);
                }
            }
        }

        /// <summary>
        /// Paints the page in layers. First the whole grid gets one base state: Pregnancy,
        /// Lactation or Safe. Then cycle forecasts and recorded fertile and period marks are drawn
        /// over it. Then a pregnancy start or childbirth inside the month is drawn, today is
        /// marked, and the database indicators are set. Later writes to a cell's MenstrualState
        /// replace earlier ones, so the order of these blocks decides which mark shows. Pass true
        /// to refresh the grid parameters first.
        /// </summary>
        public void SetDaysCompeletely(Boolean UpdateParameters)
        {
            // Progress marker written before each step and sent with any caught exception, so a
            // crash report shows how far painting got.
            int Line = 0;
            try
            {

            Line = 1;
            // Cleared on every call, so a page that was a pregnancy page and no longer is loses
            // its background.
            PregnancyBackId = -1;

            if (UpdateParameters)
                GM.GetCalendarParameters(YearAndMonthAndDay[0], YearAndMonthAndDay[1], out InitialDayOfMonth, out NumberOfDaysInTheMonth);

            Line = 2;
            // Last day of the month. For example, a 31-day month gives FirstDateinMonth + 30.
            DateTime EndDate = this.FirstDateinMonth.Date.AddDays(NumberOfDaysInTheMonth - 1);

            Boolean IsPregnancyMonth = false;
            Boolean IsLactationMonth = false;

            Line = 3;
            // Pregnancy milestone texts are written whenever a pregnancy began on or before the
            // last day of the month and either no birth is recorded or the birth is not before day
            // 1 of this month.
            if (MainActivity.PInfo.PregnancyStartDay != null)
            {
                Line = 4;
                if (MainActivity.PInfo.PregnancyStartDay <= EndDate)
                {
                    Line = 5;
                    Boolean AfterLaborDay = false;
                    // With no ChildBirth the pregnancy is taken as ongoing; with a birth on or
                    // after day 1 of the month, this month may still hold pregnancy days.
                    if (MainActivity.PInfo.ChildBirth == null)
                    {
                        AfterLaborDay = true;
                        Line = 6;
                    }
                    else if (MainActivity.PInfo.ChildBirth >= this.FirstDateinMonth)
                        AfterLaborDay = true;


                    Line = 7;
                    if (AfterLaborDay)
                    {
                        Line = 8;
                        // Days from the pregnancy start to day 1 of the month. It is negative when
                        // the pregnancy starts inside the month.
                        TimeSpan ts = this.FirstDateinMonth.Subtract(MainActivity.PInfo.PregnancyStartDay.Value);//در ماه چندم هستیم

                        // The argument is a 1-based day count of the pregnancy. Example: a start
                        // 10 days before the month gives day 11 for the first cell. A start on the
                        // 5th gives ts.Days -4, so the 5th (i 4) gets day 1, and earlier days get
                        // 0 or less, which GetSpecialDay maps to an empty text.
                        for (int i = 0; i < NumberOfDaysInTheMonth; i++)
                            this.CalendarCellsArray[i + InitialDayOfMonth].SpecialDayText = GetSpecialDay(i + ts.Days + 1);

                    }
                }

                Line = 9;
                // A full pregnancy month: the pregnancy started on or before day 1, and no birth
                // is recorded or the birth falls after the last day.
                if ((MainActivity.PInfo.PregnancyStartDay <= firstDateinMonth))
                {
                    Line = 10;
                    if (MainActivity.PInfo.ChildBirth == null)
                    {
                        IsPregnancyMonth = true;
                    }
                    else if (EndDate < MainActivity.PInfo.ChildBirth)
                    {
                        IsPregnancyMonth = true;
                    }
                }

                Line = 11;
            }
            // The lactation test runs only when the page is not a pregnancy page. It needs a birth
            // on or before day 1, and an LMP that is either missing or earlier than the birth.
            if (IsPregnancyMonth == false)
                if (MainActivity.PInfo.ChildBirth != null)
                {
                    Line = 12;
                    if (MainActivity.PInfo.ChildBirth <= firstDateinMonth)
                    {
                        Line = 13;
                        if (MainActivity.PInfo.LMP == null)
                            IsLactationMonth = true;
                        else if (MainActivity.PInfo.LMP < MainActivity.PInfo.ChildBirth)
                            IsLactationMonth = true;

                    }
                }

            Line = 14;
            // Pregnancy page: choose a weekly background, mark the cell where the pregnancy day
            // count reaches 280, and set every cell's state to Pregnancy.
            if (IsPregnancyMonth)
            {
                    // tsPregnancyWeek.Days is never negative here, because a pregnancy page
                    // requires the start to be on or before day 1.
                    Line = 15;
                /* پیدا کردن ستونی که باید دکمه هفتگی هفته بارداری نمایش داده شود */
                TimeSpan tsPregnancyWeek = this.FirstDateinMonth.Subtract(MainActivity.PInfo.PregnancyStartDay.Value);//در ماه چندم هستیم
                // Example: 20 days since the start gives 3 + 20 / 7 = 5, so pregnantdate5. The
                // following check marks BirthVisible on index InitialDayOfMonth + 279 - days. With
                // 260 days elapsed, that is index InitialDayOfMonth + 19, the 20th of the month,
                // the day whose 1-based count is 280.
                int weekCell = 3 + (tsPregnancyWeek.Days / 7);


                /* خط زیر هفته 40 بارداری را نمایش می دهد */
                if (280 - tsPregnancyWeek.Days >= 1 && 280 - tsPregnancyWeek.Days <= NumberOfDaysInTheMonth)
                    this.CalendarCellsArray[InitialDayOfMonth + 279 - tsPregnancyWeek.Days].BirthVisible = true;

                Line = 16;
                // Past 43 the switch is skipped and PregnancyBackId keeps the -1 set at the top of
                // the method.
                if (weekCell <= 43)
                {
                    // Values 41 to 43 all reuse the week-40 background.
                    if (weekCell > 40)
                        weekCell = 40;


                    // Maps the clamped week number to its drawable, one case per value from 1 to
                    // 40.
                    switch (weekCell)
                    {
                        case 1:
                            PregnancyBackId = Resource.Drawable.pregnantdate2;
                            //هفته بارداری
                            break;
                        case 2:
                            PregnancyBackId = Resource.Drawable.pregnantdate2;
                            break;
                        case 3:
                            PregnancyBackId = Resource.Drawable.pregnantdate3;
                            break;
                        case 4:
                            PregnancyBackId = Resource.Drawable.pregnantdate4;
                            break;
                        case 5:
                            PregnancyBackId = Resource.Drawable.pregnantdate5;
                            break;
                        case 6:
                            PregnancyBackId = Resource.Drawable.pregnantdate6;
                            break;
                        case 7:
                            PregnancyBackId = Resource.Drawable.pregnantdate7;
                            break;
                        case 8:
                            PregnancyBackId = Resource.Drawable.pregnantdate8;
                            break;
                        case 9:
                            PregnancyBackId = Resource.Drawable.pregnantdate9;
                            break;
                        case 10:
                            PregnancyBackId = Resource.Drawable.pregnantdate10;
                            break;
                        case 11:
                            PregnancyBackId = Resource.Drawable.pregnantdate11;
                            break;
                        case 12:
                            PregnancyBackId = Resource.Drawable.pregnantdate12;
                            break;
                        case 13:
                            PregnancyBackId = Resource.Drawable.pregnantdate13;
                            break;
                        case 14:
                            PregnancyBackId = Resource.Drawable.pregnantdate14;
                            break;
                        case 15:
                            PregnancyBackId = Resource.Drawable.pregnantdate15;
                            break;
                        case 16:
                            PregnancyBackId = Resource.Drawable.pregnantdate16;
                            break;
                        case 17:
                            PregnancyBackId = Resource.Drawable.pregnantdate17;
                            break;
                        case 18:
                            PregnancyBackId = Resource.Drawable.pregnantdate18;
                            break;
                        case 19:
                            PregnancyBackId = Resource.Drawable.pregnantdate19;
                            break;
                        case 20:
                            PregnancyBackId = Resource.Drawable.pregnantdate20;
                            break;
                        case 21:
                            PregnancyBackId = Resource.Drawable.pregnantdate21;
                            break;
                        case 22:
                            PregnancyBackId = Resource.Drawable.pregnantdate22;
                            break;
                        case 23:
                            PregnancyBackId = Resource.Drawable.pregnantdate23;
                            break;
                        case 24:
                            PregnancyBackId = Resource.Drawable.pregnantdate24;
                            break;
                        case 25:
                            PregnancyBackId = Resource.Drawable.pregnantdate25;
                            break;
                        case 26:
                            PregnancyBackId = Resource.Drawable.pregnantdate26;
                            break;
                        case 27:
                            PregnancyBackId = Resource.Drawable.pregnantdate27;
                            break;
                        case 28:
                            PregnancyBackId = Resource.Drawable.pregnantdate28;
                            break;
                        case 29:
                            PregnancyBackId = Resource.Drawable.pregnantdate29;
                            break;
                        case 30:
                            PregnancyBackId = Resource.Drawable.pregnantdate30;
                            break;
                        case 31:
                            PregnancyBackId = Resource.Drawable.pregnantdate31;
                            break;
                        case 32:
                            PregnancyBackId = Resource.Drawable.pregnantdate32;
                            break;
                        case 33:
                            PregnancyBackId = Resource.Drawable.pregnantdate33;
                            break;
                        case 34:
                            PregnancyBackId = Resource.Drawable.pregnantdate34;
                            break;
                        case 35:
                            PregnancyBackId = Resource.Drawable.pregnantdate35;
                            break;
                        case 36:
                            PregnancyBackId = Resource.Drawable.pregnantdate36;
                            break;
                        case 37:
                            PregnancyBackId = Resource.Drawable.pregnantdate37;
                            break;
                        case 38:
                            PregnancyBackId = Resource.Drawable.pregnantdate38;
                            break;
                        case 39:
                            PregnancyBackId = Resource.Drawable.pregnantdate39;
                            break;
                        case 40:
                            PregnancyBackId = Resource.Drawable.pregnantdate40;
                            break;
                        default:
                            PregnancyBackId = -1;
                            break;
                    }

                    Line = 17;
                }

                Line = 18;
                // All 42 cells, padding included, get Pregnancy, so no state from an earlier month
                // is left on this page.
                foreach (var calendarCell in CalendarCellsArray)
                {
                    calendarCell.MenstrualState = WomanTime.Pregnancy;
                }

                Line = 19;
            }
            else if (IsLactationMonth)
            {
                // Lactation page: no background, child milestone texts by days since birth, and
                // Lactation on every cell.
                Line = 20;
                PregnancyBackId = -1;

                if (MainActivity.PInfo.ChildBirth != null)
                {
                    // Days from the birth to day 1 of the month, never negative here. Example: a
                    // birth 30 days before the month gives 30 for the first day, so the birth day
                    // itself would be 0.
                    TimeSpan ts = this.FirstDateinMonth.Subtract(MainActivity.PInfo.ChildBirth.Value);//در ماه چندم هستیم

                    for (int i = 0; i < NumberOfDaysInTheMonth; i++)
                        this.CalendarCellsArray[i + InitialDayOfMonth].SpecialDayText = GetSpecialDayForChild(i + ts.Days);
                }

                foreach (var calendarCell in CalendarCellsArray)
                {
                    calendarCell.MenstrualState = WomanTime.Lactation;
                }
                Line = 21;
            }
            else
            {
                Line = 22;
                // Neither pregnancy nor lactation: every cell starts as Safe, and the blocks below
                // paint cycle marks over it.
                foreach (var calendarCell in CalendarCellsArray)
                {
                    calendarCell.MenstrualState = WomanTime.Safe;
                }
                Line = 23;
            }

            // Cycle marks need PeriodLength and LMP. If both are present but RegularMenstrual is
            // unset, the method returns, and the today marking and the database indicators below
            // are not painted.
            if (!(IsPregnancyMonth || IsLactationMonth))
            {
                Line = 24;
                if (MainActivity.PInfo.PeriodLength != null)
                {
                    Line = 25;
                    if (MainActivity.PInfo.LMP != null)
                    {
                        Line = 26;
                        if (MainActivity.PInfo.RegularMenstrual == null) return;

                        if (MainActivity.PInfo.RegularMenstrual == true)
                        {
                            Line = 27;
                            // Days from the last period start to the last day of the month.
                            TimeSpan ts = EndDate.Subtract(MainActivity.PInfo.LMP.Value);//بین آخر ماه و اولین پریودی که اعلام شده تفاوت چقدر است

                            int NumberOfMenstruat = ts.Days / MainActivity.PInfo.MenstrualLength.Value;
                            // Days from the most recent predicted cycle start to the last day of
                            // the month. Example: ts.Days 40 and MenstrualLength 28 give 12, so a
                            // predicted start 12 days before the month end.
                            int ExtraDayMenstruat = ts.Days % MainActivity.PInfo.MenstrualLength.Value;

                            /* میانگین زمانی که ممکن است اعلام شود پریود فرد ممستروال پر شده */

                            Line = 28;
                            // Forecasts are drawn only when LMP is on or before the month's last
                            // day.
                            if (ts.Days >= 0)
                            {
                                Line = 29;
                                // i counts backward from the month end: cell InitialDayOfMonth +
                                // NumberOfDaysInTheMonth - i - 1 is i days before the last day, so
                                // i 0 is the last day.
                                for (int i = 0; i < NumberOfDaysInTheMonth; i++)
                                {
                                    // A day is forecast as period when it lies in the PeriodLength
                                    // days from the predicted start (ExtraDay - PeriodLength < i
                                    // <= ExtraDay), or in the same span one cycle earlier.
                                    // Example: ExtraDay 12, PeriodLength 5, cycle 28 give i 8..12
                                    // and i 36..40, and the second range lies beyond any month.
                                    if ((ExtraDayMenstruat >= i && ExtraDayMenstruat - MainActivity.PInfo.PeriodLength.Value < i) || (ExtraDayMenstruat + MainActivity.PInfo.MenstrualLength.Value >= i &&
                                        ExtraDayMenstruat - MainActivity.PInfo.PeriodLength.Value + MainActivity.PInfo.MenstrualLength.Value < i))
                                    {
                                        Line = 30;
                                        CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.PeriodForecast;
                                    }
                                    else
                                    {
                                        Line = 31;
                                        // Days before the predicted start at ExtraDay, moved by
                                        // one cycle into range. Example: ExtraDay 12 and cycle 28:
                                        // i 27 gives 15, Ovulation; i 0 gives -12 + 28 = 16,
                                        // Fertility.
                                        int CalcMenstrual = i - ExtraDayMenstruat;
                                        if (CalcMenstrual > MainActivity.PInfo.MenstrualLength.Value)
                                        {
                                            CalcMenstrual = CalcMenstrual - MainActivity.PInfo.MenstrualLength.Value;

                                        }
                                        if (CalcMenstrual < 0)
                                        {
                                            CalcMenstrual = CalcMenstrual + MainActivity.PInfo.MenstrualLength.Value;
                                        }

                                        Line = 32;
                                        // Counts 12 and 13 give SemiFertility, 14 Fertility, 15
                                        // Ovulation, 16 and 17 Fertility, 18 and 19 SemiFertility;
                                        // any other count keeps the state already set.
                                        switch (CalcMenstrual)
                                        {
                                            case 12:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.SemiFertility;
                                                break;

                                            case 13:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.SemiFertility;
                                                break;

                                            case 14:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.Fertility;
                                                break;

                                            case 15:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.Ovulation;
                                                break;

                                            case 16:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.Fertility;
                                                break;

                                            case 17:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.Fertility;
                                                break;

                                            case 18:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.SemiFertility;
                                                break;

                                            case 19:
                                                CalendarCellsArray[InitialDayOfMonth + this.NumberOfDaysInTheMonth - i - 1].MenstrualState = WomanTime.SemiFertility;
                                                break;
                                        }
                                        Line = 33;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Line = 34;
                            // Irregular cycles mark a span counted from LMP using MenstrualMin and
                            // MenstrualMax. Example: MenstrualMin 26 and MenstrualMax 32 give
                            // offsets 7 to 20 from LMP.
                            int menMin = MainActivity.PInfo.MenstrualMin.Value - 19;
                            int menMax = MainActivity.PInfo.MenstrualMax.Value - 11;

                            Line = 35;
                            // The per-day bounds check inside the loop keeps every write within
                            // this month's cells, whatever this test lets through.
                            if (!(MainActivity.PInfo.LMP.Value.AddDays(menMin) > EndDate) || !(MainActivity.PInfo.LMP.Value.AddDays(menMax) < this.FirstDateinMonth))
                            {
                                Line = 36;
                                // Here the difference is LMP minus the month's first date, so
                                // offset i from LMP lands on month day i + ts.Days (0-based).
                                TimeSpan ts = MainActivity.PInfo.LMP.Value.Subtract(this.FirstDateinMonth);
                                // The first two offsets and the last two get SemiFertility, the
                                // rest Fertility. With offsets 7..20, that is 7, 8, 19 and 20 as
                                // SemiFertility and 9..18 as Fertility.
                                for (int i = menMin; i < menMax; i++)
                                    if ((i + ts.Days >= 0) && (i + ts.Days < this.NumberOfDaysInTheMonth))
                                    {
                                        if ((i < (menMin + 2)))
                                            this.CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.SemiFertility;
                                        else if ((i > (menMax - 3)))
                                            this.CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.SemiFertility;
                                        else
                                            this.CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.Fertility;
                                    }
                                Line = 37;
                            }
                        }

                        Line = 38;
                        // Recorded periods whose 8-day window starting 19 days before StartDate
                        // overlaps this month. The query requires StartDate - 12 on or after day 1
                        // and StartDate - 19 on or before the last day.
                        var fertileWindows = from c in CalendarActivity.PeriodList
                                 where ((c.StartDate.AddDays(-19) <= EndDate) && (c.StartDate.AddDays(-12) >= this.FirstDateinMonth))
                                 select c;

                        foreach (var item in fertileWindows.ToList())
                        {
                            // Offset in days from day 1 of the month to the window's first day,
                            // StartDate - 19; the window days outside the month are skipped by the
                            // bounds check.
                            TimeSpan ts = item.StartDate.AddDays(-19).Subtract(FirstDateinMonth);
                            for (int i = 0; i < 8; i++)
                                if ((i + ts.Days >= 0) && (i + ts.Days < NumberOfDaysInTheMonth))
                                {
                                    // Fixed 8-day pattern from StartDate - 19: SemiFertility
                                    // twice, Fertility twice, Ovulation at StartDate - 15,
                                    // Fertility, then SemiFertility twice. It overwrites any
                                    // forecast drawn above.
                                    switch (i)
                                    {
                                        case 0:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.SemiFertility;
                                            break;

                                        case 1:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.SemiFertility;
                                            break;

                                        case 2:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.Fertility;
                                            break;

                                        case 3:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.Fertility;
                                            break;

                                        case 4:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.Ovulation;
                                            break;

                                        case 5:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.Fertility;
                                            break;

                                        case 6:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.SemiFertility;
                                            break;

                                        case 7:
                                            CalendarCellsArray[i + ts.Days + InitialDayOfMonth].MenstrualState = WomanTime.SemiFertility;
                                            break;
                                    }
                                }
                        }

                        // Recorded periods that overlap the month at all. These are painted last
                        // in this block, so Period overrides every forecast and fertile mark.
                        Line = 39;
                        /* سلول های دارای پریود خاتمه دار */
                        var periodsInMonth = from c in CalendarActivity.PeriodList
                                 where (c.StartDate <= EndDate && c.EndDate >= this.FirstDateinMonth)
                                 select c;

                        Line = 40;
                        foreach (var item in periodsInMonth.ToList())
                        {
                            Line = 41;
                            TimeSpan tsstart = item.StartDate.Subtract(FirstDateinMonth);
                            TimeSpan tsspace = item.EndDate.Subtract(item.StartDate);
                            // Inclusive of EndDate, so a period from the 3rd to the 7th marks 5
                            // cells; the days outside the month are skipped.
                            for (int i = 0; i <= tsspace.Days; i++)
                            {
                                if ((i + tsstart.Days >= 0) && (i + tsstart.Days < NumberOfDaysInTheMonth))
                                    this.CalendarCellsArray[i + tsstart.Days + InitialDayOfMonth].MenstrualState = WomanTime.Period;

                            }
                            Line = 42;
                        }
                    }
                }
            }

            // On a page that is neither pregnancy nor lactation, a pregnancy starting or a birth
            // happening inside the month is drawn over the cycle marks.
            if (!(IsLactationMonth || IsPregnancyMonth))
            {
                Line = 43;
                if (MainActivity.PInfo.PregnancyStartDay != null)
                {
                    Line = 44;
                    // The pregnancy start falls between day 1 and the last day inclusive.
                    if (MainActivity.PInfo.PregnancyStartDay >= firstDateinMonth)
                    {
                        if (MainActivity.PInfo.PregnancyStartDay <= EndDate)
                        {
                            Line = 45;
                            /* محاسبه تعداد سلول هائی که باید بفرم بارداری نمایش داده شوند */
                            TimeSpan cs = MainActivity.PInfo.PregnancyStartDay.Value.Subtract(this.firstDateinMonth);
                            // Every cell from the start day to index 41 becomes Pregnancy,
                            // trailing padding included.
                            for (int i = cs.Days + InitialDayOfMonth; i < 42; i++)
                            {
                                this.CalendarCellsArray[i].MenstrualState = WomanTime.Pregnancy;
                            }
                            // Such a start month uses the pregnantdate2 background.
                            this.PregnancyBackId = Resource.Drawable.pregnantdate2;
                            Line = 46;
                        }
                    }

                }


                if (MainActivity.PInfo.ChildBirth != null)
                {
                    Line = 47;
                    // Either the birth falls strictly inside the month (after day 1 and before the
                    // last day), or it happened on or before day 1 while Status is NewBorn.
                    if ((MainActivity.PInfo.ChildBirth > this.firstDateinMonth && MainActivity.PInfo.ChildBirth < EndDate) || (MainActivity.PInfo.ChildBirth <= this.firstDateinMonth && MainActivity.PInfo.Status == (int)EnumPersonalStatus.NewBorn))
                    {
                        // Offset of the birth from day 1; it is zero or negative in the NewBorn
                        // case.
                        TimeSpan cs = MainActivity.PInfo.ChildBirth.Value.Subtract(this.firstDateinMonth);
                        for (int i = 0; i < 42; i++)
                        {
                            // For a birth inside the month, cells before the birth cell become
                            // Pregnancy and cells from it on become Lactation. In the NewBorn case
                            // the states stay as they were and only milestone texts are added.
                            if (i < (InitialDayOfMonth + cs.Days))
                            {
                                if ((MainActivity.PInfo.ChildBirth > this.firstDateinMonth) && (MainActivity.PInfo.ChildBirth < EndDate))
                                    this.CalendarCellsArray[i].MenstrualState = WomanTime.Pregnancy;
                            }
                            else
                            {
                                if ((MainActivity.PInfo.ChildBirth > this.firstDateinMonth) && (MainActivity.PInfo.ChildBirth < EndDate))
                                    this.CalendarCellsArray[i].MenstrualState = WomanTime.Lactation;

                                // Only cells up to the last day of the month get child milestone
                                // texts, keyed by days since birth, so the birth cell gets day 0.
                                if (i < NumberOfDaysInTheMonth + InitialDayOfMonth)
                                    this.CalendarCellsArray[i].SpecialDayText = GetSpecialDayForChild(i - InitialDayOfMonth - cs.Days);
                            }
                        }



                        // The birth marker is shown only for a birth inside the month.
                        if ((MainActivity.PInfo.ChildBirth > this.firstDateinMonth) && (MainActivity.PInfo.ChildBirth < EndDate))
                            this.CalendarCellsArray[cs.Days + InitialDayOfMonth].BirthVisible = true;



                    }

                    Line = 48;
                }
            }

            /* نمایش منابع روز مربوط به همان ماه */
            if (MonthPosition == 0)
            {
                // Today is looked for only on the current month's page (MonthPosition 0); each
                // cell's IsToday is set true or false.
                Line = 49;
                foreach (var calendarCell in CalendarCellsArray)
                {
                    if (calendarCell.Date != null)
                    {
                        if (calendarCell.Date == DateTime.Today.Date)
                        {
                            Line = 50;
                            calendarCell.IsToday = true;

                            // On first load today's cell is auto-selected and raised with false.
                            // Clearing CalendarActivity.loading means this happens once, not on
                            // every repaint.
                            if (CalendarActivity.loading)
                            {
                                CellSelected = calendarCell;
                                SelectedMonthPosition = MonthPosition;
                                CalendarActivity.loading = false;
                                CellSelected.IsSelected = true;
                                OneCalendarCellClick(this.CellSelected, false);
                            }
                            Line = 51;
                        }
                        else
                            calendarCell.IsToday = false;
                    }
                    else
                        calendarCell.IsToday = false;
                }
            }

            // Database records for dates within this month set the indicator flags of their cells;
            // cells without a record keep the flags they had.
            Line = 52;
            /* نمایش شاخصه بر روی روز مربوط به همان ماه */
            foreach (var item in this.db.GetMenstrualProperties(firstDateinMonth, EndDate))
            {
                Line = 53;
                TimeSpan ts = item.DateMenstrual.Subtract(firstDateinMonth);
                // Cell index of the record's date. For example, a record on the 10th maps to
                // InitialDayOfMonth + 9.
                int dd = InitialDayOfMonth + ts.Days;
                this.CalendarCellsArray[dd].SexIsVisible = item.Sex;
                this.CalendarCellsArray[dd].TakePillIsVisible = item.Pill;
                if (item.Weight != null)
                    this.CalendarCellsArray[dd].WeightIsVisible = true;
                else
                    this.CalendarCellsArray[dd].WeightIsVisible = false;
                if (item.Temperature != null)
                    this.CalendarCellsArray[dd].TempratureIsVisible = true;
                else
                    this.CalendarCellsArray[dd].TempratureIsVisible = false;
                if (!string.IsNullOrEmpty(item.Note))
                    this.CalendarCellsArray[dd].NoteIsVisible = true;
                else
                    this.CalendarCellsArray[dd].NoteIsVisible = false;
                if (item.Mood1 != null)
                    this.CalendarCellsArray[dd].MoodIsVisible = true;
                else
                    this.CalendarCellsArray[dd].MoodIsVisible = false;
                if (item.Discharge != null)
                    this.CalendarCellsArray[dd].DischargeIsVisible = true;
                else
                    this.CalendarCellsArray[dd].DischargeIsVisible = false;
                Line = 54;
            }

            }
            catch (Exception ex)
            {
                // Any exception ends the painting at that point. It is reported to App Center with
                // the last Line value and is not rethrown, so the page stays as painted so far.
                Dictionary<string, string> DIC = new Dictionary<string, string>();
                DIC.Add("line", Line.ToString());
                Crashes.TrackError(ex, DIC);

            }
            }

        /// <summary>
        /// Maps a 1-based pregnancy day count (1 is the start day) to its Persian milestone text;
        /// counts without a case, including zero and negatives, return an empty string.
        /// </summary>
        private string GetSpecialDay(int day)
        {
            // The cases are not in numeric order, which does not change the result. Some texts go
            // through FormatHelper.toPersianNumber to convert the digits they contain.
            switch (day)
            {
                case 1:
                    return "اولین روز از آخرین پریود و آغاز بارداری";
                case 30:
                    return "انجام تست بارداری";
                case 40:
                    return "تشخیص ساک حاملگی";
                case 51:
                    return "سونوگرافی تشکیل قلب جنین";
                case 71:
                    return FormatHelper.toPersianNumber("غربالگری مرحله اول و سونوگرافی NT (هفته 11 تا 13 بارداری)");
                case 87:
                    return "بهترین زمان برای انجام غربالگری مرحله اول";
                case 105:
                    return "پایان یافتن حالت تهوع";
                case 169:
                    return "تشخیص صدای پدر و مادر";
                case 185:
                    return "باز شدن چشمان جنین";
                case 92:
                    return FormatHelper.toPersianNumber("غربالگری مرحله دوم و سونو گرافی آنومالی (هفته 14 تا 22 بارداری)");
                case 109:
                    return "آزمایش خون غربالگری مرحله دوم";
                case 256:
                    return "تکامل رشد جنین ";
                case 120:
                    return FormatHelper.toPersianNumber("امکان تشخیص حرکات و لگد زدن جنین (هفته 18 تا 20 بارداری)");
                case 122:
                    return "سونوگرافی آنومالی";
                case 106:
                    return FormatHelper.toPersianNumber("تعیین جنسیت جنین (هفته 16 تا 20 بارداری)");
                case 162:
                    return FormatHelper.toPersianNumber("تست تحمل گلوکز (هفته 24 تا 28 بارداری)");
                case 190:
                    return "سونوگرافی برای بررسی وزن جنین";
                case 165:
                    return FormatHelper.toPersianNumber("سونوگرافی سه بعدی یا چهار بعدی در صورت نیاز (هفته 24 تا 32 بارداری)");
                case 260:
                    return FormatHelper.toPersianNumber("آزمون بدون استرس در صورت نیاز");
                case 121:
                    return "اکوی قلب جنین (در صورت نیاز)";
                case 99:
                    return FormatHelper.toPersianNumber("انجام تست آمنیوسنتز درصورت نیاز (هفته 15 تا 18 باردرای)");
                case 75:
                    return FormatHelper.toPersianNumber("انجام آزمایش (هفته 11 تا 14 بارداری) cvs درصورت نیاز");
                case 218:
                    return "انجام سونوگرافی داپلر جنین";
                case 134:
                    return FormatHelper.toPersianNumber("چک کردن فشار خون (احتمال ابتلا به پره اکلامپسی)");
                case 246:
                    return FormatHelper.toPersianNumber("شروع فرایند زایمان (هفته 36 تا 38 بارداری)");
                case 183:
                    return FormatHelper.toPersianNumber("انجام واکسیناسیون توام، کزاز و دیفتری در صورت نیاز (هفته 27 تا 36 باردرای)");
                case 107:
                    return "شروع مصرف مکمل آهن";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Maps days since birth (0 is the birth day) to a Persian child or postpartum milestone
        /// text. Whether that text is returned depends on MainActivity.BanooAccess.
        /// </summary>
        private string GetSpecialDayForChild(int day)
        {
            string output = "";
            // Day counts without a case, including negatives, leave output empty.
            switch (day)
            {
                case 15:
                    output = FormatHelper.toPersianNumber("معاینات واجب پزشک و شروع قطره A+D تا پایان دو سالگی روزانه 25 قطره");
                    break;
                case 180:
                    output = FormatHelper.toPersianNumber("شروع قطره آهن تا پایان دو سالگی روزانه 15 قطره");
                    break;
                case 183:
                    output = "شروع تغذیه تکمیلی";
                    break;
                case 40:
                    output = "پایان خونریزی و لکه بینی زایمان";
                    break;
                case 42:
                    output = "معاینه مادر بعد از زایمان";
                    break;
                case 43:
                    output = "اولین نزدیکی بعد از زایمان";
                    break;
                case 7:
                    output = FormatHelper.toPersianNumber("معاینه بخیه زایمان از روز 7 تا روز 10 بعد از زایمان");
                    break;
                case 61:
                    output = "بهترین زمان ختنه نوزاد، دوماهگی الی سه ماهگی";
                    break;


                /* روش افزایش وزن نوزاد */
                case 365:
                    output = "سه برابر شدن وزن کودک نسبت به تولد";
                    break;
                case 730:
                    output = "چهار برابر شدن وزن کودک نسبت به تولد";
                    break;

                /* روش جوانه زدن دندان شیری */
                case 243:
                    output = FormatHelper.toPersianNumber("8 تا 12 ماهگی: جوانه زدن دندان پیشین مرکزی فک بالا");
                    break;

                case 273:
                    output = FormatHelper.toPersianNumber("9 تا 13 ماهگی: جوانه زدن دندان پیشین پهلویی فک بالا");
                    break;

                case 488:
                    output = FormatHelper.toPersianNumber("16 تا 22 ماهگی: جوانه زدن دندان های نیش فک بالا");
                    break;

                case 396:
                    output = FormatHelper.toPersianNumber("13 تا 19 ماهگی: جوانه زدن دندان آسیاب اول فک بالا");
                    break;

                case 763:
                    output = FormatHelper.toPersianNumber("25 تا 33 ماهگی: جوانه زدن دندان آسیاب دوم فک بالا");
                    break;

                case 702:
                    output = FormatHelper.toPersianNumber("23 تا 31 ماهگی: جوانه زدن دندان آسیاب دوم فک پایین");
                    break;

                case 427:
                    output = FormatHelper.toPersianNumber("14 تا 18 ماهگی: جوانه زدن دندان آسیاب اول فک پایین");
                    break;

                case 519:
                    output = FormatHelper.toPersianNumber("17 تا 23 ماهگی: جوانه زدن دندان نیش فک پایین");
                    break;

                case 306:
                    output = FormatHelper.toPersianNumber("10 تا 16 ماهگی: جوانه زدن دندان پیشین پهلویی فک پایین");
                    break;

                case 184:
                    output = FormatHelper.toPersianNumber("6 تا 10 ماهگی: جوانه زدن دندان پیشین مرکزی فک پایین");
                    break;

                case 185:
                    output = FormatHelper.toPersianNumber("اولین لبخند واقعی نوزاد بین 6 تا 8 ماهگی");
                    break;


                /* غربالگری شنوایی نوزادان */

                case 4:
                    output = "تست شنوایی سنجی مرحله اول از بدو تولد تا یک ماهگی";
                    break;

                case 92:
                    output = FormatHelper.toPersianNumber("تست شنوایی سنجی مرحله دوم بین 3 تا 6 ماهگی");
                    break;



                /* غربالگری بینایی نوزادان */

                case 187:
                    output = "تست بینایی سنجی: اولین مراجعه در شش ماهگی";
                    break;

                case 1096:
                    output = "تست بینایی سنجی: دومین مراجعه در سه سالگی";
                    break;



                case 0:
                    output = "روز زایمان | بدو تولد: واکسن ب.ث.ژ، هپاتیت ب و فلج اطفال ";
                    break;

                case 3:
                    output = "آزمایش غربالگری نوزادان برای اختلالات کم کاری تیروئید، فاویسم و فنیل کتونوری";
                    break;

                case 62:
                    output = "اولین مرحله واکسن پنج گانه تزریقی و  قطره خوراکی فلج اطفال";
                    break;

                case 122:
                    output = "دومین مرحله واکسن پنج گانه تزریقی و  قطره خوراکی فلج اطفال";
                    break;

                case 182:
                    output = "سومین مرحله واکسن پنج گانه تزریقی و  قطره خوراکی فلج اطفال";
                    break;

                case 366:
                    output = " واکسن MMR (سرخک، سرخجه، اوریون)";
                    break;

                case 549:
                    output = "اولین تزریق واکسن سه گانه، فلج اطفال خوراکی، MMR";
                    break;

                case 2191:
                    output = "دومین تزریق واکسن سه گانه، فلج اطفال  خوراکی";
                    break;

                case 30:
                    output = "معاینات واجب نوزاد توسط پزشک";
                    break;

                case 60:
                    output = "معاینات واجب نوزاد توسط پزشک";
                    break;

                case 123:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن نوزاد";
                    break;

                case 186:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن نوزاد";
                    break;

                case 213:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن نوزاد";
                    break;

                case 274:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن نوزاد";
                    break;

                case 367:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن کودک";
                    break;

                case 732:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن کودک";
                    break;

                case 1095:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن کودک";
                    break;

                case 1460:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن کودک";
                    break;

                case 1825:
                    output = "مراجعه به مراکز بهداشت برای اندازه گیری قد و وزن کودک";
                    break;

                case 93:
                    output = "نوزاد قادر به راست نگه داشتن سر می گردد";
                    break;

                case 135:
                    output = "نوزاد با کمک مینشیند";
                    break;

                case 270:
                    output = "کودک قادر به سینه خیز رفتن است";
                    break;

                case 310:
                    output = "کودک قادر به چهار دست و پا رفتن است";
                    break;

                case 330:
                    output = "کودک به کمک میز و صندلی می ایستد";
                    break;

                case 397:
                    output = "کودک تاتی تاتی با تلو خوردن راه می رود";
                    break;

                case 550:
                    output = "کودک قادر به راه رفتن است";
                    break;

                case 457:
                    output = FormatHelper.toPersianNumber("اوج ترس از جدایی کودک در سن 15 تا 18 ماهگی است");
                    break;

                case 246:
                    output = FormatHelper.toPersianNumber("غریبی کردن کودک و چسبیدن به مادر در 8 ماهگی بیشتر دیده می شود");
                    break;
                default:
                    output = "";
                    break;
            }

            // With BanooAccess the text is returned. Without it, any day that has a milestone
            // returns one fixed notice, so the day is still marked but its text is not shown. Days
            // without a milestone return an empty string either way.
            if (MainActivity.BanooAccess)
                return output;
            else if (output != "")
                return "راهنمایی اوما کودک در سطح دسترسی اوما بانو قابل مشاهده است";
            else
                return "";
        }
        
        
    }
}
