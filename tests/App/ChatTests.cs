// Questions and the question chat, driven through QuestionsActivity and the chat screen against the server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Widget;
using DraroVo.Models;
using Xunit;

namespace DraroVo.Tests
{
	/// <summary>
	/// Every test builds its accounts with Account, where Account(true) is the kind whose questions
	/// and answers reach the server and Account(false) the kind sent to BlockAccesActivity when it
	/// asks or sends; results are checked against the server's tables through Sql and against the
	/// screen through Rows and Text.
	/// </summary>
	public class ChatTests : QuestionsTest
	{
		public ChatTests (ServerFixture server) : base (server) { }

		// ---- asking ----

		[Fact]
		public void UnpaidAskingLeadsToTheBlockPageAndSearchingToADialog ()
		{
			OpenQuestions (Account (false));
			Tap (Resource.Id.btSearchQuestions);
			// Tapping search on the questions screen is expected to raise a dialog for this
			// account.
			Until (() => ActivityThread.TopDialog != null);
			// The lambda maps an enabled title field to "" and a disabled one to null, so
			// Assert.Null passes only while etQuestionTitle is disabled.
			Assert.Null (ActivityThread.Run (() => ActivityThread.Current.FindViewById<TextView> (Resource.Id.etQuestionTitle).Enabled ? "" : null));
			FillAsk ("درد کمر در هفته بیستم بارداری", "از هفته گذشته کمرم درد می‌کند", "کمردرد");
			Tap (Resource.Id.btQuestion);
			Until (() => ActivityThread.Current is BlockAccesActivity);
			// GetBooleanExtra falls back to false, so a block page opened without the ZenvariaChat
			// extra fails the test as well.
			Assert.True (ActivityThread.Current.Intent.GetBooleanExtra ("ZenvariaChat", false));
		}

		[Fact]
		public void AskingChecksTheFormThenSendsAndKeepsTheWeeklyLimit ()
		{
			var me = Account (true);
			OpenQuestions (me);
			// A title and body this short are expected to be refused by the form with a dialog,
			// and the count below proves nothing reached the server.
			FillAsk ("سلام", "کوتاه");
			Tap (Resource.Id.btQuestion);
			Until (() => ActivityThread.TopDialog != null);
			Assert.Equal (0L, Sql ("SELECT COUNT(*) FROM questions WHERE user_id=$0", me.ID));
			// Clears the validation dialog from the record so it does not linger into the sending
			// loop.
			ActivityThread.Dialogs.Clear ();
			// Four valid asks with titles made distinct by i: passes 1 to 3 wait for the success
			// toast, and pass 4 waits for the weekly-limit toast; clearing Toasts after each pass
			// keeps an earlier toast from satisfying the next wait.
			for (int i = 1; i <= 4; i++) {
				FillAsk ("درد کمر در هفته بیستم بارداری " + i, "از هفته گذشته کمرم درد می‌کند", "کمردرد");
				Tap (Resource.Id.btQuestion);
				Until (() => Toasted (i < 4 ? "پرسش شما با موفقیت ثبت گردید" : "تنها مجاز به ارسال 3 پرسش تخصصی"));
				ActivityThread.Toasts.Clear ();
			}
			// Exactly three medical rows: the fourth ask was refused and the too-short first form
			// was never stored.
			Assert.Equal (3L, Sql ("SELECT COUNT(*) FROM questions WHERE user_id=$0 AND Type='medical'", me.ID));
		}

		// ---- lists, opening the chat, sending text ----

		[Fact]
		public void ListsShowLatestAndMineAndARowOpensItsChatWhereTextIsSent ()
		{
			var other = Account (false);
			var me = Account (true);
			// Both titles carry the account ID, so they stay unique among the rows that earlier
			// tests left on the same server.
			string theirs = "سوال دیگری درباره خواب نوزاد " + other.ID, mine = "سوال من درباره درد کمر " + me.ID;
			AskOnServer (other, theirs);
			AskOnServer (me, mine);
			OpenQuestions (me);
			// Polls up to 50 times at 100 ms, about five seconds, for the own question to appear;
			// the loop ends as soon as it shows, and the ordering assert below fails if it never
			// does.
			for (int k = 0; k < 50 && !Rows ().Contains (mine); k++) ActivityThread.Wait (100);
			// The newest question comes first, so mine, asked second, must head the list with
			// theirs right after it.
			Assert.Equal (new [] { mine, theirs }, Rows ().Take (2));
			Tap (Resource.Id.btMyQuestions);
			// The "my questions" filter must keep the own question and drop the other user's.
			Until (() => Rows ().Contains (mine) && !Rows ().Contains (theirs));
			Tap (Resource.Id.btHotQuestions);
			Until (() => Rows ().Contains (theirs));
			OpenRow (theirs);
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
			Until (() => Text (Resource.Id.tvtitle) == theirs);
			Type (Resource.Id.etText, "سلام، ممنون");
			Tap (Resource.Id.imgSend);
			// The sent text must land as exactly one answers row from this account with that body.
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0 AND Body='سلام، ممنون'", me.ID) == 1);
		}

