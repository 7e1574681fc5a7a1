// Test helper: a fresh player over temporary save and web folders.
using System;
using System.IO;
using Host;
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

		public static GamePlayer Player(string version = "1")
		{
			return new GamePlayer(TempFolder(), Web(version));
		}
	}
}
