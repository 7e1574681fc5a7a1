/*
 * Runs a two-stage rating prompt popup. Awake finds the child buttons and labels and wires their
 * click handlers. ShowScreen then uses OnlineFeatures to pick the stage: a yes/no question first,
 * or straight to the rate/later stage with an optional gem reward line. Yes turns the popup into
 * the rate stage and sets showingRateUs, which the close handler reads to choose its analytics
 * label. Every exit handler posts a "rate_us_v2" event keyed by progression node and then hides
 * the popup through MenuControllerObject.
 */
using UnityEngine;

public class RateUsPopUp : PopupBase, IMenuScreen
{
    UIButton m_trans;
    UIButton m_closeButton;
    UIButton m_laterButton;
    UIButton m_rateUsButton;

    UIButton m_noButton;
    UIButton m_yesButton;

    SpriteText m_rateUsMsg;
    SpriteText m_rateUsRewardMsg;

    /// <summary>
    /// Only YesButtonDelegate sets this, when the question stage becomes the rate stage.
    /// CloseButtonDelegate reads it to log "rate_us_later" instead of "cancel_like_game_popup".
    /// </summary>
    bool showingRateUs = false;

    #region Unity Callback
    /// <summary>
    /// The lookups and click handlers are set up here, so they exist before ShowScreen toggles any
    /// of them.
    /// </summary>
    void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
    #endregion

    #region IMenu

    /// <summary>
    /// The paths are relative to this object. If a child is renamed, Find returns null and the
    /// GetComponent call on that line throws.
    /// </summary>
    public void GetAllHandler()
    {
        base.GetAllHandler();
        m_trans = transform.Find("rateus/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("rateus/bg/close_button").GetComponent<UIButton>();
        m_laterButton = transform.Find("rateus/later_button").GetComponent<UIButton>();
        m_rateUsButton = transform.Find("rateus/rateus_button").GetComponent<UIButton>();

        m_noButton = transform.Find("rateus/no_button").GetComponent<UIButton>();
        m_yesButton = transform.Find("rateus/yes_button").GetComponent<UIButton>();

        m_rateUsMsg = transform.Find("rateus/rate_us_msg_2").GetComponent<SpriteText>();
        m_rateUsRewardMsg = transform.Find("rateus/rate_us_reward_msg").GetComponent<SpriteText>();

        // The background, close and later buttons share one handler, so a tap on any of them
        // counts as a dismissal.
        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_laterButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_rateUsButton.SetValueChangedDelegate(RateUsButtonDelegate);
        m_noButton.SetValueChangedDelegate(NoButtonDelegate);
        m_yesButton.SetValueChangedDelegate(YesButtonDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        // With confirmation off, the popup opens directly in the rate stage, the same layout
        // YesButtonDelegate builds. Otherwise it starts with the yes/no question.
        if (OnlineFeatures.IsRateUsConfirmDisabled)
        {
            m_laterButton.gameObject.SetActive(true);
            m_rateUsButton.gameObject.SetActive(true);
            m_rateUsMsg.Text = GetTextById("rate_us_msg_2");
            m_noButton.gameObject.SetActive(false);
            m_yesButton.gameObject.SetActive(false);

            if (OnlineFeatures.IsRateUsRewardAndroidDisabled)
            {
                m_rateUsRewardMsg.gameObject.SetActive(false);
            }
            else
            {
                m_rateUsRewardMsg.gameObject.SetActive(true);
                // The reward amount, followed by a fixed suffix, fills the first placeholder of
                // the format text that OnlineFeatures supplies.
                m_rateUsRewardMsg.Text = string.Format(OnlineFeatures.RateUsMessageTextAndroid, OnlineFeatures.RateUsRewardAndroid.ToString() + " ‰ ");
            }
        }
        else
        {
            m_laterButton.gameObject.SetActive(false);
            m_rateUsButton.gameObject.SetActive(false);
            m_rateUsMsg.Text = GetTextById("rate_us_msg");
            m_noButton.gameObject.SetActive(true);
            m_yesButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Always returns true after the base hide.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    /// <summary>
    /// Always returns an empty string, whatever the base call returns.
    /// </summary>
    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }

    #endregion

    void CloseButtonDelegate(IUIObject obj)
    {
        // The sound plays only once the effect dictionary has entries.
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);

        // The node index is one below the current level, zero-padded to three digits. Level 12
        // gives "league_node_011" and level 1 gives "league_node_000".
        int progression = PlayerProgression.Instance.CurrentProgressionLevel - 1;
        if (showingRateUs)
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("rate_us_v2", "league_node_" + progression.ToString("000"), CustomAnalytics.GET_BOSS_BONUS, "rate_us_later", 0);
        }
        else
        {
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("rate_us_v2", "league_node_" + progression.ToString("000"), CustomAnalytics.GET_BOSS_BONUS, "cancel_like_game_popup", 0);
        }
        MenuControllerObject.HidePopupScreen();
    }

    void RateUsButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);

        // Opening the store page, setting the flag and granting the reward all depend on
        // reachability. When offline, this popup stays open and only the error popup appears.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            Application.OpenURL("market://details?id=com.example.game");
            
            // The player is marked as having rated, and rewarded, as soon as the store page is
            // opened; no finished rating is checked.
            FreeGemsManager.Instance.PlayerRateUsTheGame = true;
            // Gems are granted only when the reward is enabled, and the amount is read from
            // OnlineFeatures at tap time.
            if (!OnlineFeatures.IsRateUsRewardAndroidDisabled)
            {
                int amt = OnlineFeatures.RateUsRewardAndroid;
                UserData.Instance.BalanceCurrency.AddGems(amt);
            }
            int progression = PlayerProgression.Instance.CurrentProgressionLevel - 1;
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("rate_us_v2", "league_node_" + progression.ToString("000"), CustomAnalytics.GET_BOSS_BONUS, "call_rate_us", 0);

            MenuControllerObject.HidePopupScreen();
            
        }
        else
        {
            // It shows error message if there is no internet connection.
            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"),
                                 string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                                 {
                                     if (UISFXHelper.uiSfxDict.Count > 0)
                                         AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                 }, false);
        }
    }

    /// <summary>
    /// Declining sets the same PlayerRateUsTheGame flag that the rate path sets.
    /// </summary>
    void NoButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);

        FreeGemsManager.Instance.PlayerRateUsTheGame = true;

        int progression = PlayerProgression.Instance.CurrentProgressionLevel - 1;
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("rate_us_v2", "league_node_" + progression.ToString("000"), CustomAnalytics.GET_BOSS_BONUS, "dont_like_game", 0);

        MenuControllerObject.HidePopupScreen();
    }

    /// <summary>
    /// Switches the question stage to the rate stage in place, without hiding or reopening the
    /// popup.
    /// </summary>
    void YesButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);

        m_noButton.gameObject.SetActive(false);
        m_yesButton.gameObject.SetActive(false);

        m_laterButton.gameObject.SetActive(true);
        m_rateUsButton.gameObject.SetActive(true);
        m_rateUsMsg.Text = GetTextById("rate_us_msg_2");
        
        if (OnlineFeatures.IsRateUsRewardAndroidDisabled)
        {
            m_rateUsRewardMsg.gameObject.SetActive(false);
        }
        else
        {
            m_rateUsRewardMsg.gameObject.SetActive(true);
            m_rateUsRewardMsg.Text = string.Format(OnlineFeatures.RateUsMessageTextIOS, OnlineFeatures.RateUsRewardAndroid.ToString() + " ‰ ");
        }

        // From this point on, closing the popup is logged as "rate_us_later".
        showingRateUs = true;
    }
}