		// ---- another user's voice, likes ----

		[Fact]
		public void AnotherUsersVoiceDownloadsOnPlayAndTheirAnswerIsLiked ()
		{
			var other = Account (false);
			var me = Account (true);
			string title = "سوال درباره صدای قلب جنین " + me.ID;
			// AskOnServer returns the new question's id as text, which the SendVoice form needs.
			int qid = int.Parse (AskOnServer (me, title));
			// The voice's file name is tied to the other account, so the downloaded file can be
			// found by name below.
			string name = "v" + other.ID;
			// The other user posts a short byte payload as a voice answer straight to the server;
			// any reply other than "0" counts as accepted.
			Assert.NotEqual ("0", Post (("Action", "SendVoice"), ("SerialNumber", other.SerialNumber), ("QuestionId", qid.ToString ()), ("FileName", name),
				("VoiceBase64String", Convert.ToBase64String (new byte [] { 0, 0, 0, 24, 102, 116, 121, 112 })), ("Time", "0:03"), ("QuestionType", "common")));
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			// The play button only exists once the chat rows, including the voice answer, are laid
			// out.
			Until (() => InRows<ImageButton> (Resource.Id.imgPlay) != null);
			ActivityThread.Run (() => InRows<ImageButton> (Resource.Id.imgPlay).PerformClick ());
			// The expected download path is FilesDir, then a folder of the current year and month
			// joined by "-" with no zero padding, then the file name plus ".m4a".
			string file = Path.Combine (Application.Context.FilesDir.AbsolutePath, DateTime.Now.Year + "-" + DateTime.Now.Month, name + ".m4a");
			Until (() => File.Exists (file));
			ActivityThread.Run (() => InRows<ImageView> (Resource.Id.ChatTheirLike).PerformClick ());
			// The like on the other user's answer must reach the server as one answer_likes row
			// for this account.
			Until (() => (long) Sql ("SELECT COUNT(*) FROM answer_likes WHERE user_id=$0", me.ID) == 1);
		}

		// ---- search, following, followed questions ----

		[Fact]
		public void SearchFindsByKeyword ()
		{
			var me = Account (true);
			// Both questions belong to the same account, so only the keyword can separate the hit
			// from the miss.
			string hit = "سوال درباره ویار شدید " + me.ID, miss = "سوال درباره خرید کالسکه " + me.ID;
			AskOnServer (me, hit);
			AskOnServer (me, miss);
			OpenQuestions (me);
			// Waits for the miss, so the unfiltered list is known to be loaded before searching.
			Until (() => Rows ().Contains (miss));
			// The first tap on search opens the field, and the second tap below runs the query.
			Tap (Resource.Id.btSearchQuestions);
			// The query includes the account ID, so only this test's question can match.
			Type (Resource.Id.etQuestionTitle, "ویار شدید " + me.ID);
			Tap (Resource.Id.btSearchQuestions);
			// SequenceEqual requires the search result to be exactly the one hit.
			Until (() => Rows ().SequenceEqual (new [] { hit }));
		}

		[Fact]
		public void FollowingStoresTheQuestionForTheFollowedListAndUnfollowingDropsIt ()
		{
			var me = Account (true);
			string title = "سوال درباره حرکت جنین " + me.ID;
			// The question belongs to a fresh account, so this user follows someone else's
			// question.
			int qid = int.Parse (AskOnServer (Account (false), title));
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
			// Turning the switch on is expected to store a local copy of the question and a
			// follows row on the server.
			Flip (Resource.Id.switchActiveNotification, true);
			// A new Database is built on every poll, so each check reads the current local table.
			Until (() => new Database ().GetTableData<Question> (Database.dbName).Any (q => q.id == qid));
			Assert.Equal (1L, Sql ("SELECT COUNT(*) FROM follows WHERE user_id=$0 AND question_id=$1", me.ID, qid));
			ActivityThread.Back ();
			Until (() => ActivityThread.Current is QuestionsActivity);
			// This switch on the questions screen shows the followed list, which must hold only
			// the followed question.
			Flip (Resource.Id.switchNotofication, true);
			Until (() => Rows ().SequenceEqual (new [] { title }));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
			Flip (Resource.Id.switchActiveNotification, false);
			Until (() => !new Database ().GetTableData<Question> (Database.dbName).Any (q => q.id == qid));
			// The count covers all of this user's follows, so unfollowing must leave none at all.
			Assert.Equal (0L, Sql ("SELECT COUNT(*) FROM follows WHERE user_id=$0", me.ID));
		}

