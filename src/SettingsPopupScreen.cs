/*
 * Drives the settings popup: on wake it finds each child control by a fixed path under "settings",
 * wires one delegate per button or toggle, and pushes the saved music and sound-effect settings
 * onto their toggles. Showing the popup refreshes the language label and Facebook toggle from
 * current state and may show a banner ad; hiding it removes the banner. Toggle handlers flip
 * values in Globals, update the toggle state and the audio volume for the matching tag, and post a
 * click analytics event. Other buttons open sibling popups, external pages, a purchase restore or
 * device linking, most playing a tap sound first.
 */
using UnityEngine;
using System;

public class SettingsPopupScreen : PopupBase, IMenuScreen
{
    /// <summary>
    /// Background button under "settings/bg", wired to the same close handler as the close button,
    /// so tapping either one dismisses the popup.
    /// </summary>
    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_languageButton;
    private UIButton m_creditsButton;
    private UIButton m_helpButton;
    private UIButton m_privacyPolicyButton;
    private UIButton m_termsServicesButton;
    private UIButton m_restoreButton;
    private UIButton m_linkDeviceButton;
    private SpriteText m_selectedLanguageText;
    private UIStateToggleBtn m_musicToggleButton;
    private UIStateToggleBtn m_sfxToggleButton;
    private	UIStateToggleBtn m_fbToggleButton;

    /// <summary>
    /// One-shot guards for the music, sound-effect and Facebook toggle handlers: each handler's
    /// first call only sets its flag and returns, and only later calls change anything.
    /// </summary>
    bool m_bIsFirstTimeMusicCall = false;
    bool m_bIsFirstTimeSFXCall = false;
    bool m_bIsFirstTimeFBCall = false;
    bool m_bisFirstTimeControllerCall = false;

    #region UNITY_CALLBACKS
    /// <summary>
    /// Calls GetAllHandler here, so controls are looked up and delegates wired once per instance,
    /// before Start and before any ShowScreen call.
    /// </summary>
    private void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    private void Start()
    {
        base.Start();
    }

