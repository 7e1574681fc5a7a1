/*
 * Popup for the seven-day login reward and the daily fight-bonus progress. Start fills each
 * threshold and bonus label from DailyRewardManager's bonus list. ShowScreen labels each day slot,
 * swaps gray and colored gift backgrounds by moving them between layers, and sets the fight
 * progress bar. If today's reward is still marked not given, it marks it given, then credits gold
 * from the data asset or, on the last day, a random gem, card or robot reward. It then posts an
 * analytics event and opens the collect popup half a second later. Closing only hides this popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardPopUp : PopupBase, IMenuScreen {
    private UIButton m_trans;
    private UIButton m_closeButton;

    private UIProgressBar m_fightPlayedBar;

    public List<GameObject> dailyRewardList;

    public List<SpriteText> m_fightPlayedList;
    public List<SpriteText> m_bonusList;

	// Use this for initialization
	private void Awake () {
        base.Awake();
        GetAllHandler();
	}

    // Use this for initialization
    private void Start () {
        base.Start();
        // The loop runs over the manager's three bonus tiers, so m_fightPlayedList and
        // m_bonusList, set in the inspector, each need at least three entries or indexing throws.
        for (int i = 0; i < DailyRewardManager.Instance.DailyBonusList.Count; i++) {
            m_fightPlayedList[i].Text = DailyRewardManager.Instance.DailyBonusList[i].Fights.ToString();
            m_bonusList[i].Text = "‰ " + DailyRewardManager.Instance.DailyBonusList [i].BonusGems;
        }
	}

    // Update is called once per frame
	private void Update () {
        base.Update();

	}
    /// <summary>
    /// Get all the required game object and its component
    /// </summary>
    public void GetAllHandler() {
        base.GetAllHandler();
        // The background and the close button share one handler, so both close the popup the same
        // way.
        m_trans = base.transform.Find("dailyReward/bg/trans").GetComponent<UIButton>();
        m_closeButton = base.transform.Find("dailyReward/bg/close_button").GetComponent<UIButton>();
        m_fightPlayedBar = base.transform.Find("dailyReward/activity/fight_played_bar").GetComponent<UIProgressBar>();
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate); ;
    }

    #region Screen Methods

    public void ShowScreen(bool immidiate = false) {
        base.ShowScreen(immidiate);
        // set the text of local reward
        for (int i = 0; i < dailyRewardList.Count; i++) {
            (dailyRewardList[i].transform.Find("day_text") as Transform).GetComponent<SpriteText>().Text = string.Format(GetTextById("day_text"), (i+1));
            // Every slot but the last shows the amount at the same index of dailyDataList, so that
            // list needs at least dailyRewardList.Count - 1 entries; the last slot shows localized
            // text because its reward is drawn at random.
            if (i < dailyRewardList.Count - 1) {
                (dailyRewardList[i].transform.Find("amount") as Transform).GetComponent<SpriteText>().Text = "∞ " + DailyRewardManager.Instance.DailyRewardDataObject.dailyDataList[i].reward;
            } else {
                (dailyRewardList[i].transform.Find("amount") as Transform).GetComponent<SpriteText>().Text = GetTextById("day7_reward_text");
            }
            // change the gift bg color 
            // compare it with days
            if(i < DailyRewardManager.Instance.DailyRewardDay)
            {
                // Slots with an index below DailyRewardDay get the gray background; with
                // DailyRewardDay 3, slots 0 to 2 (days 1 to 3) turn gray and days 4 onward stay
                // colored.
                ChangeLayersRecursively(dailyRewardList[i].transform.Find("gift_bg_gray"), "GUI");
                ChangeLayersRecursively(dailyRewardList[i].transform.Find("gift_bg"), "HideGUI");
            } else
            {
                ChangeLayersRecursively(dailyRewardList[i].transform.Find("gift_bg_gray"), "HideGUI");
                ChangeLayersRecursively(dailyRewardList[i].transform.Find("gift_bg"), "GUI");
            }
        }

        (dailyRewardList[dailyRewardList.Count - 1].transform.Find("day_text") as Transform).GetComponent<SpriteText>().Text = string.Format(GetTextById("day_text"), dailyRewardList.Count);
        //update the fills in progress bar between 0 to 1
        m_fightPlayedBar.Value = (float) DailyRewardManager.Instance.DailyWinFightCounts/(float) DailyRewardManager.Instance.TotalBonusFights;

        //if the reward of the day has not been given yet
        if (DailyRewardManager.Instance.RewardGivenStatus == eRewardGivenStatus.NO) {
            //assume we give out reward and set it accordingly
            DailyRewardManager.Instance.RewardGivenStatus = eRewardGivenStatus.YES;

            //for each UI pop up we can collect the reward from daily reward
            eDailyReward rewardType;
            string rewardValue;
            //if it is last day in roullete
            if (DailyRewardManager.Instance.DailyRewardDay == DailyRewardManager.MaxDailyRewardDays) {
                //get the random reward for last day
                DailyRewardManager.Instance.GetRandomReward(out rewardType, out rewardValue);

                // GetRandomReward only returns GEMS, RESEARCH_CARD or ROBOT, and its gem values
                // are the numeric strings "200", "500" or "1000", so int.Parse here reads a
                // number.
                switch (rewardType) {
                    case eDailyReward.GEMS:
                        UserData.Instance.BalanceCurrency.AddGems(int.Parse(rewardValue));
                        break;
                    case eDailyReward.RESEARCH_CARD:
                        SupportCardManager.Instance.OwnCardInRealMoney(rewardValue);
                        break;
                    case eDailyReward.ROBOT:
                        UserData.Instance.OwnRobotInRealMoney(rewardValue, false);
                        break;
                }
                // The collect popup is told the drawn reward so it can display it; earlier days
                // pass nothing to it.
                MenuControllerObject.DailyRewardCollectPopUp.SetLastDayReward(rewardType, rewardValue);
            } else {
                rewardType = eDailyReward.GOLD;
                // DailyRewardDay counts from 1, so day 3 reads dailyDataList[2], and that reward
                // string is parsed as a gold amount.
                rewardValue = DailyRewardManager.Instance.DailyRewardDataObject.dailyDataList[DailyRewardManager.Instance.DailyRewardDay - 1].reward;

                UserData.Instance.BalanceCurrency.AddGold(int.Parse(rewardValue));
            }
            // custom event for analytics
            if (DailyRewardManager.Instance.DailyRewardDay <= DailyRewardManager.MaxDailyRewardDays) {                
                // The event records the day number, the reward type name and the reward value.
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("daily_login_bonus_v2", DailyRewardManager.Instance.DailyRewardDay.ToString(), rewardType.ToString(), rewardValue, 0);
            }

            // The collect popup is opened by method name after half a second, and only on the
            // showing that hands out the day's reward.
            Invoke("ShowCollectRewardScreen", 0.5f);
        }
    }

    public bool HideScreen(bool immidiate = false) {
        base.HideScreen(immidiate);
        return true;
    }

    public void UpdateScreen() {
        base.UpdateScreen();
    }

    public string BackScreenName() {
        base.BackScreenName();
        return string.Empty;
    }
    #endregion

    #region Button Event Method

    /// <summary>
    /// close the pop up screen
    /// </summary>
    /// <param name="obj"></param>
    private void CloseButtonDelegate(IUIObject obj) {
        if(UISFXHelper.uiSfxDict.Count>0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        // This hides the regular popup screen, whereas the collect popup hides the mini popup
        // screen.
        MenuControllerObject.HidePopupScreen();
    }
    #endregion

    private void ShowCollectRewardScreen() {
        MenuControllerObject.ShowMiniPopupScreen("DailyRewardCollectPopup");
    }

    void ChangeLayersRecursively(Transform trans , string layerName)
    {
        // The layer is set on this transform and then on every descendant, so a whole gift
        // background subtree shows or hides together.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform tm in trans)
        {
            ChangeLayersRecursively(tm, layerName);
        }
    }
}
