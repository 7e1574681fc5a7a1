// C1–C4, C8: robots in the garage (browse, build, buy, select, upgrade) and XP with its level-up.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RobotTests
	{
		const string Info = "RobotCardsScreen/CR/RobotInfoPopUp/RobotInfo/";
		const string Parts = "UpgradeScreen/CR/upgrade/upgrade_panel/action/";
		const string NotEnough = "GenericPopup/popup/title  \"";

		static GamePlayer SignedIn()
		{
			GamePlayer player = TestGame.Player();
			player.StartBehindCheck("grade1_garage_ld");
			return player;
		}

		// A player past the tutorial with the starter robot, made as the Splash's "Play Without FTUE"
		// button makes one, with the given balances and level.
		static string PastTutorial(int gold, int gems, int level, params string[] robots)
		{
			string data = TestGame.TempFolder();
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			foreach (string robot in new[] { "sumoistnoodle" }.Concat(robots))
			{
				UserData.Instance.BuyRobot(robot);
				UserData.Instance.DeliverRobot(robot);
			}
			UserData.Instance.SelectedRobotName = "sumoistnoodle";
			UserData.Instance.BalanceCurrency.AddGold(gold);
			UserData.Instance.BalanceCurrency.AddGems(gems);
			XPManager.Instance.CurrentLevel = level;
			player.Wait(1);
			return data;
		}

		// The app started again over the same save, in the garage.
		static GamePlayer Relaunch(string data)
		{
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			player.Wait(2);
			player.Run("tap SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			return player;
		}

		static string Taps(GamePlayer player, params string[] paths)
		{
			foreach (string path in paths)
			{
				Assert.Equal("", player.Run("tap " + path));
				player.Wait(1);
			}
			return player.Show();
		}

		static string Bar(string currency, int value)
		{
			return "UserDataBar/TR/" + currency + "/value  \"" + value.ToString("#,0") + "\"";
		}

		// C1: tier tabs, the selected robot's info and a locked robot's info.
		[Fact]
		public void BrowseTiersShowsRobotInfoAndState()
		{
			GamePlayer player = Relaunch(PastTutorial(0, 0, 1));
			string screen = Taps(player, "GarageScreen/BC/bottom_bar/robot_button");
			Assert.Contains(Info + "upgrade_panel/status  \"Selected\"", screen);
			Assert.Contains(Info + "logo/stats/rating  \"†245\"", screen);
			Assert.Contains(Info + "upgrade_panel/health/health_value  \"1000" + Globals.ResearchBonusColor + " +~0\"", screen);
			Assert.Contains(Info + "upgrade_panel/abilities/common/shockshield_button(Clone)", screen);
			Assert.Contains("tier1_list/RobotCardContainer(Clone)/sumoistnoodle/m_tickMark", screen);

			screen = Taps(player, "RobotCardsScreen/BC/bottom_bar/tier2_button");
			Assert.Contains(Info + "logo/stats/gen  \"Gen II\"", screen);
			Assert.Contains(Info + "upgrade_panel/status  \"Unlocks at level 2\"", screen);
			Assert.Contains(Info + "upgrade_panel/abilities/unique/overpower_button(Clone)", screen);
			Assert.DoesNotContain(Info + "upgrade_panel/build/build_button", screen);
			Assert.DoesNotContain("communistsmasher/m_tickMark", screen);
		}

		// level_up_config: level 1 needs 50, level 2 needs 100, level 3 needs 200; buying stag pays 250.
		[Fact]
		public void OneAwardGivesOnlyTheLevelsItPaysFor()
		{
			SignedIn();
			XPManager xp = XPManager.Instance;
			xp.CurrentXP = 0;
			xp.CurrentLevel = 1;
			xp.CombineReward = 0;

			Assert.False(xp.AddCurrentXP("no_such_event"));
			Assert.Equal(1, xp.CurrentLevel);

			Assert.True(xp.AddCurrentXP("stag"));
			Assert.Equal(3, xp.CurrentLevel);
			Assert.Equal(100, xp.CurrentXP);
			Assert.Equal(20 + 30, xp.CombineReward);
			Assert.Equal(3, CustomPlayerPref.GetInt("PlayerLevel", 0));
			Assert.Equal("supportcard", xp.NewContentUnlock);
			// The preview stops at the target instead of spilling over.
			Assert.Equal(200, xp.ProjectedXP("stag"));
		}

		[Fact]
		public void TiersAndSavedUpgradeStagesFollowTheRobotFiles()
		{
			SignedIn();
			Assert.Equal(eTierType.TIER_V, RobotDataReader.Instance.GetTier("stag"));
			Assert.Equal(eTierType.TIER_I, RobotDataReader.Instance.GetTier("sumoistnoodle"));
			Assert.Equal(eTierType.NONE, RobotDataReader.Instance.GetTier("coyote_se"));

			// A name given with stray spaces loads the same robot and its saved stages.
			PlayerRobot robot = new PlayerRobot("sumoistnoodle ", true);
			int stage = robot.Stats.Health.UpgradeStage;
			robot.InstallUpgrade(eUpgradeType.Health);
			Assert.Equal(stage + 1, new PlayerRobot("sumoistnoodle ", true).Stats.Health.UpgradeStage);
			Assert.Equal(stage + 1, new PlayerRobot("sumoistnoodle", true).Stats.Health.UpgradeStage);
		}

		// The unique ability stays locked (whichever spelling a screen checks) until the rating reaches
		// the robot file's threshold: sumoistnoodle rates 245 and unlocks at 260.
		[Fact]
		public void UniqueAbilityUnlocksAtItsRating()
		{
			SignedIn();
			RobotInfo robot = new RobotInfo("sumoistnoodle");
			robot.ApplySupportCard();
			Assert.Equal(245f, robot.Stats.Rating);
			Assert.Equal(eAbilityStatus.Locked, robot.UniqueAbility.Status);
			Assert.Equal(eAbilityStatus.HIDDEN, robot.UniqueAbility.Status);
			Assert.Equal(eAbilityStatus.Inactive, robot.CommonAbility.Status);

			robot.Stats.Health.UpgradeStage = 2;
			robot.ApplySupportCard();
			Assert.Equal(265f, robot.Stats.Rating);
			Assert.Equal(eAbilityStatus.Inactive, robot.UniqueAbility.Status);
		}
	}
}
