// The parenting card, month by month, growth charts, the children and
// their photos, leaving parenting, the album cover, the child's gallery, the image editor and its stickers,
// each walked through the screens from the hub, against the replacement server.
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using DraroVo.classes;
using DraroVo.Models;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Syncfusion.SfImageEditor.Android;
using Xunit;
using Path = System.IO.Path;

namespace DraroVo.Tests
{
	/// <summary>
	/// Each test signs in a fresh account with SignIn, which sets serial for every later server
	/// post; local state is read through new Database instances and files under FilesDir.
	/// </summary>
	public class ChildTests : AppTest
	{
		/// <summary>
		/// The seed is the low 16 bits of TickCount plus 40000, so it falls in 40000 to 105535;
		/// Interlocked.Increment gives each SignIn in the process its own number, even when tests
		/// run in parallel.
		/// </summary>
		static int next = (Environment.TickCount & 0xFFFF) + 40000;
		/// <summary>
		/// Set by SignIn; OpenEditor signs in only while this is still null.
		/// </summary>
		string serial;

		public ChildTests (ServerFixture server) : base (server)
		{
			// A worker of the previous test may have reopened the database of its own data folder.
			Database.CloseAllConnections ();
			// ImageChanged is static, so a photo picked by an earlier test would otherwise still
			// be marked and skew the photo assertions.
			ChildInfoActivity.ImageChanged = false;
		}

		// ---- helpers ----

		static string AndroidId => Android.Provider.Settings.Secure.GetString (Application.Context.ContentResolver, "android_id");
		/// <summary>
		/// The app's private folder, which holds the album cover, gallery pictures, stickers and
		/// temporary images these tests check.
		/// </summary>
		static string Files => Application.Context.FilesDir.AbsolutePath;
		/// <summary>
		/// Each use builds a new Database, so every read sees what the app has written so far.
		/// </summary>
		static Database Db => new Database ();

