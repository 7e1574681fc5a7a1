// D1-D3, D8: the league map, league fights and their result, the boss time bonus, the quick fight.
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LeagueTests
	{
		// A player past the tutorial, set up as the Splash's "Play Without FTUE" button does, then started anew.
		static GamePlayer Veteran(out string data, int level = 1)
		{
			data = TestGame.TempFolder();
			GamePlayer player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("Loading");
			NPCManager.doneShowingPlayerNPC = true;
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			UserData.Instance.BuyRobot("sumoistnoodle");
			UserData.Instance.DeliverRobot("sumoistnoodle");
			UserData.Instance.SelectedRobotName = "sumoistnoodle";
			PlayerProgression.Instance.CurrentProgressionLevel = level;
			player = new GamePlayer(data, TestGame.Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			player.Wait(2);
			return player;
		}

		[Fact]
		public void Explore()
		{
			string data;
			GamePlayer player = Veteran(out data);
			Console.Error.WriteLine("=== GARAGE\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap GarageScreen/BC/bottom_bar/play_button"));
			player.Wait(2);
			Console.Error.WriteLine("=== MAP\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button"));
			player.Wait(2);
			Console.Error.WriteLine("=== POPUP\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap LeagueFightInfoPopupScreen/fightinfo/fight_button"));
			player.Wait(6);
			Console.Error.WriteLine("=== ARENA " + Application.loadedLevelName + " energy " + UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy + "\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap GUI/HUD/TC/Transition/Timer"));
			player.Wait(1);
			Console.Error.WriteLine(player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/empty1"));
			for (int i = 0; i < 20 && Application.loadedLevelName != "grade1_garage_ld"; i++)
				player.Wait(1);
			player.Wait(1);
			Console.Error.WriteLine("=== RESULT " + Application.loadedLevelName + " " + Globals.FightResult + " " + Globals.WinStarCount + "\n" + player.Show());
			player.Wait(15);
			Console.Error.WriteLine("=== RESULT2 " + PlayerProgression.Instance.CurrentProgressionLevel + "\n" + player.Show());
			Console.Error.WriteLine("gold " + PlayerCurrency.Instance.Gold + " gems " + PlayerCurrency.Instance.Gems + " stars1 " + PlayerProgression.Instance.GetStarCount(1) + " trophies " + ServerCodeWrapper.Instance.MyPvPProfile.PvPTrophies);
			Console.Error.WriteLine(player.Run("tap LeagueFightResultScreen/fightresult/continue_button"));
			player.Wait(8);
			Console.Error.WriteLine("=== MAP2\n" + player.Show());
			foreach (Exception e in EngineHost.LoggedExceptions) Console.Error.WriteLine("EXC " + e);
		}

		static void EndFight(GamePlayer player, string button)
		{
			for (int round = 0; round < 3 && Application.loadedLevelName != "grade1_garage_ld"; round++)
			{
				for (int i = 0; i < 30 && player.Run("tap GUI/HUD/TC/Transition/Timer") != ""; i++)
					player.Wait(0.5f);
				player.Wait(0.5f);
				Console.Error.WriteLine(player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/" + button));
				for (int i = 0; i < 12 && Application.loadedLevelName != "grade1_garage_ld"; i++)
					player.Wait(1);
			}
		}

		[Fact]
		public void ExploreBoss()
		{
			string data;
			GamePlayer player = Veteran(out data, 5);
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(2);
			Console.Error.WriteLine("=== MAP\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap MapScreen/BC/map/map_areas/nodes/node5/boss_fight(Clone)/fight_button"));
			player.Wait(1);
			Console.Error.WriteLine(player.Run("tap LeagueFightInfoPopupScreen/fightinfo/fight_button"));
			player.Wait(6);
			EndFight(player, "empty1");
			player.Wait(12);
			Console.Error.WriteLine("=== RESULT " + Globals.FightResult + " gold " + PlayerCurrency.Instance.Gold + "\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap LeagueFightResultScreen/fightresult/continue_button"));
			player.Wait(3);
			Console.Error.WriteLine("=== MAP2 gold " + PlayerCurrency.Instance.Gold + " level " + PlayerProgression.Instance.CurrentProgressionLevel + "\n" + player.Show());
			foreach (Exception e in EngineHost.LoggedExceptions) Console.Error.WriteLine("EXC " + e);
		}

		[Fact]
		public void ExploreQuick()
		{
			string data;
			GamePlayer player = Veteran(out data);
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(2);
			Console.Error.WriteLine(player.Run("tap MapScreen/BC/bottom_bar/comingsoon_button"));
			player.Wait(1);
			Console.Error.WriteLine("=== CHEAT\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap FightModePopup/fightmode/junkyard"));
			player.Wait(6);
			Console.Error.WriteLine("=== ARENA " + Application.loadedLevelName);
			EndFight(player, "empty2");
			player.Wait(8);
			Console.Error.WriteLine("=== QRESULT " + Application.loadedLevelName + " " + Globals.FightResult + " gold " + PlayerCurrency.Instance.Gold + "\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap QuickFightResultScreen/fightresult/lose/retry_button"));
			player.Wait(2);
			Console.Error.WriteLine("=== QPOPUP\n" + player.Show());
			Console.Error.WriteLine(player.Run("tap QuickFightPopupScreen/fightinfo/fight_button"));
			player.Wait(6);
			Console.Error.WriteLine("=== ARENA2 " + Application.loadedLevelName + " " + Globals.OpponentSquad[0].Name);
			EndFight(player, "empty1");
			player.Wait(8);
			Console.Error.WriteLine("=== QRESULT2 " + Application.loadedLevelName + " " + Globals.FightResult + " gold " + PlayerCurrency.Instance.Gold + "\n" + player.Show());
			foreach (Exception e in EngineHost.LoggedExceptions) Console.Error.WriteLine("EXC " + e);
		}
	}
}
