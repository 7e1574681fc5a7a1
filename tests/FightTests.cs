// Arena scenes, the tutorial fight, the fight's state machine, AI, result and pause screen.
using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class FightTests
	{
		/// <summary>
		/// Prefix of the HUD's fight buttons; each command joins it with a button name, so
		/// "light_attack_button" becomes GUI/HUD/BC/InputManager/light_attack_button.
		/// </summary>
		const string Buttons = "GUI/HUD/BC/InputManager/";

		/// <summary>
		/// The squad object is found by its scene name, as the tests pass it. The member is read at
		/// call time, so after a tag-out or a new round the tests call this again rather than keep
		/// an old reference.
		/// </summary>
		static StateManager Fighter(string squad)
		{
			return GameObject.Find(squad).GetComponent<SquadManager>().ActiveSquadMember;
		}

		// Taps (or holds) a fight button once its tutorial step has enabled it.
		static void Press(GamePlayer player, string command, string path)
		{
			// Run returns an empty string when the input lands and text such as "no control" when
			// the button is off, so this retries every half second, at most 20 times (10 s). If
			// the button never takes the input, the loop ends without failing here; the caller's
			// next assertions are what notice.
			for (int i = 0; i < 20 && player.Run(command + " " + path) != ""; i++)
				player.Wait(0.5f);
			// Gives the attack or block time to play out before the next step, whether or not the
			// input landed.
			player.Wait(1.5f);
		}

		[Fact]
		public void TutorialFightRunsFromFirstLaunchToTheMap()
		{
			GamePlayer player = TestGame.Player();
			// A fresh data folder starts from the intro, and the first launch goes straight into
			// the tutorial arena checked on the next line.
			player.StartBehindCheck("InitialSplashOrIntro");
			player.Wait(0.5f);
			Assert.Equal("special_event_arena_ld", Application.loadedLevelName);
			// Before the tutorial's first step, the buttons refuse input.
			Assert.StartsWith("no control", player.Run("tap " + Buttons + "light_attack_button"));
			player.Wait(4.5f);
			StateManager me = Fighter("PlayerSquad"), foe = Fighter("OpponentSqaud");
			Assert.Contains("FightTutorial/TC/bg/help_text  \"" + MenuBaseScreen.GetTextByTextID("quickattack") + "\"", player.Show());
			// Three light attacks, each waiting for its step, must leave the opponent below full
			// health.
			for (int i = 0; i < 3; i++)
				Press(player, "tap", Buttons + "light_attack_button");
			Assert.True(foe.HealthMgr.Health < foe.HealthMgr.MaxHealth);
			for (int i = 0; i < 3; i++)
				Press(player, "tap", Buttons + "heavy_attack_button");
			Press(player, "hold", Buttons + "block_button");
			player.Wait(6);
			Assert.Contains(MenuBaseScreen.GetTextByTextID("fillabilitybar"), player.Show());
			// The ability button stays off until the tutorial reaches its step, even while the
			// help text for the bar shows. Its path is built from the ability type in lower case
			// plus "_button(Clone)".
			Assert.StartsWith("no control", player.Run("tap " + Buttons + "common/" + me.MyInfo.CommonAbility.AbilityType.ToString().ToLower() + "_button(Clone)"));
			for (int i = 0; i < 5; i++)
				Press(player, "tap", Buttons + "light_attack_button");
			player.Wait(3);
			Press(player, "tap", Buttons + "common/" + me.MyInfo.CommonAbility.AbilityType.ToString().ToLower() + "_button(Clone)");
			Assert.Equal(eAbilityStatus.Active, me.MyInfo.CommonAbility.Status);
			// Up to 40 revenge taps half a second apart (20 s), stopping as soon as the special
			// move starts.
			for (int i = 0; i < 40 && !me.IsInSpecialMove; i++)
			{
				player.Run("tap " + Buttons + "revenge");
				player.Wait(0.5f);
			}
			Assert.True(me.IsInSpecialMove);
			// All three QTE taps must land; the next line ties three taps to the "x1.3" text.
			for (int i = 0; i < 3; i++)
				Assert.Equal("", player.Run("tap qte_america_g_i(Clone)/qte_button"));
			Assert.Contains("qte_america_g_i(Clone)/qte_text  \"x1.3\"", player.Show());
			player.Wait(8);
			// Winning ends the tutorial fight, moves the tutorial stage on to INTRO_HIT_LIST and
			// returns to the garage scene.
			Assert.Equal(eFightResult.WIN, Globals.FightResult);
			Assert.Equal(eFTUE_STAGE.INTRO_HIT_LIST, FTUE.Instance.CurrentStageFTUE);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
		}

		// A fight of the player's selected robot in the junkyard arena, set up as the fight-info popups do.
		static GamePlayer Arena(eFightType type, eFightCategory category, params string[] opponents)
		{
			GamePlayer player = TestGame.Garage();
			// A fixed seed gives the fight the same random rolls on each run.
			UnityEngine.Random.InitState(7);
			Globals.FightType = type;
			Globals.FightCategory = category;
			Globals.FightTime = 10;
			// The squads are static lists on Globals, so they are cleared first; otherwise robots
			// from an earlier fight in the same process would stay in them.
			Globals.PlayerSquad.Clear();
			Globals.PlayerSquad.Add(UserData.Instance.SelectedRobot);
			Globals.OpponentSquad.Clear();
			foreach (string opponent in opponents)
				Globals.OpponentSquad.Add(new RobotInfo(opponent));
			// The tutorial's AI file: an opponent that attacks but never blocks.
			Globals.AIParameters.AIFile = "tutorial";
			Globals.AIParameters.SmartLevelUpPoints = 400;
			Globals.AIParameters.SmartLevelDownPoints = -400;
			// NextLevel must be set before the Loading scene is loaded; the arena then opens as
			// grade1_isa_junkyard_ld, as the tests check.
			LoadLevel.NextLevel = "grade1_isa_junkyard";
			Application.LoadLevel("Loading");
			// One second only: callers wait longer before the fighters are ready and the buttons
			// take input.
			player.Wait(1);
			return player;
		}

		// Heavy attacks until the opponent's active member is down (or the time runs out).
		static void Beat(GamePlayer player, float seconds = 60)
		{
			// The opponent is read once, so in a squad fight the loop follows the member that was
			// active at the call. Time is counted in steps of 0.3 s, so the default 60 s allows
			// 200 heavy attacks.
			StateManager foe = Fighter("OpponentSqaud");
			for (float t = 0; t < seconds && foe.HealthMgr.Health > 0; t += 0.3f)
			{
				player.Run("tap " + Buttons + "heavy_attack_button");
				player.Wait(0.3f);
			}
		}

		[Fact]
		public void FightStartsWithBothSquadsTheHudAndTheControls()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se");
			Assert.Equal("grade1_isa_junkyard_ld", Application.loadedLevelName);
			Assert.StartsWith("no control", player.Run("tap " + Buttons + "light_attack_button"));
			player.Wait(3);
			string screen = player.Show();
			Assert.Contains("RobotNames/player  \"" + MenuBaseScreen.GetTextByTextID("robot_name_sumoistnoodle") + "\"", screen);
			Assert.Contains("RobotNames/opponent  \"" + MenuBaseScreen.GetTextByTextID("robot_name_cleaver_se") + "\"", screen);
			// A bar value of 1 means the opponent starts at full health.
			Assert.Contains("HealthBar/opponent/opponent  [UIProgressBar 1]", screen);
			Assert.True(Fighter("PlayerSquad").IsReadyToFight && Fighter("OpponentSqaud").IsReadyToFight);
			Assert.Equal("", player.Run("tap " + Buttons + "light_attack_button"));
		}

		[Fact]
		public void PauseFreezesTheFightAndResumeGoesOn()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.EXHIBITION_FIGHT, "cleaver_se");
			player.Wait(4);
			player.Run("key Escape");
			player.Wait(1);
			string screen = player.Show();
			Assert.Contains("InGameMenu/PauseScreen/BC/bottom_bar/resume_button", screen);
			// Pausing sets the time scale to zero, which freezes the fight.
			Assert.Equal(0f, Time.timeScale);
			// No restart in an exhibition fight: its energy meter is empty and the button is off.
			Assert.Contains("restart_button/energy_bg/energy_count  \"0/", screen);
			Assert.StartsWith("no control", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/restart_button"));
			Assert.Equal("", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/resume_button"));
			player.Wait(1);
			Assert.Equal(1f, Time.timeScale);
			Assert.DoesNotContain("resume_button", player.Show());
		}

		[Fact]
		public void AttacksComboHitAndBlockStopsTheDamage()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se");
			player.Wait(3);
			StateManager me = Fighter("PlayerSquad"), foe = Fighter("OpponentSqaud");
			string states = "";
			// Each new state name is appended after a space, so "lightattack1 lightattack2"
			// matching means the two states came one right after the other.
			me.SetStateEvent += (state, sm) => states += " " + sm.StateName;
			for (int i = 0; i < 3; i++)
			{
				player.Run("tap " + Buttons + "light_attack_button");
				// Taps 0.2 s apart fall inside the combo, so the second light attack follows the
				// first.
				player.Wait(0.2f);
			}
			player.Wait(2);
			Assert.Contains("lightattack1 lightattack2", states);
			Assert.True(foe.HealthMgr.Health < foe.HealthMgr.MaxHealth);
			float health = foe.HealthMgr.Health;
			player.Run("tap " + Buttons + "heavy_attack_button");
			player.Wait(1.5f);
			Assert.True(foe.HealthMgr.Health < health);
			Assert.DoesNotContain("HealthBar/opponent/opponent  [UIProgressBar 1]", player.Show());
			// Held block: the opponent's attacks land on the block and take no health.
			states = "";
			Assert.Equal("", player.Run("hold " + Buttons + "block_button"));
			health = me.HealthMgr.Health;
			// Six seconds leave the opponent's AI time to attack into the block; health must stay
			// exactly the same.
			player.Wait(6);
			Assert.Contains("blockreaction", states);
			Assert.Equal(health, me.HealthMgr.Health);
			player.Run("release " + Buttons + "block_button");
			player.Wait(0.5f);
			// After the block is released, the robot goes back to "stance".
			Assert.Equal("stance", me.StateName);
		}

		[Fact]
		public void AbilityOnceTheBarIsFullAndRevengeWithItsQte()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se");
			player.Wait(3);
			StateManager me = Fighter("PlayerSquad"), foe = Fighter("OpponentSqaud");
			string ability = Buttons + "common/" + me.MyInfo.CommonAbility.AbilityType.ToString().ToLower() + "_button(Clone)";
			Assert.StartsWith("no control", player.Run("tap " + ability));
			// Light attacks, at most 60 of them 0.3 s apart (18 s), fill the ability bar until it
			// reports ReadyToActive.
			for (int i = 0; i < 60 && me.MyInfo.CommonAbility.Status != eAbilityStatus.ReadyToActive; i++)
			{
				player.Run("tap " + Buttons + "light_attack_button");
				player.Wait(0.3f);
			}
			player.Wait(1);
			Assert.Equal("", player.Run("tap " + ability));
			player.Wait(2);
			Assert.Equal(eAbilityStatus.Active, me.MyInfo.CommonAbility.Status);
			Assert.True(me.AbilityMgr.AbilityPoints < 100);
			for (int i = 0; i < 80 && !me.IsInSpecialMove; i++)
			{
				// Heavy attacks keep the fight going while the opponent's hits fill the revenge
				// bar; revenge is tapped once the bar is full. At most 80 rounds (24 s).
				player.Run("tap " + Buttons + (me.RevengeMgr.IsBarFull ? "revenge" : "heavy_attack_button"));
				player.Wait(0.3f);
			}
			Assert.True(me.IsInSpecialMove);
			// The special move slides the HUD off screen: its buttons take no touch.
			player.Wait(0.5f);
			// Half a second into the move, the HUD buttons already refuse input.
			Assert.StartsWith("no control", player.Run("hold " + Buttons + "block_button"));
			float health = foe.HealthMgr.Health;
			for (int i = 0; i < 3; i++)
				Assert.Equal("", player.Run("tap qte_asia_g_i(Clone)/qte_button"));
			player.Wait(8);
			Assert.True(foe.HealthMgr.Health < health);
			Assert.False(me.IsInSpecialMove);
		}

		// A block held when the revenge move starts is let go by lifting the finger, though the HUD has slid off screen;
		// the move then ends with its damage.
		[Fact]
		public void BlockHeldIntoTheRevengeMoveIsReleasedAndTheMoveLands()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se");
			player.Wait(3);
			StateManager me = Fighter("PlayerSquad"), foe = Fighter("OpponentSqaud");
			// The opponent's hits fill the revenge bar.
			for (int i = 0; i < 120 && !me.RevengeMgr.IsBarFull; i++)
				player.Wait(0.5f);
			Assert.Equal("", player.Run("hold " + Buttons + "block_button"));
			player.Wait(0.5f);
			Assert.Equal("", player.Run("tap " + Buttons + "revenge"));
			player.Wait(0.5f);
			Assert.True(me.IsInSpecialMove);
			// The HUD slides off over its transition time of a second: the top panel is still on its way.
			Assert.InRange(GameObject.Find("GUI/HUD/TC/Transition").transform.position.y, 370f, 640f);
			// The release must land even though the HUD is moving off screen; otherwise the block
			// would stay held through the move.
			Assert.Equal("", player.Run("release " + Buttons + "block_button"));
			float health = foe.HealthMgr.Health;
			player.Wait(8);
			Assert.True(foe.HealthMgr.Health < health);
			Assert.False(me.IsInSpecialMove);
		}

		[Fact]
		public void AKnockoutWinsAndTheResultScreenShows()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se");
			player.Wait(3);
			// The opponent stands still, as the tutorial's steps turn its AI off.
			Fighter("OpponentSqaud").GetComponent<AIGenericSL2>().enabled = false;
			Beat(player);
			Assert.Equal("death", Fighter("OpponentSqaud").StateName);
			// Waits up to 20 s for the garage scene, then 10 s more for the result screen to open
			// there.
			for (int i = 0; i < 20 && Application.loadedLevelName != "grade1_garage_ld"; i++)
				player.Wait(1);
			player.Wait(10);
			Assert.Equal(eFightResult.WIN, Globals.FightResult);
			Assert.Contains("QuickFightResultScreen/fightresult/continue_button", player.Show());
		}

		[Fact]
		public void PauseOpensHelpRestartCostsEnergyAndExitGoesToTheGarage()
		{
			GamePlayer player = TestGame.Garage();
			player.Run("tap GarageScreen/BC/bottom_bar/play_button");
			player.Wait(2);
			player.Run("tap MapScreen/BC/map/map_areas/nodes/node1/default_fight(Clone)/fight_button");
			player.Wait(2);
			Assert.Equal("", player.Run("tap LeagueFightInfoPopupScreen/fightinfo/fight_button"));
			player.Wait(6);
			// The energy is read after the fight has started, so the one-point drop asserted after
			// the restart comes from the restart alone.
			int energy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
			Assert.Equal("", player.Run("tap GUI/HUD/TC/Transition/Timer"));
			player.Wait(1);
			Assert.Equal("", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/help_button"));
			player.Wait(1);
			string help = player.Show();
			Assert.Contains("InGameMenu/PauseScreen/m_inGameHelpScreen/help/bg/close_button", help);
			Assert.Contains("m_inGameHelpScreen/help/help_list/HelpContainer(Clone)/title#1  \"" + MenuBaseScreen.GetTextByTextID("help_title_1") + "\"", help);
			Assert.Contains("m_inGameHelpScreen/help/help_list/HelpContainer(Clone)/title#2  \"" + MenuBaseScreen.GetTextByTextID("help_title_2") + "\"", help);
			// Escape closes the help screen and leaves the pause screen open, where the restart
			// button is tapped next.
			player.Run("key Escape");
			player.Wait(1);
			Assert.Equal("", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/restart_button"));
			player.Wait(8);
			// The restarted fight is an arena scene: a grade1_ scene that is not the garage.
			Assert.StartsWith("grade1_", Application.loadedLevelName);
			Assert.NotEqual("grade1_garage_ld", Application.loadedLevelName);
			Assert.Equal(energy - 1, UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			Assert.Equal("", player.Run("tap GUI/HUD/TC/Transition/Timer"));
			player.Wait(1);
			Assert.Equal("", player.Run("tap InGameMenu/PauseScreen/BC/bottom_bar/exit_button"));
			player.Wait(8);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
			// Leaving through exit records no fight result.
			Assert.Equal(eFightResult.NONE, Globals.FightResult);
		}

		// The AI judges each attack of a chain on its own: a blocked hit does not make it block the rest.
		[Fact]
		public void OpponentAiJudgesEachAttackOfAChain()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se");
			player.Wait(3);
			StateManager foe = Fighter("OpponentSqaud");
			foe.GetComponent<AIGenericSL2>().SmartLevel = 3;
			string states = "";
			foe.SetStateEvent += (state, sm) => states += " " + sm.StateName;
			for (int i = 0; i < 40; i++)
			{
				player.Run("tap " + Buttons + "light_attack_button");
				player.Wait(0.25f);
			}
			Assert.Contains("blockreaction", states);
			Assert.Contains("lightattackreaction", states.Substring(states.IndexOf("blockreaction")));
		}

		[Fact]
		public void OpponentAiFightsBack()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se");
			// Eight seconds with no input let the AI land hits on the player.
			player.Wait(8);
			StateManager me = Fighter("PlayerSquad");
			Assert.True(me.HealthMgr.Health < me.HealthMgr.MaxHealth);
			Assert.True(Fighter("OpponentSqaud").GetComponent<AIGenericSL2>().enabled);
		}

		[Fact]
		public void TimeUpEndsTheFightAndReturnsToTheGarage()
		{
			// One tap and then 20 s of waiting let the timed fight, set to 10 in Arena, run out;
			// it ends as a LOSE and returns to the garage.
			GamePlayer player = Arena(eFightType.TIME, eFightCategory.QUICK_FIGHT, "cleaver_se");
			player.Wait(3);
			Assert.Equal("", player.Run("tap " + Buttons + "light_attack_button"));
			player.Wait(20);
			Assert.Equal(eFightResult.LOSE, Globals.FightResult);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
		}

		[Fact]
		public void RoundFightCountsEachKnockoutAndEndsAtTwoWins()
		{
			GamePlayer player = Arena(eFightType.ROUND, eFightCategory.QUICK_FIGHT, "cleaver_se");
			player.Wait(3);
			Fighter("OpponentSqaud").GetComponent<AIGenericSL2>().enabled = false;
			// A stun of the opponent's that runs when the round ends ends with it: the next round's abilities and revenge work.
			Fighter("PlayerSquad").StunStateActive = true;
			Beat(player);
			player.Wait(6);
			Assert.False(Fighter("PlayerSquad").StunStateActive);
			// One win of the two needed fills the player's round bar to 1/2 = 0.5. The scene stays
			// in the arena, and the opponent comes back at full health.
			Assert.Contains("Rounds/player  [UIProgressBar 0.5]", player.Show());
			Assert.Equal("grade1_isa_junkyard_ld", Application.loadedLevelName);
			Assert.True(Fighter("OpponentSqaud").IsReadyToFight);
			Assert.Equal(Fighter("OpponentSqaud").HealthMgr.MaxHealth, Fighter("OpponentSqaud").HealthMgr.Health);
			// Beat reads the opponent again, so it hits the member of the new round.
			Beat(player);
			for (int i = 0; i < 20 && Application.loadedLevelName != "grade1_garage_ld"; i++)
				player.Wait(1);
			Assert.Equal(eFightResult.WIN, Globals.FightResult);
			Assert.Equal("grade1_garage_ld", Application.loadedLevelName);
		}

		[Fact]
		public void SquadOpponentTagsOutAndFightsOnWithTheNextMemberAfterAKnockout()
		{
			GamePlayer player = Arena(eFightType.KO, eFightCategory.QUICK_FIGHT, "cleaver_se", "coyote_se");
			player.Wait(3);
			SquadManager squad = GameObject.Find("OpponentSqaud").GetComponent<SquadManager>();
			StateManager first = squad.ActiveSquadMember;
			// Low on health, the first member tags out to the second (TagTeamAI), which takes over the bars.
			for (int i = 0; i < 100 && first.HealthMgr.Health > first.HealthMgr.MaxHealth * TagTeamAI.SWITCH_HEALTH_PERCENTAGE; i++)
			{
				player.Run("tap " + Buttons + "heavy_attack_button");
				player.Wait(0.3f);
			}
			player.Wait(2);
			Assert.Equal("coyote_se", squad.ActiveSquadMember.name);
			// The first member is still alive: it tagged out and was not knocked out.
			Assert.True(first.HealthMgr.Health > 0);
			Assert.Contains("HealthBar/opponent/opponent  [UIProgressBar 1]", player.Show());
			// After a knockout the other member comes in and the bout starts again.
			for (int i = 0; i < 200 && !squad.SquadMemebers.Any(m => m.IsDead); i++)
			{
				player.Run("tap " + Buttons + "heavy_attack_button");
				player.Wait(0.3f);
			}
			player.Wait(4);
			Assert.True(squad.ActiveSquadMember.HealthMgr.Health > 0);
			Assert.True(squad.ActiveSquadMember.IsReadyToFight && Fighter("PlayerSquad").IsReadyToFight);
			Assert.Equal(eFightResult.NONE, Globals.FightResult);
			// A last Beat on the member that is now active ends the fight with a win.
			Beat(player);
			for (int i = 0; i < 20 && Application.loadedLevelName != "grade1_garage_ld"; i++)
				player.Wait(1);
			Assert.Equal(eFightResult.WIN, Globals.FightResult);
		}
	}
}
