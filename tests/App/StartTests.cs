/*
 * Checks which screen launch opens, based on the profile stored on the device. With no stored
 * profile it opens EnteranceActivity with its login and activate buttons. A profile with a serial
 * opens MainActivity and loads that profile into MainActivity.PInfo. A profile with an empty
 * serial still opens the entrance.
 */
using Android.App;
using DraroVo.Models;
using Xunit;

namespace DraroVo.Tests
{
	public class StartTests : AppTest
	{
		public StartTests (ServerFixture server) : base (server) { }

		[Fact]
		public void NewUserSeesTheEntrance ()
		{
			Assert.IsType<EnteranceActivity> (Launch ());
			Assert.NotNull (View<Android.Widget.Button> (Resource.Id.btLogin));
			Assert.NotNull (View<Android.Widget.Button> (Resource.Id.btActive));
		}

		[Fact]
		public void RegisteredUserSeesTheHub ()
		{
			new Database ().InsertOrUpdateTable (new PersonalInfo { ID = 1, UserName = "sara1", SerialNumber = "S-1", Status = 0 }, Database.dbName);
			Assert.IsType<MainActivity> (Launch ());
			Assert.Equal ("sara1", MainActivity.PInfo.UserName);
		}

		[Fact]
		public void ProfileWithoutSerialStillNeedsTheEntrance ()
		{
			new Database ().InsertOrUpdateTable (new PersonalInfo { ID = 1, UserName = "sara1", SerialNumber = "" }, Database.dbName);
			Assert.IsType<EnteranceActivity> (Launch ());
		}
	}
}
