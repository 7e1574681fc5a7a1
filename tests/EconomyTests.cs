// Support cards, robot energy and the salary payout.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class EconomyTests
	{
		const string Card = "SupportCardsScreen/CR/SupportCardInfo/CardInfo/";
		const string Cards = "SupportCardsScreen/BC/Cards/";
		const string Energy = "EnergyRefillPopUp/energy/";
		const string Payout = "PayoutPopupScreen/payout/";

		readonly ITestOutputHelper m_out;

		public EconomyTests(ITestOutputHelper output)
		{
			m_out = output;
		}

		// TestGame's returning player with the given balances; then the app is launched again on the same data.
		static GamePlayer Veteran(string data, int gold, int gems)
		{
			TestGame.Garage(data);
			PlayerCurrency currency = UserData.Instance.BalanceCurrency;
			currency.AddGold(gold - currency.Gold);
			currency.AddGems(gems - currency.Gems);
			return Launch(data);
		}

		// The app launched on the data folder, with the garage's popups on arrival (robot offer,
		// update gift, which pays gold once) closed.
		static GamePlayer Launch(string data)
		{
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			int gold = UserData.Instance.BalanceCurrency.Gold;
			player.Wait(3);
			player.Run("tap SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			player.Wait(2);
			player.Run("tap BuildUpdateInfo/info/ok_button");
			player.Run("tap BuildUpdateInfo/info/collect_button");
			UserData.Instance.BalanceCurrency.SubtractGold(UserData.Instance.BalanceCurrency.Gold - gold);
			GameObject.Find("UserDataBar").GetComponent<UserDataScreen>().UpdateScreen();
			player.Wait(1);
			return player;
		}

		string Show(GamePlayer player)
		{
			string screen = player.Show();
			m_out.WriteLine(screen);
			return screen;
		}

		// TestGame's returning player with an account of the setting (GAME_FACEBOOK or GAME_TWITTER) on the device, on the
		// refill popup after the free first refill, one energy spent.
		static GamePlayer EnergyWithAccount(string setting)
		{
			Environment.SetEnvironmentVariable(setting, "Ada");
			GamePlayer player;
			try
			{
				player = TestGame.Garage();
			}
			finally
			{
				Environment.SetEnvironmentVariable(setting, null);
			}
			player.Run("tap GarageScreen/BR/energy");
			player.Wait(1);
			player.Run("tap " + Energy + "gems_btn");
			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			player.Wait(1);
			Assert.Contains(Energy + "energy_bg/energy_count  \"4/5\"", player.Show());
			return player;
		}

		// With a Facebook account on the device, the popup's invite (the first tap logs in) fills one energy.
		[Fact]
		public void FacebookInviteFillsOneEnergy()
		{
			GamePlayer player = EnergyWithAccount("GAME_FACEBOOK");
			player.Run("tap " + Energy + "facebook_invite_btn");
			player.Run("tap " + Energy + "facebook_invite_btn");
			player.Wait(1);
			Assert.Contains(Energy + "energy_bg/energy_count  \"5/5\"", Show(player));
		}

		// With a Twitter account on the device, the popup's tweet (the first tap logs in) is sent and fills one energy.
		[Fact]
		public void TweetFillsOneEnergy()
		{
			GamePlayer player = EnergyWithAccount("GAME_TWITTER");
			int tweets = Prime31.TwitterAndroid.Tweets.Count;
			player.Run("tap " + Energy + "tweet_button");
			player.Run("tap " + Energy + "tweet_button");
			player.Wait(1);
			Assert.Contains(Energy + "energy_bg/energy_count  \"5/5\"", Show(player));
			Assert.Equal(tweets + 1, Prime31.TwitterAndroid.Tweets.Count);
		}

		// Research two cards with gold, too little gold for a third; rush one, activate the other
		// when its research is done; buy one with gems. The active cards raise the robot's rating.
		[Fact]
		public void SupportCardsResearchBuyRushAndActivate()
		{
			GamePlayer player = Veteran(TestGame.TempFolder(), 2500, 100);
			player.Run("tap GarageScreen/BC/bottom_bar/support_card_button");
			player.Wait(1);
			foreach (string card in new[] { "as_light1", "am_health1", "af_heavy1" })
			{
				player.Run("tap " + Cards + "faction_list/SupportCardContainer(Clone)/" + card + "/card_image");
				player.Run("tap " + Card + "upgrade_panel/build/build_button");
				player.Wait(1);
			}
			string screen = Show(player);
			Assert.Contains("UserDataBar/TR/gold/value  \"500\"", screen);
			Assert.Contains("GenericPopup/popup/title  \"" + MenuBaseScreen.GetTextByTextID("not_enough_gold_title"), screen);
			player.Run("tap GenericPopup/popup/bg/close_button");

			player.Run("tap " + Cards + "faction_list/SupportCardContainer(Clone)/am_health1/card_image");
			player.Run("tap " + Card + "upgrade_panel/deliver/deliver_button");
			player.Wait(1);
			screen = Show(player);
			Assert.Contains(Card + "upgrade_panel/status  \"Activated\"", screen);
			Assert.Contains("UserDataBar/TR/gems/value  \"99\"", screen);

			CustomPlayerPref.SetString(SupportCardManager.Key_SupportCardDeliveryTime + "as_light1", DateTime.Now.AddSeconds(-1).Ticks.ToString());
			player.Run("tap " + Cards + "faction_list/SupportCardContainer(Clone)/as_light1/card_image");
			player.Wait(2);
			player.Run("tap " + Card + "upgrade_panel/activate/activate_button");
			player.Run("tap SupportCardsScreen/BC/bottom_bar/generation_radioBtn");
			player.Wait(1);
			player.Run("tap " + Cards + "generation_list/SupportCardContainer(Clone)/g1_revenge1/card_image");
			player.Run("tap " + Card + "upgrade_panel/instant_build/instant_build_button");
			player.Wait(1);
			screen = Show(player);
			Assert.Contains("UserDataBar/TR/gems/value  \"84\"", screen);
			player.Run("tap SupportCardsScreen/BC/bottom_bar/back_button");
			player.Wait(1);
			// sumoistnoodle (Asia, G_I) rates 335; +5% light and +5% revenge damage make 339.
			Assert.Contains("GarageScreen/BR/logo/stats/rating  \"†339\"", Show(player));
			Assert.Equal(new[] { "am_health1", "as_light1", "g1_revenge1" }, SupportCardManager.Instance.OwnedCards.ToArray());
		}

		// Fights spend energy, time brings it back, the first refill is free, the next costs 5 gems
		// (refused while full), and a rewarded video fills it.
		[Fact]
		public void EnergySpentRefilledOverTimeAndWithGems()
		{
			string data = TestGame.TempFolder();
			GamePlayer player = Veteran(data, 0, 7);
			for (int fight = 0; fight < 3; fight++)
				UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			player.Wait(1);
			Assert.Contains("GarageScreen/BR/energy/energy_bg/energy_count  \"2/5\"", Show(player));

			CustomPlayerPref.SetString("sumoistnoodleEnergyLastRefillTime", DateTime.Now.AddMinutes(-31).Ticks.ToString());
			player = Launch(data);
			Assert.Contains("GarageScreen/BR/energy/energy_bg/energy_count  \"3/5\"", Show(player));

			player.Run("tap GarageScreen/BR/energy");
			player.Wait(1);
			Assert.Contains(Energy + "gems_btn/gems_text  \"" + MenuBaseScreen.GetTextByTextID("free_text") + "\"", Show(player));
			player.Run("tap " + Energy + "gems_btn");
			player.Wait(1);
			string screen = Show(player);
			Assert.Contains(Energy + "energy_bg/energy_count  \"5/5\"", screen);
			Assert.Contains("UserDataBar/TR/gems/value  \"7\"", screen);

			player.Run("tap " + Energy + "gems_btn");
			screen = Show(player);
			Assert.Contains("GenericPopup/popup/title  \"" + MenuBaseScreen.GetTextByTextID("full_energy_heading") + "\"", screen);
			Assert.Contains("UserDataBar/TR/gems/value  \"7\"", screen);
			player.Run("tap GenericPopup/popup/bg/close_button");

			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			player.Wait(1);
			player.Run("tap " + Energy + "gems_btn");
			player.Wait(1);
			screen = Show(player);
			Assert.Contains(Energy + "energy_bg/energy_count  \"5/5\"", screen);
			Assert.Contains("UserDataBar/TR/gems/value  \"2\"", screen);

			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(2);
			player.Wait(1);
			Assert.Contains(Energy + "energy_bg/energy_count  \"3/5\"", Show(player));
			CustomHeyzap.ShowRewardedAd(eAdRewardType.Energy);
			player.Wait(1);
			Assert.Contains(Energy + "energy_bg/energy_count  \"5/5\"", Show(player));
		}
	
		// The salary accrued since the first launch, capped at the storage, is collected; the rate
		// mission is skipped for gems (the next one refused for too few); two upgrades complete the
		// capacity mission, which the badge announces and the popup collects.
		[Fact]
		public void SalaryCollectedAndMissionsRaiseRateAndCapacity()
		{
			GamePlayer player = Veteran(TestGame.TempFolder(), 0, 15);
			player.Run("tap GarageScreen/TL/player_payout");
			player.Wait(1);
			string screen = Show(player);
			Assert.Contains(Payout + "salary_text  \"∞ 1000 / 1000\"", screen);
			Assert.Contains(Payout + "rate_text  \"∞ 100 per hour\"", screen);

			player.Run("tap " + Payout + "collect_button");
			player.Run("tap " + Payout + "rate_mission/skip_button");
			player.Wait(1);
			screen = Show(player);
			Assert.Contains("UserDataBar/TR/gold/value  \"1,000\"", screen);
			Assert.Contains("UserDataBar/TR/gems/value  \"5\"", screen);
			Assert.Contains(Payout + "salary_text  \"∞ 0 / 1000\"", screen);
			Assert.Contains(Payout + "rate_text  \"∞ 150 per hour\"", screen);

			player.Run("tap " + Payout + "rate_mission/skip_button");
			screen = Show(player);
			Assert.Contains("GenericPopup/popup/title  \"" + MenuBaseScreen.GetTextByTextID("not_enough_gems_title") + "\"", screen);
			Assert.Contains("UserDataBar/TR/gems/value  \"5\"", screen);
			player.Run("tap GenericPopup/popup/bg/close_button");
			player.Run("tap " + Payout + "bg/close_button");

			// Two parts installed on the upgrade screen, as its gem buttons do; back in the garage.
			player.Run("tap GarageScreen/BC/bottom_bar/upgrade_button");
			player.Wait(1);
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);
			UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);
			player.Run("tap UpgradeScreen/BC/bottom_bar/back_button");
			player.Wait(1);
			Assert.Contains("GarageScreen/TL/player_payout/payout_badge/payout_count  \"1\"", Show(player));
			player.Run("tap GarageScreen/TL/player_payout");
			player.Run("tap " + Payout + "capacity_mission/collect_button");
			player.Wait(1);
			screen = Show(player);
			Assert.Contains(Payout + "salary_text  \"∞ 0 / 1500\"", screen);
			Assert.DoesNotContain("payout_count", screen);
		}
	
		// Cards apply by the robot file's generation and faction text (G_I, ASIA), "all" cards to
		// every robot; an owned energy card shortens the refill period it counts with.
		[Fact]
		public void CardBonusesFollowGenerationFactionAndEnergyRefill()
		{
			TestGame.Player().StartBehindCheck("grade1_garage_ld");
			SupportCardManager cards = SupportCardManager.Instance;
			cards.OwnCardInRealMoney("g1_revenge1");
			cards.OwnCardInRealMoney("as_light1");
			Assert.Equal(0.05f, cards.GetAllCardsBonus("sumoistnoodle", eCardCategory.REVENGEDAMAGE), 3);
			Assert.Equal(0f, cards.GetAllCardsBonus("communistsmasher", eCardCategory.REVENGEDAMAGE));
			Assert.Equal(0.05f, cards.GetAllCardsBonus("communistsmasher", eCardCategory.LIGHTDAMAGE), 3);
			Assert.Equal(0f, cards.GetAllCardsBonus("bayonetpete", eCardCategory.LIGHTDAMAGE));

			EnergySystem energy = new EnergySystem("stag", 5, TimeSpan.FromMinutes(30));
			energy.DepleteEnergyBar(3);
			Assert.Equal(2, energy.CurrentEnergy);
			Assert.InRange(energy.SecondsLeftToBatteryFull, 90 * 60 - 2, 90 * 60);
			CustomPlayerPref.SetString("stagEnergyLastRefillTime", DateTime.Now.AddMinutes(-75).Ticks.ToString());
			energy = new EnergySystem("stag", 5, TimeSpan.FromMinutes(30));
			Assert.Equal(4, energy.CurrentEnergy);
			Assert.InRange(energy.UpdateEnergyBar().TotalMinutes, 14.9, 15);

			UserData.Instance.OwnRobotInRealMoney("stag", false);
			UserData.Instance.SelectedRobotName = "stag";
			cards.OwnCardInRealMoney("all_energy1");
			energy.ChangeEnergyRefillTime("stag");
			Assert.InRange(energy.UpdateEnergyBar().TotalMinutes, 11.9, 12);
			energy.FillEnergyBar(5);
			Assert.True(energy.IsCurrentEnergyFull);
			Assert.Equal(0, energy.SecondsLeftToBatteryFull);
		}

		// Salary accrues at the rate up to the capacity; stars crossing two rate missions at once
		// leave two payouts to collect; applied missions come back with the next launch.
		[Fact]
		public void SalaryAccruesToCapacityAndMissionsPersist()
		{
			string data = TestGame.TempFolder();
			new GamePlayer(data, TestGame.Web("1")).StartBehindCheck("grade1_garage_ld");
			SalaryPayoutSystem salary = SalaryPayoutSystem.Instance;
			Assert.Equal(1000, salary.CollectSalary());
			CustomPlayerPref.SetString("LastSalaryAccumulateTime", DateTime.Now.AddMinutes(-90).Ticks.ToString());
			Assert.Equal(150, salary.SalaryAccumulated);
			Assert.False(salary.IsPayoutFull);

			PlayerProgression progression = PlayerProgression.Instance;
			for (int level = 1; level <= 2; level++)
			{
				progression.SelectedProgressionLevel = level;
				progression.SaveStarCount(3);
			}
			progression.CurrentProgressionLevel = 3;
			salary.IsGenerationRateMissionComplete();
			Assert.Equal(2, salary.RemainingPayoutToCollect);
			salary.IncreaseGenerationRate();
			salary.UpgradeStorageCapacity();

			new GamePlayer(data, TestGame.Web("1")).StartBehindCheck("grade1_garage_ld");
			Assert.Equal(150, SalaryPayoutSystem.Instance.GererationRate);
			Assert.Equal(1500, SalaryPayoutSystem.Instance.StorageCapacity);
			Assert.Equal(1, SalaryPayoutSystem.Instance.GenerationRateMissionIndex);
		}
	}
}
