/*
 * A map node for one restriction fight. NodeNumber must be set before SetBasicData, which uses it
 * to pick this node's required robot, image and progress. The image is a gem reward when the "_se"
 * robot is owned and its reward flag is still 0, and the robot's card otherwise. Tapping the node
 * stores the selection in Globals and opens "EventRewardScreen".
 */
using System;
using UnityEngine;

public class RestrictionNode : MenuBaseScreen
{
    public int NodeNumber
    {
        get
        {
            return m_iNodeNumber;
        }
        set
        {
            m_iNodeNumber = value;
        }
    }

    private int m_iNodeNumber;
    private string m_robotName;

    private UIProgressBar m_fightProgressBar;
    private UIButton m_fightNodeBtn;
    private UIButton m_winTag;

    public void SetBasicData(ref RestrictionModeManager restrictionManager)
    {
        // The "_se" suffix is added here, so ownership, the "_reward" preference key and the card
        // texture paths all use the suffixed name.
        m_robotName = restrictionManager.ConditionList[m_iNodeNumber].RobotName + "_se";

        GameObject robotImage = transform.Find("robot_image").gameObject;
        if ((UserData.Instance.OwnedRobots.Contains(m_robotName)) && (CustomPlayerPref.GetInt(m_robotName + "_reward", 0) == 0))
        {
            robotImage.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("event_reward/gem_event_reward");
            robotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("event_reward/gem_event_reward_Alpha"));
        }
        else
        {
            robotImage.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_card/" + m_robotName);
            robotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_card/" + m_robotName + "_Alpha"));
        }

        m_fightNodeBtn = GetComponent<UIButton>();
        m_fightNodeBtn.SetValueChangedDelegate(RestrictedRobotFightDelegate);

        m_fightProgressBar = transform.Find("fight_bar").GetComponent<UIProgressBar>();
        // Progress is completed fights over total fights, cast to float so that 3 of 10 gives 0.3
        // instead of integer 0.
        m_fightProgressBar.Value = (float)restrictionManager.CurrentFightNumberList[m_iNodeNumber] / restrictionManager.FightsDataList[m_iNodeNumber].TotalFights;
    }

    public void UpdateData(ref RestrictionModeManager restrictionManager)
    {
        // Recomputes the same ratio as SetBasicData after the manager's counts change.
        m_fightProgressBar.Value = (float)restrictionManager.CurrentFightNumberList[m_iNodeNumber] / restrictionManager.FightsDataList[m_iNodeNumber].TotalFights;
    }

    private void RestrictedRobotFightDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict[UISFXHelper.eUISfx._UI_MENU.ToString()], Globals.SFXVol, false);
        }

        // Records this node's vertical position and index, and marks the fight category, before
        // the popup opens.
        Globals.LastRestrictionFightPositionY = base.transform.localPosition.y;
        Globals.SelectedRestrictionFight = NodeNumber;
        Globals.FightCategory = eFightCategory.RESTRICTION_FIGHT;
        MenuControllerObject.ShowPopupScreen("EventRewardScreen");
    }

    public void DisableButton()
    {
        // Depends on SetBasicData having set m_fightNodeBtn; the "win_tag" child's button is
        // disabled as well.
        m_fightNodeBtn.controlIsEnabled = false;
        Transform winTag = transform.Find("win_tag");
        winTag.GetComponent<UIButton>().controlIsEnabled = false;
    }
}
