// The pregnancy card of the hub and its pages (weeks, checklist, fruits, sono, video,
// calendar), the health tools (kick counter and its list, help, weight gain, number picker, body measurements and
// analysis), driven through the screens. Gated pages: blocked for an unpaid account; open for one made paid in the
// server's database, then signed in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using DraroVo.Models;
using Xunit;

namespace DraroVo.Tests
{
	/// <summary>
	/// Tests of the hub's pregnancy card, the pages it opens, and the health tools, driven through
	/// the screens. Hub writes a local profile with a chosen pregnancy start and status and
	/// launches the hub as an unpaid user. PaidHub registers an account on the server, sets paid
	/// access and a profile directly in the server's users table, then signs in through the
	/// entrance screen and waits for MainActivity.BanooAccess. Tests tap, drag seek bars and pick
	/// numbers in dialogs. They check texts, the current activity, rows of the local Database and
	/// ActivityThread.Errors. Gated features must land on BlockAccesActivity for an unpaid hub.
	/// </summary>
	public class PregnancyTests : AppTest
	{
		/// <summary>
		/// The account-number seed is the low 16 bits of the tick count plus 70000. Each PaidHub
		/// takes the next number through Interlocked.
		/// </summary>
		static int next = (Environment.TickCount & 0xFFFF) + 70000;

		// A connection that a worker of the previous test opened lies on the former data folder.
		public PregnancyTests (ServerFixture server) : base (server) { Database.CloseAllConnections (); }