		// ---- live updates, deleting ----

		[Fact]
		public void AnOpenChatShowsAnotherUsersNewAnswerAndDropsItWhenDeleted ()
		{
			var other = Account (false);
			var me = Account (true);
			string title = "سوال درباره تغذیه در بارداری " + me.ID;
			string qid = AskOnServer (me, title);
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
			// The other user answers through the server while the chat is open; the reply is the
			// new answer's id, which is needed for the delete below.
			string aid = Post (("Action", "AddAnswerWithReply"), ("SerialNumber", other.SerialNumber), ("Question_id", qid), ("Body", "شیر بیشتری بنوشید"), ("QuestionType", "common"));
			// The open chat must show the new answer without any action on this device.
			Until (() => Messages ().Contains ("شیر بیشتری بنوشید"));
			// A reply of "1" means the server accepted the delete.
			Assert.Equal ("1", Post (("Action", "DeleteAnswer"), ("SerialNumber", other.SerialNumber), ("AnswerId", aid), ("QuestionId", qid), ("UserId", other.ID.ToString ())));
			Until (() => !Messages ().Contains ("شیر بیشتری بنوشید"));
		}

		// ---- editing a question ----

		[Fact]
		public void TheAskerEditsHerNewQuestionFromItsChatAndTheStoredCopyKeepsItsCategory ()
		{
			var me = Account (true);
			string title = "درد کمر در هفته بیستم بارداری " + me.ID;
			OpenQuestions (me);
			// The question is asked through the form rather than AskOnServer, so the app keeps its
			// own stored copy.
			FillAsk (title, "از هفته گذشته کمرم درد می‌کند", "کمردرد");
			Tap (Resource.Id.btQuestion);
			Until (() => Rows ().Contains (title));
			// Single requires that stored copy to be the only local question, and its category
			// must already be filled.
			string category = new Database ().GetTableData<Question> (Database.dbName).Single ().Category;
			Assert.False (string.IsNullOrEmpty (category));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
			Tap (Resource.Id.btEdit);
			// Edit returns to QuestionsActivity with the form filled from the question, checked
			// through its title.
			Until (() => ActivityThread.Current is QuestionsActivity && Text (Resource.Id.EtAskTitle) == title);
			Type (Resource.Id.etAskDefinition, "از دو هفته پیش کمرم درد می‌کند");
			Tap (Resource.Id.btQuestion);
			// The edited body must reach both the server row and the local copy, and the category
			// must survive the edit.
			Until (() => (string) Sql ("SELECT Body FROM questions WHERE user_id=$0", me.ID) == "از دو هفته پیش کمرم درد می‌کند");
			Until (() => new Database ().GetTableData<Question> (Database.dbName).Single ().Body == "از دو هفته پیش کمرم درد می‌کند");
			Assert.Equal (category, new Database ().GetTableData<Question> (Database.dbName).Single ().Category);
		}

		// ---- removing from my questions ----

		[Fact]
		public void TheAskerRemovesHerQuestionFromMyQuestions ()
		{
			var me = Account (true);
			string title = "سوال درباره سونوگرافی هفته دوازدهم " + me.ID;
			AskOnServer (me, title);
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			Tap (Resource.Id.btMyQuestions);
			Until (() => Rows ().Contains (title));
			OpenRow (title);
			Until (() => ActivityThread.Current is AnswerVoiceActivity);
			Tap (Resource.Id.imgRemove);
			Until (() => ActivityThread.TopDialog != null);
			// Button1 is the dialog's positive button, which confirms the removal.
			ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<Button> (Android.Resource.Id.Button1).PerformClick ());
			// The question stays on the server, flagged with RemoveMine set to 1 rather than
			// deleted.
			Until (() => (long) Sql ("SELECT RemoveMine FROM questions WHERE user_id=$0", me.ID) == 1);
			ActivityThread.Back ();
			Until (() => ActivityThread.Current is QuestionsActivity);
			Tap (Resource.Id.btMyQuestions);
			// After going back, the refreshed "my questions" list must no longer show it.
			Until (() => !Rows ().Contains (title));
		}

