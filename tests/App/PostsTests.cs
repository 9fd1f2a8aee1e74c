// The article list with paging, categories, search and saved articles, reading an
// article (like, dislike, saving, share, back, links), its comments and replies, the public messages list and
// thread, and the saved-post calls; each walked through the screens against the replacement server.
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
using DraroVo.classes;
using DraroVo.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	/// <summary>
	/// Tests that drive the article screens, the comment and public-message screens and the
	/// saved-post calls through the activity thread, against the server fixture. Each test first
	/// calls SignIn, which registers and validates a fresh account on the server, stores it as the
	/// local profile and launches the hub. It then opens PostActivity or PostSingleNewActivity,
	/// acts with taps, clicks and scrolls run on the activity thread, and uses Until to wait for
	/// rows, texts, toasts or local database rows. Steps share static state:
	/// PostActivity.SelectedPost, PostSingleNewActivity.PostId and the local Post table, which
	/// holds like state, pinning, body and local image. ServerPostId and Comment call the server
	/// directly, either to set data up or to check it.
	/// </summary>
	public class PostsTests : AppTest
	{
		/// <summary>
		/// Seed for unique account numbers: the low 16 bits of the tick count plus 70000, which
		/// falls between 70000 and 135535. For example, low bits of 16 give 70016, and the first
		/// SignIn then uses 70017.
		/// </summary>
		static int next = (Environment.TickCount & 0xFFFF) + 70000;

		public PostsTests (ServerFixture server) : base (server) { }

		// ---- helpers ----

		/// <summary>A fresh activated account on the server, stored as the signed-in profile; the hub is launched.</summary>
		PersonalInfo SignIn ()
		{
			// Interlocked keeps each number unique even when tests run on several threads at once.
			int n = Interlocked.Increment (ref next);
			// "D7" pads to seven digits, so 70017 becomes "0070017" and the mobile becomes
			// "09360070017". Any value up to 135536 still fits in seven digits.
			string user = "post" + n, mobile = "0936" + n.ToString ("D7");
			// The same form goes to both the register and the validate call. Only the AndroidId
			// differs from one account to the next.
			var form = new [] { ("Username", user), ("Mobile", mobile), ("Password", "secret1"), ("Firstname", "مینا"), ("Lastname", "رضایی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", "phone-" + n), ("Device", "Android") };
			// Registration must answer "4" before validation is tried. The validation code comes
			// from the fixture's CodeFor for this mobile.
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			// The validation answer is a JSON profile. Its SerialNumber is the one the app sends
			// later, for example in the Comment helper.
			var profile = JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ()));
			// Apart from the serial, the local profile is built by hand, with ID 1 and a pregnancy
			// that started 60 days ago.
			var info = new PersonalInfo { ID = 1, UserName = user, FirstName = "مینا", LastName = "رضایی", SerialNumber = (string) profile ["SerialNumber"], Status = 1, PregnancyStartDay = DateTime.Today.AddDays (-60) };
			new Database ().InsertOrUpdateTable (info, Database.dbName);
			// The profile is stored before Launch so the hub starts as this signed-in user.
			Launch ();
			return info;
		}

		/// <summary>
		/// Reads one text view from each child of a list, on the activity thread, defaulting to the
		/// article recycler. It returns an empty array when the list is not on the current screen,
		/// so callers inside Until simply keep waiting. Only children that are laid out are read.
		/// </summary>
		static string [] Rows (int textId, int listId = 0) => ActivityThread.Run (() => {
			var list = ActivityThread.Current.FindViewById (listId == 0 ? Resource.Id.recyclerViewPost : listId) as ViewGroup;
			if (list == null) return new string [0];
			(list as ListView)?.LayoutRows ();
			// A row without that text view gives null in its slot instead of being dropped, so
			// positions stay aligned.
			return Enumerable.Range (0, list.ChildCount).Select (i => list.GetChildAt (i).FindViewById<TextView> (textId)?.Text).ToArray ();
		});
		static string [] Titles () => Rows (Resource.Id.post_title);

		/// <summary>Opens the article list and waits for its first page.</summary>
		PostActivity Articles ()
		{
			// The first page loads after the screen starts, so the helper waits until at least one
			// title shows.
			var a = (PostActivity) Start (typeof (PostActivity));
			Until (() => Titles ().Length > 0);
			return a;
		}

		// ---- the article list ----

		[Fact]
		public void ArticleListShowsFiveNewestThenPagesOnScroll ()
		{
			SignIn ();
			var a = Articles ();
			var first = Titles ();
			// The first page holds five articles, and the newest is first.
			Assert.Equal (5, first.Length);
			Assert.Equal ("میوه و سبزی تازه", first [0]);
			// The category drawer rows are read with their own text id from listviewCategory.
			Assert.Equal (new [] { "بارداری", "سه ماهه اول", "کودک", "تغذیه" }, Rows (Resource.Id.family_relation_title, Resource.Id.listviewCategory));
			// Scrolling to the end asks for the next page, and its article is appended as the
			// sixth row.
			ActivityThread.Run (() => a.FindViewById<RecyclerView> (Resource.Id.recyclerViewPost).ScrollToEnd ());
			Until (() => Titles ().Length == 6);
			Assert.Equal ("ورزش سبک در بارداری", Titles () [5]);
			// After paging, Back leaves the same list activity current instead of closing it.
			ActivityThread.Back ();
			Assert.Same (a, ActivityThread.Current);
		}

		/// <summary>
		/// Clicks a compound button, such as the saved-posts switch, on the current screen.
		/// </summary>
		static void Check (int id) => ActivityThread.Run (() => ActivityThread.Current.FindViewById<CompoundButton> (id).PerformClick ());
		/// <summary>
		/// Clicks the item view at that adapter position. FindViewHolderForAdapterPosition gives
		/// null for a position that is not laid out, so only visible rows can be tapped.
		/// </summary>
		static void TapRow (int position, int listId = 0) => ActivityThread.Run (() =>
			((RecyclerView) ActivityThread.Current.FindViewById (listId == 0 ? Resource.Id.recyclerViewPost : listId)).FindViewHolderForAdapterPosition (position).ItemView.PerformClick ());
		/// <summary>
		/// Gives the local Post row with that id, or null if there is none. SingleOrDefault throws
		/// if there are duplicates.
		/// </summary>
		static Post Stored (int id) => new Database ().GetTableData<Post> (Database.dbName).SingleOrDefault (p => p.Id == id);
		/// <summary>
		/// Looks up a post's server id by its title through the keyword search, taking one result,
		/// so tests do not hard-code ids.
		/// </summary>
		int ServerPostId (string title) => (int) JArray.Parse (Post (("Action", "Get_PostByKeyword"), ("keyword", title), ("take", "1"))) [0] ["Id"];

		/// <summary>Opens the article at that row of the list and waits for its screen.</summary>
		PostSingleNewActivity Read (int row)
		{
			// Each call opens a fresh list, so the row index always counts from the top of the
			// first page.
			Articles ();
			TapRow (row);
			Until (() => ActivityThread.Current is PostSingleNewActivity);
			// Lets the article screen finish its start-up work before the caller reads its views.
			ActivityThread.WaitIdle ();
			return (PostSingleNewActivity) ActivityThread.Current;
		}

		// ---- categories, search and saved articles ----

		[Fact]
		public void TickingACategoryListsItsTreeAndUntickingListsAll ()
		{
			SignIn ();
			var a = Articles ();
			// The menu item opens the right-hand drawer, and the next line checks that it is open.
			ActivityThread.Run (() => a.OnOptionsItemSelected (a.OptionsMenu.FindItem (Resource.Id.PostMenu)));
			Assert.True (ActivityThread.Run (() => a.FindViewById<AndroidX.DrawerLayout.Widget.DrawerLayout> (Resource.Id.drawer_layout).IsDrawerOpen (a.FindViewById (Resource.Id.right_drawer))));
			// The first category's checkbox is captured once, so the same box can be clicked again
			// to untick it.
			var box = ActivityThread.Run (() => a.FindViewById<ListView> (Resource.Id.listviewCategory).GetChildAt (0).FindViewById<CheckBox> (Resource.Id.checkBox1));
			ActivityThread.Run (() => box.PerformClick ());
			// Ticking the first category narrows the list to the two posts of its tree.
			Until (() => Titles ().Length == 2);
			Assert.Equal (new [] { "ویتامین ها در سه ماهه اول", "ورزش سبک در بارداری" }, Titles ());
			// While the category is ticked, the search field's hint shows the category's name.
			Assert.Equal ("بارداری", ActivityThread.Run (() => a.FindViewById<EditText> (Resource.Id.tvPostTitle).Hint));
			ActivityThread.Run (() => box.PerformClick ());
			// Unticking brings back the five-article first page.
			Until (() => Titles ().Length == 5);
		}

		[Fact]
		public void SearchOpensTheFieldThenSearchesAndEmptyCloses ()
		{
			SignIn ();
			var a = Articles ();
			// The first tap only enables the search field. A second tap, once text is typed, runs
			// the search.
			Tap (Resource.Id.btSerach);
			Assert.True (ActivityThread.Run (() => a.FindViewById<EditText> (Resource.Id.tvPostTitle).Enabled));
			Type (Resource.Id.tvPostTitle, "ویتامین");
			Tap (Resource.Id.btSerach);
			Until (() => Titles ().Length == 1);
			Assert.Equal ("ویتامین ها در سه ماهه اول", Titles () [0]);
			// The list records that it is in searching mode.
			Assert.Equal (PostActivity.StatusPostsEnum.Searching, a.StatusPost);

			// Searching with an empty field disables it again instead of running a search.
			Type (Resource.Id.tvPostTitle, "");
			Tap (Resource.Id.btSerach);
			Assert.False (ActivityThread.Run (() => a.FindViewById<EditText> (Resource.Id.tvPostTitle).Enabled));
		}

		[Fact]
		public void SavedSwitchListsOnlyPinnedPostsWithABodyNewestFirst ()
		{
			SignIn ();
			var db = new Database ();
			// Rows are seeded locally. Posts 901 and 902 are pinned and have a body, 903 is liked
			// but not pinned, and 904 is pinned but has no title or body.
			db.InserToTable (new Post { Id = 901, Title = "ذخیره ۱", Body = "<p>a</p>", Pinned = true }, Database.dbName);
			db.InserToTable (new Post { Id = 902, Title = "ذخیره ۲", Body = "<p>b</p>", Pinned = true }, Database.dbName);
			db.InserToTable (new Post { Id = 903, Title = "فقط لایک", Body = "<p>c</p>", Pinned = false, LikeState = 1 }, Database.dbName);
			db.InserToTable (new Post { Id = 904, Pinned = true, LikeState = 2 }, Database.dbName);
			var a = Articles ();
			// The switch turns on the saved view, which is expected to list only 901 and 902, with
			// the higher id first.
			Check (Resource.Id.switchPost);
			Until (() => Titles ().Length == 2);
			Assert.Equal (new [] { "ذخیره ۲", "ذخیره ۱" }, Titles ());
			// Category boxes are disabled while the saved view is shown.
			Assert.False (ActivityThread.Run (() => a.FindViewById<ListView> (Resource.Id.listviewCategory).GetChildAt (0).FindViewById<CheckBox> (Resource.Id.checkBox1).Enabled));
			// Switching back restores the five-article list.
			Check (Resource.Id.switchPost);
			Until (() => Titles ().Length == 5);
		}

		// ---- reading an article ----

		[Fact]
		public void ARowOpensTheArticlePageAndCountsAVisit ()
		{
			SignIn ();
			int id = ServerPostId ("آب کافی بنوشید");
			// The visit count is read before the article opens, so the increase can be checked
			// afterwards.
			int visits = (int) JObject.Parse (Post (("Action", "GetPostById"), ("PostId", id.ToString ()))) ["VisitCount"];
			var a = Read (2);
			Assert.Equal ("آب کافی بنوشید", Text (Resource.Id.postTitle));
			// The page loads the post's plain address with nomargin. For id 12 it ends in
			// "/postplain/12/nomargin/".
			Assert.Equal (Server.Url + "/postplain/" + id + "/nomargin/", ActivityThread.Run (() => a.FindViewById<Android.Webkit.WebView> (Resource.Id.webviewPost).Url));
			// When the article is opened from the list, the header shows the list's title.
			Assert.Equal ("دانشنامه سلامت اوما", Text (Resource.Id.tvHeader_Parent));
			// The visit is counted on the server after the page opens, so the check waits for it.
			Until (() => (int) JObject.Parse (Post (("Action", "GetPostById"), ("PostId", id.ToString ()))) ["VisitCount"] == visits + 1);
		}

		[Fact]
		public void NoSelectedPostSaysNotFound ()
		{
			SignIn ();
			// With no selected post, the article screen shows a not-found toast and closes,
			// leaving the hub current.
			PostActivity.SelectedPost = null;
			Start (typeof (PostSingleNewActivity));
			Assert.Contains ("پست مورد نظر یافت نشد.", ActivityThread.Toasts);
			Assert.IsType<MainActivity> (ActivityThread.Current);
		}

		[Fact]
		public void LikeThenDislikeCountsOnTheServerAndStoresTheState ()
		{
			SignIn ();
			Read (0);
			ActivityThread.Run (() => { // a second tap before the first is answered counts once
				// Both clicks run in one block on the activity thread, so the second comes before
				// any answer to the first.
				var like = ActivityThread.Current.FindViewById (Resource.Id.linearPostSingleLike);
				like.PerformClick ();
				like.PerformClick ();
			});
			ActivityThread.WaitIdle ();
			// After the double tap the count reads "1", and the local row stores like state 1.
			Until (() => Text (Resource.Id.tvPostSingleLikeCount) == "1");
			Until (() => Stored (PostSingleNewActivity.PostId)?.LikeState == 1);
			// A dislike switches the stored state to 2 and brings the shown count and the server's
			// LikeCount back to 0.
			Tap (Resource.Id.linearPostSingleDislike);
			Until (() => Stored (PostSingleNewActivity.PostId)?.LikeState == 2);
			Assert.Equal ("0", Text (Resource.Id.tvPostSingleLikeCount));
			var counts = JObject.Parse (Post (("Action", "GetPostById"), ("PostId", PostSingleNewActivity.PostId.ToString ())));
			Assert.Equal (0, (int) counts ["LikeCount"]);
		}

		[Fact]
		public void ALikeTheServerRefusesSaysItFailed ()
		{
			SignIn ();
			// Id 99999 is unknown to the server, so the like is refused and no local row is
			// written.
			PostActivity.SelectedPost = new Post { Id = 99999, Title = "حذف شده" };
			Start (typeof (PostSingleNewActivity));
			Tap (Resource.Id.linearPostSingleLike);
			Until (() => ActivityThread.Toasts.Contains ("عدم موفقیت در ثبت لایک، اتصال اینترنت را بررسی کنید."));
			Assert.Null (Stored (99999));
		}

		[Fact]
		public void PinSavesImageAndBodyUnpinDeletesTheRow ()
		{
			SignIn ();
			Read (1);
			int id = PostSingleNewActivity.PostId;
			// Pinning writes a local row holding the article body and downloads its picture to
			// Postimages/<id>.jpg under the app's files folder.
			Tap (Resource.Id.linearPinPost);
			Until (() => Stored (id) != null);
			var row = Stored (id);
			Assert.True (row.Pinned);
			Assert.Contains ("نخستین دندان", row.Body);
			string image = Path.Combine (Application.Context.FilesDir.AbsolutePath, "Postimages", id + ".jpg");
			Assert.True (File.Exists (image));
			Assert.Equal (image, row.LocalImage);
			// A second tap deletes the whole row instead of only clearing the pinned flag.
			Tap (Resource.Id.linearPinPost);
			Assert.Null (Stored (id));
		}

		[Fact]
		public void ALikedPostStaysLikedWhenSavedAndSavedWhenOpenedAgainFromTheList ()
		{
			SignIn ();
			Read (1);
			int id = PostSingleNewActivity.PostId;
			string title = Text (Resource.Id.postTitle);
			// The like is stored before the pin, and the next lines check that pinning keeps
			// LikeState 1.
			Tap (Resource.Id.linearPostSingleLike);
			Until (() => Stored (id)?.LikeState == 1);
			Tap (Resource.Id.linearPinPost);
			Until (() => Stored (id).Pinned);
			Assert.Equal (1, Stored (id).LikeState);
			// The stored visit count is kept, so reopening the article can be seen to update that
			// same row.
			int visits = Stored (id).VisitCount;
			ActivityThread.Back ();
			Read (1);
			Until (() => Stored (id).VisitCount > visits);
			var row = Stored (id);
			// Reopening from the list keeps the pinned flag, the like and the local image path.
			Assert.True (row.Pinned && row.LikeState == 1 && row.LocalImage.EndsWith (id + ".jpg"));
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			// The saved view then lists only this one article.
			Check (Resource.Id.switchPost);
			Until (() => Titles ().SequenceEqual (new [] { title }));
		}

		[Fact]
		public void ShareOffersThePostAddressAndBackFromTheHomeCardReturnsHome ()
		{
			SignIn ();
			// The hub's new-post card shows the newest article. Opening it from there gives a
			// different header title than opening it from the list.
			Until (() => Text (Resource.Id.tvNewPostTitle) == "میوه و سبزی تازه");
			Tap (Resource.Id.linearNewPost);
			var a = (PostSingleNewActivity) ActivityThread.Current;
			Assert.Equal ("اومای من", Text (Resource.Id.tvHeader_Parent));
			// Share sends an ActionSend intent whose text is the post address. For id 7 that is
			// Server.Url + "/post/7/post-7".
			ActivityThread.Run (() => a.OnOptionsItemSelected (a.OptionsMenu.FindItem (Resource.Id.action_share)));
			ActivityThread.WaitIdle ();
			var send = ActivityThread.Intents.Last ();
			Assert.Equal (Intent.ActionSend, send.Action);
			Assert.Equal (Server.Url + "/post/" + PostSingleNewActivity.PostId + "/post-" + PostSingleNewActivity.PostId, send.GetStringExtra (Intent.ExtraText));
			// An article opened from the hub card goes back to the hub.
			ActivityThread.Back ();
			ActivityThread.WaitIdle ();
			Assert.IsType<MainActivity> (ActivityThread.Current);
		}

		[Fact]
		public void LinksOfTheSiteOpenInThePageAndOthersInTheBrowser ()
		{
			SignIn ();
			var a = Read (0);
			string title = Text (Resource.Id.postTitle);
			int other = ServerPostId ("خواب نوزاد");
			var web = ActivityThread.Run (() => a.FindViewById<Android.Webkit.WebView> (Resource.Id.webviewPost));
			// A link to another plain post page of the site loads inside the same WebView and
			// changes the title.
			ActivityThread.Run (() => web.ClickLink (Server.Url + "/postplain/" + other + "/nomargin/"));
			Until (() => Text (Resource.Id.postTitle) == "خواب نوزاد");
			Assert.EndsWith ("/postplain/" + other + "/nomargin/", web.Url);
			// A link outside the site is handed to an intent whose data is that address.
			ActivityThread.Run (() => web.ClickLink ("https://www.example.com/x"));
			ActivityThread.WaitIdle ();
			Assert.Equal ("https://www.example.com/x", ActivityThread.Intents.Last ().Data.ToString ());
			// Opens the server's store directly to change the current post's picture.
			using var store = new global::Server.Store (Path.Combine (Server.DataDir, "server"));
			string picture = store.One ("SELECT Picture FROM posts WHERE Id=?", PostSingleNewActivity.PostId).S ("Picture");
			// The picture path is pointed at a file that is missing before going back.
			store.X ("UPDATE posts SET Picture=? WHERE Id=?", "/uploads/posts/none.png", PostSingleNewActivity.PostId);
			// The finally block restores the picture even if going back throws, so other tests see
			// the post unchanged.
			try {
				ActivityThread.Back (); // the post's picture is missing now: the page comes back without one
				ActivityThread.WaitIdle ();
			} finally {
				store.X ("UPDATE posts SET Picture=? WHERE Id=?", picture, PostSingleNewActivity.PostId);
			}
			// Back after the inner link returns to the first article in the same activity,
			// reloading its address and title. The test expects no recorded errors.
			Assert.IsType<PostSingleNewActivity> (ActivityThread.Current);
			Assert.EndsWith ("/postplain/" + PostSingleNewActivity.PostId + "/nomargin/", web.Url);
			Until (() => Text (Resource.Id.postTitle) == title);
			Assert.Empty (ActivityThread.Errors);
		}

		[Fact]
		public void ReopenedListLetsCategoriesBeTickedAfterTheSavedView ()
		{
			SignIn ();
			Articles ();
			// After the saved view is turned on, a newly opened list still has its category boxes
			// enabled.
			Check (Resource.Id.switchPost);
			ActivityThread.WaitIdle ();
			var a = Articles ();
			Assert.True (ActivityThread.Run (() => a.FindViewById<ListView> (Resource.Id.listviewCategory).GetChildAt (0).FindViewById<CheckBox> (Resource.Id.checkBox1).Enabled));
		}

		// ---- comments and the public messages ----

		static TextView InDialog (int id) => ActivityThread.Run (() => ActivityThread.TopDialog.FindViewById<TextView> (id));
		/// <summary>
		/// Fills the top dialog's text field and taps its send button. WaitIdle lets the dialog's
		/// reaction run before the caller checks.
		/// </summary>
		static void Send (string text)
		{
			var field = InDialog (Resource.Id.etText);
			ActivityThread.Run (() => field.Text = text);
			ActivityThread.Run (() => InDialog (Resource.Id.btnSend).PerformClick ());
			ActivityThread.WaitIdle ();
		}
		/// <summary>
		/// Comment texts are read from commentslist, a ListView, using the published-comment text
		/// id.
		/// </summary>
		static string [] Comments () => Rows (Resource.Id._published_comment, Resource.Id.commentslist);
		/// <summary>
		/// Posts a comment straight to the server with an approved status. Parent 0 makes it
		/// top-level, and the answer is the new comment's id as text.
		/// </summary>
		string Comment (PersonalInfo me, int post, int parent, string text) => Post (("Action", "Post_Comment"), ("SerialNumber", me.SerialNumber),
			("Comment", text), ("Parent_id", parent.ToString ()), ("Post_id", post.ToString ()), ("Status", "تایید شد"));

		[Fact]
		public void CommentsShowTopLevelNewestFirstWithRepliesOldestFirst ()
		{
			var me = SignIn ();
			int id = ServerPostId ("خواب نوزاد");
			// The id of the first comment becomes the parent of both replies.
			int c1 = int.Parse (Comment (me, id, 0, "اول"));
			Comment (me, id, 0, "دوم");
			Comment (me, id, c1, "پاسخ ۱");
			Comment (me, id, c1, "پاسخ ۲");
			Read (3);
			Tap (Resource.Id.linearPostsSingleComment);
			Assert.IsType<CommentsActivity> (ActivityThread.Current);
			Assert.Equal ("دیدگاه کاربران در\"خواب نوزاد\"", Text (Resource.Id.txtTitle));
			Until (() => Comments ().Length == 4);
			// Top-level comments come newest first, and each one's replies follow it oldest first.
			// So the order is second, first, reply 1, reply 2.
			Assert.Equal (new [] { "دوم", "اول", "پاسخ ۱", "پاسخ ۲" }, Comments ());
			// The first row's user name is the account's first and last name joined by a space.
			Assert.Equal ("مینا رضایی", Rows (Resource.Id._tvUsername, Resource.Id.commentslist) [0]);
			// Tapping the first row's avatar opens the commenter's profile screen.
			ActivityThread.Run (() => ((ListView) ActivityThread.Current.FindViewById (Resource.Id.commentslist)).GetChildAt (0).FindViewById (Resource.Id._roundedImg).PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.IsType<ProfileVisitActivity> (ActivityThread.Current);
		}

		[Fact]
		public void CommentAndReplyAreSentAndTheListRefreshes ()
		{
			SignIn ();
			Read (4);
			Tap (Resource.Id.linearPostsSingleComment);
			Tap (Resource.Id.btComment);
			// The send dialog's heading quotes the post title.
			Assert.Equal ("ارسال دیدگاه در \"ویتامین ها در سه ماهه اول\"", InDialog (Resource.Id.txtSickQuestion).Text);
			// Sending empty text sends nothing, and the dialog stays open.
			Send ("");
			Assert.NotNull (ActivityThread.TopDialog);
			Send ("مفید بود");
			// A sent comment gives a toast, refreshes the list and closes the dialog.
			Until (() => ActivityThread.Toasts.Contains ("پیام ارسال شد") && Comments ().Length == 1);
			Assert.Null (ActivityThread.TopDialog);

			// The first row's reply button opens a dialog that names the commenter.
			ActivityThread.Run (() => ((ListView) ActivityThread.Current.FindViewById (Resource.Id.commentslist)).GetChildAt (0).FindViewById (Resource.Id._replyBt).PerformClick ());
			ActivityThread.WaitIdle ();
			Assert.Equal ("پاسخ به دیدگاه \"مینا رضایی\"", InDialog (Resource.Id.txtSickQuestion).Text);
			Send ("ممنون");
			Until (() => Comments ().Length == 2);
			var stored = JArray.Parse (Post (("Action", "Select_Comments_By_PostID"), ("PostId", PostSingleNewActivity.PostId.ToString ())));
			// On the server, the second listed comment's Parent_id is the first one's id, so the
			// reply is tied to the comment.
			Assert.Equal ((int) stored [0] ["id"], (int) stored [1] ["Parent_id"]);
			// the sent dialogs left nothing to go back through
			ActivityThread.Back ();
			// Back from the comments screen reaches the article.
			ActivityThread.WaitIdle ();
			Assert.IsType<PostSingleNewActivity> (ActivityThread.Current);
		}

		[Fact]
		public void ACommentTheServerRefusesSaysSendingFailed ()
		{
			SignIn ();
			// Post 99999 is unknown to the server, so the comment is refused. An error toast
			// shows, and the dialog stays open with its send label.
			PostActivity.SelectedPost = new Post { Id = 99999, Title = "حذف شده" };
			Start (typeof (PostSingleNewActivity));
			Tap (Resource.Id.linearPostsSingleComment);
			Tap (Resource.Id.btComment);
			Send ("سلام");
			Until (() => ActivityThread.Toasts.Contains ("خطا در ارسال پیام"));
			Assert.Equal ("ارسال", InDialog (Resource.Id.btnSend).Text);
		}

		[Fact]
		public void PublicMessagesFromTheHomeCardOpenAThreadThatTakesComments ()
		{
			SignIn ();
			// The hub card's message title ends with the newest public message's title, including
			// its sender prefix.
			Until (() => Text (Resource.Id.tvPublicMessageTitle).EndsWith ("کارشناس پشتیبانی اپ: مقاله های تازه"));
			Tap (Resource.Id.linearNewPublicMessage);
			Assert.IsType<PostListMessageActivity> (ActivityThread.Current);
			// The list shows the two public messages newest first, each with its definition line.
			Until (() => Rows (Resource.Id.publicmessage_title).Length == 2);
			Assert.Equal (new [] { "کارشناس پشتیبانی اپ: مقاله های تازه", "کارشناس پشتیبانی اپ: به برنامه خوش آمدید" }, Rows (Resource.Id.publicmessage_title));
			Assert.Equal ("مقاله های تازه درباره تغذیه منتشر شد.", Rows (Resource.Id.publicmessage_Definition) [0]);
			// Tapping the older message opens its thread screen with its own title.
			TapRow (1);
			Until (() => ActivityThread.Current is PublicMessagesActivity);
			Assert.Equal ("پیام اومایی", ActivityThread.Current.Title);
			Assert.Equal ("کارشناس پشتیبانی اپ: به برنامه خوش آمدید", Text (Resource.Id.publicmessage_title));
			// A comment and then a reply on the thread appear in the order they were sent.
			Tap (Resource.Id.btComment);
			Send ("سپاس");
			Until (() => Comments ().SequenceEqual (new [] { "سپاس" }));
			ActivityThread.Run (() => ((ListView) ActivityThread.Current.FindViewById (Resource.Id.commentslist)).GetChildAt (0).FindViewById (Resource.Id._replyBt).PerformClick ());
			ActivityThread.WaitIdle ();
			Send ("پاسخ");
			Until (() => Comments ().SequenceEqual (new [] { "سپاس", "پاسخ" }));
		}

		// ---- saved-post calls ----

		[Fact]
		public void SavedPostCallsAddListAndRemove ()
		{
			SignIn ();
			int id = ServerPostId ("آب کافی بنوشید");
			// Adding gives true, and the saved list then holds only that post. After removal the
			// list call gives null rather than an empty list, and adding unknown id 99999 gives
			// false.
			Assert.True (APIMethodes.shared.AddPostSaved (id));
			Assert.Equal (new [] { id }, APIMethodes.shared.Get_PostsSaveUser (0, 10).Select (p => p.Id));
			Assert.True (APIMethodes.shared.RemovePostSaved (id));
			Assert.Null (APIMethodes.shared.Get_PostsSaveUser (0, 10));
			Assert.False (APIMethodes.shared.AddPostSaved (99999));
		}
	}
}
