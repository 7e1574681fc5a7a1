// Achievements, daily rewards, NPC advice, news, tips, and the menu's tutorial steps.
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class RewardTests
	{
		// TestGame's returning player at the given tutorial stage, started anew.
		static GamePlayer PastTutorial(int lastDay = 0, eFTUE_STAGE stage = eFTUE_STAGE.COMPLETE_STAGE)
		{
			string data = TestGame.TempFolder();
			TestGame.Garage(data);
			FTUE.Instance.CurrentStageFTUE = stage;
			FTUE.Instance.SaveCurrentFTUEStage();
			// Last played yesterday on that day of the calendar.
			if (lastDay > 0)
			{
				CustomPlayerPref.SetInt("DailyRewardDay", lastDay);
				CustomPlayerPref.SetString("DailyWinFightTime", DateTime.Now.AddDays(-1).ToString());
			}
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			return player;
		}

		const string Card = "AchievementsPopupScreen/achievements/achievement_list/AchievementCardContainer(Clone)/card/card_holder/";
		const string Badge = "GarageScreen/TL/achievement_button/achievement_badge/achievement_count";

		// Reaching map fight 10 (as the league result sets it) and earning 10000 gold raise a star
		// each; the cards' stars (5 gems each) are claimed one after the other, each once.
		[Fact]
		public void AchievementStarFromPlayPaysItsGemsOnce()
		{
			GamePlayer player = TestGame.Garage();
			player.Wait(2);
			AchievementManager.Instance.ReachFightOnMap = 10;
			UserData.Instance.BalanceCurrency.AddGold(10000);
			player.Wait(1);
			Assert.Contains("ShowAchievementNotification/notification/bg/achievement_name  \"Reach map fight\"", player.Show());
			player.Run("tap GarageScreen/TL/achievement_button");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains("Completed_ratio  \"Completed ratio 2 18\"", screen);
			Assert.Contains(Card + "achievement_desc#1  \"Win 10 fights\"", screen);
			Assert.Contains(Card + "bar_value#4  \"1 / 2\"", screen);
			Assert.Contains(Card + "achievement_desc#6  \"Reach map fight 10\"", screen);
			Assert.DoesNotContain(Card + "collect_button#1", screen);
			// Two stars claimed one after the other, each paid once.
			int gems = UserData.Instance.BalanceCurrency.Gems;
			player.Run("tap " + Card + "collect_button#6");
			Assert.StartsWith("no control", player.Run("tap " + Card + "collect_button#6"));
			player.Run("tap " + Card + "collect_button#5");
			player.Wait(1);
			screen = player.Show();
			Assert.Equal(gems + 10, UserData.Instance.BalanceCurrency.Gems);
			Assert.Contains(Card + "achievement_desc#6  \"Reach map fight 30\"", screen);
			Assert.Contains(Card + "reward_value#6  \"Reward text ‰ 10\"", screen);
			Assert.Contains(Card + "bar_value#6  \"10 / 30\"", screen);
			Assert.Contains(Card + "bar_value#5  \"10000 / 100000\"", screen);
			player.Run("tap AchievementsPopupScreen/achievements/bg/close_button");
			player.Wait(1);
			Assert.DoesNotContain(Badge, player.Show());
		}

		// A player who last played yesterday on day 1 gets day 2's 200 gold when the garage opens,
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

		// A fight won after midnight, before the garage's login check, keeps that day's login reward.
		[Fact]
		public void WinAfterMidnightKeepsTheDaysLoginReward()
		{
			GamePlayer player = PastTutorial(lastDay: 1);
			player.Wait(2);
			// As the result screens ask after a win.
			DailyRewardManager.Instance.IsPlayerWinDailyBonus();
			int gold = UserData.Instance.BalanceCurrency.Gold;
			player.Run("tap SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			player.Wait(2);
			Assert.Contains("DailyRewardCollectionPopup/amount  \"∞ 200\"", player.Show());
			Assert.Equal(gold + 200, UserData.Instance.BalanceCurrency.Gold);
		}

		// The won fights of a day pay 2, 5 and 10 gems at exactly 5, 10 and 25, as the result
		// screens ask after a win.
		[Fact]
		public void DailyWinBonusPaysAtFiveTenAndTwentyFiveWins()
		{
			GamePlayer player = TestGame.Garage();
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

		// The news ticker shows a news text; the loading screen a tip, or the tutorial hint early on.
		[Fact]
		public void NewsTickerAndLoadingTipShowTheirTexts()
		{
			GamePlayer player = TestGame.Garage();
			player.Wait(1);
			Assert.Matches("News_Text\\(Clone\\)  \"(Robot fact|League news|Tech news) \\d+:", player.Show());
			player.Run("tap NewsCast/news_button");
			Assert.Equal(0, CustomPlayerPref.GetInt("NewsFeedActivation", 1));
			Application.LoadLevel("Loading");
			player.Wait(0.1f);
			Assert.Matches("tips  \"Tip \\d+:", player.Show());
		}

		// From the first launch, after the tutorial fight is won: the hit list's NPC lines, the
		// name prompt (an empty name asks again), the bosses' lines, the robot cards with the build bubble,
		// build and deliver, select, the skip prompt, then the map's first-fight bubble and its node.
		[Fact]
		public void TutorialStepsFromHitListToFirstFight()
		{
			GamePlayer player = new GamePlayer(TestGame.TempFolder(), TestGame.Web("1"));
			player.StartBehindCheck("InitialSplashOrIntro");
			player.Wait(1);
			// As the won tutorial fight leaves it (InGameMenuController), back to the menu.
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRO_HIT_LIST;
			FTUE.Instance.SaveCurrentFTUEStage();
			Globals.FightResult = eFightResult.WIN;
			Application.LoadLevel("grade1_garage_ld");
			player.Wait(3);
			Assert.Contains("NPCManager/Generic/Msg  \"Ftue npc 1\"", player.Show());
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			Assert.Contains("Profile name ftue", player.Show());
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			player.Run("tap EditTagLinePopup/done_button");
			player.Wait(1);
			Assert.Contains("EditTagLinePopup/popup_title  \"Profile name title\"", player.Show());
			player.Run("type EditTagLinePopup/EnterText Rookie");
			player.Run("tap EditTagLinePopup/done_button");
			player.Wait(3);
			Assert.Equal("Rookie", ServerCodeWrapper.Instance.MyPvPProfile.DisplayName);
			// The hit list's twelve bosses (levels 5 to 60) load without fault.
			Assert.DoesNotContain(EngineHost.LoggedExceptions, e => e.StackTrace.Contains("IntermediatePopup"));
			foreach (string line in new[] { "Ftue npc 2", "Ftue npc 3", "Ftue npc 4" })
			{
				Assert.Contains(line, player.Show());
				player.Run("tap NPCManager/Generic/trans");
				player.Wait(3);
			}
			Assert.Equal(eFTUE_STAGE.BUY_ROBOT_STAGE, FTUE.Instance.CurrentStageFTUE);
Assert.Contains("HelpBubble/Msg  \"Build first robot txt\"", player.Show());
			const string Info = "RobotCardsScreen/CR/RobotInfoPopUp/RobotInfo/upgrade_panel/";
			player.Run("tap RobotCardsScreen/BC/Cards/tier1_list/RobotCardContainer(Clone)/sumoistnoodle/robotImage");
			player.Wait(2);
			player.Run("tap " + Info + "build/build_button");
			player.Wait(2);
			Assert.Equal(eFTUE_STAGE.DELIEVERY_ROBOT_STAGE, FTUE.Instance.CurrentStageFTUE);
			Assert.Contains(Info + "deliver/deliver_button/gems_amount  \"‰ 1\"", player.Show());
			player.Run("tap " + Info + "deliver/deliver_button");
			player.Wait(1);
			player.Run("tap " + Info + "select/select_button");
			player.Wait(3);
			Assert.Equal(eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE, FTUE.Instance.CurrentStageFTUE);
			Assert.Contains("GenericPopup/popup/title  \"Skip tutorial title\"", player.Show());
			player.Run("tap GenericPopup/popup/yes_button");
			player.Wait(2);
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(3);
			Assert.Contains("Ftue npc 6", player.Show());
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			Assert.Equal(eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE, FTUE.Instance.CurrentStageFTUE);
			player.Run("tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button");
			player.Wait(2);
			string screen = player.Show();
			Assert.Contains("LeagueFightInfoPopupScreen/fightinfo/fight_button", screen);
			Assert.Contains("HelpBubble/Msg  \"Intro energy short desc\"", screen);
			Assert.True(UserData.Instance.OwnedRobots.Contains("sumoistnoodle"));
		}

		// The tutorial's end (the map's last NPC bubbles) and Skip on the skip prompt both
		// complete it with the status bar's buttons live.
		[Fact]
		public void TutorialEndAndSkipUnlockTheStatusBar()
		{
			GamePlayer player = PastTutorial(stage: eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT);
			player.Wait(2);
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(3);
			foreach (string line in new[] { "Ftue npc 21", "Ftue npc 22", "Ftue npc 24" })
			{
				Assert.Contains(line, player.Show());
				player.Run("tap NPCManager/Generic/trans");
				player.Wait(2);
			}
			Assert.Contains("UserDataBar/TR/gems  [UIButton]", player.Show());

			player = PastTutorial(stage: eFTUE_STAGE.GO_TO_MAP_STAGE);
			player.Wait(2);
			Assert.Contains("GenericPopup/popup/title  \"Skip tutorial title\"", player.Show());
			player.Run("tap GenericPopup/popup/no_button");
			player.Wait(2);
			string screen = player.Show();
			Assert.Contains("UserDataBar/TR/gems  [UIButton]", screen);
			Assert.Contains("GarageScreen/BC/bottom_bar/upgrade_button  [UIButton]", screen);
			Assert.True(FTUE.Instance.IsFTUEComplete);
			// The back button's quit prompt has its own captions again, not the skip prompt's.
			player.Run("key Escape");
			player.Wait(0.5f);
			screen = player.Show();
			Assert.Contains("GenericPopup/popup/msg1  \"" + MenuBaseScreen.GetTextByTextID("android_exit_popup_msg") + "\"", screen);
			Assert.DoesNotContain(MenuBaseScreen.GetTextByTextID("skip_text"), screen);
		}

		// The upgrade step's two NPC bubbles lead to the upgrade screen, one tap each.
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

		// Wins the first league fight from the garage (the pause screen's cheat Win) and waits on the result screen.
		static void WinFirstLeagueFight(GamePlayer player)
		{
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(2);
			player.Run("tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button");
			player.Wait(2);
			player.Run("tap LeagueFightInfoPopupScreen/fightinfo/fight_button");
			player.Wait(6);
			TestGame.EndFight(player, "empty1");
			player.Wait(3);
		}

		// The fifth won fight of the day pays 2 gems in the bonus popup after the league result, once;
		// the sixth pays nothing.
		[Fact]
		public void FifthLeagueWinOfTheDayPaysTheDailyBonusOnce()
		{
			GamePlayer player = TestGame.Garage();
			DailyRewardManager.Instance.DailyWinFightCounts = 4;
			WinFirstLeagueFight(player);
			int gems = UserData.Instance.BalanceCurrency.Gems;
			player.Run("tap LeagueFightResultScreen/fightresult/continue_button");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains("DailyBonusCollectionPopup/daily_activity_msg  \"Daily activity msg 5\"", screen);
			Assert.Contains("DailyBonusCollectionPopup/amount  \"‰ 2\"", screen);
			player.Run("tap DailyBonusCollectionPopup/collect_button");
			player.Run("tap DailyBonusCollectionPopup/collect_button");
			player.Wait(2);
			Assert.DoesNotContain("DailyBonusCollectionPopup/", player.Show());
			Assert.Equal(gems + 2, UserData.Instance.BalanceCurrency.Gems);

			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			player.Run("tap MapScreen/BC/bottom_bar/back_button");
			player.Wait(2);
			WinFirstLeagueFight(player);
			player.Run("tap LeagueFightResultScreen/fightresult/continue_button");
			player.Wait(1);
			Assert.DoesNotContain("DailyBonusCollectionPopup/", player.Show());
			Assert.Equal(6, DailyRewardManager.Instance.DailyWinFightCounts);
		}

		// After a won league fight the support NPC advises the cheapest upgrade the player can pay;
		// its upgrade button opens the upgrade screen. Within 30 minutes it is not repeated.
		[Fact]
		public void UpgradeAdviceAfterAWinOpensTheUpgradeScreen()
		{
			GamePlayer player = TestGame.Garage();
			WinFirstLeagueFight(player);
			player.Run("tap LeagueFightResultScreen/fightresult/continue_button");
			player.Wait(3);
			Assert.Matches("NPCManager/Generic/Msg  \"Npc upgrade advice [12]\"", player.Show());
			player.Run("tap NPCManager/Generic/upgrade");
			player.Wait(2);
			Assert.Contains("UpgradeScreen/", player.Show());
			MenuController menu = GameObject.Find("Menu/MenuController").GetComponent<MenuController>();
			menu.ShowRateUpgradeResearchBuySuggestion();
			player.Wait(1);
			Assert.DoesNotContain("NPCManager/Generic/Msg", player.Show());
		}

		// From the third fight of a session on, the support NPC offers a one-time deal on an unowned
		// robot of the player's tier (a level 16 player is in tier II); tapping the bubble opens the deal
		// screen for that robot.
		[Fact]
		public void ThirdFightOfTheSessionOffersAOneTimeDeal()
		{
			GamePlayer player = TestGame.Garage();
			PlayerProgression.Instance.CurrentProgressionLevel = 16;
			Globals.FightCountInSession = 2;
			WinFirstLeagueFight(player);
			UnityEngine.Random.InitState(1);
			player.Run("tap LeagueFightResultScreen/fightresult/continue_button");
			player.Wait(3);
			string screen = player.Show();
			Assert.Matches("NPCManager/Generic/Msg  \"One time deal offering Communist Smasher\"", screen);
			Assert.Equal(0, Globals.FightCountInSession);
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			Assert.Contains("OneTimeDealScreen/", player.Show());
			Assert.Contains(MenuBaseScreen.GetTextByTextID("robot_name_" + UserData.Instance.ClickedRobotName), screen);
		}

		// Slips: a 2-star unlock's notification starts from one star; day 7's card roll leaves the
		// manager's card list as it was.
		[Fact]
		public void TwoStarNotificationStartsFromOneStarAndCardRollKeepsTheCardList()
		{
			GamePlayer player = TestGame.Garage();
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
