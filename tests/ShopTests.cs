// The shop and its purchases through the billing stand-in, the offers, free-gem videos and fight boosts.
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class ShopTests
	{
		const string GemCard = "ShopPopupScreen/shops/gemsShop/gems_shop_list/bundles/";
		const string PopupMsg = "GenericPopup/popup/msg1";
		const string PopupOk = "GenericPopup/popup/confirm_button";

		// TestGame's returning player in the garage, with the billing store's purchases of earlier tests cleared.
		static GamePlayer Garage()
		{
			Billing.Store.Reset();
			return TestGame.Garage();
		}

		static MenuController Menu()
		{
			return GamePlayer.FindPath("Menu/MenuController").GetComponent<MenuController>();
		}

		static string Text(GamePlayer player, string path)
		{
			GameObject go = GamePlayer.FindPath(path);
			return go == null ? null : go.GetComponent<SpriteText>().Text;
		}

		static void Tap(GamePlayer player, string path)
		{
			Assert.Equal("", player.Run("tap " + path));
			player.Wait(1);
		}

		// The holiday sale is on, so a gem card buys its offer product; the store refuses it
		// unpaid and nothing is granted; a paid one grants base + bonus once. Gold cards the same.
		[Fact]
		public void ShopPacksAreGrantedOnlyWhenTheStoreIsPaid()
		{
			GamePlayer player = Garage();
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			Tap(player, "UserDataBar/TR/gems");
			Assert.Equal("Holiday sale", Text(player, "ShopPopupScreen/shops/gemsShop/gems_shop_list/offer_banner/banner_image/offer_title"));
			Assert.StartsWith("‰ 250", Text(player, GemCard + "GAME.gempack2/gems_value"));
			Assert.Equal(string.Format(MenuBaseScreen.GetTextByTextID("offer_text"), 50), Text(player, GemCard + "GAME.gempack2/sale/sale_percentage/discount"));

			int gems = UserData.Instance.BalanceCurrency.Gems;
			int gold = UserData.Instance.BalanceCurrency.Gold;
			Tap(player, GemCard + "GAME.gempack2");
			Assert.Equal("The purchase was not completed.", Text(player, PopupMsg));
			Assert.Equal(gems, UserData.Instance.BalanceCurrency.Gems);

			Billing.Store.SetPaid("GAME.gempack2offer");
			Tap(player, PopupOk);
			Tap(player, GemCard + "GAME.gempack2");
			Assert.Equal(gems + 275, UserData.Instance.BalanceCurrency.Gems);
			Assert.Equal(MenuBaseScreen.GetTextByTextID("iap_purchase_successful"), Text(player, "InAppSuccessPopup/title"));
			// The paid mark is used up: the same card again is refused.
			Tap(player, "InAppSuccessPopup/confirm_button");
			Tap(player, GemCard + "GAME.gempack2");
			Assert.Equal(gems + 275, UserData.Instance.BalanceCurrency.Gems);

			Tap(player, PopupOk);
			Tap(player, "ShopPopupScreen/shops/bottom_bar/gold_radioBtn");
			Billing.Store.SetPaid("GAME.goldpack3offer");
			Tap(player, "ShopPopupScreen/shops/goldShop/gold_shop_list/bundles/GAME.goldpack3");
			Assert.Equal(gold + 36000, UserData.Instance.BalanceCurrency.Gold);
		}

		// Restore asks the store and reports back through IAPManager.RestoreSuccessful.
		[Fact]
		public void RestorePurchasesReportsSuccess()
		{
			GamePlayer player = Garage();
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			Tap(player, "GarageScreen/BL/settings_button");
			Tap(player, "SettingsPopupScreen/settings/restore_btn");
			Assert.Equal(MenuBaseScreen.GetTextByTextID("restore_successful"), Text(player, "GenericPopup/popup/title"));
		}

		// The starter pack (robot, gold and gems) and the day's discounted robot, whose
		// product id comes from the server's ROBOT_PRICING_V1; the Christmas pack is out of its window.
		[Fact]
		public void StarterPackAndDiscountedRobotGrantWhenPaid()
		{
			GamePlayer player = Garage();
			string robot = SingleDynamicRobotManager.Instance.RobotOne;
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/buy_button");
			Assert.Equal("The purchase was not completed.", Text(player, PopupMsg));
			Assert.DoesNotContain(robot, UserData.Instance.OwnedRobots);
			Billing.Store.SetPaid(SingleDynamicRobotManager.m_listRobotDetails.Find(r => r.robotName == robot).iAPId);
			Tap(player, PopupOk);
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/buy_button");
			Assert.Contains(robot, UserData.Instance.OwnedRobots);

			Assert.Null(GamePlayer.FindPath("UserDataBar/TR/banners/christmaspack_button"));
			Tap(player, PopupOk);
			Tap(player, "UserDataBar/TR/banners/starterpack_button");
			Assert.Equal("5000", Text(player, "StarterPackPopUpScreen/starterpack/pack_contain/gold_amount"));
			int gems = UserData.Instance.BalanceCurrency.Gems;
			int gold = UserData.Instance.BalanceCurrency.Gold;
			Billing.Store.SetPaid("GAME.starterpackofferconsumable");
			Tap(player, "StarterPackPopUpScreen/starterpack/buy_button");
			Assert.Contains("coyote_se", UserData.Instance.OwnedRobots);
			Assert.Equal(gems + 100, UserData.Instance.BalanceCurrency.Gems);
			Assert.Equal(gold + 5000, UserData.Instance.BalanceCurrency.Gold);
			Assert.Null(GamePlayer.FindPath("UserDataBar/TR/banners/starterpack_button"));
		}

		// The day's robot and the robot pack show their discount off the robots' gem prices.
		[Fact]
		public void RobotOffersShowDiscountsBetweenZeroAndHundred()
		{
			GamePlayer player = Garage();
			string text = MenuBaseScreen.GetTextByTextID("starter_pack_offer_percentage");
			string single = Text(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/offer/offer_percentage");
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			Tap(player, "UserDataBar/TR/banners/dynamic_robot_button");
			string pack = Text(player, "DynamicRobotPackPopUpScreen/dynamicpack/offer/offer_percentage");
			foreach (string offer in new[] { single, pack })
				Assert.InRange(int.Parse(offer.Substring(text.IndexOf("{0}"))), 0, 100);
		}

		// The one-time deal sells the offered robot for half its gem price; too few gems
		// says so and opens the shop on its gems tab.
		[Fact]
		public void OneTimeDealSellsAtHalfPrice()
		{
			GamePlayer player = Garage();
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			UserData.Instance.ClickedRobotName = "communistsmasher";
			Menu().ShowMenuScreen("OneTimeDealScreen");
			player.Wait(1);
			int half = new RobotInfo("communistsmasher").Price.Gems / 2;
			Tap(player, "OneTimeDealScreen/CR/RobotInfo/deal/deal_button");
			Assert.Equal(MenuBaseScreen.GetTextByTextID("not_enough_gems_title"), Text(player, "GenericPopup/popup/title"));
			Tap(player, PopupOk);
			Assert.Equal(MenuBaseScreen.GetTextByTextID("gems_shop_title"), Text(player, "ShopPopupScreen/shops/shop_title"));

			Tap(player, "ShopPopupScreen/shops/bg/close_button");
			UserData.Instance.BalanceCurrency.AddGems(half + 1);
			int gems = UserData.Instance.BalanceCurrency.Gems;
			Tap(player, "OneTimeDealScreen/CR/RobotInfo/deal/deal_button");
			Assert.Contains("communistsmasher", UserData.Instance.OwnedRobots);
			// Half the price is charged (the robot's XP brings a level-up, which pays a few gems back).
			Assert.InRange(UserData.Instance.BalanceCurrency.Gems, gems - half, gems - half + 50);
		}

		// Each free-gems video pays Globals.WatchVideoGemReward through GrantGems, ten a day.
		[Fact]
		public void FreeGemVideosPayTenTimesADay()
		{
			GamePlayer player = Garage();
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			int gems = UserData.Instance.BalanceCurrency.Gems;
			for (int i = 0; i < 10; i++)
				Tap(player, "UserDataBar/TL/free_gems_button");
			Assert.Equal(gems + 10 * Globals.WatchVideoGemReward, UserData.Instance.BalanceCurrency.Gems);
			Tap(player, "UserDataBar/TL/free_gems_button");
			Assert.Equal(gems + 10 * Globals.WatchVideoGemReward, UserData.Instance.BalanceCurrency.Gems);
			Assert.Equal(MenuBaseScreen.GetTextByTextID("no_free_gems_video_heading"), Text(player, "GenericPopup/popup/title"));
		}

		// The first (tutorial) health boost is free; a bought boost costs its gems and is
		// equipped for the next fight; too few gems opens the shop on its gems tab.
		[Fact]
		public void BoostsAreBoughtWithGemsAndEquipped()
		{
			GamePlayer player = Garage();
			UserData.Instance.BalanceCurrency.SubtractGems(UserData.Instance.BalanceCurrency.Gems);
			UserData.Instance.BalanceCurrency.AddGems(15);
			Tap(player, "SingleDynamicRobotPopUpScreen/singledynamicpack/bg/close_button");
			BuffManager.Instance.BuffType = eBuffType.Health;
			Menu().ShowMiniPopupScreen("BuffPopUpScreen");
			player.Wait(1);
			Assert.Equal(MenuBaseScreen.GetTextByTextID("free_text"), Text(player, "BuffPopUpScreen/buff/buy_button/buy_text"));
			Tap(player, "BuffPopUpScreen/buff/buy_button");
			Assert.True(BuffManager.Instance.IsBuffIntroduced);
			Assert.Equal(eBuffStatus.Equipped, BuffManager.Instance.HealthBuffStatus);
			Assert.Equal(15, UserData.Instance.BalanceCurrency.Gems);

			BuffManager.Instance.BuffType = eBuffType.LightAttack;
			Menu().ShowMiniPopupScreen("BuffPopUpScreen");
			Tap(player, "BuffPopUpScreen/buff/buy_button");
			Assert.Equal(3, BuffManager.Instance.NumberLightAttackBuff);
			Assert.Equal(eBuffStatus.Equipped, BuffManager.Instance.LightAttackBuffStatus);
			Assert.Equal(5, UserData.Instance.BalanceCurrency.Gems);

			BuffManager.Instance.BuffType = eBuffType.Revenge;
			Menu().ShowMiniPopupScreen("BuffPopUpScreen");
			Tap(player, "BuffPopUpScreen/buff/buy_button");
			Assert.Equal(0, BuffManager.Instance.NumberRevengeBuff);
			Assert.Equal(MenuBaseScreen.GetTextByTextID("not_enough_gems_title"), Text(player, "GenericPopup/popup/title"));
			Tap(player, PopupOk);
			Assert.Equal(MenuBaseScreen.GetTextByTextID("gems_shop_title"), Text(player, "ShopPopupScreen/shops/shop_title"));
		}
	}
}