    private void Update()
    {
        base.Update();
    }

    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Each transform.Find path must match the prefab hierarchy; if Find returns null, the
    /// GetComponent call after it throws and the remaining controls stay unwired.
    /// </summary>
    public void GetAllHandler()
    {
        base.GetAllHandler();
        m_trans = transform.Find("settings/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("settings/bg/close_button").GetComponent<UIButton>();
        m_languageButton = transform.Find("settings/language_btn").GetComponent<UIButton>();
        m_creditsButton = transform.Find("settings/credits_btn").GetComponent<UIButton>();
        m_helpButton = transform.Find("settings/help_btn").GetComponent<UIButton>();
        m_privacyPolicyButton = transform.Find("settings/privacy_policy_btn").GetComponent<UIButton>();
        m_termsServicesButton = transform.Find("settings/terms_services_btn").GetComponent<UIButton>();
        m_selectedLanguageText = transform.Find("settings/language_btn/language_label").GetComponent<SpriteText>();
        m_sfxToggleButton = transform.Find("settings/sfx_toggleBtn").GetComponent<UIStateToggleBtn>();
        m_musicToggleButton = transform.Find("settings/music_toggleBtn").GetComponent<UIStateToggleBtn>();
        m_fbToggleButton = transform.Find("settings/facebook_toggleBtn").GetComponent<UIStateToggleBtn>();
        m_restoreButton =  transform.Find("settings/restore_btn").GetComponent<UIButton>();
        m_linkDeviceButton =  transform.Find("settings/link_device_btn").GetComponent<UIButton>();

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_sfxToggleButton.SetValueChangedDelegate(SFXToggleButtonDelegate);
        m_musicToggleButton.SetValueChangedDelegate(MusicToggleButtonDelegate);
        m_fbToggleButton.SetValueChangedDelegate(FacebookToggleButtonDelegate);
        m_privacyPolicyButton.SetValueChangedDelegate(PrivacyPolicyDelegate);
        m_termsServicesButton.SetValueChangedDelegate(TermsOfServicesDelegate);
        m_restoreButton.SetValueChangedDelegate(RestoreFromStoreDelegate);
        m_linkDeviceButton.SetValueChangedDelegate(LinkDeviceDelegate);

        // The saved music and sound-effect settings are applied here, after the toggles and their
        // delegates are set up.
        SetSavedMusicSetting();
        SetSavedSFXSetting();
        m_languageButton.SetValueChangedDelegate(LanguageButtonDelegate);
        m_creditsButton.SetValueChangedDelegate(CreditsButtonDelegate);
        m_helpButton.SetValueChangedDelegate(HelpButtonDelegate);
    }

    /// <summary>
    /// The label text id is built from the stored language, defaulting to English; for example a
    /// stored "English" becomes the id "selected_language_english".
    /// </summary>
    public void ShowScreen(bool immidiate=false)
    {
        base.ShowScreen(immidiate);
        this.gameObject.SetActive(true);
        string l_lang = CustomPlayerPref.GetString("Selected Language", eLanguages.English.ToString());
        m_selectedLanguageText.Text = GetTextById("selected_language_" + l_lang.ToLower());
        SetFacebookStatus();
        
        // The banner is shown only while non-incentive ads are not disabled; HideScreen removes it
        // with no such check.
        if(!Globals.IsNonIncentiveAdsDisabled)
        {
            CustomHeyzap.ShowBannerAd("");
        }
    }

    /// <summary>
    /// Always reports success to the caller after hiding the banner.
    /// </summary>
    public bool HideScreen(bool immidiate=false)
    {
        base.HideScreen(immidiate);
        CustomHeyzap.HideBannerAd();
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    /// <summary>
    /// Calls the base version but ignores its result and always returns an empty name.
    /// </summary>
    public string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }
    #endregion

    #region PRIVATE_METHODS
    /// <summary>
    /// Hides the popup through the menu controller, then plays the exit sound only when the UI
    /// sound dictionary has entries. Every tap sound in this class is guarded the same way.
    /// </summary>
    private void CloseButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.HidePopupScreen();
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"],Globals.SFXVol,false,"amtag_SFX");
        }
    }

    /// <summary>
    /// After the first call, flips Globals.MusicSetting: enabled goes to off and disabled goes to
    /// on. An "off" or "on" event is posted, and the tap sound plays only when music is switched
    /// on.
    /// </summary>
    private void MusicToggleButtonDelegate(IUIObject obj)
    {
        if (!this.m_bIsFirstTimeMusicCall)
        {
            this.m_bIsFirstTimeMusicCall = true;
            return;
        }
        if (Globals.MusicSetting == eToggle.ENABLED)
        {
            DisableMusic();
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "music", "off", 0);
        }
        else
        {
            EnableMusic();
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "music", "on", 0);
			if(UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
            }
        }
    }

    /// <summary>
    /// Toggle state 0 means music on and state 1 means off. Both methods then reapply
    /// Globals.MusicVol to clips tagged amtag_music.
    /// </summary>
    private void EnableMusic()
    {
        Globals.MusicSetting = eToggle.ENABLED;
        m_musicToggleButton.SetState(0);
        AudioManager.UpdateVolumeForTag("amtag_music",Globals.MusicVol);
    }

    private void DisableMusic()
    {
        Globals.MusicSetting = eToggle.DISABLED;
        m_musicToggleButton.SetState(1);
        AudioManager.UpdateVolumeForTag("amtag_music",Globals.MusicVol);

    }

    /// <summary>
    /// Works like the music handler, but on Globals.SFXSetting and the amtag_SFX tag, with the same
    /// first-call guard and on/off analytics values.
    /// </summary>
    private void SFXToggleButtonDelegate(IUIObject obj)
    {
        if (!this.m_bIsFirstTimeSFXCall)
        {
            this.m_bIsFirstTimeSFXCall = true;
            return;
        }
        if (Globals.SFXSetting == eToggle.ENABLED)
        {
            DisableSFX();
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "sfx", "off", 0);
        }
        else
        {
            EnableSFX();
            CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "sfx", "on", 0);
            if(UISFXHelper.uiSfxDict.Count > 0)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
            }
        }
    }

    /// <summary>
    /// Toggle state 0 means sound effects on and state 1 means off, the same mapping as the music
    /// toggle.
    /// </summary>
    private void EnableSFX()
    {
        Globals.SFXSetting = eToggle.ENABLED;
        m_sfxToggleButton.SetState(0);
        AudioManager.UpdateVolumeForTag("amtag_SFX",Globals.SFXVol);
    }

    private void DisableSFX()
    {
        Globals.SFXSetting = eToggle.DISABLED;
        m_sfxToggleButton.SetState(1);
        AudioManager.UpdateVolumeForTag("amtag_SFX",Globals.SFXVol);
    }

    
    /// <summary>
    /// After the first call, acts only when the device reports a LAN or carrier-data connection. A
    /// valid session is logged out and the toggle reset; otherwise a login is started, and this
    /// method does not set the toggle for it. With no connection, a confirm popup is shown instead.
    /// </summary>
    void FacebookToggleButtonDelegate(IUIObject obj)
    {
        if (!this.m_bIsFirstTimeFBCall)
        {
            this.m_bIsFirstTimeFBCall = true;
            return;
        }
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
        if ((Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) || (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork))
        {
            if (FacebookScript.Instance.IsSessionValid())
            {
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "facebook", "settings_fb_logout", 0);
                FacebookScript.Instance.FacebookLogOut();
                FBLogOut();
            }
            else
            {
                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "settings_screen", "facebook", "settings_fb_login", 0);
                FacebookScript.Instance.FacebookLogin();
            }
        }
        else
        {
            // The popup's confirm callback only plays the tap sound; nothing is retried after the
            // user acknowledges.
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (string status2)=>{
                if(UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
                }
            } , false);
        }
    }

    /// <summary>
    /// Posts a language click event, then opens the language popup by its screen name through the
    /// menu controller.
    /// </summary>
    private void LanguageButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "settings_screen", "language", 0);
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("LanguagePopUp");
    }

    /// <summary>
    /// Opens the credits popup and, unlike the language and help buttons, posts no analytics event.
    /// </summary>
    private void CreditsButtonDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("CreditsPopUp");
    }

    private void HelpButtonDelegate(IUIObject obj)
    {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "settings_screen", "help", 0);
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
        MenuControllerObject.ShowPopupScreen("HelpPopUp");
    }

    /// <summary>
    /// Opens an external policy page in the system browser, with the selected language's name
    /// appended as a query value.
    /// </summary>
    private void PrivacyPolicyDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
        Application.OpenURL("http://www.gamestudio.example/policy.php?lang=" + MenuBaseScreen.SelectedLanguage.ToString());
    }

    /// <summary>
    /// Checks network availability through Utility instead of the reachability test the Facebook
    /// handler uses.
    /// </summary>
    private void RestoreFromStoreDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
		if(!Utility.NetworkAvailability)
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (string status2)=>{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
			} , false);
		}
		else
		{

			// A buttonless "processing" popup is shown while the restore runs.
			GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), string.Empty, string.Empty, GenericPopup.PopupType.None, (string status)=>{ }, false);
	        // The callback passed here shows a success popup and then refreshes the user data
	        // screen so restored items appear.
	        IAPManager.Instance.RestorePurchases(()=>{
				GenericPopup.ShowPopup(MenuBaseScreen.GetTextByTextID("restore_successful"), MenuBaseScreen.GetTextByTextID("restore_successful_msg"), string.Empty, MenuBaseScreen.GetTextByTextID("ok_text"), GenericPopup.PopupType.Confirm, (string status2)=>{
					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
					}
				} , false);
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
			});
		}
     }

    /// <summary>
    /// Opens the terms page in the same way as the policy page, also passing the selected language.
    /// </summary>
    private void TermsOfServicesDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
        Application.OpenURL("http://gamestudio.example/terms.php?lang=" + MenuBaseScreen.SelectedLanguage.ToString());
    }

    /// <summary>
    /// For an authenticated user, the stored "CustomAuthentication" value chooses between a linked
    /// message (value 1) and an error message (any other value, including a missing key, which
    /// reads as 0).
    /// </summary>
    private void LinkDeviceDelegate(IUIObject obj)
    {
        if(UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
        }
        // Check auth state
        if (CustomAuthentication.Instance.IsAuthenticated)
        {
            // Already authenticated
            // Check playerpref, in case we didn't link last time
            if (PlayerPrefs.GetInt("CustomAuthentication") == 1) // linked
                GenericPopup.ShowPopup(GetTextById("link_device_title"), GetTextById("link_device_msg"), "", GetTextById("ok_text"), GenericPopup.PopupType.Ok, null, false);
            else
                GenericPopup.ShowPopup(GetTextById("link_device_title"), GetTextById("device_link_error"), "", GetTextById("ok_text"), GenericPopup.PopupType.Ok, null, false);
        }
        else
        {
            // When not yet authenticated, the confirm button starts authentication, and its result
            // goes to AuthenticationCallback.
            GenericPopup.ShowPopup(GetTextById("link_device_title"), GetTextById("link_device_gps_txt"), "", GetTextById("sign_in_txt"), GenericPopup.PopupType.Confirm, (string status) =>
            {
                CustomAuthentication.Instance.Authenticate(new Action<bool>(this.AuthenticationCallback));
            }, false);
        }
    }

    /// <summary>
    /// Only a failed authentication gives feedback here, the same link error popup as above;
    /// success shows nothing from this method.
    /// </summary>
    private void AuthenticationCallback(bool result)
    {
        if (!result)
        {
            GenericPopup.ShowPopup(GetTextById("link_device_title"), GetTextById("device_link_error"), "", GetTextById("ok_text"), GenericPopup.PopupType.Ok, null, false);
        }
    }

    /// <summary>
    /// Pushes the current global music setting onto the toggle and audio through the same methods
    /// the handler uses, so both paths give the same state.
    /// </summary>
    private void SetSavedMusicSetting()
    {
        if (Globals.MusicSetting == eToggle.ENABLED) { EnableMusic(); }
        else { DisableMusic(); }
    }

    private void SetSavedSFXSetting()
    {
        if (Globals.SFXSetting == eToggle.ENABLED) { EnableSFX(); }
        else { DisableSFX(); }
    }

    /// <summary>
    /// Syncs the Facebook toggle with the current session each time the screen is shown.
    /// </summary>
    private void SetFacebookStatus()
    {
        if (FacebookScript.Instance.IsSessionValid())
            FBLogIn();
        else
            FBLogOut();
    }

    /// <summary>
    /// Facebook toggle state 1 means logged in, the reverse of the audio toggles, where 1 means
    /// off.
    /// </summary>
    public void FBLogIn()
    {
        m_fbToggleButton.SetState(1);
    }

    /// <summary>
    /// Sets state 0 for logged out and refreshes the player name on the user data screen.
    /// </summary>
    private void FBLogOut()
    {
        m_fbToggleButton.SetState(0);
        MenuControllerObject.UserDataScreenObject.SetPlayerName();
    }
    #endregion
}
