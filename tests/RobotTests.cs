// C1–C4, C8: robots in the garage (browse, build, buy, select, upgrade) and XP with its level-up.
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RobotTests
	{
		static GamePlayer SignedIn()
		{
			GamePlayer player = TestGame.Player();
			player.StartBehindCheck("grade1_garage_ld");
			return player;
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
