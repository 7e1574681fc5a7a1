// E1–E6 and the tutorial fight of D14: arena scenes, the fight's state machine, AI, result and pause screen.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class FightTests
	{
		const string Buttons = "GUI/HUD/BC/InputManager/";

		readonly ITestOutputHelper m_out;

		public FightTests(ITestOutputHelper output)
		{
			m_out = output;
		}

		static StateManager Fighter(string squad)
		{
			return GameObject.Find(squad).GetComponent<SquadManager>().ActiveSquadMember;
		}

		// Taps (or holds) a fight button once its tutorial step has enabled it.
		static void Press(GamePlayer player, string command, string path)
		{
			for (int i = 0; i < 20 && player.Run(command + " " + path) != ""; i++)
				player.Wait(0.5f);
			player.Wait(1.5f);
		}

		[Fact]
		public void TutorialFightRunsFromFirstLaunchToTheMap()
		{
			GamePlayer player = TestGame.Player();
			player.StartBehindCheck("InitialSplashOrIntro");
			player.Wait(0.5f);
			Assert.Equal("special_event_arena_ld", Application.loadedLevelName);
			Assert.StartsWith("no control", player.Run("tap " + Buttons + "light_attack_button"));
			player.Wait(4.5f);
			StateManager me = Fighter("PlayerSquad"), foe = Fighter("OpponentSqaud");
			Assert.Contains("FightTutorial/TC/bg/help_text  \"" + MenuBaseScreen.GetTextByTextID("quickattack") + "\"", player.Show());
			for (int i = 0; i < 3; i++)
				Press(player, "tap", Buttons + "light_attack_button");
			Assert.True(foe.HealthMgr.Health < foe.HealthMgr.MaxHealth);
			for (int i = 0; i < 3; i++)
				Press(player, "tap", Buttons + "heavy_attack_button");
			Press(player, "hold", Buttons + "block_button");
			player.Wait(6);
			Assert.Contains(MenuBaseScreen.GetTextByTextID("fillabilitybar"), player.Show());
			Assert.StartsWith("no control", player.Run("tap " + Buttons + "common/" + me.MyInfo.CommonAbility.AbilityType.ToString().ToLower() + "_button(Clone)"));
			for (int i = 0; i < 5; i++)
				Press(player, "tap", Buttons + "light_attack_button");
			player.Wait(3);
			Press(player, "tap", Buttons + "common/" + me.MyInfo.CommonAbility.AbilityType.ToString().ToLower() + "_button(Clone)");
			Assert.Equal(eAbilityStatus.Active, me.MyInfo.CommonAbility.Status);
			for (int i = 0; i < 40 && !me.IsInSpecialMove; i++)
			{
				player.Run("tap " + Buttons + "revenge");
				player.Wait(0.5f);
			}
			Assert.True(me.IsInSpecialMove);
			for (int i = 0; i < 3; i++)
				Assert.Equal("", player.Run("tap qte_america_g_i(Clone)/qte_button"));
			Assert.Contains("qte_america_g_i(Clone)/qte_text  \"x1.3\"", player.Show());
			player.Wait(8);
			Assert.Equal(eFightResult.WIN, Globals.FightResult);
			Assert.Equal(eFTUE_STAGE.INTRO_HIT_LIST, FTUE.Instance.CurrentStageFTUE);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
		}

		[Fact]
		public void PauseFreezesTheFightAndResumeGoesOn()
		{
			GamePlayer player = QuickFight(eFightType.KO, eFightCategory.EXHIBITION_FIGHT);
			player.Wait(5);
			player.Run("key Escape");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains("InGameMenu/PauseScreen/BC/bottom_bar/resume_button", screen);
			Assert.Equal(0f, Time.timeScale);
			Assert.Equal("", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/resume_button"));
			player.Wait(1);
			Assert.Equal(1f, Time.timeScale);
			Assert.DoesNotContain("resume_button", player.Show());
		}

		// A fight in the junkyard arena, as the fight-info popups set it up.
		static GamePlayer QuickFight(eFightType type = eFightType.KO, eFightCategory category = eFightCategory.QUICK_FIGHT)
		{
			GamePlayer player = TestGame.Player();
			player.StartBehindCheck("Loading");
			Globals.FightType = type;
			Globals.FightCategory = category;
			Globals.FightTime = 10;
			Globals.PlayerSquad.Clear();
			Globals.PlayerSquad.Add(new RobotInfo("coyote_se"));
			Globals.OpponentSquad.Clear();
			Globals.OpponentSquad.Add(new RobotInfo("cleaver_se"));
			LoadLevel.NextLevel = "grade1_isa_junkyard";
			return player;
		}

		[Fact]
		public void OpponentAiFightsBack()
		{
			GamePlayer player = QuickFight();
			player.Wait(8);
			StateManager me = Fighter("PlayerSquad");
			Assert.True(me.HealthMgr.Health < me.HealthMgr.MaxHealth);
			Assert.True(GameObject.Find("OpponentSqaud").GetComponent<SquadManager>().ActiveSquadMember.GetComponent<AIGenericSL2>().enabled);
		}

		[Fact]
		public void TimeUpEndsTheFightAndReturnsToTheGarage()
		{
			GamePlayer player = QuickFight(eFightType.TIME);
			player.Wait(4);
			Assert.Equal("", player.Run("tap " + Buttons + "light_attack_button"));
			player.Wait(20);
			Assert.Equal(eFightResult.LOSE, Globals.FightResult);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
		}
	}
}
