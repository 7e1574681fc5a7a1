// PvP against the GameSparks server stand-in (entry fee, matchmaking, next opponent, auto-start, fight, result and
// fight log, revenge, opponent profile) and the global, country and weekly leaderboards with the season end.
using System.Collections.Generic;
using System.Linq;
using GameSparks.Server;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Every test starts from PvPScreen, which zeroes and then sets the balances and the server
	/// trophies. Expected gold and gem labels are therefore exact values, and opponents come from
	/// the server's seeded players.
	/// </summary>
	public class PvPTests
	{
		/// <summary>
		/// Path prefixes used across tests. Opponent ends in the two-space gap before a quoted
		/// label, so appending a quoted name matches one Show line.
		/// </summary>
		const string Popup = "PvPFightInfoPopupScreen/fightinfo/";
		const string Opponent = Popup + "panel_1/opponent_card/robot_name  ";
		const string NextOpponent = Popup + "panel_1/find_opponent/find_opponent_button";
		const string Enter = "PvPScreen/m_pvpListItem/bg/pvp_action/enter_button";
		const string Board = "LeaderboardPopupScreen/leaderboard/";

		// A player past league node 5 (PvP unlocked and its introduction done) with the given balances on the PvP screen; the
		// server's trophy count reaches the game as on a return to the app.
		static GamePlayer PvPScreen(int gold, int gems = 0, double trophies = 0, int level = 8, string attacker = null, string result = null)
		{
			// Level defaults to 8 and the tutorial stage is set to END, which leaves PvP entry
			// open. Passing level 5 shows it still locked.
			GamePlayer player = TestGame.Garage();
			PlayerProgression.Instance.CurrentProgressionLevel = level;
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.END;
			PlayerCurrency currency = UserData.Instance.BalanceCurrency;
			// Subtracting the whole balance before adding makes the final balance exactly gold and
			// gems, whatever the garage setup left.
			currency.SubtractGold(currency.Gold);
			currency.SubtractGems(currency.Gems);
			currency.AddGold(gold);
			currency.AddGems(gems);
			GameSparksServer server = GameSparksServer.Instance;
			// Trophies are held as a double in the server profile, so later checks compare them
			// with 3.0 and 2.0.
			server.CurrentPlayer.Profile["trophies"] = trophies;
			// The attacker's fight in place of the seed's attack.
			if (attacker != null)
			{
				// Clearing the log first leaves the given fight as its only entry. The trophy
				// change is +3 for "WIN" and -3 for any other result.
				server.CurrentPlayer.DefenseLog.Clear();
				server.Fight(server.Find(attacker), server.CurrentPlayer.UserId, result, result == "WIN" ? 3 : -3);
			}
			// Resuming the app makes the game pick up the server state set above before the PvP
			// button is tapped.
			EngineHost.SendApplicationPause(false);
			player.Wait(0.5f);
			player.Run("tap GarageScreen/BC/bottom_bar/pvp_button");
			player.Wait(1);
			return player;
		}

		static GamePlayer Entered(int gold, int gems = 0, double trophies = 0)
		{
			// Uses the default level 8 and leaves the fight info popup open after the fee is
			// taken.
			GamePlayer player = PvPScreen(gold, gems, trophies);
			player.Run("tap " + Enter);
			player.Wait(2);
			return player;
		}

		// The fight as the arena plays it: loaded, then a knockout before the first blow; back in the garage scene on
		// the result screen.
		static void FightTo(GamePlayer player, eUnitType loser)
		{
			// The loop waits at most 40 quarter-seconds, ten seconds in all, for the scene to
			// leave the garage. It then waits one more second for the arena to set up.
			player.Run("tap " + Popup + "fight_button");
			for (int i = 0; i < 40 && Application.loadedLevelName == "grade1_garage_ld"; i++)
				player.Wait(0.25f);
			player.Wait(1);
			((InGameMenuController)Object.FindObjectOfType(typeof(InGameMenuController))).FightOver(loser);
			// Twenty seconds covers the return to the garage scene and the result screen
			// appearing.
			player.Wait(20);
		}

		[Fact]
		public void EntryFeeIsChargedOnEnter()
		{
			GamePlayer player = PvPScreen(150);
			// The fee is 100, so entering with 150 gold leaves 50, and the popup offers 500 gold
			// for a win.
			Assert.Contains("pvp_action/pvp_entry_fee_txt  \"" + string.Format(MenuBaseScreen.GetTextByTextID("pvp_entry_fee_txt"), "∞ 100") + "\"", player.Show());
			player.Run("tap " + Enter);
			player.Wait(2);
			string screen = player.Show();
			Assert.Contains("UserDataBar/TR/gold/value  \"50\"", screen);
			Assert.Contains(Popup + "panel_3/fight_reward/reward_gold  \"∞ 500\"", screen);
			Assert.Equal(eFightCategory.PvP_FIGHT, Globals.FightCategory);
		}

		[Fact]
		public void MatchmakingFindsTheServerPlayerNearestInTrophies()
		{
			// Each Entered call builds a fresh game. With 0 trophies the nearest server player is
			// Lena, and with 30 it is IronMaria at level 6.
			Assert.Contains(Opponent + "\"Lena\"", Entered(100).Show());
			string screen = Entered(100, 0, 30).Show();
			Assert.Contains(Opponent + "\"IronMaria\"", screen);
			Assert.Contains(Popup + "panel_1/opponent_card/player_image/bg/level_number  \"6\"", screen);
		}

		[Fact]
		public void NextOpponentCostsDoublingGemsAndNeedsThem()
		{
			// Entered(100) leaves no gems, so the first next-opponent tap fails with the
			// not-enough-gems popup and Lena stays.
			GamePlayer player = Entered(100);
			player.Run("tap " + NextOpponent);
			player.Wait(1);
			Assert.Contains("GenericPopup/popup/title  \"" + MenuBaseScreen.GetTextByTextID("not_enough_gems_title") + "\"", player.Show());
			Assert.Contains(Opponent + "\"Lena\"", player.Show());
			player.Run("tap GenericPopup/popup/bg/close_button");
			// With 3 gems the first switch costs 1, leaving 2, and the price shown doubles to 2.
			// The next switch spends those 2, leaving 0, shows 4 and cycles back to Lena.
			UserData.Instance.BalanceCurrency.AddGems(3);
			player.Run("tap " + NextOpponent);
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains(Opponent + "\"BoltKid\"", screen);
			Assert.Contains(NextOpponent + "  \"‰ 2\"", screen);
			Assert.Equal(2, UserData.Instance.BalanceCurrency.Gems);
			player.Run("tap " + NextOpponent);
			player.Wait(1);
			Assert.Contains(Opponent + "\"Lena\"", player.Show());
			Assert.Contains(NextOpponent + "  \"‰ 4\"", player.Show());
			Assert.Equal(0, UserData.Instance.BalanceCurrency.Gems);
		}

		[Fact]
		public void FightStartsOnItsOwnAfterThirtySeconds()
		{
			GamePlayer player = Entered(100);
			// The game is still in the garage at 25 seconds but in the selected map level's arena
			// by 33, which brackets the automatic start.
			player.Wait(25);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
			player.Wait(8);
			Assert.Equal(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].Arena + "_ld", Application.loadedLevelName);
			Assert.Equal(eFightType.KO, Globals.FightType);
			// The first opponent robot and the name plate, which puts the ‡ value 4 before her
			// name, both come from Lena's server record.
			Assert.Equal("sumoistnoodle", Globals.OpponentSquad[0].Name);
			Assert.Contains("RobotNames/opponent  \"‡4    Lena\"", player.Show());
		}

		[Fact]
		public void WonFightPaysTierRewardsAndLogsTrophiesOnServer()
		{
			GamePlayer player = Entered(100);
			FightTo(player, eUnitType.Opponent);
			string screen = player.Show();
			// A won fight pays 500 gold and 2 gems and adds 3 trophies to the server profile.
			Assert.Contains("PvPFightResultScreen/fightresult/panel_2/fight_reward/reward_gold  \"∞ 500\"", screen);
			Assert.Contains("PvPFightResultScreen/fightresult/panel_2/3star_reward/reward_gems  \"‰ 2\"", screen);
			Assert.Contains("PvPFightResultScreen/fightresult/panel_1/opponent_card/robot_name  \"Lena\"", screen);
			GameSparksServer server = GameSparksServer.Instance;
			Assert.Equal(3.0, server.CurrentPlayer.Profile["trophies"]);
			// The server writes the fight into both logs. The player's attack log holds the
			// opponent id, the opponent's defense log marks it open for revenge, and the game's
			// copy shows the display name.
			Dictionary<string, object> attack = (Dictionary<string, object>)server.CurrentPlayer.AttackLog[0];
			Assert.Equal("seed00000000000000000004", attack["oppPlayerID"]);
			Assert.Equal(true, ((Dictionary<string, object>)server.Find("seed00000000000000000004").DefenseLog[0])["revenge"]);
			Assert.Equal("Lena", ServerCodeWrapper.Instance.AttackLog.ItemList[0].DisplayName);
			// Continuing returns to the PvP screen. Gold reads 500 because the 100 fee left 0
			// before the reward.
			player.Run("tap PvPFightResultScreen/fightresult/continue_button");
			player.Wait(2);
			screen = player.Show();
			Assert.Contains("UserDataBar/TL/player_stats/player/trophies  \"‡3\"", screen);
			Assert.Contains("UserDataBar/TR/gold/value  \"500\"", screen);
			Assert.Contains("PvPScreen/", screen);
		}

		// Kaito beat this player: the server's seed gives a new player his attack in its defense log.
		static GamePlayer AttackedByKaito()
		{
			// No fight is passed, so the defense log keeps the seeded entry for Kaito's fight.
			return PvPScreen(0, 0, 0, 8);
		}

		/// <summary>
		/// Path of the first defense log entry in the messages popup.
		/// </summary>
		const string Card = "MessagesPopupScreen/messages/defense_log/defense_log_list/FightLogContainer(Clone)/card_holder/";

		[Fact]
		public void RevengeFromDefenseLogFightsTheAttackerWithoutFee()
		{
			GamePlayer player = AttackedByKaito();
			Assert.Contains(string.Format(MenuBaseScreen.GetTextByTextID("recent_attacks_log"), "Kaito"), player.Show());
			player.Run("tap PvPScreen/m_pvpListItem/info_button");
			player.Wait(1);
			// Revenge shows no next-opponent button and takes no fee, so gold stays 0. After the
			// win, the server clears the entry's revenge flag and logs an attack on Kaito.
			player.Run("tap " + Card + "fight/revenge_button");
			player.Wait(2);
			string screen = player.Show();
			Assert.Contains(Opponent + "\"Kaito\"", screen);
			Assert.DoesNotContain(NextOpponent, screen);
			Assert.Contains("UserDataBar/TR/gold/value  \"0\"", screen);
			FightTo(player, eUnitType.Opponent);
			GameSparksServer server = GameSparksServer.Instance;
			Assert.Equal(false, ((Dictionary<string, object>)server.CurrentPlayer.DefenseLog[0])["revenge"]);
			Assert.Equal("seed00000000000000000003", ((Dictionary<string, object>)server.CurrentPlayer.AttackLog[0])["oppPlayerID"]);
			Assert.False(ServerCodeWrapper.Instance.DefenseLog.ItemList[0].Revenge);
		}

		[Fact]
		public void OpponentProfileOpensFromDefenseLogAndLeaderboard()
		{
			GamePlayer player = AttackedByKaito();
			player.Run("tap PvPScreen/m_pvpListItem/info_button");
			player.Wait(1);
			// The profile shows Kaito's tagline and global rank 1. Closing both popups reaches the
			// leaderboard, whose first weekly entry opens BoltKid's profile with the US local
			// rank.
			player.Run("tap " + Card + "opponent/info_button");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains("PlayerProfilePopupScreen/profile/playerprofile/player/player_name  \"Kaito\"", screen);
			Assert.Contains("PlayerProfilePopupScreen/profile/playerprofile/tagline_txt  \"Steel never sleeps\"", screen);
			Assert.Contains("PlayerProfilePopupScreen/profile/champion/global_rank_val  \"1\"", screen);
			player.Run("tap PlayerProfilePopupScreen/profile/bg/close_button");
			player.Run("tap MessagesPopupScreen/messages/bg/close_button");
			player.Run("tap PvPScreen/TL/leaderboard_button");
			player.Wait(1);
			player.Run("tap " + Board + "weekly_list_holder/weekly_list/LeaderboardCollectionItem(Clone)/m_InfoButton");
			player.Wait(1);
			screen = player.Show();
			Assert.Contains("PlayerProfilePopupScreen/profile/playerprofile/player/player_name  \"BoltKid\"", screen);
			Assert.Contains("PlayerProfilePopupScreen/profile/champion/local_rank_txt  \"" + string.Format(MenuBaseScreen.GetTextByTextID("local_rank_txt"), "US") + "\"", screen);
		}

		[Fact]
		public void GlobalCountryAndWeeklyLeaderboardsRankServerPlayers()
		{
			GamePlayer player = PvPScreen(0, 0, 20);
			player.Run("tap PvPScreen/TL/leaderboard_button");
			player.Wait(1);
			string weekly = player.Show();
			Assert.Contains(Board + "weekly_list_holder/weekly_list/WeeklyLeaderboardHeader(Clone)/season_heading  \"" + string.Format(MenuBaseScreen.GetTextByTextID("season_heading"), 2) + "\"", weekly);
			Assert.Equal(new[] { "IronMaria", "Lena", "BoltKid", "Kaito", "Kaito", "IronMaria", "BoltKid" }, Names(weekly, "weekly_list"));
			player.Run("tap " + Board + "bottom_bar/global_radio_button");
			player.Wait(1);
			// The global list places this player, at 20 trophies, between IronMaria and BoltKid.
			// The local list keeps only the US players.
			Assert.Equal(new[] { "Kaito", "IronMaria", ServerCodeWrapper.Instance.MyPvPProfile.DisplayName, "BoltKid", "Lena" }, Names(player.Show(), "global_list"));
			player.Run("tap " + Board + "bottom_bar/local_radio_button");
			player.Wait(1);
			Assert.Contains(Board + "bottom_bar/local_radio_button  \"" + MenuBaseScreen.GetTextByTextID("local_text") + "-US\"", player.Show());
			Assert.Equal(new[] { "IronMaria", ServerCodeWrapper.Instance.MyPvPProfile.DisplayName, "BoltKid" }, Names(player.Show(), "local_list"));
		}

		[Fact]
		public void WeeklyListRevisitedBeforeItsReplyListsOnce()
		{
			GamePlayer player = PvPScreen(0, 0, 20);
			player.Run("tap PvPScreen/TL/leaderboard_button");
			// Switching away and back before the first weekly reply arrives must not list the
			// weekly names twice. The expected seven names match a single visit.
			player.Run("tap " + Board + "bottom_bar/global_radio_button");
			player.Run("tap " + Board + "bottom_bar/weekly_radio_button");
			player.Wait(1);
			Assert.Equal(new[] { "IronMaria", "Lena", "BoltKid", "Kaito", "Kaito", "IronMaria", "BoltKid" }, Names(player.Show(), "weekly_list"));
		}

		static string[] Names(string screen, string list)
		{
			// Keeps the player name lines of the given list in screen order and takes the text
			// after the first quote without the closing quote, so a line ending m_PlayerName
			// "Lena" yields Lena.
			return screen.Split('\n').Where(l => l.Contains("/" + list + "/LeaderboardCollectionItem(Clone)/m_PlayerName"))
				.Select(l => l.Substring(l.IndexOf('"') + 1).TrimEnd('"')).ToArray();
		}

		[Fact]
		public void SeasonEndShowsLastWeeksRankOnceAndAwardsBadge()
		{
			GamePlayer player = PvPScreen(0);
			GameSparksServer server = GameSparksServer.Instance;
			// A score of 30 for last week makes the leaderboard open on the season-end result,
			// rank 2 in season 1, instead of the weekly list.
			server.CurrentPlayer.Weekly[GameSparksServer.CurrentWeek - 1] = 30;
			player.Run("tap PvPScreen/TL/leaderboard_button");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains(Board + "weekly_list_holder/season_end_result/rank  \"2\"", screen);
			Assert.Contains(Board + "weekly_list_holder/season_end_result/season_heading  \"" + string.Format(MenuBaseScreen.GetTextByTextID("season_heading"), 1) + "\"", screen);
			Assert.DoesNotContain("weekly_list/", screen);
			player.Run("tap " + Board + "weekly_list_holder/season_end_result/continue_button");
			player.Wait(1);
			Assert.Contains("weekly_list/", player.Show());
			// Continuing records the badge for that position on the server. Reopening the
			// leaderboard no longer shows the result, so it appears only once.
			Assert.Equal(1.0, server.CurrentPlayer.Profile["WLPosition2BadgeCount"]);
			player.Run("tap " + Board + "bg/close_button");
			player.Run("tap PvPScreen/TL/leaderboard_button");
			player.Wait(1);
			Assert.DoesNotContain("season_end_result/rank", player.Show());
		}

		[Fact]
		public void EnterNeedsUnlockedModeAndGoldAndIntroIsFree()
		{
			// At level 5 there is no enter button. With 50 gold, entering opens the
			// not-enough-gold popup, takes nothing and opens no fight popup.
			GamePlayer player = PvPScreen(1000, 0, 0, 5);
			Assert.DoesNotContain(Enter, player.Show());

			player = PvPScreen(50);
			player.Run("tap " + Enter);
			player.Wait(2);
			Assert.Contains("GenericPopup/popup/title  \"" + MenuBaseScreen.GetTextByTextID("not_enough_gold_title") + "\"", player.Show());
			Assert.DoesNotContain(Popup, player.Show());
			Assert.Equal(50, UserData.Instance.BalanceCurrency.Gold);

			player = TestGame.Garage();
			// Level 6 with the tutorial stage left as Garage set it shows entry as free and moves
			// the stage to INTRODUCE_PVP.
			PlayerProgression.Instance.CurrentProgressionLevel = 6;
			player.Run("tap GarageScreen/BC/bottom_bar/pvp_button");
			player.Wait(1);
			Assert.Contains("pvp_action/pvp_entry_fee_txt  \"" + MenuBaseScreen.GetTextByTextID("free_text") + "\"", player.Show());
			Assert.Equal(eFTUE_STAGE.INTRODUCE_PVP, FTUE.Instance.CurrentStageFTUE);
		}

		[Fact]
		public void LostFightPaysNothingAndCostsTrophies()
		{
			// With 5 trophies a loss stores -3 win stars and leaves 2 trophies. Gold is 100 minus
			// the 100 fee, and nothing is paid back.
			GamePlayer player = Entered(100, 0, 5);
			FightTo(player, eUnitType.Player);
			Assert.Equal(-3, Globals.WinStarCount);
			Assert.Equal(2.0, GameSparksServer.Instance.CurrentPlayer.Profile["trophies"]);
			Assert.Equal(0, UserData.Instance.BalanceCurrency.Gold);
			Assert.Equal(0, UserData.Instance.BalanceCurrency.Gems);
			Assert.Equal(-3.0, ((Dictionary<string, object>)GameSparksServer.Instance.CurrentPlayer.AttackLog[0])["rewardTrophies"]);
		}

		[Fact]
		public void DefenseWonHasNoRevengeButton()
		{
			// The given fight was lost by the other side, so this player defended and its card
			// shows ‡-3 with no revenge button.
			GamePlayer player = PvPScreen(0, 0, 0, 8, "seed00000000000000000002", "LOSE");
			player.Run("tap PvPScreen/m_pvpListItem/info_button");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains(Card + "opponent/opponent_name  \"BoltKid\"", screen);
			Assert.Contains(Card + "fight/trophies_reward  \"‡-3\"", screen);
			Assert.DoesNotContain(Card + "fight/revenge_button", screen);
		}
	}
}
