/*
 * Runs a scripted fight lesson that moves through eFightTutorialStep in declared order. Start
 * fetches both active squad members, shuts off their abilities, player input and the opponent AI,
 * and subscribes to each fighter's SetStateEvent. Those state changes call UpdateFightTutorial,
 * which counts attempts into three check boxes; when the count reaches MAX_ATTEMPTS the step
 * advances, and DisappearCurrentStep then ShowNextStep follow on Invoke delays until
 * SetFightTutorialStepDetail sets the new text, limits and input once the info panel reappears.
 * Update resets revenge managers each frame and marks the run finished when the opponent's health
 * reaches zero.
 */
using UnityEngine;

public class FightTutorial : MenuBaseScreen {
	/// <summary>
	/// Order matters: UpdateFightTutorial advances with ++ and SetFightTutorialStepDetail compares
	/// against FillAbilityBar to choose the text key.
	/// </summary>
	private enum eFightTutorialStep
	{
		QuickAttack = 0,
		HeavyAttack,
		Block,
		FillAbilityBar,
		ActivateAbility,
		FillRevengeBar,
		ActivateRevenge,
		LearnSpecialMove,
		DefeatOpponent,
		Finished,
	}
	
	private StateManager m_playerSM;
	private StateManager m_opponentSM;
	private InputManager m_inputManager;
	private eFightTutorialStep m_tutorialStep = eFightTutorialStep.QuickAttack;
	
	/// <summary>
	/// SetAttemptCheck indexes these with m_attempts, so the count must never exceed three.
	/// </summary>
	private UIRadioBtn[] m_checkBoxs = new UIRadioBtn[3];
	private int m_attempts = 0;
	/// <summary>
	/// Not a constant: steps from FillAbilityBar onward set it to 2, and LearnSpecialMove sets it
	/// to 0.
	/// </summary>
	private int MAX_ATTEMPTS = 3;
	
	private ReappearEffect m_infoPanel;
	private SpriteText m_helpText;
	private GameObject m_lpIndicator;
	private GameObject m_hpIndicator;
	private GameObject m_blockIndicator;
	private GameObject m_abilityButtonIndicator;
	private GameObject m_revengeButtonIndicator;
	
	protected override void Awake () 
	{
		base.Awake ();
	}
	
	protected override void Start () 
	{
		base.Start ();
        m_playerSM = GameObject.Find("PlayerSquad").GetComponent<SquadManager>().ActiveSquadMember;
        m_opponentSM = GameObject.Find("OpponentSqaud").GetComponent<SquadManager>().ActiveSquadMember;
        m_inputManager = GameObject.Find("InputManager").GetComponent<InputManager>();
		// Input stays off until the first step's Appear callback enables light attack.
		m_inputManager.DisableAll();
		m_opponentSM.GetComponent<AIGenericSL2>().enabled = false;
		
		m_infoPanel = transform.Find("TC/bg").GetComponent<ReappearEffect>();
		// Hidden at once so the Appear call in SetFightTutorialStepDetail can bring it back in.
		m_infoPanel.DisappearImmidate();
		
		m_checkBoxs[0] = transform.Find("TC/bg/check1").GetComponent<UIRadioBtn>();
		m_checkBoxs[1] = transform.Find("TC/bg/check2").GetComponent<UIRadioBtn>();
		m_checkBoxs[2] = transform.Find("TC/bg/check3").GetComponent<UIRadioBtn>();
		m_helpText = transform.Find("TC/bg/help_text").GetComponent<SpriteText>();
				
		m_lpIndicator = transform.Find("BC/lp/lp_indicator").gameObject;
		m_hpIndicator = transform.Find("BC/hp/hp_indicator").gameObject;
		m_blockIndicator = transform.Find("BC/block/block_indicator").gameObject;
		m_abilityButtonIndicator = transform.Find("BC/abutton/abutton_indicator").gameObject;
		m_revengeButtonIndicator = transform.Find("BC/rbutton/rbutton_indicator").gameObject;
		
		m_lpIndicator.SetActive(false);
		m_hpIndicator.SetActive(false);
		m_blockIndicator.SetActive(false);
		m_abilityButtonIndicator.SetActive(false);
		m_revengeButtonIndicator.SetActive(false);
		
		// The player's common ability is lifted to Inactive only in the FillAbilityBar callback.
		m_playerSM.MyInfo.CommonAbility.Status = eAbilityStatus.Disable;
		m_playerSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Disable;
		
		m_opponentSM.MyInfo.CommonAbility.Status = eAbilityStatus.Disable;
		m_opponentSM.MyInfo.UniqueAbility.Status = eAbilityStatus.Disable;
		
		// One handler serves both fighters; SetStateEvent tells them apart by comparing the
		// StateManager it receives.
		m_playerSM.SetStateEvent += SetStateEvent;
		m_opponentSM.SetStateEvent += SetStateEvent;
				
		SetFightTutorialStepDetail();
		
		m_inputManager.IsAbilityAvailable = false;
		m_inputManager.IsRevengeAvailable = false;
		
		// The analytics event fires once per step per device; the stored key, such as
		// "_kPostEvent_QuickAttack", marks it sent.
		if (!CustomPlayerPref.HasKey("_kPostEvent_" + m_tutorialStep.ToString()))
		{
			CustomPlayerPref.SetInt("_kPostEvent_" + m_tutorialStep.ToString(), 1);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("first_time_user_experience_v2", "one_time_events", "started_tutorial_step", m_tutorialStep.ToString(), 0);
		}
	}
	
