// The store, buying and renewing on the purchase page, the return
// from payment, the blocked-access and private-credit screens, invites, access detection, the partner
// sites (diet, gym, shop, new clothes) and the in-app browser. Accounts stay unpaid; where a paid path is
// seen, the test writes the server's database (users.Acces / UserCredit), as only test code may.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using DraroVo.classes;
using DraroVo.Models;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	public class StoreTests : AppTest
	{
		/// <summary>
		/// Seeded like the question tests' counter, but this one is separate and uses the "shop"
		/// prefix for usernames.
		/// </summary>
		static int next = (Environment.TickCount & 0xFFFF) + 70000;
		string user, mobile;

		public StoreTests (ServerFixture server) : base (server) { }

		// ---- helpers ----

		JObject Register (string name, string mob, string introducer = "")
		{
			// Introducer is left empty unless a test names an existing user. The invite test
			// passes one to count a friend.
			var form = new [] { ("Username", name), ("Mobile", mob), ("Password", "pass123"), ("Firstname", "سارا"), ("Lastname", "احمدی"), ("Email", ""),
				("Introducer", introducer), ("SerialNumber", ""), ("AndroidId", "phone-" + name), ("Device", "Android") };
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			// Parses the validation reply, which holds the ID and SerialNumber the local profile
			// needs.
			return JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mob))).ToArray ()));
		}

		/// <summary>A registered account signed in on this device (its profile stored, as sign-in leaves it), at the hub.</summary>
		void SignedIn (string acces = "", double credit = 0)
		{
			// For example, n = 70002 gives user "shop70002" and mobile "09360070002".
			int n = Interlocked.Increment (ref next);
			(user, mobile) = ("shop" + n, "0936" + n.ToString ("D7"));
			var p = Register (user, mobile);
			// Acces and credit are written only to the device's profile. The server's copy stays
			// unpaid with no credit unless Paid writes it.
			new Database ().InsertOrUpdateTable (new PersonalInfo { ID = (int) p ["ID"], UserName = user, Mobile = mobile, Password = "pass123", FirstName = "سارا", LastName = "احمدی",
				SerialNumber = (string) p ["SerialNumber"], Status = 0, Acces = acces, UserCredit = credit }, Database.dbName);
			Assert.IsType<MainActivity> (Launch ());
		}

		/// <summary>Runs SQL on the server's database (@u = this user); marking an account paid is test code's alone.</summary>
		object Sql (string sql, params (string name, object value) [] args)
		{
			using var cn = new SqliteConnection ("Data Source=" + System.IO.Path.Combine (Server.DataDir, "server", "zenvaria.db") + ";Pooling=False");
			cn.Open ();
			using var c = cn.CreateCommand ();
			c.CommandText = sql;
			// @u is always bound to the current user, even when the SQL does not use it.
			c.Parameters.AddWithValue ("@u", user);
			foreach (var (name, value) in args)
				c.Parameters.AddWithValue (name, value);
			return c.ExecuteScalar ();
		}

		/// <summary>
		/// Writes both the level and the credit on the server, which is what the
		/// return-from-payment and access tests read back.
		/// </summary>
		void Paid (string acces, double credit) => Sql ("UPDATE users SET Acces=@a, UserCredit=@c WHERE UserName=@u", ("@a", acces), ("@c", credit));

		/// <summary>
		/// Null when no dialog is showing.
		/// </summary>
		static string Message => ActivityThread.Run (() => ActivityThread.TopDialog?.MessageText);
		/// <summary>
		/// Button1 is the dialog's positive button. This throws if no dialog is up.
		/// </summary>
		static void Press () => ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Android.Resource.Id.Button1).PerformClick ());
		/// <summary>
		/// The data of the last view intent sent, or null when none has been sent yet.
		/// </summary>
		static string Browsed => ActivityThread.Run (() => ActivityThread.Intents.LastOrDefault (i => i.Action == Intent.ActionView)?.Data?.ToString ());
		/// <summary>
		/// The in-app browser's current URL, null while nothing has loaded.
		/// </summary>
		static string Page => ActivityThread.Run (() => ActivityThread.Current.FindViewById<Android.Webkit.WebView> (Resource.Id.webview1).Url);

		/// <summary>The store, opened as the device's `start` does, with the prices loaded.</summary>
		static void Store ()
		{
			// Waits for the first price before starting, so the buy buttons show real prices
			// rather than -1.
			Until (() => ZenvariaStoreActivity.ZenvariaPrices [0] > 0);
			Assert.IsType<ZenvariaStoreActivity> (Start (typeof (ZenvariaStoreActivity)));
		}

		// ---- store ----

		[Fact]
		public void StoreShowsCreditPricesAndInvitesOnceThePricesCame ()
		{
			SignedIn ();
			// Clearing the fetched prices makes the store open without them: a server-trouble
			// dialog shows and the buy label reads -1. Store then waits for the prices and starts
			// it again.
			APIMethodes.oomaprices = null;
			Start (typeof (ZenvariaStoreActivity));
			Assert.Equal ("مشکل در ارتباط با سرور", ActivityThread.Run (() => ActivityThread.TopDialog?.Title));
			Assert.Equal ("پرداخت -۱ تومان", Text (Resource.Id.btBuyBanoo));
			Store ();
			Assert.Equal ("سارا احمدی", Text (Resource.Id.tvTitle));
			Assert.Equal ("۰ تومان", Text (Resource.Id.tvUserAccount));
			// Prices appear in Persian digits: 150000 to buy, 50000 to renew, 250000 for two
			// months.
			Assert.Equal ("پرداخت ۱۵۰۰۰۰ تومان", Text (Resource.Id.btBuyBanoo));
			Assert.Equal ("پرداخت ۵۰۰۰۰ تومان", Text (Resource.Id.btBanooRenew));
			Assert.Equal ("پرداخت ۲۵۰۰۰۰ تومان", Text (Resource.Id.btBanooTwoMonth));
			Assert.Equal (0, View<LinearLayout> (Resource.Id.linear_access_user_icons).ChildCount);
			// The invite count arrives later than the store, so it is polled.
			Until (() => Text (Resource.Id.tvInviteCount) == "تاکنون ۰ نفر با دعوت شما به اوما پیوسته اند.");
		}

		// ---- buying and renewing: the purchase page, never a grant ----

		[Fact]
		public void BuyingOpensThePurchasePageAndTheAccountStaysUnpaid ()
		{
			SignedIn ();
			Store ();
			Tap (Resource.Id.btBuyBanoo);
			// The page URL names the user and the level; buying for two months differs only in the
			// Acces value.
			Assert.Equal (Server.Url + "/License/index/?Username=" + user + "&Acces=Banoo", Browsed);
			Tap (Resource.Id.btBanooTwoMonth);
			Assert.EndsWith ("&Acces=Banoo2", Browsed);
			Tap (Resource.Id.btBanooRenew);
			Assert.Contains ("تمدید سالانه بخش پرسش و پاسخ", Message);
			// After every tap the server still answers "0$", as for an account that has bought
			// nothing.
			Assert.Equal ("0$", Post (("Action", "GetUserAccesAndCredit"), ("SerialNumber", MainActivity.PInfo.SerialNumber)));
			using var http = new HttpClient ();
			// Fetching the purchase page directly shows its text stating that nothing is bought.
			Assert.Contains ("nothing is bought", http.GetStringAsync (Browsed).Result);
		}

		[Fact]
		public void CreditBelowThePriceTellsTheRestBeforeThePage ()
		{
			SignedIn (credit: 20000);
			Store ();
			Tap (Resource.Id.btBuyBanoo);
			// With 20000 credit against the 150000 price, the dialog asks for the remaining
			// 130000. No page opens until it is confirmed.
			Assert.Contains ("شما باید مبلغ 130000 تومان", Message);
			Assert.Null (Browsed);
			Press ();
			// Lets the positive button's handler run, so its intent is recorded before the check.
			ActivityThread.WaitIdle ();
			Assert.EndsWith ("&Acces=Banoo", Browsed);
		}

		[Fact]
		public void PaidLevelsAreNotSoldAgain ()
		{
			// An end date far ahead keeps Banoo active. DetectAccess reads it from the stored
			// profile.
			SignedIn ("Banoo:2099-01-01");
			GM.DetectAccess ("test");
			Store ();
			// The end date 2099-01-01 appears in the first access entry as ۱۴۷۷/۱۰/۱۲.
			Assert.Equal ("اوما بانو تا تاریخ ۱۴۷۷/۱۰/۱۲", View<LinearLayout> (Resource.Id.linear_access_user_icons).GetChildAt (0) is TextView t ? ActivityThread.Run (() => t.Text) : null);
			Tap (Resource.Id.btBuyBanoo);
			Assert.Contains ("فعال است، بعد از اتمام زمان", Message);
			Press ();
			Tap (Resource.Id.btBanooRenew);
			// With Banoo active, renewing leads to the ZenvariaChat purchase page.
			Assert.EndsWith ("&Acces=ZenvariaChat", Browsed);
			// Only the local profile changes here. DetectAccess must run again before the store
			// sees the chat level.
			MainActivity.PInfo.Acces = "Banoo:2099-01-01,ZenvariaChat";
			GM.DetectAccess ("test");
			Tap (Resource.Id.btBanooRenew);
			Assert.Contains ("هم اکنون اوما چت برای شما فعال است", Message);
		}

		/// <summary>
		/// One GeneralMethods instance shared by every test here for access detection.
		/// </summary>
		static readonly GeneralMethods GM = new GeneralMethods ();

		// ---- return from payment ----

		[Fact]
		public void PaymentReturnReadsAccessAndCreditFromTheServer ()
		{
			SignedIn ();
			// The level and credit are written on the server only, so the checks below prove the
			// app reads them back from it.
			Paid ("Banoo:2099-01-01", 5000);
			Until (() => ZenvariaStoreActivity.ZenvariaPrices [0] > 0);
			// Simulates the browser returning to the app through its store link, with
			// param1=bought.
			ActivityThread.Start (new Intent (Intent.ActionView, Android.Net.Uri.Parse ("drarovostore://x?param1=bought")));
			Until (() => Message?.Contains ("پرداخت شما با موفقیت انجام شد") == true);
			Assert.Equal ("۵۰۰۰ تومان", Text (Resource.Id.tvUserAccount));
			var stored = new Database ().GetTableData<PersonalInfo> (Database.dbName).Single ();
			// The device's stored profile now holds the server's level and credit.
			Assert.Equal (("Banoo:2099-01-01", 5000.0), (stored.Acces, stored.UserCredit.Value));
			Assert.True (MainActivity.BanooAccess);
			Press ();
			// Confirming the success dialog leads back to the hub.
			Until (() => ActivityThread.Current is MainActivity);
		}

		// ---- level explanation, credit dialog; the in-app browser ----

		[Fact]
		public void LevelPageOpensInTheBrowserAndLeadsBackToTheStore ()
		{
			SignedIn ();
			Store ();
			Tap (Resource.Id.frmCreadit);
			// The credit dialog shows the current credit, 0 for a new account.
			Assert.Contains ("اعتبار اومایی شما ۰ تومان است", Message);
			Press ();
			Tap (Resource.Id.btExplainBanoo);
			Assert.IsType<LoadURLActivity> (ActivityThread.Current);
			Assert.Equal ("سطح دسترسی اوما بانو", Text (Resource.Id.textViewTitle));
			Assert.Equal (Server.Url + "/landingpage/oomaappforapp", Page);
			// Waits for the page's loading dialog to close before navigating inside the browser.
			Until (() => ActivityThread.TopDialog == null);
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<Android.Webkit.WebView> (Resource.Id.webview1).LoadUrl (Server.Url + "/page/x/"));
			// Back first goes back in the browser's history to the level page rather than leaving
			// the screen.
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Assert.Equal (Server.Url + "/landingpage/oomaappforapp", Page);
			// The screen's own back button, unlike system back here, returns to the store.
			Tap (Resource.Id.imgback);
			Assert.IsType<ZenvariaStoreActivity> (ActivityThread.Current);
		}

		[Fact]
		public void BrowserLoadsNothingWithoutTheServer ()
		{
			SignedIn ();
			// Loopback port 9 makes the API unreachable. Reload is needed for the app to read the
			// changed variable.
			Environment.SetEnvironmentVariable ("ZENVARIA_API", "http://127.0.0.1:9/api");
			DraroVo.ExtraClass.ServerSettings.Reload ();
			try {
				ActivityThread.Start (new Intent (Application.Context, typeof (LoadURLActivity)).PutExtra ("URL", Server.Url + "/page/x/").PutExtra ("Title", "صفحه"));
				ActivityThread.WaitIdle ();
				Assert.Null (Page);
				Assert.Contains ("ارتباط با سرور اوما برقرار نیست، اندکی بعد دوباره سعی نمایید.", ActivityThread.Toasts);
			} finally {
				Environment.SetEnvironmentVariable ("ZENVARIA_API", Server.Url + "/api");
				DraroVo.ExtraClass.ServerSettings.Reload ();
			}
		}

		// ---- blocked access, private credit, invites ----

		[Fact]
		public void BlockedToolLeadsToTheStore ()
		{
			// Prices are cleared before signing in, so the block screen has to fetch its level
			// list itself.
			APIMethodes.oomaprices = null;
			SignedIn ();
			Tap (Resource.Id.ll_HealthTools);
			Assert.IsType<HealthToolsActivity> (ActivityThread.Current);
			Tap (Resource.Id.llChildGrowth);
			Assert.IsType<BlockAccesActivity> (ActivityThread.Current);
			Assert.Contains ("نمودارهای رشد کودک", Text (Resource.Id.tvBlockMessage));
			// The level list fills later, so the test polls until its first entry shows the chat
			// renewal at 50000.
			Until (() => ((ArrayAdapter<string>) View<ListView> (Resource.Id.lvBlockLevels).Adapter).GetItem (0) == "اوما چت (تمدید سالانه)، ۵۰۰۰۰ تومان");
			Tap (Resource.Id.btBlockStore);
			Assert.IsType<ZenvariaStoreActivity> (ActivityThread.Current);
		}

		[Fact]
		public void PrivateVisitAsksForTheMissingCreditOnThePurchasePage ()
		{
			SignedIn (credit: 10000);
			// The private-visit price is at index 3 and must be loaded before the screen opens.
			Until (() => ZenvariaStoreActivity.ZenvariaPrices [3] > 0);
			Start (typeof (AskingPrivateActivity));
			// The message sets the 60000 visit price against the user's 10000 credit.
			Assert.Contains ("هزینه هر ویزیت خصوصی ۶۰۰۰۰ تومان و اعتبار اومایی شما ۱۰۰۰۰ تومان است", Text (Resource.Id.tvAskingPrivateMessage));
			Tap (Resource.Id.btAskingPrivatePay);
			Assert.Equal (Server.Url + "/License/index/?Username=" + user + "&Acces=PrivateVisit", Browsed);
		}

		[Fact]
		public void InvitesCountFriendsWhoNamedTheUser ()
		{
			SignedIn ();
			int n = Interlocked.Increment (ref next);
			// A second account that names this user as Introducer, which should raise the invite
			// count from 0 to 1.
			Register ("friend" + n, "0937" + n.ToString ("D7"), user);
			Store ();
			Until (() => Text (Resource.Id.tvInviteCount) == "تاکنون ۱ نفر با دعوت شما به اوما پیوسته اند.");
			Tap (Resource.Id.btInviteShare);
			// The share intent's text carries the username, so friends can name it.
			Assert.Contains (user, ActivityThread.Run (() => ActivityThread.Intents.Last ().GetStringExtra (Intent.ExtraText)));
		}

		// ---- access detection: the server's string as the app reads it ----

		[Fact]
		public void AccessFollowsTheLevelsAndTheirEndDates ()
		{
			SignedIn ();
			(string acces, bool banoo, bool chat) [] cases = {
				("", false, false), ("Banoo", true, false), ("ZenvariaChat:2099-12-01", false, true), ("FullA", true, true),
				("Banoo:2000-01-01,ZenvariaChat:2099-01-01", false, true), ("Banoo2:2000-01-01", false, false),
			};
			foreach (var (acces, banoo, chat) in cases) {
				Paid (acces, 0);
				// The server call must answer "1" and load the level into PInfo before detection
				// reads it.
				Assert.Equal ("1", APIMethodes.shared.GetUserAccesAndCredit ());
				GM.DetectAccess ("test");
				Assert.Equal ((acces, banoo, chat), (MainActivity.PInfo.Acces, MainActivity.BanooAccess, MainActivity.ZenvariaChat));
			}
			// An expired level is still named with its end date, 2000-01-01 shown as ۱۳۷۸/۱۰/۱۱,
			// and inForce comes out false.
			Assert.Equal (new [] { "اوما بانو دو ماهه تا تاریخ ۱۳۷۸/۱۰/۱۱" }, GM.GetAccessNames ("Banoo2:2000-01-01", out bool inForce));
			Assert.False (inForce);
		}

		// ---- partner sites: register once, then auto-login ----

		[Theory]
		[InlineData ("diet")]
		[InlineData ("gym")]
		[InlineData ("shop")]
		public void PartnerCardSignsInOnItsSite (string card)
		{
			// Each card maps to its view id, its site path on the test server and the title shown
			// on the browser screen.
			var (id, site, title) = card switch {
				"diet" => (Resource.Id.linearLayout, "/nutrition/", "کلینیک تغذیه زیستا دایت"),
				"gym" => (Resource.Id.linearLayoutGym, "/fitness/", "باشگاه ورزشی آنلاین زیستا"),
				_ => (Resource.Id.Orange, "/shop/", "فروشگاه مادر و کودک ارکا"),
			};
			SignedIn ();
			// The same card is opened twice. Both visits must end on a page with a fresh
			// 32-hex-digit auto-login code.
			for (int i = 0; i < 2; i++) {
				Tap (id);
				Until (() => ActivityThread.Current is LoadURLActivity && ActivityThread.TopDialog == null);
				Assert.Equal (title, Text (Resource.Id.textViewTitle));
				Assert.Matches ("^" + Server.Url + site + "\\?autologin_code=[0-9a-f]{32}$", Page);
				using (var http = new HttpClient ())
					Assert.Contains ("Signed in as سارا احمدی (" + user + ")", http.GetStringAsync (Page).Result);
				Tap (Resource.Id.llback);
				Assert.IsType<MainActivity> (ActivityThread.Current);
			}
			ActivityThread.Run (() => { // the waiting dialog cancelled at once: the hub closes and no page opens
				ActivityThread.Current.FindViewById (id).PerformClick ();
				ActivityThread.TopDialog.Cancel ();
			});
			ActivityThread.WaitIdle ();
			Assert.DoesNotContain (ActivityThread.Stack, a => a is LoadURLActivity && !a.IsFinishing);
			// The concatenated Pass values equal a single MD5 of the password only when exactly
			// one row exists, so the second visit did not register again. Trimming "/nutrition/"
			// gives the site value "nutrition".
			Assert.Equal ("pass123".CreateMD5 (), Sql ("SELECT group_concat(Pass) FROM partner_users WHERE UserName=@u AND site=@s", ("@s", site.Trim ('/'))));
		}

		[Fact]
		public void SiteDownTellsSo ()
		{
			SignedIn ();
			// Only the nutrition site is pointed at the dead port; the finally block clears the
			// variable again.
			Environment.SetEnvironmentVariable ("ZENVARIA_SITE_NUTRITION", "http://127.0.0.1:9");
			try {
				Tap (Resource.Id.linearLayout);
				// The failure is shown as a toast once the waiting dialog closes, and the hub
				// stays current.
				Until (() => ActivityThread.Toasts.Contains ("ارتباط با سرور زیستا دایت برقرار نشد.") && ActivityThread.TopDialog == null);
				Assert.IsType<MainActivity> (ActivityThread.Current);
			} finally {
				Environment.SetEnvironmentVariable ("ZENVARIA_SITE_NUTRITION", null);
			}
		}

		// ---- new clothes ----

		[Fact]
		public void NewClothOpensItsProductPageSignedIn ()
		{
			SignedIn ();
			var clothes = new List<Cloth> { new Cloth { ClothID = 41, ClothName = "سرهمی نوزاد", Price = 185000 } };
			ActivityThread.Run (() => {
				// One bitmap is supplied for the single cloth before the dialog is shown.
				NewClothesDialogFragment.Bitmaps = new [] { Bitmap.CreateBitmap (20, 20, Bitmap.Config.Argb8888) };
				new NewClothesDialogFragment (ActivityThread.Current, clothes).Show (((MainActivity) ActivityThread.Current).SupportFragmentManager, "clothes");
			});
			ActivityThread.WaitIdle ();
			var cell = ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<LinearLayout> (Resource.Id.ll).GetChildAt (0));
			Assert.Equal ("۱۸۵۰۰۰ تومان", ActivityThread.Run (() => cell.FindViewById<TextView> (Resource.Id._tvClothPrice).Text));
			ActivityThread.Run (() => { // the row laid out again: the cell is detached and attached once more
				var row = (Android.Views.ViewGroup) cell.Parent;
				row.RemoveView (cell);
				row.AddView (cell);
				// The click comes after the reattach, so the image's handler still has to open the
				// page.
				cell.FindViewById (Resource.Id._imgCloth).PerformClick ();
			});
			Until (() => ActivityThread.Current is LoadURLActivity);
			// The product page URL carries the cloth's ClothID, 41, along with an auto-login code.
			Assert.Matches ("^" + Server.Url + "/shop/\\?p=41&autologin_code=[0-9a-f]{32}$", Page);
			Tap (Resource.Id.llback);
			Assert.IsType<MainActivity> (ActivityThread.Current);
			// Coming back from the product page leaves no dialog over the hub.
			Assert.Null (ActivityThread.TopDialog);
		}
	}
}
