// The league map, a league fight and its result, the boss time bonus, the quick fight.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LeagueTests
	{
		const string Nodes = "MapScreen/BC/map/map_areas/nodes/";
		const string LeaguePopup = "LeagueFightInfoPopupScreen/fightinfo/";
		const string LeagueResult = "LeagueFightResultScreen/fightresult/";

		// A player past the tutorial, set up as the Splash's "Play Without FTUE" button does (at a map level,
		// with extra set-up through the game's own calls), then started anew on the map.
		static GamePlayer Veteran(int level, Action setUp = null)
		{
			string data = TestGame.TempFolder();
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("Loading");
			NPCManager.doneShowingPlayerNPC = true;
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			UserData.Instance.BuyRobot("sumoistnoodle");
			UserData.Instance.DeliverRobot("sumoistnoodle");
			UserData.Instance.SelectedRobotName = "sumoistnoodle";
			PlayerProgression.Instance.CurrentProgressionLevel = level;
			// The tests count the fights' pay from an empty purse.
			UserData.Instance.BalanceCurrency.SubtractGold(UserData.Instance.BalanceCurrency.Gold);
			UserData.Instance.BalanceCurrency.SubtractGems(UserData.Instance.BalanceCurrency.Gems);
			if (setUp != null)
				setUp();
			player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			// The fights are played with the same rolls each run.
			UnityEngine.Random.InitState(7);
			player.Wait(3);
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(1);
			// The garage's one-time notices and offers come up first; the player closes them.
			foreach (string close in new[] { "BuildUpdateInfo/info/ok_button", "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button" })
				if (player.Run("tap " + close) == "")
					player.Wait(1);
			return player;
		}

		static void FightNode(GamePlayer player, string node, string button)
		{
			Assert.Equal("", player.Run("tap " + Nodes + node + "/fight_button"));
			player.Wait(2);
			Assert.Equal("", player.Run("tap " + LeaguePopup + "fight_button"));
			player.Wait(5);
			TestGame.EndFight(player, button);
		}

		// Opens the node, which is rated easy, and plays its fight to a win as a player does by the buttons: light combos
		// and a heavy attack, the ability and the revenge move as their buttons show, and the QTE taps.
		static void WinsByPlayRatedEasy(GamePlayer player, string node)
		{
			Assert.Equal("", player.Run("tap " + Nodes + node + "/fight_button"));
			player.Wait(2);
			Assert.Contains(LeaguePopup + "panel_1/difficulty/difficulty_status  \"" + MenuBaseScreen.GetTextByTextID("difficulty_easy") + "\"", player.Show());
			Assert.Equal("", player.Run("tap " + LeaguePopup + "fight_button"));
			player.Wait(4);
			UnityEngine.Random.InitState(7);
			const string Buttons = "GUI/HUD/BC/InputManager/";
			for (int i = 0; i < 200 && Application.loadedLevelName != "grade1_garage_ld"; i++)
			{
				string screen = player.Show();
				string ability = System.Text.RegularExpressions.Regex.Match(screen, Buttons + "(common|unique)/[a-z]+_button\\(Clone\\)").Value;
				string qte = System.Text.RegularExpressions.Regex.Match(screen, "qte_[a-z_]+\\(Clone\\)/qte_button").Value;
				if (qte != "")
					player.Run("tap " + qte);
				else if (screen.Contains(Buttons + "revenge "))
					player.Run("tap " + Buttons + "revenge");
				else if (ability != "")
					player.Run("tap " + ability);
				foreach (string button in new[] { "light_attack_button", "light_attack_button", "light_attack_button", "heavy_attack_button" })
				{
					player.Run("tap " + Buttons + button);
					player.Wait(0.4f);
				}
			}
			Assert.Equal(eFightResult.WIN, Globals.FightResult);
		}

		[Fact]
		public void MapShowsNodesStarsCurrentNodeAndBossTimer()
		{
			GamePlayer player = Veteran(3, () =>
			{
				PlayerProgression.Instance.SelectedProgressionLevel = 1;
				PlayerProgression.Instance.SaveStarCount(3);
				PlayerProgression.Instance.SelectedProgressionLevel = 2;
				PlayerProgression.Instance.SaveStarCount(1);
			});
			string map = player.Show();
			Assert.Contains(Nodes + "node1/default_fight(Clone)/fight_button/star  [UIProgressBar 1]", map);
			Assert.Contains(Nodes + "node2/round_fight(Clone)/fight_button/star  [UIProgressBar 0.33]", map);
			Assert.Contains(Nodes + "node3/timebased_fight(Clone)/fight_button  [UIButton]", map);
			Assert.DoesNotContain(Nodes + "node3/timebased_fight(Clone)/fight_button/star", map);
			Assert.DoesNotContain(Nodes + "node4/survival_fight(Clone)/fight_button", map);
			Assert.Matches("node5/boss_fight\\(Clone\\)/fight_button/bonus/bonus_time  \"(59:\\d\\d|1:00:00)\"", map);
			Assert.Contains(Nodes + "node10/boss_fight(Clone)/levelnum_bg/levelnum  \"10\"", map);
			Assert.Contains("MapScreen/BL/screen_tier_name  \"" + MenuBaseScreen.GetTextByTextID("tier1_text").ToUpper() + "\"", map);

			// The boss ahead of the player's node answers with a taunt, not a fight.
			player.Run("tap " + Nodes + "node5/boss_fight(Clone)/fight_button");
			player.Wait(1);
			Assert.DoesNotContain(LeaguePopup + "fight_button", player.Show());
			Assert.Contains(MenuBaseScreen.GetTextByTextID("npc_play_previos_fight_taunt"), player.Show());

			player.Run("tap NPCManager/Generic/trans");
			player.Run("tap " + Nodes + "node3/timebased_fight(Clone)/fight_button");
			player.Wait(1);
			Assert.Contains(LeaguePopup + "panel_3/fight_reward/reward_gold  \"∞ 350\"", player.Show());
		}

		// The tutorial's map fights are rated easy for the robot that it builds: nodes 1 and 2 as built, nodes 3 to 5
		// after the tutorial's light damage and health upgrades.
		[Fact]
		public void TutorialNodesAreRatedEasyForTheFirstRobot()
		{
			GamePlayer player = Veteran(5);
			string[] nodes = { "node1/default_fight(Clone)", "node2/round_fight(Clone)", "node3/timebased_fight(Clone)", "node4/survival_fight(Clone)", "node5/boss_fight(Clone)" };
			foreach (string node in nodes)
			{
				if (node.StartsWith("node3"))
				{
					UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage = 1;
					UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage = 1;
				}
				Assert.Equal("", player.Run("tap " + Nodes + node + "/fight_button"));
				player.Wait(1);
				Assert.Contains(LeaguePopup + "panel_1/difficulty/difficulty_status  \"" + MenuBaseScreen.GetTextByTextID("difficulty_easy") + "\"", player.Show());
				Assert.Equal("balanced_easy", Globals.AIParameters.AIFile);
				player.Run("tap " + LeaguePopup + "bg/close_button");
				player.Wait(1);
			}
		}

		// Straight after the tutorial's robot is built, node 1 is won by play: light combos and a heavy attack,
		// the ability and the revenge move as their buttons show.
		[Fact]
		public void TutorialRobotWinsNodeOneByPlay()
		{
			string data = TestGame.TempFolder();
			TestGame.Garage(data);
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			player.Wait(3);
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(3);
			WinsByPlayRatedEasy(player, "node1/default_fight(Clone)");
			player.Wait(5);
			Assert.Contains(LeagueResult + "panel_2/fight_reward/reward_gold  \"∞ 250\"", player.Show());
		}

		// The fights after the tutorial rise from its nodes: with the tutorial's gold spent on parts (health
		// and light damage to stage 3, the others to 1), node 8, the first timed fight past it, is rated easy and won
		// by play.
		[Fact]
		public void TutorialsUpgradedRobotWinsNodeEightByPlay()
		{
			GamePlayer player = Veteran(8);
			RobotStats stats = UserData.Instance.SelectedRobot.Stats;
			stats.Health.UpgradeStage = stats.LightDamage.UpgradeStage = 3;
			stats.HeavyDamage.UpgradeStage = stats.RevengeDamage.UpgradeStage = stats.CriticalHit.UpgradeStage = stats.Speed.UpgradeStage = 1;
			WinsByPlayRatedEasy(player, "node8/timebased_fight(Clone)");
		}

		// From node 5 on, and through each event's list of fights, no opponent is weaker than the one before.
		[Fact]
		public void OpponentsPastTheTutorialNeverWeakenFromOneFightToTheNext()
		{
			string[] files = { "league", "holiday", "restricted_fight_1" };
			foreach (string gen in new[] { "G_I", "G_II", "G_III", "G_IV" })
				foreach (string faction in new[] { "ASIA", "AFRICA", "AMERICA" })
					files = files.Append(gen + "_" + faction).ToArray();
			foreach (string file in files)
			{
				string[] lines = Resources.Load<TextAsset>("data/map/" + file).text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
				string[] header = lines[0].TrimStart('#', ' ').Split(',');
				int[] stats = new[] { "health", "light", "heavy", "crit", "speed", "revenge" }.Select(name => Array.IndexOf(header, name)).ToArray();
				int[] before = null;
				foreach (string line in lines.Skip(file == "league" ? 6 : 1))
				{
					string[] row = line.Split(',');
					int[] now = stats.Select(column => int.Parse(row[column])).ToArray();
					if (before != null)
						Assert.True(now.Zip(before, (a, b) => a >= b).All(x => x), file + ": " + line);
					before = now;
				}
			}
		}

		[Fact]
		public void LeagueWinPaysSavesStarsAdvancesAndReplayPaysLess()
		{
			GamePlayer player = Veteran(1);
			FightNode(player, "node1/default_fight(Clone)", "empty1");
			Assert.Equal(4, UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			string result = player.Show();
			Assert.Contains(LeagueResult + "panel_2/fight_reward/reward_gold  \"∞ 250\"", result);
			Assert.Contains(LeagueResult + "panel_2/3star_reward/reward_gems  \"‰ 5\"", result);
			Assert.Equal("", player.Run("tap " + LeagueResult + "continue_button"));
			player.Wait(3);
			string map = player.Show();
			Assert.Contains("UserDataBar/TR/gold/value  \"250\"", map);
			Assert.Contains("UserDataBar/TR/gems/value  \"5\"", map);
			Assert.Contains("UserDataBar/TL/player_stats/player/trophies  \"‡3\"", map);
			Assert.Contains(Nodes + "node1/default_fight(Clone)/fight_button/star  [UIProgressBar 1]", map);
			Assert.Contains(Nodes + "node2/round_fight(Clone)/fight_button  [UIButton]", map);
			Assert.Equal(2, PlayerProgression.Instance.CurrentProgressionLevel);

			// A replay of a three-star node pays the replay gold and no second star reward (saved GOT_IT, tested YES).
			player.Run("tap NPCManager/Generic/trans");
			FightNode(player, "node1/default_fight(Clone)", "empty1");
			Assert.Contains(LeagueResult + "panel_2/fight_reward/reward_gold  \"∞ 60\"", player.Show());
			Assert.Contains(LeagueResult + "panel_2/3star_reward/reward_gems  \"‰ 0\"", player.Show());
			Assert.Equal(310, PlayerCurrency.Instance.Gold);
			Assert.Equal(5, PlayerCurrency.Instance.Gems);
			Assert.Equal(2, PlayerProgression.Instance.CurrentProgressionLevel);
		}

		// No input is taken before the loaded scene's Start: a Continue typed as the menu loads waits for the result screen.
		[Fact]
		public void ContinueTypedAsTheMenuLoadsWaitsForTheResultScreen()
		{
			GamePlayer player = Veteran(1);
			player.Run("tap " + Nodes + "node1/default_fight(Clone)/fight_button");
			player.Wait(2);
			player.Run("tap " + LeaguePopup + "fight_button");
			player.Wait(5);
			for (int i = 0; i < 30 && player.Run("tap GUI/HUD/TC/Transition/Timer") != ""; i++)
				player.Wait(0.5f);
			player.Wait(0.5f);
			player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/empty1");
			for (int i = 0; i < 900 && Application.loadedLevelName != "grade1_garage_ld"; i++)
				player.Wait(0);
			for (int i = 0; i < 100 && player.Run("tap " + LeagueResult + "continue_button") != ""; i++)
				player.Wait(0.1f);
			player.Wait(3);
			Assert.DoesNotContain(EngineHost.LoggedExceptions, e => e.StackTrace.Contains("HideInfoBubble"));
			Assert.Contains(Nodes + "node2/round_fight(Clone)/fight_button  [UIButton]", player.Show());
		}

		[Fact]
		public void LeagueLossPaysLoseGoldAndRetryReopensThePopup()
		{
			GamePlayer player = Veteran(1);
			FightNode(player, "node1/default_fight(Clone)", "empty2");
			Assert.Contains(LeagueResult + "panel_2/fight_reward/reward_gold  \"∞ 45\"", player.Show());
			Assert.Equal(1, PlayerProgression.Instance.CurrentProgressionLevel);
			Assert.Equal(0, PlayerProgression.Instance.GetStarCount(1));
			Assert.Equal("", player.Run("tap " + LeagueResult + "lose/retry_button"));
			player.Wait(1);
			Assert.Contains(LeaguePopup + "fight_button", player.Show());
			Assert.Equal(45, PlayerCurrency.Instance.Gold);
		}

		[Fact]
		public void NoEnergyOpensRefillInsteadOfFight()
		{
			GamePlayer player = Veteran(1, () => UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(5));
			player.Run("tap " + Nodes + "node1/default_fight(Clone)/fight_button");
			player.Wait(1);
			player.Run("tap " + LeaguePopup + "fight_button");
			player.Wait(3);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
			Assert.Contains("EnergyRefillPopUp/", player.Show());
		}

		[Fact]
		public void BossWonWhileTimerRunsPaysTheBonus()
		{
			GamePlayer player = Veteran(5);
			Assert.Contains(Nodes + "node5/boss_fight(Clone)/fight_button/bonus/bonus_reward", player.Show());
			FightNode(player, "node5/boss_fight(Clone)", "empty1");
			Assert.Equal(450, PlayerCurrency.Instance.Gold);
			player.Run("tap " + LeagueResult + "continue_button");
			player.Wait(3);
			string map = player.Show();
			// The bubble colours its words: "<colour>Boss win bonus <colour>∞ <colour>500".
			Assert.Matches("NPCManager/Generic/[Mm]sg  \".*" + MenuBaseScreen.GetTextByTextID("boss_win_bonus").Replace("{0}", "") + ".*∞ .*500\"", map);
			Assert.Equal(950, PlayerCurrency.Instance.Gold);
			// The timer moves on to the next boss.
			Assert.Matches("node10/boss_fight\\(Clone\\)/fight_button/bonus/bonus_time  \"(59:\\d\\d|1:00:00)\"", map);
		}

		[Fact]
		public void ExpiredBossTimerHidesTheBonusAndMarksItGone()
		{
			GamePlayer player = Veteran(5, () => CustomPlayerPref.SetString("BossBonusStartTime", DateTime.Now.AddHours(-2).ToString()));
			Assert.DoesNotContain(Nodes + "node5/boss_fight(Clone)/fight_button/bonus", player.Show());
			Assert.Equal(eGotBonusReward.Yes, BonusRewardManager.Instance.IsPlayerTakenReward(0));
		}

		[Fact]
		public void QuickFightResultRetryAndPopupFightAgainstTheLevelsOpponent()
		{
			GamePlayer player = Veteran(1);
			player.Run("tap MapScreen/BC/bottom_bar/comingsoon_button");
			player.Wait(2);
			Assert.Equal("", player.Run("tap FightModePopup/fightmode/junkyard"));
			player.Wait(5);
			TestGame.EndFight(player, "empty2");
			Assert.Contains("QuickFightResultScreen/fightresult/panel_2/fight_reward/reward_gold  \"∞ 12", player.Show());
			Assert.Equal(12, PlayerCurrency.Instance.Gold);

			Assert.Equal("", player.Run("tap QuickFightResultScreen/fightresult/lose/retry_button"));
			player.Wait(1);
			string popup = player.Show();
			Assert.Contains("QuickFightPopupScreen/fightinfo/panel_1/opponent_card/robot_name  \"" + MenuBaseScreen.GetTextByTextID("robot_name_sumoistnoodle").ToUpper() + "\"", popup);
			Assert.Contains("QuickFightPopupScreen/fightinfo/panel_3/fight_reward/reward_gold  \"∞ 75", popup);
			Assert.Equal("", player.Run("tap QuickFightPopupScreen/fightinfo/fight_button"));
			player.Wait(4);
			Assert.Equal("sumoistnoodle", Globals.OpponentSquad[0].Name);
			Assert.Equal(595, (int)Globals.OpponentSquad[0].Stats.Health.CurrentValue);
			player.Wait(5);
			TestGame.EndFight(player, "empty1");
			Assert.Contains("QuickFightResultScreen/fightresult/continue_button", player.Show());
			Assert.Equal(87, PlayerCurrency.Instance.Gold);
			Assert.Equal(4, UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			player.Run("tap QuickFightResultScreen/fightresult/continue_button");
			player.Wait(1);
			Assert.Contains(Nodes + "node1/default_fight(Clone)/fight_button", player.Show());
		}
	}
}