	protected override void Update()
	{
		base.Update ();
		m_opponentSM.RevengeMgr.Reset();
		// The player's revenge manager is left alone only during the two revenge steps; the
		// opponent's is reset every frame.
		if (m_tutorialStep != eFightTutorialStep.FillRevengeBar && m_tutorialStep != eFightTutorialStep.ActivateRevenge)
		{
		    m_playerSM.RevengeMgr.Reset();
		}
		
		// Finished matches no branch in SetStateEvent, so nothing advances the tutorial after
		// this.
		if (m_tutorialStep == eFightTutorialStep.DefeatOpponent && m_opponentSM.HealthMgr.Health <= 0.0f)
		{
			m_tutorialStep = eFightTutorialStep.Finished;
			m_infoPanel.Disappear(null);
		}
	}
	
	public void DisableInfoText()
	{
		m_infoPanel.Disappear(null);
	}
	
	private void SetStateEvent (string stateName, StateManager sm)
	{
		if (sm == m_opponentSM)
		{
			if (sm.IsInLightReaction && m_tutorialStep == eFightTutorialStep.QuickAttack)
			{
				// Invoke looks the method up by name, so renaming UpdateFightTutorial breaks these
				// delayed calls.
				Invoke("UpdateFightTutorial", 0.2f);
			}
			
			if (sm.IsInHeavyReaction  && m_tutorialStep == eFightTutorialStep.HeavyAttack)
			{
				Invoke("UpdateFightTutorial", 0.2f);
			}
		}

        if (sm == m_playerSM)
        {
            // Once the player blocks, the opponent AI is switched on so that a hit can produce the
            // block reaction that counts below.
            if (sm.IsInBlock && m_tutorialStep == eFightTutorialStep.Block)
            {
                m_opponentSM.GetComponent<AIGenericSL2>().enabled = true;
            }

            if (sm.IsInBlockReaction && m_tutorialStep == eFightTutorialStep.Block)
            {
                Invoke("UpdateFightTutorial", 0.2f);
            }

            // Checked on any player state change, so the step completes on the first change seen
            // after the ability reports ReadyToActive.
            if (m_tutorialStep == eFightTutorialStep.FillAbilityBar && sm.MyInfo.CommonAbility.Status == eAbilityStatus.ReadyToActive)
            {
                UpdateFightTutorial();
            }

            if (sm.StateName == "activateability" && m_tutorialStep == eFightTutorialStep.ActivateAbility)
            {
                UpdateFightTutorial();
            }

            // The AI is stopped before advancing so the opponent does not keep attacking during
            // ActivateRevenge.
            if (m_tutorialStep == eFightTutorialStep.FillRevengeBar && sm.RevengeMgr.IsBarFull)
            {
                m_opponentSM.GetComponent<AIGenericSL2>().enabled = false;
                UpdateFightTutorial();
            }

            if (m_tutorialStep == eFightTutorialStep.ActivateRevenge && sm.IsInSpecialMove)
            {
                Invoke("UpdateFightTutorial", 0.1f);
            }

            // Any player state change here advances the step; see MAX_ATTEMPTS = 0 in
            // SetFightTutorialStepDetail.
            if (m_tutorialStep == eFightTutorialStep.LearnSpecialMove)
            {
                UpdateFightTutorial();
            }
        }
	}
	
