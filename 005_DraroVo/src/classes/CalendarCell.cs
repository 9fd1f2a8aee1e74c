/*
 * One day of the month grid of CalendarMonth (cells calendarCell1..42): the day's
 * number, its colour by WomanTime (period, forecast, fertile days, ovulation, pregnancy, lactation),
 * a mark for a milestone text and for the expected birth, and the small icons of what the day's
 * MenstrualProperty holds. A tap on a day of the month marks the cell selected and raises
 * CalendarCellClick. SetDay runs again after the states are set, so it only sets the number and date.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace DraroVo.classes
{
    /// <summary>
    /// A cell keeps its own state (selected, today, menstrual state, milestone text), and every
    /// setter of these calls Refresh. The cell's colours therefore always follow the latest values,
    /// whatever order they are set in.
    /// </summary>
    public class CalendarCell : LinearLayout
    {
        public delegate void CalendarCellEventHandler(CalendarCell sender, EventArgs e);
        public event CalendarCellEventHandler CalendarCellClick;

        TextView tvDay;
        ImageView imgBirth, imgSpecial, imgSex, imgPill, imgWeight, imgTemprature, imgNote, imgMood, imgDischarge;
        /// <summary>
        /// -1 means the grid index has not been worked out yet. After the first successful parse it
        /// is cached.
        /// </summary>
        int idCell = -1;
        bool isSelected, isToday;
        string specialDayText = "";
        WomanTime menstrualState = WomanTime.Safe;

        public CalendarCell(Context context) : base(context) { Initialize(); }

        public CalendarCell(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }

        void Initialize()
        {
            Inflate(Context, Resource.Layout.calendar_cell, this);
            tvDay = FindViewById<TextView>(Resource.Id.tvCellDay);
            imgBirth = FindViewById<ImageView>(Resource.Id.imgCellBirth);
            imgSpecial = FindViewById<ImageView>(Resource.Id.imgCellSpecial);
            imgSex = FindViewById<ImageView>(Resource.Id.imgCellSex);
            imgPill = FindViewById<ImageView>(Resource.Id.imgCellPill);
            imgWeight = FindViewById<ImageView>(Resource.Id.imgCellWeight);
            imgTemprature = FindViewById<ImageView>(Resource.Id.imgCellTemprature);
            imgNote = FindViewById<ImageView>(Resource.Id.imgCellNote);
            imgMood = FindViewById<ImageView>(Resource.Id.imgCellMood);
            imgDischarge = FindViewById<ImageView>(Resource.Id.imgCellDischarge);
            // Days outside the month have no Date and are ignored. Only this cell's flag is set
            // here, which also makes it LastSelected, before CalendarCellClick is raised.
            Click += (s, e) =>
            {
                if (Date == null) return;
                IsSelected = true;
                CalendarCellClick?.Invoke(this, EventArgs.Empty);
            };
        }

        /// <summary>The cell's place in the grid, 0..41, from its id calendarCellN.</summary>
        public int IdCell
        {
            get
            {
                if (idCell < 0)
                {
                    // For the id "calendarCell7", the text after the prefix is "7", giving index
                    // 6. If the name cannot be parsed, the raw Id is returned uncached, so the
                    // parse is tried again on every get.
                    try { idCell = int.Parse(Resources.GetResourceEntryName(Id).Substring("calendarCell".Length)) - 1; }
                    catch { return Id; }
                }
                return idCell;
            }
        }

        /// <summary>Day of the Persian month, 0 for a cell outside the month.</summary>
        public int DayInt { get; private set; }
        public DateTime? Date { get; private set; }

        public void SetDay(int firstWeekday, int daysInMonth, DateTime firstDate)
        {
            // For example, take firstWeekday 3 and daysInMonth 30. Index 2 gives day 0 (outside),
            // index 3 gives day 1, index 32 gives day 30, and index 33 gives 31 (outside).
            int day = IdCell - firstWeekday + 1;
            if (day >= 1 && day <= daysInMonth)
            {
                DayInt = day;
                // Only the date part of firstDate is used, so any time of day is dropped before
                // the offset is added.
                Date = firstDate.Date.AddDays(day - 1);
                tvDay.Text = FormatHelper.toPersianNumber(day.ToString());
            }
            else
            {
                DayInt = 0;
                Date = null;
                tvDay.Text = "";
            }
            // Only cells within the month can be tapped. Refresh then redraws so that a cell
            // outside the month loses its colours.
            Clickable = Date != null;
            Refresh();
        }

        /// <summary>The cell last marked selected, which CalendarActivity shows in its day pane.</summary>
        public static CalendarCell LastSelected { get; private set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                // Setting false leaves LastSelected pointing at this cell. Only a true value moves
                // it.
                if (value) LastSelected = this;
                Refresh();
            }
        }
        public bool IsToday { get => isToday; set { isToday = value; Refresh(); } }
        public WomanTime MenstrualState { get => menstrualState; set { menstrualState = value; Refresh(); } }

        public string SpecialDayText
        {
            get => specialDayText;
            // A null value is stored as "", so the Length check in Refresh cannot meet null.
            set { specialDayText = value ?? ""; Refresh(); }
        }

        public bool BirthVisible { get => Shown(imgBirth); set => Show(imgBirth, value); }
        public bool SexIsVisible { get => Shown(imgSex); set => Show(imgSex, value); }
        public bool TakePillIsVisible { get => Shown(imgPill); set => Show(imgPill, value); }
        public bool WeightIsVisible { get => Shown(imgWeight); set => Show(imgWeight, value); }
        public bool TempratureIsVisible { get => Shown(imgTemprature); set => Show(imgTemprature, value); }
        public bool NoteIsVisible { get => Shown(imgNote); set => Show(imgNote, value); }
        public bool MoodIsVisible { get => Shown(imgMood); set => Show(imgMood, value); }
        public bool DischargeIsVisible { get => Shown(imgDischarge); set => Show(imgDischarge, value); }

        static bool Shown(View v) => v.Visibility == ViewStates.Visible;
        /// <summary>
        /// Icons are shown only while the cell has a Date. SetDay does not touch them, so icons set
        /// before it keep their visibility.
        /// </summary>
        void Show(View v, bool on) => v.Visibility = on && Date != null ? ViewStates.Visible : ViewStates.Gone;

        /// <summary>Colour of a state, as the legend of menstrual_colors_dialog shows it.</summary>
        public static Color StateColor(WomanTime state)
        {
            // Safe and any other state give a transparent background, so the day number stands
            // uncoloured.
            switch (state)
            {
                case WomanTime.Period: return Color.ParseColor("#e8486a");
                case WomanTime.PeriodForecast: return Color.ParseColor("#f5a3b5");
                case WomanTime.Fertility: return Color.ParseColor("#6cc08b");
                case WomanTime.SemiFertility: return Color.ParseColor("#bfe5cb");
                case WomanTime.Ovulation: return Color.ParseColor("#2e9d5b");
                case WomanTime.Pregnancy: return Color.ParseColor("#e9d4f0");
                case WomanTime.Lactation: return Color.ParseColor("#d3e8f6");
                default: return Color.Transparent;
            }
        }

        void Refresh()
        {
            bool inMonth = Date != null;
            // Precedence: a selected cell in the month gets a purple background and white text,
            // today gets purple text, and any other day gets grey text. Bold for today applies
            // even outside the month.
            SetBackgroundColor(inMonth && isSelected ? Color.ParseColor("#7e3b7f") : Color.Transparent);
            // The state colour is drawn behind the number only, and only for days in the month.
            tvDay.SetBackgroundColor(inMonth ? StateColor(menstrualState) : Color.Transparent);
            tvDay.SetTextColor(inMonth && isSelected ? Color.White : isToday ? Color.ParseColor("#7e3b7f") : Color.ParseColor("#444444"));
            tvDay.SetTypeface(Typeface.Default, isToday ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            imgSpecial.Visibility = inMonth && specialDayText.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
