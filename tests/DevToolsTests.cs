// The developer tools live while Globals.CheatEnabled is true: the cheat menu, the splash's developer buttons,
// the economy simulation and the bot accounts.
using System.IO;
using System.Linq;
using System.Reflection;
using GameSparks.Server;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class DevToolsTests
	{
		// The garage's cheat menu, opened by the bottom bar's test button.
		static GamePlayer CheatMenu(string data = null)
		{
			GamePlayer player = TestGame.Garage(data);
			player.Run("tap GarageScreen/BC/bottom_bar/comingsoon_button");
			player.Wait(1);
			return player;
		}

		[Fact]
		public void CheatMenuGrantsCurrencyRobotsNodesAndMailsReport()
		{
			GamePlayer player = CheatMenu();
			int gems = UserData.Instance.BalanceCurrency.Gems;
			int gold = UserData.Instance.BalanceCurrency.Gold;
			player.Run("tap FightModePopup/fightmode/getGems");
			player.Run("tap FightModePopup/fightmode/getGold");
			player.Run("tap FightModePopup/fightmode/unlock_africa_robot");
			player.Wait(6);
			string screen = player.Show();
			Assert.Contains("UserDataBar/TR/gems/value  \"" + (gems + 10000).ToString("#,0") + "\"", screen);
			Assert.Contains("UserDataBar/TR/gold/value  \"" + (gold + 100000).ToString("#,0") + "\"", screen);
			Assert.Contains("sandman", UserData.Instance.OwnedRobots);
			player.Run("tap FightModePopup/fightmode/send_mail");
			Assert.StartsWith("mailto:support@studio.example?subject=Player%20report", EngineHost.LastOpenedUrl);
			Assert.Contains("gold%3A%20" + (gold + 100000), EngineHost.LastOpenedUrl);
			player.Run("tap FightModePopup/fightmode/unlock_map_nodes");
			player.Wait(3);
			Assert.Equal(6, PlayerProgression.Instance.CurrentProgressionLevel);
			Assert.Contains("UserDataBar/TL/player_stats/player/trophies  \"‡15\"", player.Show());
		}

		// The cheat's unlock reloads the garage scene, whose door is the persistent one: league and PvP fights still start.
		[Fact]
		public void FightsStartAfterUnlockingMapNodes()
		{
			foreach (string[] taps in new[] {
				new[] { "GarageScreen/BC/bottom_bar/play_button", "MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button", "LeagueFightInfoPopupScreen/fightinfo/fight_button" },
				new[] { "GarageScreen/BC/bottom_bar/pvp_button", "PvPScreen/m_pvpListItem/bg/pvp_action/enter_button", "PvPFightInfoPopupScreen/fightinfo/fight_button" } })
			{
				GamePlayer player = CheatMenu();
				player.Run("tap FightModePopup/fightmode/unlock_map_nodes");
				player.Wait(3);
				foreach (string tap in taps)
				{
					Assert.Equal("", player.Run("tap " + tap));
					player.Wait(2);
				}
				player.Wait(4);
				Assert.NotNull(Object.FindObjectOfType(typeof(InGameMenuController)));
			}
		}

		[Fact]
		public void CheatMenuResetsAndFinishesTutorial()
		{
			string data = TestGame.TempFolder();
			GamePlayer player = CheatMenu(data);
			player.Run("tap FightModePopup/fightmode/FTUE");
			player.Wait(1);
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(1);
			player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("InitialSplashOrIntro");
			player.Wait(1);
			Assert.Equal("special_event_arena_ld", Application.loadedLevelName);

			player = CheatMenu(data);
			EngineHost.LoggedExceptions.Clear();
			player.Run("tap FightModePopup/fightmode/FinishFTUE");
			player.Wait(1);
			Assert.Equal("Splash", Application.loadedLevelName);
			Assert.Equal(eFTUE_STAGE.COMPLETE_STAGE, FTUE.Instance.CurrentStageFTUE);
			// The Splash scene's second sound helper keeps the table that the first one read.
			Assert.DoesNotContain(EngineHost.LoggedExceptions, e => e is System.ArgumentException);
		}

		[Fact]
		public void TestArenaFightsEndByPauseCheatOnQuickFightResult()
		{
			GamePlayer player = TestGame.Garage();
			string[] arenas = { "junkyard", "shipyard", "chinastreet", "fallenstatue", "oilrig", "templeruins", "christmas", "special_event_arena" };
			for (int i = 0; i < arenas.Length; i++)
			{
				// The result screen continues to the map, whose bottom bar has the same test button.
				Assert.Equal("", player.Run("tap " + (i == 0 ? "GarageScreen" : "MapScreen") + "/BC/bottom_bar/comingsoon_button"));
				player.Wait(1);
				Assert.Equal("", player.Run("tap FightModePopup/fightmode/" + arenas[i]));
				player.Wait(6);
				Assert.EndsWith("_ld", Application.loadedLevelName);
				Assert.NotEqual("grade1_garage_ld", Application.loadedLevelName);
				player.Run("key Escape");
				player.Wait(1);
				bool win = i % 2 == 0;
				Assert.Equal("", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/" + (win ? "empty1" : "empty2")));
				player.Wait(10);
				Assert.Equal(win ? eFightResult.WIN : eFightResult.LOSE, Globals.FightResult);
				string result = "QuickFightResultScreen/fightresult/" + (win ? "" : "lose/") + "continue_button";
				Assert.Contains(result, player.Show());
				player.Run("tap " + result);
				player.Wait(2);
			}
		}

		// The Splash as started on the device; past the installer check the test itself runs SplashManager's
		// sign-in, as the check's success would.
		static GamePlayer SplashSignedIn(string data)
		{
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.Start();
			player.Wait(3);
			Assert.Contains(MenuBaseScreen.GetTextByTextID("install_valid_app"), player.Show());
			Assert.DoesNotContain("[GUI", player.Show());
			SplashManager splash = GameObject.Find("SplashManager").GetComponent<SplashManager>();
			MethodInfo authentication = typeof(SplashManager).GetMethod("Authentication", BindingFlags.Instance | BindingFlags.NonPublic);
			ServerCodeWrapper.Instance.InitializeServer(ready => authentication.Invoke(splash, null));
			player.Wait(3);
			return player;
		}

		[Fact]
		public void SplashDeveloperButtonsStartTheGame()
		{
			string data = TestGame.TempFolder();
			GamePlayer player = SplashSignedIn(data);
			Assert.Contains("[GUI \"Play With FTUE\"]", player.Show());
			player.Run("tap Play Without FTUE");
			player.Wait(3);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
			Assert.Equal("sumoistnoodle", UserData.Instance.SelectedRobotName);

			player = SplashSignedIn(data);
			player.Run("tap Continue Game");
			player.Wait(3);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);

			player = SplashSignedIn(data);
			player.Run("tap Delete Cloud Data");
			player.Wait(0.1f);
			player.Run("tap Continue Game");
			player.Wait(3);
			Assert.Equal("special_event_arena_ld", Application.loadedLevelName);

			player = SplashSignedIn(TestGame.TempFolder());
			player.Run("tap Play With FTUE");
			player.Wait(3);
			Assert.Equal("special_event_arena_ld", Application.loadedLevelName);
		}

		// The Simulation scene, on an account with the cheat menu's gold.
		static GamePlayer Simulation(string data)
		{
			CheatMenu(data).Run("tap FightModePopup/fightmode/getGold");
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("Simulation");
			player.Wait(0.1f);
			return player;
		}

		[Fact]
		public void SimulationPlaysLeagueRunAndWritesCsv()
		{
			string data = TestGame.TempFolder();
			GamePlayer player = Simulation(data);
			player.Run("type MaxLeagueNum 3");
			player.Run("tap CollectDailyReward");
			player.Run("tap SimulateButton");
			player.Wait(2);
			Assert.Contains("SimulateButton  [Button]", player.Show());
			string[] rows = File.ReadAllLines(Path.Combine(data, "simulationData.csv"));
			Assert.StartsWith("Sr.No.,EventName", rows[0]);
			Assert.Contains(rows, row => row.StartsWith("2,Daily Reward 0,GOLD,"));
			Assert.Equal(3, rows.Count(row => row.Contains(",League Fight,")));
			Assert.Contains("Total League Fight : 3", rows.Last());

			// A second, shorter run writes the file anew: the league total is already met, so only its summary follows.
			player.Run("type MaxLeagueNum 1");
			player.Run("tap SimulateButton");
			player.Wait(2);
			rows = File.ReadAllLines(Path.Combine(data, "simulationData.csv"));
			Assert.StartsWith("Sr.No.,EventName", rows[0]);
			Assert.Single(rows, row => row.Contains(",Summary,"));
			Assert.DoesNotContain(rows, row => row.Contains(",League Fight,"));
		}

		// On a new device, with every field left empty, the run buys its Gen I robot with the new save's gold and plays
		// 15 league fights; the league's Gen II nodes make it buy its Gen II robot. A second start goes on from its totals.
		[Fact]
		public void SimulationWithDefaultsOnNewDeviceBuysItsRobotsAndWritesCsv()
		{
			string data = TestGame.TempFolder();
			for (int start = 1; start <= 2; start++)
			{
				GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
				player.StartBehindCheck("Simulation");
				player.Wait(0.1f);
				player.Run("tap SimulateButton");
				player.Wait(5);
				Assert.Empty(EngineHost.LoggedExceptions);
				string[] rows = File.ReadAllLines(Path.Combine(data, "simulationData.csv"));
				Assert.Equal(start == 1, rows.Contains("1,Robot Buy,sandman,0,10,1,,0,0"));
				Assert.Equal(start == 1 ? 15 : 0, rows.Count(row => row.Contains(",League Fight,")));
				Assert.Equal(start == 1, rows.Any(row => row.Contains(",Robot Delivered,sunshinegirl,")));
				Assert.Contains("Total League Fight : 15", rows.Last());
			}
		}

		// A fault in a typed command's handler is logged, as Unity logs it, and the next command runs.
		[Fact]
		public void FaultingTapIsLoggedAndPlayGoesOn()
		{
			GamePlayer player = new GamePlayer(TestGame.TempFolder(), TestGame.Web("1"));
			player.StartBehindCheck("Simulation");
			player.Wait(0.1f);
			player.Run("type MaxLeagueNum many");
			Assert.Equal("", player.Run("tap SimulateButton"));
			Assert.Contains(EngineHost.LoggedExceptions, e => e is System.FormatException);
			Assert.Contains("MaxLeagueNum  [InputField \"many\"]", player.Show());
		}

		[Fact]
		public void BotsSystemCreatesBotAccount()
		{
			GamePlayer player = new GamePlayer(TestGame.TempFolder(), TestGame.Web("1"));
			player.StartBehindCheck("BotsSystem");
			player.Wait(0.1f);
			player.Run("tap CreateBotButton");
			player.Wait(1);
			Assert.Contains("Status  \"Bots creation process completed.\"", player.Show());
			GSPlayerRecord bot = GameSparksServer.Instance.Players.Single(p => p.UserName == "bot001");
			Assert.Equal("RustyRex", bot.DisplayName);
			Assert.Equal("sumoistnoodle", bot.Profile["robotName"]);
		}
	}
}
