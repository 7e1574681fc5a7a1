/*
 * Shows and drives a robot ability's on-screen indicator each frame once Activate has enabled it.
 * Update reads the assigned ability's Status: Activating loads the effect timer from
 * EffectDuration, Active shows both child objects, counts the timer down, applies the per-frame
 * effect through ProcessAbilityEffect and fills the circular bar, and Inactive hides the children.
 * When a timed effect runs out it sets the ability back to Inactive, returns a stunned opponent to
 * "stance", clears the opponent's stun flag and hides the ability name. RobotSM must be set before
 * an effect runs, since that path uses it without a null check.
 */
using UnityEngine;

public class AbilityUIController : PlayMotionBehaviour 
{
    public bool b_isEnabled = false;

    StateManager m_robotSM = null;
    RobotAbility m_ability = null;
    NotificationManager m_notiMgr = null;

    /// <summary>
    /// Two slots filled in Start from the transform's children; Update toggles index 0 and 1
    /// together and uses index 0's active state as the flag for both.
    /// </summary>
    GameObject[] m_childs = new GameObject[2];
    CircularBarFill m_bar = null;

    /// <summary>
    /// Seconds of effect left; zero means no timed effect is running, and Update then shows a
    /// count-based bar instead.
    /// </summary>
    float m_effectTimer = 0;

    public StateManager RobotSM
    {
        get {return m_robotSM;}
        set { m_robotSM = value; }
    }

    public RobotAbility Ability
    {
        get { return m_ability; }
        set { m_ability = value; }
    }

    /// <summary>
    /// Forcing the ability to Inactive makes the indicator start hidden; the timer is not cleared
    /// here and is only reloaded while the ability reports Activating.
    /// </summary>
    public void Activate()
    {
        b_isEnabled = true;
        if (m_ability != null)
        {
            if (m_ability.Status != eAbilityStatus.Inactive)
            {
                m_ability.Status = eAbilityStatus.Inactive;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Found by name in the scene; Update needs it to hide the ability name when a timed effect
        // ends.
        m_notiMgr = GameObject.Find("NotificationManager").GetComponent<NotificationManager>();

        m_bar = transform.Find("ability_bar/bar").GetComponent<CircularBarFill >();
        // Every child is hidden at start, so the indicator stays invisible until the ability first
        // becomes Active.
        for (int i = 0; i < transform.childCount; ++i)
        {
            m_childs[i] = transform.GetChild(i).gameObject;
            m_childs[i].SetActive(false);
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if (!b_isEnabled)
        {
            return;
        }

        if (m_ability != null)
        {
            // Reloaded on each frame the ability stays Activating, so the countdown starts from
            // the full EffectDuration once it turns Active.
            if (m_ability.Status == eAbilityStatus.Activating)
            {
                m_effectTimer = m_ability.EffectDuration;
            }

            if (m_ability.Status == eAbilityStatus.Active)
            {
                if (m_childs[0].activeSelf == false)
                {
                    m_childs[0].SetActive(true);
                    m_childs[1].SetActive(true);
                }

                // A positive timer means a timed effect; a zero timer skips both the countdown and
                // ProcessAbilityEffect.
                if (m_effectTimer > 0)
                {
                    m_effectTimer -= Time.deltaTime;
                    if (m_effectTimer <= 0)
                    {
                        m_effectTimer = 0;
                        // Setting Inactive here also makes the check below hide the children in
                        // this same frame.
                        m_ability.Status = eAbilityStatus.Inactive;

                        // Recover from Stun
                        if (m_ability.AbilityType == eRobotAbility.Stun || m_ability.AbilityType == eRobotAbility.FrostBite)
                        {
                            // Only an opponent still in "stun" is moved back to "stance", so a
                            // different state entered meanwhile is left alone.
                            if (RobotSM.OpponentSM.StateName == "stun")
                            {
                                RobotSM.OpponentSM.SetState("stance", 0.1f);
                            }
                        }
                        // Cleared for every ability type, not only the stun kinds.
                        RobotSM.OpponentSM.StunStateActive = false;
                        m_notiMgr.HideAbilityName(RobotSM.UnitType);
                    }
                    else
                    {
                        ProcessAbilityEffect();
                    }
                    // Both values are scaled by 100 so the integer bar keeps hundredths of a
                    // second; EffectDuration 3 with 1.25 s left gives max 300 and current 125.
                    m_bar.MaxNumber = System.Convert.ToInt32(m_ability.EffectDuration * 100);
                    m_bar.CurrentNumber = System.Convert.ToInt32(m_effectTimer * 100);
                }
                else
                {
                    // Without a running timer the bar shows BalanceCount out of EffectCount.
                    m_bar.MaxNumber = m_ability.EffectCount;
				    m_bar.CurrentNumber = m_ability.BalanceCount;
                }
            }

            if (m_ability.Status == eAbilityStatus.Inactive)
            {
                if (m_childs[0].activeSelf)
                {
                    m_childs[0].SetActive(false);
                    m_childs[1].SetActive(false);
                }
            }
        }
    }

    //-----------------------------------------------------------
    // Ability effect whether the player under the effect
    //-----------------------------------------------------------
    private void ProcessAbilityEffect()
    {
        if (m_ability.Status != eAbilityStatus.Active)
        {
            return;
        }

        switch (m_ability.AbilityType)
        {
            case eRobotAbility.Stun: HandleStun(); break;
            case eRobotAbility.AutoRepair: HandleAutoRepair(); break;
            case eRobotAbility.Corrosion: HandleCorrosion(); break;
            // FrostBite shares the stun handling, and Update likewise releases the opponent from
            // "stun" when it ends.
            case eRobotAbility.FrostBite: HandleStun(); break;
            default: break;
        }
    }

    //-----------------------------------------------------------
    // Handle for Stun
    //-----------------------------------------------------------
    private void HandleStun()
    {
        // An active Immunity in either of the opponent's two ability slots blocks the stun.
        if (RobotSM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && 
            RobotSM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
        {
            return;
        }

        if (RobotSM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && 
            RobotSM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity)
        {
            return;
        }

        // SetState is called on every frame these conditions hold, but never interrupts a special
        // move, reaction, death or "getup".
        if (!RobotSM.OpponentSM.IsInSpecialMove 
            && !RobotSM.OpponentSM.IsInReaction 
            && !RobotSM.OpponentSM.IsInDeath
            && RobotSM.OpponentSM.StateName != "getup")
        {
            RobotSM.OpponentSM.SetState("stun", 0.1f);
        }
    }

    //-----------------------------------------------------------
    // Handle for Auto repair
    //-----------------------------------------------------------
    private void HandleAutoRepair()
    {
        // EffectPercentage is scaled by frame time, so the amount per second is EffectPercentage;
        // with 5 and a 0.02 s frame this passes 0.1.
        RobotSM.HealthMgr.RegenerateHealth(m_ability.EffectPercentage * Time.deltaTime);         
    }    

    //-----------------------------------------------------------
    // Handle for Corrosive
    //-----------------------------------------------------------
    private void HandleCorrosion()
    {
        if (RobotSM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active && 
            RobotSM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Immunity)
        {
            return;
        }

        if (RobotSM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active && 
            RobotSM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Immunity)
        {
            return;
        }
        // Damage per second is EffectPercentage as a fraction of the opponent's MaxHealth; 0.02 of
        // 1000 is 20 per second, about 0.32 on a 0.016 s frame.
        RobotSM.ReduceOpponentHealth(m_ability.EffectPercentage * Time.deltaTime * RobotSM.OpponentSM.HealthMgr.MaxHealth);        
    }

}
