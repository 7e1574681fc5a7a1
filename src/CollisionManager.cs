/*
 * Picks the reaction state a robot enters when an opponent's action reaches it. It uses a table
 * mapping each action to a hit reaction and a block reaction, loaded from data/reactions_config in
 * Start. CollisionDetection reads this robot's StateManager and both robots' ability status, sets
 * the chosen state, and reports whether the action landed as more than a block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Manages the collision and impact effect on robots.
/// </summary>
[RequireComponent(typeof(StateManager))]
public class CollisionManager : PlayMotionBehaviour
{
    #region INTERNALSTRUCT

    private struct ReactionStates
    {
        public string HitReaction;
        public string BlockReaction;
    }

    #endregion

    #region INSTANCES

    private StateManager m_mySM;
    private Dictionary<string, ReactionStates> m_reactionOfAction = new Dictionary<string, ReactionStates>();

    #endregion

    #region LIFECYCLE

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        m_mySM = GetComponent<StateManager>();
        LoadReactionOfActionData();
    }

    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region METHODS

    public bool CollisionDetection(string opponentAction)
    {
        bool isHit = false;

        //Special Move wont be blocked
        if (opponentAction.Contains("specialmove"))
        {
            // Special moves bypass every rule below: ChangeVisualProperty(true) is called and
            // false is returned with no state change. False also comes back, with no state change,
            // during activateability and death.
            m_mySM.ChangeVisualProperty(true);
            return isHit;
        }

        //Wont receive impact during the ability activation
        if (m_mySM.StateName == "activateability")
            return isHit;

        //No more impact state at death
        if (m_mySM.StateName == "death")
            return isHit;

        string	reaction;

        // An opponentAction missing from the table throws KeyNotFoundException.
        if (m_mySM.IsInBlock)
        {
            reaction = m_reactionOfAction[opponentAction].BlockReaction;
            
            if (m_mySM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
                m_mySM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.OverPower)
            {
                reaction = m_reactionOfAction[opponentAction].HitReaction;
            }
            else if (m_mySM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active &&
                m_mySM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.OverPower)
            {
                reaction = m_reactionOfAction[opponentAction].HitReaction;
            }
        }
        else
        {
            reaction = m_reactionOfAction[opponentAction].HitReaction;
        }

        // Repeated after the block choice, so an active OverPower on the opponent forces the hit
        // reaction whether or not this robot blocks.
        if (m_mySM.OpponentSM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
            m_mySM.OpponentSM.MyInfo.CommonAbility.AbilityType == eRobotAbility.OverPower)
        {
            reaction = m_reactionOfAction[opponentAction].HitReaction;
        }
        else if (m_mySM.OpponentSM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active &&
            m_mySM.OpponentSM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.OverPower)
        {
            reaction = m_reactionOfAction[opponentAction].HitReaction;
        }
        
        // Checked last, so this robot's own active Evade overrides everything above with the evade
        // state.
        if (m_mySM.MyInfo.CommonAbility.Status == eAbilityStatus.Active &&
            m_mySM.MyInfo.CommonAbility.AbilityType == eRobotAbility.Evade)
        {
            reaction = "evade";
        }
        else if (m_mySM.MyInfo.UniqueAbility.Status == eAbilityStatus.Active &&
           m_mySM.MyInfo.UniqueAbility.AbilityType == eRobotAbility.Evade)
        {
            reaction = "evade";
        }

        if (reaction == "blockreaction")
        {
            // blockreaction gets 0 as the second argument of SetState; every other reaction gets
            // 0.1.
            m_mySM.SetState(reaction, 0f);
        }
        else
        {
            m_mySM.SetState(reaction, 0.1f);
        }
        // True unless the reaction is exactly blockreaction. Blocking an action whose block
        // reaction is blockreaction, with no abilities active, returns false, while evade returns
        // true.
        return reaction != "blockreaction";
    }

    private void LoadReactionOfActionData()
    {
        TextAsset reactionsConfig = (TextAsset)Resources.Load("data/reactions_config", typeof(TextAsset));
        string[] lines = reactionsConfig.text.Split('\n');
        foreach (string row in lines)
        {
            // Rows are action,hit,block, and blank rows or rows starting with '#' are skipped.
            // Fields are used exactly as split, and a repeated action name makes Dictionary.Add
            // throw.
            if (!string.IsNullOrEmpty(row.Trim()) && !row.StartsWith("#"))
            {
                string[] values = row.Split(',');
                ReactionStates data = new ReactionStates();
                data.HitReaction = values[1];
                data.BlockReaction = values[2];
                m_reactionOfAction.Add(values[0], data);
            }
        }
    }

    #endregion
}
