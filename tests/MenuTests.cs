// Sign-in behind the licence check, the menu, screen switching and the status bar.
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Each test starts its own game and drives it with text commands such as "tap" and "key".
	/// Show() dumps the screen as lines of a control path, two spaces and the quoted text.
	/// </summary>
	public class MenuTests
	{
		[Fact]
		public void FirstSignInGoesToTutorialFightAndReturningPlayerToGarage()
		{
			// Both starts share this folder, so the tutorial stage saved later carries over to the
			// second start.
			string data = TestGame.TempFolder();
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("InitialSplashOrIntro");
			Assert.NotNull(ServerCodeWrapper.Instance.MyPvPProfile);
			player.Wait(1);
			Assert.Equal("special_event_arena_ld", Application.loadedLevelName);

			// Saving COMPLETE_STAGE into the shared folder makes the next GamePlayer start as a
			// returning player.
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("InitialSplashOrIntro");
			player.Wait(1);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
		}
	
		[Fact]
		public void ReturnFromTutorialFightOpensMap()
		{
			GamePlayer player = TestGame.Garage();
			// With this category set, reloading the garage level opens the map rather than the
			// garage screen.
			Globals.FightCategory = eFightCategory.TUTORIAL_FIGHT;
			Application.LoadLevel("grade1_garage_ld");
			player.Wait(2);
			Assert.Contains("MapScreen/", player.Show());
			Assert.DoesNotContain("GarageScreen/BC/bottom_bar/play_button", player.Show());
		}

		[Fact]
		public void BackButtonClosesPopupThenAsksToQuit()
		{
			GamePlayer player = TestGame.Garage();
			player.Run("key Escape");
			player.Wait(0.5f);
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			Assert.Contains("SettingsPopupScreen/settings/language_btn", player.Show());
			// The first Escape closes the open settings popup. The next, with no popup open,
			// brings up the quit prompt.
			player.Run("key Escape");
			player.Wait(0.5f);
			Assert.DoesNotContain("SettingsPopupScreen/", player.Show());
			player.Run("key Escape");
			player.Wait(0.5f);
			Assert.Contains("GenericPopup/popup/msg1  \"" + MenuBaseScreen.GetTextByTextID("android_exit_popup_msg") + "\"", player.Show());
			player.Run("tap GenericPopup/popup/yes_button");
			Assert.True(EngineHost.QuitRequested);
		}

		[Fact]
		public void StatusBarShowsCurrencyAndLevel()
		{
			GamePlayer player = TestGame.Garage();
			// Balances are read first, so the asserts hold whatever the starting amounts are.
			int gems = UserData.Instance.BalanceCurrency.Gems;
			int gold = UserData.Instance.BalanceCurrency.Gold;
			UserData.Instance.BalanceCurrency.AddGems(40);
			UserData.Instance.BalanceCurrency.AddGold(900);
			((MenuController)Object.FindObjectOfType(typeof(MenuController))).UserDataScreenObject.UpdateScreen();
			player.Wait(3);
			string screen = player.Show();
			// "#,0" groups thousands, so 1900 gold shows as "1,900".
			Assert.Contains("UserDataBar/TR/gems/value  \"" + (gems + 40).ToString("#,0") + "\"", screen);
			Assert.Contains("UserDataBar/TR/gold/value  \"" + (gold + 900).ToString("#,0") + "\"", screen);
			Assert.Contains("UserDataBar/TL/player_stats/player/player_image/bg/level_number  \"1\"", screen);
			// The more-games button pays the server's reward of 5 gems.
			player.Run("tap GarageScreen/TR/iron_kill_plus_one_button");
			// The 40 added above plus the 5 paid by the tap give gems + 45.
			Assert.Equal(gems + 45, UserData.Instance.BalanceCurrency.Gems);
		}
	}
}