		// ---- keyword chips ----

		[Fact]
		public void KeywordChipsAreAddedForTextOnlyAndCloseOneByOne ()
		{
			OpenQuestions (Account (false));
			Tap (Resource.Id.btAskQuestion);
			// The empty keyword in the middle must not produce a chip.
			foreach (var k in new [] { "کمردرد", "", "تهوع" }) {
				Type (Resource.Id.etKeyword, k);
				Tap (Resource.Id.btKeyword);
			}
			// Collects only the TextviewWithCloseButton children of the keyword box, so any other
			// view in it is ignored.
			Func<List<string>> chips = () => ActivityThread.Run (() => {
				var box = ActivityThread.Current.FindViewById<LinearLayout> (Resource.Id.linearkeywords);
				return Enumerable.Range (0, box.ChildCount).Select (box.GetChildAt).OfType<DraroVo.classes.TextviewWithCloseButton> ().Select (c => c.Text).ToList ();
			});
			Assert.Equal (new [] { "کمردرد", "تهوع" }, chips ());
			// Closing the first chip removes only that chip; the check right after expects the
			// removal to be immediate, with no wait.
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<LinearLayout> (Resource.Id.linearkeywords).GetChildAt (0).FindViewById (Resource.Id.btDeleteAttachment).PerformClick ());
			Assert.Equal (new [] { "تهوع" }, chips ());
		}

		// ---- category filters, refresh ----

		[Fact]
		public void UntickingACategoryIsStoredAndThePulledListLeavesItOut ()
		{
			var me = Account (false);
			string title = "سوال درباره روزه در بارداری " + me.ID;
			// The question is filed under the category that the chbReligious box controls.
			AskOnServer (me, title, category: "احکام شرعی");
			OpenQuestions (me);
			Until (() => Rows ().Contains (title));
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<CheckBox> (Resource.Id.chbReligious).Checked = false);
			// Unticking the box is expected to set BlockReligious on the stored profile at once,
			// since there is no wait before this read.
			Assert.True (new Database ().GetTableData<PersonalInfo> (Database.dbName).Single ().BlockReligious);
			ActivityThread.Run (() => ActivityThread.Current.FindViewById<AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout> (Resource.Id.SwipRefresh).Pull ());
			// Rows().Count > 0 makes sure the pull refilled the list rather than just emptied it,
			// and the filtered question must be gone from it.
			Until (() => Rows ().Count > 0 && !Rows ().Contains (title));
		}

		// ---- sending: the closed paths ----

		[Fact]
		public void UnpaidSendingLeadsToTheBlockPageAndASpecialistOnlyQuestionHasNoInput ()
		{
			var asker = Account (false);
			var me = Account (false);
			string open = "سوال باز درباره ورزش " + me.ID, closed = "سوال ویژه متخصصین " + me.ID;
			AskOnServer (asker, open);
			// Posted directly with BlockUsers set to "yes", which marks the question as one only
			// specialists may answer.
			Post (("Action", "AddQuestion"), ("SerialNumber", asker.SerialNumber), ("Title", closed), ("Body", "متن کامل سوال برای آزمون"),
				("Tags", "ورزش"), ("Type", "common"), ("Category", "بارداری"), ("BlockUsers", "yes"));
			OpenQuestions (me);
			Until (() => Rows ().Contains (closed));
			OpenRow (closed);
			// For such a question the input box shows a fixed notice instead of accepting text and
			// is disabled.
			Until (() => ActivityThread.Current is AnswerVoiceActivity && Text (Resource.Id.etText) == "امکان پاسخگویی تنها توسط متخصصین");
			Assert.False (View<EditText> (Resource.Id.etText).Enabled);
			ActivityThread.Back ();
			Until (() => ActivityThread.Current is QuestionsActivity);
			OpenRow (open);
			Until (() => ActivityThread.Current is AnswerVoiceActivity && Text (Resource.Id.tvtitle) == open);
			Type (Resource.Id.etText, "سلام، ممنون");
			Tap (Resource.Id.imgSend);
			// On an open question, sending from this account must lead to the block page and store
			// no answers row.
			Until (() => ActivityThread.Current is BlockAccesActivity);
			Assert.Equal (0L, Sql ("SELECT COUNT(*) FROM answers WHERE user_id=$0", me.ID));
		}
	}
}
