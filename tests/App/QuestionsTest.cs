// What the question and chat tests share: accounts and questions made on the server, the questions screen and the chat's rows.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Widget;
using DraroVo.Models;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	/// <summary>
	/// Shared by the question and chat tests. Each account comes from the static counter below, so
	/// every test gets a new user on the same server.
	/// </summary>
	public abstract class QuestionsTest : AppTest
	{
		/// <summary>
		/// Starts at 70000 plus the low 16 bits of TickCount, so runs started at different times
		/// start from different numbers. The range is 70000 to 135535, and D7 always gives seven
		/// digits: 70001 becomes mobile "09360070001" and user "chat70001".
		/// </summary>
		static int next = (Environment.TickCount & 0xFFFF) + 70000;

		protected QuestionsTest (ServerFixture server) : base (server) { }

		/// <summary>A new activated account on the server; paid (level ZenvariaChat) only by writing the server's table.</summary>
		protected PersonalInfo Account (bool paid, string acces = "ZenvariaChat")
		{
			// Interlocked keeps each number unique even when tests on several threads make
			// accounts at once.
			int n = Interlocked.Increment (ref next);
			string mobile = "0936" + n.ToString ("D7");
			var form = new [] { ("Username", "chat" + n), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "مریم"), ("Lastname", "کاظمی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", "phone" + n), ("Device", "Android") };
			// Registration must answer "4" before the validation step. The validation step takes
			// the code the fixture reports for this mobile.
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			// The validation reply carries the ID and the SerialNumber. AskOnServer and the Sql
			// update both depend on them later.
			var p = JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ()));
			// Acces on the local profile matches what the server is given below, so the device and
			// the server agree on the level.
			var info = new PersonalInfo { ID = (int) p ["ID"], UserName = "chat" + n, FirstName = "مریم", SerialNumber = (string) p ["SerialNumber"], Status = 1,
				PregnancyStartDay = DateTime.Today.AddDays (-90), Acces = paid ? acces : "" };
			if (paid)
				Sql ("UPDATE users SET Acces=$1 WHERE id=$0", info.ID, acces);
			return info;
		}

		protected object Sql (string sql, params object [] args)
		{
			// Pooling=False means disposing the connection really closes the database file after
			// each call.
			using var cn = new SqliteConnection ("Data Source=" + Path.Combine (Server.DataDir, "server", "zenvaria.db") + ";Pooling=False");
			cn.Open ();
			var cmd = cn.CreateCommand ();
			cmd.CommandText = sql;
			// Arguments are bound by position as $0, $1 and so on, so the SQL text must use
			// exactly those names.
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue ("$" + i, args [i]);
			// Returns the first column of the first row, or null for a statement such as UPDATE
			// that yields no rows.
			return cmd.ExecuteScalar ();
		}

		/// <summary>The account's profile on this device, then the hub's Ask tab.</summary>
		protected static QuestionsActivity OpenQuestions (PersonalInfo me)
		{
			// The profile must be stored before Launch. Clearing the static PInfo keeps an earlier
			// test's profile out of memory.
			new Database ().InsertOrUpdateTable (me, Database.dbName);
			MainActivity.PInfo = null;
			Launch ();
			Tap (Resource.Id.ll_Ask);
			// The tap only starts the switch of screens, so this waits until QuestionsActivity is
			// current before returning it.
			Until (() => ActivityThread.Current is QuestionsActivity);
			return (QuestionsActivity) ActivityThread.Current;
		}

		/// <summary>
		/// Returns the server's raw reply. The SerialNumber must come from Account, because the
		/// server knows no other.
		/// </summary>
		protected string AskOnServer (PersonalInfo who, string title, string type = "common", string category = "بارداری")
			=> Post (("Action", "AddQuestion"), ("SerialNumber", who.SerialNumber), ("Title", title), ("Body", "متن کامل سوال برای آزمون"),
				("Tags", "کمردرد"), ("Type", type), ("Category", category), ("BlockUsers", "no"));

		/// <summary>The user flips a switch once no loading dialog covers the screen (a list or chat loading behind it), and again when a busy chat turned it back.</summary>
		protected static void Flip (int id, bool on) => Until (() => {
			// Each poll behaves in one of three ways. If a dialog is up it leaves the switch alone
			// and returns false. If there is no dialog and the switch already matches, it returns
			// true. If there is no dialog and the switch does not match, it sets it and returns
			// false, so the next poll sets it again if the app turned it back.
			var s = ActivityThread.Current.FindViewById<CompoundButton> (id);
			if (ActivityThread.TopDialog != null || s.Checked == on)
				return ActivityThread.TopDialog == null;
			s.Checked = on;
			return false;
		});

		/// <summary>
		/// Matches a substring of any toast recorded so far, not only the last one.
		/// </summary>
		protected static bool Toasted (string text) => ActivityThread.Toasts.Any (t => t.Contains (text));

		protected static void FillAsk (string title, string body, params string [] keywords)
		{
			Tap (Resource.Id.btAskQuestion);
			// All four fields are set in one run on the UI thread: the medical type, the first
			// category, the title and the body.
			ActivityThread.Run (() => {
				var a = ActivityThread.Current;
				a.FindViewById<RadioButton> (Resource.Id.rbMedical).Checked = true;
				a.FindViewById<Spinner> (Resource.Id.spinnerCategory).SetSelection (0);
				a.FindViewById<TextView> (Resource.Id.EtAskTitle).Text = title;
				a.FindViewById<TextView> (Resource.Id.etAskDefinition).Text = body;
			});
			// Each keyword is typed and then added with its own tap, in the given order.
			foreach (var k in keywords) {
				Type (Resource.Id.etKeyword, k);
				Tap (Resource.Id.btKeyword);
			}
		}

		protected static List<string> Rows () => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView> (Resource.Id.recycleViewQuestion);
			// Laying out first binds the rows. Only the children currently attached are read, not
			// every item in the adapter.
			list.LayoutRows ();
			// Children without a title view are skipped rather than giving null entries.
			return Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<TextView> (Resource.Id.txtTitleQuestion)?.Text).Where (t => t != null).ToList ();
		});

		protected static void OpenRow (string title) => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView> (Resource.Id.recycleViewQuestion);
			// First throws when no attached row has exactly that title, which fails the test.
			Enumerable.Range (0, list.ChildCount).Select (list.GetChildAt).First (v => v.FindViewById<TextView> (Resource.Id.txtTitleQuestion)?.Text == title).PerformClick ();
		});

		/// <summary>The first shown view of that id in the chat's rows (each row is a child of the list).</summary>
		protected static T InRows<T> (int id) where T : Android.Views.View => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listviewQuestions);
			list.LayoutRows ();
			// Returns null when no attached row has that view visible inside a parent that is not
			// gone.
			return Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<T> (id))
				.FirstOrDefault (v => v != null && v.Visibility == Android.Views.ViewStates.Visible && (v.Parent as Android.Views.View)?.Visibility != Android.Views.ViewStates.Gone);
		});

		protected static List<string> Messages () => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listviewQuestions);
			list.LayoutRows ();
			// Only visible message texts are kept, in the order of the list's children.
			return Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<TextView> (Resource.Id.LinMaintxtmessage))
				.Where (t => t != null && t.Visibility == Android.Views.ViewStates.Visible).Select (t => t.Text).ToList ();
		});
	}
}