		/// <summary>A registered account activated on this device, stored as the signed-in profile (status parenting).
		/// A paid account gets its levels written into the server's database, as billing would.</summary>
		void SignIn (string acces = null, byte status = 2)
		{
			// For example, n = 40001 gives the user "kid40001" and, through the seven-digit "D7"
			// padding, the mobile "09360040001".
			int n = Interlocked.Increment (ref next);
			string user = "kid" + n, mobile = "0936" + n.ToString ("D7");
			// The same form is sent twice: once to register, and once more with the validation
			// code added.
			var form = new [] { ("Username", user), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "سارا"), ("Lastname", "احمدی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", AndroidId), ("Device", "Android") };
			// A reply of "4" is what a successful registration returns here.
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			if (acces != null)
				using (var cn = new SqliteConnection ("Data Source=" + Path.Combine (Server.DataDir, "server", "zenvaria.db") + ";Pooling=false")) {
					cn.Open ();
					var cmd = cn.CreateCommand ();
					cmd.CommandText = "UPDATE users SET Acces=$a WHERE UserName=$u";
					cmd.Parameters.AddWithValue ("$a", acces);
					cmd.Parameters.AddWithValue ("$u", user);
					// Exactly one user must be updated, which proves the generated name matched.
					Assert.Equal (1, cmd.ExecuteNonQuery ());
				}
			// Server.CodeFor supplies the code sent to that mobile, and the reply is the profile
			// as JSON.
			var profile = Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ());
			var info = JsonConvert.DeserializeObject<PersonalInfo> (profile);
			// The given status replaces the server's value; the editor tests pass 0 so that no
			// parenting card is involved.
			info.Status = status;
			serial = info.SerialNumber;
			Db.InsertOrUpdateTable (info, Database.dbName);
		}

		/// <summary>A child stored on the server (as another phone of the user would have added it) and, if asked, on this device.</summary>
		Child ServerChild (string name, int days, bool boy = true, bool active = true, bool local = true)
		{
			// The birth date is today minus days, so a child of 150 days always sits at the same
			// point of the month steps.
			var birth = DateTime.Today.AddDays (-days);
			// Gender and active are sent as the text of bool.ToString, and the birthday as a JSON
			// date.
			var reply = Post (("Action", "InsertChildRevised"), ("SerialNumber", serial), ("AndroidId", AndroidId), ("name", name),
				("birthday", JsonConvert.SerializeObject (birth)), ("gender", boy.ToString ()), ("active", active.ToString ()), ("image", ""));
			// The reply's text before the first '|' is the child id the server assigned.
			var child = new Child { id = int.Parse (reply.Split ('|') [0]), Name = name, Birthdate = birth, Gender = boy, Active = active };
			// With local:false the child exists only on the server, which lets a test check that
			// the app fetches it.
			if (local)
				Db.InserToTable (child, Database.dbName);
			return child;
		}

		static string Picture (int w, int h, string name = "pic.png")
		{
			// A solid-colour bitmap of the requested size; only its dimensions matter to the
			// assertions.
			var bmp = Bitmap.CreateBitmap (w, h, Bitmap.Config.Argb8888);
			new Canvas (bmp).DrawColor (Color.ParseColor ("#3366CC"));
			// The GUID prefix keeps temp files from colliding, and the name suffix keeps the
			// ".png" extension.
			var path = Path.Combine (Path.GetTempPath (), Guid.NewGuid ().ToString ("N") + name);
			using (var s = File.Create (path))
				bmp.Compress (Bitmap.CompressFormat.Png, 100, s);
			return path;
		}

		static ViewStates Shown (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById (id).Visibility);
		/// <summary>
		/// Null when no dialog is open, which the card tests use to tell "no prompt" apart.
		/// </summary>
		static string DialogMessage => ActivityThread.Run (() => ActivityThread.TopDialog?.MessageText);

		static void Press (int button)
		{
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (button).PerformClick ());
			// Waiting for idle lets whatever the click starts, such as a new activity or a stored
			// change, finish before the next assertion.
			ActivityThread.WaitIdle ();
		}

		static void Pick (string file)
		{
			// Fails with a clear message when the app has not opened a picker at this point.
			Assert.True (ActivityThread.Pick (file), "no picker is open");
			ActivityThread.WaitIdle ();
		}

		static void Select (int id, int position) => ActivityThread.Run (() => ActivityThread.Current.FindViewById<Spinner> (id).SetSelection (position));

		/// <summary>
		/// Ordered by id so that comparisons over several children do not depend on the order the
		/// rows are read.
		/// </summary>
		static Child [] Children => Db.GetTableData<Child> (Database.dbName).OrderBy (c => c.id).ToArray ();

		/// <summary>The form of a child: name, gender, Persian birthday (day, month, year as shown).</summary>
		static void FillChild (string name, bool boy, int day, int month, string year)
		{
			// Day and month are 1-based while spinner positions are 0-based, so day 12 selects
			// position 11.
			Type (Resource.Id.etName, name);
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<RadioButton> (boy ? Resource.Id.rbBoy : Resource.Id.rbGirl).Checked = true);
			Select (Resource.Id.spinDayChild, day - 1);
			Select (Resource.Id.spinMontthChild, month - 1);
			ActivityThread.Run (() => {
				var s = ActivityThread.Current.FindViewById<Spinner> (Resource.Id.spinYearChild);
				// The year is found by its text in Persian digits in the HintAdapter, so "1402"
				// must first pass through toPersianNumber.
				s.SetSelection (((HintAdapter) s.Adapter).GetPosition (FormatHelper.toPersianNumber (year)));
			});
		}

		/// <summary>The children screen, opened from the profile card of the hub.</summary>
		static void OpenChildren ()
		{
			Launch ();
			// The children screen is reached through the hub's active-child button, and waiting
			// for idle leaves its cells built.
			Tap (Resource.Id.btActiveChild);
			Until (() => ActivityThread.Current is ChildrenActivity);
			ActivityThread.WaitIdle ();
		}

		static ChildCell [] Cells => ActivityThread.Run (() => {
			var l = ActivityThread.Current.FindViewById<LinearLayout> (Resource.Id.LinearChildren);
			// Every child of LinearChildren is cast to ChildCell, so any other view in that layout
			// would throw.
			return Enumerable.Range (0, l.ChildCount).Select (i => (ChildCell) l.GetChildAt (i)).ToArray ();
		});

		static void TapCell (int i)
		{
			// The cell reacts to a click on its name text, so that view is the one clicked.
			ActivityThread.Run (() => Cells [i].FindViewById (Resource.Id.tvChildname).PerformClick ());
			ActivityThread.WaitIdle ();
		}

		// ---- the parenting card ----

		[Fact]
		public void WithoutAChildTheCardAsksForOneAndOpensTheChildForm ()
		{
			SignIn ();
			Launch ();
			// With no child stored locally or on the server, the hub asks for one with this
			// message.
			Until (() => DialogMessage == "شما باید اطلاعات فرزند خود را وارد نمایید.");
			// The prompt cannot be dismissed, so the user must either enter a child or leave
			// parenting.
			Assert.False (ActivityThread.Run (() => ActivityThread.TopDialog.IsCancelable));
			Press (Android.Resource.Id.Button1);
			Assert.IsType<ChildInfoActivity> (ActivityThread.Current);
			// The form opens in "Insert" mode, showing the leave-parenting button and hiding
			// remove, since there is nothing to remove yet.
			Assert.Equal ("Insert", ActivityThread.Current.Intent.GetStringExtra ("Type"));
			Assert.Equal (ViewStates.Visible, Shown (Resource.Id.btGoToCommon));
			Assert.Equal (ViewStates.Gone, Shown (Resource.Id.btRemove));
		}

		[Fact]
		public void AChildStoredOnlyOnTheServerIsFetchedIntoTheCard ()
		{
			SignIn ();
			var child = ServerChild ("آرش", 150, local: false);
			Launch ();
			// The card's growth title carries the child's name, which proves the server-only child
			// was fetched.
			Until (() => Text (Resource.Id.tvChildGrowth1) == "نمودار های رشد آرش");
			// The fetched child is stored locally as the active one, keeping the server's id.
			Assert.Equal (child.id, Children.Single (c => c.Active).id);
			Assert.Equal (11, View<SeekBar> (Resource.Id.seekBar1).Progress);
			Assert.Null (DialogMessage);
		}

		[Fact]
		public void ParentingCardShowsTheActiveChildLatestMeasurementsAndRanges ()
		{
			SignIn ();
			var child = ServerChild ("آرش", 150);
			// The older measurement has all three values and today's has only weight, so the card
			// must take each value from its latest entry: height and head from the older one,
			// weight from today's.
			Db.InserToTable (new ChildMeasurement { ChildId = child.id, InputDate = DateTime.Today.AddDays (-20), Weight = 6.5, Height = 61, Head = 40 }, Database.dbName);
			Db.InserToTable (new ChildMeasurement { ChildId = child.id, InputDate = DateTime.Today, Weight = 7.2 }, Database.dbName);
			// A cover file in place lets the album preview show an image.
			File.Copy (Picture (320, 180), Path.Combine (Files, "AlbumChild.png"));
			Launch ();
			Assert.Equal ("آلبوم عکس آرش", Text (Resource.Id.tvChildAlbum));
			// Replace turns the Persian decimal separator into a dot, so the expected text can be
			// written with "." between Persian digits.
			Assert.Equal ("قد: ۶۱ سانتیمتر | وزن: ۷.۲ کیلوگرم | دور سر: ۴۰ سانتیمتر", Text (Resource.Id.tvChildGrowth2).Replace ("٫", "."));
			Assert.NotNull (View<ImageView> (Resource.Id.imgPreTake).Drawable);
			// 150 days: the fifth month, step 11 of the seekbar.
			Assert.Equal (11, View<SeekBar> (Resource.Id.seekBar1).Progress);
			// Dragging to step 0 switches the ranges to the first step's values.
			ActivityThread.Run (() => View<SeekBar> (Resource.Id.seekBar1).Drag (0));
			Assert.Equal ("۴۶.۳ تا ۵۳.۴ سانتیمتر", Text (Resource.Id.tvHeight));
			Assert.Equal ("۲.۵ تا ۴.۳ کیلوگرم", Text (Resource.Id.tvWeight));
			// No errors may be recorded on the app's thread while the card fills in.
			Assert.Empty (ActivityThread.Errors);
		}

		[Fact]
		public void ANewbornGirlsCardShowsHerFirstWeekAndMonthNineteenAsMonthByMonthDoes ()
		{
			SignIn ();
			ServerChild ("نیلا", 3, boy: false);
			Launch ();
			// Progress 0 is the seekbar's own value: the card fills its ranges all the same.
			Until (() => Text (Resource.Id.tvHeight) == "۴۵.۶ تا ۵۲.۷ سانتیمتر");
			// Step 25 is the month that this test's name calls month nineteen.
			ActivityThread.Run (() => View<SeekBar> (Resource.Id.seekBar1).Drag (25));
			Assert.Equal ("۷۶.۲ تا ۸۷.۳ سانتیمتر", Text (Resource.Id.tvHeight));
			Tap (Resource.Id.LinearChild);
			Assert.IsType<ChildMonthByMonthActivity> (ActivityThread.Current);
			// Month by month shows the same range as the card but in Latin digits, while the card
			// uses Persian digits.
			Assert.Equal ("76.2 تا 87.3 سانتیمتر", Text (Resource.Id.tvHeight));
		}

		// ---- month by month ----

		[Fact]
		public void MonthByMonthFetchesTheMonthsOnceAndShowsTheSelectedOne ()
		{
			SignIn ();
			ServerChild ("آرش", 150);
			Launch ();
			Tap (Resource.Id.LinearChild);
			Assert.IsType<ChildMonthByMonthActivity> (ActivityThread.Current);
			// The card passes its current step, 11 for 150 days, to month by month as the Progress
			// extra.
			Assert.Equal (11, ActivityThread.Current.Intent.GetIntExtra ("Progress", -1));
			// The page is built from the fetched months, and the text for the selected month must
			// appear in the web view's data.
			Until (() => View<Android.Webkit.WebView> (Resource.Id.webview1).Data?.Contains ("ماه 11:") == true);
			// More than 20 months stored locally shows that the whole set was fetched and kept.
			Assert.True (Db.GetTableData<ChildMonth> (Database.dbName).Count () > 20);
		}

		// ---- growth charts ----

		[Fact]
		public void GrowthChartsOpenTheAccessPageForAnUnpaidAccount ()
		{
			SignIn ();
			ServerChild ("آرش", 150);
			Launch ();
			Tap (Resource.Id.LinearChildGrowth);
			Assert.IsType<BlockAccesActivity> (ActivityThread.Current);
			// The block page must open carrying the ZenvariaChild extra, which missing would read
			// as false.
			Assert.True (ActivityThread.Current.Intent.GetBooleanExtra ("ZenvariaChild", false));
		}

		[Fact]
		public void GrowthChartsOfAChatAccountStoreAValueAndTheListDeletesIt ()
		{
			// A chat access level that expires a year from today is enough to open the growth
			// charts.
			SignIn ("ZenvariaChat:" + DateTime.Today.AddYears (1).ToString ("yyyy-MM-dd"));
			var child = ServerChild ("آرش", 150);
			Launch ();
			Tap (Resource.Id.LinearChildGrowth);
			Assert.IsType<ChildGrowthActivity> (ActivityThread.Current);
			Tap (Resource.Id.btWeight);
			// The value is typed with Persian digits and a slash as the decimal mark, and is
			// stored as 7.2.
			Type (Resource.Id.etValue, "۷/۲");
			Tap (Resource.Id.btAdd);
			Assert.Equal (7.2, Db.GetChildMeasurement (child.id).Single ().Weight);
			Tap (Resource.Id.btList);
			Assert.IsType<ChildGrowthListActivity> (ActivityThread.Current);
			// LayoutRows makes the list build its rows so that the first row's delete button
			// exists.
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<ListView> (Resource.Id.listview1).LayoutRows ());
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<ListView> (Resource.Id.listview1).GetChildAt (0).FindViewById (Resource.Id._deleteBt).PerformClick ());
			Press (Android.Resource.Id.Button1);
			// After the delete there is either no measurement or one without weight; the ?.
			// handles both cases.
			Assert.Null (Db.GetChildMeasurement (child.id).SingleOrDefault ()?.Weight);
			// A static flag on the list activity records that the delete went through.
			Assert.True (ChildGrowthListActivity.DeletedDone);
		}

		// ---- children ----

		[Fact]
		public void AddingAChildStoresItOnTheServerAndMakesItTheOnlyActiveOne ()
		{
			SignIn ();
			var first = ServerChild ("نیلا", 400, boy: false);
			OpenChildren ();
			Tap (Resource.Id.btAddChild);
			// Confirming an empty form must only show the validation toast.
			Tap (Resource.Id.btConfirm);
			Assert.Contains ("لطفا تمامی پارامترها را بصورت صحیح وارد نمایید.", ActivityThread.Toasts);
			FillChild ("آرش", false, 12, 3, "1402");
			Assert.Equal (Resource.Drawable.ChildGirlIcon, View<ImageView> (Resource.Id.imgChild).ImageResource);
			// The icon follows the chosen gender: the girl icon for the first fill and the boy
			// icon after refilling.
			FillChild ("آرش", true, 12, 3, "1402");
			Assert.Equal (Resource.Drawable.ChildIcon, View<ImageView> (Resource.Id.imgChild).ImageResource);
			ActivityThread.Run (() => View<CheckBox> (Resource.Id.chbActiv).Checked = true);
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Current is ChildrenActivity);
			var added = Children.Single (c => c.Name == "آرش");
			// The Persian date chosen in the form must be stored as the matching Gregorian date,
			// together with gender and the active flag.
			Assert.Equal ((new DateTime (2023, 6, 2), true, true), (added.Birthdate.Date, added.Gender, added.Active));
			// Marking the new child active must clear the flag on the earlier one, so only one
			// child is active.
			Assert.False (Children.Single (c => c.id == first.id).Active);
			Assert.Equal (added.id, MainActivity.ActiveChild.id);
			// The name appears quoted in the server's JSON list, which proves it was sent.
			Assert.Contains ("\"آرش\"", Post (("Action", "GetChildren"), ("SerialNumber", serial), ("AndroidId", AndroidId)));
			Assert.Equal (2, Cells.Length);
		}

		[Fact]
		public void ANameAlreadyGivenIsRefusedOnAddingAndOnRenaming ()
		{
			SignIn ();
			ServerChild ("آرش", 400);
			ServerChild ("نیلا", 100, boy: false, active: false);
			OpenChildren ();
			Tap (Resource.Id.btAddChild);
			FillChild ("آرش", true, 1, 1, "1403");
			Tap (Resource.Id.btConfirm);
			// A duplicate name is refused, the form stays open and no third child is stored.
			Until (() => ActivityThread.Toasts.Contains ("پیش از این فرزندی با نام آرش وارد کرده اید"));
			Assert.IsType<ChildInfoActivity> (ActivityThread.Current);
			Assert.Equal (2, Children.Length);

			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			// The cell is found by name because cell order is not assumed.
			TapCell (Array.FindIndex (Cells, c => c.ChildName == "نیلا"));
			Type (Resource.Id.etName, "آرش");
			Tap (Resource.Id.btConfirm);
			// Toasts are not cleared, so the renaming refusal is the second copy of the same
			// message.
			Until (() => ActivityThread.Toasts.Count (t => t == "پیش از این فرزندی با نام آرش وارد کرده اید") == 2);
			Assert.Equal (new [] { "آرش", "نیلا" }, Children.Select (c => c.Name));
		}

		[Fact]
		public void AnEditOrADeleteTheServerRefusesKeepsTheChild ()
		{
			SignIn ();
			// This child exists only on this device under an id unknown to the server, so the
			// server refuses both the edit and the delete.
			Db.InserToTable (new Child { id = 900000, Name = "سینا", Birthdate = DateTime.Today.AddDays (-30), Gender = true, Active = true }, Database.dbName);
			OpenChildren ();
			TapCell (0);
			Type (Resource.Id.etName, "سینا جان");
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Toasts.Contains ("ثبت اطلاعات فرزند ناموفق بود."));
			Assert.IsType<ChildInfoActivity> (ActivityThread.Current);
			// After the refused edit, the local name must still be the old one.
			Assert.Equal ("سینا", Children.Single ().Name);
			Tap (Resource.Id.btRemove);
			Press (Android.Resource.Id.Button1);
			Until (() => ActivityThread.Toasts.Contains ("حذف فرزند ناموفق بود."));
			Assert.IsType<ChildInfoActivity> (ActivityThread.Current);
			Assert.Single (Children);
		}

		[Fact]
		public void AChildPhotoIsCroppedStoredAndShown ()
		{
			SignIn ();
			ServerChild ("نیلا", 400, boy: false);
			OpenChildren ();
			Tap (Resource.Id.btAddChild);
			Tap (Resource.Id.imgChild);
			Assert.IsType<SelectImageActivity> (ActivityThread.Current);
			Assert.Equal ("Child", ActivityThread.Current.Intent.GetStringExtra ("TypeBrows"));
			Tap (Resource.Id.btFromGallery);
			Pick (Picture (400, 300));
			Tap (Resource.Id.btconfirm);
			Until (() => ActivityThread.Current is ChildInfoActivity);
			// The cropped photo is kept as childtemp.jpg until the form is confirmed.
			Assert.True (File.Exists (Path.Combine (Files, "childtemp.jpg")));
			Assert.True (ChildInfoActivity.ImageChanged);
			FillChild ("آرش", false, 1, 1, "1403");
			// Refilling the form as a girl must not replace the picked photo with the gender icon.
			Assert.IsType<Android.Graphics.Drawables.BitmapDrawable> (View<ImageView> (Resource.Id.imgChild).Drawable);
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Current is ChildrenActivity);
			// Stored as the server's path, as GetChildren gives it, for the cell's "/img/?…&path=" (first 9 characters cut).
			var image = Children.Single (c => c.Name == "آرش").Image;
			Assert.StartsWith ("/uploads/children/", image);
			// JsonConvert.ToString gives the path as a quoted, escaped JSON string, exactly as it
			// must appear in the server's reply.
			Assert.Contains (JsonConvert.ToString (image), Post (("Action", "GetChildren"), ("SerialNumber", serial), ("AndroidId", AndroidId)));

			// a photo picked for a form left with the back key is not sent with the next child
			Tap (Resource.Id.btAddChild);
			Tap (Resource.Id.imgChild);
			Tap (Resource.Id.btFromGallery);
			Pick (Picture (400, 300));
			Tap (Resource.Id.btconfirm);
			Until (() => ActivityThread.Current is ChildInfoActivity);
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.btAddChild);
			FillChild ("سارا", false, 1, 1, "1403");
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Current is ChildrenActivity);
			// Null proves the photo picked for the abandoned form was discarded.
			Assert.Null (Children.Single (c => c.Name == "سارا").Image);
		}

		[Fact]
		public void EditingAChildRenamesItHereAndOnTheServer ()
		{
			SignIn ();
			ServerChild ("نیلا", 400, boy: false);
			OpenChildren ();
			TapCell (0);
			Assert.IsType<ChildInfoActivity> (ActivityThread.Current);
			Assert.Equal ("نیلا", Text (Resource.Id.etName));
			Assert.True (View<RadioButton> (Resource.Id.rbGirl).Checked);
			// While editing, the active checkbox is disabled.
			Assert.False (View<CheckBox> (Resource.Id.chbActiv).Enabled);
			Type (Resource.Id.etName, "نیلوفر");
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Current is ChildrenActivity);
			Assert.Equal ("نیلوفر", Children.Single ().Name);
			// The new name must be both on the server and in the refreshed cell.
			Assert.Contains ("\"نیلوفر\"", Post (("Action", "GetChildren"), ("SerialNumber", serial), ("AndroidId", AndroidId)));
			Assert.Equal ("نیلوفر", Cells [0].ChildName);
		}

		[Fact]
		public void DeletingTheActiveChildMakesTheOtherOneActive ()
		{
			SignIn ();
			var a = ServerChild ("نیلا", 400, boy: false);
			var b = ServerChild ("آرش", 100, active: false);
			// The local row of a is written again as active before the screen opens.
			Db.InsertOrUpdateTable (new Child { id = a.id, Name = a.Name, Birthdate = a.Birthdate, Active = true }, Database.dbName);
			OpenChildren ();
			Assert.Equal (2, Cells.Length);
			TapCell (Array.FindIndex (Cells, c => c.ChildId == a.id));
			Tap (Resource.Id.btRemove);
			// The delete asks for confirmation before anything is sent.
			Assert.Equal ("آیا از حذف این فرزند مطمئن هستید؟", DialogMessage);
			Press (Android.Resource.Id.Button1);
			Until (() => ActivityThread.Current is ChildrenActivity);
			// Once the active child is deleted, the only remaining child becomes active both
			// locally and in MainActivity.ActiveChild.
			Assert.Equal (b.id, Children.Single (c => c.Active).id);
			Assert.Equal (b.id, MainActivity.ActiveChild.id);
			Assert.DoesNotContain ("نیلا", Post (("Action", "GetChildren"), ("SerialNumber", serial), ("AndroidId", AndroidId)));
		}

		[Fact]
		public void LeavingParentingShowsTheCycleCard ()
		{
			SignIn ();
			Launch ();
			// Any prompt will do here; its positive button opens the child form, which offers the
			// leave-parenting button.
			Until (() => DialogMessage != null);
			Press (Android.Resource.Id.Button1);
			Tap (Resource.Id.btGoToCommon);
			Until (() => ActivityThread.Current is MainActivity);
			var p = Db.GetTableData<PersonalInfo> (Database.dbName).Single ();
			// Leaving parenting sets the status to 0 and clears ChildBirth, and the hub then shows
			// the menstrual card in the StatusCard slot.
			Assert.Equal ((byte?) 0, p.Status);
			Assert.Null (p.ChildBirth);
			Assert.IsType<MenstrualFragment> (((MainActivity) ActivityThread.Current).SupportFragmentManager.FindFragmentByTag ("StatusCard"));
		}

		// ---- album cover ----

		[Fact]
		public void AlbumCoverIsCroppedToSixteenByNineThenDeleted ()
		{
			SignIn ();
			ServerChild ("آرش", 150);
			Launch ();
			Tap (Resource.Id.imgCamera);
			// The dialog's positive button leads to the picker.
			Press (Android.Resource.Id.Button1);
			Pick (Picture (800, 800));
			Assert.IsType<ImageCroppActivity> (ActivityThread.Current);
			// A short pause before confirming the crop.
			ActivityThread.Wait (400);
			Tap (Resource.Id.btConfirm);
			Assert.IsType<MainActivity> (ActivityThread.Current);
			var cover = Path.Combine (Files, "AlbumChild.png");
			var bmp = BitmapFactory.DecodeFile (cover);
			// The 800 by 800 square is cropped to its full width at 16:9, which makes 800 by 450.
			Assert.Equal ((800, 450), (bmp.Width, bmp.Height));
			Assert.NotNull (View<ImageView> (Resource.Id.imgPreTake).Drawable);

			Tap (Resource.Id.imgCamera);
			Assert.IsType<ImageCroppActivity> (ActivityThread.Current);
			// With a cover already present, the camera button opens the cropper on that file
			// instead of the picker.
			Assert.Equal (cover, ActivityThread.Current.Intent.GetStringExtra ("ImagePath"));
			Tap (Resource.Id.btDelete);
			Assert.False (File.Exists (cover));
			Assert.IsType<MainActivity> (ActivityThread.Current);
		}

		// ---- gallery ----

		[Fact]
		public void GalleryShowsTheMilestonesAndATitledDailyPictureIsStoredWithItsThumbnail ()
		{
			SignIn ();
			var child = ServerChild ("آرش", 150);
			Launch ();
			Tap (Resource.Id.frmAlbum);
			Assert.IsType<ChildrenGalleryActivity> (ActivityThread.Current);
			// An album starts with three milestone rows.
			Assert.Equal (3, View<ListView> (Resource.Id.listview1).Adapter.Count);
			Tap (Resource.Id.btAddDaily);
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<EditText> (Resource.Id.txtAnswer).Text = "روز اول مدرسه");
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Resource.Id.btnStart).PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.IsType<SelectGalleryImageActivity> (ActivityThread.Current);
			Assert.Equal ("روز اول مدرسه", Text (Resource.Id.tvTitle));
			// The 3000 by 1500 picture is stored in full under the typed title, plus a "-min" copy
			// whose longer side is 1500.
			Pick (Picture (3000, 1500));
			Tap (Resource.Id.btconfirm);
			Assert.IsType<ChildrenGalleryActivity> (ActivityThread.Current);
			var dir = Path.Combine (Files, "GalleryChildren", child.id.ToString (), "daily");
			var min = BitmapFactory.DecodeFile (Path.Combine (dir, "روز اول مدرسه-min.png"));
			Assert.True (File.Exists (Path.Combine (dir, "روز اول مدرسه.png")));
			Assert.Equal (1500, Math.Max (min.Width, min.Height));
			// The daily picture adds a fourth row.
			Assert.Equal (4, View<ListView> (Resource.Id.listview1).Adapter.Count);
		}

		[Fact]
		public void AMilestonePictureIsDeletedWithItsThumbnailAndTheEditorWantsAPictureFirst ()
		{
			SignIn ();
			var child = ServerChild ("آرش", 150);
			var dir = Path.Combine (Files, "GalleryChildren", child.id.ToString ());
			Launch ();
			Tap (Resource.Id.frmAlbum);
			var row = ActivityThread.Run (() => { var l = View<ListView> (Resource.Id.listview1); l.LayoutRows (); return l.GetChildAt (0); });
			ActivityThread.Run (() => row.FindViewById (Resource.Id.imgItem1).PerformClick ());
			ActivityThread.WaitIdle ();
			// The first cell of the first row is the "birth" milestone.
			Assert.Equal ("birth", ActivityThread.Current.Intent.GetStringExtra ("ImageType"));
			Tap (Resource.Id.btImageEditor);
			// Opening the editor before a picture is chosen only shows this toast.
			Assert.Contains ("لطفا ابتدا عکس مورد نظر خود را انتخاب نمایید", ActivityThread.Toasts);
			Pick (Picture (200, 100));
			Tap (Resource.Id.btconfirm);
			// Confirming stores the milestone picture together with its "-min" thumbnail.
			Assert.True (File.Exists (Path.Combine (dir, "birth.png")) && File.Exists (Path.Combine (dir, "birth-min.png")));
			ActivityThread.Run (() => row.FindViewById (Resource.Id.imgItem1).PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.NotNull (View<ImageView> (Resource.Id.imageView2).Drawable);
			Tap (Resource.Id.LinearSaveTo);
			Press (Android.Resource.Id.Button1);
			var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory (Android.OS.Environment.DirectoryPictures).AbsolutePath;
			// Saving to the gallery must leave exactly one PNG in the public Pictures folder, at
			// the original 200 px width.
			Assert.Equal (200, BitmapFactory.DecodeFile (Directory.GetFiles (pictures, "*.png").Single ()).Width);
			// The last broadcast asks the media scanner to index the saved file.
			Assert.Equal ("android.intent.action.MEDIA_SCANNER_SCAN_FILE", ActivityThread.Broadcasts.Last ().Action);
			Tap (Resource.Id.btDelete);
			// Deleting removes both the picture and its thumbnail, then returns to the gallery.
			Assert.False (File.Exists (Path.Combine (dir, "birth.png")) || File.Exists (Path.Combine (dir, "birth-min.png")));
			Assert.IsType<ChildrenGalleryActivity> (ActivityThread.Current);
		}

		// ---- image editor ----

		[Fact]
		public void EditingAGalleryPictureReturnsTheEditedImage ()
		{
			SignIn ();
			ServerChild ("آرش", 150);
			Launch ();
			Tap (Resource.Id.frmAlbum);
			var row = ActivityThread.Run (() => { var l = View<ListView> (Resource.Id.listview1); l.LayoutRows (); return l.GetChildAt (0); });
			ActivityThread.Run (() => row.FindViewById (Resource.Id.imgItem2).PerformClick ());
			ActivityThread.WaitIdle ();
			Pick (Picture (300, 200));
			Tap (Resource.Id.btImageEditor);
			var editor = Assert.IsType<ImageEditorActivity> (ActivityThread.Current);
			// Opened from the gallery picker, the editor runs in edit mode.
			Assert.True (editor.EditMode);
			ActivityThread.Run (() => Editor.SelectToolbarItem ("Save"));
			ActivityThread.WaitIdle ();
			Assert.IsType<SelectGalleryImageActivity> (ActivityThread.Current);
			// In edit mode, saving returns to the picker with the result in imgedittemp.png at the
			// source width, and marks the picker's picture as changed.
			Assert.Equal (300, BitmapFactory.DecodeFile (Path.Combine (Files, "imgedittemp.png")).Width);
			Assert.True (((SelectGalleryImageActivity) ActivityThread.Current).imagechanged);
		}

		/// <summary>
		/// The image editor is found by searching the current window's view tree.
		/// </summary>
		static SfImageEditor Editor => ActivityThread.Run (() => Find<SfImageEditor> (ActivityThread.Current.Window.DecorView));

		/// <summary>
		/// Depth-first search in pre-order, returning the first view of type T, or null when there
		/// is none.
		/// </summary>
		static T Find<T> (View v) where T : View
		{
			if (v is T t) return t;
			if (v is ViewGroup g)
				for (int i = 0; i < g.ChildCount; i++)
					if (Find<T> (g.GetChildAt (i)) is T f) return f;
			return null;
		}

		[Fact]
		public void TheEditorOutsideEditModeSavesToThePicturesFolder ()
		{
			SignIn (status: 0);
			var intent = new Android.Content.Intent (Application.Context, typeof (ImageEditorActivity)).PutExtra ("ImagePath", Picture (200, 200));
			// The hub is started first so that the editor opens on top of it and closing it lands
			// back on MainActivity.
			Launch ();
			ActivityThread.Start (intent);
			ActivityThread.WaitIdle ();
			ActivityThread.Run (() => Editor.SelectToolbarItem ("Save"));
			ActivityThread.WaitIdle ();
			// Outside edit mode, saving goes to the gallery with this toast and closes the editor.
			Assert.Contains ("عکس با موفقیت در گالری ذخیره شد.", ActivityThread.Toasts);
			Assert.IsType<MainActivity> (ActivityThread.Current);
		}

		// ---- stickers ----

		/// <summary>The editor on a picture, with the sticker categories fetched and the "sticker" toolbar rebuilt.</summary>
		void OpenEditor ()
		{
			// A test that stored its own data after signing in keeps that account here instead of
			// getting a new one.
			if (serial == null)
				SignIn (status: 0);
			Launch ();
			ActivityThread.Start (new Android.Content.Intent (Application.Context, typeof (ImageEditorActivity)).PutExtra ("ImagePath", Picture (300, 300)));
			ActivityThread.WaitIdle ();
			// Once the categories are fetched, the toolbar is rebuilt with "sticker" as its first
			// item.
			Until (() => Editor.ToolbarSettings.ToolbarItems [0].Name == "sticker");
		}

		static void OpenCategory (int id)
		{
			// Selects the sticker sub-item whose CustomName is the category id as text.
			ActivityThread.Run (() => Editor.SelectToolbarItem (Editor.ToolbarSettings.ToolbarItems [0].SubItems.First (i => ((ImageEditorActivity.CustomToolbarItem) i).CustomName == id.ToString ())));
			// The category dialog is open once its title view can be found.
			Until (() => ActivityThread.TopDialog?.FindViewById<TextView> (Resource.Id.txtSTitle) != null);
			ActivityThread.WaitIdle ();
		}

		[Fact]
		public void TheEditorFetchesStickerCategoriesAndKeepsItsOwnTools ()
		{
			OpenEditor ();
			// Opening the editor is expected to store twelve categories and version code 1, and to
			// download the preview image of category 1.
			Assert.Equal (12, Db.GetStickerCategory (false).Count);
			Assert.Equal (1, MainActivity.PInfo.StickerVersionCode);
			Assert.True (File.Exists (Path.Combine (Files, "stickers", "main", "1.png")));
			// The sticker item is placed in front of the editor's own Text and Shape tools, which
			// stay available.
			Assert.Equal (new [] { "sticker", "Text", "Shape" }, ActivityThread.Run (() => Editor.ToolbarSettings.ToolbarItems.Take (3).Select (i => i.Name).ToArray ()));
			OpenCategory (1);
			// Category 1 has not been downloaded yet, so its dialog offers the download button.
			Assert.Equal (ViewStates.Visible, ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById (Resource.Id.btnDownload).Visibility));
		}

		[Fact]
		public void AnEditorWithStoredCategoriesReportsAnEmptyCategoryAndCloses ()
		{
			SignIn (status: 0);
			// A thirteenth category is stored before the editor opens, pointing at a sticker path
			// that has nothing to give.
			Db.InserToTable (new StickersCategory { id = 13, CategoryText = "خالی", CategoryPath = Server.Url + "/stickers/none", ImageUrl = Server.Url + "/stickers/main/13.png", VersionCode = 1, IsFree = true }, Database.dbName);
			OpenEditor ();
			// The stored category is listed next to the twelve fetched ones, which makes thirteen
			// sub-items.
			Until (() => Editor.ToolbarSettings.ToolbarItems [0].SubItems.Count == 13);
			ActivityThread.Run (() => Editor.SelectToolbarItem (Editor.ToolbarSettings.ToolbarItems [0].SubItems.Single (i => ((ImageEditorActivity.CustomToolbarItem) i).CustomName == "13")));
			// Selecting the empty category only shows the error toast; closing the editor then
			// returns to the hub.
			Until (() => ActivityThread.Toasts.Contains ("خطا در دریافت استیکرها"));
			ActivityThread.Run (() => Editor.SelectToolbarItem ("Close"));
			ActivityThread.WaitIdle ();
			Assert.IsType<MainActivity> (ActivityThread.Current);
		}

		[Fact]
		public void AFreePackDownloadsAndAStickerIsPlacedOnThePicture ()
		{
			OpenEditor ();
			OpenCategory (1);
			Tap2 (Resource.Id.btnDownload);
			Until (() => ActivityThread.Toasts.Contains ("استیکرها با موفقیت از سرور اوما بارگذاری شد"));
			// The download unpacks the pack's files, marks the category "Downloaded" and stores
			// its four stickers.
			Assert.True (File.Exists (Path.Combine (Files, "stickers", "1", "animal1.svg")));
			Assert.Equal ("Downloaded", Db.GetStickerCategory (false).Single (c => c.id == 1).Status);
			Assert.Equal (4, Db.GetStickers (1).Count);

			OpenCategory (1);
			var list = ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<ListView> (Resource.Id.listview1));
			Until (() => list.Adapter != null);
			ActivityThread.Run (() => list.LayoutRows ());
			var sticker = ActivityThread.Run (() => list.GetChildAt (0).FindViewById (Resource.Id.imv1));
			// Two clicks on the first sticker place it on the picture.
			ActivityThread.Run (() => sticker.PerformClick ());
			ActivityThread.Run (() => sticker.PerformClick ());
			ActivityThread.WaitIdle ();
			// Exactly one image element must be placed, with a bitmap that has a real width.
			var placed = ActivityThread.Run (() => Editor.Elements.OfType<ImageView> ().Single ());
			Assert.True (ActivityThread.Run (() => ((Android.Graphics.Drawables.BitmapDrawable) placed.Drawable).Bitmap.Width) > 0);
			// Placing a sticker closes the category dialog.
			Assert.Null (ActivityThread.Run (() => ActivityThread.TopDialog?.FindViewById (Resource.Id.txtSTitle)));
		}

		[Fact]
		public void APaidPackAsksForTheBanooLevelAndAnUndownloadedStickerIsNotPlaced ()
		{
			OpenEditor ();
			OpenCategory (5);
			var list = ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<ListView> (Resource.Id.listview1));
			Until (() => list.Adapter != null);
			ActivityThread.Run (() => list.LayoutRows ());
			var sticker = ActivityThread.Run (() => list.GetChildAt (0).FindViewById (Resource.Id.imv1));
			// On a pack that has not been downloaded, the clicks place nothing and only show the
			// "download first" toast.
			ActivityThread.Run (() => { sticker.PerformClick (); sticker.PerformClick (); });
			Assert.Contains ("برای به کارگیری این استیکرها، ابتدا باید بارگذاری گردند", ActivityThread.Toasts);
			// For a paid pack, the download button names the access level it needs.
			Assert.Equal ("دانلود برای سطح دسترسی اوما بانو", ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Resource.Id.btnDownload).Text));
			Tap2 (Resource.Id.btnDownload);
			Assert.IsType<BlockAccesActivity> (ActivityThread.Current);
			// Without that level the download leads to the block page, and no folder is created
			// for pack 5.
			Assert.False (Directory.Exists (Path.Combine (Files, "stickers", "5")));
		}

		/// <summary>
		/// Clicks a view inside the top dialog rather than the activity, then waits for idle.
		/// </summary>
		static void Tap2 (int id)
		{
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById (id).PerformClick ());
			ActivityThread.WaitIdle ();
		}
	}
}