	private void UpdateFightTutorial()
	{
		// A step that has already reached its target waits for the next step's detail to reset the count.
		if (MAX_ATTEMPTS > 0 && m_attempts >= MAX_ATTEMPTS)
		{
			return;
		}
		m_attempts ++;
		if (m_attempts >= MAX_ATTEMPTS)
		{
			// Clamping keeps the count within the three check boxes that SetAttemptCheck indexes.
			m_attempts = MAX_ATTEMPTS;
			
			if (m_tutorialStep != eFightTutorialStep.DefeatOpponent)
			{
				m_tutorialStep ++;
				m_playerSM.QueuedStateName = string.Empty;
				m_opponentSM.QueuedStateName = string.Empty;
				
				if (!CustomPlayerPref.HasKey("_kPostEvent_" + m_tutorialStep.ToString()))
				{
					CustomPlayerPref.SetInt("_kPostEvent_" + m_tutorialStep.ToString(), 1);
					CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("first_time_user_experience_v2", "one_time_events", "started_tutorial_step", m_tutorialStep.ToString(), 0);
				}
				
				// Input and indicators go off immediately on success; DisappearCurrentStep repeats
				// this half a second later.
				m_inputManager.DisableAll();
				
				m_lpIndicator.SetActive(false);
				m_hpIndicator.SetActive(false);
				m_blockIndicator.SetActive(false);
				m_abilityButtonIndicator.SetActive(false);
				m_revengeButtonIndicator.SetActive(false);
				// LearnSpecialMove skips the panel hide-and-reappear, so its text replaces the
				// previous step's on the panel that is already showing.
				if (m_tutorialStep == eFightTutorialStep.LearnSpecialMove)
				{
					SetFightTutorialStepDetail();
				}
				else 
				{
			        // Half a second later the success text shows, another half second later the
			        // panel hides, and its callback builds the next step.
			        Invoke("DisappearCurrentStep", 0.5f);
				}
			}
		}
		SetAttemptCheck();
	}
	
	private void DisappearCurrentStep()
	{
		m_inputManager.DisableAll();
		
		m_lpIndicator.SetActive(false);
		m_hpIndicator.SetActive(false);
		m_blockIndicator.SetActive(false);
		m_abilityButtonIndicator.SetActive(false);
		m_revengeButtonIndicator.SetActive(false);
		
		m_helpText.SetCharacterSize(0.5f);
		m_helpText.Text = Color.green + GetTextByTextID("tutorial_perfect_text");
		Invoke("ShowNextStep" , 0.5f);
	}
	
	private void ShowNextStep()
	{
		// SetFightTutorialStepDetail runs as the callback, so the next step's setup waits until
		// the panel has finished hiding.
		m_infoPanel.Disappear(SetFightTutorialStepDetail);
	}
	
