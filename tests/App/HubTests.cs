// The hub and its cards,
// the profile form and its sync, the profile photo and "about me", the bottom tabs, a visited
// profile, contact us with the update check, the settings refresh and the connectivity notice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using DraroVo.classes;
using DraroVo.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	public class HubTests : AppTest
	{
		/// <summary>
		/// Seeds the per-run counter from the low 16 bits of the tick count plus 50000, so it
		/// starts between 50000 and 115535. Each sign-in then draws a fresh number, and repeated
		/// runs against the same server are unlikely to reuse a username or mobile.
		/// </summary>
		static int next = (Environment.TickCount & 0xFFFF) + 50000;
		/// <summary>
		/// Instance helper used only for the Persian date conversions in the date pickers and in
		/// the status dialog check.
		/// </summary>
		readonly GeneralMethods GM = new GeneralMethods ();

		public HubTests (ServerFixture server) : base (server) { }

		// ---- helpers ----

		static string AndroidId => Android.Provider.Settings.Secure.GetString (Application.Context.ContentResolver, "android_id");

		/// <summary>An activated account on this device, stored as the app stores it after the code; returns the profile.</summary>
		PersonalInfo SignedIn (byte? status, string androidId = null)
		{
			// Interlocked keeps the number unique when tests run in parallel. For example, n =
			// 50001 gives the user "hub50001" and, with D7 padding, the mobile "09360050001".
			int n = Interlocked.Increment (ref next);
			string user = "hub" + n, mobile = "0936" + n.ToString ("D7");
			// The same form goes into both the registration and the validation call; only the
			// Action and, on validation, the code differ. A caller-given androidId lets a second
			// account be registered as if from another phone.
			var form = new [] { ("Username", user), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "سارا"), ("Lastname", "احمدی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", androidId ?? AndroidId), ("Device", "Android") };
			// The register call must answer "4" before the validation code can be asked for.
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			// Server.CodeFor supplies the code sent for this mobile. The reply carries the ID,
			// SerialNumber and ModifiedDate that the local profile must match for later server
			// calls.
			var p = JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ()));
			var info = new PersonalInfo { ID = (int) p ["ID"], UserName = user, Mobile = mobile, Password = "pass123", FirstName = "سارا", LastName = "احمدی",
				SerialNumber = (string) p ["SerialNumber"], ModifiedDate = (DateTime) p ["ModifiedDate"], Status = status, BirthDay = new DateTime (1990, 5, 5) };
			// Status 1 gets a pregnancy start 70 days back.
			// SaveRefusesABadEmailAndAFutureLastPeriod checks that this exact value survives
			// refused saves.
			if (status == 1)
				info.PregnancyStartDay = DateTime.Today.AddDays (-70);
			// Writing the profile to the local database is what makes the app start signed in. It
			// has to happen before Launch.
			new Database ().InsertOrUpdateTable (info, Database.dbName);
			return info;
		}

		/// <summary>
		/// View state is read through ActivityThread.Run so that it is read on the UI thread.
		/// </summary>
		static ViewStates Shown (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById (id).Visibility);
		/// <summary>
		/// Single throws unless the local table holds exactly one profile, so a stray second row
		/// fails the test here.
		/// </summary>
		static PersonalInfo Stored () => new Database ().GetTableData<PersonalInfo> (Database.dbName).Single ();
		static T Frag<T> (string tag) where T : AndroidX.Fragment.App.Fragment
			=> ActivityThread.Run (() => ((AndroidX.AppCompat.App.AppCompatActivity) ActivityThread.Current).SupportFragmentManager.FindFragmentByTag (tag) as T);

		static void Select (int spinner, int position)
		{
			// WaitIdle after the selection lets the spinner's selection listener run before the
			// next step reads its effects.
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<Spinner> (spinner).SetSelection (position));
			ActivityThread.WaitIdle ();
		}

		/// <summary>Picks a Persian date in the three spinners of day, month and year.</summary>
		void SelectDate (int day, int month, int year, DateTime date)
		{
			// The conversion must succeed. Day and month spinners start at 1, so day d sits at
			// position d − 1; for example, day 10 is position 9.
			Assert.True (GM.DatetimeToPersian (date, out int d, out int m, out int y));
			Select (day, d - 1);
			Select (month, m - 1);
			// The year spinner lists years in Persian digits. Its position is found by asking the
			// adapter for the converted string, not by arithmetic.
			int pos = ActivityThread.Run (() => ((HintAdapter) ActivityThread.Current.FindViewById<Spinner> (year).Adapter).GetPosition (FormatHelper.toPersianNumber (y.ToString ())));
			Select (year, pos);
		}

		static void ClickDialog (string button)
		{
			// The dialog is captured once, and its buttons are looked up among the three standard
			// dialog button ids. First throws if no button carries the given text.
			var d = ActivityThread.Run (() => ActivityThread.TopDialog);
			var b = ActivityThread.Run (() => new [] { Android.Resource.Id.Button1, Android.Resource.Id.Button2, Android.Resource.Id.Button3 }
				.Select (id => d.FindViewById<Button> (id)).First (x => x.Text == button));
			ActivityThread.Run (() => b.PerformClick ());
			ActivityThread.WaitIdle ();
		}

		/// <summary>
		/// Yields null when no dialog is showing, so callers compare with "== true" rather than
		/// dereference.
		/// </summary>
		static string DialogText => ActivityThread.Run (() => ActivityThread.TopDialog?.MessageText);

		/// <summary>The hub after its first layout (the form's first spinner reports are over).</summary>
		static MainActivity Hub ()
		{
			// Launch must land on the hub. The 700 ms wait and idle let the form's first spinner
			// callbacks finish, so they cannot overwrite selections a test makes afterwards.
			var hub = Assert.IsType<MainActivity> (Launch ());
			ActivityThread.Wait (700);
			ActivityThread.WaitIdle ();
			return hub;
		}

		// ---- hub ----

		[Fact]
		public void HubShowsTheCardOfTheStatusAndItsParts ()
		{
			SignedIn (1);
			// A 40×40 JPEG is placed in the app's files directory under the profile image name
			// before the hub opens.
			File.Copy (Photo (Server.DataDir, 40, 40), Path.Combine (Application.Context.FilesDir.AbsolutePath, "ZenvariaProfileImage.jpg"));
			Hub ();
			// Status 1 puts the pregnancy card under the "StatusCard" tag. Status 0 gives the
			// menstrual card and status 2 the parenting card, as the following tests check.
			Assert.IsType<PregnancyMainFragment> (Frag<AndroidX.Fragment.App.Fragment> ("StatusCard"));
			Assert.NotNull (Frag<InfoFragment> ("MainInfo"));
			Assert.True (new [] { "Diet", "Gym", "Shopping", "ToolbarMain" }.All (t => Frag<AndroidX.Fragment.App.Fragment> (t) != null));
			Assert.True (MainActivity.allowFragment && MainActivity.dpWidth > 0);
			Assert.Empty (ActivityThread.Errors);
		}

		// ---- first-time profile ----

		[Fact]
		public void ProfileWithoutStatusIsAskedOnceThenTheHubOpens ()
		{
			// With no status stored, Launch opens InfoActivity instead of the hub.
			SignedIn (null);
			Assert.IsType<InfoActivity> (Launch ());
			ActivityThread.Wait (700);
			Assert.NotNull (Frag<InfoFragment> ("InfoActivation"));
			// Spinner position maps straight to the stored status byte: position 0 saves Status 0.
			Select (Resource.Id.spinnerStatus, 0);
			Tap (Resource.Id.btConfirmInfo);
			Until (() => ActivityThread.Current is MainActivity);
			Assert.Equal ((byte?) 0, Stored ().Status);
			Assert.IsType<MenstrualFragment> (Frag<AndroidX.Fragment.App.Fragment> ("StatusCard"));
		}

		[Fact]
		public void FirstProfileOfAMotherTakesTheChildSheAdds ()
		{
			SignedIn (null);
			Assert.IsType<InfoActivity> (Launch ());
			ActivityThread.Wait (700);
			// Position 2 asks for a child. The child form is filled and confirmed, and the wait
			// ends only when InfoActivity shows the child's name as the active one.
			Select (Resource.Id.spinnerStatus, 2);
			Tap (Resource.Id.btActiveChild);
			Type (Resource.Id.etName, "آرش");
			ActivityThread.Run (() => View<RadioButton> (Resource.Id.rbBoy).Checked = true);
			Select (Resource.Id.spinDayChild, 11);
			Select (Resource.Id.spinMontthChild, 2);
			Select (Resource.Id.spinYearChild, 3);
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Current is InfoActivity && Text (Resource.Id.tvActiveChild) == "آرش");
			Tap (Resource.Id.btConfirmInfo);
			Until (() => ActivityThread.Current is MainActivity);
			Assert.IsType<ParentingFragment> (Frag<AndroidX.Fragment.App.Fragment> ("StatusCard"));
		}

		// ---- profile form ----

		[Fact]
		public void FormIsFilledFromTheProfileAndGuardsTheFixedFields ()
		{
			var me = SignedIn (1);
			// An active child in the database is what fills the active-child field on the form.
			new Database ().InsertOrUpdateTable (new Child { id = 5, Name = "نیلا", Birthdate = DateTime.Today.AddDays (-400), Active = true }, Database.dbName);
			Hub ();
			Assert.Equal (("سارا", "احمدی", me.UserName, me.Mobile, "نیلا"), (Text (Resource.Id.etName), Text (Resource.Id.etLastName),
				Text (Resource.Id.tvUsername), Text (Resource.Id.tvMobile), Text (Resource.Id.tvActiveChild)));
			// Status 1 shows as spinner position 1.
			Assert.Equal (1, View<Spinner> (Resource.Id.spinnerStatus).SelectedItemPosition);
			// Checking show-password must switch the field to a visible-password input type.
			ActivityThread.Run (() => View<CheckBox> (Resource.Id.chbShowPass).Checked = true);
			Assert.Equal (Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationVisiblePassword, View<EditText> (Resource.Id.etPassword).InputType);
			// The mobile field is fixed; tapping it only raises the toast.
			Tap (Resource.Id.tvMobile);
			Assert.Contains ("نام کاربری و شماره موبایل قابل تغییر نمی باشند.", ActivityThread.Toasts);
		}

		// ---- status, LMP, week ----

		[Fact]
		public void PregnantAsksWhetherTheLastPeriodStartsItAndAWeekReplacesIt ()
		{
			// Status 0 with a stored LMP 30 days back, so switching to pregnant raises the
			// question about that date.
			var me = SignedIn (0);
			var lmp = DateTime.Today.AddDays (-30);
			me.LMP = lmp;
			new Database ().InsertOrUpdateTable (me, Database.dbName);
			Hub ();
			Select (Resource.Id.spinnerStatus, 1);
			// The dialog text begins with the LMP converted to the Shamsi calendar.
			Assert.StartsWith ("آیا تاریخ " + GM.MiladiToShamsi (lmp), DialogText);
			ClickDialog ("بله");
			// Answering yes copies the LMP into PregnancyStartDay and shows both the LMP row and
			// the week row.
			Assert.Equal ((lmp, ViewStates.Visible, ViewStates.Visible), (MainActivity.PInfo.PregnancyStartDay, Shown (Resource.Id.LinearLayoutLMP), Shown (Resource.Id.LinearLayoutWeek)));

			// Position 9 is nine weeks, which hides the LMP row. On save, the start becomes today
			// − 9 × 7 = today − 63 days and the LMP is cleared.
			Select (Resource.Id.spinnerWeek, 9);
			Assert.Equal (ViewStates.Gone, Shown (Resource.Id.LinearLayoutLMP));
			Tap (Resource.Id.btConfirmInfo);
			var p = Stored ();
			Assert.Equal (((byte?) 1, null, DateTime.Today.AddDays (-63)), (p.Status, p.LMP, p.PregnancyStartDay));
			Assert.IsType<PregnancyMainFragment> (Frag<AndroidX.Fragment.App.Fragment> ("StatusCard"));
		}

		// ---- save ----

		[Fact]
		public void SaveStoresTheProfileDropsLaterPeriodsAndSyncsWithTheServer ()
		{
			var me = SignedIn (0);
			var db = new Database ();
			// One period starts at −90 days and one at −20. With the pregnancy start set to −60,
			// only the earlier period (id 1) may stay.
			db.InsertOrUpdateTable (new Period { id = 1, StartDate = DateTime.Today.AddDays (-90), EndDate = DateTime.Today.AddDays (-85) }, Database.dbName);
			db.InsertOrUpdateTable (new Period { id = 2, StartDate = DateTime.Today.AddDays (-20), EndDate = DateTime.Today.AddDays (-15) }, Database.dbName);
			Hub ();
			Type (Resource.Id.etName, "مریم");
			SelectDate (Resource.Id.spinnerDay, Resource.Id.spinnerMonth, Resource.Id.spinnerYear, new DateTime (1992, 3, 30));
			Select (Resource.Id.spinnerStatus, 1);
			Tap (Resource.Id.btLMP);
			SelectDate (Resource.Id.spinnerDayLMP, Resource.Id.spinnerMonthLMP, Resource.Id.spinnerYearLMP, DateTime.Today.AddDays (-60));
			Tap (Resource.Id.btConfirmInfo);

			Assert.Contains ("اطلاعات با موفقیت ذخیره شد", ActivityThread.Toasts);
			// The sync runs after the success toast, so the test waits for PersonalInfoSync before
			// reading the server.
			Until (() => Stored ().PersonalInfoSync == true);
			var p = Stored ();
			Assert.Equal (("مریم", new DateTime (1992, 3, 30), DateTime.Today.AddDays (-60), (byte?) 1), (p.FirstName, p.BirthDay, p.PregnancyStartDay, p.Status));
			Assert.Equal (new [] { 1 }, db.GetTableData<Period> (Database.dbName).Select (x => x.id));
			var server = JObject.Parse (Post (("Action", "GetPersonalInfo"), ("SerialNumber", me.SerialNumber), ("AndroidId", AndroidId), ("ModifiedDate", "")));
			Assert.Equal (("مریم", 1), ((string) server ["FirstName"], (int) server ["Status"]));
			// Equal ModifiedDate on both sides shows that the local row took the timestamp of the
			// server save.
			Assert.Equal (p.ModifiedDate, (DateTime) server ["ModifiedDate"]);
		}

		[Fact]
		public void SaveRefusesABadEmailAndAFutureLastPeriod ()
		{
			SignedIn (1);
			Hub ();
			// "a@b" has no domain suffix and must be refused before anything is stored.
			Type (Resource.Id.etEmail, "a@b");
			Tap (Resource.Id.btConfirmInfo);
			Assert.Contains ("ایمیل خود را بصورت صحیح وارد نمایید.", ActivityThread.Toasts);

			Type (Resource.Id.etEmail, "");
			Tap (Resource.Id.btLMP);
			// An LMP three days in the future must be refused.
			SelectDate (Resource.Id.spinnerDayLMP, Resource.Id.spinnerMonthLMP, Resource.Id.spinnerYearLMP, DateTime.Today.AddDays (3));
			Tap (Resource.Id.btConfirmInfo);
			Assert.Contains ("شما نمی توانید روز آینده را بعنوان شروع پریود خود انتخاب کنید.", ActivityThread.Toasts);

			// Parenting needs a child first.
			Select (Resource.Id.spinnerStatus, 2);
			Tap (Resource.Id.btConfirmInfo);
			Assert.Contains ("انتخاب فرزند را بزنید.", ActivityThread.Toasts);
			// None of the three attempts may reach the success toast. The stored status and start
			// date remain those written by SignedIn.
			Assert.DoesNotContain ("اطلاعات با موفقیت ذخیره شد", ActivityThread.Toasts);
			Assert.Equal (((byte?) 1, DateTime.Today.AddDays (-70)), (Stored ().Status, Stored ().PregnancyStartDay));
		}

		// ---- server sync on open ----

		[Fact]
		public void OpeningTheHubTakesANewerServerProfileAndAvatar ()
		{
			var me = SignedIn (0);
			// A 40×30 JPEG stands for an avatar uploaded from elsewhere; its width is what the
			// final check looks for.
			var img = Path.Combine (Server.DataDir, "face.jpg");
			using (var bmp = Android.Graphics.Bitmap.CreateBitmap (40, 30, Android.Graphics.Bitmap.Config.Argb8888))
			using (var f = File.Create (img))
				bmp.Compress (Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, f);
			// The one-second sleeps space the server-side edits apart from the sign-in, so the
			// server profile is newer than the local copy.
			Thread.Sleep (1100);
			// A successful upload answers with a path beginning with "/", and EditAboutMe answers
			// "1".
			Assert.StartsWith ("/", Post (("Action", "UploadAvatar"), ("SerialNumber", me.SerialNumber), ("CompInfo", AndroidId), ("AvatarBase64String", Convert.ToBase64String (File.ReadAllBytes (img)))));
			Assert.Equal ("1", Post (("Action", "EditAboutMe"), ("SerialNumber", me.SerialNumber), ("AndroidId", AndroidId), ("AboutME", "از وب")));
			var json = JObject.Parse (Post (("Action", "GetPersonalInfo"), ("SerialNumber", me.SerialNumber), ("AndroidId", AndroidId), ("ModifiedDate", "")));
			json ["FirstName"] = "نرگس";
			Thread.Sleep (1100);
			// The fetched profile is sent back with only FirstName changed. The reply is a JSON
			// string, hence the leading quote.
			Assert.StartsWith ("\"", Post (("Action", "SetPersonalInfo"), ("SerialNumber", me.SerialNumber), ("CompInfo", AndroidId), ("PersonalInfoString", json.ToString ())));

			Hub ();
			// Opening the hub pulls in the newer name, the about-me text and the 40-pixel-wide
			// avatar.
			Until (() => Text (Resource.Id.etName) == "نرگس");
			Assert.Equal (("نرگس", "از وب"), (Stored ().FirstName, Stored ().About_me));
			Assert.Equal (40, GeneralMethods.ProfilePhoto.Width);
		}

		// ---- profile photo ----

		static string Photo (string dir, int w, int h)
		{
			// The file name uses only the width, so two photos of equal width share one file. A
			// new bitmap is blank, which is enough for size checks.
			var file = Path.Combine (dir, "photo-" + w + ".jpg");
			using var bmp = Android.Graphics.Bitmap.CreateBitmap (w, h, Android.Graphics.Bitmap.Config.Argb8888);
			using var f = File.Create (file);
			bmp.Compress (Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, f);
			return file;
		}

		void ChoosePhoto ()
		{
			// From the hub, the profile image opens the image picker screen.
			Tap (Resource.Id.imgHomeProfileInfo);
			Assert.IsType<SelectImageActivity> (ActivityThread.Current);
			Tap (Resource.Id.btFromGallery);
			// Pick feeds the picker a 2000×1500 file. Rotating and confirming then yield the
			// square traced at the size check.
			Assert.True (ActivityThread.Pick (Photo (Server.DataDir, 2000, 1500)));
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.actLeft);
			Tap (Resource.Id.btconfirm);
		}

		[Fact]
		public void ProfilePhotoIsCroppedSavedAndUploaded ()
		{
			SignedIn (0);
			Hub ();
			ChoosePhoto ();
			Assert.IsType<MainActivity> (ActivityThread.Current);
			// The upload runs after the return to the hub, so the test waits for the stored link.
			Until (() => Stored ().AvatarLink?.StartsWith ("/uploads/avatars/") == true);
			var saved = GeneralMethods.ProfilePhoto;
			Assert.Equal ((750, 750), (saved.Width, saved.Height));  // 1000×750 after the resize, turned, cropped to the square frame
			var shown = (Android.Graphics.Drawables.BitmapDrawable) View<ImageView> (Resource.Id.imgHomeProfileInfo).Drawable;
			Assert.Equal (750, shown.Bitmap.Width);  // result 101 on the hub
			// The link, without its leading slash, is the file's path under the server's files
			// directory.
			Assert.True (File.Exists (Path.Combine (Server.DataDir, "server", "files", Stored ().AvatarLink.TrimStart ('/'))));
			Assert.DoesNotContain ("خطا در ارسال عکس شما ایجاد شده است!", ActivityThread.Toasts);
		}

		[Fact]
		public void ProfilePhotoThatTheServerRefusesIsReported ()
		{
			var me = SignedIn (0);
			// A serial number the server does not know makes the upload fail. The error toast then
			// appears and no link is stored.
			me.SerialNumber = "unknown";
			new Database ().InsertOrUpdateTable (me, Database.dbName);
			Hub ();
			ChoosePhoto ();
			Until (() => ActivityThread.Toasts.Contains ("خطا در ارسال عکس شما ایجاد شده است!"));
			Assert.Null (Stored ().AvatarLink);
		}

		// ---- about me ----

		[Fact]
		public void AboutMeIsSentStoredAndShown ()
		{
			var me = SignedIn (0);
			Hub ();
			Tap (Resource.Id.imgHomeProfileInfo);
			// With no text stored, the button shows the invitation to write one.
			Assert.Equal ("درباره خود یک نمایه متنی بنویسید.", Text (Resource.Id.btOpenDialogNameTemp));
			Tap (Resource.Id.btOpenDialogNameTemp);
			var dialog = ActivityThread.Run (() => ActivityThread.TopDialog);
			// Sending with empty text must leave the same dialog on top after 300 ms.
			ActivityThread.Run (() => dialog.FindViewById<Button> (Resource.Id.btnSend).PerformClick ());
			ActivityThread.Wait (300);
			Assert.Same (dialog, ActivityThread.Run (() => ActivityThread.TopDialog));

			ActivityThread.Run (() => dialog.FindViewById<EditText> (Resource.Id.etText).Text = "مادر دو فرزند");
			ActivityThread.Run (() => dialog.FindViewById<Button> (Resource.Id.btnSend).PerformClick ());
			Until (() => ActivityThread.TopDialog == null);
			Assert.Contains ("اطلاعات با موفقیت ذخیره شد", ActivityThread.Toasts);
			// After saving, the button shows the saved text behind its prefix, and the server copy
			// matches.
			Assert.Equal ("نمایه متنی من : مادر دو فرزند", Text (Resource.Id.btOpenDialogNameTemp));
			Assert.Equal ("مادر دو فرزند", Stored ().About_me);
			var server = JObject.Parse (Post (("Action", "GetPersonalInfo"), ("SerialNumber", me.SerialNumber), ("AndroidId", AndroidId), ("ModifiedDate", "")));
			Assert.Equal ("مادر دو فرزند", (string) server ["About_me"]);
		}

		// ---- about-us dialog ----

		/// <summary>Nothing in the app creates SetAboutUsFragment; this shows it as its own NewInstance allows.</summary>
		[Fact]
		public void AboutUsDialogClosesOnlyWithTextAndKeepsNothing ()
		{
			var me = SignedIn (0);
			Hub ();
			var df = ActivityThread.Run (() => {
				// Shown on the current activity's FragmentManager with a null second argument and
				// a title.
				var f = SetAboutUsFragment.NewInstance (ActivityThread.Current, null, "درباره ما");
				f.Show (ActivityThread.Current.FragmentManager, "aboutus");
				return f;
			});
			ActivityThread.WaitIdle ();
			var dialog = ActivityThread.Run (() => ActivityThread.TopDialog);
			Assert.Equal ("درباره ما", ActivityThread.Run (() => dialog.FindViewById<TextView> (Resource.Id.tvTitleSnackBar).Text));
			// An empty answer keeps the dialog open; any text closes it. About_me stays null, so
			// nothing is stored locally.
			ActivityThread.Run (() => dialog.FindViewById<Button> (Resource.Id.btnSendAnswer).PerformClick ());
			Assert.True (ActivityThread.Run (() => dialog.IsShowing));
			ActivityThread.Run (() => dialog.FindViewById<EditText> (Resource.Id.txtAnswer).Text = "متن");
			ActivityThread.Run (() => dialog.FindViewById<Button> (Resource.Id.btnSendAnswer).PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.False (ActivityThread.Run (() => dialog.IsShowing));
			Assert.Null (Stored ().About_me);
		}

		// ---- bottom tabs ----

		[Fact]
		public void BottomTabsOpenEachScreenAndMarkTheirOwn ()
		{
			SignedIn (1);
			Hub ();
			// RGB 126, 59, 127 is the colour that marks the current tab.
			var purple = Android.Graphics.Color.Rgb (126, 59, 127);
			Assert.Equal (purple, View<TextView> (Resource.Id.tvMyZenvaria).CurrentTextColor);
			// tvAsk is a second way into the questions screen, besides ll_Ask.
			foreach (var (tab, screen) in new [] { (Resource.Id.ll_Ask, typeof (QuestionsActivity)), (Resource.Id.ll_HealthTools, typeof (HealthToolsActivity)),
				(Resource.Id.ll_Post, typeof (PostActivity)), (Resource.Id.ll_Calendar, typeof (CalendarActivity)), (Resource.Id.tvAsk, typeof (QuestionsActivity)) }) {
				Tap (tab);
				Assert.IsType (screen, ActivityThread.Current);
				// The health tools screen is left out of the colour check. For the others, ll_Post
				// maps to tvPost, ll_Calendar to tvCalendar, and both question entries map to
				// tvAsk.
				if (screen != typeof (HealthToolsActivity))
					Assert.Equal (purple, View<TextView> (tab == Resource.Id.ll_Post ? Resource.Id.tvPost : tab == Resource.Id.ll_Calendar ? Resource.Id.tvCalendar : Resource.Id.tvAsk).CurrentTextColor);
				ActivityThread.Back ();
				ActivityThread.WaitIdle ();
			}
			// From the posts screen, the "my" tab must lead back to the hub.
			Tap (Resource.Id.ll_Post);
			Tap (Resource.Id.ll_MyZenvaria);
			Assert.IsType<MainActivity> (ActivityThread.Current);
			Assert.Empty (ActivityThread.Errors);
		}

		// ---- visiting a profile ----

		[Fact]
		public void VisitedProfileShowsThePublicFields ()
		{
			// The first account is registered as from "other-phone", and its about-me text is set
			// on the server before this device signs in as a second user.
			SignedIn (0, "other-phone");
			var other = new Database ().GetTableData<PersonalInfo> (Database.dbName).Single ();
			Assert.Equal ("1", Post (("Action", "EditAboutMe"), ("SerialNumber", other.SerialNumber), ("AndroidId", "other-phone"), ("AboutME", "مادر نیلا")));
			SignedIn (0);
			Hub ();
			ActivityThread.Start (new Intent (Application.Context, typeof (ProfileVisitActivity)).PutExtra ("UserId", other.ID));
			// The visit screen hides its progress bar once the data has arrived, so the fields are
			// read only then.
			Until (() => Shown (Resource.Id.prgProfileVisit) == ViewStates.Gone);
			// The name is shown as first and last name joined by a space.
			Assert.Equal (("سارا احمدی", other.UserName, "مادر نیلا"), (Text (Resource.Id.tvProfileVisitName), Text (Resource.Id.tvProfileVisitUsername), Text (Resource.Id.tvProfileVisitAbout)));
			Assert.StartsWith ("عضو اوما از ", Text (Resource.Id.tvProfileVisitDate));

			// An id with no user leads to the toast saying the user's data was not received.
			ActivityThread.Start (new Intent (Application.Context, typeof (ProfileVisitActivity)).PutExtra ("UserId", 999999));
			Until (() => ActivityThread.Toasts.Contains ("اطلاعات این کاربر دریافت نشد."));
		}

		// ---- update prompt on the hub ----

		void Version (int code, int necessary)
		{
			// Rewrites the server's versions table so only the row with code 1 stays. When code >
			// 1, one newer "2.0" row is added with the given necessary value and the landing and
			// store links.
			using var store = new global::Server.Store (Path.Combine (Server.DataDir, "server"));
			store.X ("DELETE FROM versions WHERE VersionCode<>1");
			if (code > 1)
				store.X ("INSERT INTO versions VALUES(?,?,?,?,?)", code, "2.0", necessary, "/landingpage/oomaappforapp", "market://details?id=org.example.mobileapp");
		}

		[Fact]
		public void HubOffersANewerVersionAndForcesANecessaryOne ()
		{
			SignedIn (0);
			try {
				// Only the necessary value differs between the two rounds, 90 then 110, and that
				// turns the optional offer into a forced update.
				Version (120, 90);
				Hub ();
				Until (() => ActivityThread.TopDialog?.MessageText?.Contains ("نسخه جدید اپلیکیشن اوما آماده دانلود") == true);
				ClickDialog ("سایت اوما");
				// The site button opens the row's landing path under the server URL.
				Assert.Equal (Server.Url + "/landingpage/oomaappforapp", ActivityThread.Intents.Last ().Data.ToString ());

				Version (120, 110);
				ActivityThread.Back ();
				ActivityThread.WaitIdle ();
				Hub ();
				Until (() => ActivityThread.TopDialog?.MessageText?.Contains ("شما باید نسخه جدید اپلیکیشن اوما را دانلود نمایید") == true);
				ClickDialog ("خروج");
				Until (() => ActivityThread.Current == null);
			} finally {
				Version (1, 0);
				// The static flag stays set after the exit, so it is reset through reflection for
				// later tests in the same process.
				typeof (InfoFragment).GetField ("forceExit", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue (null, false);  // the process is gone
			}
		}

		// ---- contact us, update check ----

		[Fact]
		public void ContactUsShowsTheVersionAndOpensMailAndLinks ()
		{
			SignedIn (0);
			Start (typeof (ContactUsActivity));
			Assert.Equal ("نسخه ۱.۰.۰", Text (Resource.Id.tvVersion));
			Tap (Resource.Id.imgbtEmail);
			var mail = ActivityThread.Intents.Last ();
			// The email button must build a send intent with one recipient and the subject text.
			Assert.Equal ((Intent.ActionSend, "support@mail.example", "پشتیبانی"), (mail.Action, mail.GetStringArrayExtra (Intent.ExtraEmail).Single (), mail.GetStringExtra (Intent.ExtraSubject)));
			Tap (Resource.Id.imgbtTelegram);
			Assert.Equal ("https://telegram.me/sampleapp", ActivityThread.Intents.Last ().Data.ToString ());
			Tap (Resource.Id.tvZenvariaWebsite);
			Assert.Equal ((Intent.ActionView, Server.Url), (ActivityThread.Intents.Last ().Action, ActivityThread.Intents.Last ().Data.ToString ()));
			// The back layout finishes the screen, and with no activity below it, nothing is
			// current.
			Tap (Resource.Id.Layout_gmback);
			Assert.Null (ActivityThread.Current);
		}

		[Fact]
		public void UpdateCheckTellsCurrentNewerOrFailed ()
		{
			SignedIn (0);
			Launch ();
			try {
				Start (typeof (ContactUsActivity));
				Tap (Resource.Id.btUpdate);
				// With only row 1 in the table, the check ends in the failure message.
				Until (() => DialogText?.Contains ("مشکلی در چک کردن به روز رسانی") == true);  // "Updated": the server knows no later build
				ClickDialog ("فهمیدم!");

				// Code 100 reports the app up to date, while code 120 offers version 2.0. The
				// store button then opens the row's market link.
				Version (100, 0);
				Tap (Resource.Id.btUpdate);
				Until (() => DialogText?.Contains ("اپلیکیشن اومای شما کاملا به روز می باشد.") == true);
				ClickDialog ("فهمیدم!");

				Version (120, 0);
				Tap (Resource.Id.btUpdate);
				Until (() => DialogText?.Contains ("هم اکنون نسخه ۲.۰ اپلیکیشن اوما آماده به روزرسانی") == true);
				ClickDialog ("گوگل پلی");
				Assert.Equal ("market://details?id=org.example.mobileapp", ActivityThread.Intents.Last ().Data.ToString ());
			} finally {
				Version (1, 0);
			}
		}

		// ---- settings refresh, connectivity notice ----

		[Fact]
		public void ChangedServerSettingIsTakenAndAnUnreachableServerIsReported ()
		{
			SignedIn (1);
			Hub ();
			void Setting (string api)
			{
				using var store = new global::Server.Store (Path.Combine (Server.DataDir, "server"));
				store.X ("INSERT OR REPLACE INTO settings VALUES(?,?)", "api", api);
			}
			try {
				// False shows that the config read at this point brings no change.
				Assert.False (GeneralMethods.UpdateConfigFromServer ());
				// Port 9 on the local host is used as an unreachable API address.
				Setting ("http://127.0.0.1:9/api");
				Start (typeof (ContactUsActivity));
				// Opening the contact screen re-reads the settings and reports the change. After
				// that, the posts tab must report the server as unreachable or the phone as
				// offline.
				Until (() => ActivityThread.Toasts.Contains ("تنظیمات ارتباط با سرور اوما به‌روز شد."));
				ActivityThread.Back ();
				ActivityThread.WaitIdle ();
				Tap (Resource.Id.ll_Post);
				Until (() => ActivityThread.Toasts.Any (t => t == "ارتباط با سرور اوما برقرار نیست، اندکی بعد دوباره سعی نمایید." || t == "ارتباط با اینترنتِ گوشی همراه خود را بررسی نمایید"));
			} finally {
				// The setting is restored and re-read even when an assertion fails, so later tests
				// use the working address.
				Setting ("");
				GeneralMethods.UpdateConfigFromServer ();
			}
		}

		// ---- expandable text (a view that layouts place) ----

		[Fact]
		public void ExpandableTextShowsThreeLinesAndItsButtonExpandsAndCollapses ()
		{
			// Built directly rather than from a layout. Child 0 is the text and child 1 the toggle
			// button.
			var (text, button, view) = ActivityThread.Run (() => {
				var v = new ExpandableTextView (Application.Context) { Text = "۱\n۲\n۳\n۴\n۵\n۶" };
				return (v.GetChildAt (0) as TextView, v.GetChildAt (1) as ImageButton, v);
			});
			int Lines () => ActivityThread.Run (() => text.MaxLines);
			// Six lines of text show collapsed at three lines. A click shows all six and the up
			// icon; a second click collapses again, and the text itself never changes.
			Assert.Equal (3, Lines ());
			ActivityThread.Run (() => button.PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.Equal (6, Lines ());
			Assert.Equal (Resource.Drawable.sample_up, ActivityThread.Run (() => button.ImageResource));
			ActivityThread.Run (() => button.PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.Equal (3, Lines ());
			Assert.Equal ("۱\n۲\n۳\n۴\n۵\n۶", ActivityThread.Run (() => view.Text));
		}
	}
}