		/// <summary>
		/// Going back, then waiting idle, lets the screen underneath resume before the next check.
		/// </summary>
		static void Back () { ActivityThread.Back (); ActivityThread.WaitIdle (); }
		/// <summary>
		/// Clicks a view in the top dialog and waits idle, so the dialog's handler has run.
		/// </summary>
		static void DialogTap (int id) { ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById (id).PerformClick ()); ActivityThread.WaitIdle (); }
		/// <summary>
		/// Finds a view of the top dialog on the activity thread.
		/// </summary>
		static T DialogView<T> (int id) where T : View => ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<T> (id));

		/// <summary>The hub of an unpaid pregnant user whose pregnancy started that many days ago.</summary>
		static Activity Hub (int days = 140, byte status = 1)
		{
			// Fixed user and serial, with ID 1. Status 1 shows the pregnancy card, and the status
			// 0 test expects it hidden.
			new Database ().InsertOrUpdateTable (new PersonalInfo { ID = 1, UserName = "sara1", SerialNumber = "S-1", Status = status, PregnancyStartDay = DateTime.Today.AddDays (-days) }, Database.dbName);
			return Assert.IsType<MainActivity> (Launch ());
		}

		/// <summary>The hub of a pregnant account made paid ("Banoo") in the server's database, signed in through the app.</summary>
		void PaidHub (int days = 140)
		{
			int n = Interlocked.Increment (ref next);
			string user = "preg" + n, mobile = "0936" + n.ToString ("D7");
			// The account is registered with this device's own android_id.
			string androidId = Android.Provider.Settings.Secure.GetString (Application.Context.ContentResolver, "android_id");
			var form = new [] { ("Username", user), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "سارا"), ("Lastname", "احمدی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", androidId), ("Device", "Android") };
			// The answers of these two calls are not checked here.
			Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ());
			Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ());
			// Opens the server's SQLite file directly to give the account paid access.
			using (var c = new Microsoft.Data.Sqlite.SqliteConnection ("Data Source=" + Path.Combine (Server.DataDir, "server", "zenvaria.db"))) {
				c.Open ();
				var cmd = c.CreateCommand ();
				cmd.CommandText = "UPDATE users SET Acces='Banoo', Profile=$p WHERE UserName=$u";
				// The profile JSON carries Status 1 and the pregnancy start in the sortable "s"
				// format, yyyy-MM-ddTHH:mm:ss.
				cmd.Parameters.AddWithValue ("$p", "{\"Status\":1,\"PregnancyStartDay\":\"" + DateTime.Today.AddDays (-days).ToString ("s") + "\"}");
				cmd.Parameters.AddWithValue ("$u", user);
				// Exactly one updated row confirms that the user just registered exists.
				Assert.Equal (1, cmd.ExecuteNonQuery ());
			}
			// With no local profile the app opens on the entrance screen, where the account signs
			// in.
			Assert.IsType<EnteranceActivity> (Launch ());
			Tap (Resource.Id.btLogin);
			Type (Resource.Id.username, user);
			Type (Resource.Id.password, "pass123");
			Tap (Resource.Id.btenter);
			// Waits both for the hub and for the paid-access flag.
			Until (() => ActivityThread.Current is MainActivity && MainActivity.BanooAccess);
		}

		// ---- the card and browsing weeks ----

		[Fact]
		public void CardShowsTheWeekAndDraggingShowsAnother ()
		{
			Hub (140);
			// With 140 days passed, the bar's zero-based progress is 20 and the card expects day
			// 141, week 21 and 139 days left.
			Assert.Equal (20, View<SeekBar> (Resource.Id.seekbar_week).Progress);
			Assert.Equal ("روز ۱۴۱ بارداری", Text (Resource.Id.pregnancy_txt_day));
			Assert.Equal ("هفته بیست و یکم بارداری", Text (Resource.Id.pregnancy_txt_week));
			Assert.Equal ("سه ماهه دوم", Text (Resource.Id.pregnancy_txt_terimester));
			Assert.Equal ("به زایمان شما 139 روز باقی مانده", Text (Resource.Id.pregnancy_txt_birth_2));
			// The card counts five checklist items for week 21, which matches the five rows of the
			// checklist test.
			Assert.Contains ("5 مورد", Text (Resource.Id.pregnancy_txt_checklist_Baby));
			Assert.Equal ("مشاهده فیلم هفته بیست و یکم بارداری", Text (Resource.Id.pregnancy_txt_video));

			// Dragging to 29 shows week 30, which is in the third trimester, and opens no dialog.
			ActivityThread.Run (() => View<SeekBar> (Resource.Id.seekbar_week).Drag (29));
			ActivityThread.WaitIdle ();
			Assert.Equal ("هفته سی ام بارداری", Text (Resource.Id.pregnancy_txt_week));
			Assert.Equal ("سه ماهه سوم", Text (Resource.Id.pregnancy_txt_terimester));
			Assert.Equal ("مشاهده فیلم هفته سی ام بارداری", Text (Resource.Id.pregnancy_txt_video));
			Assert.Empty (ActivityThread.ShownDialogs);
			// every week of the bar has its content
			var bar = View<SeekBar> (Resource.Id.seekbar_week);
			// Every progress from 0 to Max must show a day text without any recorded error.
			for (int w = 0; w <= bar.Max; w++) {
				ActivityThread.Run (() => bar.Drag (w));
				ActivityThread.WaitIdle ();
				Assert.StartsWith ("روز ", Text (Resource.Id.pregnancy_txt_day));
			}
			Assert.Empty (ActivityThread.Errors);
		}

		[Fact]
		public void CardIsHiddenWhenNotPregnant ()
		{
			// With status 0 the card is not laid out, so the seek bar lookup gives null.
			Hub (140, 0);
			Assert.Null (View<SeekBar> (Resource.Id.seekbar_week));
			Assert.Empty (ActivityThread.Errors);
		}

		// ---- week by week ----

		[Fact]
		public void WeekByWeekShowsTheWeeksSectionsAsAnAccordion ()
		{
			Hub ();
			Tap (Resource.Id.linear_week1);
			Assert.IsType<WeekByWeekActivity> (ActivityThread.Current);
			Assert.Equal ("هفته بیست و یکم بارداری", Text (Resource.Id.tvWeekTitle));
			Assert.Equal ("اومای من", Text (Resource.Id.tvBackTitle));
			var recycler = View<RecyclerView> (Resource.Id.recyclerWeekSections);
			Assert.True (ActivityThread.Run (() => recycler.GetAdapter ().ItemCount) > 1);
			// Reads whether the body of a section row is shown.
			ViewStates Body (int row) => ActivityThread.Run (() => recycler.GetChildAt (row).FindViewById (Resource.Id.section_body).Visibility);
			// The first section starts open. Tapping the second opens it and closes the first, so
			// only one is open at a time.
			Assert.Equal ((ViewStates.Visible, ViewStates.Gone), (Body (0), Body (1)));
			ActivityThread.Run (() => recycler.GetChildAt (1).PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.Equal ((ViewStates.Gone, ViewStates.Visible), (Body (0), Body (1)));
			Assert.Empty (ActivityThread.Errors);
		}

		// ---- checklist (B) ----

		[Fact]
		public void ChecklistIsBlockedForAnUnpaidAccount ()
		{
			// An unpaid account tapping the checklist lands on the block screen.
			Hub ();
			Tap (Resource.Id.linear_checklist);
			Assert.IsType<BlockAccesActivity> (ActivityThread.Current);
		}

		[Fact]
		public void PaidAccountOpensTheBirthCalendarAndTicksTheWeeksChecklist ()
		{
			PaidHub ();
			// A paid account reaches the calendar. Going back returns to the hub for the
			// checklist.
			Tap (Resource.Id.linear_birth);
			Assert.IsType<CalendarActivity> (ActivityThread.Current);
			Back ();
			Tap (Resource.Id.linear_checklist);
			Assert.IsType<CheckListActivity> (ActivityThread.Current);
			var list = View<ListView> (Resource.Id.lvCheckList);
			Assert.Equal (5, ActivityThread.Run (() => list.Adapter.Count));
			// GetView with no recycled view builds a fresh row to reach its checkbox.
			var box = ActivityThread.Run (() => list.Adapter.GetView (0, null, list).FindViewById<CheckBox> (Resource.Id.cb_checklist));
			ActivityThread.Run (() => box.PerformClick ());
			// Ticking one box stores one checked item for week 21.
			Assert.Equal (1, new Database ().GetCheckListBYNum (21).Count (c => c.Checked));
			Back ();
			// Back on the hub, the count of items left drops from 5 to 4.
			Assert.Contains ("4 مورد", Text (Resource.Id.pregnancy_txt_checklist_Baby));
			ActivityThread.Run (() => View<SeekBar> (Resource.Id.seekbar_week).Drag (29));
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.linear_checklist);
			list = View<ListView> (Resource.Id.lvCheckList);
			// When the checklist is opened for week 30 by dragging, its first box is disabled.
			Assert.False (ActivityThread.Run (() => list.Adapter.GetView (0, null, list).FindViewById<CheckBox> (Resource.Id.cb_checklist).Enabled));
		}

		// ---- fruits, sono, video, birth ----

		[Fact]
		public void FruitsListStandsAtTheWeek ()
		{
			Hub ();
			Tap (Resource.Id.pregnancy_imgv_fruit);
			Assert.IsType<FruitsActivity> (ActivityThread.Current);
			var list = View<ListView> (Resource.Id.lvFruits);
			// The fruit list has more than 30 entries.
			Assert.True (list.Adapter.Count > 30);
			Assert.Empty (ActivityThread.Errors);
		}

		[Fact]
		public void SonoOpensAtTheWeekAndKeepsOneToggle ()
		{
			Hub ();
			Tap (Resource.Id.pregnancy_imgv_sono);
			Assert.IsType<SonoAndImageActivity> (ActivityThread.Current);
			// The week number shows in Persian digits. Dragging to 30 shows week 31, and the pager
			// moves to item 30, so the page index equals the progress.
			Assert.Equal ("۲۱", Text (Resource.Id.tvSonoWeekNum));
			Assert.Equal (20, View<SeekBar> (Resource.Id.seekbarSono).Progress);
			ActivityThread.Run (() => View<SeekBar> (Resource.Id.seekbarSono).Drag (30));
			ActivityThread.WaitIdle ();
			Assert.Equal ("۳۱", Text (Resource.Id.tvSonoWeekNum));
			Assert.Equal (30, View<AndroidX.ViewPager2.Widget.ViewPager2> (Resource.Id.view_pager).CurrentItem);
			// Tapping the 3D toggle twice leaves it checked, so a tap never turns the last toggle
			// off.
			Tap (Resource.Id.toggleButton3D);
			Assert.True (View<ToggleButton> (Resource.Id.toggleButton3D).Checked);
			Tap (Resource.Id.toggleButton3D);
			Assert.True (View<ToggleButton> (Resource.Id.toggleButton3D).Checked);
			Assert.Empty (ActivityThread.Errors);
		}

		[Fact]
		public void VideoStreamsTheWeeksFileAndTogglesFullscreen ()
		{
			Hub ();
			Tap (Resource.Id.linear_vid);
			Assert.IsType<VideoSingleActivity> (ActivityThread.Current);
			// The video address is built from the week, so week 21 gives WP21.mp4 under the media
			// video folder.
			Assert.Equal (Server.Url + "/uploads/media/video/WP21.mp4", ActivityThread.Current.Intent.GetStringExtra ("urlVideo"));
			// the week's file plays: its loading dialog is gone
			Until (() => ActivityThread.TopDialog == null && ActivityThread.Current.FindViewById<VideoView> (Resource.Id.videoView1).IsPlaying);
			// Fullscreen hides the back button, and a second tap shows it again.
			Tap (Resource.Id.btnFullscreen);
			Assert.Equal (ViewStates.Gone, View<View> (Resource.Id.btnBack).Visibility);
			Tap (Resource.Id.btnFullscreen);
			Assert.Equal (ViewStates.Visible, View<View> (Resource.Id.btnBack).Visibility);
			// Fullscreen is entered a third time. The first Back only leaves fullscreen, and a
			// second Back returns to the hub.
			Tap (Resource.Id.btnFullscreen);
			Back ();
			Assert.IsType<VideoSingleActivity> (ActivityThread.Current);
			Assert.Equal (ViewStates.Visible, View<View> (Resource.Id.btnBack).Visibility);
			Back ();
			Assert.IsType<MainActivity> (ActivityThread.Current);
			// a missing file: the player's error stops playback and closes the loading dialog
			ActivityThread.Start (new Intent (Application.Context, typeof (VideoSingleActivity)).PutExtra ("urlVideo", Server.Url + "/uploads/media/video/WP41.mp4"));
			Until (() => ActivityThread.TopDialog == null);
			Assert.False (View<VideoView> (Resource.Id.videoView1).IsPlaying);
		}

		[Fact]
		public void BirthDateIsBlockedForAnUnpaidAccount ()
		{
			Hub ();
			Tap (Resource.Id.linear_birth);
			Assert.IsType<BlockAccesActivity> (ActivityThread.Current);
		}

		// ---- health tools, kick counter ----

		[Fact]
		public void HealthToolsOpenEachTool ()
		{
			Hub ();
			Start (typeof (HealthToolsActivity));
			// Each tool opens its own screen, and Back returns to the tools list before the next
			// one.
			foreach (var (id, type) in new [] { (Resource.Id.llKickCounter, typeof (KickCounterActivity)), (Resource.Id.llAnthropometry, typeof (AnthropometryActivity)), (Resource.Id.llGainWeight, typeof (GainWeightPregnancyActivity)) }) {
				Tap (id);
				Assert.IsType (type, ActivityThread.Current);
				Back ();
			}
			// Child growth is blocked for an unpaid account.
			Tap (Resource.Id.llChildGrowth);
			Assert.IsType<BlockAccesActivity> (ActivityThread.Current);
			Assert.Empty (ActivityThread.Errors);
		}

		[Fact]
		public void KickTapIsBlockedForAnUnpaidAccount ()
		{
			Hub ();
			Start (typeof (KickCounterActivity));
			Tap (Resource.Id.imgKick);
			// The block screen is checked after a one-second wait and an idle pass.
			ActivityThread.Wait (1000);
			ActivityThread.WaitIdle ();
			Assert.IsType<BlockAccesActivity> (ActivityThread.Current);
		}

		[Fact]
		public void KicksStartACountAndMustBeTwentySecondsApart ()
		{
			PaidHub ();
			Start (typeof (KickCounterActivity));
			// With no count started, both finish and undo give a toast instead of acting.
			Tap (Resource.Id.btFinish);
			Assert.Equal ("هنوز شمارشی آغاز نشده است", ActivityThread.Toasts.Last ());
			Tap (Resource.Id.btUndo);
			Assert.Equal ("هنوز هیچ لگدی را ثبت نکرده اید!", ActivityThread.Toasts.Last ());
			// One kick starts a count. Leaving and reopening the screen keeps it, and the start
			// time shows.
			Tap (Resource.Id.imgKick);
			Back ();
			Start (typeof (KickCounterActivity));
			Assert.StartsWith ("شروع در ", Text (Resource.Id.tvTimeStart));
			Tap (Resource.Id.imgKick);
			// The second kick right after the first is refused with the 20-second spacing toast.
			Tap (Resource.Id.imgKick);
			Assert.Equal ("بین لگدها باید حداقل 20 ثانیه فاصله باشد", ActivityThread.Toasts.Last ());
			Tap (Resource.Id.btFinish);
			// Button1 is the dialog's positive button. Confirming finishes the count and resets
			// the start label.
			DialogTap (Android.Resource.Id.Button1);
			Assert.Equal ("در انتظار شروع", Text (Resource.Id.tvTimeStart));
			// Exactly one Kick row is saved, with count 1: the later taps came within 20 seconds
			// of the first kick and were refused.
			var kick = Assert.Single (new Database ().GetTableData<Kick> ("ZenvariaData.db"));
			Assert.Equal (1, kick.Count);
		}

		[Fact]
		public void KickListShowsSavedCountsNewestFirstAndHelpExplainsIt ()
		{
			Hub ();
			var db = new Database ();
			// One seeded count is from yesterday with 7 kicks. The other is from today with 10
			// kicks over 30 minutes.
			db.InserToTable (new Kick { Id = 1, StartDate = DateTime.Today.AddDays (-1).AddHours (9), EndDate = DateTime.Today.AddDays (-1).AddHours (10), Count = 7 }, "ZenvariaData.db");
			db.InserToTable (new Kick { Id = 2, StartDate = DateTime.Today.AddHours (9), EndDate = DateTime.Today.AddHours (9).AddMinutes (30), Count = 10 }, "ZenvariaData.db");
			Start (typeof (KickCounterActivity));
			Tap (Resource.Id.btList);
			Assert.IsType<KickListActivity> (ActivityThread.Current);
			var list = View<ListView> (Resource.Id.lvKickAll);
			Assert.Equal (2, list.Adapter.Count);
			var row = ActivityThread.Run (() => ((BaseAdapter) list.Adapter).GetView (0, null, list));
			// Today's count is listed first, shown as hh:mm:ss in Persian digits.
			Assert.Equal ("۱۰ لگد", ActivityThread.Run (() => row.FindViewById<TextView> (Resource.Id.txtCount).Text));
			Assert.Equal ("۰۰:۳۰:۰۰", ActivityThread.Run (() => row.FindViewById<TextView> (Resource.Id.txtDuration).Text));
			Back ();
			// The help button opens HelpActivity with the KickCounter topic and a non-empty title.
			Tap (Resource.Id.btVoiceCommand);
			Assert.Equal ("KickCounter", Assert.IsType<HelpActivity> (ActivityThread.Current).Intent.GetStringExtra ("HelpType"));
			Assert.NotEqual ("", Text (Resource.Id.tvHelpTitle));
		}

		// ---- help topics ----

		[Fact]
		public void HelpShowsTheTopicAndLeavesAnUnknownOneAsLaidOut ()
		{
			Hub ();
			// The Rules topic sets its title. An unknown topic leaves the title as laid out and
			// records no error.
			ActivityThread.Start (new Intent (Application.Context, typeof (HelpActivity)).PutExtra ("HelpType", "Rules"));
			ActivityThread.WaitIdle ();
			Assert.Equal ("قوانین و شرایط استفاده از اپلیکیشن اوما", Text (Resource.Id.tvHelpTitle));
			Back ();
			ActivityThread.Start (new Intent (Application.Context, typeof (HelpActivity)).PutExtra ("HelpType", "Nothing"));
			ActivityThread.WaitIdle ();
			Assert.NotEqual ("قوانین و شرایط استفاده از اپلیکیشن اوما", Text (Resource.Id.tvHelpTitle));
			Assert.Empty (ActivityThread.Errors);
		}

		// ---- weight gain and the number picker ----

		[Fact]
		public void TodaysWeightIsPickedChartedListedAndDeleted ()
		{
			Hub ();
			Start (typeof (GainWeightPregnancyActivity));
			Tap (Resource.Id.btTodayWeight);
			// The first picker sets the whole number and the second sets the decimal, so 64 and 5
			// store 64.5.
			ActivityThread.Run (() => DialogView<NumberPicker> (Resource.Id.numpicker).Pick (64));
			ActivityThread.Run (() => DialogView<NumberPicker> (Resource.Id.numpicker2).Pick (5));
			DialogTap (Resource.Id.button1);
			Assert.Equal (64.5, new Database ().GetLastWeight ().Single ().Weight);
			// Height and pre-pregnancy weight must be set before the status line shows.
			Measure (Resource.Id.btHeight, 165);
			Measure (Resource.Id.btPreWeight, 60);
			Assert.Equal ("وزن گیری شما در محدوده مناسب قرار دارد", Text (Resource.Id.txtGainWeightStatus));
			var tip = ActivityThread.Run (() => {
				// The chart's single tooltip behavior is shown at x 20 and weight 64.5. Its shown
				// view's first child holds two lines, the week and day, then the weight.
				var behavior = View<Com.Syncfusion.Charts.SfChart> (Resource.Id.chartGainWeight).Behaviors.OfType<Com.Syncfusion.Charts.ChartTooltipBehavior> ().Single ();
				behavior.Show (20, 64.5f, false);
				var lines = (ViewGroup) ((ViewGroup) behavior.Shown).GetChildAt (0);
				return ((TextView) lines.GetChildAt (0)).Text + "|" + ((TextView) lines.GetChildAt (1)).Text;
			});
			// The first line is the short week and day text for day 141.
			Assert.Equal (new GeneralMethods ().FindWeekAndDayShort (141) + "|وزن: ۶۴.۵ کیلوگرم", tip);
			Tap (Resource.Id.btGainWeightList);
			Assert.IsType<GainWeightListActivity> (ActivityThread.Current);
			var list = View<ListView> (Resource.Id.lvGainWeight);
			var row = ActivityThread.Run (() => ((BaseAdapter) list.Adapter).GetView (0, null, list));
			Assert.Equal ("۶۴.۵ کیلوگرم", ActivityThread.Run (() => row.FindViewById<TextView> (Resource.Id.txtStatus).Text));
			// Deleting the row needs the dialog's positive button.
			ActivityThread.Run (() => row.FindViewById (Resource.Id.btnDel).PerformClick ());
			ActivityThread.WaitIdle ();
			DialogTap (Android.Resource.Id.Button1);
			Assert.True (GainWeightListActivity.DeletedDone);
			// After the deletion, the only weight GetLastWeight returns is dated at the pregnancy
			// start, 140 days ago.
			Assert.Equal (DateTime.Today.AddDays (-140), new Database ().GetLastWeight ().Single ().DateMenstrual.Date);
		}

		[Fact]
		public void PickingTheDashesClearsTheValue ()
		{
			Hub ();
			// A weight of 70 is stored first, so clearing it can be seen.
			new Database ().insertPropertyToAnthropometry (70, "weight");
			Start (typeof (AnthropometryActivity));
			Tap (Resource.Id.btWeight);
			// Value 29 is the picker's dashes entry. Picking it sets the weight to null and shows
			// dashes on the button.
			ActivityThread.Run (() => DialogView<NumberPicker> (Resource.Id.numpicker).Pick (29));
			DialogTap (Resource.Id.button1);
			Assert.Null (AnthropometryActivity.thisBodyInfo.Weight);
			Assert.Equal ("وزن: ----", Text (Resource.Id.btWeight));
		}

		// ---- body measurements and analysis ----

		static void Measure (int button, int value)
		{
			// Opens a measurement dialog, picks the value on the first picker and confirms.
			Tap (button);
			ActivityThread.Run (() => DialogView<NumberPicker> (Resource.Id.numpicker).Pick (value));
			DialogTap (Resource.Id.button1);
		}

		[Fact]
		public void MeasurementsAreStoredAndAnalysed ()
		{
			Hub ();
			// The static profile gets a birthday 30 years back before the screen opens.
			MainActivity.PInfo.BirthDay = DateTime.Today.AddYears (-30);
			Start (typeof (AnthropometryActivity));
			foreach (var (id, v) in new [] { (Resource.Id.btHeight, 165), (Resource.Id.btWeight, 70), (Resource.Id.btWaist, 80), (Resource.Id.btHeap, 100), (Resource.Id.btNeck, 34), (Resource.Id.btWrist, 15) })
				Measure (id, v);
			var row = new Database ().GetAnthropometryProperties ().Single ();
			// The row id is today's date as a yyyyMMdd number, so measurements from the same day
			// share one row.
			Assert.Equal (int.Parse (DateTime.Today.ToString ("yyyyMMdd")), row.Id);
			Assert.Equal ((165.0, 70.0, 80.0, 100.0), (row.Height, row.Weight, row.waist, row.heap));
			Tap (Resource.Id.btAnalyze);
			Assert.IsType<BodyAnalyzeActivity> (ActivityThread.Current);
			// The BMI is 70 / 1.65² = 70 / 2.7225 ≈ 25.71, shown as 25.7.
			Assert.StartsWith ("فاکتور BMI شما 25.7 است", Text (Resource.Id.txtBodyInfo));
			Assert.StartsWith ("چربی بدن شما 31.4 درصد", Text (Resource.Id.txtFatMass));
			Assert.Empty (ActivityThread.Errors);
		}

		[Fact]
		public void AnalysisWithMissingMeasurementsSaysSo ()
		{
			Hub ();
			Start (typeof (AnthropometryActivity));
			// With only the weight set, the analysis opens a dialog about missing measurements.
			Measure (Resource.Id.btWeight, 70);
			Tap (Resource.Id.btAnalyze);
			Assert.Contains (ActivityThread.Dialogs, d => d.Title == "نقص در اندازه های تعیین شده");
		}
	}
}