	private void SetFightTutorialStepDetail()
	{
		// All three boxes are shown by default; later cases hide the outer two or all of them.
		m_checkBoxs[0].gameObject.SetActive(true);
		m_checkBoxs[1].gameObject.SetActive(true);
		m_checkBoxs[2].gameObject.SetActive(true);
		
		m_helpText.SetCharacterSize(0.4f);
		
		// Text keys come from the lower-cased step name: HeavyAttack under TapSwipe gives
		// "heavyattack_tap_swipe"; from FillAbilityBar onward both schemes use the bare name.
		if (Globals.FightControlType == eFightControlType.TapSwipe)
		{
			if(m_tutorialStep < eFightTutorialStep.FillAbilityBar){			
				m_helpText.Text = GetTextById(m_tutorialStep.ToString().ToLower() + "_tap_swipe");
			}else{
				m_helpText.Text = GetTextById(m_tutorialStep.ToString().ToLower());
			}
		}
		else
		{
			m_helpText.Text = GetTextById(m_tutorialStep.ToString().ToLower());
		}
		
		// Reset before the switch; several cases then override the count and limit.
		m_attempts = 0;
		SetAttemptCheck();
		
		switch(m_tutorialStep)
		{
		case eFightTutorialStep.QuickAttack:
			// Input is enabled only in the Appear callback, so the player cannot act before the
			// panel is shown.
			m_infoPanel.Appear(delegate{
				m_inputManager.EnableLightAttack();
                if (Globals.FightControlType == eFightControlType.Joystick)
                {
                    m_lpIndicator.SetActive(true);
                }
			});
			break;
		case eFightTutorialStep.HeavyAttack:
			m_infoPanel.Appear(delegate {
				m_inputManager.EnableHeavyAttack();
                if (Globals.FightControlType == eFightControlType.Joystick)
                {
				    m_hpIndicator.SetActive(true);
                }

			});
			break;
		case eFightTutorialStep.Block:
			m_infoPanel.Appear(delegate {
				m_inputManager.EnableBlock();
                m_opponentSM.GetComponent<AIGenericSL2>().SmartLevel = 1;
                if (Globals.FightControlType == eFightControlType.Joystick)
                {
				        m_blockIndicator.SetActive(true);
                }
			});
			break;
		case eFightTutorialStep.FillAbilityBar:
			m_checkBoxs[0].gameObject.SetActive(false);
		    m_checkBoxs[1].gameObject.SetActive(true);
		    m_checkBoxs[2].gameObject.SetActive(false);
			// Starting at 1 of 2 checks the hidden first box, so one success fills the only
			// visible middle box and ends the step.
			m_attempts = 1;
			MAX_ATTEMPTS = 2;
			m_infoPanel.Appear(delegate {
				// Lifts the Disable set in Start so the player's common ability can reach
				// ReadyToActive, which SetStateEvent waits for.
				m_playerSM.MyInfo.CommonAbility.Status = eAbilityStatus.Inactive;
				m_inputManager.EnableAll();
				m_opponentSM.GetComponent<AIGenericSL2>().enabled = false;
				// With its AI off, the opponent is put back into stance so it is not left standing
				// in block.
				if (m_opponentSM.IsInBlock)
				{
					m_opponentSM.SetState("stance", 0.1f);
				}
				m_inputManager.HighlightAbilityBar();

			});
			break;
		case eFightTutorialStep.ActivateAbility:
			m_checkBoxs[0].gameObject.SetActive(false);
		    m_checkBoxs[1].gameObject.SetActive(true);
		    m_checkBoxs[2].gameObject.SetActive(false);
			m_attempts = 1;
			MAX_ATTEMPTS = 2;
			m_infoPanel.Appear(delegate {
				m_inputManager.IsAbilityAvailable = true;
				m_inputManager.DisableAll();
				m_opponentSM.GetComponent<AIGenericSL2>().SmartLevel = 0;
                if (Globals.FightControlType == eFightControlType.TapSwipe)
                {
                    // Under TapSwipe the indicator's parent is moved to match that layout before
                    // the indicator is shown.
                    m_abilityButtonIndicator.transform.parent.localPosition = new Vector3(-5.22f, 4.730f, -1.0f);
                }
				m_abilityButtonIndicator.SetActive(true);

			});
			break;
		case eFightTutorialStep.FillRevengeBar:
			// Set outside the callback, so the common ability is disabled as soon as this step
			// begins.
			m_playerSM.MyInfo.CommonAbility.Status = eAbilityStatus.Disable;
			m_checkBoxs[0].gameObject.SetActive(false);
		    m_checkBoxs[1].gameObject.SetActive(true);
		    m_checkBoxs[2].gameObject.SetActive(false);
			m_attempts = 1;
			MAX_ATTEMPTS = 2;
			m_infoPanel.Appear(delegate {
				m_opponentSM.GetComponent<AIGenericSL2>().enabled = true;
				m_opponentSM.GetComponent<AIGenericSL2>().SmartLevel = 0;
				m_inputManager.DisableAll();
				m_inputManager.HighlightRevengeBar();

			});
			break;
		case eFightTutorialStep.ActivateRevenge:
			m_checkBoxs[0].gameObject.SetActive(false);
		    m_checkBoxs[1].gameObject.SetActive(true);
		    m_checkBoxs[2].gameObject.SetActive(false);
			m_attempts = 1;
			MAX_ATTEMPTS = 2;
			// Applied at once rather than in the callback, so the opponent stops as the step is
			// set up.
			m_opponentSM.GetComponent<AIGenericSL2>().enabled = false;
			m_infoPanel.Appear(delegate {
				m_inputManager.IsRevengeAvailable = true;
                if (Globals.FightControlType == eFightControlType.TapSwipe)
                {
                    m_revengeButtonIndicator.transform.parent.localPosition = new Vector3(5.2f, 6.41f, 0f);
                }
				m_revengeButtonIndicator.SetActive(true);

			});
			break;
		case eFightTutorialStep.LearnSpecialMove:
			m_checkBoxs[0].gameObject.SetActive(false);
		    m_checkBoxs[1].gameObject.SetActive(false);
		    m_checkBoxs[2].gameObject.SetActive(false);
			m_attempts = 0;
			// With both values at 0, the first player state change seen in this step runs
			// UpdateFightTutorial, which advances to DefeatOpponent.
			MAX_ATTEMPTS = 0;
			break;
		case eFightTutorialStep.DefeatOpponent:
			m_checkBoxs[0].gameObject.SetActive(false);
		    m_checkBoxs[1].gameObject.SetActive(false);
		    m_checkBoxs[2].gameObject.SetActive(false);
			// MAX_ATTEMPTS stays 0 from the previous step, but SetStateEvent has no DefeatOpponent
			// branch; Update ends this step through the health check.
			m_infoPanel.Appear(delegate {
				m_inputManager.EnableAll();
				m_opponentSM.GetComponent<AIGenericSL2>().SmartLevel = 0;
			});
			break;
		}
	}
	
	/// <summary>
	/// Clears all three boxes, then checks the first m_attempts of them: a count of 2 checks boxes
	/// 0 and 1.
	/// </summary>
	private void SetAttemptCheck()
	{
		m_checkBoxs[0].Value = false;
		m_checkBoxs[1].Value = false;
		m_checkBoxs[2].Value = false;
		
		for (int i = 0; i < m_attempts; i ++)
		{
			m_checkBoxs[i].Value = true;
		}
	}
}
