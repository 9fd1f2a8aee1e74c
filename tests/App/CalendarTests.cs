// Calendar and cycle: the cycle ring on the hub, the calendar it opens, the month
// pager's cells, the day pane and its dialogs, the colour legend and the calendar backup.
using System;
using System.Linq;
using System.Net.Http;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using DraroVo.classes;
using DraroVo.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	/// <summary>
	/// Drives the calendar screens end to end. Each test seeds the shared database through User and
	/// Db, opens the hub or the calendar, acts on views and then checks view state, toasts and the
	/// rows the app wrote back. The view helpers Text, Shown, Month, Cell and InDialog all read
	/// through ActivityThread.Run so that lookups happen on the UI thread. Click waits for idle so
	/// that the next assertion sees the click's effects. Month reads only the pager's first child,
	/// so every Cell lookup depends on the month under test being that child. The backup test also
	/// registers a real account on the test server over HTTP.
	/// </summary>
	public class CalendarTests : AppTest
	{
		/// <summary>
		/// xUnit builds a new instance for every Fact, so MainActivity.PInfo is cleared before each
		/// test seeds its own user.
		/// </summary>
		public CalendarTests (ServerFixture server) : base (server) { MainActivity.PInfo = null; }

		/// <summary>
		/// A single Database for all tests. It reads and writes Database.dbName, which is where the
		/// assertions later find the rows the app saved.
		/// </summary>
		static readonly Database Db = new Database ();

		/// <summary>A signed-in user (status 0) with a regular 28-day cycle, periods of 5 days, the last one lmpDaysAgo days ago.</summary>
		static PersonalInfo User (int? lmpDaysAgo = 10, string serial = "S-1", Action<PersonalInfo> more = null)
		{
			// ID is fixed at 1 and the row goes through InsertOrUpdateTable, so the later Single()
			// reads of PersonalInfo find exactly this user.
			var p = new PersonalInfo { ID = 1, UserName = "sara1", SerialNumber = serial, Status = 0 };
			// A null lmpDaysAgo leaves the cycle fields unset, which the ring then reports as
			// missing data. The default of 10 puts LMP ten days before today, making today day 11
			// of a 28-day cycle.
			if (lmpDaysAgo != null)
			{
				p.RegularMenstrual = true; p.MenstrualLength = 28; p.PeriodLength = 5; p.LMP = DateTime.Today.AddDays (-lmpDaysAgo.Value);
			}
			// more runs after the cycle fields are set and before the insert, so it can override
			// Status or the pregnancy dates and the stored row keeps those changes.
			more?.Invoke (p);
			Db.InsertOrUpdateTable (p, Database.dbName);
			return p;
		}

		/// <summary>
		/// Shown is true only for Visible, so a view that is Invisible and one that is Gone both
		/// count as hidden.
		/// </summary>
		static string Text (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById<TextView> (id).Text);
		static bool Shown (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById (id).Visibility == ViewStates.Visible);

		/// <summary>
		/// The month view is taken from the pager's child at index 0, not from the pager's current
		/// item.
		/// </summary>
		static CalendarMonth Month () => ActivityThread.Run (() => {
			var pager = ActivityThread.Current.FindViewById<ViewPager> (Resource.Id.calViewPager);
			return pager.GetChildAt (0).FindViewById<CalendarMonth> (Resource.Id.calendarMonth1);
		});

		/// <summary>
		/// Dates are compared by their Date part. Single throws if the day is not in the displayed
		/// month, which makes the test fail early.
		/// </summary>
		static CalendarCell Cell (DateTime day) => ActivityThread.Run (() => Month ().CalendarCellsArray.Single (c => c.Date == day.Date));

		/// <summary>
		/// PerformClick runs on the UI thread, and WaitIdle lets the resulting handlers and
		/// database writes finish before the caller asserts.
		/// </summary>
		static void Click (View v) { ActivityThread.Run (() => v.PerformClick ()); ActivityThread.WaitIdle (); }

		/// <summary>
		/// The search covers only the top dialog, so a view with the same id in the activity
		/// underneath is not found.
		/// </summary>
		static View InDialog (int id) => ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById (id));

		/// <summary>
		/// Reads today's MenstrualProperty row as the app stored it, not as the screen shows it.
		/// </summary>
		static MenstrualProperty Today () => Db.GetMenstrualProperties (DateTime.Today);

		/// <summary>The calendar open on today, with the day pane expanded.</summary>
		static void OpenTodayDetails ()
		{
			// Start must land on CalendarActivity. btDayMore then expands llDayDetails, which the
			// recording tests need visible.
			Assert.IsType<CalendarActivity> (Start (typeof (CalendarActivity)));
			Tap (Resource.Id.btDayMore);
			Assert.True (Shown (Resource.Id.llDayDetails));
		}

		// ---- cycle ring ----

		[Fact]
		public void RingShowsThePhaseAndDrawsTheCycle ()
		{
			User ();
			Assert.IsType<MainActivity> (Launch ());
			// The ring's texts are read only after a 1200 ms wait following launch.
			ActivityThread.Wait (1200);
			var pc = new System.Globalization.PersianCalendar ();
			Assert.Contains (pc.GetDayOfMonth (DateTime.Today).ToString (), Text (Resource.Id.tvMenstrualDate));
			Assert.Equal ("تخمک گذاری در", Text (Resource.Id.tvPeriodIn));
			// With LMP ten days ago today is cycle day 11, and ovulation falls on day 14 (offset
			// 13, as the month test shows), so the expected text is three days ahead.
			Assert.Equal ("۳ روز بعد", Text (Resource.Id.tvDays));
			Assert.Equal ("احتمال پایین بارداری", Text (Resource.Id.tvChance));

			// The ring drawable is drawn into a 1000x1000 off-screen bitmap so that its colours
			// can be sampled.
			using var bmp = Bitmap.CreateBitmap (1000, 1000, Bitmap.Config.Argb8888);
			ActivityThread.Run (() => {
				var d = ActivityThread.Current.FindViewById<ImageView> (Resource.Id.imgShape).Drawable;
				d.SetBounds (0, 0, 1000, 1000);
				d.Draw (new Canvas (bmp));
			});
			// Every third pixel on both axes is sampled, about 334 x 334 points. The mask drops
			// alpha so that colours compare as plain RGB.
			var colours = new HashSet<int> ();
			for (int x = 0; x < 1000; x += 3)
				for (int y = 0; y < 1000; y += 3)
					colours.Add (bmp.GetPixel (x, y) & 0xffffff);
			// Each of the five arc colours has to appear at least once among the samples.
			foreach (var arc in new [] { 0xd9e5ff, 0xfd6b6b, 0x79cfd4, 0x25c9d3, 0x2ca2b0 })
				Assert.Contains (arc, colours);
		}

		[Fact]
		public void RingAsksForMissingCycleDataAndOpensTheSettings ()
		{
			// The user has no cycle data, so the ring asks for the profile to be completed instead
			// of showing a countdown.
			User (null);
			Launch ();
			Assert.Equal ("تکمیل مشخصات", Text (Resource.Id.tvDays));
			// The ring opens the calendar with the cycle settings
			Tap (Resource.Id.imgShape);
			Assert.IsType<CalendarActivity> (ActivityThread.Current);
			Assert.True (ActivityThread.Current.Intent.GetBooleanExtra ("OpenMenstrualInfo", false));
			Assert.True (Shown (Resource.Id.llCycleInfo));
			// a cycle out of range is refused, a good one is stored and sent
			Type (Resource.Id.etCycleLength, "50");
			Type (Resource.Id.etPeriodLength, "5");
			Tap (Resource.Id.btCycleSave);
			Assert.StartsWith ("مقادیر وارد شده معتبر نیست", ActivityThread.Toasts.Last ());
			Type (Resource.Id.etCycleLength, "30");
			Tap (Resource.Id.btCycleSave);
			Assert.False (Shown (Resource.Id.llCycleInfo));
			// The saved row must have regular cycles set to true, plus the two lengths that were
			// typed.
			var p = Db.GetTableData<PersonalInfo> (Database.dbName).Single ();
			Assert.Equal ((true, 30, 5), (p.RegularMenstrual.Value, p.MenstrualLength.Value, p.PeriodLength.Value));
		}

		// ---- ring → calendar ----

		[Fact]
		public void RingOpensTheCalendarInFront ()
		{
			User ();
			Launch ();
			Tap (Resource.Id.imgShape);
			var cal = Assert.IsType<CalendarActivity> (ActivityThread.Current);
			Assert.False (cal.Intent.GetBooleanExtra ("OpenMenstrualInfo", true));
			// The ring starts the calendar with ReorderToFront, which is what lets the later tap
			// reuse this same instance.
			Assert.True ((cal.Intent.Flags & ActivityFlags.ReorderToFront) != 0);
			Assert.False (Shown (Resource.Id.llCycleInfo));
			// the toolbar's hub button puts a hub over it; the ring then brings this calendar back, not a second one
			Tap (Resource.Id.imgMyZenvaria);
			Assert.IsType<MainActivity> (ActivityThread.Current);
			Tap (Resource.Id.imgShape);
			// After going through the hub, the ring must bring back the same CalendarActivity
			// object, and only one can exist on the stack.
			Assert.Same (cal, ActivityThread.Current);
			Assert.Single (ActivityThread.Stack.OfType<CalendarActivity> ());
		}

		// ---- month pager ----

		/// <summary>First day of this Persian month.</summary>
		static DateTime First () { var pc = new System.Globalization.PersianCalendar (); return DateTime.Today.AddDays (1 - pc.GetDayOfMonth (DateTime.Today)); }

		[Fact]
		public void MonthShowsCycleStatesIconsAndSelectsToday ()
		{
			// last period from the first day of this month: day 14 ovulation, day 29 the next one forecast
			var f = First ();
			// LMP is set to the month's first day, and a 5-day Period row covers offsets 0 to 4.
			// Today's row carries sex and weight but no mood.
			User ((DateTime.Today - f).Days);
			Db.InserToTable (new Period { id = 1, StartDate = f, EndDate = f.AddDays (4) }, Database.dbName);
			Db.InserToTable (new MenstrualProperty { Id = 1, DateMenstrual = DateTime.Today, Sex = true, Weight = 60 }, Database.dbName);
			Start (typeof (CalendarActivity));
			// The pager opens the current month at item 500. btCalNext moves to 501, where
			// MonthPosition is 1.
			Assert.Equal (500, View<ViewPager> (Resource.Id.calViewPager).CurrentItem);
			var today = Cell (DateTime.Today);
			Assert.True (today.IsToday && today.IsSelected && Shown (Resource.Id.llDayPane));
			Assert.True (today.SexIsVisible && today.WeightIsVisible && !today.MoodIsVisible);
			// The offsets are cycle day minus one: 0 and 4 fall inside the recorded period, 9 is
			// semi-fertile, 11 fertile, 13 ovulation, and 28 starts the next forecast period of
			// the 28-day cycle.
			Assert.Equal (new [] { WomanTime.Period, WomanTime.Period, WomanTime.SemiFertility, WomanTime.Fertility, WomanTime.Ovulation, WomanTime.PeriodForecast },
				new [] { 0, 4, 9, 11, 13, 28 }.Select (d => Cell (f.AddDays (d)).MenstrualState));
			// Offset 5, the day after the recorded period ends, is Safe.
			Assert.Equal (WomanTime.Safe, Cell (f.AddDays (5)).MenstrualState);
			Tap (Resource.Id.btCalNext);
			Assert.Equal ((501, 1), (View<ViewPager> (Resource.Id.calViewPager).CurrentItem, Month ().MonthPosition));
			// The next page carries the forecast two cycles on, at offset 56.
			Assert.Contains (Month ().CalendarCellsArray, c => c.Date == f.AddDays (56) && c.MenstrualState == WomanTime.PeriodForecast);
		}

		[Fact]
		public void PregnancyMonthsShowMilestonesAndTheBirthMark ()
		{
			// day 30 of the pregnancy is today: its milestone shows in the pane
			User (null, more: p => { p.Status = 1; p.PregnancyStartDay = DateTime.Today.AddDays (-29); });
			Start (typeof (CalendarActivity));
			Assert.Equal ("انجام تست بارداری", Text (Resource.Id.tvDaySpecial));
			Assert.All (Month ().CalendarCellsArray.Where (c => c.Date >= DateTime.Today), c => Assert.Equal (WomanTime.Pregnancy, c.MenstrualState));
			// In pregnancy the period-start switch is hidden.
			Assert.False (Shown (Resource.Id.switchPeriodStart));
			// day 280 on the first day of the month carries the birth mark
			MainActivity.PInfo.PregnancyStartDay = First ().AddDays (-279);
			ActivityThread.Run (() => Month ().SetDaysCompeletely (true));
			Assert.True (Cell (First ()).BirthVisible);
		}

		[Fact]
		public void ChildTipsNeedBanooAccess ()
		{
			// a child born 15 days ago: day 15's tip is for اوما بانو only
			User (null, more: p => { p.Status = 2; p.PregnancyStartDay = DateTime.Today.AddDays (-290); p.ChildBirth = DateTime.Today.AddDays (-15); });
			Start (typeof (CalendarActivity));
			Assert.Contains ("سطح دسترسی اوما بانو", Cell (DateTime.Today).SpecialDayText);
			Assert.Contains ("سطح دسترسی اوما بانو", Text (Resource.Id.tvDaySpecial));
		}

		// ---- select a day ----

		[Fact]
		public void TappingADayShowsItTwiceExpands ()
		{
			User ();
			// Chooses a neighbouring day that stays in the displayed month: tomorrow when today is
			// the first, otherwise yesterday.
			var other = DateTime.Today.AddDays (DateTime.Today == First () ? 1 : -1);
			Start (typeof (CalendarActivity));
			var cell = Cell (other);
			// The note is inserted after the calendar opened, so the pane must load it when the
			// cell is clicked.
			Db.InserToTable (new MenstrualProperty { Id = 2, DateMenstrual = cell.Date.Value, Note = "سردرد" }, Database.dbName);
			// The first click selects the day and fills the pane without expanding it. A second
			// click on the same cell expands the details.
			Click (cell);
			Assert.True (cell.IsSelected);
			Assert.Equal ("سردرد", Text (Resource.Id.etNote));
			Assert.False (Shown (Resource.Id.llDayDetails));
			Click (cell);
			Assert.True (Shown (Resource.Id.llDayDetails));
			// a blank cell outside the month answers nothing
			Click (ActivityThread.Run (() => Month ().CalendarCellsArray.Last (c => c.Date == null)));
			Assert.True (cell.IsSelected && Shown (Resource.Id.llDayDetails));
		}

		[Fact]
		public void TodayShownOnOpeningExpandsOnItsFirstTap ()
		{
			// a day chosen in another month on an earlier visit must not count against today's selection
			User ();
			Launch ();
			Tap (Resource.Id.imgShape);
			Tap (Resource.Id.btCalNext);
			// Selects a day in the next month before leaving. Reopening through the ring reuses
			// that calendar, and one click on today must still expand.
			Click (ActivityThread.Run (() => Month ().CalendarCellsArray.First (c => c.Date != null)));
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.imgShape);
			Click (Cell (DateTime.Today));
			Assert.True (Shown (Resource.Id.llDayDetails));
		}

		// ---- record a day and periods ----

		[Fact]
		public void RecordingAPeriodAndTheWeightStoresRows ()
		{
			// With LMP 40 days ago and no Period rows, today is not inside a recorded period, so
			// the start switch is offered.
			User (40);
			OpenTodayDetails ();
			Assert.True (Shown (Resource.Id.switchPeriodStart));
			// Setting Checked on the UI thread fires the app's change handler. WaitIdle lets it
			// store the period before the rows are read.
			ActivityThread.Run (() => View<Switch> (Resource.Id.switchPeriodStart).Checked = true);
			ActivityThread.WaitIdle ();
			var period = Db.GetTableData<Period> (Database.dbName).Single ();
			// The new period lasts PeriodLength (5) days: today through today + 4. LMP is moved to
			// today as well.
			Assert.Equal ((DateTime.Today, DateTime.Today.AddDays (4)), (period.StartDate.Date, period.EndDate.Date));
			Assert.Equal (DateTime.Today, Db.GetTableData<PersonalInfo> (Database.dbName).Single ().LMP);
			Assert.Equal (WomanTime.Period, Cell (DateTime.Today).MenstrualState);

			Tap (Resource.Id.llDayWeight);
			var picker = (NumberPicker) InDialog (Resource.Id.numpicker);
			// a day without a weight opens on "----", the picker's first value
			Assert.Equal ("----", ActivityThread.Run (() => picker.DisplayedValues [picker.Value - picker.MinValue]));
			ActivityThread.Run (() => picker.Pick (62));
			Click (InDialog (Resource.Id.button1));
			Assert.Equal (62, Today ().Weight);
			Assert.True (Cell (DateTime.Today).WeightIsVisible);
			// Sex and the note are saved into the same row that already holds the weight of 62,
			// which must survive.
			ActivityThread.Run (() => View<Switch> (Resource.Id.switchSex).Checked = true);
			Type (Resource.Id.etNote, "خوب");
			Tap (Resource.Id.btSaveNote);
			var row = Today ();
			Assert.True (row.Sex && row.Note == "خوب" && row.Weight == 62);
			// turning the start off removes the period again
			ActivityThread.Run (() => View<Switch> (Resource.Id.switchPeriodStart).Checked = false);
			ActivityThread.WaitIdle ();
			Assert.Empty (Db.GetTableData<Period> (Database.dbName));
		}

		[Fact]
		public void PeriodEndAndTheRingFollowTheRecordedPeriod ()
		{
			User (40);
			// The recorded period runs from two days ago to two days ahead, so today is its third
			// day.
			Db.InserToTable (new Period { id = 1, StartDate = DateTime.Today.AddDays (-2), EndDate = DateTime.Today.AddDays (2) }, Database.dbName);
			Launch ();
			ActivityThread.Wait (1200);
			Tap (Resource.Id.imgShape);
			// inside a period, not its first day: only its end can be set
			Assert.False (Shown (Resource.Id.switchPeriodStart));
			Assert.True (Shown (Resource.Id.switchPeriodEnd));
			ActivityThread.Run (() => View<Switch> (Resource.Id.switchPeriodEnd).Checked = true);
			ActivityThread.WaitIdle ();
			// Switching the end on moves the period's EndDate to today, while LMP stays on the
			// period's start.
			Assert.Equal (DateTime.Today, Db.GetTableData<Period> (Database.dbName).Single ().EndDate.Date);
			Assert.Equal (DateTime.Today.AddDays (-2), MainActivity.PInfo.LMP);
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Assert.IsType<MainActivity> (ActivityThread.Current);
			Assert.Equal ("عادت ماهیانه", Text (Resource.Id.tvPeriodIn));
			// Back on the hub, the ring shows the period state on day 3.
			Assert.Equal ("روز ۳ پریود", Text (Resource.Id.tvDays));
		}

		[Fact]
		public void TemperatureSetWithItsTenthAndClearedByTheBlankValue ()
		{
			User ();
			OpenTodayDetails ();
			Tap (Resource.Id.llTemperature);
			// The whole degrees and the tenths come from two pickers: 36 and 8 give 36.8, which is
			// compared to 3 decimal places.
			ActivityThread.Run (() => { ((NumberPicker) InDialog (Resource.Id.numpicker)).Pick (36); ((NumberPicker) InDialog (Resource.Id.numpicker2)).Pick (8); });
			Click (InDialog (Resource.Id.button1));
			Assert.Equal (36.8, Today ().Temperature.Value, 3);
			Assert.Equal ("۳۶.۸ درجه", Text (Resource.Id.tvTemperature));
			// reopened on 36.8; the first value "----" clears it
			Tap (Resource.Id.llTemperature);
			var picker = (NumberPicker) InDialog (Resource.Id.numpicker);
			// On reopening, both pickers start at the stored 36 and 8.
			Assert.Equal ((36, 8), ActivityThread.Run (() => (picker.Value, ((NumberPicker) InDialog (Resource.Id.numpicker2)).Value)));
			ActivityThread.Run (() => picker.Pick (34));
			Click (InDialog (Resource.Id.button1));
			// Clearing leaves Temperature null and hides the cell's temperature icon.
			Assert.Null (Today ().Temperature);
			Assert.False (Cell (DateTime.Today).TempratureIsVisible);
		}

		// ---- dialogs ----

		[Fact]
		public void MoodsUpToThree ()
		{
			User ();
			OpenTodayDetails ();
			Tap (Resource.Id.llMood);
			// The mood dialog is a fragment found by the tag DialogSelectMood in the support
			// fragment manager.
			Assert.IsType<DialogSelectMood> (ActivityThread.Run (() => ActivityThread.Current is AndroidX.AppCompat.App.AppCompatActivity a
				? a.SupportFragmentManager.FindFragmentByTag ("DialogSelectMood") : null));
			// The fourth tap goes over the limit of three: it raises the toast and leaves three
			// chips.
			foreach (var id in new [] { Resource.Id.imgHappy, Resource.Id.imgFun, Resource.Id.imgWorry, Resource.Id.imgCrying })
				Click (InDialog (id));
			Assert.Equal ("حداکثر 3 حالت قابل انتخاب است.", ActivityThread.Toasts.Last ());
			Assert.Equal (3, ActivityThread.Run (() => ((LinearLayout) InDialog (Resource.Id.LinearKeywords)).ChildCount));
			// Tapping Fun a second time deselects it, leaving Happy and Worry. These are stored in
			// Mood1 and Mood2, with Mood3 null.
			Click (InDialog (Resource.Id.imgFun));
			Click (InDialog (Resource.Id.btDismiss));
			var row = Today ();
			Assert.Equal ((2, 16, (int?) null), (row.Mood1, row.Mood2, row.Mood3));
			Assert.Equal ("شاد، نگران", Text (Resource.Id.tvMoods));
			Assert.True (Cell (DateTime.Today).MoodIsVisible);
			// reopened, the stored moods are marked
			Tap (Resource.Id.llMood);
			// On reopening, the two stored moods are already marked as chips.
			Assert.Equal (2, ActivityThread.Run (() => ((LinearLayout) InDialog (Resource.Id.LinearKeywords)).ChildCount));
		}

		[Fact]
		public void PositionsUpToThree ()
		{
			User ();
			OpenTodayDetails ();
			Tap (Resource.Id.llPosition);
			// Only the first three taps are kept, in tap order, so Position9 is refused with the
			// toast.
			foreach (var id in new [] { Resource.Id.imgPosition3, Resource.Id.imgPosition1, Resource.Id.imgPosition7, Resource.Id.imgPosition9 })
				Click (InDialog (id));
			Assert.Equal ("حداکثر 3 حالت قابل انتخاب است.", ActivityThread.Toasts.Last ());
			Click (InDialog (Resource.Id.btDismiss));
			var row = Today ();
			Assert.Equal ((3, 1, 7), (row.Position1, row.Position2, row.Position3));
		}

		[Fact]
		public void DischargeChosenAndDeselected ()
		{
			User ();
			OpenTodayDetails ();
			Tap (Resource.Id.llDischarge);
			// Choosing Creamy after Sticky replaces it, so only one discharge is stored.
			Click (InDialog (Resource.Id.imgDischargeSticky));
			Click (InDialog (Resource.Id.imgDischargeCreamy));
			Click (InDialog (Resource.Id.button1));
			Assert.Equal (4, Today ().Discharge);
			Assert.Equal ("کرمی", Text (Resource.Id.tvDischarge));
			Assert.True (Cell (DateTime.Today).DischargeIsVisible);
			// Tapping the stored choice again deselects it, which sets Discharge back to null and
			// hides the cell icon.
			Tap (Resource.Id.llDischarge);
			Click (InDialog (Resource.Id.imgDischargeCreamy));
			Click (InDialog (Resource.Id.button1));
			Assert.Null (Today ().Discharge);
			Assert.False (Cell (DateTime.Today).DischargeIsVisible);
		}

		// ---- colour legend ----

		[Fact]
		public void ColourLegendAtMostOfTheWidthAndClosed ()
		{
			User ();
			var cal = Start (typeof (CalendarActivity));
			Tap (Resource.Id.btCalColors);
			var dialog = ActivityThread.TopDialog;
			Assert.NotNull (dialog);
			// The dialog width is 85% of the screen width, truncated to an int by the cast.
			Assert.Equal ((int) (cal.Resources.DisplayMetrics.WidthPixels * 0.85), dialog.Window.Attributes.Width);
			// Back leaves the legend open. Only its own button closes it.
			ActivityThread.Back ();
			Assert.True (dialog.IsShowing);
			Click (InDialog (Resource.Id.btnDialogClolor));
			Assert.False (dialog.IsShowing);
		}

		// ---- backup ----

		[Fact]
		public void LeavingAfterAChangeBacksUpTheCalendar ()
		{
			// A random username and mobile keep repeated runs from colliding with accounts already
			// on the test server.
			var (user, mobile) = ("cal" + Guid.NewGuid ().ToString ("N").Substring (0, 8), "0936" + new Random ().Next (1000000, 9999999));
			// Post adds the api_key field to every form, posts to the server's /api, and blocks on
			// the results to return the trimmed body.
			string Post (params (string, string) [] f)
			{
				using var http = new HttpClient ();
				var form = new FormUrlEncodedContent (f.Select (x => new KeyValuePair<string, string> (x.Item1, x.Item2)).Append (new KeyValuePair<string, string> ("api_key", global::Server.ZenvariaServer.ApiKey)));
				return http.PostAsync (Server.Url + "/api", form).Result.Content.ReadAsStringAsync ().Result.Trim ();
			}
			var reg = new [] { ("Username", user), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "سارا"), ("Lastname", "احمدی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", "x"), ("Device", "Android") };
			Assert.Equal ("4", Post (reg.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			// The validation code comes from the server fixture for this mobile, and the returned
			// SerialNumber ties the local user to the server account.
			var serial = (string) JObject.Parse (Post (reg.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ())) ["SerialNumber"];
			User (serial: serial);
			OpenTodayDetails ();
			ActivityThread.Run (() => View<Switch> (Resource.Id.switchPill).Checked = true);
			// Two Back presses leave the calendar after the pill change. The backup is expected to
			// follow from that.
			ActivityThread.Back ();
			ActivityThread.Back ();
			// Polls up to 100 times at 100 ms, about ten seconds, until the backup date is set.
			for (int i = 0; i < 100 && Db.GetTableData<PersonalInfo> (Database.dbName).Single ().ZenvariaCalendarBackupDate == null; i++)
				ActivityThread.Wait (100);
			Assert.NotNull (Db.GetTableData<PersonalInfo> (Database.dbName).Single ().ZenvariaCalendarBackupDate);
			// Logging in again returns the backed-up menstrual rows, and the Pill flag must have
			// reached the server.
			var login = JObject.Parse (Post (("Action", "LoginByUsernameMobileRevise"), ("Username", user), ("Password", "pass123"), ("AndroidId", "x"), ("Device", "Android")));
			Assert.True ((bool) login ["Menstruals"].Single () ["Pill"]);
		}
	}
}
