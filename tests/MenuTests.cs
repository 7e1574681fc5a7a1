// A2-A5: sign-in behind the licence check, the menu, screen switching and the status bar.
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		[Fact]
		public void FirstSignInGoesToTutorialFightAndReturningPlayerToGarage()
		{
			string data = TestGame.TempFolder();
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("InitialSplashOrIntro");
			Assert.NotNull(ServerCodeWrapper.Instance.MyPvPProfile);
			player.Wait(1);
			Assert.Equal("special_event_arena_ld", Application.loadedLevelName);

			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("InitialSplashOrIntro");
			player.Wait(1);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
		}
	}
}
