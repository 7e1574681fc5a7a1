// D1-D3, D8: the league map, league fights and their result, the boss time bonus, the quick fight.
using System;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LeagueTests
	{
		static void EndFight(GamePlayer player, string button)
		{
			for (int round = 0; round < 3 && Application.loadedLevelName != "grade1_garage_ld"; round++)
			{
				for (int i = 0; i < 30 && player.Run("tap GUI/HUD/TC/Transition/Timer") != ""; i++)
					player.Wait(0.5f);
				player.Wait(0.5f);
				player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/" + button);
				for (int i = 0; i < 12 && Application.loadedLevelName != "grade1_garage_ld"; i++)
					player.Wait(1);
			}
		}

	}
}
