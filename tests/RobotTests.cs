// Robots in the garage (browse, build, buy, select, upgrade) and XP with its level-up.
using System;
using System.Globalization;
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

		// TestGame's returning player with the given balances, level and further robots.
		static string PastTutorial(int gold, int gems, int level, params string[] robots)
		{
			string data = TestGame.TempFolder();
			GamePlayer player = TestGame.Garage(data);
			foreach (string robot in robots)
			{
				UserData.Instance.BuyRobot(robot);
				UserData.Instance.DeliverRobot(robot);
			}
			PlayerCurrency currency = UserData.Instance.BalanceCurrency;
			currency.SubtractGold(currency.Gold);
			currency.SubtractGems(currency.Gems);
			currency.AddGold(gold);
			currency.AddGems(gems);
			while (XPManager.Instance.CurrentLevel < level)
				XPManager.Instance.AddCurrentXP("stag");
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

		// Tier tabs, the selected robot's info and a locked robot's info.
		[Fact]
		public void BrowseTiersShowsRobotInfoAndState()
		{
			GamePlayer player = Relaunch(PastTutorial(0, 0, 1));
			string screen = Taps(player, "GarageScreen/BC/bottom_bar/robot_button");
			Assert.Contains(Info + "upgrade_panel/status  \"Selected\"", screen);
			Assert.Contains(Info + "logo/stats/rating  \"†335\"", screen);
			Assert.Contains(Info + "upgrade_panel/health/health_value  \"1000 +~0\"", screen);
			Assert.Contains(Info + "upgrade_panel/abilities/common/shockshield_button(Clone)", screen);
			Assert.Contains("tier1_list/RobotCardContainer(Clone)/sumoistnoodle/m_tickMark", screen);

			screen = Taps(player, "RobotCardsScreen/BC/bottom_bar/tier2_button");
			Assert.Contains(Info + "logo/stats/gen  \"Gen II\"", screen);
			Assert.Contains(Info + "upgrade_panel/status  \"Unlocks at level 2\"", screen);
			Assert.Contains(Info + "upgrade_panel/abilities/unique/overpower_button(Clone)", screen);
			Assert.DoesNotContain(Info + "upgrade_panel/build/build_button", screen);
			Assert.DoesNotContain("communistsmasher/m_tickMark", screen);
		}

		// On a device whose culture writes a decimal comma, the robot files' dot decimals give the
		// same rating.
		[Fact]
		public void RobotScreenRatesAlikeUnderACommaCulture()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				GamePlayer player = Relaunch(PastTutorial(0, 0, 1));
				Assert.Contains(Info + "logo/stats/rating  \"†335\"", Taps(player, "GarageScreen/BC/bottom_bar/robot_button"));
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
		}

		// Each robot's abilities on the robot screen show their name over their text (a locked
		// unique ability shows its unlock rating; its own text is there for when it unlocks).
		[Fact]
		public void EachRobotsAbilitiesShowTheirText()
		{
			GamePlayer player = Relaunch(PastTutorial(0, 0, 1));
			Taps(player, "GarageScreen/BC/bottom_bar/robot_button");
			string[] tiers = Resources.Load<TextAsset>("data/robot/tier").text.Split('\n', StringSplitOptions.RemoveEmptyEntries);
			for (int tier = 1; tier <= tiers.Length; tier++)
			{
				Taps(player, "RobotCardsScreen/BC/bottom_bar/tier" + tier + "_button");
				foreach (string robot in tiers[tier - 1].Trim().Split(',').Skip(1))
				{
					Taps(player, "RobotCardsScreen/BC/Cards/tier" + tier + "_list/RobotCardContainer(Clone)/" + robot + "/robotImage");
					RobotInfo info = new RobotInfo(robot);
					string common = info.CommonAbility.AbilityType.ToString().ToLower();
					string screen = Taps(player, Info + "upgrade_panel/abilities/common");
					Assert.Contains("HelpBubble/Heading  \"" + MenuBaseScreen.GetTextByTextID(common + "_name") + "\"", screen);
					Assert.Contains("HelpBubble/Msg  \"" + MenuBaseScreen.GetTextByTextID(common) + "\"", screen);
					Assert.NotEqual("", MenuBaseScreen.GetTextByTextID(info.UniqueAbility.AbilityType.ToString().ToLower()));
				}
			}
		}

		// The Gen I pack, bought on the store account before, comes back with a restore; the robot
		// screen's first tier shows its three robots owned, each as Gen I.
		[Fact]
		public void RestoredGenOnePackShowsItsRobotsAsGenOne()
		{
			GamePlayer player = Relaunch(PastTutorial(0, 0, 1));
			Billing.Store.SetPaid("GAME.girobotapack1");
			Billing.Store.Purchase("GAME.girobotapack1");
			Taps(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button", "GarageScreen/BL/settings_button", "SettingsPopupScreen/settings/restore_btn", "GenericPopup/popup/confirm_button",
				"SettingsPopupScreen/settings/bg/close_button", "GarageScreen/BC/bottom_bar/robot_button");
			foreach (string robot in new[] { "sumoistnoodle", "sandman", "bayonetpete" })
			{
				string screen = Taps(player, "RobotCardsScreen/BC/Cards/tier1_list/RobotCardContainer(Clone)/" + robot + "/robotImage");
				Assert.Contains("tier1_list/RobotCardContainer(Clone)/" + robot + "/m_tickMark", screen);
				Assert.Contains(Info + "logo/stats/gen  \"Gen I\"", screen);
				Assert.Contains(Info + "upgrade_panel/abilities/common/" + new RobotInfo(robot).CommonAbility.AbilityType.ToString().ToLower() + "_button(Clone)", screen);
			}
		}

		// Build with gold (delivery timer, notification, XP), rush a build with gems, buy with gems;
		// a build the gold does not cover asks to visit the shop. A build whose time has passed is
		// delivered at the next launch.
		[Fact]
		public void BuildRushAndBuyRobots()
		{
			string data = PastTutorial(12000, 3600, 6);
			GamePlayer player = Relaunch(data);
			int xp = XPManager.Instance.CurrentXP;
			string screen = Taps(player, "GarageScreen/BC/bottom_bar/robot_button", "RobotCardsScreen/BC/bottom_bar/tier2_button",
				Info + "upgrade_panel/build/build_button");
			Assert.Contains(Bar("gold", 9000), screen);
			Assert.Contains(Info + "upgrade_panel/deliver/deliver_button/gems_amount  \"‰ 2\"", screen);
			Assert.Contains(Info + "upgrade_panel/count_down_time  \"01:5", screen);
			Assert.Contains(UTNotifications.Manager.Scheduled, n => n.id == (int)CustomLocalNotificationManager.eNotificationIds.robot_delivering);
			Assert.Equal(xp + 60, XPManager.Instance.CurrentXP);

			screen = Taps(player, "RobotCardsScreen/BC/bottom_bar/tier3_button", Info + "upgrade_panel/build/build_button",
				Info + "upgrade_panel/deliver/deliver_button");
			Assert.Contains(Bar("gold", 1000), screen);
			Assert.Contains(Bar("gems", 3595), screen);
			Assert.Contains(Info + "upgrade_panel/select/select_button", screen);
			Assert.Contains("garammasala/m_tickMark", screen);

			screen = Taps(player, "RobotCardsScreen/BC/bottom_bar/tier4_button", Info + "upgrade_panel/build/build_button");
			Assert.Contains(NotEnough + MenuBaseScreen.GetTextByTextID("not_enough_gold_title"), screen);
			screen = Taps(player, "GenericPopup/popup/bg/close_button", Info + "upgrade_panel/instant_build/instant_build_button");
			// Its XP reaches level 7, which pays 70 gems.
			Assert.Equal(3595 - 3500 + 70, UserData.Instance.BalanceCurrency.Gems);
			Assert.Contains("redsparrow/m_tickMark", screen);
			Assert.Equal(new[] { "sumoistnoodle", "garammasala", "redsparrow" }, UserData.Instance.OwnedRobots);

			CustomPlayerPref.SetString(UserData.Key_RobotDeliveryTime + "communistsmasher", DateTime.Now.AddSeconds(-1).Ticks.ToString());
			player.Wait(1);
			player = Relaunch(data);
			Assert.Contains("communistsmasher", UserData.Instance.OwnedRobots);
			Assert.NotNull(GamePlayer.FindPath("GarageScreen/BC/bottom_bar/robot_button/badge"));
			screen = Taps(player, "GarageScreen/BC/bottom_bar/robot_button");
			Assert.Contains(Info + "logo/stats/gen  \"Gen II\"", screen);
			Assert.Contains(Info + "upgrade_panel/select/select_button", screen);
		}

		// Select an owned robot; the garage and the next launch show it. A locked robot has no
		// select button.
		[Fact]
		public void SelectOwnedRobotInGarage()
		{
			string data = PastTutorial(0, 0, 1, "communistsmasher");
			GamePlayer player = Relaunch(data);
			string screen = Taps(player, "GarageScreen/BC/bottom_bar/robot_button", "RobotCardsScreen/BC/bottom_bar/tier5_button");
			Assert.DoesNotContain(Info + "upgrade_panel/select/select_button", screen);
			screen = Taps(player, "RobotCardsScreen/BC/bottom_bar/tier2_button", Info + "upgrade_panel/select/select_button");
			Assert.Contains("GarageScreen/BR/logo/stats/gen  \"Gen II\"", screen);
			Assert.Contains("GarageScreen/BR/logo/stats/rating  \"†450\"", screen);
			Assert.DoesNotContain("RobotCardsScreen/", screen);

			player = Relaunch(data);
			Assert.Equal("communistsmasher", UserData.Instance.SelectedRobotName);
			Assert.Contains("GarageScreen/BR/logo/stats/gen  \"Gen II\"", player.Show());
		}

		// A part with gold (timed), rushed with gems; a part delivered while away, installed; a
		// stage the gold does not cover; a part and the full upgrade with gems.
		[Fact]
		public void UpgradePartsWithGoldGemsRushInstallAndFull()
		{
			string data = PastTutorial(500, 300, 1);
			GamePlayer player = Relaunch(data);
			string screen = Taps(player, "GarageScreen/BC/bottom_bar/upgrade_button", Parts + "health/upgrade_detail/buy/price_button");
			Assert.Contains(Bar("gold", 300), screen);
			Assert.Contains(Parts + "health/upgrade_detail/finish/finish_now_button/finish_now_val  \"‰ 1\"", screen);
			Assert.Contains(UTNotifications.Manager.Scheduled, n => n.id == (int)CustomLocalNotificationManager.eNotificationIds.upgrade_complete);

			screen = Taps(player, Parts + "health/upgrade_detail/finish/finish_now_button");
			Assert.Contains(Bar("gems", 299), screen);
			Assert.Contains("parts_list/Mover/health/holder/stage_txt  \"1/5\"", screen);

			screen = Taps(player, "UpgradeScreen/BC/Cards/parts_list/light_damage/holder", Parts + "light_damage/upgrade_detail/buy/price_button");
			Assert.Contains(Parts + "light_damage/upgrade_detail/finish/count_down_time", screen);
			CustomPlayerPref.SetString("sumoistnoodleLightDamageUpgradeStateTime", DateTime.Now.AddSeconds(-1).Ticks.ToString());
			player.Wait(1);
			player = Relaunch(data);
			Assert.NotNull(GamePlayer.FindPath("GarageScreen/BC/bottom_bar/upgrade_button/badge"));
			screen = Taps(player, "GarageScreen/BC/bottom_bar/upgrade_button", Parts + "light_damage/upgrade_detail/install/install_button");
			Assert.Contains("parts_list/Mover/light_damage/holder/stage_txt  \"1/5\"", screen);

			screen = Taps(player, "UpgradeScreen/BC/Cards/parts_list/health/holder", Parts + "health/upgrade_detail/buy/price_button");
			Assert.Contains(NotEnough + MenuBaseScreen.GetTextByTextID("not_enough_gold_title"), screen);
			screen = Taps(player, "GenericPopup/popup/bg/close_button", Parts + "health/upgrade_detail/buy/instant_price_button");
			Assert.Contains(Bar("gems", 293), screen);
			Assert.Contains("parts_list/Mover/health/holder/stage_txt  \"2/5\"", screen);

			int price = UserData.Instance.SelectedRobot.FullyUpgradePrice;
			screen = Taps(player, "UpgradeScreen/BC/bottom_bar/full_radioBtn");
			Assert.Contains(Parts + "full_upgrade/upgrade_detail/buy/price_button/price_val  \"‰ " + price + "\"", screen);
			screen = Taps(player, Parts + "full_upgrade/upgrade_detail/buy/price_button");
			Assert.Contains("full_list/Mover/speed/stage_txt  \"5/5\"", screen);
			Assert.Contains(Parts + "full_upgrade/upgrade_status  \"Installed\"", screen);
			Assert.True(new PlayerRobot("sumoistnoodle").IsFullyUpgraded);
		}

		// The part cards are one radio group: two parts chosen in turn, and back again.
		[Fact]
		public void PartsAreChosenInTurnAndBackAgain()
		{
			GamePlayer player = TestGame.Garage();
			const string Cards = "UpgradeScreen/BC/Cards/parts_list/";
			Taps(player, "GarageScreen/BC/bottom_bar/upgrade_button");
			Assert.Contains("UpgradeScreen/CC/upgrade_name  \"Light weapon\"", Taps(player, Cards + "light_damage/holder"));
			Assert.Contains("UpgradeScreen/CC/upgrade_name  \"Armour plating\"", Taps(player, Cards + "health/holder"));
			Assert.Contains("UpgradeScreen/CC/upgrade_name  \"Light weapon\"", Taps(player, Cards + "light_damage/holder"));
		}

		// A part delivered while away shows the status bar's notice for a few seconds.
		[Fact]
		public void DeliveredPartShowsItsNoticeForAFewSeconds()
		{
			string data = PastTutorial(500, 0, 1);
			GamePlayer player = Relaunch(data);
			Taps(player, "GarageScreen/BC/bottom_bar/upgrade_button", Parts + "health/upgrade_detail/buy/price_button");
			CustomPlayerPref.SetString("sumoistnoodleHealthUpgradeStageTime", DateTime.Now.AddSeconds(-1).Ticks.ToString());
			player.Wait(1);
			player = Relaunch(data);
			string notice = "UserDataBar/TC/notification/STText  \"" + string.Format(MenuBaseScreen.GetTextByTextID("upgrade_completed_noti_text"), "Sumoist Noodle") + "\"";
			// Two seconds after the garage opens it still shows; it is gone three seconds later.
			Assert.Contains(notice, player.Show());
			player.Wait(3);
			Assert.DoesNotContain(notice, player.Show());
		}

		// Upgrades pay XP; the award that reaches the next level opens LevelUpPopup, which pays
		// its gems and names the unlock, and the unlocked robot can be built.
		[Fact]
		public void XPFromUpgradesLevelsUpWithGemsAndUnlocks()
		{
			GamePlayer player = Relaunch(PastTutorial(3600, 17, 1));
			string health = Parts + "health/upgrade_detail/buy/";
			Taps(player, "GarageScreen/BC/bottom_bar/upgrade_button", health + "instant_price_button", health + "instant_price_button");
			Assert.Equal(30, XPManager.Instance.CurrentXP);
			string screen = Taps(player, health + "instant_price_button");
			Assert.Contains(NotEnough + MenuBaseScreen.GetTextByTextID("not_enough_gems_title"), screen);
			Assert.DoesNotContain("LevelUpPopUp/", screen);

			Taps(player, "GenericPopup/popup/bg/close_button", health + "price_button");
			player.Wait(2);
			screen = player.Show();
			Assert.Contains("LevelUpPopUp/level_up/level_up_tag/level_numbers/level_number  \"2\"", screen);
			Assert.Contains("LevelUpPopUp/level_up/level_up_reward  \"‰20\"", screen);
			Assert.Contains("LevelUpPopUp/level_up/unlock_content  \"" + MenuBaseScreen.GetTextByTextID("unlock_content_robots") + "\"", screen);
			Assert.Contains(Bar("gems", 28), screen);
			Assert.Contains("UserDataBar/TL/player_stats/player/player_image/bg/level_number  \"2\"", screen);
			Assert.Equal(10, XPManager.Instance.CurrentXP);

			screen = Taps(player, "LevelUpPopUp/level_up/bg/close_button", "UpgradeScreen/BC/bottom_bar/back_button",
				"GarageScreen/BC/bottom_bar/robot_button", "RobotCardsScreen/BC/bottom_bar/tier2_button");
			Assert.DoesNotContain("LevelUpPopUp/", screen);
			Assert.Contains(Info + "upgrade_panel/build/build_button", screen);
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
			Assert.Equal(335f, robot.Stats.Rating);
			Assert.Equal(eAbilityStatus.Locked, robot.UniqueAbility.Status);
			Assert.Equal(eAbilityStatus.HIDDEN, robot.UniqueAbility.Status);
			Assert.Equal(eAbilityStatus.Inactive, robot.CommonAbility.Status);

			robot.Stats.Health.UpgradeStage = 2;
			robot.ApplySupportCard();
			Assert.Equal(355f, robot.Stats.Rating);
			Assert.Equal(eAbilityStatus.Inactive, robot.UniqueAbility.Status);
		}
	}
}
