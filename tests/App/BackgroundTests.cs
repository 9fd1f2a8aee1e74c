// The polling service, the start at boot, the pushes, the
// notification channels and what a notification opens, the push token and the local stores. The
// server's side (a followed question and its answers, the public messages it seeds) is made through
// its form actions; a notification is opened as the host does, by sending its content intent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Widget;
using DraroVo.Models;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace DraroVo.Tests
{
	public class BackgroundTests : AppTest, IDisposable
	{
		/// <summary>
		/// Counter behind every test account: seeded from the low 16 bits of the clock plus 50000,
		/// so it starts between 50000 and 115535 and varies from run to run, and each Account call
		/// takes the next value. With n = 50001 the user is "bg50001" and the mobile "0936" plus
		/// "0050001", since D7 pads to seven digits.
		/// </summary>
		static int next = (Environment.TickCount & 0xFFFF) + 50000;
		/// <summary>
		/// Id under which the polling service's own standing notification is looked up; the first
		/// service test checks its text, and the busy-chat test expects it to be the only one
		/// shown.
		/// </summary>
		const int ServiceNotification = 191920;

		/// <summary>
		/// Static switches outlive a test in this process, so each test starts from the same state:
		/// both push paths on, no chat or questions screen marked running, no poll in progress and
		/// no cached profile in the hub or the service. Tests that turn a switch off rely on it
		/// being reset here.
		/// </summary>
		public BackgroundTests (ServerFixture server) : base (server)
		{
			Database.CloseAllConnections ();   // the screens of the test before may have used the store while they closed
			GeneralMethods.UseFirebaseNotifications = GeneralMethods.UseLegacyNotificationService = true;
			GeneralMethods.ChatRoomIsRunning = GeneralMethods.QuestionsIsRunning = false;
			AnswerVoiceActivity.ChatIsbusy = false;
			MainActivity.PInfo = ZenvariaService.PInfo = null;
			ZenvariaService.ZenvariaChat = null;
		}

		/// <summary>The service stops with the test, and a poll still on its way ends before the next test's device starts.</summary>
		public void Dispose ()
		{
			// Stopping the service goes through the host's UI thread, like every other call into
			// the app in these tests.
			ActivityThread.Run (() => Application.Context.StopService (new Intent (Application.Context, typeof (ZenvariaService))));
			ActivityThread.WaitIdle ();
			// Waits at most 100 × 50 ms, about five seconds, for a poll still running to clear the
			// busy flag.
			for (int i = 0; i < 100 && AnswerVoiceActivity.ChatIsbusy; i++)
				Thread.Sleep (50);
			ActivityThread.WaitIdle ();
		}

		// ---- helpers ----

		object ServerValue (string sql, params object [] args)
		{
			// Opens the server's own SQLite file to read or change rows directly. Pooling is off,
			// so the file is closed when the connection is disposed and the fixture can later
			// delete its data folder.
			using var cn = new SqliteConnection ("Data Source=" + Path.Combine (Server.DataDir, "server", "zenvaria.db") + ";Pooling=False");
			cn.Open ();
			using var cmd = cn.CreateCommand ();
			cmd.CommandText = sql;
			// Each argument binds to the placeholder $0, $1 and so on, in the order given.
			for (int i = 0; i < args.Length; i++)
				cmd.Parameters.AddWithValue ("$" + i, args [i]);
			return cmd.ExecuteScalar ();
		}

		/// <summary>An activated account on the server; with local = true it is also this phone's signed-in profile.</summary>
		string Account (bool local = false, string acces = "", int? lastSeenMessage = null)
		{
			// Interlocked keeps the shared counter consistent if tests run on several threads.
			int n = Interlocked.Increment (ref next);
			string user = "bg" + n, mobile = "0936" + n.ToString ("D7");
			var form = new [] { ("Username", user), ("Mobile", mobile), ("Password", "pass123"), ("Firstname", "مینا"), ("Lastname", "کاظمی"),
				("Email", ""), ("Introducer", ""), ("SerialNumber", ""), ("AndroidId", "phone-" + n), ("Device", "Android") };
			// The server answers "4" when the free registration is accepted; the same fields are
			// sent again with the activation code to finish it.
			Assert.Equal ("4", Post (form.Append (("Action", "RegisterFreeUserApp")).ToArray ()));
			// The code is read back from the server's log of the SMS it would have sent, and the
			// JSON reply carries the account's serial number.
			string serial = (string) JObject.Parse (Post (form.Append (("Action", "ValidateRegisterationCode")).Append (("ValidationCode", Server.CodeFor (mobile))).ToArray ())) ["SerialNumber"];
			if (acces != "")   // test code marks the account paid, on the server and in the stored profile
				ServerValue ("UPDATE users SET Acces=$0 WHERE SerialNumber=$1", acces, serial);
			// ID 1 makes this the phone's single profile row. A given lastSeenMessage means the
			// service treats messages up to that id as already seen.
			if (local)
				new Database ().InsertOrUpdateTable (new PersonalInfo { ID = 1, UserName = user, SerialNumber = serial, Status = 0, Acces = acces, FirstName = "مینا", LastSeenPublicMessageId = lastSeenMessage }, Database.dbName);
			return serial;
		}

		/// <summary>A question the signed-in user asked and follows (as the app stores it), answered by another user; returns its id.</summary>
		int AnsweredQuestion (string serial, string title)
		{
			// The server replies with the new question's id as plain text.
			int q = int.Parse (Post (("Action", "AddQuestion"), ("SerialNumber", serial), ("Title", title), ("Type", "common"), ("Body", "از چه ماهی؟"),
				("Category", "تغذیه"), ("Tags", ""), ("Device", "Android"), ("BlockUsers", "no")));
			// Following the question on the server is what makes its later answers reach the app.
			Assert.Equal ("1", Post (("Action", "AddQuestionNotification"), ("SerialNumber", serial), ("QuestionId", q.ToString ())));
			new Database ().InserToTable (new Question { id = q, Title = title, Body = "از چه ماهی؟", CreatedDate = DateTime.Now }, Database.dbName);
			// Answer registers a new account for each call, so the answer always comes from
			// someone other than the asker.
			Answer (q, "از شش ماهگی");
			return q;
		}

		/// <summary>
		/// Any reply but "0" counts as the answer being stored.
		/// </summary>
		void Answer (int q, string body)
			=> Assert.NotEqual ("0", Post (("Action", "AddAnswerWithReply"), ("SerialNumber", Account ()), ("Question_id", q.ToString ()), ("Body", body)));

		/// <summary>
		/// With no message rows MAX is NULL, so this needs the server to hold at least one public
		/// message.
		/// </summary>
		int NewestMessage => Convert.ToInt32 (ServerValue ("SELECT MAX(Id) FROM posts WHERE Kind='message'"));
		string MessageTitle (int id) => (string) ServerValue ("SELECT Title FROM posts WHERE Id=$0", id);

		/// <summary>
		/// Notifications are posted from service and push threads, so every read takes the same
		/// lock and returns a copy or one entry; a missing id gives null.
		/// </summary>
		static Notification Shown (int id) { lock (ActivityThread.Notifications) return ActivityThread.Notifications.GetValueOrDefault (id); }
		static int [] ShownIds () { lock (ActivityThread.Notifications) return ActivityThread.Notifications.Keys.ToArray (); }
		static Notification UntilShown (int id) { Until (() => Shown (id) != null); return Shown (id); }
		/// <summary>
		/// When several notifications match, Last returns the final one in the dictionary's
		/// enumeration.
		/// </summary>
		static Notification UntilShown (Func<Notification, bool> which) { Until (() => ShownAll ().Any (which)); return ShownAll ().Last (which); }
		static Notification [] ShownAll () { lock (ActivityThread.Notifications) return ActivityThread.Notifications.Values.ToArray (); }

		/// <summary>The user taps the notification: the host sends its content intent.</summary>
		static Activity Open (Notification n)
		{
			// Sending the intent starts the target screen; once the UI thread is idle it is the
			// current activity.
			ActivityThread.Run (n.ContentIntent.Send);
			ActivityThread.WaitIdle ();
			return ActivityThread.Current;
		}

		static void Push (params (string key, string value) [] data)
		{
			// The test sends pushes straight to the service registered for the Firebase messaging
			// action, as a delivered push would arrive. A key given twice makes ToDictionary
			// throw.
			var service = (Firebase.Messaging.FirebaseMessagingService) ActivityThread.ServiceFor ("com.google.firebase.MESSAGING_EVENT");
			ActivityThread.Run (() => service.OnMessageReceived (new Firebase.Messaging.RemoteMessage (data.ToDictionary (d => d.key, d => d.value))));
		}

		/// <summary>
		/// The app's store for the push token and for the pending-sync flags that the tests check.
		/// </summary>
		static ISharedPreferences Fcm => Application.Context.GetSharedPreferences ("zenvaria_fcm", FileCreationMode.Private);
		/// <summary>
		/// Single fails unless exactly one profile row is stored.
		/// </summary>
		static PersonalInfo Stored () => new Database ().GetTableData<PersonalInfo> (Database.dbName).Single ();
		static NotificationChannel Channel (string id) => ((NotificationManager) Application.Context.GetSystemService (Context.NotificationService)).GetNotificationChannel (id);

		// ---- the polling service ----

		[Fact]
		public void ServiceBringsNewAnswersOfFollowedQuestionsIntoANotificationThatOpensTheQuestions ()
		{
			string serial = Account (true, "ZenvariaChat", NewestMessage);   // no public message comes
			int q = AnsweredQuestion (serial, "غذای کمکی");

			Assert.IsType<MainActivity> (Launch ());
			// The answer notification is posted under the question's id.
			var n = UntilShown (q);
			Assert.Equal ("دریافت اعلان‌ها فعال است", Shown (ServiceNotification).Text);
			// The title counts the new answers and the text names the question.
			Assert.Equal (("1 پیام جدید در اوماچت", " در پرسش \"غذای کمکی\""), (n.Title, n.Text));
			Assert.Contains (new Database ().GetTableData<Answer> (Database.dbName), a => a.Question_id == q && a.Body == "از شش ماهگی");
			// the home card of unread answers is refreshed
			Until (() => ActivityThread.Current.FindViewById<TextView> (Resource.Id.tvAnswerNotifTitle).Text == "شما ۱ پیغام خوانده نشده دارید");

			var opened = Open (n);
			Assert.IsType<QuestionsActivity> (opened);
			Assert.True (opened.Intent.GetBooleanExtra ("shownotification", false));
		}

		[Fact]
		public void ServiceSkipsItsPollWhileTheChatIsBusyThenShowsTheNewPublicMessage ()
		{
			Account (true);
			int newest = NewestMessage;
			// While the chat is marked busy the service skips its poll. After a wait of 1.5 s,
			// only its standing notification should exist.
			AnswerVoiceActivity.ChatIsbusy = true;
			Assert.IsType<MainActivity> (Launch ());
			UntilShown (ServiceNotification);
			ActivityThread.Wait (1500);
			Assert.Equal (new [] { ServiceNotification }, ShownIds ());

			AnswerVoiceActivity.ChatIsbusy = false;
			ZenvariaService.MarkChatRoomActive ();   // polls again now
			var n = UntilShown (newest);
			Assert.Equal (("پیام کارشناس پشتیبانی اپ در اوما", MessageTitle (newest)), (n.Ticker, n.Title));
			// Showing the message also records it as seen, with the title prefixed, in the stored
			// profile.
			Assert.Equal (newest, Stored ().LastSeenPublicMessageId);
			Assert.Equal (" پیام کارشناس پشتیبانی اپ: " + MessageTitle (newest), Stored ().LastSeenPublicMessageTitle);

			Assert.IsType<PublicMessagesActivity> (Open (n));
			Assert.Contains (MessageTitle (newest), View<TextView> (Resource.Id.publicmessage_title).Text);
		}

		// ---- boot ----

		[Fact]
		public void BootStartsTheServiceUnlessTheLegacyServiceIsOff ()
		{
			int q = AnsweredQuestion (Account (true, "ZenvariaChat"), "شیر مادر");
			// With the legacy service off, the boot broadcast must start no service and show
			// nothing within half a second.
			GeneralMethods.UseLegacyNotificationService = false;
			ActivityThread.Broadcast (new Intent (Intent.ActionBootCompleted));
			ActivityThread.Wait (500);
			Assert.Empty (ActivityThread.Services);
			Assert.Empty (ShownIds ());

			GeneralMethods.UseLegacyNotificationService = true;
			ActivityThread.Broadcast (new Intent (Intent.ActionBootCompleted));
			UntilShown (ServiceNotification);
			Assert.Contains (typeof (ZenvariaService), ActivityThread.Services.Keys);
			// no screen is open: the service reads the stored profile itself, its access, the answers and the public messages
			Assert.Equal (" در پرسش \"شیر مادر\"", UntilShown (x => x.Title == "1 پیام جدید در اوماچت").Text);
			// The service keeps its own copy of the profile, while the hub's stays null because no
			// screen opened.
			Until (() => ZenvariaService.PInfo?.LastSeenPublicMessageId == NewestMessage);
			Assert.Null (MainActivity.PInfo);
			Assert.Equal (NewestMessage, Stored ().LastSeenPublicMessageId);
		}

		// ---- question push ----

		[Fact]
		public void QuestionPushSyncsTheAnswersAndShowsItsNotificationSilencedOrPendingAsTheCaseIs ()
		{
			string serial = Account (true);
			int q = AnsweredQuestion (serial, "دندان درآوردن");

			// A question push both shows its title and body and syncs that question's answers into
			// the local store.
			Push (("type", "question"), ("title", "پاسخ تازه"), ("body", "در پرسش شما"), ("questionId", q.ToString ()));
			var n = UntilShown (x => x.Title == "پاسخ تازه");
			Assert.Equal (("در پرسش شما", "zenvaria_messages"), (n.Text, n.ChannelId));
			// As with the polling service, the notification id is the question id.
			Assert.Equal (q, ShownIds ().Single (id => Shown (id) == n));
			Assert.Contains (new Database ().GetTableData<Answer> (Database.dbName), a => a.Question_id == q);
			Assert.False (Fcm.GetBoolean ("pending_question_sync", false));
			Assert.IsType<QuestionsActivity> (Open (n));

			// a silenced question: the silent channel; nothing new on the server: the sync is left pending
			new Database ().SetQuestionSilentNotification (q, true);
			Push (("type", "question"), ("title", "باز هم"), ("questionId", q.ToString ()));
			Assert.Equal ("zenvaria_messages_silent", UntilShown (x => x.Title == "باز هم").ChannelId);
			Assert.True (Fcm.GetBoolean ("pending_question_sync", false));

			// the hub retries the pending sync
			Answer (q, "با پماد");
			// Opening the hub retries the pending sync, which now finds the new answer and clears
			// the flag.
			Launch ();
			Until (() => !Fcm.GetBoolean ("pending_question_sync", false));
			Assert.Contains (new Database ().GetTableData<Answer> (Database.dbName), a => a.Body == "با پماد");
		}

		// ---- public-message push ----

		[Fact]
		public void PublicMessagePushShowsTheNewMessageElseKeepsTheSyncPendingAndOpensTheHub ()
		{
			Account (true);
			int newest = NewestMessage;
			// With no title in the push, the notification is built from the newest message fetched
			// from the server.
			Push (("type", "public_message"));
			var n = UntilShown (newest);
			Assert.Equal (("پیام کارشناس پشتیبانی اپ در اوما", MessageTitle (newest)), (n.Ticker, n.Title));
			Assert.Equal (typeof (PublicMessagesActivity), n.ContentIntent.Intent.TargetType);
			Assert.False (Fcm.GetBoolean ("pending_public_message_sync", false));
			Assert.Equal (newest, Stored ().LastSeenPublicMessageId);

			// no newer message: pending, and a notification from the push that opens the hub
			Push (("type", "public_message"), ("title", "پیام اوما"), ("body", "سلام"));
			var fallback = UntilShown (x => x.Title == "پیام اوما");
			Assert.True (Fcm.GetBoolean ("pending_public_message_sync", false));
			Assert.IsType<MainActivity> (Open (fallback));
		}

		// ---- other pushes ----

		[Fact]
		public void OtherPushesOpenTheHubOrTheirTargetAndAreIgnoredWhenPushesAreOff ()
		{
			Account (true);
			Push (("type", "open_app"), ("title", "بیا"), ("body", "مطلب تازه"));
			Assert.IsType<MainActivity> (Open (UntilShown (x => x.Title == "بیا")));

			// A push naming a target screen and an id is shown under that id and opens that
			// screen.
			Push (("type", "news"), ("title", "پرسش ها"), ("target", "QuestionsActivity"), ("id", "77"));
			Assert.Equal (typeof (QuestionsActivity), UntilShown (77).ContentIntent.Intent.TargetType);

			// With Firebase notifications off, a push adds nothing within half a second.
			GeneralMethods.UseFirebaseNotifications = false;
			int count = ShownIds ().Length;
			Push (("type", "open_app"), ("title", "خاموش"));
			ActivityThread.Wait (500);
			Assert.Equal (count, ShownIds ().Length);
		}

		// ---- channels ----

		[Fact]
		public void PushCreatesTheChannelsAndRecreatesAMismatchedOne ()
		{
			var manager = (NotificationManager) Application.Context.GetSystemService (Context.NotificationService);
			// A channel with the right id but the wrong importance and name, plus a deleted silent
			// channel, check that a push repairs both.
			manager.CreateNotificationChannel (new NotificationChannel ("zenvaria_messages", "old", NotificationImportance.Low));
			manager.DeleteNotificationChannel ("zenvaria_messages_silent");
			Account (true);
			Push (("type", "open_app"), ("title", "کانال"));
			UntilShown (x => x.Title == "کانال");

			var sound = Channel ("zenvaria_messages");
			Assert.Equal ((NotificationImportance.Max, "Zenvaria Messages"), (sound.Importance, sound.Name));
			// The sound URI ends with the raw resource id of the app's message tone, and the
			// "oomaapp4" channel uses the same sound.
			Assert.EndsWith ("/" + Resource.Raw.zenvaria_new_message, sound.Sound.ToString ());
			Assert.Equal (sound.Sound.ToString (), Channel ("oomaapp4").Sound.ToString ());
			var silent = Channel ("zenvaria_messages_silent");
			Assert.True (silent.Sound == null && silent.ShouldVibrate () && silent.Importance == NotificationImportance.Max);
		}

		// ---- push token ----

		[Fact]
		public void HubSendsThePushTokenAndANewTokenReplacesIt ()
		{
			string serial = Account (true);
			object ServerToken () => ServerValue ("SELECT t.token FROM tokens t JOIN users u ON u.id=t.user_id WHERE u.SerialNumber=$0", serial);
			Launch ();
			// Starting the hub registers the current Firebase token, and the prefs record what was
			// sent.
			Until (() => Fcm.GetString ("registered_fcm_token", "") == Firebase.Messaging.FirebaseMessaging.Token);
			Assert.Equal (Firebase.Messaging.FirebaseMessaging.Token, ServerToken ());

			var service = (Firebase.Messaging.FirebaseMessagingService) ActivityThread.ServiceFor ("com.google.firebase.MESSAGING_EVENT");
			service.OnNewToken ("new-token:APA91b");
			Until (() => Fcm.GetString ("registered_fcm_token", "") == "new-token:APA91b");
			Assert.Equal ("new-token:APA91b", ServerToken ());

			// A blank token is ignored: the server keeps the previous one.
			service.OnNewToken ("  ");
			ActivityThread.Wait (300);
			Assert.Equal ("new-token:APA91b", ServerToken ());
		}

		[Fact]
		public void TokenWithoutASignedInUserStaysPending ()
		{
			// An empty serial stands for no signed-in user. A new token is then only kept as
			// pending, not registered.
			MainActivity.PInfo = new PersonalInfo { SerialNumber = "" };
			var service = (Firebase.Messaging.FirebaseMessagingService) ActivityThread.ServiceFor ("com.google.firebase.MESSAGING_EVENT");
			service.OnNewToken ("early-token");
			ActivityThread.Wait (500);
			Assert.Equal (("early-token", ""), (Fcm.GetString ("pending_fcm_token", ""), Fcm.GetString ("registered_fcm_token", "")));
		}

		// ---- local stores ----

		[Fact]
		public void FirstStartMakesTheStoresAndTheHubCopiesTheContentDatabase ()
		{
			// Without a stored profile the launcher opens the entrance screen.
			Assert.IsType<EnteranceActivity> (Launch ());
			Assert.Empty (new Database ().GetTableData<Answer> (Database.dbName));   // a table made on first use
			Account (true);
			Assert.IsType<MainActivity> (Launch ());
			var content = Database.GetDbPath ("ZenvariaDataInitial.db");
			// The copied content database is opened read-only to count rows in two of its tables.
			using var cn = new SqliteConnection ("Data Source=" + content + ";Mode=ReadOnly;Pooling=False");
			cn.Open ();
			long Count (string table) { using var c = cn.CreateCommand (); c.CommandText = "SELECT COUNT(*) FROM " + table; return (long) c.ExecuteScalar (); }
			Assert.Equal (40, Count ("WeekByWeekInfo"));
			Assert.True (Count ("CheckLists") > 0);
		}
	}
}
