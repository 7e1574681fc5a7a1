// Event, special event, restricted and exhibition fights: map marker, ladder, info popup, fight, result.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EventTests
	{
		const string EventMarker = "MapScreen/BC/map/event_areas/page1/EventButton(Clone)";
		const string SpecialMarker = "MapScreen/BC/map/special_event_areas/page1/SpecialEventButton(Clone)";
		/// <summary>
		/// Tests append a series index ("0", "1") to this path to name one restricted fight node.
		/// </summary>
		const string RestrictedNode = "MapScreen/BC/map/restricted_areas/page1/restriction_group0/restricted_fight";
		const string ExhibitionTile = "MapScreen/BC/map/exhibition_areas/page1/ExhibitionFight(Clone)";
		/// <summary>
		/// A prefix ending in a slash: tests append child names such as "enter_button" or
		/// "blocks/block1/EventProgressBar".
		/// </summary>
		const string Ladder = "EventRewardScreen/EventInfo/";

		// A returning player at the given map level, relaunched and on the map; setup runs on the saved game first.
		static GamePlayer Map(int level, Action setup = null)
		{
			// Each call uses a fresh folder, so no save data carries over from another test.
			string data = TestGame.TempFolder();
			TestGame.Garage(data);
			// The level and the emptied purse are set on the saved game before the GamePlayer
			// below is created, so the relaunch reads them.
			PlayerProgression.Instance.CurrentProgressionLevel = level;
			// The tests count the fights' pay from an empty purse.
			UserData.Instance.BalanceCurrency.SubtractGold(UserData.Instance.BalanceCurrency.Gold);
			UserData.Instance.BalanceCurrency.SubtractGems(UserData.Instance.BalanceCurrency.Gems);
			// Setup also runs before the relaunch, so robots bought or prefs set there are in
			// place when the map is built.
			if (setup != null)
				setup();
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			// The fights are played with the same rolls each run.
			UnityEngine.Random.InitState(7);
			player.Wait(2);
			// The play button leads from the garage to the map screen, where every test using this
			// helper starts.
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(2);
			return player;
		}

		// Taps the popup's fight button, ends the fight from the pause screen (empty1 wins, empty2 loses)
		// and waits for the menu's result screen.
		static void Fight(GamePlayer player, string popup, string button)
		{
			// Run returns an empty string when the tap reached a control; failures come back as
			// text such as "no control at ...".
			Assert.Equal("", player.Run("tap " + popup + "/fightinfo/fight_button"));
			player.Wait(6);
			// The fight button must have left the garage scene, or the fight never started.
			Assert.NotEqual("grade1_garage_ld", Application.loadedLevelName);
			TestGame.EndFight(player, button);
		}

		// A copy of the game's data with some files replaced, used by the players made until the returned scope ends.
		sealed class Data : IDisposable
		{
			/// <summary>
			/// The field initializer runs before the constructor body, so this holds the folder in
			/// use before the constructor replaces it, and Dispose puts it back.
			/// </summary>
			readonly string m_saved = EngineHost.ResourcesFolder;

			/// <summary>
			/// fileAndText holds pairs: a path relative to the data folder at each even index, the
			/// text to write at the next index. An odd count makes the last fileAndText[i + 1] read
			/// throw.
			/// </summary>
			public Data(params string[] fileAndText)
			{
				string folder = TestGame.TempFolder();
				foreach (string file in Directory.GetFiles(m_saved, "*", SearchOption.AllDirectories))
				{
					string copy = Path.Combine(folder, Path.GetRelativePath(m_saved, file));
					Directory.CreateDirectory(Path.GetDirectoryName(copy));
					// The temp folder is new, so File.Copy never meets a file that is already
					// there.
					File.Copy(file, copy);
				}
				for (int i = 0; i < fileAndText.Length; i += 2)
					File.WriteAllText(Path.Combine(folder, fileAndText[i]), fileAndText[i + 1]);
				// Pointed at the copy only after it is complete, so a player made now sees the
				// original files plus the replacements.
				EngineHost.ResourcesFolder = folder;
			}

			public void Dispose()
			{
				EngineHost.ResourcesFolder = m_saved;
			}
		}

		[Fact]
		public void FactionEventFightClimbsItsLadder()
		{
			GamePlayer player = Map(7);
			Assert.Equal("", player.Run("tap " + EventMarker));
			player.Wait(1);
			string ladder = player.Show();
			Assert.Contains("Faction event text", ladder);
			// Player.Show lists each control's path, two spaces, then its quoted text or a
			// bracketed widget value.
			Assert.Contains(Ladder + "enter_button/enter_button_text  \"Enter button text\"", ladder);
			player.Run("tap " + Ladder + "enter_button");
			player.Wait(1);
			Assert.Contains("EventFightInfoPopupScreen/fightinfo/fight_info_title  \"Event fight text 1\"", player.Show());
			Fight(player, "EventFightInfoPopupScreen", "empty1");
			// The reward on the result screen; the purse was emptied in Map, so the balance
			// checked below equals it.
			Assert.Contains("EventFightResultScreen/fightresult/panel_2/fight_reward/reward_gold  \"∞ 320\"", player.Show());
			player.Run("tap EventFightResultScreen/fightresult/continue_button");
			player.Wait(4);
			ladder = player.Show();
			// One win moves the first block's bar to 0.2, and the enter button now reads as a
			// continue button.
			Assert.Contains(Ladder + "blocks/block1/EventProgressBar  [UIProgressBar 0.2]", ladder);
			Assert.Contains("\"Continue button text\"", ladder);
			// The saved fight level moves from 1 to 2 after the win.
			Assert.Equal(2, CustomPlayerPref.GetInt("CurrentEventFightLevel", 0));
			Assert.Equal(320, PlayerCurrency.Instance.Gold);

			// With the battery flat, the next fight offers a refill instead of starting.
			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			player.Run("tap " + Ladder + "enter_button");
			player.Wait(1);
			Assert.Contains("Event fight text 2", player.Show());
			player.Run("tap EventFightInfoPopupScreen/fightinfo/fight_button");
			player.Wait(3);
			// The game stays in the garage scene and shows the refill popup.
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
			Assert.Contains("EnergyRefillPopUp", player.Show());
		}

		// A Gen II player (past level 15, a Gen II robot selected) gets its generation's faction event.
		[Fact]
		public void GenTwoPlayersEventShowsItsLadderAndStartsItsFight()
		{
			// The robot is bought, delivered and selected before the relaunch, so the map is built
			// for a Gen II player.
			GamePlayer player = Map(16, () =>
			{
				UserData.Instance.BuyRobot("communistsmasher");
				UserData.Instance.DeliverRobot("communistsmasher");
				UserData.Instance.SelectedRobotName = "communistsmasher";
			});
			Assert.Equal("", player.Run("tap MapScreen/BC/map/event_areas/page3/EventButton(Clone)"));
			player.Wait(1);
			Assert.Contains(Ladder + "blocks/block4/fights_num_text  \"4\"", player.Show());
			// The event loaded is taken from a file whose name starts with the generation prefix.
			Assert.StartsWith("G_II_", EventManager.Instance.CurrentEventFileName);
			player.Run("tap " + Ladder + "enter_button");
			player.Wait(1);
			Assert.Equal("", player.Run("tap EventFightInfoPopupScreen/fightinfo/fight_button"));
			player.Wait(6);
			// The opponent shown once the fight loads is the event's first one for this
			// generation.
			Assert.Contains("RobotNames/opponent  \"Communist Smasher\"", player.Show());
		}

		[Fact]
		public void SpecialEventFightLostThenRetriedAndWon()
		{
			GamePlayer player = Map(7);
			// No special event fight has been won yet, so the marker's bar starts empty.
			Assert.Contains(SpecialMarker + "/fight_bar  [UIProgressBar 0]", player.Show());
			player.Run("tap " + SpecialMarker);
			player.Wait(1);
			Assert.Contains("Special event text", player.Show());
			player.Run("tap " + Ladder + "enter_button");
			player.Wait(1);
			// empty2 makes the player lose this fight.
			Fight(player, "SpecialEventFightInfoPopupScreen", "empty2");
			// A loss still pays 55 gold, and the fight level below stays at 1.
			Assert.Contains("SpecialEventFightResultScreen/fightresult/panel_2/fight_reward/reward_gold  \"∞ 55\"", player.Show());
			Assert.Equal(1, SpecialEventManager.Instance.CurrentEventFightLevel);
			// Retry goes straight back to the same fight's popup.
			player.Run("tap SpecialEventFightResultScreen/fightresult/lose/retry_button");
			player.Wait(2);
			Fight(player, "SpecialEventFightInfoPopupScreen", "empty1");
			player.Run("tap SpecialEventFightResultScreen/fightresult/continue_button");
			player.Wait(4);
			string ladder = player.Show();
			Assert.Contains("Special event text", ladder);
			Assert.Contains(Ladder + "blocks/block1/EventProgressBar  [UIProgressBar 0.2]", ladder);
			Assert.Equal(2, CustomPlayerPref.GetInt("CurrentSpecialEventFightLevel", 0));
			// 55 from the lost fight plus 320 from the won one.
			Assert.Equal(55 + 320, PlayerCurrency.Instance.Gold);
		}

		[Fact]
		public void RestrictedFightSelectsItsRobotAndMovesItsNode()
		{
			// The selected robot is not the one the restricted series asks for, so entering has to
			// switch it.
			GamePlayer player = Map(7, () =>
			{
				UserData.Instance.BuyRobot("coyote_se");
				UserData.Instance.DeliverRobot("coyote_se");
				UserData.Instance.SelectedRobotName = "coyote_se";
			});
			// Series 0's node starts with an empty bar.
			Assert.Contains(RestrictedNode + "0/fight_bar  [UIProgressBar 0]", player.Show());
			player.Run("tap " + RestrictedNode + "0");
			player.Wait(1);
			Assert.Contains(Ladder + "time_left_text  \"Fight with Sumoist Noodle only\"", player.Show());
			// Entering with another robot selected switches to the one the series demands.
			player.Run("tap " + Ladder + "enter_button");
			player.Wait(1);
			Assert.Equal("sumoistnoodle", UserData.Instance.SelectedRobotName);
			Assert.Contains("RestrictionFightInfoPopupScreen/fightinfo/fight_info_title  \"Restriction fight title 1\"", player.Show());
			Fight(player, "RestrictionFightInfoPopupScreen", "empty1");
			Assert.Contains("RestrictedFightResultScreen/fightresult/panel_2/fight_reward/reward_gold  \"∞ 320\"", player.Show());
			player.Run("tap RestrictedFightResultScreen/fightresult/continue_button");
			player.Wait(4);
			string ladder = player.Show();
			Assert.Contains(Ladder + "blocks/block1/EventProgressBar  [UIProgressBar 0.2]", ladder);
			// After one win the ladder's first block shows 0.2 while the map node's bar shows
			// 0.05.
			Assert.Contains(RestrictedNode + "0/fight_bar  [UIProgressBar 0.05]", ladder);
			// The fight counter is kept per series, under a key ending in the series number.
			Assert.Equal(1, CustomPlayerPref.GetInt("RestrictedCurrentFightNumberOnFight_1", 0));
		}

		[Fact]
		public void ExhibitionFightInItsSlotThenCountsDown()
		{
			GamePlayer player = Map(7, () =>
			{
				// These prefs pick the two robots of the exhibition fight; the tile then reads as
				// ready.
				CustomPlayerPref.SetString("ExhibitionFightPlayerRobot", "coyote_se");
				CustomPlayerPref.SetString("ExhibitionFightOpponentRobot", "sumoistnoodle");
			});
			Assert.Contains(ExhibitionTile + "/exhibition_count_down_time  \"Exhibition ready text\"", player.Show());
			player.Run("tap " + ExhibitionTile);
			player.Wait(1);
			string popup = player.Show();
			Assert.Contains("ExhibitionFightPopUpScreen/fightinfo/panel_1/player_card/robot_name  \"COYOTE SE\"", popup);
			// The popup offers 360 gold, and the result screen and final balance below show the
			// same amount.
			Assert.Contains("ExhibitionFightPopUpScreen/fightinfo/panel_3/fight_reward/reward_gold  \"∞ 360\"", popup);
			Fight(player, "ExhibitionFightPopUpScreen", "empty1");
			Assert.Contains("ExhibitionFightResultScreen/fightresult/panel_2/fight_reward/reward_gold  \"∞ 360\"", player.Show());
			// The exhibition fight leaves the selected robot's energy at 5.
			Assert.Equal(5, UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			player.Run("tap ExhibitionFightResultScreen/fightresult/continue_button");
			player.Wait(3);
			// After the fight the tile no longer reads as ready.
			Assert.DoesNotContain("Exhibition ready text", player.Show());
			// Out of its slot the tile opens the popup without a fight button.
			player.Run("tap " + ExhibitionTile);
			player.Wait(1);
			Assert.Contains("ExhibitionFightPopUpScreen/fightinfo/fight_info_title", player.Show());
			// Run reports a missing control with this text and a trailing newline instead of
			// tapping.
			Assert.Equal("no control at ExhibitionFightPopUpScreen/fightinfo/fight_button\n", player.Run("tap ExhibitionFightPopUpScreen/fightinfo/fight_button"));
			// The fight paid only once: the tap on the absent button above gave nothing more.
			Assert.Equal(360, PlayerCurrency.Instance.Gold);
		}
	

		// The exhibition robots keep the file's critical, speed and revenge; each popup's AI follows the
		// difficulty it shows, not the one a league popup left behind.
		[Fact]
		public void FightsUseTheirOwnStatsAndShownDifficulty()
		{
			GamePlayer player = Map(7, () =>
			{
				CustomPlayerPref.SetString("ExhibitionFightPlayerRobot", "coyote_se");
				CustomPlayerPref.SetString("ExhibitionFightOpponentRobot", "sumoistnoodle");
			});
			// A league popup is opened and closed first so it leaves its easy difficulty behind.
			player.Run("tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button");
			player.Wait(1);
			Assert.Contains("\"Difficulty easy\"", player.Show());
			player.Run("tap LeagueFightInfoPopupScreen/fightinfo/bg/close_button");
			player.Wait(1);
			player.Run("tap " + ExhibitionTile);
			player.Wait(1);
			Assert.Contains("ExhibitionFightPopUpScreen/fightinfo/panel_1/difficulty/difficulty_status  \"Difficulty medium\"", player.Show());
			player.Run("tap ExhibitionFightPopUpScreen/fightinfo/fight_button");
			player.Wait(1);
			// The AI file in use after tapping fight is the KO one for the medium difficulty the
			// exhibition popup showed.
			Assert.Equal(Utility.AIFile(eFightType.KO, eDifficulty.MEDIUM), Globals.AIParameters.AIFile);
			RobotStats stats = Globals.PlayerSquad[0].Stats;
			// Both robots' base critical, speed and revenge values are compared against 5, 100 and
			// 350.
			Assert.Equal(new[] { 5f, 100f, 350f }, new[] { stats.CriticalHit.BaseValue, stats.Speed.BaseValue, stats.RevengeDamage.BaseValue });
			stats = Globals.OpponentSquad[0].Stats;
			Assert.Equal(new[] { 5f, 100f, 350f }, new[] { stats.CriticalHit.BaseValue, stats.Speed.BaseValue, stats.RevengeDamage.BaseValue });
		}

		// An earlier special event that ended (finished or never run) does not hide the next one, and a
		// restart on an event's last day keeps its progress.
		[Fact]
		public void SpecialEventShowsAfterAnEarlierOneAndLastsItsLastDay()
		{
			// A list holding only an event whose dates ended long ago.
			string past = "holiday,2001-01-01,2001-01-02,cleaver_se,GEMS,50\n";
			string data = TestGame.TempFolder();
			// The scope ends before the Map call below, so that player reads the unchanged event
			// list again.
			using (new Data("data/special_event_list.txt", past))
			{
				TestGame.Garage(data);
				// With only the old event listed, no special event is going on.
				Assert.False(SpecialEventManager.Instance.IsSpecialEventGoingOn);
			}
			GamePlayer player = Map(7, () =>
			{
				// Prefs saying an earlier event ended yesterday and another finished must not keep
				// the current event's marker off the map.
				CustomPlayerPref.SetString("PreviousEventLastDayTime", DateTime.Now.AddDays(-1).ToString());
				CustomPlayerPref.SetInt("ChristmasEventFinished", 1);
			});
			Assert.Contains(SpecialMarker + "/fight_bar  [UIProgressBar 0]", player.Show());

			// An event that began three days ago and ends today.
			string today = "holiday," + DateTime.Now.AddDays(-3).ToString("yyyy-MM-dd") + "," + DateTime.Now.ToString("yyyy-MM-dd") + ",cleaver_se,GEMS,50\n";
			using (new Data("data/special_event_list.txt", today))
			{
				player = Map(7);
				Assert.True(SpecialEventManager.Instance.IsSpecialEventGoingOn);
				// Progress is saved mid-event, then the game is relaunched over the same save
				// folder inside the same data scope.
				CustomPlayerPref.SetInt("CurrentSpecialEventFightLevel", 3);
				player = new GamePlayer(EngineHost.PersistentDataPath, TestGame.Web("1"));
				player.StartBehindCheck("grade1_garage_ld");
				player.Wait(2);
				player.Run("tap GarageScreen/BC/bottom_bar/play_button");
				player.Wait(2);
				// The bar after the relaunch shows the saved progress, so the event still counts
				// as running on its last day.
				Assert.Contains(SpecialMarker + "/fight_bar  [UIProgressBar 0.1]", player.Show());
			}
		}

		// A league win unlocks each restricted series once; a series' ladder is as long as its fight file.
		[Fact]
		public void RestrictedSeriesUnlockOnceAndSpanTheirFile()
		{
			GamePlayer player = Map(7);
			// Node 7's round fight is the league fight whose win moves the player from level 7 to
			// level 8.
			player.Run("tap MapScreen/BC/map/map_areas/nodes/node7/round_fight(Clone)/fight_button");
			player.Wait(1);
			Fight(player, "LeagueFightInfoPopupScreen", "empty1");
			Assert.Equal(8, PlayerProgression.Instance.CurrentProgressionLevel);
			player.Run("tap LeagueFightResultScreen/fightresult/continue_button");
			player.Wait(3);
			string map = player.Show();
			Assert.Contains(RestrictedNode + "0/fight_bar", map);
			// Only series 0 unlocks from this win; no node for series 1 appears.
			Assert.DoesNotContain(RestrictedNode + "1", map);
			// EngineHost.LoggedExceptions holds the exceptions logged while playing; none may come
			// from code whose stack trace mentions Restriction.
			Assert.DoesNotContain(EngineHost.LoggedExceptions, e => e.StackTrace.Contains("Restriction"));

			string[] lines = File.ReadAllLines(Path.Combine(EngineHost.ResourcesFolder, "data/map/restricted_fight_1.txt"));
			// The series file is cut to its first 11 lines, so the ladder must span only what
			// remains.
			using (new Data("data/map/restricted_fight_1.txt", string.Join("\n", lines, 0, 11)))
			{
				// 9 fights of the series are already counted as done.
				player = Map(7, () => CustomPlayerPref.SetInt("RestrictedCurrentFightNumberOnFight_1", 9));
				Assert.Contains(RestrictedNode + "0/fight_bar  [UIProgressBar 0.9]", player.Show());
				player.Run("tap " + RestrictedNode + "0");
				player.Wait(1);
				string ladder = player.Show();
				// In the shortened ladder, block 3 is full and block 4 partly filled.
				Assert.Contains(Ladder + "blocks/block3/EventProgressBar  [UIProgressBar 1]", ladder);
				Assert.Contains(Ladder + "blocks/block4/EventProgressBar  [UIProgressBar 0.6]", ladder);
			}
		}
	}
}
