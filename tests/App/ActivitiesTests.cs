using System;
using System.Linq;
using Android.App;
using Android.Content;
using DraroVo.Models;
using Xunit;

namespace DraroVo.Tests
{
	public class ActivitiesTests : AppTest
	{
		public ActivitiesTests (ServerFixture server) : base (server) { }

		/// <summary>Every [Activity] opens, for a registered user with a child, with what its starter puts in the Intent.
		/// AnswerActivity is left out: it is the base of the chat screen AnswerVoiceActivity, nothing starts it, and its
		/// adapter needs the voice screen.</summary>
		[Fact]
		public void EveryActivityOpensForARegisteredUser ()
		{
			var db = new Database ();
			db.InsertOrUpdateTable (new PersonalInfo { ID = 1, UserName = "sara1", SerialNumber = "S-1", Status = 1, PregnancyStartDay = DateTime.Today.AddDays (-60) }, Database.dbName);
			db.InsertOrUpdateTable (new Child { id = 5, Name = "نیلا", Birthdate = DateTime.Today.AddDays (-100), Active = true }, Database.dbName);
			Launch ();
			PostActivity.SelectedPost = new Post { Id = 1, Title = "پست" };
			QuestionsActivity.SelectedQuestion = new Question { id = 1, Title = "سوال", Body = "متن", CreatedDate = DateTime.Now };
			var failed = AppAssembly.GetTypes ()
				.Where (t => typeof (Activity).IsAssignableFrom (t) && !t.IsAbstract && t != typeof (AnswerActivity) && t.GetCustomAttributes (typeof (ActivityAttribute), false).Any ())
				.Where (t => {
					ActivityThread.Errors.Clear ();
					var intent = new Intent (Application.Context, t);
					if (typeof (AnswerActivity).IsAssignableFrom (t))
						intent.PutExtra ("QuestionTitle", "سوال").PutExtra ("QuestionDefinition", "متن").PutExtra ("CreatedDateType", DateTime.Now.ToString ("s"))
							.PutExtra ("CreatedDate", "امروز").PutExtra ("VisitCount", "1").PutExtra ("Category", "بارداری").PutExtra ("QuestionId", 1).PutExtra ("UserQuestionId", 1);
					try { ActivityThread.Start (intent); ActivityThread.WaitIdle (); } catch (Exception e) { ActivityThread.Errors.Add (e); }
					return ActivityThread.Errors.Count > 0;
				})
				.Select (t => t.Name + ": " + ActivityThread.Errors [0].GetBaseException ()).ToList ();
			Assert.True (failed.Count == 0, string.Join ("\n", failed));
		}
	}
}
