// Entrance, sign-in with each reply of the
// server, the password eye and links, password recovery, registration and the activation code, each
// walked through the screens as the device drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using DraroVo.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	/// <summary>
	/// Drives the app's account screens against one server that all tests share. Each test builds
	/// its account with direct form posts (Account), then launches the app, taps and types through
	/// the screens, and checks texts, field visibility, intents, toasts, the local database and
	/// MainActivity.PInfo. Because server data outlives each test, names and mobiles come from a
	/// shared counter (Fresh). Codes are read back from the server (CodeFor) and counted in its log
	/// (Codes). Every walk begins with Launch on the entrance screen, and Until waits for replies
	/// that arrive asynchronously.
	/// </summary>
	public class AccountTests : AppTest
	{
		/// <summary>
		/// The start comes from the low 16 bits of the tick count, so separate runs start from
		/// different numbers; Interlocked keeps each value distinct even when tests call Fresh from
		/// several threads.
		/// </summary>
		static int next = Environment.TickCount & 0xFFFF;

		public AccountTests (ServerFixture server) : base (server)
		{
			// ExpectingSMS is static and outlives a test, so a recovery left waiting for a code
			// would otherwise make the next recovery screen open at code entry instead of at the
			// user name.
			ForgotLoginInfoActivity.ExpectingSMS = false;
		}

		// ---- helpers ----

		/// <summary>A fresh username and mobile for each account (the server is shared by the tests).</summary>
		static (string user, string mobile) Fresh ()
		{
			// Example: n = 41234 gives "acc41234" and "0935" + "0041234" = "09350041234", an
			// 11-digit mobile as the registration form requires; D7 pads to seven digits, and n
			// stays well below that.
			int n = Interlocked.Increment (ref next);
			return ("acc" + n, "0935" + n.ToString ("D7"));
		}

		/// <summary>
		/// This is the ID the app sends from this device, so an account registered with it counts
		/// as already activated here.
		/// </summary>
		static string AndroidId => Android.Provider.Settings.Secure.GetString (Application.Context.ContentResolver, "android_id");

		/// <summary>Registers an account on the server; activated (on that Android ID) unless androidId is null. Returns its serial.</summary>
		string Account (string user, string mobile, string password, string androidId, string email = "")
		{
			// A null androidId registers the account under "other-phone", so it is tied to no
			// device and never activated.
			var form = new [] { ("Username", user), ("Mobile", mobile), ("Password", password), ("Firstname", "سارا"), ("Lastname", "احمدی"),
				("Email", email), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", androidId ?? "other-phone"), ("Device", "Android") };
			// Registration must answer "4"; any other reply fails the test before the app is
			// touched.
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			if (androidId == null)
				return null;
			// Activation posts the same form plus the code the server stored for this mobile; the
			// reply is the profile JSON, and its SerialNumber is what later direct posts need.
			var profile = JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ()));
			return (string) profile ["SerialNumber"];
		}

		/// <summary>
		/// Visibility is read on the activity thread, where the views live.
		/// </summary>
		static ViewStates Shown (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById (id).Visibility);
		/// <summary>
		/// SingleOrDefault gives null when no profile is stored (nobody signed in) and throws if
		/// more than one row exists.
		/// </summary>
		static PersonalInfo Stored () => new Database ().GetTableData<PersonalInfo> (Database.dbName).SingleOrDefault ();
		/// <summary>
		/// Counts the server's SMS log lines for this mobile, so a step can be shown to have sent
		/// exactly one code or none.
		/// </summary>
		int Codes (string mobile) => Server.Log.Count (l => l.Contains ("SMS to " + mobile + ":"));

		/// <summary>
		/// Starts from a new launch and submits the form without waiting for the reply; callers
		/// wait with Until for the screen or text they expect.
		/// </summary>
		static void Login (string user, string password)
		{
			Assert.IsType<EnteranceActivity> (Launch ());
			Tap (Resource.Id.btLogin);
			Type (Resource.Id.username, user);
			Type (Resource.Id.password, password);
			Tap (Resource.Id.btenter);
		}

		static void FillRegistration (string user, string mobile, string password = "pass123", string email = "")
		{
			Type (Resource.Id.etFirstName, "علی");
			Type (Resource.Id.etLastName, "رضایی");
			Type (Resource.Id.etUsername, user);
			Type (Resource.Id.etMobile, mobile);
			Type (Resource.Id.etPassword, password);
			Type (Resource.Id.etEmail, email);
		}

		/// <summary>
		/// Returns only once the code screen is current, so callers can read its message and intent
		/// at once.
		/// </summary>
		static void Register (string user, string mobile)
		{
			Assert.IsType<EnteranceActivity> (Launch ());
			Tap (Resource.Id.btActive);
			FillRegistration (user, mobile);
			Tap (Resource.Id.btRegister);
			Until (() => ActivityThread.Current is SendingActivationCodeActivity);
		}

		/// <summary>
		/// Does not wait: the short-code check answers at once, while server replies are awaited by
		/// the caller.
		/// </summary>
		static void EnterCode (string code)
		{
			Type (Resource.Id.etActivationCode, code);
			Tap (Resource.Id.btSendCode);
		}

		/// <summary>The hub (or, for a profile without a status, the first-time profile that the hub opens in its place),
		/// with the entrance, login and code screens gone from below it.</summary>
		static void AssertHubAlone ()
			=> Until (() => ActivityThread.Stack.Where (a => !a.IsFinishing).Select (a => a.GetType ())
				.SequenceEqual (new [] { MainActivity.PInfo?.Status == null ? typeof (InfoActivity) : typeof (MainActivity) }));

		// ---- entrance ----

		[Fact]
		public void EntranceLeadsToLoginAndRegistration ()
		{
			Assert.IsType<EnteranceActivity> (Launch ());
			Tap (Resource.Id.btLogin);
			Assert.IsType<LoginActivity> (ActivityThread.Current);
			// WaitIdle lets the entrance screen become current again before the next tap.
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.btActive);
			Assert.IsType<ActiveActivity> (ActivityThread.Current);
			// No exception may have been recorded on the activity thread during the walk.
			Assert.Empty (ActivityThread.Errors);
		}

		// ---- sign-in ----

		[Fact]
		public void LoginOnItsDeviceStoresTheBundleAndOpensTheHub ()
		{
			var (user, mobile) = Fresh ();
			string serial = Account (user, mobile, "pass123", AndroidId);
			// Two periods are backed up with the later one (id 2, 2024-02-01) listed first; after
			// login the app must restore both and take LMP from the latest start date, not from
			// the first entry.
			Assert.Equal ("1", Post (("Action", "BackupUserLocalData"), ("SerialNumber", serial), ("AndroidId", AndroidId),
				("Data", "{\"Periods\":[{\"id\":2,\"StartDate\":\"2024-02-01T00:00:00\"},{\"id\":1,\"StartDate\":\"2024-01-01T00:00:00\"}],\"Menstruals\":[],\"ChildMeasurements\":[]}")));
			// A direct login is made only to learn the account's ID, which SetPersonalInfo needs
			// inside the profile JSON.
			var id = (int) JObject.Parse (Post (("Action", "LoginByUsernameMobileRevise"), ("Username", user), ("Password", "pass123"), ("AndroidId", AndroidId))) ["Info"] ["ID"];
			// The reply is a JSON string, which is why it starts with a quote.
			Assert.StartsWith ("\"", Post (("Action", "SetPersonalInfo"), ("SerialNumber", serial), ("AndroidId", AndroidId),
				("PersonalInfoString", "{\"ID\":" + id + ",\"StartActionDate\":\"2024-03-01T00:00:00\"}")));

			// The mobile goes in the user-name field; the stored profile must still carry the user
			// name.
			Login (mobile, "pass123");

			// Reply "4": the code screen with GoMainActivity alone leaves only the hub.
			AssertHubAlone ();
			var p = Stored ();
			Assert.Equal ((user, serial, "pass123"), (p.UserName, p.SerialNumber, p.Password));
			Assert.Equal (new DateTime (2024, 2, 1), p.LMP);
			Assert.Equal (new DateTime (2024, 3, 1), p.StartActionDate);  // kept, so the next profile upload does not clear it
			Assert.Equal (2, new Database ().GetTableData<Period> (Database.dbName).Count ());
			Assert.Equal (user, MainActivity.PInfo.UserName);
		}

		[Fact]
		public void LoginShowsTheReplyOfUnknownUserWrongPasswordAndBadRequest ()
		{
			var (user, mobile) = Fresh ();
			Account (user, mobile, "pass123", AndroidId);
			// The unknown-user message echoes the name as typed, with the trailing "x".
			Login (user + "x", "pass123");
			Until (() => Text (Resource.Id.tvLoginResult).Contains ("پیش از این ثبت نشده است"));
			Assert.StartsWith ("نام کاربری " + user + "x ", Text (Resource.Id.tvLoginResult));

			// The same login screen is reused: no relaunch, only the fields are retyped.
			Type (Resource.Id.username, user);
			Type (Resource.Id.password, "wrong11");
			Tap (Resource.Id.btenter);
			Until (() => Text (Resource.Id.tvLoginResult) == "نام کاربری و یا رمز عبور اشتباه است!");

			// An empty password: the server answers "0".
			Type (Resource.Id.password, "");
			Tap (Resource.Id.btenter);
			// A "0" reply shows the same text as a network failure, the screen stays, and nothing
			// is stored.
			Until (() => Text (Resource.Id.tvLoginResult).StartsWith ("لطفا اینترنت خود را چک بفرمایید"));
			Assert.IsType<LoginActivity> (ActivityThread.Current);
			Assert.Null (Stored ());
		}

		[Fact]
		public void LoginOnAnotherDeviceAsksForTheCodeThenActivates ()
		{
			var (user, mobile) = Fresh ();
			// Registered under "old-phone", so this device's ID does not match and the server asks
			// for a code.
			Account (user, mobile, "pass123", "old-phone");
			Login (user, "pass123");

			// "3#mobile#username": the code screen with the account and this phone's id.
			Until (() => ActivityThread.Current is SendingActivationCodeActivity);
			var intent = ActivityThread.Current.Intent;
			// The intent carries the password and this phone's ID so that the code screen can sign
			// in as soon as the code is accepted.
			Assert.Equal (("LoginActivation", mobile, user, "pass123", AndroidId),
				(intent.GetStringExtra ("SendingCodeType"), intent.GetStringExtra ("mobile"), intent.GetStringExtra ("username"), intent.GetStringExtra ("password"), intent.GetStringExtra ("deviceandroidid")));
			Assert.StartsWith ("کاربر گرامی، برای فعالسازی اپلیکیشن اوما بر روی این گوشی", Text (Resource.Id.tvCodeMessage));
			Assert.Contains ("کدفعالسازی برای شما ارسال گردید", ActivityThread.Toasts);

			EnterCode (Server.CodeFor (mobile));
			AssertHubAlone ();
			Assert.Equal ((user, "pass123"), (Stored ().UserName, Stored ().Password));
			Assert.False (string.IsNullOrEmpty (MainActivity.PInfo.SerialNumber));
		}

		[Fact]
		public void LoginOfANeverActivatedAccountWithEmailSendsTheCodeToBoth ()
		{
			var (user, mobile) = Fresh ();
			// A null Android ID leaves the account never activated; the email lets the reply name
			// both places the code was sent.
			Account (user, mobile, "pass123", null, email: user + "@mail.example");
			Login (user, "pass123");

			// "1#mobile#email#username"
			Until (() => ActivityThread.Current is SendingActivationCodeActivity);
			var intent = ActivityThread.Current.Intent;
			Assert.Equal ((user, user + "@mail.example"), (intent.GetStringExtra ("username"), intent.GetStringExtra ("email")));
			Assert.StartsWith ("کاربر گرامی، کد ارسالی به شماره همراه و یا ایمیل خود", Text (Resource.Id.tvCodeMessage));
			EnterCode (Server.CodeFor (mobile));
			AssertHubAlone ();
		}

		// ---- password eye and links ----

		[Fact]
		public void PasswordEyeShowsAndMasksAndLinksLead ()
		{
			Launch ();
			Tap (Resource.Id.btLogin);
			Type (Resource.Id.password, "secret1");
			// The eye is fetched once: both taps act on the same view, so its icon shows the
			// current state.
			var eye = View<ImageView> (Resource.Id.imgShowPassword);
			Tap (Resource.Id.imgShowPassword);
			// The first tap shows the text with the eye_on icon; the second masks it again with
			// eye_opened.
			Assert.Equal ((InputTypes.ClassText | InputTypes.TextVariationVisiblePassword, Resource.Drawable.eye_on_icon),
				(View<EditText> (Resource.Id.password).InputType, eye.ImageResource));
			Tap (Resource.Id.imgShowPassword);
			Assert.Equal ((InputTypes.ClassText | InputTypes.TextVariationPassword, Resource.Drawable.eye_opened_icon),
				(View<EditText> (Resource.Id.password).InputType, eye.ImageResource));

			Tap (Resource.Id.llForgotUserInfo);
			Assert.IsType<ForgotLoginInfoActivity> (ActivityThread.Current);
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.llback);
			Assert.IsType<EnteranceActivity> (ActivityThread.Current);

			// Starting LoginActivity with a "username" extra fills the field; the recovery's enter
			// button relies on this to return to login with the name filled in.
			var prefilled = new Intent (Application.Context, typeof (LoginActivity)).PutExtra ("username", "sara1");
			ActivityThread.Start (prefilled);
			ActivityThread.WaitIdle ();
			Assert.Equal ("sara1", Text (Resource.Id.username));
		}

		// ---- password recovery ----

		static void OpenRecovery ()
		{
			Launch ();
			Tap (Resource.Id.btLogin);
			Tap (Resource.Id.llForgotUserInfo);
		}

		[Fact]
		public void RecoveryRequestChecksTheInputAndSendsACode ()
		{
			var (user, mobile) = Fresh ();
			Account (user, mobile, "pass123", "phone");
			OpenRecovery ();
			// An empty field is refused on the device; no request is sent.
			Tap (Resource.Id.btConfirm);
			Assert.Equal ("نام کاربری، ایمیل و یا شماره همراه خود را وارد نمایید.", Text (Resource.Id.tvLoginResult));

			Type (Resource.Id.etUsername, "nobody-" + user);
			Tap (Resource.Id.btConfirm);
			Until (() => Text (Resource.Id.tvLoginResult).StartsWith ("فردی با اطلاعات کاربری وارد شده یافت نشد"));

			// The count before the request lets the check show that this request sent exactly one
			// code.
			int before = Codes (mobile);
			Type (Resource.Id.etUsername, mobile);
			Tap (Resource.Id.btConfirm);
			Until (() => Shown (Resource.Id.etCode) == ViewStates.Visible);
			// After a code is sent, code entry and its button replace the user-name field and the
			// confirm button.
			Assert.Equal ((ViewStates.Visible, ViewStates.Gone, ViewStates.Gone), (Shown (Resource.Id.btSend), Shown (Resource.Id.etUsername), Shown (Resource.Id.btConfirm)));
			Assert.Equal (before + 1, Codes (mobile));
		}

		[Fact]
		public void RecoveryVerifiesOnlyASixCharacterRightCode ()
		{
			var (user, mobile) = Fresh ();
			Account (user, mobile, "pass123", "phone");
			OpenRecovery ();
			Type (Resource.Id.etUsername, user);
			Tap (Resource.Id.btConfirm);
			Until (() => Shown (Resource.Id.etCode) == ViewStates.Visible);

			// Five characters are ignored: no message appears and code entry stays; the short wait
			// gives any reply time to show.
			Type (Resource.Id.etCode, "12345");
			Tap (Resource.Id.btSend);
			ActivityThread.Wait (300);
			Assert.Equal ((ViewStates.Visible, ""), (Shown (Resource.Id.etCode), Text (Resource.Id.tvLoginResult)));

			string code = Server.CodeFor (mobile);
			// A wrong six-digit code that cannot equal the real one: if the real code is 000000,
			// 111111 is used instead.
			Type (Resource.Id.etCode, code == "000000" ? "111111" : "000000");
			Tap (Resource.Id.btSend);
			Until (() => Text (Resource.Id.tvLoginResult) == "کد وارد شده اشتباه اشت، لطفاً با دقت وارد نمایید.");

			Type (Resource.Id.etCode, code);
			Tap (Resource.Id.btSend);
			Until (() => Shown (Resource.Id.etNewPass) == ViewStates.Visible);
			// A correct code reveals the user name, which helps someone who came in with only a
			// mobile or email.
			Assert.Equal ("نام کاربری شما " + user + " است، لطفاً رمز عبور جدید خود را وارد نمایید.", Text (Resource.Id.tvSendingCodeMessage));
			Assert.Equal ((ViewStates.Visible, ViewStates.Gone), (Shown (Resource.Id.btChange), Shown (Resource.Id.btSend)));
		}

		[Fact]
		public void RecoveryChangesThePasswordAndTheNewOneLogsIn ()
		{
			var (user, mobile) = Fresh ();
			Account (user, mobile, "pass123", AndroidId);
			Launch ();
			Tap (Resource.Id.btLogin);
			Tap (Resource.Id.llForgotUserInfo);
			Type (Resource.Id.etUsername, user);
			Tap (Resource.Id.btConfirm);
			Until (() => Shown (Resource.Id.etCode) == ViewStates.Visible);
			Type (Resource.Id.etCode, Server.CodeFor (mobile));
			Tap (Resource.Id.btSend);
			Until (() => Shown (Resource.Id.etNewPass) == ViewStates.Visible);

			// Four characters are refused on the device, before any request.
			Type (Resource.Id.etNewPass, "1234");
			Tap (Resource.Id.btChange);
			Assert.Equal ("رمز عبور باید حداقل ۵ حرف باشد.", Text (Resource.Id.tvLoginResult));

			Type (Resource.Id.etNewPass, "newpass1");
			Tap (Resource.Id.btChange);
			Until (() => Shown (Resource.Id.btEnter) == ViewStates.Visible);
			Assert.StartsWith ("تغییر رمز با موفقیت انجام شد", Text (Resource.Id.tvLoginResult));

			// Returns to the login screen with the user name already filled in.
			Tap (Resource.Id.btEnter);
			Assert.Equal (user, Text (Resource.Id.username));
			Tap (Resource.Id.llForgotUserInfo); // the recovery is over: it starts again from the user name
			Assert.Equal ((ViewStates.Gone, ViewStates.Visible), (Shown (Resource.Id.etCode), Shown (Resource.Id.etUsername)));
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			// Only the password is typed; the user name is still in the field from recovery.
			Type (Resource.Id.password, "newpass1");
			Tap (Resource.Id.btenter);
			AssertHubAlone ();
			Assert.Equal ("newpass1", Stored ().Password);
		}

		[Fact]
		public void RecoveryReopensAtCodeEntryWhileACodeIsAwaitedUntilItsBackButton ()
		{
			var (user, mobile) = Fresh ();
			Account (user, mobile, "pass123", "phone");
			OpenRecovery ();
			// Backing out before any code is requested leaves nothing awaited, so recovery opens
			// again at the user name.
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.llForgotUserInfo);
			Assert.Equal ((ViewStates.Gone, ViewStates.Visible), (Shown (Resource.Id.etCode), Shown (Resource.Id.etUsername)));
			Type (Resource.Id.etUsername, user);
			Tap (Resource.Id.btConfirm);
			Until (() => Shown (Resource.Id.etCode) == ViewStates.Visible);
			// After a code has been sent, backing out and returning resumes at code entry.
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Tap (Resource.Id.llForgotUserInfo);
			Assert.Equal ((ViewStates.Visible, ViewStates.Gone), (Shown (Resource.Id.etCode), Shown (Resource.Id.etUsername)));

			// The screen's own back button ends the wait, so the next opening starts again at the
			// user name.
			Tap (Resource.Id.ibtnBack);
			Tap (Resource.Id.llForgotUserInfo);
			Assert.Equal ((ViewStates.Gone, ViewStates.Visible), (Shown (Resource.Id.etCode), Shown (Resource.Id.etUsername)));
		}

		// ---- registration ----

		[Fact]
		public void RegistrationSendsACodeAndOpensTheCodeScreen ()
		{
			var (user, mobile) = Fresh ();
			Register (user, mobile);
			// The greeting uses the first name that FillRegistration types.
			Assert.Equal ("علی عزیز از اینکه به جمع اومایی ها پیوسته اید بسیار خرسندیم، کد ارسالی به شماره همراه خود را وارد کرده و سپس تأیید نمایید.",
				Text (Resource.Id.tvCodeMessage));
			Assert.Contains ("کدفعالسازی برای شما ارسال گردید", ActivityThread.Toasts);
			var intent = ActivityThread.Current.Intent;
			Assert.Equal (("RegisterActivation", user, mobile, "pass123", AndroidId),
				(intent.GetStringExtra ("SendingCodeType"), intent.GetStringExtra ("username"), intent.GetStringExtra ("mobile"), intent.GetStringExtra ("password"), intent.GetStringExtra ("deviceandroidid")));
			Assert.Equal (6, Server.CodeFor (mobile).Length);
			// Nothing is stored on the device until the code is accepted.
			Assert.Null (Stored ());
		}

		[Fact]
		public void RegistrationRefusesATakenUsernameOrMobile ()
		{
			var (user, mobile) = Fresh ();
			var (other, otherMobile) = Fresh ();
			// The first attempt reuses this user name with a new mobile; the second uses a new
			// name with this mobile.
			Account (user, mobile, "pass123", "phone");
			Launch ();
			Tap (Resource.Id.btActive);
			FillRegistration (user, otherMobile);
			Tap (Resource.Id.btRegister);
			Until (() => Text (Resource.Id.tvActiveResult).StartsWith ("نام کاربری وارد شده متعلق به شخص دیگری می باشد"));

			Type (Resource.Id.etUsername, other);
			Type (Resource.Id.etMobile, mobile);
			Tap (Resource.Id.btRegister);
			Until (() => Text (Resource.Id.tvActiveResult).StartsWith ("پیش از این کاربری با این شماره همراه فعال شده است"));
			Assert.IsType<ActiveActivity> (ActivityThread.Current);
			// Neither refused attempt sends a code to the new mobile.
			Assert.Equal (0, Codes (otherMobile));
		}

		[Fact]
		public void RegistrationFormChecksSendNothing ()
		{
			var (user, mobile) = Fresh ();
			Launch ();
			Tap (Resource.Id.btActive);
			// Case 0 is the valid fill used as a base; each later case refills the form and then
			// breaks one field, whose message must show both under the form and as that field's
			// error.
			var cases = new (Action fill, int field, string message) [] {
				(() => FillRegistration (user, mobile), 0, null),
				(() => Type (Resource.Id.etFirstName, " "), Resource.Id.etFirstName, "نام خود را وارد نمایید."),
				(() => Type (Resource.Id.etUsername, "ali 90"), Resource.Id.etUsername, "نام کاربری باید ۳ تا ۳۰ حرف، بدون فاصله و بدون # باشد."),
				(() => Type (Resource.Id.etMobile, "0912333"), Resource.Id.etMobile, "شماره همراه خود را بصورت صحیح (۱۱ رقم، مانند ۰۹۱۲۱۲۳۴۵۶۷) وارد نمایید."),
				(() => Type (Resource.Id.etPassword, "1234"), Resource.Id.etPassword, "رمز عبور باید حداقل ۵ حرف باشد."),
				(() => Type (Resource.Id.etEmail, "ali@"), Resource.Id.etEmail, "ایمیل خود را بصورت صحیح وارد نمایید."),
			};
			foreach (var (fill, field, message) in cases.Skip (1)) {
				cases [0].fill ();
				fill ();
				Tap (Resource.Id.btRegister);
				Assert.Equal (message, Text (Resource.Id.tvActiveResult));
				Assert.Equal (message, View<EditText> (field).Error);
			}
			// The wait gives any stray request time to land before checking that no code went out.
			ActivityThread.Wait (300);
			Assert.IsType<ActiveActivity> (ActivityThread.Current);
			Assert.Equal (0, Codes (mobile));

			// Persian digits in the mobile are made Latin before the form goes.
			cases [0].fill ();
			// The leading 0 becomes the Persian digit ۰; the SMS logged to the Latin number shows
			// the mobile was converted before sending.
			Type (Resource.Id.etMobile, "۰" + mobile.Substring (1));
			Tap (Resource.Id.btRegister);
			Until (() => ActivityThread.Current is SendingActivationCodeActivity);
			Assert.Equal (1, Codes (mobile));
		}

		// ---- activation code ----

		[Fact]
		public void RegistrationCodeStoresTheProfileAndOpensTheHub ()
		{
			var (user, mobile) = Fresh ();
			Register (user, mobile);
			EnterCode (Server.CodeFor (mobile));
			AssertHubAlone ();
			var p = Stored ();
			Assert.Equal ((user, mobile, "علی", "pass123"), (p.UserName, p.Mobile, p.FirstName, p.Password));
			Assert.False (string.IsNullOrEmpty (p.SerialNumber));
			Assert.Equal ((p.ID, p.SerialNumber), (MainActivity.PInfo.ID, MainActivity.PInfo.SerialNumber));
			// A new account starts with no Acces value.
			Assert.True (string.IsNullOrEmpty (p.Acces));
		}

		[Fact]
		public void CodeScreenRejectsShortWrongAndUnknownCodes ()
		{
			var (user, mobile) = Fresh ();
			Register (user, mobile);
			string code = Server.CodeFor (mobile);

			// Fewer than six digits are refused on the device, with no request.
			EnterCode ("12345");
			Assert.Equal ("کد فعالسازی ۶ رقمی ارسال شده را بصورت کامل وارد نمایید.", Text (Resource.Id.tvCodeResult));

			EnterCode (code == "000000" ? "111111" : "000000");  // −1
			Until (() => Text (Resource.Id.tvCodeResult) == "کد وارد شده اشتباه است، لطفاً با دقت وارد نمایید.");
			Assert.IsType<SendingActivationCodeActivity> (ActivityThread.Current);
			Assert.Null (Stored ());

			// −2: a login code for an account the server does not know.
			ActivityThread.Start (new Intent (Application.Context, typeof (SendingActivationCodeActivity))
				.PutExtra ("SendingCodeType", "LoginActivation").PutExtra ("username", "nobody-" + user).PutExtra ("deviceandroidid", AndroidId).PutExtra ("password", "pass123"));
			ActivityThread.WaitIdle ();
			Assert.Equal ("کد ارسالی به شماره همراه خود را وارد کرده و سپس تأیید نمایید.", Text (Resource.Id.tvCodeMessage));
			// Even the real code fails here, because the account named in the intent does not
			// exist.
			EnterCode (code);
			Until (() => Text (Resource.Id.tvCodeResult) == "فعالسازی انجام نشد، دوباره ثبت نام یا ورود نمایید.");
			Assert.Null (Stored ());
		}

		// ---- start's routing ----

		[Fact]
		public void AfterRegistrationTheNextStartOpensTheHub ()
		{
			var (user, mobile) = Fresh ();
			Register (user, mobile);
			EnterCode (Server.CodeFor (mobile));
			AssertHubAlone ();

			// The phone restarts: same data folder, a new process state.
			string data = Application.Host.DataDir, bin = Path.GetDirectoryName (AppAssembly.Location);
			// Clearing the static profile and closing database connections, then configuring the
			// activity thread again on the same data folder, makes Launch read the stored profile
			// as a cold start would.
			MainActivity.PInfo = null;
			Database.CloseAllConnections ();
			ActivityThread.Configure (data, Path.Combine (bin, "Assets"), Path.Combine (bin, "Resources"), typeof (Resource), AppAssembly);
			var shown = Launch ();
			Assert.Equal (user, MainActivity.PInfo.UserName);
			// On start, a profile without a Status routes to InfoActivity, and any other profile
			// routes to the hub.
			Assert.IsType (MainActivity.PInfo.Status == null ? typeof (InfoActivity) : typeof (MainActivity), shown);
		}
	}
}
