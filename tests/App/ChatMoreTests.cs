// The question chat's other jobs (J84–J103 not in ChatTests): voice, pictures, the bubble menu, background, likes, profile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Android.App;
using Android.Widget;
using DraroVo.Models;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	public class ChatMoreTests : AppTest
	{
		static int next = (Environment.TickCount & 0xFFFF) + 170000;

		public ChatMoreTests (ServerFixture server) : base (server) { }

		// ---- helpers (as in ChatTests) ----

		string Post (params (string key, string value) [] fields)
		{
			using var http = new HttpClient ();
			var form = new FormUrlEncodedContent (fields.Select (f => new KeyValuePair<string, string> (f.key, f.value)).Append (new KeyValuePair<string, string> ("api_key", global::Server.ZenvariaServer.ApiKey)));
			return http.PostAsync (Server.Url + "/api", form).Result.Content.ReadAsStringAsync ().Result.Trim ();
		}

		/// <summary>A new activated account on the server; paid (level ZenvariaChat) only by writing the server's table.</summary>
		PersonalInfo Account (bool paid, string acces = "ZenvariaChat")
		{
			int n = Interlocked.Increment (ref next);
			string mobile = "0936" + n.ToString ("D7");
			var form = new [] { ("Username", "chat" + n), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "مریم"), ("Lastname", "کاظمی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", "phone" + n), ("Device", "Android") };
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			var p = JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ()));
			var info = new PersonalInfo { ID = (int) p ["ID"], UserName = "chat" + n, FirstName = "مریم", SerialNumber = (string) p ["SerialNumber"], Status = 1,
				PregnancyStartDay = DateTime.Today.AddDays (-90), Acces = paid ? acces : "" };
			if (paid)
				Sql ("UPDATE users SET Acces=$1 WHERE id=$0", info.ID, acces);
			return info;
		}

		object Sql (string sql, params object [] args)
		{
			using var cn = new SqliteConnection ("Data Source=" + Path.Combine (Server.DataDir, "server", "zenvaria.db") + ";Pooling=False");
			cn.Open ();
			var cmd = cn.CreateCommand ();
			cmd.CommandText = sql;
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue ("$" + i, args [i]);
			return cmd.ExecuteScalar ();
		}

		/// <summary>The account's profile on this device, then the hub's Ask tab.</summary>
		static QuestionsActivity OpenQuestions (PersonalInfo me)
		{
			new Database ().InsertOrUpdateTable (me, Database.dbName);
			MainActivity.PInfo = null;
			Launch ();
			Tap (Resource.Id.ll_Ask);
			Until (() => ActivityThread.Current is QuestionsActivity);
			return (QuestionsActivity) ActivityThread.Current;
		}

		string AskOnServer (PersonalInfo who, string title, string type = "common", string category = "بارداری")
			=> Post (("Action", "AddQuestion"), ("SerialNumber", who.SerialNumber), ("Title", title), ("Body", "متن کامل سوال برای آزمون"),
				("Tags", "کمردرد"), ("Type", type), ("Category", category), ("BlockUsers", "no"));

		static void Until (Func<bool> done)
		{
			for (int i = 0; i < 150 && !ActivityThread.Run (done); i++)
				ActivityThread.Wait (100);
			Assert.True (ActivityThread.Run (done), "the screen did not change");
		}

		static string Text (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById<TextView> (id).Text);
		static bool Toasted (string text) => ActivityThread.Toasts.Any (t => t.Contains (text));

		static void FillAsk (string title, string body, params string [] keywords)
		{
			Tap (Resource.Id.btAskQuestion);
			ActivityThread.Run (() => {
				var a = ActivityThread.Current;
				a.FindViewById<RadioButton> (Resource.Id.rbMedical).Checked = true;
				a.FindViewById<Spinner> (Resource.Id.spinnerCategory).SetSelection (0);
				a.FindViewById<TextView> (Resource.Id.EtAskTitle).Text = title;
				a.FindViewById<TextView> (Resource.Id.etAskDefinition).Text = body;
			});
			foreach (var k in keywords) {
				Type (Resource.Id.etKeyword, k);
				Tap (Resource.Id.btKeyword);
			}
		}

		static List<string> Rows () => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView> (Resource.Id.recycleViewQuestion);
			list.LayoutRows ();
			return Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<TextView> (Resource.Id.txtTitleQuestion)?.Text).Where (t => t != null).ToList ();
		});

		static void OpenRow (string title) => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView> (Resource.Id.recycleViewQuestion);
			Enumerable.Range (0, list.ChildCount).Select (list.GetChildAt).First (v => v.FindViewById<TextView> (Resource.Id.txtTitleQuestion)?.Text == title).PerformClick ();
		});

		/// <summary>The first shown view of that id in the chat's rows (each row is a child of the list).</summary>
		static T InRows<T> (int id) where T : Android.Views.View => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listviewQuestions);
			list.LayoutRows ();
			return Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<T> (id))
				.FirstOrDefault (v => v != null && v.Visibility == Android.Views.ViewStates.Visible && (v.Parent as Android.Views.View)?.Visibility != Android.Views.ViewStates.Gone);
		});

		static List<string> Messages () => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listviewQuestions);
			list.LayoutRows ();
			return Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<TextView> (Resource.Id.LinMaintxtmessage))
				.Where (t => t != null && t.Visibility == Android.Views.ViewStates.Visible).Select (t => t.Text).ToList ();
		});

		/// <summary>A paid account's own common question, opened in its chat.</summary>
		(PersonalInfo me, int qid) OpenOwnChat (string about)
		{
			var me = Account (true);
			string title = about + " " + me.ID;
			int qid = int.Parse (AskOnServer (me, title));
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity && Text (Resource.Id.tvtitle) == title);
			return (me, qid);
		}

		static void Touch (Android.Views.MotionEventActions action, float x) => ActivityThread.Run (() =>
			ActivityThread.Current.FindViewById<Com.Devlomi.RecordViewLib.RecordButton> (Resource.Id.recordButton).OnTouchEvent (Android.Views.MotionEvent.Obtain (0, 0, action, x, 0, 0)));

		// ---- J95 voice ----

		[Fact]
		public void AHeldRecordButtonSendsAVoiceAndAShortPressSendsNothing ()
		{
			var (me, qid) = OpenOwnChat ("سوال درباره لگد زدن جنین");
			Touch (Android.Views.MotionEventActions.Down, 500);
			ActivityThread.Wait (300);
			Touch (Android.Views.MotionEventActions.Up, 500);
			ActivityThread.Wait (500);
			Touch (Android.Views.MotionEventActions.Down, 500);
			ActivityThread.Wait (1300);
			Touch (Android.Views.MotionEventActions.Up, 500);
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0 AND Body LIKE 'voice:%'", me.ID) == 1);
			Assert.EndsWith ("0:01", (string) Sql ("SELECT Body FROM answers WHERE user_id=$0", me.ID));
		}

		// ---- J97 pictures ----

		[Fact]
		public void APickedPictureWithACaptionIsSentToTheChat ()
		{
			var (me, qid) = OpenOwnChat ("سوال درباره لک پوستی");
			string jpg = Path.Combine (Server.DataDir, "pic" + me.ID + ".jpg");
			using (var bmp = Android.Graphics.Bitmap.CreateBitmap (1600, 800, Android.Graphics.Bitmap.Config.Argb8888))
			using (var s = File.Create (jpg))
				bmp.Compress (Android.Graphics.Bitmap.CompressFormat.Jpeg, 90, s);
			Tap (Resource.Id.imgAttach);
			Until (() => ActivityThread.Current is SendImageActivity);
			Assert.True (ActivityThread.Pick (jpg));
			Type (Resource.Id.etText, "این لک روی گونه است");
			Tap (Resource.Id.btSend);
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0 AND Body LIKE 'imgSource:%'", me.ID) == 1);
			Assert.EndsWith ("|~|این لک روی گونه است", (string) Sql ("SELECT Body FROM answers WHERE user_id=$0", me.ID));
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
		}

		// ---- J98 the bubble menu ----

		static void Menu (string bubble, int item)
		{
			ActivityThread.Run (() => {
				var list = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listviewQuestions);
				list.LayoutRows ();
				Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<TextView> (Resource.Id.LinMaintxtmessage))
					.Last (t => t != null && t.Visibility == Android.Views.ViewStates.Visible && t.Text == bubble).PerformLongClick ();
			});
			Until (() => ActivityThread.TopDialog?.FindViewById (item) != null);
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById (item).PerformClick ());
		}

		[Fact]
		public void TheBubbleMenuCopiesRepliesAndDeletes ()
		{
			var (me, qid) = OpenOwnChat ("سوال درباره سرگیجه صبحگاهی");
			Type (Resource.Id.etText, "پیام اول");
			Tap (Resource.Id.imgSend);
			Until (() => Messages ().Contains ("پیام اول"));
			Menu ("پیام اول", Resource.Id.tvCopy);
			Until (() => Toasted ("پاسخ کپی شد"));
			Menu ("پیام اول", Resource.Id.tvreply);
			Type (Resource.Id.etText, "پیام دوم");
			Tap (Resource.Id.imgSend);
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE Body='پیام دوم' AND ParentId=(SELECT id FROM answers WHERE Body='پیام اول' AND user_id=$0)", me.ID) == 1);
			Until (() => Messages ().Contains ("پیام دوم"));
			Menu ("پیام دوم", Resource.Id.tvdelete);
			Until (() => ActivityThread.TopDialog?.FindViewById<Button> (Android.Resource.Id.Button1) != null);
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Android.Resource.Id.Button1).PerformClick ());
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0", me.ID) == 1);
			Until (() => !Messages ().Contains ("پیام دوم"));
		}

		// ---- J89 chat background ----

		[Fact]
		public void AChosenWallpaperBecomesTheChatBackgroundAndTheButtonThenOpensIt ()
		{
			OpenQuestions (Account (false));
			Tap (Resource.Id.BtBackground);
			Until (() => ActivityThread.Current is WallpapersActivity);
			Func<Android.Views.View> first = () => ActivityThread.Run (() => {
				var l = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listview1);
				l?.LayoutRows ();
				return l?.ChildCount > 0 ? l.GetChildAt (0).FindViewById (Resource.Id.imageview1) : null;
			});
			Until (() => first () != null);
			ActivityThread.Run (() => first ().PerformClick ());
			Until (() => ActivityThread.Current is SetBackgroundActivity);
			string files = Application.Context.FilesDir.AbsolutePath;
			Assert.Equal (Path.Combine (files, "temp.jpg"), ActivityThread.Current.Intent.GetStringExtra ("ImagePath"));
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Current is QuestionsActivity && Toasted ("پس زمینه گفتگوها تنظیم شد"));
			Assert.True (File.Exists (Path.Combine (files, "oomabackground.jpg")));
			Tap (Resource.Id.BtBackground);
			Until (() => ActivityThread.Current is SetBackgroundActivity);
		}

		// ---- J99 who liked ----

		[Fact]
		public void WhoLikedAnAnswerIsListedInADialogThatCloses ()
		{
			var other = Account (false);
			var me = Account (true);
			string title = "سوال درباره ویتامین بارداری " + me.ID, qid = AskOnServer (me, title);
			string aid = Post (("Action", "AddAnswerWithReply"), ("SerialNumber", other.SerialNumber), ("Question_id", qid), ("Body", "اسید فولیک"), ("QuestionType", "common"));
			foreach (var who in new [] { me, other, me })
				Post (("Action", "IncreaseLikeAnswer"), ("SerialNumber", who.SerialNumber), ("AnswerId", aid));
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			Until (() => InRows<ImageView> (Resource.Id.btnfindLikeChatThier) != null);
			ActivityThread.Run (() => InRows<ImageView> (Resource.Id.btnfindLikeChatThier).PerformClick ());
			Until (() => ActivityThread.TopDialog?.FindViewById<TextView> (Resource.Id.textView1)?.Text == "اومایی هایی که پسندیدند!");
			Until (() => ActivityThread.Run (() => { var l = ActivityThread.TopDialog.FindViewById<ListView> (Resource.Id._listview); l.LayoutRows (); return l.ChildCount == 1; }));
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Resource.Id.bt1).PerformClick ());
			Until (() => ActivityThread.TopDialog == null);
		}

		// ---- J102 the questioner's profile ----

		[Fact]
		public void TheQuestionersPhotoOpensHerProfile ()
		{
			var asker = Account (false);
			var me = Account (true);
			string title = "سوال درباره خواب در بارداری " + me.ID;
			AskOnServer (asker, title);
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity && Text (Resource.Id.tvtitle) == title);
			Until (() => Text (Resource.Id.tvname).Contains ("مریم"));
			Tap (Resource.Id.chatroomimgphoto);
			Until (() => ActivityThread.Current is ProfileVisitActivity);
			Assert.Equal (asker.ID, ActivityThread.Current.Intent.GetIntExtra ("UserId", 0));
			Until (() => Text (Resource.Id.tvProfileVisitUsername) == asker.UserName);
		}

		// ---- J94 stickers ----

		[Fact]
		public void ADownloadedStickerIsSentWithADoubleTap ()
		{
			var me = Account (true, "ZenvariaChat,Banoo");
			string title = "سوال درباره استیکر " + me.ID;
			AskOnServer (me, title);
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity && Text (Resource.Id.tvtitle) == title);
			Tap (Resource.Id.imgsticker);
			Until (() => View<LinearLayout> (Resource.Id.linearstickerCat).ChildCount > 1);
			ActivityThread.Run (() => View<LinearLayout> (Resource.Id.linearstickerCat).GetChildAt (1).PerformClick ());
			Tap (Resource.Id.btDownload);
			Until (() => Toasted ("استیکرها با موفقیت از سرور اوما بارگذاری شد"));
			Tap (Resource.Id.imgsticker);
			Until (() => View<LinearLayout> (Resource.Id.linearstickerCat).ChildCount > 1);
			ActivityThread.Run (() => View<LinearLayout> (Resource.Id.linearstickerCat).GetChildAt (1).PerformClick ());
			Until (() => ActivityThread.Run (() => { var l = View<ListView> (Resource.Id.lvstickers); l.LayoutRows (); return l.ChildCount > 0; }));
			for (int i = 0; i < 2; i++)
				ActivityThread.Run (() => View<ListView> (Resource.Id.lvstickers).GetChildAt (0).FindViewById (Resource.Id.imv1).PerformClick ());
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0 AND Body LIKE 'stk:%'", me.ID) == 1);
			Until (() => new Database ().GetTableData<Sticker> (Database.dbName).Count (k => k.LastUsed > DateTime.Today) == 1);
		}

		// ---- J88 notification permission ----

		[Fact]
		public void TheNotificationHelperSaysEverythingIsAllowedWhenItIs ()
		{
			OpenQuestions (Account (false));
			Tap (Resource.Id.BtBattry);
			Until (() => ActivityThread.TopDialog?.FindViewById<TextView> (Android.Resource.Id.Message)?.Text.Contains ("پیش از این اجازه کامل") == true);
		}
	}
}
