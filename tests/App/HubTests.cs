// Jobs J20-J31 and J128-J132 (docs/jobs.md §3 and the update/contact lines): the hub and its cards,
// the profile form and its sync, the profile photo and "about me", the bottom tabs, a visited
// profile, contact us with the update check, the settings refresh and the connectivity notice.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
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
		static int next = (Environment.TickCount & 0xFFFF) + 50000;
		readonly GeneralMethods GM = new GeneralMethods ();

		public HubTests (ServerFixture server) : base (server) { }

		// ---- helpers ----

		string Post (params (string key, string value) [] fields)
		{
			using var http = new HttpClient ();
			var form = new FormUrlEncodedContent (fields.Select (f => new KeyValuePair<string, string> (f.key, f.value)).Append (new KeyValuePair<string, string> ("api_key", global::Server.ZenvariaServer.ApiKey)));
			return http.PostAsync (Server.Url + "/api", form).Result.Content.ReadAsStringAsync ().Result.Trim ();
		}

		static string AndroidId => Android.Provider.Settings.Secure.GetString (Application.Context.ContentResolver, "android_id");

		/// <summary>An activated account on this device, stored as the app stores it after the code; returns the profile.</summary>
		PersonalInfo SignedIn (byte? status, string androidId = null)
		{
			int n = Interlocked.Increment (ref next);
			string user = "hub" + n, mobile = "0936" + n.ToString ("D7");
			var form = new [] { ("Username", user), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "سارا"), ("Lastname", "احمدی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", androidId ?? AndroidId), ("Device", "Android") };
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			var p = JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ()));
			var info = new PersonalInfo { ID = (int) p ["ID"], UserName = user, Mobile = mobile, Password = "pass123", FirstName = "سارا", LastName = "احمدی",
				SerialNumber = (string) p ["SerialNumber"], ModifiedDate = (DateTime) p ["ModifiedDate"], Status = status, BirthDay = new DateTime (1990, 5, 5) };
			if (status == 1)
				info.PregnancyStartDay = DateTime.Today.AddDays (-70);
			new Database ().InsertOrUpdateTable (info, Database.dbName);
			return info;
		}

		static void Until (Func<bool> done)
		{
			for (int i = 0; i < 150 && !ActivityThread.Run (done); i++)
				ActivityThread.Wait (100);
			Assert.True (ActivityThread.Run (done), "the screen did not change");
		}

		static string Text (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById<TextView> (id).Text);
		static ViewStates Shown (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById (id).Visibility);
		static PersonalInfo Stored () => new Database ().GetTableData<PersonalInfo> (Database.dbName).Single ();
		static T Frag<T> (string tag) where T : AndroidX.Fragment.App.Fragment
			=> ActivityThread.Run (() => ((AndroidX.AppCompat.App.AppCompatActivity) ActivityThread.Current).SupportFragmentManager.FindFragmentByTag (tag) as T);

		static void Select (int spinner, int position)
		{
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<Spinner> (spinner).SetSelection (position));
			ActivityThread.WaitIdle ();
		}

		/// <summary>Picks a Persian date in the three spinners of day, month and year.</summary>
		void SelectDate (int day, int month, int year, DateTime date)
		{
			Assert.True (GM.DatetimeToPersian (date, out int d, out int m, out int y));
			Select (day, d - 1);
			Select (month, m - 1);
			int pos = ActivityThread.Run (() => ((HintAdapter) ActivityThread.Current.FindViewById<Spinner> (year).Adapter).GetPosition (FormatHelper.toPersianNumber (y.ToString ())));
			Select (year, pos);
		}

		static void ClickDialog (string button)
		{
			var d = ActivityThread.Run (() => ActivityThread.TopDialog);
			var b = ActivityThread.Run (() => new [] { Android.Resource.Id.Button1, Android.Resource.Id.Button2, Android.Resource.Id.Button3 }
				.Select (id => d.FindViewById<Button> (id)).First (x => x.Text == button));
			ActivityThread.Run (() => b.PerformClick ());
			ActivityThread.WaitIdle ();
		}

		static string DialogText => ActivityThread.Run (() => ActivityThread.TopDialog?.MessageText);

		/// <summary>The hub after its first layout (the form's first spinner reports are over).</summary>
		static MainActivity Hub ()
		{
			var shown = Launch ();
			Assert.True (shown is MainActivity, shown?.GetType () + " " + string.Join (",", ActivityThread.Stack.Select (a => a.GetType ().Name)) + string.Join ("\n", ActivityThread.Errors));
			var hub = (MainActivity) shown;
			ActivityThread.Wait (700);
			ActivityThread.WaitIdle ();
			return hub;
		}

		// ---- J20 hub ----

		[Fact]
		public void HubShowsTheCardOfTheStatusAndItsParts ()
		{
			SignedIn (1);
			Hub ();
			Assert.IsType<PregnancyMainFragment> (Frag<AndroidX.Fragment.App.Fragment> ("StatusCard"));
			Assert.NotNull (Frag<InfoFragment> ("MainInfo"));
			Assert.True (new [] { "Diet", "Gym", "Shopping", "ToolbarMain" }.All (t => Frag<AndroidX.Fragment.App.Fragment> (t) != null));
			Assert.True (MainActivity.allowFragment && MainActivity.dpWidth > 0);
			Assert.Empty (ActivityThread.Errors);
		}

		// ---- J21 first-time profile ----

		[Fact]
		public void ProfileWithoutStatusIsAskedOnceThenTheHubOpens ()
		{
			SignedIn (null);
			Assert.IsType<InfoActivity> (Launch ());
			ActivityThread.Wait (700);
			Assert.NotNull (Frag<InfoFragment> ("InfoActivation"));
			Select (Resource.Id.spinnerStatus, 0);
			Tap (Resource.Id.btConfirmInfo);
			Until (() => ActivityThread.Current is MainActivity);
			Assert.Equal ((byte?) 0, Stored ().Status);
			Assert.IsType<MenstrualFragment> (Frag<AndroidX.Fragment.App.Fragment> ("StatusCard"));
		}
	}
}
