// D11-D13 and the menu's tutorial steps of D14: achievements, daily rewards, NPC advice, news, tips.
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RewardTests
	{
		// A player set up as the Splash's "Play Without FTUE" button does, then started anew.
		static GamePlayer PastTutorial(string data = null, int lastDay = 0, eFTUE_STAGE stage = eFTUE_STAGE.COMPLETE_STAGE)
		{
			data = data ?? TestGame.TempFolder();
			string web = TestGame.Web("1");
			GamePlayer player = new GamePlayer(data, web);
			player.StartBehindCheck("InitialSplashOrIntro");
			NPCManager.doneShowingPlayerNPC = true;
			FTUE.Instance.CurrentStageFTUE = stage;
			FTUE.Instance.SaveCurrentFTUEStage();
			UserData.Instance.BuyRobot("sumoistnoodle");
			UserData.Instance.DeliverRobot("sumoistnoodle");
			UserData.Instance.SelectedRobotName = "sumoistnoodle";
			// Last played yesterday on that day of the calendar.
			if (lastDay > 0)
			{
				CustomPlayerPref.SetInt("DailyRewardDay", lastDay);
				CustomPlayerPref.SetString("DailyWinFightTime", DateTime.Now.AddDays(-1).ToString());
			}
			player = new GamePlayer(data, web);
			player.StartBehindCheck("grade1_garage_ld");
			return player;
		}

		const string Card = "AchievementsPopupScreen/achievements/achievement_list/AchievementCardContainer(Clone)/card/card_holder/";
		const string Badge = "GarageScreen/TL/achievement_button/achievement_badge/achievement_count";

		// D11: reaching map fight 10 (as the league result sets it) and earning 10000 gold raise a star
		// each; the last card (reach map fight: 10, 30, 60 for 5, 10, 25 gems) pays its star once.
		[Fact]
		public void AchievementStarFromPlayPaysItsGemsOnce()
		{
			GamePlayer player = PastTutorial();
			player.Wait(2);
			AchievementManager.Instance.ReachFightOnMap = 10;
			UserData.Instance.BalanceCurrency.AddGold(10000);
			player.Wait(1);
			Assert.Contains("ShowAchievementNotification/notification/bg/achievement_name  \"Reach map fight\"", player.Show());
			player.Run("tap GarageScreen/TL/achievement_button");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains("Completed_ratio  \"Completed ratio 2 18\"", screen);
			Assert.Contains(Card + "achievement_desc  \"Win 10 fights\"", screen);
			Assert.Contains(Card + "bar_value  \"1 / 2\"", screen);
			Assert.Contains(Card + "achievement_desc  \"Reach map fight 10\"", screen);
			int gems = UserData.Instance.BalanceCurrency.Gems;
			player.Run("tap " + Card + "collect_button");
			player.Run("tap " + Card + "collect_button");
			player.Wait(1);
			screen = player.Show();
			Assert.Equal(gems + 5, UserData.Instance.BalanceCurrency.Gems);
			Assert.Contains(Card + "achievement_desc  \"Reach map fight 30\"", screen);
			Assert.Contains(Card + "reward_value  \"Reward text ‰ 10\"", screen);
			Assert.Contains(Card + "bar_value  \"10 / 30\"", screen);
			player.Run("tap AchievementsPopupScreen/achievements/bg/close_button");
			player.Wait(1);
			Assert.Contains(Badge + "  \"1\"", player.Show());
		}

		// D12: a player who last played yesterday on day 1 gets day 2's 200 gold when the garage opens,
		// once; one on day 6 gets day 7's random gems, card or robot.
		[Fact]
		public void DailyLoginRewardPaysEachDayOnce()
		{
			GamePlayer player = PastTutorial(lastDay: 1);
			player.Wait(2);
			int gold = UserData.Instance.BalanceCurrency.Gold;
			player.Run("tap SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			player.Wait(2);
			string screen = player.Show();
			Assert.Contains("DailyRewardPopUpScreen/dailyReward/days/day6/amount  \"∞ 750\"", screen);
			Assert.Contains("DailyRewardPopUpScreen/dailyReward/days/day7/amount  \"Day7 reward text\"", screen);
			Assert.Contains("DailyRewardCollectionPopup/amount  \"∞ 200\"", screen);
			Assert.Equal(gold + 200, UserData.Instance.BalanceCurrency.Gold);
			player.Run("tap DailyRewardCollectionPopup/collect_button");
			player.Run("tap DailyRewardPopUpScreen/dailyReward/bg/close_button");
			player.Wait(2);
			player.Run("tap GarageScreen/BL/daily_reward_button");
			player.Wait(2);
			Assert.Contains("DailyRewardPopUpScreen/dailyReward/days/day1/amount", player.Show());
			Assert.Equal(gold + 200, UserData.Instance.BalanceCurrency.Gold);

			player = PastTutorial(lastDay: 6);
			int gems = UserData.Instance.BalanceCurrency.Gems;
			int cards = SupportCardManager.Instance.OwnedCards.Count;
			int robots = UserData.Instance.OwnedRobots.Count;
			player.Wait(2);
			player.Run("tap SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			player.Wait(2);
			screen = player.Show();
			Assert.Contains("DailyRewardCollectionPopup/day_text  \"Day text 7\"", screen);
			if (screen.Contains("DailyRewardCollectionPopup/amount  \"‰ "))
				Assert.True(UserData.Instance.BalanceCurrency.Gems >= gems + 200);
			else if (screen.Contains("DailyRewardCollectionPopup/amount  \"~"))
				Assert.Equal(cards + 1, SupportCardManager.Instance.OwnedCards.Count);
			else
				Assert.Equal(robots + 1, UserData.Instance.OwnedRobots.Count);
		}

		// D12: the won fights of a day pay 2, 5 and 10 gems at exactly 5, 10 and 25, as the result
		// screens ask after a win.
		[Fact]
		public void DailyWinBonusPaysAtFiveTenAndTwentyFiveWins()
		{
			GamePlayer player = PastTutorial();
			player.Wait(1);
			MenuController menu = GameObject.Find("Menu/MenuController").GetComponent<MenuController>();
			int gems = UserData.Instance.BalanceCurrency.Gems;
			int paid = 0;
			for (int win = 1; win <= 25; win++)
			{
				if (!DailyRewardManager.Instance.IsPlayerWinDailyBonus())
					continue;
				menu.ShowMiniPopupScreen("DailyBonusCollectionPopup");
				menu.DailyBonusCollectPopUp.ShowPopup(status => paid++);
				Assert.Contains("DailyBonusCollectionPopup/amount  \"‰ " + (win == 5 ? 2 : win == 10 ? 5 : 10) + "\"", player.Show());
				player.Run("tap DailyBonusCollectionPopup/collect_button");
				player.Wait(2);
			}
			Assert.Equal(3, paid);
			Assert.Equal(gems + 17, UserData.Instance.BalanceCurrency.Gems);
		}

		// D13: the news ticker shows a news text; the loading screen a tip, or the tutorial hint early on.
		[Fact]
		public void NewsTickerAndLoadingTipShowTheirTexts()
		{
			GamePlayer player = PastTutorial();
			player.Wait(1);
			Assert.Matches("News_Text\\(Clone\\)  \"(Robot fact|League news|Tech news) \\d+:", player.Show());
			player.Run("tap NewsCast/news_button");
			Assert.Equal(0, CustomPlayerPref.GetInt("NewsFeedActivation", 1));
			Application.LoadLevel("Loading");
			player.Wait(0.1f);
			Assert.Matches("tips  \"Tip \\d+:", player.Show());
		}

		// D14 (menu): the upgrade step's two NPC bubbles lead to the upgrade screen, one tap each.
		[Fact]
		public void TutorialUpgradeStepTalksThroughNpcBubbles()
		{
			GamePlayer player = PastTutorial(stage: eFTUE_STAGE.UPGRADE_LA_STAGE);
			player.Wait(3);
			Assert.Matches("NPCManager/Generic/[Mm]sg  \".*Ftue npc 12\"", player.Show());
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			Assert.Contains("Ftue npc 13 Sumoist Noodle", player.Show());
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			Assert.Contains("UpgradeScreen/CC/upgrade_stage", player.Show());
		}

		// Slips: a 2-star unlock's notification starts from one star; day 7's card roll leaves the
		// manager's card list as it was.
		[Fact]
		public void TwoStarNotificationStartsFromOneStarAndCardRollKeepsTheCardList()
		{
			GamePlayer player = PastTutorial();
			player.Wait(1);
			AchievementManager.Instance.WinFightCount = 10;
			player.Wait(4);
			AchievementManager.Instance.WinFightCount = 50;
			GameObject stars = GamePlayer.FindPath("ShowAchievementNotification/notification/bg/stars");
			Assert.True(stars.transform.Find("star1").GetChild(0).gameObject.activeSelf);
			Assert.False(stars.transform.Find("star2").GetChild(0).gameObject.activeSelf);

			int cards = SupportCardManager.Instance.AllCards.Count;
			eDailyReward type;
			string value;
			for (int i = 0; i < 200; i++)
				DailyRewardManager.Instance.GetRandomReward(out type, out value);
			Assert.Equal(cards, SupportCardManager.Instance.AllCards.Count);
		}
	}
}
