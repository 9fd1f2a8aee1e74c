// The rest of the question chat, what ChatTests leaves: the private visit, voice, pictures, the bubble menu, background, likes,
// profile, stickers, the notification helper and the question calls that no screen makes.
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using DraroVo.classes;
using DraroVo.Models;
using Xunit;

namespace DraroVo.Tests
{
	/// <summary>
	/// Exercises the chat features through the question-screen helpers. Accounts, questions,
	/// answers and likes are created on the server with Account, AskOnServer and Post. The app then
	/// opens them, and outcomes are checked by querying the server's answers table with Sql, by
	/// toasts, and by the activity or dialog in front. Most checks use Until on a condition, not a
	/// fixed delay. OpenOwnChat prepares the common starting point: a paid user's own question
	/// opened in AnswerVoiceActivity.
	/// </summary>
	public class ChatMoreTests : QuestionsTest
	{
		public ChatMoreTests (ServerFixture server) : base (server) { }

		// ---- helpers ----

		/// <summary>A paid account's own question, with her own answer of ten minutes ago if given, opened in its chat.</summary>
		(PersonalInfo me, int qid) OpenOwnChat (string about, string oldAnswer = null, string type = "common", string acces = "ZenvariaChat")
		{
			var me = Account (true, acces);
			// Appending the user's ID makes the title unique, so Rows().Contains matches only this
			// test's question.
			string title = about + " " + me.ID;
			int qid = int.Parse (AskOnServer (me, title, type));
			// Post returns the new answer's id, which Sql substitutes for $0. That answer's
			// CreatedDate is then set back ten minutes, putting it past the deletion window tested
			// below.
			if (oldAnswer != null)
				Sql ("UPDATE answers SET CreatedDate=strftime('%Y-%m-%dT%H:%M:%S','now','localtime','-10 minutes') WHERE id=$0",
					Post (("Action", "AddAnswerWithReply"), ("SerialNumber", me.SerialNumber), ("Question_id", qid.ToString ()), ("Body", oldAnswer), ("QuestionType", "common")));
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			// Waits until the chat screen is in front and shows this question's title.
			Until (() => ActivityThread.Current is AnswerVoiceActivity && Text (Resource.Id.tvtitle) == title);
			return (me, qid);
		}

		/// <summary>
		/// Builds a MotionEvent at (x, 0) and feeds it straight to the record button's
		/// OnTouchEvent, on the UI thread.
		/// </summary>
		static void Touch (Android.Views.MotionEventActions action, float x) => ActivityThread.Run (() =>
			ActivityThread.Current.FindViewById<Com.Devlomi.RecordViewLib.RecordButton> (Resource.Id.recordButton).OnTouchEvent (Android.Views.MotionEvent.Obtain (0, 0, action, x, 0, 0)));

		// ---- voice ----

		[Fact]
		public void AHeldRecordButtonSendsAVoiceAndAShortPressSendsNothing ()
		{
			var (me, qid) = OpenOwnChat ("سوال درباره لگد زدن جنین");
			// The first press is held for 300 ms and the second for 1300 ms. Only one voice answer
			// may reach the server.
			Touch (Android.Views.MotionEventActions.Down, 500);
			ActivityThread.Wait (300);
			Touch (Android.Views.MotionEventActions.Up, 500);
			ActivityThread.Wait (500);
			Touch (Android.Views.MotionEventActions.Down, 500);
			ActivityThread.Wait (1300);
			Touch (Android.Views.MotionEventActions.Up, 500);
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0 AND Body LIKE 'voice:%'", me.ID) == 1);
			// The voice body ends with its duration, 0:01 for the longer hold.
			Assert.EndsWith ("0:01", (string) Sql ("SELECT Body FROM answers WHERE user_id=$0", me.ID));
		}

		// ---- pictures ----

		[Fact]
		public void APickedPictureWithACaptionIsSentToTheChat ()
		{
			var (me, qid) = OpenOwnChat ("سوال درباره لک پوستی");
			// A 1600x800 JPEG at quality 90 is written into the server's data directory so that
			// the picker can return it.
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
			// The caption follows the image reference after the |~| separator.
			Assert.EndsWith ("|~|این لک روی گونه است", (string) Sql ("SELECT Body FROM answers WHERE user_id=$0", me.ID));
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
		}

