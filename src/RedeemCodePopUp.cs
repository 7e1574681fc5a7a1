/*
 * Runs a popup where the player enters a redeem code, and where two social buttons each grant gems
 * once. GetAllHandler, called from Awake, looks up the child widgets by path and binds their click
 * handlers. ShowScreen then resets the input, fills in the reward labels and hides any social
 * button already used. The OK handler rejects empty or locally used codes and checks the network.
 * It then starts CheckCodeValidity, which downloads the code list into redeemcodePairs, matches
 * the entered code and grants gems or a robot. Each granted code is saved in CustomPlayerPref
 * under the Key_UsedRedeemCode prefix, so later attempts with it are refused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RedeemCodePopUp : PopupBase, IMenuScreen
{
    /// <summary>
    /// Code-to-reward table, keyed by the trimmed code as written in the downloaded file. It stays
    /// filled for the life of this component, so the list is only downloaded while the table is
    /// empty.
    /// </summary>
    Dictionary<string, string> redeemcodePairs = new Dictionary<string, string>();

    /// <summary>
    /// Prefix of the per-code preference key, joined with the lowercased, trimmed code; e.g.
    /// entering " Gift " records Key_UsedRedeemCode + "gift".
    /// </summary>
    const string Key_UsedRedeemCode = "UsedRedeemCode_";

    /// <summary>
    /// Source of the code list; CheckCodeValidity reads each line as a code and a reward separated
    /// by '~'.
    /// </summary>
    string m_redeemCodeURL = "https://downloads.example/redeemcode/redeemcode.txt";

    /// <summary>
    /// Bound to the same close handler as the close button, so tapping it also dismisses the popup.
    /// </summary>
    UIButton m_trans;
    UIButton m_closeButton;
    UIButton m_okButton;

    UIButton m_fbLikeButton;
    UIButton m_twitterFollowButton;

    SpriteText m_fbLikeGemsReward;
    SpriteText m_twitterFollowGemsReward;

    /// <summary>
    /// Read when OK is pressed and read again after the download finishes; nearly every outcome
    /// clears it.
    /// </summary>
    UITextField m_enteredRedeemCode;

    string m_lastEnteredRedeemCode;

    #region Unity Callback
    protected override void Awake()
    {
        base.Awake();
        // Must run in Awake so the widget fields and their handlers exist before ShowScreen or any
        // button press uses them.
        GetAllHandler();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region IMenu

    /// <summary>
    /// Each widget is found by a fixed path under this transform. If a child is renamed or moved,
    /// Find returns null and the GetComponent call on it throws.
    /// </summary>
    public void GetAllHandler()
    {
        base.GetAllHandler();
        m_fbLikeGemsReward = transform.Find("redeemcode/share/facebook_like_btn/gems_reward").GetComponent<SpriteText>();
        m_twitterFollowGemsReward = transform.Find("redeemcode/share/tweet_follow_button/gems_reward").GetComponent<SpriteText>();
        m_enteredRedeemCode = transform.Find("redeemcode/code/enter_code_area").GetComponent<UITextField>();

        m_trans = transform.Find("redeemcode/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("redeemcode/bg/close_button").GetComponent<UIButton>();
        m_okButton = transform.Find("redeemcode/code/redeem_btn").GetComponent<UIButton>();
        
        m_fbLikeButton = transform.Find("redeemcode/share/facebook_like_btn").GetComponent<UIButton>();
        m_twitterFollowButton = transform.Find("redeemcode/share/tweet_follow_button").GetComponent<UIButton>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_okButton.SetValueChangedDelegate(OKButtonDelegate);
        
        m_fbLikeButton.SetValueChangedDelegate(FacebookLikeDelegate);
        m_twitterFollowButton.SetValueChangedDelegate(TwitterFollowDelegate);
    }

    /// <summary>
    /// Runs each time the popup opens. It clears leftover input and rebuilds both reward labels
    /// from the localized free_gems_reward format, using the current reward amounts.
    /// </summary>
    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
        m_enteredRedeemCode.Text = string.Empty;
        m_fbLikeGemsReward.Text = string.Format(GetTextById("free_gems_reward"), "‰ " + FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.FB_LIKE));
        m_twitterFollowGemsReward.Text = string.Format(GetTextById("free_gems_reward"), "‰ " + FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.TWITTER_FOLLOW));

        // Nothing in this class turns these buttons back on, so once a reward flag is set the
        // button stays hidden.
        if (FreeGemsManager.Instance.PlayerLikeOnFacebook)
            m_fbLikeButton.gameObject.SetActive(false);

        if (FreeGemsManager.Instance.PlayerFollowOnTwitter)
            m_twitterFollowButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates the whole popup object after the base hide and always reports success.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);
        gameObject.SetActive(false);
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    /// <summary>
    /// Calls the base and then returns an empty name.
    /// </summary>
    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }

    #endregion

    /// <summary>
    /// Closes through the menu controller rather than calling HideScreen directly. The Count check
    /// skips the sound lookup while the SFX table is still empty.
    /// </summary>
    void CloseButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.HideMiniPopupScreen();

        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);
    }

    void OKButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);

        // Normalized the same way as in CheckCodeValidity and in the used-code key, so "ABC " and
        // "abc" count as the same code.
        string checkCode = m_enteredRedeemCode.Text.ToLower().Trim();

        if (string.IsNullOrEmpty(checkCode))
        {
            RedeemCodeErrorMessage();
            return;
        }

        // A code already recorded on this device is refused before any network request is made.
        if (CustomPlayerPref.HasKey(Key_UsedRedeemCode + checkCode))
        {
            RedeemCodeErrorMessage();
            return;
        }

        // Only carrier data or a local network counts as online. Any other reachability value
        // shows the no-internet popup and clears the input.
        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
           Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            // It shows loading message
            GenericPopup.ShowPopup(string.Empty, GetTextById("please_wait_msg"), string.Empty
                , string.Empty, GenericPopup.PopupType.None, (status) =>
                {
                }, false);
            // Started by its name string, so renaming the method without changing this string
            // stops redemption.
            StartCoroutine("CheckCodeValidity");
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
            m_enteredRedeemCode.Text = string.Empty;
        }
    }

    /// <summary>
    /// Downloads and parses the list only when the table is empty. It then compares the field's
    /// current text with every key, ignoring case, and applies the first match. A matched code ends
    /// in exactly one outcome: gems, an already-owned robot, a new robot, or the error popup.
    /// </summary>
    IEnumerator CheckCodeValidity()
    {
        if (redeemcodePairs.Count <= 0)
        {
            // Start a download of the given URL
            WWW www = new WWW(m_redeemCodeURL);

            // Wait for download to complete
            yield return www;

            // Each line is split on '~' and only the first two parts are kept. E.g. "Gift~50\r"
            // yields key "Gift" and value "50" after Trim. A line with no '~' is skipped, and a
            // repeated code keeps its last value.
            if (www.error == null)
            {
                string[] dataLines = www.text.Split('\n');
                foreach (string dataLine in dataLines)
                {
                    if (!string.IsNullOrEmpty(dataLine))
                    {
                        string[] dataPairs = dataLine.Split('~');
                        if (dataPairs.Length > 1)
                        {
                            redeemcodePairs[dataPairs[0].Trim()] = dataPairs[1].Trim();
                        }
                    }
                }
            }
            else
            {
                // The download's own error text is shown as the message.
                GenericPopup.ShowPopup(GetTextById("error_heading"), www.error
                                      , string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                                      {
                                          if (UISFXHelper.uiSfxDict.Count > 0)
                                              AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                      }, false);
                m_enteredRedeemCode.Text = string.Empty;
            }
        }

        // Check if valid code
        bool codeInvalid = true;
        // After a failed download the table is still empty, so codeInvalid stays true and the
        // invalid-code popup follows.
        if (redeemcodePairs.Count > 0)
        {
            // Re-reads the field after the download instead of reusing the value that
            // OKButtonDelegate checked.
            string enteredRedeemCode = m_enteredRedeemCode.Text.ToLower().Trim();
            foreach (var pair in redeemcodePairs)
            {
                // Keys are lowercased here because the table keeps the casing from the file.
                if (pair.Key.ToLower() == enteredRedeemCode)
                {
                    codeInvalid = false;
                    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2"
                        , "total_tries"
                        , "code_success_total", 1);
                    // The reward value picks the branch. A number means gems, e.g. "50" adds 50
                    // gems; any other value is treated as a robot id.
                    string reward = pair.Value.ToLower();
                    int amount = 0;
                    if (int.TryParse(reward, out amount))
                    {
                        UserData.Instance.BalanceCurrency.AddGems(amount);
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();
                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2"
                            , "gems_redeemed", "gems", amount);
                        GenericPopup.ShowPopup(GetTextById("congratulation_heading"), string.Format(GetTextById("reward_won_gems_msg"), amount)
                                            , string.Empty, "OK", GenericPopup.PopupType.Confirm, (status) =>
                                            {
                                                if (UISFXHelper.uiSfxDict.Count > 0)
                                                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                            }, false);

                        // Recording the lowercased code is what makes OKButtonDelegate refuse it
                        // on the next attempt.
                        CustomPlayerPref.SetInt(Key_UsedRedeemCode + enteredRedeemCode, 1);
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    else if (UserData.Instance.OwnedRobots.Contains(reward))
                    {
                        // An owned robot is not granted again, but the code is still recorded as
                        // used, so it cannot be retried.
                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2"
                            , "robots_already_owned", reward, 0);
                        GenericPopup.ShowPopup(GetTextById("sorry_heading"), string.Format(GetTextById("robot_already_bought_msg"), GetTextById("robot_name_" + reward))
                                            , string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                                            {
                                                if (UISFXHelper.uiSfxDict.Count > 0)
                                                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                            }, false);
                        CustomPlayerPref.SetInt(Key_UsedRedeemCode + enteredRedeemCode, 1);
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    else if (RobotDataReader.Instance.IsRobotInList(reward))
                    {
                        //Buy Robot here
                        UserData.Instance.OwnRobotInRealMoney(reward);
                        MenuControllerObject.UserDataScreenObject.UpdateScreen();

                        // XP is keyed by the part of the id before the first underscore, e.g.
                        // "abc_2" becomes "abc". An id without an underscore is used whole.
                        string robotName = reward;
                        if (robotName.Contains("_"))
                            robotName = robotName.Substring(0, robotName.IndexOf('_'));

						// A true result opens the level-up popup after XP is added.
						if (XPManager.Instance.AddCurrentXP(robotName, true))
                            MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");

                        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("redeem_code_analysis_v2"
                            , "robots_redeemed", reward, 0);
                        GenericPopup.ShowPopup(GetTextById("congratulation_heading"), string.Format(GetTextById("reward_won_robot_msg"), GetTextById("robot_name_" + reward))
                                            , string.Empty, "OK", GenericPopup.PopupType.Confirm, (status) =>
                                            {
                                                if (UISFXHelper.uiSfxDict.Count > 0)
                                                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                            }, false);
                        CustomPlayerPref.SetInt(Key_UsedRedeemCode + enteredRedeemCode, 1);
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    else
                    {
                        // A matched code whose reward is neither a number nor a known robot shows
                        // the error. It is not recorded, so it can be entered again.
                        RedeemCodeErrorMessage();
                        m_enteredRedeemCode.Text = string.Empty;
                    }
                    // Stops at the first matching key, so only one reward is applied per attempt.
                    break;
                }
            }
        }
        if (codeInvalid)
        {
            RedeemCodeErrorMessage();
            m_enteredRedeemCode.Text = string.Empty;
        }
    }

    /// <summary>
    /// Shared invalid-code popup; its button callback only plays the tap sound. The input is also
    /// cleared here, so callers that clear it afterwards just repeat the step.
    /// </summary>
    void RedeemCodeErrorMessage()
    {
        GenericPopup.ShowPopup(GetTextById("error_heading"), GetTextById("invalid_code_msg"),
                              string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                              {
                                  if (UISFXHelper.uiSfxDict.Count > 0)
                                      AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                              }, false);
        m_enteredRedeemCode.Text = string.Empty;
    }

    /// <summary>
    /// The like flow runs only on a reachable network; otherwise the no-internet popup is shown and
    /// no gems are given.
    /// </summary>
    void FacebookLikeDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
           Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            LikeOnFacebook();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"),
                                       string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                                       {
                                           if (UISFXHelper.uiSfxDict.Count > 0)
                                               AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                       }, false);
        }
    }

    /// <summary>
    /// Gives the gems as soon as the page is opened, with no other condition, and then hides the
    /// button.
    /// </summary>
    public void LikeOnFacebook()
    {
        Application.OpenURL("https://facebook.example/game-page");
        int amt = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.FB_LIKE);
        UserData.Instance.BalanceCurrency.AddGems(amt);
        MenuControllerObject.UserDataScreenObject.UpdateScreen();

        // This flag is what ShowScreen reads to keep the button hidden on later openings.
        FreeGemsManager.Instance.PlayerLikeOnFacebook = true;
        m_fbLikeButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same reachability gate as the like handler, leading to FollowOnTwitter when online.
    /// </summary>
    void TwitterFollowDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);

        if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
           Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            FollowOnTwitter();
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"),
                                       string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                                       {
                                           if (UISFXHelper.uiSfxDict.Count > 0)
                                               AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                       }, false);
        }
    }

    /// <summary>
    /// Gives the follow reward as soon as the page is opened, then hides the button.
    /// </summary>
    public void FollowOnTwitter()
    {
        Application.OpenURL("https://twitter.example/game-page");
        int amt = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.TWITTER_FOLLOW);
        UserData.Instance.BalanceCurrency.AddGems(amt);
        MenuControllerObject.UserDataScreenObject.UpdateScreen();

        // ShowScreen reads this flag to keep the follow button hidden on later openings.
        FreeGemsManager.Instance.PlayerFollowOnTwitter = true;
        m_twitterFollowButton.gameObject.SetActive(false);
    }
}
