/*
 * The period calendar. A ViewPager of CalendarMonths through
 * CalendarPagerAdapter (1000 pages, 500 = this month) over a Ken Burns picture of the pregnancy week.
 * A tap on a day fills the day pane from its MenstrualProperty row (SetAllCellProperties) and shows
 * the switches that fit the day (SetSwitchVisibility); a second tap expands the pane to the moods,
 * positions, discharge, temperature, weight and note. Every change is saved at once: the day's
 * MenstrualProperty row (Id yyyyMMdd, as Database's anthropometry rows) or the Period rows, whose
 * last start is PersonalInfo.LMP. The cycle settings (OpenMenstrualInfo, or the settings button) are
 * saved to the profile and sent with SetPersonalInfo; the calendar data is backed up to the server
 * (BackupUserLocalData) when the screen is left after a change.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.ViewPager.Widget;
using DraroVo.classes;
using DraroVo.Models;
using ImageViews.KenBurns;

namespace DraroVo
{
    /// <summary>
    /// SingleTop lets a new intent reach OnNewIntent instead of stacking a second calendar on top.
    /// </summary>
    [Activity(Label = "CalendarActivity", Theme = "@style/MyTheme", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop)]
    public class CalendarActivity : AppCompatActivity
    {
        /// <summary>The Period rows by start date; CalendarMonth colours them.</summary>
        public static IEnumerable<Period> PeriodList = new List<Period>();
        /// <summary>True while the screen opens: this month's CalendarMonth then selects today.</summary>
        public static bool loading;
        /// <summary>
        /// The background behind the months; ShowMonth hides it when the shown month has no
        /// pregnancy picture.
        /// </summary>
        public KenBurnsView KenBurnsBack;
        /// <summary>The selected day's row changed since the pane was expanded: its month is redrawn on hide.</summary>
        public bool ChangedCellProperties;
        /// <summary>The pane is expanded, so a tap on another day may close it.</summary>
        public bool allowHidePaneFromExternal;

        // Names of the indexes the dialogs return (their images' tags "index-name").
        static readonly string[] MoodNames = { "شیطون", "شاد", "عاشق", "سرحال", "خیلی خوشحال", "اهل مطالعه", "خجالت زده", "بی حوصله", "مردد", "افسرده", "عصبانی", "گریان", "پرسشگر", "عصبی", "دردسرساز", "نگران", "دلتنگ" };
        /// <summary>
        /// Like MoodNames, these are looked up 1-based by Names, so discharge index 1 is the first
        /// entry.
        /// </summary>
        static readonly string[] DischargeNames = { "بدون ترشح", "لکه بینی", "چسبناک", "کرمی", "سفیده تخم مرغی", "آبکی", "غیرعادی" };
        /// <summary>
        /// The week starts on Saturday. DateText shifts DayOfWeek, where Sunday is 0, by one:
        /// Saturday (6) becomes 0 and Sunday becomes 1.
        /// </summary>
        static readonly string[] WeekDays = { "شنبه", "یکشنبه", "دوشنبه", "سه شنبه", "چهارشنبه", "پنجشنبه", "جمعه" };
        const string NotSet = "ثبت نشده";

        GeneralMethods GM = new GeneralMethods();
        Database db = new Database();
        PersianCalendar pc = new PersianCalendar();
        ViewPager pager;
        TextView tvMonth, tvDayDate, tvDaySpecial, tvMoods, tvPositions, tvDischarge, tvTemperature, tvWeight;
        Switch switchPeriodStart, switchPeriodEnd, switchSex, switchPill, switchRegular;
        EditText etNote, etCycleLength, etPeriodLength, etCycleMin, etCycleMax;
        View llDayPane, llDayDetails, btDayMore, llCycleInfo;
        CalendarCell selectedCell;
        DateTime? selectedDate;
        /// <summary>
        /// The selected day's row as last shown, or null; the dialogs start from it.
        /// </summary>
        MenstrualProperty current;
        /// <summary>
        /// pendingBackup marks a change that has not been backed up yet, and OnPause sends it.
        /// </summary>
        bool settingUp, pendingBackup;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // After the process is recreated the static profile may be empty, so it is reread from
            // the database and access is checked again. With no serial number the user goes to
            // MainActivity, and this screen closes before any layout is set.
            if (MainActivity.PInfo == null)
            {
                MainActivity.PInfo = db.GetTableData<PersonalInfo>(Database.dbName).FirstOrDefault();
                if (MainActivity.PInfo != null) GM.DetectAccess("CalendarActivity");
            }
            if (string.IsNullOrEmpty(MainActivity.PInfo?.SerialNumber))
            {
                StartActivity(typeof(MainActivity));
                Finish();
                return;
            }
            SetContentView(Resource.Layout.activity_calendar);
            KenBurnsBack = FindViewById<KenBurnsView>(Resource.Id.kenBurnsBack);
            pager = FindViewById<ViewPager>(Resource.Id.calViewPager);
            tvMonth = FindViewById<TextView>(Resource.Id.tvCalMonth);
            tvDayDate = FindViewById<TextView>(Resource.Id.tvDayDate);
            tvDaySpecial = FindViewById<TextView>(Resource.Id.tvDaySpecial);
            tvMoods = FindViewById<TextView>(Resource.Id.tvMoods);
            tvPositions = FindViewById<TextView>(Resource.Id.tvPositions);
            tvDischarge = FindViewById<TextView>(Resource.Id.tvDischarge);
            tvTemperature = FindViewById<TextView>(Resource.Id.tvTemperature);
            tvWeight = FindViewById<TextView>(Resource.Id.tvDayWeight);
            switchPeriodStart = FindViewById<Switch>(Resource.Id.switchPeriodStart);
            switchPeriodEnd = FindViewById<Switch>(Resource.Id.switchPeriodEnd);
            switchSex = FindViewById<Switch>(Resource.Id.switchSex);
            switchPill = FindViewById<Switch>(Resource.Id.switchPill);
            switchRegular = FindViewById<Switch>(Resource.Id.switchRegular);
            etNote = FindViewById<EditText>(Resource.Id.etNote);
            etCycleLength = FindViewById<EditText>(Resource.Id.etCycleLength);
            etPeriodLength = FindViewById<EditText>(Resource.Id.etPeriodLength);
            etCycleMin = FindViewById<EditText>(Resource.Id.etCycleMin);
            etCycleMax = FindViewById<EditText>(Resource.Id.etCycleMax);
            llDayPane = FindViewById(Resource.Id.llDayPane);
            llDayDetails = FindViewById(Resource.Id.llDayDetails);
            btDayMore = FindViewById(Resource.Id.btDayMore);
            llCycleInfo = FindViewById(Resource.Id.llCycleInfo);

            // Previous and next move one page, which is one month.
            FindViewById(Resource.Id.btCalPrev).Click += (s, e) => pager.SetCurrentItem(pager.CurrentItem - 1, true);
            FindViewById(Resource.Id.btCalNext).Click += (s, e) => pager.SetCurrentItem(pager.CurrentItem + 1, true);
            FindViewById(Resource.Id.btCalToday).Click += (s, e) => pager.SetCurrentItem(500, true);
            FindViewById(Resource.Id.btCalColors).Click += (s, e) => MenstrualColorsDialogFragment.NewInstance(this, null).Show(FragmentManager, "MenstrualColors");
            FindViewById(Resource.Id.btCalInfo).Click += (s, e) => ShowCycleInfo(llCycleInfo.Visibility != ViewStates.Visible);
            FindViewById(Resource.Id.btCycleSave).Click += (s, e) => SaveCycleInfo();
            switchRegular.CheckedChange += (s, e) => ShowCycleFields(e.IsChecked);

            // Each handler is skipped while settingUp is true, so filling the pane for a newly
            // selected day does not write that day's values back.
            switchSex.CheckedChange += (s, e) => { if (!settingUp) SaveDay(m => m.Sex = e.IsChecked); };
            switchPill.CheckedChange += (s, e) => { if (!settingUp) SaveDay(m => m.Pill = e.IsChecked); };
            switchPeriodStart.CheckedChange += (s, e) => { if (!settingUp) ChangePeriodStart(e.IsChecked); };
            switchPeriodEnd.CheckedChange += (s, e) => { if (!settingUp) ChangePeriodEnd(e.IsChecked); };
            btDayMore.Click += (s, e) => ExpandPane();
            FindViewById(Resource.Id.btHidePane).Click += (s, e) => HidePane();
            // The dialog starts from the day's up to three chosen moods, with empty slots dropped.
            // Without a selected day, OpenDialog shows nothing.
            FindViewById(Resource.Id.llMood).Click += (s, e) => OpenDialog(new DialogSelectMood(this, Slots(current?.Mood1, current?.Mood2, current?.Mood3)), "DialogSelectMood");
            FindViewById(Resource.Id.llPosition).Click += (s, e) => OpenDialog(new DialogSelectPosition(this, Slots(current?.Position1, current?.Position2, current?.Position3)), "DialogSelectPosition");
            FindViewById(Resource.Id.llDischarge).Click += (s, e) => OpenDialog(new DialogSelectDischarge(this, current?.Discharge), "DialogSelectDischarge");
            FindViewById(Resource.Id.llTemperature).Click += (s, e) =>
                OpenNumeric("دمای بدن", 35, 42, current?.Temperature, "درجه", v => SaveDay(m => m.Temperature = v));
            FindViewById(Resource.Id.llDayWeight).Click += (s, e) =>
                OpenNumeric("وزن", 30, 150, current?.Weight, "کیلوگرم", v => SaveDay(m => m.Weight = v));
            FindViewById(Resource.Id.btSaveNote).Click += (s, e) =>
            {
                SaveDay(m => m.Note = etNote.Text.Trim());
                GM.CustomToast(this, "یادداشت ثبت شد.");
            };

            // Periods are loaded and loading is set before the adapter exists, because the months
            // it builds colour the periods and this month selects today while loading is true.
            // ShowMonth is called for page 500 directly to set the title and background for the
            // opening page.
            LoadPeriods();
            loading = true;
            pager.Adapter = new CalendarPagerAdapter(this);
            pager.PageSelected += (s, e) => ShowMonth(e.Position);
            pager.SetCurrentItem(500, false);
            ShowMonth(500);
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frmCalToolbar, new ToolbarMainFragment()).Commit();
            if (Intent.GetBooleanExtra("OpenMenstrualInfo", false))
                ShowCycleInfo(true);
        }

        /// <summary>Brought back to front (ReorderToFront, SingleTop): the ring may ask for the cycle settings.</summary>
        protected override void OnNewIntent(Android.Content.Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent.GetBooleanExtra("OpenMenstrualInfo", false))
                ShowCycleInfo(true);
        }

        /// <summary>The profile (status, pregnancy, cycle) may have changed on another screen.</summary>
        protected override void OnRestart()
        {
            base.OnRestart();
            LoadPeriods();
            RefreshMonths();
            SetSwitchVisibility();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // A failed backup sets pendingBackup again, so the next pause retries it.
            if (pendingBackup)
                BackupCalendarData();
        }

        public override void OnBackPressed()
        {
            if (llCycleInfo.Visibility == ViewStates.Visible)
                ShowCycleInfo(false);
            else if (llDayDetails.Visibility == ViewStates.Visible)
                HidePane();
            else
                base.OnBackPressed();
        }

        /// <summary>Sends the calendar (days, periods, child measurements) to the server; "1" sets ZenvariaCalendarBackupDate.</summary>
        public void BackupCalendarData()
        {
            // The flag is cleared before the request, so a change made while the request runs sets
            // it again.
            pendingBackup = false;
            ThreadPool.QueueUserWorkItem(_ =>
            {
                // Any reply other than "1", including null, keeps the change pending.
                if (APIMethodes.shared.BackupCalendarData() != "1")
                    pendingBackup = true;
            });
        }

        /// <summary>
        /// Sorted by start date, so PeriodList.LastOrDefault is the period with the latest start.
        /// </summary>
        void LoadPeriods() => PeriodList = db.GetTableData<Period>(Database.dbName).ToList().OrderBy(p => p.StartDate).ToList();

        CalendarMonth MonthAt(int offset)
        {
            // Only the month pages the pager has built as children are searched, so a month far
            // from the current page returns null. A page's MonthPosition is its offset from this
            // month.
            for (int i = 0; i < pager.ChildCount; i++)
                if (pager.GetChildAt(i).FindViewById<CalendarMonth>(Resource.Id.calendarMonth1) is CalendarMonth m && m.MonthPosition == offset)
                    return m;
            return null;
        }

        void RefreshMonths()
        {
            // Redraws each month page the pager holds, so period and day changes show without
            // rebuilding the adapter.
            for (int i = 0; i < pager.ChildCount; i++)
                pager.GetChildAt(i).FindViewById<CalendarMonth>(Resource.Id.calendarMonth1)?.SetDaysCompeletely(true);
        }

        void ShowMonth(int position)
        {
            // The first day of this Persian month, moved by the page's offset: page 502 gives the
            // first of the month two months ahead, and page 499 gives the first of last month.
            var first = pc.AddMonths(pc.ToDateTime(pc.GetYear(DateTime.Today), pc.GetMonth(DateTime.Today), 1, 0, 0, 0, 0), position - 500);
            tvMonth.Text = GM.MonthNumberToName(pc.GetMonth(first)) + " " + pc.GetYear(first).ToString().toPersianNumber();
            var month = MonthAt(position - 500);
            // The month view may not be built yet; in that case the background stays as it was.
            if (month == null) return;
            // A value of -1 marks a month with no pregnancy picture, so the view is hidden and its
            // bitmap cleared.
            if (month.PregnancyBackId == -1)
            {
                KenBurnsBack.SetImageBitmap(null);
                KenBurnsBack.Visibility = ViewStates.Invisible;
            }
            else
            {
                KenBurnsBack.Visibility = ViewStates.Visible;
                using (Bitmap photo = BitmapFactory.DecodeResource(Resources, month.PregnancyBackId))
                    KenBurnsBack.SetImageBitmap(photo);
            }
        }

        /// <summary>
        /// For example, a Saturday gives "شنبه" followed by its Persian day of month, month name
        /// and year in Persian digits.
        /// </summary>
        string DateText(DateTime d) => WeekDays[((int)d.DayOfWeek + 1) % 7] + " " + pc.GetDayOfMonth(d).ToString().toPersianNumber() + " "
            + GM.MonthNumberToName(pc.GetMonth(d)) + " " + pc.GetYear(d).ToString().toPersianNumber();

        /// <summary>The day just selected (its month may not be in the pager yet) with its row, or null for a day with none.</summary>
        public void SetAllCellProperties(MenstrualProperty day)
        {
            // The tapped cell is read from CalendarCell.LastSelected rather than passed in. A cell
            // without a date is ignored, and the old selection stays.
            var cell = CalendarCell.LastSelected;
            if (cell?.Date == null) return;
            // Only one cell stays marked: the previous one is unmarked when another is chosen.
            if (selectedCell != null && selectedCell != cell)
                selectedCell.IsSelected = false;
            selectedCell = cell;
            cell.IsSelected = true;
            // The time of day is dropped so that comparisons with period dates match whole days.
            selectedDate = cell.Date.Value.Date;
            tvDayDate.Text = DateText(selectedDate.Value);
            tvDaySpecial.Text = cell.SpecialDayText;
            tvDaySpecial.Visibility = cell.SpecialDayText.Length > 0 ? ViewStates.Visible : ViewStates.Gone;
            llDayPane.Visibility = ViewStates.Visible;
            ShowDay(day);
        }

        void ShowDay(MenstrualProperty m)
        {
            current = m;
            // A null row clears every field: both switches off, each text set to NotSet and the
            // note empty.
            settingUp = true;
            switchSex.Checked = m?.Sex == true;
            switchPill.Checked = m?.Pill == true;
            tvMoods.Text = Names(MoodNames, m?.Mood1, m?.Mood2, m?.Mood3);
            var positions = new[] { m?.Position1, m?.Position2, m?.Position3 }.Where(p => p != null).Select(p => "پوزیشن " + p.ToString().toPersianNumber()).ToList();
            tvPositions.Text = positions.Count == 0 ? NotSet : string.Join("، ", positions);
            tvDischarge.Text = Names(DischargeNames, m?.Discharge);
            tvTemperature.Text = m?.Temperature == null ? NotSet : Num(m.Temperature) + " درجه";
            tvWeight.Text = m?.Weight == null ? NotSet : Num(m.Weight) + " کیلوگرم";
            etNote.Text = m?.Note ?? "";
            settingUp = false;
        }

        /// <summary>
        /// Nulls and ids outside 1 to names.Length are dropped. For example, Mood1 = 2, Mood2 =
        /// null and Mood3 = 17 gives "شاد، دلتنگ"; if none are left, the result is NotSet.
        /// </summary>
        static string Names(string[] names, params int?[] ids)
        {
            var s = string.Join("، ", ids.Where(i => i >= 1 && i <= names.Length).Select(i => names[i.Value - 1]));
            return s.Length == 0 ? NotSet : s;
        }

        /// <summary>
        /// Callers check for null first. The invariant culture keeps a point as the separator
        /// before the digits turn Persian, and one decimal is kept: 37.0 gives 37 and 36.5 gives
        /// 36.5 before conversion.
        /// </summary>
        static string Num(double? v) => v.Value.ToString("0.#", CultureInfo.InvariantCulture).toPersianNumber();

        /// <summary>
        /// Compacts the day's slots for the dialogs: 3, null, 5 becomes [3, 5].
        /// </summary>
        static List<int> Slots(params int?[] ids) => ids.Where(i => i != null).Select(i => i.Value).ToList();

        /// <summary>
        /// The reverse of Slots: positions past the list's end are null, so choosing two moods
        /// clears the third slot.
        /// </summary>
        static int? Slot(List<int> ids, int i) => ids != null && i < ids.Count ? ids[i] : (int?)null;

        bool InPregnancy(DateTime d)
        {
            var p = MainActivity.PInfo;
            // Runs from the pregnancy start day (inclusive) to the birth day (exclusive). With no
            // birth day, the pregnancy counts as ongoing.
            return p.PregnancyStartDay != null && d >= p.PregnancyStartDay.Value.Date && (p.ChildBirth == null || d < p.ChildBirth.Value.Date);
        }

        /// <summary>
        /// Both ends are inclusive. With overlapping rows, the one with the earliest start wins
        /// because PeriodList is sorted.
        /// </summary>
        Period PeriodOn(DateTime d) => PeriodList.FirstOrDefault(p => p.StartDate.Date <= d && p.EndDate.Date >= d);

        /// <summary>
        /// Finds the latest period that ended before d and no more than the given number of days
        /// earlier. With an end on the 10th and days = 7, a d on the 17th finds it and a d on the
        /// 18th does not.
        /// </summary>
        Period PeriodBefore(DateTime d, int days) =>
            PeriodList.Where(p => p.EndDate.Date < d && (d - p.EndDate.Date).TotalDays <= days).OrderByDescending(p => p.EndDate).FirstOrDefault();

        /// <summary>
        /// Period switches on days up to today outside a pregnancy: "start" on a day out of any period
        /// (or the first day of one, to remove it), "end" on a later day of a period or up to a week after one.
        /// </summary>
        public void SetSwitchVisibility()
        {
            if (selectedDate == null) return;
            var d = selectedDate.Value;
            var p = PeriodOn(d);
            // Future days and pregnancy days get neither switch.
            bool open = d <= DateTime.Today && !InPregnancy(d);
            settingUp = true;
            // Take a period from the 10th to the 14th, all before today. The 10th shows only
            // start, on; the 12th only end, off; the 14th only end, on; the 18th both, off; the
            // 22nd only start, off.
            switchPeriodStart.Visibility = open && (p == null || p.StartDate.Date == d) ? ViewStates.Visible : ViewStates.Gone;
            switchPeriodStart.Checked = p != null;
            switchPeriodEnd.Visibility = open && (p != null ? p.StartDate.Date < d : PeriodBefore(d, 7) != null) ? ViewStates.Visible : ViewStates.Gone;
            switchPeriodEnd.Checked = p != null && p.EndDate.Date == d;
            settingUp = false;
        }

        void ChangePeriodStart(bool on)
        {
            if (selectedDate == null) return;
            var d = selectedDate.Value;
            if (on)
            {
                // A new period lasts PeriodLength days (5 when unset, at least 1). Starting on the
                // 10th with 5 gives the 10th to the 14th. If the next period starts on the 13th,
                // the end is pulled back to the 12th so the two do not overlap.
                var end = d.AddDays(Math.Max(1, MainActivity.PInfo.PeriodLength ?? 5) - 1);
                var next = PeriodList.Where(p => p.StartDate.Date > d).OrderBy(p => p.StartDate).FirstOrDefault();
                if (next != null && next.StartDate.Date <= end)
                    end = next.StartDate.Date.AddDays(-1);
                // The id is the start date as yyyyMMdd in Gregorian digits.
                db.InserToTable(new Period { id = int.Parse(d.ToString("yyyyMMdd", CultureInfo.InvariantCulture)), StartDate = d, EndDate = end }, Database.dbName);
            }
            else if (PeriodOn(d) is Period p)
                db.DeleteRowByPrimaryKey<Period>(p.id, Database.dbName);
            // Only a removal passes its start date, so that PeriodsChanged can clear an LMP that
            // pointed at it.
            PeriodsChanged(on ? (DateTime?)null : d);
        }

        void ChangePeriodEnd(bool on)
        {
            if (selectedDate == null) return;
            var d = selectedDate.Value;
            // Falls back to a period that ended within the last seven days, so its end can be
            // moved later.
            var p = PeriodOn(d) ?? PeriodBefore(d, 7);
            if (p == null) return;
            // Turning end on ends the period on that day; turning it off ends it the day before,
            // e.g. start on the 10th and off on the 14th gives the 13th. Turning it off on the
            // start day itself keeps a one-day period.
            p.EndDate = on || d <= p.StartDate.Date ? d : d.AddDays(-1);
            db.InserToTable(p, Database.dbName);
            PeriodsChanged(null);
        }

        /// <summary>LMP follows the last period's start (as at login); a removed last period takes it along.</summary>
        void PeriodsChanged(DateTime? removedStart)
        {
            LoadPeriods();
            var last = PeriodList.LastOrDefault();
            if (last != null)
                MainActivity.PInfo.LMP = last.StartDate.Date;
            else if (removedStart != null && MainActivity.PInfo.LMP?.Date == removedStart)
                MainActivity.PInfo.LMP = null;
            // The profile is written after every period change, whether LMP moved or not, and the
            // calendar is marked for backup.
            db.InsertOrUpdateTable(MainActivity.PInfo, Database.dbName);
            pendingBackup = true;
            RefreshMonths();
            SetSwitchVisibility();
        }

        void SaveDay(Action<MenstrualProperty> change)
        {
            if (selectedDate == null) return;
            var d = selectedDate.Value;
            // Reads the day's row, or starts one with the day's yyyyMMdd as id. It applies the
            // single change and writes the whole row back, so the day's other fields keep their
            // values.
            var m = db.GetMenstrualProperties(d) ?? new MenstrualProperty { Id = int.Parse(d.ToString("yyyyMMdd", CultureInfo.InvariantCulture)), DateMenstrual = d };
            change(m);
            db.InserToTable(m, Database.dbName);
            // ChangedCellProperties makes HidePane redraw the months; pendingBackup makes OnPause
            // back up the data.
            ChangedCellProperties = pendingBackup = true;
            ShowDay(m);
            // The tapped cell's icons are set directly so they show before any month redraw. The
            // mood icon follows the first slot only.
            if (selectedCell != null)
            {
                selectedCell.SexIsVisible = m.Sex;
                selectedCell.TakePillIsVisible = m.Pill;
                selectedCell.WeightIsVisible = m.Weight != null;
                selectedCell.TempratureIsVisible = m.Temperature != null;
                selectedCell.NoteIsVisible = !string.IsNullOrEmpty(m.Note);
                selectedCell.MoodIsVisible = m.Mood1 != null;
                selectedCell.DischargeIsVisible = m.Discharge != null;
            }
        }

        public void ExpandPane()
        {
            if (selectedDate == null) return;
            llDayDetails.Visibility = ViewStates.Visible;
            btDayMore.Visibility = ViewStates.Gone;
            allowHidePaneFromExternal = true;
        }

        public void HidePane()
        {
            llDayDetails.Visibility = ViewStates.Gone;
            btDayMore.Visibility = ViewStates.Visible;
            allowHidePaneFromExternal = false;
            // Months are redrawn only when a day changed while the pane was open. The flag is
            // cleared so the next hide does not redraw again.
            if (ChangedCellProperties)
            {
                ChangedCellProperties = false;
                RefreshMonths();
            }
        }

        void OpenDialog(AndroidX.Fragment.App.DialogFragment dialog, string tag)
        {
            if (selectedDate != null)
                dialog.Show(SupportFragmentManager, tag);
        }

        void OpenNumeric(string title, int min, int max, double? value, string unit, Action<double?> done)
        {
            if (selectedDate == null) return;
            var dialog = DialogNumeric.NewInstance(this, null, title, min, max, value, unit);
            dialog.ValueChanged += (s, v) => done(v);
            dialog.Show(SupportFragmentManager, "DialogNumeric");
        }

        /// <summary>
        /// The dialogs return their choice here, and each call saves at once through SaveDay.
        /// </summary>
        public void SetimgMoods(List<int> moods) => SaveDay(m => { m.Mood1 = Slot(moods, 0); m.Mood2 = Slot(moods, 1); m.Mood3 = Slot(moods, 2); });

        public void SetimgPosition(List<int> positions) => SaveDay(m => { m.Position1 = Slot(positions, 0); m.Position2 = Slot(positions, 1); m.Position3 = Slot(positions, 2); });

        public void SetimgDischarges(int? discharge) => SaveDay(m => m.Discharge = discharge);

        void ShowCycleInfo(bool show)
        {
            llCycleInfo.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            if (!show) return;
            var p = MainActivity.PInfo;
            // A profile with no regularity set is shown as regular.
            switchRegular.Checked = p.RegularMenstrual != false;
            ShowCycleFields(switchRegular.Checked);
            etCycleLength.Text = p.MenstrualLength?.ToString() ?? "";
            etPeriodLength.Text = p.PeriodLength?.ToString() ?? "";
            etCycleMin.Text = p.MenstrualMin?.ToString() ?? "";
            etCycleMax.Text = p.MenstrualMax?.ToString() ?? "";
            // Without an LMP the settings can still be saved, but the user is told to mark a
            // period start on the calendar.
            if (p.LMP == null)
                GM.CustomToast(this, "روز شروع آخرین پریود خود را در تقویم انتخاب کرده و «شروع پریود» را روشن کنید.");
        }

        void ShowCycleFields(bool regular)
        {
            etCycleLength.Visibility = regular ? ViewStates.Visible : ViewStates.Gone;
            // A regular cycle takes one length; an irregular one takes a shortest and a longest
            // length.
            etCycleMin.Visibility = etCycleMax.Visibility = regular ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Digits are turned to English first so that Persian digits parse. Empty or other text
        /// gives null.
        /// </summary>
        static int? Int(EditText et) => int.TryParse(et.Text.toEnglishNumber().Trim(), out int v) ? v : (int?)null;

        void SaveCycleInfo()
        {
            bool regular = switchRegular.Checked;
            int? length = Int(etCycleLength), period = Int(etPeriodLength), min = Int(etCycleMin), max = Int(etCycleMax);
            // Limits: a period of 2 to 10 days; a regular cycle of 20 to 45 days; an irregular
            // cycle needs both bounds, with min at least 20, max at most 60 and min not above max.
            if (period == null || period < 2 || period > 10
                || (regular ? length == null || length < 20 || length > 45 : min == null || max == null || min < 20 || max > 60 || min > max))
            {
                GM.CustomToast(this, "مقادیر وارد شده معتبر نیست: طول دوره بین ۲۰ تا ۴۵ روز و طول پریود بین ۲ تا ۱۰ روز است.");
                return;
            }
            var p = MainActivity.PInfo;
            p.RegularMenstrual = regular;
            p.PeriodLength = period;
            // A regular cycle stores its length as min, max and length alike. An irregular one
            // stores the integer mean as length: min 24 and max 35 give 29.
            p.MenstrualMin = regular ? length : min;
            p.MenstrualMax = regular ? length : max;
            p.MenstrualLength = regular ? length : (min + max) / 2;
            // ModifiedDate is set in UTC, and PersonalInfoSync is cleared before the profile is
            // written and sent on a worker thread.
            p.ModifiedDate = DateTime.Now.ToUniversalTime();
            p.PersonalInfoSync = false;
            // When the database write fails, nothing is sent and the settings pane stays open.
            if (!db.InsertOrUpdateTable(p, Database.dbName))
            {
                GM.CustomToast(this, "مشکل در ذخیره سازی اطلاعات");
                return;
            }
            ThreadPool.QueueUserWorkItem(_ => APIMethodes.shared.SetPersonalInfo());
            ShowCycleInfo(false);
            // Months and switches are redrawn because the cycle settings and profile feed what
            // they show.
            RefreshMonths();
            SetSwitchVisibility();
            GM.CustomToast(this, "مشخصات عادت ماهیانه ثبت شد.");
        }
    }
}