		// ---- the bubble menu ----

		static void Menu (string bubble, int item)
		{
			ActivityThread.Run (() => {
				var list = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listviewQuestions);
				// Rows are laid out first so that their child views exist. Last picks the newest
				// visible bubble whose text matches exactly.
				list.LayoutRows ();
				Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<TextView> (Resource.Id.LinMaintxtmessage))
					.Last (t => t != null && t.Visibility == Android.Views.ViewStates.Visible && t.Text == bubble).PerformLongClick ();
			});
			// The menu appears asynchronously, so the item is clicked only once it exists in the
			// top dialog.
			Until (() => ActivityThread.TopDialog?.FindViewById (item) != null);
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById (item).PerformClick ());
		}

		[Fact]
		public void TheBubbleMenuCopiesRepliesAndDeletes ()
		{
			var (me, qid) = OpenOwnChat ("سوال درباره سرگیجه صبحگاهی", "پیام قدیمی");
			Until (() => Messages ().Contains ("پیام قدیمی"));
			// The old answer is ten minutes old, so deleting it is refused with the seven-minute
			// toast.
			Menu ("پیام قدیمی", Resource.Id.tvdelete);
			Until (() => Toasted ("تنها 7 دقیقه فرصت پاک کردن پیام دارید"));
			Type (Resource.Id.etText, "پیام اول");
			Tap (Resource.Id.imgSend);
			Until (() => Messages ().Contains ("پیام اول"));
			Menu ("پیام اول", Resource.Id.tvCopy);
			Until (() => Toasted ("پاسخ کپی شد"));
			Menu ("پیام اول", Resource.Id.tvreply);
			Type (Resource.Id.etText, "پیام دوم");
			Tap (Resource.Id.imgSend);
			// The reply's ParentId must be the id of the message it replies to.
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE Body='پیام دوم' AND ParentId=(SELECT id FROM answers WHERE Body='پیام اول' AND user_id=$0)", me.ID) == 1);
			Until (() => Messages ().Contains ("پیام دوم"));
			Menu ("پیام دوم", Resource.Id.tvdelete);
			// Deleting the fresh reply asks for confirmation through the dialog's Button1.
			// Afterwards the count falls back to two: the old answer and the first message.
			Until (() => ActivityThread.TopDialog?.FindViewById<Button> (Android.Resource.Id.Button1) != null);
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Android.Resource.Id.Button1).PerformClick ());
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0", me.ID) == 2);
			Until (() => !Messages ().Contains ("پیام دوم"));
		}

		// ---- chat background ----

		[Fact]
		public void AChosenWallpaperBecomesTheChatBackgroundAndTheButtonThenOpensIt ()
		{
			OpenQuestions (Account (false));
			Tap (Resource.Id.BtBackground);
			Until (() => ActivityThread.Current is WallpapersActivity);
			// The wallpaper list fills asynchronously, so first returns null until a row with an
			// image exists.
			Func<Android.Views.View> first = () => ActivityThread.Run (() => {
				var l = ActivityThread.Current.FindViewById<ListView> (Resource.Id.listview1);
				l?.LayoutRows ();
				return l?.ChildCount > 0 ? l.GetChildAt (0).FindViewById (Resource.Id.imageview1) : null;
			});
			Until (() => first () != null);
			ActivityThread.Run (() => first ().PerformClick ());
			Until (() => ActivityThread.Current is SetBackgroundActivity);
			string files = Application.Context.FilesDir.AbsolutePath;
			// The chosen wallpaper is handed on as temp.jpg in the app's files directory.
			Assert.Equal (Path.Combine (files, "temp.jpg"), ActivityThread.Current.Intent.GetStringExtra ("ImagePath"));
			Tap (Resource.Id.btConfirm);
			Until (() => ActivityThread.Current is QuestionsActivity && Toasted ("پس زمینه گفتگوها تنظیم شد"));
			// Confirming saves the background as oomabackground.jpg. From then on the background
			// button opens SetBackgroundActivity directly.
			Assert.True (File.Exists (Path.Combine (files, "oomabackground.jpg")));
			Tap (Resource.Id.BtBackground);
			Until (() => ActivityThread.Current is SetBackgroundActivity);
		}

		// ---- who liked ----

		[Fact]
		public void WhoLikedAnAnswerIsListedInADialogThatCloses ()
		{
			var other = Account (false);
			var me = Account (true);
			string title = "سوال درباره ویتامین بارداری " + me.ID, qid = AskOnServer (me, title);
			string aid = Post (("Action", "AddAnswerWithReply"), ("SerialNumber", other.SerialNumber), ("Question_id", qid), ("Body", "اسید فولیک"), ("QuestionType", "common"));
			// The questioner likes the answer twice and the other account once. After that the
			// likers dialog lists a single row.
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

		// ---- the questioner's profile ----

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
			// Tapping the questioner's photo opens her profile with her ID in the UserId extra.
			Assert.Equal (asker.ID, ActivityThread.Current.Intent.GetIntExtra ("UserId", 0));
			Until (() => Text (Resource.Id.tvProfileVisitUsername) == asker.UserName);
		}

		// ---- stickers ----

		[Fact]
		public void ADownloadedStickerIsSentWithADoubleTap ()
		{
			// The Banoo access is added to the account for the sticker download.
			var (me, _) = OpenOwnChat ("سوال درباره استیکر", acces: "ZenvariaChat,Banoo");
			Tap (Resource.Id.imgsticker);
			// The category strip must have more than one child before the category at index 1 is
			// chosen.
			Until (() => View<LinearLayout> (Resource.Id.linearstickerCat).ChildCount > 1);
			ActivityThread.Run (() => View<LinearLayout> (Resource.Id.linearstickerCat).GetChildAt (1).PerformClick ());
			Tap (Resource.Id.btDownload);
			Until (() => Toasted ("استیکرها با موفقیت از سرور اوما بارگذاری شد"));
			Tap (Resource.Id.imgsticker);
			Until (() => View<LinearLayout> (Resource.Id.linearstickerCat).ChildCount > 1);
			ActivityThread.Run (() => View<LinearLayout> (Resource.Id.linearstickerCat).GetChildAt (1).PerformClick ());
			Until (() => ActivityThread.Run (() => { var l = View<ListView> (Resource.Id.lvstickers); l.LayoutRows (); return l.ChildCount > 0; }));
			// Two clicks on the same sticker make a double tap. Exactly one sticker answer is
			// sent, and the local Sticker row's LastUsed moves to today.
			for (int i = 0; i < 2; i++)
				ActivityThread.Run (() => View<ListView> (Resource.Id.lvstickers).GetChildAt (0).FindViewById (Resource.Id.imv1).PerformClick ());
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0 AND Body LIKE 'stk:%'", me.ID) == 1);
			Until (() => new Database ().GetTableData<Sticker> (Database.dbName).Count (k => k.LastUsed > DateTime.Today) == 1);
		}

		[Fact]
		public void AMedicalQuestionOffersOnlyTheFreeStickerPacks ()
		{
			OpenOwnChat ("سوال درباره استیکر پزشکی", type: "medical");
			Tap (Resource.Id.imgsticker);
			Until (() => View<LinearLayout> (Resource.Id.linearstickerCat).ChildCount > 1);
			// A medical question shows five children in the category strip: one plus the four free
			// packs.
			Assert.Equal (1 + 4, View<LinearLayout> (Resource.Id.linearstickerCat).ChildCount);
		}

		// ---- the private visit ----

		[Fact]
		public void APrivateVisitBeyondTheCreditOpensTheCreditPageOnTickingAndOnSending ()
		{
			OpenQuestions (Account (false));
			// Reading ZenvariaPrices starts the price load, and APIMethodes.oomaprices becomes
			// non-null once it completes.
			_ = ZenvariaStoreActivity.ZenvariaPrices;
			Until (() => APIMethodes.oomaprices != null);
			Tap (Resource.Id.btAskQuestion);
			// Ticking private opens the credit page first. Back returns with the allow-users box
			// unticked.
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<RadioButton> (Resource.Id.rbPrivate).Checked = true);
			Until (() => ActivityThread.Current is AskingPrivateActivity);
			Until (() => Text (Resource.Id.tvAskingPrivateMessage).Contains ("به اعتبار خود بیفزایید"));
			ActivityThread.Back ();
			Until (() => ActivityThread.Current is QuestionsActivity);
			Assert.False (View<CheckBox> (Resource.Id.chbAllowUsers).Checked);
			ActivityThread.Run (() => {
				var a = ActivityThread.Current;
				a.FindViewById<Spinner> (Resource.Id.spinnerCategory).SetSelection (0);
				a.FindViewById<TextView> (Resource.Id.EtAskTitle).Text = "درد زیر دل در هفته دهم بارداری";
				a.FindViewById<TextView> (Resource.Id.etAskDefinition).Text = "از دیروز درد زیر دل دارم";
			});
			Tap (Resource.Id.btQuestion);
			// Sending a private question without enough credit offers a dialog whose Button1 leads
			// to the credit page.
			Until (() => ActivityThread.TopDialog?.FindViewById<Button> (Android.Resource.Id.Button1)?.Text == "افزایش اعتبار");
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Android.Resource.Id.Button1).PerformClick ());
			Until (() => ActivityThread.Current is AskingPrivateActivity);
		}

		// ---- the question calls that no screen makes ----

		[Fact]
		public void TheQuestionCallsWithoutAScreenReadAndSetTheQuestion ()
		{
			var me = Account (true);
			int qid = int.Parse (AskOnServer (me, "سوال بدون صفحه " + me.ID));
			Post (("Action", "AddAnswerWithReply"), ("SerialNumber", Account (false).SerialNumber), ("Question_id", qid.ToString ()), ("Body", "پاسخ"), ("QuestionType", "common"));
			MainActivity.PInfo = me;
			var api = APIMethodes.shared;
			var hot = api.Get_Hot_Questions (0, 100);
			Assert.NotEmpty (hot);
			// Hot questions must come back already sorted by AnswerCount, highest first.
			Assert.Equal (hot.OrderByDescending (q => q.AnswerCount).Select (q => q.id), hot.Select (q => q.id));
			// Index 1 of the view and answer counts holds the answer count: one answer was posted.
			Assert.Equal (1, api.Get_QuestionViewAndAnswerCount (qid) [1]);
			Assert.Equal (0, api.GetAllowAnswerUnlimited (qid));
			Assert.Equal (1, api.SetAllowAnswerUnlimited (qid, true));
			Assert.Equal (1, api.GetAllowAnswerUnlimited (qid));
			// The sound setting fails before the user follows the question and succeeds once
			// AddQuestionNotification has run.
			Assert.False (api.SetQuestionNotificationSound (qid, false));
			Assert.True (api.AddQuestionNotification (qid));
			Assert.True (api.SetQuestionNotificationSound (qid, false));
		}

		// ---- notification permission ----

		[Fact]
		public void TheNotificationHelperAsksForThePermissionThenTheBatteryThenSaysAllIsAllowed ()
		{
			OpenQuestions (Account (false));
			// Notifications start out denied and battery optimization on.
			ActivityThread.Denied.Add (Android.Manifest.Permission.PostNotifications);
			ActivityThread.BatteryOptimized = true;
			// The first tap only asks for the notification permission. The battery request comes
			// on the second tap, with no dialog shown.
			Tap (Resource.Id.BtBattry);
			Assert.Empty (ActivityThread.Denied);
			Assert.DoesNotContain (ActivityThread.Intents, i => i.Action == Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
			Tap (Resource.Id.BtBattry);
			Assert.Contains (ActivityThread.Intents, i => i.Action == Android.Provider.Settings.ActionRequestIgnoreBatteryOptimizations);
			Assert.Null (ActivityThread.TopDialog);
			ActivityThread.BatteryOptimized = false;
			// With both granted, the third tap shows a message saying everything is already
			// allowed.
			Tap (Resource.Id.BtBattry);
			Until (() => ActivityThread.TopDialog?.FindViewById<TextView> (Android.Resource.Id.Message)?.Text.Contains ("پیش از این اجازه کامل") == true);
		}
	}
}
