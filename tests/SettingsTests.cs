// B1-B12: settings, account and social jobs, and the data they rest on.
using System;
using System.Collections.Generic;
using System.IO;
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

		// B2: every language a player can pick (languages list) loads through the game's own loader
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
