// Test helper: a fresh player over temporary save and web folders.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	public static class TestGame
	{
		public static string TempFolder()
		{
			string folder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("n"));
			Directory.CreateDirectory(folder);
			return folder;
		}

		// A web folder holding version.txt with the given content, or none when null.
		public static string Web(string version)
		{
			string folder = TempFolder();
			if (version != null)
			{
				Directory.CreateDirectory(Path.Combine(folder, "updates.example"));
				File.WriteAllText(Path.Combine(folder, "updates.example", "version.txt"), version);
			}
			return folder;
		}

		// A returning player past the tutorial with the starter robot, as the Splash's "Play Without FTUE" sets it up,
		// back in the garage after a relaunch.
		public static GamePlayer Garage(string data = null)
		{
			data = data ?? TempFolder();
			GamePlayer player = new GamePlayer(data, Web("1"));
			player.StartBehindCheck("InitialSplashOrIntro");
			NPCManager.doneShowingPlayerNPC = true;
			FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
			FTUE.Instance.SaveCurrentFTUEStage();
			UserData.Instance.BuyRobot("sumoistnoodle");
			UserData.Instance.DeliverRobot("sumoistnoodle");
			UserData.Instance.SelectedRobotName = "sumoistnoodle";
			player.Wait(0.1f);
			player = new GamePlayer(data, Web("1"));
			player.StartBehindCheck("grade1_garage_ld");
			player.Wait(3);
			return player;
		}

		// Ends the running fight from the pause screen's cheat buttons (empty1 wins, empty2 loses), round by round,
		// and waits for the menu's result screen.
		public static void EndFight(GamePlayer player, string button)
		{
			for (int round = 0; round < 3 && Application.loadedLevelName != "grade1_garage_ld"; round++)
			{
				for (int i = 0; i < 30 && player.Run("tap GUI/HUD/TC/Transition/Timer") != ""; i++)
					player.Wait(0.5f);
				player.Wait(0.5f);
				Assert.Equal("", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/" + button));
				// Until the menu loads, or the next round has begun (both fighters' health is full again).
				for (int i = 0; i < 15 && Application.loadedLevelName != "grade1_garage_ld"; i++)
				{
					player.Wait(1);
					string screen = player.Show();
					if (screen.Contains("HealthBar/opponent/opponent  [UIProgressBar 1]") && screen.Contains("HealthBar/player/player  [UIProgressBar 1]"))
						break;
				}
			}
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
			player.Wait(12);
		}

		public static GamePlayer Player(string version = "1")
		{
			return new GamePlayer(TempFolder(), Web(version));
		}
	}
}
