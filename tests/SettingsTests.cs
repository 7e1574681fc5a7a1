// Settings, account and social jobs, and the data they rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SettingsTests
	{
		static string[] Lines(string resource)
		{
			return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", resource)).Split('\n');
		}

		static string Text(string id)
		{
			return MenuBaseScreen.GetTextByTextID(id);
		}

		static GameSparks.Server.GSPlayerRecord Me()
		{
			return GameSparks.Server.GameSparksServer.Instance.CurrentPlayer;
		}

		// Back to the garage from the photo mode; the update gift, where it opens, is collected.
		static void LaterGarageVisit(GamePlayer player)
		{
			player.Run("tap GarageScreen/BC/camera_button");
			player.Wait(0.5f);
			player.Run("tap PhotoMode/TL/back_button");
			player.Wait(2);
			player.Run("tap BuildUpdateInfo/info/ok_button");
			player.Run("tap BuildUpdateInfo/info/collect_button");
			player.Wait(0.5f);
		}

		// The first tap on a toggle is skipped by the screen's own flag; the next ones switch and save.
		[Fact]
		public void MusicAndSoundTogglesSwitchAndSave()
		{
			GamePlayer player = TestGame.Garage();
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			foreach (string toggle in new[] { "music", "sfx" })
			{
				player.Run("tap SettingsPopupScreen/settings/" + toggle + "_toggleBtn");
				player.Run("tap SettingsPopupScreen/settings/" + toggle + "_toggleBtn");
			}
			Assert.Equal(eToggle.DISABLED, Globals.MusicSetting);
			Assert.Equal(eToggle.DISABLED, Globals.SFXSetting);
			Assert.Equal(0f, Globals.MusicVol);
			player.Run("tap SettingsPopupScreen/settings/music_toggleBtn");
			Assert.Equal(eToggle.ENABLED, Globals.MusicSetting);
			Assert.Equal("DISABLED", CustomPlayerPref.GetString("SFX", ""));
		}

		// A language picked in the list reloads the texts, relabels Settings and tells the server.
		[Fact]
		public void LanguagePickRelabelsAndTellsServer()
		{
			GamePlayer player = TestGame.Garage();
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			player.Run("tap SettingsPopupScreen/settings/language_btn");
			player.Wait(0.5f);
			// The list's entries share one path; the second is French.
			Assert.Equal("", player.Run("tap LanguagePopUp/language/language_scroll_list/Language_container(Clone)/language_button#2"));
			player.Run("tap LanguagePopUp/language/back_button");
			player.Wait(0.5f);
			Assert.Equal(eLanguages.French, MenuBaseScreen.SelectedLanguage);
			Assert.Contains("SettingsPopupScreen/settings/language_btn/language_label  \"Français\"", player.Show());
			Assert.Equal("French", Me().Profile["selectedLang"].ToString());
		}

		// A player without a name is asked for one (an empty entry asks again, 20 characters at most),
		// then the own profile shows it.
		[Fact]
		public void DisplayNamePromptThenOwnProfile()
		{
			string data = TestGame.TempFolder();
			TestGame.Garage(data);
			ServerCodeWrapper.Instance.UpdateDisplayName("");
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			player.Wait(3);
			player.Run("tap NPCManager/Generic/trans");
			player.Wait(2);
			Assert.Contains("EditTagLinePopup/popup_title  \"" + Text("profile_name_title") + "\"", player.Show());
			player.Run("type EditTagLinePopup/EnterText   ");
			player.Run("tap EditTagLinePopup/done_button");
			player.Run("tap EditTagLinePopup/cancel_button");
			Assert.Contains("EditTagLinePopup/done_button", player.Show());
			player.Run("type EditTagLinePopup/EnterText Robo Champion Of The Year");
			player.Run("tap EditTagLinePopup/done_button");
			player.Wait(1);
			Assert.Equal("Robo Champion Of The", Me().DisplayName);
			player.Run("tap UserDataBar/TL/player_stats/player");
			player.Wait(1);
			Assert.Contains("PlayerProfilePopupScreen/profile/playerprofile/player/player_name  \"Robo Champion Of The\"", player.Show());
		}

		// Linking Google Play asks first; sign-in fails on this device, and the link error shows.
		[Fact]
		public void GooglePlayLinkFailureSaysSo()
		{
			GamePlayer player = TestGame.Garage();
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			player.Run("tap SettingsPopupScreen/settings/link_device_btn");
			Assert.Contains("GenericPopup/popup/msg1  \"" + Text("link_device_gps_txt") + "\"", player.Show());
			player.Run("tap GenericPopup/popup/confirm_button");
			player.Wait(1);
			Assert.Contains("GenericPopup/popup/msg1  \"" + Text("device_link_error") + "\"", player.Show());
			Assert.False(CustomAuthentication.Instance.IsAuthenticated);
		}

		// A new player's messages from the server's seed (a welcome in the inbox, Kaito's attack in the defense log)
		// and its own attack show as cards in their tabs.
		[Fact]
		public void MessagesShowAttackDefenseAndInbox()
		{
			string data = TestGame.TempFolder();
			GamePlayer player = TestGame.Garage(data);
			player.Run("tap UserDataBar/TL/player_stats/messages_button");
			player.Run("tap MessagesPopupScreen/messages/bottom_bar/attack_log_radio_btn");
			Assert.Contains("MessagesPopupScreen/messages/no_messages_text  \"" + Text("no_messages_text") + "\"", player.Show());
			GameSparks.Server.GameSparksServer server = GameSparks.Server.GameSparksServer.Instance;
			GameSparks.Server.GSPlayerRecord other = server.Players.First(p => p != Me());
			server.Fight(Me(), other.UserId, "WIN", 10);
			server.Save();
			player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			player.Wait(3);
			player.Run("tap UserDataBar/TL/player_stats/messages_button");
			player.Wait(1);
			Assert.Contains("\"Welcome to the arena\"", player.Show());
			player.Run("tap MessagesPopupScreen/messages/bottom_bar/attack_log_radio_btn");
			Assert.Contains("attack_log_list/FightLogContainer(Clone)/card_holder/opponent/opponent_name  \"" + other.DisplayName + "\"", player.Show());
			player.Run("tap MessagesPopupScreen/messages/bottom_bar/defense_log_radio_btn");
			Assert.Contains("defense_log_list/FightLogContainer(Clone)/card_holder/opponent/opponent_name  \"Kaito\"", player.Show());
		}

		// On a later garage visit, a code from the downloaded list gives its gems or robot once; a wrong or used code
		// says so.
		[Fact]
		public void RedeemCodesPayOnceAndWrongCodeSaysSo()
		{
			GamePlayer player = TestGame.Garage();
			string codes = Path.Combine(EngineHost.WwwFolder, "downloads.example", "redeemcode");
			Directory.CreateDirectory(codes);
			// The downloaded list may hold a line twice.
			File.WriteAllText(Path.Combine(codes, "redeemcode.txt"), "gems50~50\ngems50~50\nrobotsandman~sandman\n");
			// A later garage visit (the server's features keep the gift button on), its update gift closed.
			LaterGarageVisit(player);
			string invalid = "GenericPopup/popup/msg1  \"" + Text("invalid_code_msg") + "\"";
			int gems = UserData.Instance.BalanceCurrency.Gems;
			foreach (string code in new[] { "nosuchcode", "GEMS50 ", "gems50", "robotsandman" })
			{
				player.Run("tap GarageScreen/BL/gift_button");
				player.Wait(0.5f);
				player.Run("type RedeemCodePopUp/redeemcode/code/enter_code_area " + code);
				player.Run("tap RedeemCodePopUp/redeemcode/code/redeem_btn");
				player.Wait(1);
				string screen = player.Show();
				Assert.True((code == "nosuchcode" || code == "gems50") == screen.Contains(invalid), code);
				if (code == "gems50")
					Assert.Equal(gems + 50, UserData.Instance.BalanceCurrency.Gems);
				player.Run("tap GenericPopup/popup/confirm_button");
				player.Run("tap RedeemCodePopUp/redeemcode/bg/close_button");
				player.Wait(0.5f);
			}
			Assert.Contains("sandman", UserData.Instance.OwnedRobots);
		}

		// Credits and help lists, the policy and terms links, and the support mail.
		[Fact]
		public void CreditsHelpLinksAndSupportMail()
		{
			GamePlayer player = TestGame.Garage();
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			player.Run("tap SettingsPopupScreen/settings/privacy_policy_btn");
			Assert.Equal("http://www.gamestudio.example/policy.php?lang=English", EngineHost.LastOpenedUrl);
			player.Run("tap SettingsPopupScreen/settings/terms_services_btn");
			Assert.Equal("http://gamestudio.example/terms.php?lang=English", EngineHost.LastOpenedUrl);
			player.Run("tap SettingsPopupScreen/settings/credits_btn");
			player.Wait(0.5f);
			Assert.Contains("\"Game Design\"", player.Show());
			player.Run("tap CreditsPopup/credits/trans");
			player.Wait(0.5f);
			player.Run("tap SettingsPopupScreen/settings/help_btn");
			player.Wait(0.5f);
			Assert.Contains("\"" + Text("help_title_2") + "\"", player.Show());
			player.Run("tap HelpPopUp/help/contactus_button");
			Assert.StartsWith("mailto:support@studio.example", EngineHost.LastOpenedUrl);
			player.Run("tap HelpPopUp/help/back_button");
			player.Wait(0.5f);
			Assert.Contains("SettingsPopupScreen/settings/help_btn", player.Show());
		}

		// Rating opens the store page and pays the gems the server's features name; "no" only marks the game rated.
		[Fact]
		public void RateUsPaysGems()
		{
			GamePlayer player = TestGame.Garage();
			MenuController menu = (MenuController)UnityEngine.Object.FindObjectOfType(typeof(MenuController));
			int gems = UserData.Instance.BalanceCurrency.Gems;
			menu.ShowRateUs();
			player.Wait(0.5f);
			player.Run("tap RateUsPopup/rateus/yes_button");
			Assert.Contains("RateUsPopup/rateus/rate_us_reward_msg  \"Rate the game and get 10 ‰ \"", player.Show());
			player.Run("tap RateUsPopup/rateus/rateus_button");
			player.Wait(0.5f);
			Assert.Equal("market://details?id=com.example.game", EngineHost.LastOpenedUrl);
			Assert.True(FreeGemsManager.Instance.PlayerRateUsTheGame);
			Assert.Equal(gems + 10, UserData.Instance.BalanceCurrency.Gems);
			Assert.DoesNotContain("RateUsPopup/", player.Show());
		}

		// Facebook log in and out from Settings; the like and follow buttons pay gems once each.
		[Fact]
		public void FacebookLoginLogoutAndLikeFollowOnce()
		{
			GamePlayer player = TestGame.Garage();
			int gems = UserData.Instance.BalanceCurrency.Gems;
			Prime31.FacebookAndroid.DeviceAccount = "Ada";
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			player.Run("tap SettingsPopupScreen/settings/facebook_toggleBtn");
			player.Run("tap SettingsPopupScreen/settings/facebook_toggleBtn");
			player.Wait(1);
			Assert.True(FacebookScript.Instance.IsSessionValid());
			player.Run("tap SettingsPopupScreen/settings/facebook_toggleBtn");
			player.Wait(0.5f);
			Assert.False(FacebookScript.Instance.IsSessionValid());
			player.Run("tap SettingsPopupScreen/settings/bg/close_button");
			player.Wait(0.5f);
			for (int i = 0; i < 2; i++)
			{
				player.Run("tap GarageScreen/BL/gift_button");
				player.Wait(0.5f);
				player.Run("tap RedeemCodePopUp/redeemcode/share/facebook_like_btn");
				player.Run("tap RedeemCodePopUp/redeemcode/share/tweet_follow_button");
				player.Run("tap RedeemCodePopUp/redeemcode/bg/close_button");
				player.Wait(0.5f);
			}
			Assert.Equal(gems + FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.FB_LIKE) + FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.TWITTER_FOLLOW),
				UserData.Instance.BalanceCurrency.Gems);
		}

		// The friend-taunt share counts outlive a relaunch on the same day, so the daily cap holds.
		[Fact]
		public void FriendTauntCountsOutliveRelaunch()
		{
			string data = TestGame.TempFolder();
			TestGame.Garage(data);
			for (int i = 0; i < 3; i++)
			{
				ShareManager.Instance.FacebookFriendTauntShareCount++;
				ShareManager.Instance.TwitterFriendTauntShareCount++;
			}
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			Assert.False(ShareManager.Instance.DoPlayerGetReward(++ShareManager.Instance.FacebookFriendTauntShareCount));
			Assert.False(ShareManager.Instance.DoPlayerGetReward(++ShareManager.Instance.TwitterFriendTauntShareCount));
		}

		// Restore in Settings shows its progress, then the store's answer.
		[Fact]
		public void RestorePurchasesFromSettings()
		{
			GamePlayer player = TestGame.Garage();
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			player.Run("tap SettingsPopupScreen/settings/restore_btn");
			player.Wait(2);
			Assert.Contains("GenericPopup/popup/title  \"" + Text("restore_successful") + "\"", player.Show());
		}

		// The photo is written and shared for gold: the first tap signs in, the next shares; the fourth
		// share of the day pays nothing and says so.
		[Fact]
		public void PhotoSharePaysGoldWithinDailyCap()
		{
			GamePlayer player = TestGame.Garage();
			int gold = UserData.Instance.BalanceCurrency.Gold;
			Prime31.FacebookAndroid.DeviceAccount = "Ada";
			player.Run("tap GarageScreen/BC/camera_button");
			player.Wait(0.5f);
			for (int share = 1; share <= 4; share++)
			{
				player.Run("tap PhotoMode/BC/capture_button");
				player.Wait(0.5f);
				if (share == 1)
					player.Run("tap PhotoSharePopUp/photoshare/facebook_button");
				player.Run("tap PhotoSharePopUp/photoshare/facebook_button");
				player.Run("tap PhotoSharePopUp/photoshare/bg/close_button");
				player.Wait(0.5f);
			}
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "Screenshot.png")));
			Assert.Equal(gold + 3 * FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.PHOTO_SHARE), UserData.Instance.BalanceCurrency.Gold);
			Assert.Contains("GenericPopup/popup/title  \"" + Text("no_reward_heading") + "\"", player.Show());
		}

		// A level-up popup (here from a redeemed robot's XP) pays gold for a Facebook share once;
		// Twitter has no account on this device, so its button only tries to sign in.
		[Fact]
		public void LevelUpSharePaysGoldOnce()
		{
			GamePlayer player = TestGame.Garage();
			int gold = UserData.Instance.BalanceCurrency.Gold;
			Prime31.FacebookAndroid.DeviceAccount = "Ada";
			string codes = Path.Combine(EngineHost.WwwFolder, "downloads.example", "redeemcode");
			Directory.CreateDirectory(codes);
			File.WriteAllText(Path.Combine(codes, "redeemcode.txt"), "robotgarammasala~garammasala\n");
			player.Run("tap GarageScreen/BL/gift_button");
			player.Wait(0.5f);
			player.Run("type RedeemCodePopUp/redeemcode/code/enter_code_area robotgarammasala");
			player.Run("tap RedeemCodePopUp/redeemcode/code/redeem_btn");
			player.Wait(3);
			Assert.Contains("LevelUpPopUp/level_up/level_up_tag/level_numbers/level_number  \"2\"", player.Show());
			player.Run("tap GenericPopup/popup/confirm_button");
			for (int i = 0; i < 3; i++)
			{
				player.Run("tap LevelUpPopUp/level_up/share/facebook_button");
				player.Run("tap LevelUpPopUp/level_up/share/twitter_button");
			}
			Assert.Equal(gold + FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.LEVEL_UP), UserData.Instance.BalanceCurrency.Gold);
		}

		// A won quick fight's result screen pays gold for a share on top of the fight's gold.
		[Fact]
		public void ResultSharePaysGold()
		{
			GamePlayer player = TestGame.Garage();
			Prime31.FacebookAndroid.DeviceAccount = "Ada";
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(2);
			player.Run("tap MapScreen/BC/bottom_bar/comingsoon_button");
			player.Wait(1);
			player.Run("tap FightModePopup/fightmode/junkyard");
			player.Wait(6);
			TestGame.EndFight(player, "empty1");
			int gold = UserData.Instance.BalanceCurrency.Gold;
			player.Run("tap QuickFightResultScreen/fightresult/panel_3/facebook_button");
			player.Run("tap QuickFightResultScreen/fightresult/panel_3/facebook_button");
			Assert.Contains("QuickFightResultScreen/fightresult/panel_3/facebook_button/share_text  \"" + Text("fb_shared_text") + "\"", player.Show());
			Assert.Equal(gold + FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.QUICK_FIGHT_RESULT_SHARE), UserData.Instance.BalanceCurrency.Gold);
			Assert.Equal(1, ShareManager.Instance.FacebookResultShareCount);
		}

		// Beating the league node a Facebook friend stands on opens the taunt; sharing it pays gold.
		[Fact]
		public void FriendTauntAfterPassingAFriendPaysGold()
		{
			GamePlayer player = TestGame.Garage();
			Prime31.FacebookAndroid.DeviceAccount = "Ada";
			Prime31.Facebook.Friends.Add(new Prime31.FriendData { score = "1", user = new Prime31.FacebookUser { id = "7", name = "Grace Hopper",
				picture = new Prime31.FacebookPicture { data = new Prime31.FacebookPictureData { url = "https://graph.example/7.jpg" } } } });
			player.Run("tap GarageScreen/BL/settings_button");
			player.Wait(0.5f);
			player.Run("tap SettingsPopupScreen/settings/facebook_toggleBtn");
			player.Run("tap SettingsPopupScreen/settings/facebook_toggleBtn");
			player.Run("tap SettingsPopupScreen/settings/bg/close_button");
			player.Wait(0.5f);
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(2);
			player.Run("tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button");
			player.Wait(1);
			player.Run("tap LeagueFightInfoPopupScreen/fightinfo/fight_button");
			player.Wait(6);
			TestGame.EndFight(player, "empty1");
			player.Wait(4);
			player.Run("tap LeagueFightResultScreen/fightresult/continue_button");
			player.Wait(5);
			Assert.Contains("FriendTaunt/taunt/friendname_text  \"GRACE HOPPER\"", player.Show());
			int gold = UserData.Instance.BalanceCurrency.Gold;
			player.Run("tap FriendTaunt/taunt/panel_3/facebook_button");
			Assert.Equal(gold + FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.FRIEND_TAUNT_SHARE), UserData.Instance.BalanceCurrency.Gold);
		}

		// On a later garage visit the update gift opens once: OK shows the gold, Collect pays it.
		[Fact]
		public void UpdateGiftPaysOnce()
		{
			GamePlayer player = TestGame.Garage();
			int gold = UserData.Instance.BalanceCurrency.Gold;
			for (int visit = 0; visit < 2; visit++)
				LaterGarageVisit(player);
			Assert.Equal(gold + 20000, UserData.Instance.BalanceCurrency.Gold);
			Assert.DoesNotContain("BuildUpdateInfo/", player.Show());
		}

		// Every language a player can pick (languages list) loads through the game's own loader
		// and holds every key of the English file.
		[Fact]
		public void EveryPickableLanguageLoadsWithAllKeys()
		{
			GamePlayer player = TestGame.Player();
			player.StartBehindCheck("InitialSplashOrIntro");
			List<string> keys = new List<string>();
			foreach (string line in Lines("data/multilangual/English.txt"))
				if (line.Trim() != "" && !line.StartsWith("#"))
					keys.Add(line.Split('~')[0].Trim());
			foreach (string line in Lines("data/multilangual/languages.txt"))
			{
				if (line.Contains("#") || line.Trim() == "")
					continue;
				eLanguages language = (eLanguages)Enum.Parse(typeof(eLanguages), line.Split('~')[0].Trim());
				MenuBaseScreen.ChangeLanguage(language);
				Assert.Equal(language, MenuBaseScreen.SelectedLanguage);
				foreach (string key in keys)
					Assert.False(MenuBaseScreen.GetTextByTextID(key) == "", language + " lacks " + key);
			}
			MenuBaseScreen.ChangeLanguage(eLanguages.English);
		}
	}
}
