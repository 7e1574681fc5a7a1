/*
 * Drives the menu scene: Awake looks up every screen, popup, camera and fade component by scene
 * object name, and Start hides them all and then opens the first screen based on the category and
 * result of the fight just left. The Show and Hide methods manage four stacked layers: a full
 * screen, a drawer, a popup and a mini popup. Each layer keeps one current IMenuScreen, and
 * ProcessBackButton unwinds these layers from the top down when Escape is pressed.
 * m_bAnyPopupVisible records whether an overlay is up, and IsCameraInteractionPossible reads it.
 * The lower half holds NPC advice logic that picks the cheapest affordable upgrade, support card
 * or random robot deal, plus static currency grants that refresh the top bar and the current
 * screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuController : MenuBaseScreen
{
    /// <summary>
    /// Popup name that ShowResultScreen passes to ShowPopupScreen; it starts as an empty string.
    /// </summary>
    string m_resultScreenToOpen = string.Empty;

    /// <summary>
    /// Orbit camera for the garage. PhotoMode lowers its maxDistance to its minDistance, and
    /// GarageScreen restores it from m_maxCamDistance.
    /// </summary>
    private UltimateOrbitCamera m_garageCamera = null;
    /// <summary>
    /// The three SwitchTo...Camera methods each activate exactly one of this object, m_cardCamera
    /// and the garage camera, and deactivate the other two.
    /// </summary>
    private GameObject m_robotShopCamera = null;
    private GameObject m_cardCamera = null;

    private GarageScreen m_garageScreen = null;
    private MapScreen m_map_Screen = null;

    private PhotoMode m_photoModeScreen = null;
    private UpgradeScreen m_upgradeScreen = null;
    private PvPScreen m_pvpScreen = null;
    private OneTimeDealScreen m_oneTimeDealScreen = null;

    private RobotCardsScreen m_robotCardsScreen = null;
    private SupportCardsScreen m_supportCardsScreen = null;

    private SettingsPopupScreen m_settingsPopupScreen = null;
    private AchievementsPopupScreen m_achievementsPopupScreen = null;

    private StarterPackPopupScreen m_starterPackPopupScreen = null;
    private DynamicRobotPackPopupScreen m_dynamicRobotPopupScreen = null;
    private ChristmasPackPopupScreen m_christmasPackPopupScreen = null;
    private PayoutPopupScreen m_payoutPopupScreen = null;
    private ShopPopupScreen m_ShopPopupScreen = null;
    private LanguagePopUp m_languagePopUp = null;
    private EnergyRefillPopUp m_energyRifillPopUp = null;
    private CreditsPopUp m_creditsPopUp = null;
    private HelpPopUp m_helpPopUp = null;

    private BuffPopupScreen m_buffPopupScreen = null;

    private PhotoSharePopUp m_photoSharePopupScreen = null;
    private LevelUpPopup m_levelUpPopupScreen = null;
    private RateUsPopUp m_rateusPopupScreen = null;
    private FriendTaunt m_friendTauntPopupScreen = null;
    private BuildUpdateInfo m_buildUpdatePopupScreen = null;
    private InAppSuccessPopup m_inAppSuccessPopupScreen = null;
    private DailyRewardCollectionPopUp m_dailyRewardCollectPopUp = null;
    private DailyBonusCollectionPopUp m_dailyBonusCollectionPopUp = null;

    private IntermediatePopup m_intermediatePopup = null;

    private EventRewardScreen m_eventRewardScreen = null;

    private LeagueFightInfoPopupScreen m_leagueFightInfoPopupScreen = null;
    private LeagueFightResultScreen m_leagueFightResultScreen = null;
    private ExhibitionFightPopupScreen m_exhibitionFightPopupScreen = null;
    private ExhibitionFightResultScreen m_exhibitionFightResultScreen = null;
    private QuickFightPopupScreen m_quickFightPopupScreen = null;
    private QuickFightResultScreen m_quickFightResultScreen = null;
    private EventFightInfoPopupScreen m_eventFightPopupScreen = null;
    private EventFightResultScreen m_eventFightResultScreen = null;
    private RestrictionFightInfoPopupScreen m_restrictionFightPopupScreen = null;
    private RestrictedFightResultScreen m_restrictionFightResultScreen = null;
    private SpecialEventFightInfoPopupScreen m_specialEventFightPopupScreen = null;
    private SpecialEventFightResultScreen m_specialEventFightResultScreen = null;
    private PvPFightInfoPopupScreen m_pvpFightInfoPopupScreen = null;
    private PvPFightResultScreen m_pvpFightResultScreen = null;

    private ChampionshipFeedback m_leagueChampionShipFeedback = null;
    private DailyRewardPopUp m_dailyRewardPopupScreen = null;

    private PlayerProfilePopupScreen m_playerProfileScreen = null;
    private LeaderboardPopupScreen m_leaderBoardScreen = null;
    private FightModePopupScreen m_fightModePopup = null;

    private RedeemCodePopUp m_redeemCodePopup = null;
    private MessagesPopupScreen m_messagesPopup = null;
    private GameStopFeedback m_gameStopFeedback = null;
    private SingleDynamicRobotPopupScreen m_singleDynamicRobotPopupScreen = null;
    /// <summary>
    /// Static so that the static GrantGold and GrantGems can refresh the visible screen. Static
    /// fields keep their values across scene loads, so Awake resets this before the new scene's
    /// screens are looked up.
    /// </summary>
    private static IMenuScreen m_currentScreen = null;
    /// <summary>
    /// Drawer layer, set only by ShowDrawerScreen and cleared by HideDrawerScreen.
    /// ProcessBackButton checks it after popups and before the full screen.
    /// </summary>
    private IMenuScreen m_currentDrawer = null;
    /// <summary>
    /// Popup layer. A new popup replaces the old one instead of stacking on it. HidePopupScreen
    /// clears this field only when the popup's HideScreen returns true.
    /// </summary>
    private IMenuScreen m_currentPopupScreen = null;
    /// <summary>
    /// Top overlay layer. Opening a mini popup does not hide the popup below it, so both can be set
    /// at once, and the back button closes this one first.
    /// </summary>
    private IMenuScreen m_currentMiniPopupScreen = null;
    /// <summary>
    /// Set to true by ShowDrawerScreen, ShowMiniPopupScreen, ShowPopupScreen and the first-load
    /// splash fade. The hide methods clear it under their own conditions.
    /// IsCameraInteractionPossible turns this flag into "no camera input".
    /// </summary>
    private bool m_bAnyPopupVisible = false;
    /// <summary>
    /// Name of the last popup opened through ShowPopupScreen, reset to empty by HidePopupScreen.
    /// The shop and player-profile popups store it as the place to return to.
    /// </summary>
    private string m_popupVisible = string.Empty;

    GameNotificationEffect m_fadeOut = null;
    GameNotificationEffect m_fadeIn = null;
    /// <summary>
    /// The garage camera's configured maxDistance, captured in Awake. The GarageScreen case
    /// restores it after PhotoMode has shrunk it.
    /// </summary>
    private float m_maxCamDistance;
    /// <summary>
    /// Stays null when no object with that name exists in the scene. ShowMenuScreen and
    /// HideAllScreens switch it off, and only the MapScreen case switches it on.
    /// </summary>
    Light m_mapDirectionalLight = null;
    private static UserDataScreen m_userDataScreen = null;


    private const int SHOW_RATEUS_FIGHT_COUNT = 2;
    private const int SHOW_RATEUS_FIGHT_HRS = 12;
    /// <summary>
    /// ShowRateUpgradeResearchBuySuggestion considers a robot deal only when FightCountInSession is
    /// greater than this. With 2, that means from the third fight of a session on.
    /// </summary>
    private const int SHOW_DEAL_FIGHT_COUNT = 2;

    /// <summary>
    /// Static, so it survives the scene reload that happens when returning from a fight. When it is
    /// true, Start plays the splash fade and then clears it. The NONE fight category sets it back
    /// to true, so entering the menu without a fight plays the splash again.
    /// </summary>
    private static bool m_isMenuLoadedOnStart = true;
    /// <summary>
    /// GameObject.Find returns only active objects, so every named screen below must be active in
    /// the scene when Awake runs. Start then hides them all through HideAllScreens. Renaming a
    /// scene object breaks the matching lookup here.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        IAPManager.Instance.Init();
        // Both statics are cleared first so that nothing refers to components from a previous load
        // of this scene between here and their reassignment.
        m_userDataScreen = null;
        m_currentScreen = null;
        // Moves this menu's parent to the world origin.
        transform.parent.position = Vector3.zero;
        m_garageCamera = GameObject.Find("GarageCamera").GetComponent<UltimateOrbitCamera>();
        // Saved before any screen changes maxDistance, so the GarageScreen case can restore the
        // scene's configured value.
        m_maxCamDistance = m_garageCamera.maxDistance;

        m_robotShopCamera = GameObject.Find("RobotShopCamera");
        m_cardCamera = GameObject.Find("ShopCamera");

        m_userDataScreen = GameObject.Find("UserDataBar").GetComponent<UserDataScreen>();
        m_garageScreen = GameObject.Find("GarageScreen").GetComponent<GarageScreen>();
        m_photoModeScreen = GameObject.Find("PhotoMode").GetComponent<PhotoMode>();
        m_map_Screen = GameObject.Find("MapScreen").GetComponent<MapScreen>();

        m_upgradeScreen = GameObject.Find("UpgradeScreen").GetComponent<UpgradeScreen>();

        m_pvpScreen = GameObject.Find("PvPScreen").GetComponent<PvPScreen>();

        m_robotCardsScreen = GameObject.Find("RobotCardsScreen").GetComponent<RobotCardsScreen>();
        m_supportCardsScreen = GameObject.Find("SupportCardsScreen").GetComponent<SupportCardsScreen>();

        m_oneTimeDealScreen = GameObject.Find("OneTimeDealScreen").GetComponent<OneTimeDealScreen>();

        m_settingsPopupScreen = GameObject.Find("SettingsPopupScreen").GetComponent<SettingsPopupScreen>();
        m_achievementsPopupScreen = GameObject.Find("AchievementsPopupScreen").GetComponent<AchievementsPopupScreen>();

        m_starterPackPopupScreen = GameObject.Find("StarterPackPopUpScreen").GetComponent<StarterPackPopupScreen>();
        m_dynamicRobotPopupScreen = GameObject.Find("DynamicRobotPackPopUpScreen").GetComponent<DynamicRobotPackPopupScreen>();
        m_christmasPackPopupScreen = GameObject.Find("ChristmasPackPopUpScreen").GetComponent<ChristmasPackPopupScreen>();
        m_payoutPopupScreen = GameObject.Find("PayoutPopupScreen").GetComponent<PayoutPopupScreen>();
        m_ShopPopupScreen = GameObject.Find("ShopPopupScreen").GetComponent<ShopPopupScreen>();
        m_languagePopUp = GameObject.Find("LanguagePopUp").GetComponent<LanguagePopUp>();
        m_energyRifillPopUp = GameObject.Find("EnergyRefillPopUp").GetComponent<EnergyRefillPopUp>();
        m_creditsPopUp = GameObject.Find("CreditsPopup").GetComponent<CreditsPopUp>();
        m_helpPopUp = GameObject.Find("HelpPopUp").GetComponent<HelpPopUp>();

        m_leagueFightInfoPopupScreen = GameObject.Find("LeagueFightInfoPopupScreen").GetComponent<LeagueFightInfoPopupScreen>();
        m_leagueFightResultScreen = GameObject.Find("LeagueFightResultScreen").GetComponent<LeagueFightResultScreen>();

        m_buffPopupScreen = GameObject.Find("BuffPopUpScreen").GetComponent<BuffPopupScreen>();
        m_fightModePopup = GameObject.Find("FightModePopup").GetComponent<FightModePopupScreen>();

        m_inAppSuccessPopupScreen = GameObject.Find("InAppSuccessPopup").GetComponent<InAppSuccessPopup>();
        m_dailyRewardCollectPopUp = GameObject.Find("DailyRewardCollectionPopup").GetComponent<DailyRewardCollectionPopUp>();
        m_dailyBonusCollectionPopUp = GameObject.Find("DailyBonusCollectionPopup").GetComponent<DailyBonusCollectionPopUp>();


        m_playerProfileScreen = GameObject.Find("PlayerProfilePopupScreen").GetComponent<PlayerProfilePopupScreen>();
        m_leaderBoardScreen = GameObject.Find("LeaderboardPopupScreen").GetComponent<LeaderboardPopupScreen>();

        m_exhibitionFightPopupScreen = GameObject.Find("ExhibitionFightPopUpScreen").GetComponent<ExhibitionFightPopupScreen>();
        m_exhibitionFightResultScreen = GameObject.Find("ExhibitionFightResultScreen").GetComponent<ExhibitionFightResultScreen>();

        m_quickFightPopupScreen = GameObject.Find("QuickFightPopupScreen").GetComponent<QuickFightPopupScreen>();
        m_quickFightResultScreen = GameObject.Find("QuickFightResultScreen").GetComponent<QuickFightResultScreen>();

        m_eventFightPopupScreen = GameObject.Find("EventFightInfoPopupScreen").GetComponent<EventFightInfoPopupScreen>();
        m_eventFightResultScreen = GameObject.Find("EventFightResultScreen").GetComponent<EventFightResultScreen>();

        m_specialEventFightPopupScreen = GameObject.Find("SpecialEventFightInfoPopupScreen").GetComponent<SpecialEventFightInfoPopupScreen>();
        m_specialEventFightResultScreen = GameObject.Find("SpecialEventFightResultScreen").GetComponent<SpecialEventFightResultScreen>();

        m_restrictionFightPopupScreen = GameObject.Find("RestrictionFightInfoPopupScreen").GetComponent<RestrictionFightInfoPopupScreen>();
        m_restrictionFightResultScreen = GameObject.Find("RestrictedFightResultScreen").GetComponent<RestrictedFightResultScreen>();

        m_pvpFightInfoPopupScreen = GameObject.Find("PvPFightInfoPopupScreen").GetComponent<PvPFightInfoPopupScreen>();
        m_pvpFightResultScreen = GameObject.Find("PvPFightResultScreen").GetComponent<PvPFightResultScreen>();

        m_redeemCodePopup = GameObject.Find("RedeemCodePopUp").GetComponent<RedeemCodePopUp>();
        m_messagesPopup = GameObject.Find("MessagesPopupScreen").GetComponent<MessagesPopupScreen>();

        m_photoSharePopupScreen = GameObject.Find("PhotoSharePopUp").GetComponent<PhotoSharePopUp>();
        m_levelUpPopupScreen = GameObject.Find("LevelUpPopUp").GetComponent<LevelUpPopup>();

        m_rateusPopupScreen = GameObject.Find("RateUsPopup").GetComponent<RateUsPopUp>();

        m_eventRewardScreen = GameObject.Find("EventRewardScreen").GetComponent<EventRewardScreen>();

        m_friendTauntPopupScreen = GameObject.Find("FriendTaunt").GetComponent<FriendTaunt>();

        m_buildUpdatePopupScreen = GameObject.Find("BuildUpdateInfo").GetComponent<BuildUpdateInfo>();

        m_intermediatePopup = GameObject.Find("IntermediatePopUp").GetComponent<IntermediatePopup>();

        m_leagueChampionShipFeedback = GameObject.Find("LeagueChampionshipFeedback").GetComponent<ChampionshipFeedback>();

        m_dailyRewardPopupScreen = GameObject.Find("DailyRewardPopUpScreen").GetComponent<DailyRewardPopUp>();

        m_gameStopFeedback = GameObject.Find("GameStopFeedback").GetComponent<GameStopFeedback>();

        m_singleDynamicRobotPopupScreen = GameObject.Find("SingleDynamicRobotPopUpScreen").GetComponent<SingleDynamicRobotPopupScreen>();

        // Transform.Find searches only this object's own children, not the whole scene, and it
        // also finds inactive children, unlike GameObject.Find.
        m_fadeIn = transform.Find("fadein").GetComponent<GameNotificationEffect>();
        m_fadeOut = transform.Find("fadeout").GetComponent<GameNotificationEffect>();

        // The map light is optional here; when it is missing, the field keeps its null value.
        GameObject dirLight = GameObject.Find("map_Directional light");
        if (dirLight != null)
        {
            m_mapDirectionalLight = dirLight.GetComponent<Light>();
        }
    }

    /// <summary>
    /// Runs after every Awake. It loads the garage robot, registers social callbacks, hides all
    /// screens, and then picks the first screen and the intro from Globals.FightCategory and
    /// Globals.FightResult.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        GarageScreenObject.LoadRobot();
        // The callback given to SetRequest writes the player's name into the user data bar once
        // the request completes.
        FacebookScript.Instance.SetRequest(() =>
        {
            MenuControllerObject.UserDataScreenObject.SetPlayerName();
        });

        TwitterScript.Instance.SetRequest();
        // All screens are hidden before any ShowMenuScreen call, so exactly one full screen ends
        // up visible after the switch below.
        HideAllScreens();

        // Stays 0 for NONE, which passes a fixed 1.1 to PlayBgMusic. Fight cases overwrite it with
        // the door-opening duration and pass that value instead.
        float introOutroDuration = 0f;

        switch (Globals.FightCategory)
        {
            case eFightCategory.NONE:
                // Background music starts only after NPCManager reports that the player NPC has
                // been shown.
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, 1.1f));

                m_isMenuLoadedOnStart = true;

                // During the FTUE, the INTRO_HIT_LIST stage opens on the map. Every other FTUE
                // stage, and the finished FTUE, opens the garage.
                if (FTUE.Instance.IsFTUEComplete == false)
                {
                    if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST)
                    {
                        ShowMenuScreen("MapScreen");
                    }
                    else
                    {
                        ShowMenuScreen("GarageScreen");
                    }
                }
                else
                {
                    ShowMenuScreen("GarageScreen");
                }
                break;

            // Fight cases share one pattern: start the fade-out, open the door, delay the music by
            // the door's duration, then show the map. A tutorial fight always lands on the map and
            // never shows a result screen.
            case eFightCategory.TUTORIAL_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));
                ShowMenuScreen("MapScreen");
                break;

            case eFightCategory.RESTRICTION_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));
                // A result other than NONE means the fight finished, so its result screen opens.
                // Otherwise the player returns to the map.
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("RestrictionFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;

            case eFightCategory.LEAGUE_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("LeagueFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;

            case eFightCategory.QUICK_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("QuickFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;

            case eFightCategory.EXHIBITION_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("ExhibitionFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;

            case eFightCategory.EVENT_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("EventFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;

            case eFightCategory.SPECIAL_EVENT_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));
                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("SpecialEventFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;

            // PvP follows the same pattern as the other fights, with PvPFightResultScreen as its
            // result screen.
            case eFightCategory.PvP_FIGHT:
                m_fadeOut.Activate(null);
                introOutroDuration = DoorSlider.Instance.OpenTheDoor();
                if (NPCManager.doneShowingPlayerNPC)
                    StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene, introOutroDuration));

                if (Globals.FightResult != eFightResult.NONE)
                {
                    ShowMenuScreen("PvPFightResultScreen");
                }
                else
                {
                    ShowMenuScreen("MapScreen");
                }
                break;

            // Any other category opens no screen, so m_currentScreen stays null as set in Awake.
            default:
                break;
        }


        // On the first entry, the splash stays up behind a fade-in. Its callback hides the splash,
        // clears the overlay flag and fades out, then nudges the camera 0.2 seconds later.
        if (m_isMenuLoadedOnStart)
        {
            // Marking an overlay as visible blocks camera input, through
            // IsCameraInteractionPossible, while the splash is showing.
            m_bAnyPopupVisible = true;
            m_fadeIn.Activate(() =>
            {
                transform.Find("game_splash").gameObject.SetActive(false);
                m_bAnyPopupVisible = false;
                m_fadeOut.Activate(null);

                // Invoke looks StartCameraTransition up by its name string, so renaming that
                // method silently stops the call.
                Invoke("StartCameraTransition", 0.2f);

            });
            m_isMenuLoadedOnStart = false;
        }
        else
        {
            // Returning from a fight skips the splash and refreshes the activity log right away
            // instead.
            transform.Find("game_splash").gameObject.SetActive(false);

            LoadActivityLogData();
        }
    }

    /// <summary>
    /// Delegates to ShowPopupScreen, so the popup layer rules apply: any current popup is replaced
    /// and any mini popup is closed.
    /// </summary>
    private void ShowResultScreen()
    {
        ShowPopupScreen(m_resultScreenToOpen);
    }

    /// <summary>
    /// Gives the orbit camera a zoom velocity of -0.5 once the splash is gone. PhotoMode uses -1
    /// for the same property.
    /// </summary>
    void StartCameraTransition()
    {
        m_garageCamera.zoomVelocity = -0.5f;
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
        // On Android, Unity reports the hardware back button as KeyCode.Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ProcessBackButton();
        }
    }

    /// <summary>
    /// Unity calls this with false when the app resumes, so the activity log is reloaded each time
    /// the player comes back.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        if (!pause)
        {
            LoadActivityLogData();
        }
    }

   /// <summary>
   /// The callback refreshes the user data bar only when the load succeeded and the bar is active
   /// at the time the callback runs.
   /// </summary>
   void LoadActivityLogData()
    {
        ServerCodeWrapper.Instance.LoadActivityLog((status) => {
            if (status
                && UserDataScreenObject != null &&
                m_userDataScreen.gameObject.activeSelf)
            {
                UserDataScreenObject.UpdateScreen();
            }
        });
    }    
    /// <summary>
    /// Handles the back button by closing the topmost thing open. After the FTUE, the order is:
    /// NPC, tag-line editor, generic popup, mini popup, popup, drawer, and finally the full screen.
    /// When nothing is left to close, it asks whether to quit.
    /// </summary>
    private void ProcessBackButton()
    {
        // The button is ignored completely during the robot-purchase animation.
        if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_ANIMATION)
        {
            return;
        }

        HelpBubble.HideBubble();

        // While the FTUE runs, back only closes the NPC or a generic popup. Otherwise it offers
        // the quit prompt, so FTUE screens cannot be left through back navigation.
        if (FTUE.Instance.IsFTUEComplete == false)
        {
            if (NPCManager.IsNPCVisible)
            {
                NPCManager.Instance.CloseButtonDelegate(null);
            }
            else if (GenericPopup.IsAnyPopupVisible)
            {
                // The sound plays only when the UI sound dictionary has entries. The lookup by key
                // happens after that count check.
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                }
                GenericPopup.HidePopup();
            }

            else
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                }
                HelpBubble.HideBubble();

                // Yes/No quit confirmation. Its callback plays a tap sound and calls
                // Application.Quit only when the status string equals "yes".
                GenericPopup.ShowPopup
                    (GetTextById("android_exit_popup_title"),
                     GetTextById("android_exit_popup_msg"),
                     string.Empty, string.Empty, GenericPopup.PopupType.YesNo, (status) =>
                     {
                         if (UISFXHelper.uiSfxDict.Count > 0)
                         {
                             AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                         }
                         if (status == "yes")
                         {
                             Application.Quit();
                         }
                     }, false);
            }

        }

        else
        {
            if (NPCManager.IsNPCVisible)
            {
                NPCManager.Instance.CloseButtonDelegate(null);
            }
            else if (EditTagLinePopup.IsPopupVisible)
            {
                // With an empty PvP display name, back over the tag-line editor offers the quit
                // prompt instead of closing the editor. The editor can be dismissed this way only
                // after a name is set.
                if (string.IsNullOrEmpty(ServerCodeWrapper.Instance.MyPvPProfile.DisplayName))
                {
                    GenericPopup.ShowPopup
                   (GetTextById("android_exit_popup_title"),
                    GetTextById("android_exit_popup_msg"),
                    string.Empty, string.Empty, GenericPopup.PopupType.YesNo, (status) =>
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                        if (status == "yes")
                        {
                            Application.Quit();
                        }
                    }, false);
                }
                else
                {
                    if (UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                    }
                    EditTagLinePopup.HidePopup();
                }
            }
            else if (GenericPopup.IsAnyPopupVisible)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                }
                // Generic popups closed through back use HidePopupUsingBack, while other hide
                // paths in this class call HidePopup.
                GenericPopup.HidePopupUsingBack();
            }
            else if (m_currentMiniPopupScreen != null)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                }
                // The energy refill mini popup cannot be closed by back until its energy tutorial
                // is finished. Until then, back offers the quit prompt.
                if (m_currentMiniPopupScreen == m_energyRifillPopUp)
                {
                    if (m_energyRifillPopUp.IsEnergySystemTutorialFinished == false)
                    {
                        GenericPopup.ShowPopup
                   (GetTextById("android_exit_popup_title"),
                    GetTextById("android_exit_popup_msg"),
                    string.Empty, string.Empty, GenericPopup.PopupType.YesNo, (status) =>
                    {
                        if (UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                        }
                        if (status == "yes")
                        {
                            Application.Quit();
                        }
                    }, false);
                    }
                    else
                    {
                        HideMiniPopupScreen();
                    }
                }
                else
                {
                    HideMiniPopupScreen();
                }
            }
            else if (m_currentPopupScreen != null)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                }
                // The exit sound still plays, but the PvP fight info popup stays open. Back never
                // closes it.
                if (m_currentPopupScreen != m_pvpFightInfoPopupScreen)
                    HidePopupScreen();
            }
            else if (m_currentDrawer != null)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                }
                HideDrawerScreen();
            }
            else if (m_currentScreen != null)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
                }

                // Each listed fight result screen needs two back presses: the first sets a
                // non-zero WaitTime to 0, and the second acts as the Continue button. The quick
                // and exhibition result screens are not listed, so they go through BackScreenName
                // instead.
                if (m_currentScreen == m_leagueFightResultScreen)
                {

                    if (m_leagueFightResultScreen.WaitTime != 0f)
                    {
                        m_leagueFightResultScreen.WaitTime = 0f;
                    }
                    else
                    {
                        m_leagueFightResultScreen.ContinueButton();
                    }
                }
                else if (m_currentScreen == m_eventFightResultScreen)
                {
                    if (m_eventFightResultScreen.WaitTime != 0f)
                    {
                        m_eventFightResultScreen.WaitTime = 0f;
                    }
                    else
                    {
                        m_eventFightResultScreen.ContinueButton();
                    }
                }
                else if (m_currentScreen == m_restrictionFightResultScreen)
                {
                    if (m_restrictionFightResultScreen.WaitTime != 0f)
                    {
                        m_restrictionFightResultScreen.WaitTime = 0f;
                    }
                    else
                    {
                        m_restrictionFightResultScreen.ContinueButton();
                    }
                }
                else if (m_currentScreen == m_specialEventFightResultScreen)
                {
                    if (m_specialEventFightResultScreen.WaitTime != 0f)
                    {
                        m_specialEventFightResultScreen.WaitTime = 0f;
                    }
                    else
                    {
                        m_specialEventFightResultScreen.ContinueButton();
                    }
                }
                else if (m_currentScreen == m_pvpFightResultScreen)
                {
                    if (m_pvpFightResultScreen.WaitTime != 0f)
                    {
                        m_pvpFightResultScreen.WaitTime = 0f;
                    }
                    else
                    { 
                        m_pvpFightResultScreen.ContinueButton();
                    }
                }
                else if (m_currentScreen.BackScreenName() != string.Empty)
                {
                    ShowMenuScreen(m_currentScreen.BackScreenName());
                }
                else
                {
                    // A screen with no back screen is a root, such as the garage or the map, so
                    // back offers to quit the app.
                    GenericPopup.ShowPopup
                        (GetTextById("android_exit_popup_title"),
                         GetTextById("android_exit_popup_msg"),
                         string.Empty, string.Empty, GenericPopup.PopupType.YesNo, (status) =>
                         {
                             if (UISFXHelper.uiSfxDict.Count > 0)
                             {
                                 AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                             }
                             if (status == "yes")
                             {
                                 Application.Quit();
                             }
                         }, false);
                }
            }
        }
    }

    /// <summary>
    /// Unity calls this after a scene loads. Two seconds later, it invokes CallAnyGaragePlacement
    /// by its name string.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        Invoke("CallAnyGaragePlacement", 2f);
    }

    void CallAnyGaragePlacement()
    {
    }

    /// <summary>
    /// The accessors below return the component references that Awake found. They are null before
    /// Awake has run.
    /// </summary>
    public PayoutPopupScreen PayoutScreen
    {
        get
        {
            return m_payoutPopupScreen;
        }
    }

    public FriendTaunt FriendTauntPopUp
    {
        get
        {
            return m_friendTauntPopupScreen;
        }
    }

    public BuildUpdateInfo BuildUpdateInfPopUp
    {
        get
        {
            return m_buildUpdatePopupScreen;
        }
    }

    public IntermediatePopup IntermediateScreen
    {
        get
        {
            return m_intermediatePopup;
        }
    }

    public RobotCardsScreen RobotsCardsScreen
    {
        get
        {
            return m_robotCardsScreen;
        }
    }

    public OneTimeDealScreen OneTimeDealScreen
    {
        get
        {
            return m_oneTimeDealScreen;
        }
    }

    public ChampionshipFeedback LeagueChampionShipFeedback
    {
        get
        {
            return m_leagueChampionShipFeedback;
        }
    }

    public SupportCardsScreen ReserachCardsScreen
    {
        get
        {
            return m_supportCardsScreen;
        }
    }

    public UpgradeScreen UpgradePopUp
    {
        get
        {
            return m_upgradeScreen;
        }
    }

    public PvPScreen PvPScreenObject
    {
        get
        {
            return m_pvpScreen;
        }
    }

    /// <summary>
    /// Returns the static bar reference. LoadActivityLogData checks it for null before use.
    /// </summary>
    public  UserDataScreen UserDataScreenObject
    {
        get
        {
            return m_userDataScreen;
        }
    }

    /// <summary>
    /// Also true while the first-load splash is showing, not only when a drawer, popup or mini
    /// popup is open.
    /// </summary>
    public bool IsAnyPopUpVisible
    {
        get
        {
            return m_bAnyPopupVisible;
        }
    }

    public GarageScreen GarageScreenObject
    {
        get
        {
            return m_garageScreen;
        }
    }
    public LeagueFightInfoPopupScreen LeagueFightInfoPopUp
    {
        get
        {
            return m_leagueFightInfoPopupScreen;
        }
    }

    public LeagueFightResultScreen LeagueFightResultPopUp
    {
        get
        {
            return m_leagueFightResultScreen;
        }
    }

    public EventFightInfoPopupScreen EventFightInfoPopUp
    {
        get
        {
            return m_eventFightPopupScreen;
        }
    }

    public SpecialEventFightInfoPopupScreen SpecialEventPopUp
    {
        get
        {
            return m_specialEventFightPopupScreen;
        }
    }

    public RestrictionFightInfoPopupScreen RestrictionFightInfoPopUp
    {
        get
        {
            return m_restrictionFightPopupScreen;
        }
    }

    public RestrictedFightResultScreen RestrictedFightResultScreen
    {
        get
        {
            return m_restrictionFightResultScreen;
        }
    }

    public EventFightResultScreen EventFightResultPopup
    {
        get
        {
            return m_eventFightResultScreen;
        }
    }

    public SpecialEventFightResultScreen SpecialEventFightResultPopup
    {
        get
        {
            return m_specialEventFightResultScreen;
        }
    }

    public PvPFightInfoPopupScreen PvPFightInfoPopUp
    {
        get
        {
            return m_pvpFightInfoPopupScreen;
        }
    }

    public PvPFightResultScreen PvPFightResultPopUp
    {
        get
        {
            return m_pvpFightResultScreen;
        }
    }

    public StarterPackPopupScreen StarterPackPopUp
    {
        get
        {
            return m_starterPackPopupScreen;
        }
    }

    public DynamicRobotPackPopupScreen DynamicRobotPopUp
    {
        get
        {
            return m_dynamicRobotPopupScreen;
        }
    }

    public SingleDynamicRobotPopupScreen SingleDynamicRobotPopupScreen
    {
        get
        {
            return m_singleDynamicRobotPopupScreen;
        }
    }

    public ChristmasPackPopupScreen ChristmasPackPopUp
    {
        get
        {
            return m_christmasPackPopupScreen;
        }
    }

    public ExhibitionFightPopupScreen ExhibitionFightInfoPopup
    {
        get
        {
            return m_exhibitionFightPopupScreen;
        }
    }

    public ExhibitionFightResultScreen ExhibitionFightResultPopup
    {
        get
        {
            return m_exhibitionFightResultScreen;
        }
    }

    public LevelUpPopup LevelUpPopUp
    {
        get
        {
            return m_levelUpPopupScreen;
        }
    }

    /// <summary>
    /// Backed by the static field, so every instance of this class reports the same screen.
    /// </summary>
    public IMenuScreen CurrentScreen
    {
        get
        {
            return m_currentScreen;
        }
    }

    public IMenuScreen CurrentPopUpScreen
    {
        get
        {
            return m_currentPopupScreen;
        }
    }

    public IMenuScreen CurrentMiniPopUp
    {
        get
        {
            return m_currentMiniPopupScreen;
        }
    }

    public EnergyRefillPopUp EnergyRefillPopup
    {
        get
        {
            return m_energyRifillPopUp;
        }
    }

    public RedeemCodePopUp RedeemPopUp
    {
        get
        {
            return m_redeemCodePopup;
        }
    }

    public MessagesPopupScreen MessagesPopup
    {
        get
        {
            return m_messagesPopup;
        }
    }

    public IMenuScreen CurrentDrawer
    {
        get
        {
            return m_currentDrawer;
        }
    }

    public MapScreen MapScreenObject
    {
        get
        {
            return m_map_Screen;
        }
    }

    public ShopPopupScreen ShopScreen
    {
        get
        {
            return m_ShopPopupScreen;
        }
    }

    public SettingsPopupScreen SettingScreen
    {
        get
        {
            return m_settingsPopupScreen;
        }
    }

    public PhotoSharePopUp PhotoSharePopupScreen
    {
        get
        {
            return m_photoSharePopupScreen;
        }
    }

    public PhotoMode PhotoModeScreen
    {
        get
        {
            return m_photoModeScreen;
        }
    }

    public BuffPopupScreen BuffPopUp
    {
        get
        {
            return m_buffPopupScreen;
        }
    }

    public InAppSuccessPopup InAppSuccessPopUp
    {
        get
        {
            return m_inAppSuccessPopupScreen;
        }
    }

    public DailyRewardCollectionPopUp DailyRewardCollectPopUp
    {
        get
        {
            return m_dailyRewardCollectPopUp;
        }
    }
    public DailyBonusCollectionPopUp DailyBonusCollectPopUp
    {
        get
        {
            return m_dailyBonusCollectionPopUp;
        }
    }

    public PlayerProfilePopupScreen PlayerProfileScreen
    {
        get
        {
            return m_playerProfileScreen;
        }
    }

    public LeaderboardPopupScreen LeaderBoardScreen
    {
        get
        {
            return m_leaderBoardScreen;
        }
    }
    public EventRewardScreen EventRewardPopUp
    {
        get
        {
            return m_eventRewardScreen;
        }
    }

    /// <summary>
    /// The camera responds only on the garage, photo mode and map screens. Any open overlay, NPC,
    /// hit list, generic popup or the BUY_ROBOT_STAGE of the FTUE turns the result back to false.
    /// </summary>
    public bool IsCameraInteractionPossible
    {
        get
        {
            bool isCameraInteractable = false;
            if (m_currentScreen == m_garageScreen || m_currentScreen == m_photoModeScreen || m_currentScreen == m_map_Screen)
            {
                isCameraInteractable = true;
            }

            if (m_bAnyPopupVisible)
            {
                isCameraInteractable = false;
            }

            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
            {
                isCameraInteractable = false;
            }

            if (NPCManager.IsNPCVisible)
            {
                isCameraInteractable = false;
            }

            if (HitList.IsVisible)
            {
                isCameraInteractable = false;
            }
            if (GenericPopup.IsAnyPopupVisible)
            {
                isCameraInteractable = false;
            }
            return isCameraInteractable;
        }
    }


    /// <summary>
    /// Unlike Start, which calls Activate(null), these wrappers let the caller choose whether the
    /// effect object is disabled when it finishes.
    /// </summary>
    public void FadeIn(bool disableOnComplete, System.Action callback)
    {
        m_fadeIn.Activate(disableOnComplete, callback);
    }

    public void FadeOut(bool disableOnComplete, System.Action callback)
    {
        m_fadeOut.Activate(disableOnComplete, callback);
    }

    /// <summary>
    /// Each SwitchTo method activates one of the three cameras and deactivates the other two.
    /// </summary>
    public void SwitchToGarageCamera()
    {
        m_garageCamera.gameObject.SetActive(true);
        m_robotShopCamera.SetActive(false);
        m_cardCamera.SetActive(false);
    }

    public void SwitchToRobotShopCamera()
    {
        m_garageCamera.gameObject.SetActive(false);
        m_robotShopCamera.SetActive(true);
        m_cardCamera.SetActive(false);
    }

    public void SwitchToCardShopCamera()
    {
        m_garageCamera.gameObject.SetActive(false);
        m_robotShopCamera.SetActive(false);
        m_cardCamera.SetActive(true);
    }
    /// <summary>
    /// Switches the full-screen layer. It first hides the old screen and every overlay and turns
    /// off the map light. Then the matching case sets the music volume, user data bar, cameras and
    /// back target. A name with no matching case leaves m_currentScreen pointing at the screen that
    /// was just hidden.
    /// </summary>
    public void ShowMenuScreen(string screenName)
    {
        if (m_currentScreen != null)
        {
            m_currentScreen.HideScreen(false);
        }

        // Order matters here: HidePopupScreen shows the user data bar again unless the old screen
        // is photo mode. Cases further down that hide the bar must therefore run after these
        // calls.
        GenericPopup.HidePopup();
        HideDrawerScreen();
        HideMiniPopupScreen();
        HidePopupScreen();
        m_mapDirectionalLight.enabled = false;

        switch (screenName)
        {
            case "GarageScreen":

                // Returning to the garage ramps the current music clip to the global volume over
                // 1.5 seconds, unless music is disabled or no clip is loaded.
                Globals.MusicVol = Globals.Global_MusicVolume;
                if (AudioManager.acBGMusic != null && Globals.MusicSetting != eToggle.DISABLED)
                {
                    StartCoroutine(AudioManager.UpdateVolumeSmoothlyForClip(AudioManager.acBGMusic.name,
                        Globals.Global_MusicVolume, 1.5f));
                }
                m_currentScreen = m_garageScreen;
                SwitchToGarageCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                // Undoes the reduced maxDistance that PhotoMode sets, using the value captured in
                // Awake.
                m_garageCamera.maxDistance = m_maxCamDistance;
                m_garageCamera.gameObject.SetActive(true);
                break;

            case "PhotoMode":
                m_currentScreen = m_photoModeScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(true);
                // Pins maxDistance to minDistance, so the orbit camera cannot move farther out
                // than its closest distance while in photo mode.
                m_garageCamera.zoomVelocity = -1;
                m_garageCamera.maxDistance = m_garageCamera.minDistance;
                break;

            case "MapScreen":

                // The map uses its own music volume, ramped over 1.5 seconds like the garage.
                Globals.MusicVol = Globals.MapScreen_MusicVolume;
                if (AudioManager.acBGMusic != null && Globals.MusicSetting != eToggle.DISABLED)
                {
                    StartCoroutine(AudioManager.UpdateVolumeSmoothlyForClip(AudioManager.acBGMusic.name,
                        Globals.MapScreen_MusicVolume, 1.5f));
                }
                m_currentScreen = m_map_Screen;
                m_currentScreen.ShowScreen(false);
                m_userDataScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                // Turned off again at the top of the next ShowMenuScreen call, so the light is on
                // only while the map is the current screen.
                m_mapDirectionalLight.enabled = true;
                break;

            // Result screens hide the user data bar and turn off the garage camera.
            case "LeagueFightResultScreen":
                m_currentScreen = m_leagueFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;

            case "EventFightResultScreen":
                m_currentScreen = m_eventFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;

            case "SpecialEventFightResultScreen":
                m_currentScreen = m_specialEventFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;

            case "ExhibitionFightResultScreen":
                m_currentScreen = m_exhibitionFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;

            case "QuickFightResultScreen":
                m_currentScreen = m_quickFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;

            // Unlike the other result screens, this case leaves the garage camera as it was.
            case "RestrictionFightResultScreen":
                m_currentScreen = m_restrictionFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                break;

            case "PvPFightResultScreen":
                m_currentScreen = m_pvpFightResultScreen;
                m_userDataScreen.HideScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;

            case "UpgradeScreen":
                // The back target must be read before m_currentScreen is reassigned. Opening from
                // the map returns to the map; opening from anywhere else returns to the garage.
                if (m_currentScreen == m_map_Screen)
                {
                    m_upgradeScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_upgradeScreen.BackScreen = "GarageScreen";
                }
                m_currentScreen = m_upgradeScreen;
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                // The upgrade screen uses the card shop camera. The robot cards and one-time deal
                // screens use the robot shop camera.
                SwitchToCardShopCamera();
                break;

            case "RobotCardsScreen":

                if (m_currentScreen == m_map_Screen)
                {
                    m_robotCardsScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_robotCardsScreen.BackScreen = "GarageScreen";
                }
                m_currentScreen = m_robotCardsScreen;
                SwitchToRobotShopCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                break;

            case "OneTimeDealScreen":

                if (m_currentScreen == m_map_Screen)
                {
                    m_oneTimeDealScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_oneTimeDealScreen.BackScreen = "GarageScreen";
                }
                m_currentScreen = m_oneTimeDealScreen;
                SwitchToRobotShopCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                break;

            case "SupportCardsScreen":
                if (m_currentScreen == m_map_Screen)
                {
                    m_supportCardsScreen.BackScreen = "MapScreen";
                }
                else
                {
                    m_supportCardsScreen.BackScreen = "GarageScreen";
                }
                m_currentScreen = m_supportCardsScreen;
                SwitchToCardShopCamera();
                m_userDataScreen.ShowScreen(false);
                m_currentScreen.ShowScreen(false);
                break;

            case "PvPScreen":
                m_currentScreen = m_pvpScreen;
                m_currentScreen.ShowScreen(false);
                m_userDataScreen.ShowScreen(false);
                m_garageCamera.gameObject.SetActive(false);
                break;

            default:
                break;
        }

        HelpBubble.HideBubble();
    }

    /// <summary>
    /// Only "IntermediatePopUp" is recognised. Any other name leaves m_currentDrawer as it was
    /// before, and the show call acts on that value.
    /// </summary>
    public void ShowDrawerScreen(string drawerName)
    {
        if (m_currentDrawer != null)
        {
            m_currentDrawer.HideScreen(false);
        }

        switch (drawerName)
        {
            case "IntermediatePopUp":
                m_currentDrawer = m_intermediatePopup;
                break;

            default:
                break;
        }
        m_currentDrawer.ShowScreen(false);
        m_bAnyPopupVisible = true;
        HelpBubble.HideBubble();
    }

    /// <summary>
    /// Clears the overlay flag even when a popup or mini popup is still open.
    /// </summary>
    public void HideDrawerScreen()
    {
        if (m_currentDrawer != null)
        {
            m_currentDrawer.HideScreen(false);
            m_currentDrawer = null;
        }
        m_bAnyPopupVisible = false;
        HelpBubble.HideBubble();
    }

    /// <summary>
    /// Shows an overlay above any open popup without closing that popup. An unrecognised name
    /// leaves the field unchanged, as in ShowDrawerScreen.
    /// </summary>
    public void ShowMiniPopupScreen(string miniPopupScreenName)
    {
        if (m_currentMiniPopupScreen != null)
        {
            m_currentMiniPopupScreen.HideScreen(false);
        }

        switch (miniPopupScreenName)
        {
            case "BuffPopUpScreen":
                m_currentMiniPopupScreen = m_buffPopupScreen;
                break;

            case "InAppSuccessPopUp":
                m_currentMiniPopupScreen = m_inAppSuccessPopupScreen;
                break;

            case "EnergyRefillPopUp":
                m_currentMiniPopupScreen = m_energyRifillPopUp;
                break;

            case "RedeemCodePopUp":
                m_currentMiniPopupScreen = m_redeemCodePopup;
                break;

            case "LevelUpPopup":
                m_currentMiniPopupScreen = m_levelUpPopupScreen;
                break;

            case "DailyRewardCollectPopup":
                m_currentMiniPopupScreen = m_dailyRewardCollectPopUp;
                break;
            case "DailyBonusCollectionPopup":
                m_currentMiniPopupScreen = m_dailyBonusCollectionPopUp;
                break;
            default:
                break;
        }

        m_currentMiniPopupScreen.ShowScreen(false);
        m_bAnyPopupVisible = true;
        HelpBubble.HideBubble();
    }

    /// <summary>
    /// The overlay flag is cleared only when no popup remains. A drawer that is still open does not
    /// keep the flag set here.
    /// </summary>
    public void HideMiniPopupScreen()
    {
        if (m_currentMiniPopupScreen != null)
        {
            m_currentMiniPopupScreen.HideScreen(false);
            m_currentMiniPopupScreen = null;
        }
        if (m_currentPopupScreen == null)
        {
            m_bAnyPopupVisible = false;
        }
    }

    /// <summary>
    /// Swapping one popup for another passes true to both the old popup's HideScreen and the new
    /// popup's ShowScreen. Opening a popup when none is up passes false. An unrecognised name shows
    /// whatever m_currentPopupScreen already held.
    /// </summary>
    public void ShowPopupScreen(string popupScreenName)
    {
        bool swapCameraFlag = false;
        if (m_currentPopupScreen != null)
        {
            swapCameraFlag = true;
            m_currentPopupScreen.HideScreen(swapCameraFlag);
        }

        // Any generic popup and any mini popup are closed first, so the new popup is the top
        // layer.
        GenericPopup.HidePopup();
        HideMiniPopupScreen();

        switch (popupScreenName)
        {
            case "SettingsPopupScreen":
                m_currentPopupScreen = m_settingsPopupScreen;
                break;

            case "AchievementsPopupScreen":
                m_currentPopupScreen = m_achievementsPopupScreen;
                break;

            case "StarterPackPopupScreen":
                m_currentPopupScreen = m_starterPackPopupScreen;
                break;

            case "DynamicRobotPopupScreen":
                m_currentPopupScreen = m_dynamicRobotPopupScreen;
                break;

            case "ChristmasPackPopupScreen":
                m_currentPopupScreen = m_christmasPackPopupScreen;
                break;

            case "PayoutPopupScreen":
                m_currentPopupScreen = m_payoutPopupScreen;
                break;

            case "ShopPopupScreen":
                // Records the popup that was open before the shop so the shop can return to it.
                // Reopening the shop from itself keeps the earlier back target. When no popup was
                // open, m_popupVisible is empty.
                if (m_popupVisible != "ShopPopupScreen")
                {
                    m_ShopPopupScreen.BackToPopupName = m_popupVisible;
                }
                m_currentPopupScreen = m_ShopPopupScreen;
                break;

            case "LanguagePopUp":
                m_currentPopupScreen = m_languagePopUp;
                break;

            case "PhotoSharePopUp":
                m_currentPopupScreen = m_photoSharePopupScreen;
                break;

            case "CreditsPopUp":
                m_currentPopupScreen = m_creditsPopUp;
                // The credits popup is the only popup here that hides the user data bar.
                // HidePopupScreen shows the bar again.
                m_userDataScreen.HideScreen(false);
                break;

            case "HelpPopUp":
                m_currentPopupScreen = m_helpPopUp;
                break;

            case "LeagueFightPopupScreen":
                m_currentPopupScreen = m_leagueFightInfoPopupScreen;
                break;

            case "FightModePopup":
                m_currentPopupScreen = m_fightModePopup;
                break;

            case "ExhibitionFightPopup":
                m_currentPopupScreen = m_exhibitionFightPopupScreen;
                break;

            case "QuickFightPopup":
                m_currentPopupScreen = m_quickFightPopupScreen;
                break;

            case "EventFightPopup":
                m_currentPopupScreen = m_eventFightPopupScreen;
                break;

            case "SpecialEventFightPopup":
                m_currentPopupScreen = m_specialEventFightPopupScreen;
                break;

            case "RestrictionFightPopUp":
                m_currentPopupScreen = m_restrictionFightPopupScreen;
                break;

            case "PvPFightPopupScreen":
                m_currentPopupScreen = m_pvpFightInfoPopupScreen;
                break;

            case "RateUsPopup":
                m_currentPopupScreen = m_rateusPopupScreen;
                break;

            case "EventRewardScreen":
                m_currentPopupScreen = m_eventRewardScreen;
                break;

            case "FriendTauntPopUp":
                m_currentPopupScreen = m_friendTauntPopupScreen;
                break;

            case "BuildUpdateInfo":
                m_currentPopupScreen = m_buildUpdatePopupScreen;
                break;

            case "LeagueChampionShipFeedback":
                m_currentPopupScreen = m_leagueChampionShipFeedback;
                break;

            case "DailyRewardPopUp":
                m_currentPopupScreen = m_dailyRewardPopupScreen;
                break;

            case "PlayerProfilePopupScreen":
                // Passes the name of the popup that was open before the profile as the profile's
                // back screen. That name is empty when the profile was opened with no popup up.
                if (m_popupVisible != null)
                {
                    m_playerProfileScreen.pBackScreenName = m_popupVisible;
                }
                m_currentPopupScreen = m_playerProfileScreen;
                break;

            case "MessagesPopupScreen":
                m_currentPopupScreen = m_messagesPopup;
                break;

            case "LeaderboardPopupScreen":
                m_currentPopupScreen = m_leaderBoardScreen;
                break;

            case "SingleDynamicRobotPopUpScreen":
                m_currentPopupScreen = m_singleDynamicRobotPopupScreen;
                break;

            default:
                break;
        }

        m_currentPopupScreen.ShowScreen(swapCameraFlag);
        // The name is recorded after the switch, so the shop and profile cases above still see the
        // previous popup's name.
        m_popupVisible = popupScreenName;
        m_bAnyPopupVisible = true;
        HelpBubble.HideBubble();
    }

    /// <summary>
    /// The rate-us popup is skipped when OnlineFeatures disables it.
    /// </summary>
    public void ShowRateUs()
    {
        if (!OnlineFeatures.IsRateUsDisable)
        {
            ShowPopupScreen("RateUsPopup");
        }
    }

    /// <summary>
    /// Picks at most one NPC suggestion after a fight. A robot deal takes priority once enough
    /// fights have been played. Otherwise, no more than once per 30 minutes, the cheaper of the
    /// next robot upgrade or an unowned support card is suggested, if the player can afford it.
    /// </summary>
    public void ShowRateUpgradeResearchBuySuggestion()
    {
        if (FTUE.Instance.IsFTUEComplete == false)
            return;

        // When a deal is offered, the session fight count resets to 0, so the next deal needs
        // another three fights. When CheckRobotDeal returns empty, the count is left as it is.
        if (Globals.FightCountInSession > SHOW_DEAL_FIGHT_COUNT)
        {
            string robotNameForDeal = CheckRobotDeal();
            if (!string.IsNullOrEmpty(robotNameForDeal))
            {
                NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), string.Format(GetTextById("one_time_deal_offering"), GetTextById("robot_name_" + robotNameForDeal)),
                InfoBubble.eCallOfAction.None, delegate {
                    UserData.Instance.ClickedRobotName = robotNameForDeal;
                    ShowMenuScreen("OneTimeDealScreen");
                });
                Globals.FightCountInSession = 0;
                return;
            }
        }

        // The last suggestion time is stored as DateTime ticks in a string. The default "0" gives
        // DateTime tick 0, the earliest possible date, so a player who has never had a suggestion
        // always passes the 30-minute check.
        System.DateTime lastShownDate = new System.DateTime(System.Convert.ToInt64(CustomPlayerPref.GetString("UpgradeOrResearchBuySuggestion", "0")));
        System.TimeSpan time = System.DateTime.Now.Subtract(lastShownDate);
        // For example, if the last suggestion was 20 minutes ago, TotalMinutes is 20, which is
        // less than 30, so nothing is shown.
        if (time.TotalMinutes < 30)
        {
            return;
        }

        InfoBubble.eCallOfAction _CallOfAction = InfoBubble.eCallOfAction.None;
        eUpgradeType _upgradeType = eUpgradeType.None;
        float economyVariance = 0f;

        // Only Health, LightDamage and HeavyDamage are compared here. The cheapest stat still
        // below its max wins, and ties keep the earlier stat. For example, prices of 500, 300 and
        // 400 pick LightDamage at 300. If none is below its max, economyVariance stays 0.
        if (UserData.Instance.SelectedRobot.IsFullyUpgraded == false)
        {
            _CallOfAction = InfoBubble.eCallOfAction.Upgrade;

            if (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
            {
                _upgradeType = eUpgradeType.Health;
                economyVariance = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
            }

            if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
            {
                if (_upgradeType == eUpgradeType.None)
                {
                    _upgradeType = eUpgradeType.LightDamage;
                    economyVariance = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold < economyVariance)
                    {
                        _upgradeType = eUpgradeType.LightDamage;
                        economyVariance = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }

            if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
            {
                if (_upgradeType == eUpgradeType.None)
                {
                    _upgradeType = eUpgradeType.HeavyDamage;
                    economyVariance = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold < economyVariance)
                    {
                        _upgradeType = eUpgradeType.HeavyDamage;
                        economyVariance = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }
        }

        SupportCardData _lowPriceSupportCard = null;
        // Support cards are considered only when the player's generation enum value is higher than
        // G_II.
        if ((int)PlayerGeneration.Instance.PlayerCurrentGen > (int)eGenerationType.G_II)
        {
            _lowPriceSupportCard = CheckLowPriceSupportCard();
        }
        
        // Research replaces an upgrade only when the card is strictly cheaper. A card at the same
        // price as the upgrade leaves the upgrade suggestion in place.
        if (_lowPriceSupportCard != null)
        {
            if (_CallOfAction == InfoBubble.eCallOfAction.None)
            {
                _CallOfAction = InfoBubble.eCallOfAction.Research;
            }
            else
            {
                if (_lowPriceSupportCard.CardPrice.Gold < economyVariance)
                {
                    _CallOfAction = InfoBubble.eCallOfAction.Research;
                }
            }
        }

        if (_CallOfAction == InfoBubble.eCallOfAction.Research)
        {
            // The suggestion appears, and the 30-minute timer restarts, only when the player's
            // gold covers the price. Otherwise nothing is shown and the timer is left alone.
            if (UserData.Instance.BalanceCurrency.Gold >= _lowPriceSupportCard.CardPrice.Gold)
            {
                SupportCardsScreen.SelectedCardName = _lowPriceSupportCard.CardName;
                // The integer overload of Random.Range excludes its max, so the key ends in 1 or
                // 2.
                string NPC_AdviceWord = "npc_research_advice" + UnityEngine.Random.Range(1, 3);
                NPCManager.ShowPlayerSupportCharacter(MenuBaseScreen.GetTextByTextID("npc_support_name"), MenuBaseScreen.GetTextByTextID(NPC_AdviceWord),
                    InfoBubble.eCallOfAction.SpecificResearch);
                CustomPlayerPref.SetString("UpgradeOrResearchBuySuggestion", System.DateTime.Now.Ticks.ToString());
            }
        }
        else if (_CallOfAction == InfoBubble.eCallOfAction.Upgrade)
        {
            if (UserData.Instance.BalanceCurrency.Gold >= economyVariance)
            {
                string NPC_AdviceWord = "npc_upgrade_advice" + UnityEngine.Random.Range(1, 3);
                NPCManager.ShowPlayerSupportCharacter(MenuBaseScreen.GetTextByTextID("npc_support_name"), MenuBaseScreen.GetTextByTextID(NPC_AdviceWord),
                    InfoBubble.eCallOfAction.Upgrade);
                CustomPlayerPref.SetString("UpgradeOrResearchBuySuggestion", System.DateTime.Now.Ticks.ToString());
            }
        }
    }

    /// <summary>
    /// Returns the cheapest unlocked support card the player does not own, or null when there is
    /// none. It searches the general list (excluding energy and coins cards), the generation list
    /// filtered to the selected robot's generation, and the faction list filtered to its faction.
    /// The latter two lists exclude only energy cards.
    /// </summary>
    public SupportCardData CheckLowPriceSupportCard()
    {
        SupportCardData _lowPriceCard = null;
        SupportCardData card;

        for (int i = 0; i < SupportCardManager.Instance.AllCards.Count; i++)
        {
            card = SupportCardManager.Instance.AllCards[i];
            
            if (card.CardCatergory == eCardCategory.ENERGY ||
              card.CardCatergory == eCardCategory.COINS)
                continue;

            if (card.UnlockLevel <= XPManager.Instance.CurrentLevel &&
                      !SupportCardManager.Instance.OwnedCards.Contains(card.CardName))
            {
                if (_lowPriceCard == null)
                {
                    _lowPriceCard = card;
                }
                else
                {
                    // The comparison is strict, so among cards with the same price the first one
                    // found is kept, in list order and then general, generation, faction.
                    if (card.CardPrice.Gold < _lowPriceCard.CardPrice.Gold)
                    {
                        _lowPriceCard = card;
                    }
                }
            }
        }

        for (int i = 0; i < SupportCardManager.Instance.GenCards.Count; i++)
        {
            card = SupportCardManager.Instance.GenCards[i];

            if (card.CardCatergory == eCardCategory.ENERGY)
                continue;

            if (card.UnlockLevel <= XPManager.Instance.CurrentLevel &&
                    !SupportCardManager.Instance.OwnedCards.Contains(card.CardName) &&
                    card.CardGeneration == UserData.Instance.SelectedRobot.GenerationType)
            {
                if (_lowPriceCard == null)
                {
                    _lowPriceCard = card;
                }
                else
                {
                    if (card.CardPrice.Gold < _lowPriceCard.CardPrice.Gold)
                    {
                        _lowPriceCard = card;
                    }
                }
            }
        }

        for (int i = 0; i < SupportCardManager.Instance.FactionCards.Count; i++)
        {
            card = SupportCardManager.Instance.FactionCards[i];

            if (card.CardCatergory == eCardCategory.ENERGY)
                continue;

            if (card.UnlockLevel <= XPManager.Instance.CurrentLevel &&
                    !SupportCardManager.Instance.OwnedCards.Contains(card.CardName) &&
                    card.CardFaction.ToString() == UserData.Instance.SelectedRobot.Faction)
            {
                if (_lowPriceCard == null)
                {
                    _lowPriceCard = card;
                }
                else
                {
                    if (card.CardPrice.Gold < _lowPriceCard.CardPrice.Gold)
                    {
                        _lowPriceCard = card;
                    }
                }
            }
        }
        return _lowPriceCard;
    }

    /// <summary>
    /// Same cheapest-stat search as the suggestion above, but over six stats, including
    /// RevengeDamage, CriticalHit and Speed. It returns false during the FTUE, for a fully upgraded
    /// robot, or when gold is below the cheapest price.
    /// </summary>
    public bool HaveEnoughCoinsToUpgradeSelecetdRobot()
    {
        if (FTUE.Instance.IsFTUEComplete == false)
            return false;

        InfoBubble.eCallOfAction _CallOfAction = InfoBubble.eCallOfAction.None;
        eUpgradeType _upgradeType = eUpgradeType.None;
        float economyVariance = 0f;

        if (UserData.Instance.SelectedRobot.IsFullyUpgraded == false)
        {
            _CallOfAction = InfoBubble.eCallOfAction.Upgrade;

            if (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
            {
                _upgradeType = eUpgradeType.Health;
                economyVariance = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
            }

            if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
            {
                if (_upgradeType == eUpgradeType.None)
                {
                    _upgradeType = eUpgradeType.LightDamage;
                    economyVariance = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold < economyVariance)
                    {
                        _upgradeType = eUpgradeType.LightDamage;
                        economyVariance = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }

            if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
            {
                if (_upgradeType == eUpgradeType.None)
                {
                    _upgradeType = eUpgradeType.HeavyDamage;
                    economyVariance = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold < economyVariance)
                    {
                        _upgradeType = eUpgradeType.HeavyDamage;
                        economyVariance = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }

            if (UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE)
            {
                if (_upgradeType == eUpgradeType.None)
                {
                    _upgradeType = eUpgradeType.RevengeDamage;
                    economyVariance = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold < economyVariance)
                    {
                        _upgradeType = eUpgradeType.RevengeDamage;
                        economyVariance = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold;
                    }
                }
            }

            if (UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage < UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE)
            {
                if (_upgradeType == eUpgradeType.None)
                {
                    _upgradeType = eUpgradeType.CriticalHit;
                    economyVariance = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold < economyVariance)
                    {
                        _upgradeType = eUpgradeType.CriticalHit;
                        economyVariance = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold;
                    }
                }
            }

            if (UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE)
            {
                if (_upgradeType == eUpgradeType.None)
                {
                    _upgradeType = eUpgradeType.Speed;
                    economyVariance = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold;
                }
                else
                {
                    if (UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold < economyVariance)
                    {
                        _upgradeType = eUpgradeType.Speed;
                        economyVariance = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold;
                    }
                }
            }
        }

        if (_CallOfAction == InfoBubble.eCallOfAction.Upgrade)
        {
            if (UserData.Instance.BalanceCurrency.Gold >= economyVariance)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a random robot of the current generation's tier that is not owned, not the giveaway
    /// robot and not already bought. It returns an empty string when none qualifies or when the
    /// random roll fails.
    /// </summary>
    public string CheckRobotDeal()
    {
        string selectedRobotName = string.Empty;
        List<string> availableRobots = new List<string>();

        eTierType currentTier = eTierType.TIER_I;

        // Generations not listed here, G_I included, keep TIER_I.
        switch (PlayerGeneration.Instance.PlayerCurrentGen)
        {
            case eGenerationType.G_II:
                currentTier = eTierType.TIER_II;
                break;
            case eGenerationType.G_III:
                currentTier = eTierType.TIER_III;
                break;
            case eGenerationType.G_IV:
                currentTier = eTierType.TIER_IV;
                break;
        }

        List<string> robotsForCurrentTier = RobotDataReader.Instance.RobotListByTier[currentTier];
        for (int i = 0; i < robotsForCurrentTier.Count; i++)
        {
            if (UserData.Instance.OwnedRobots.Contains(robotsForCurrentTier[i]))
            {
                continue;

            }
            if (FreeRobotGiveAway.Instance.GiveAwayRobotName == robotsForCurrentTier[i])
            {
                continue;
            }
            if (UserData.Instance.IsRobotInBoughtList(robotsForCurrentTier[i]))
            {
                continue;
            }

            availableRobots.Add(robotsForCurrentTier[i]);
        }

        // The integer overload of Random.Range(1, 100) yields a value from 1 to 99. Values 1 to 79
        // pass the check, so a deal is offered about 79 times in 99.
        if (availableRobots.Count > 0 && UnityEngine.Random.Range(1, 100) < 80)
        {
            // The upper bound is excluded, so the index is always valid for the list.
            selectedRobotName = availableRobots[UnityEngine.Random.Range(0, availableRobots.Count)];
        }

        return selectedRobotName;
    }

    /// <summary>
    /// A popup whose HideScreen returns false stays as the current popup, yet the visible name is
    /// still cleared and the overlay flag drops when no drawer is open. The user data bar is shown
    /// again except in photo mode.
    /// </summary>
    public void HidePopupScreen()
    {
        if (m_currentPopupScreen != null && m_currentPopupScreen.HideScreen(false))
        {
            m_currentPopupScreen = null;
        }

        m_popupVisible = string.Empty;
        if (m_currentDrawer == null)
        {
            m_bAnyPopupVisible = false;
        }
        HelpBubble.HideBubble();

        if (m_currentScreen != m_photoModeScreen)
        { 
            m_userDataScreen.ShowScreen(false);
        }
    }

    /// <summary>
    /// Called from Start before any screen is shown. Every screen and popup gets HideScreen(true),
    /// except the fight mode popup and GameStopFeedback, which get false. The map light is also
    /// turned off.
    /// </summary>
    public void HideAllScreens()
    {
        m_garageScreen.HideScreen(true);
        m_leagueFightResultScreen.HideScreen(true);
        m_eventFightResultScreen.HideScreen(true);
        m_specialEventFightResultScreen.HideScreen(true);
        m_restrictionFightResultScreen.HideScreen(true);
        m_exhibitionFightResultScreen.HideScreen(true);
        m_quickFightResultScreen.HideScreen(true);
        m_pvpFightResultScreen.HideScreen(true);
        m_photoModeScreen.HideScreen(true);
        m_map_Screen.HideScreen(true);

        m_supportCardsScreen.HideScreen(true);
        m_robotCardsScreen.HideScreen(true);
        m_oneTimeDealScreen.HideScreen(true);

        m_upgradeScreen.HideScreen(true);
        m_pvpScreen.HideScreen(true);

        m_settingsPopupScreen.HideScreen(true);
        m_achievementsPopupScreen.HideScreen(true);
        m_dailyRewardPopupScreen.HideScreen(true);
        m_starterPackPopupScreen.HideScreen(true);
        m_dynamicRobotPopupScreen.HideScreen(true);
        m_christmasPackPopupScreen.HideScreen(true);
        m_payoutPopupScreen.HideScreen(true);
        m_ShopPopupScreen.HideScreen(true);
        m_languagePopUp.HideScreen(true);
        m_photoSharePopupScreen.HideScreen(true);
        m_energyRifillPopUp.HideScreen(true);
        m_redeemCodePopup.HideScreen(true);
        m_messagesPopup.HideScreen(true);
        m_creditsPopUp.HideScreen(true);
        m_helpPopUp.HideScreen(true);

        m_leagueFightInfoPopupScreen.HideScreen(true);

        m_buffPopupScreen.HideScreen(true);
        m_inAppSuccessPopupScreen.HideScreen(true);
        m_dailyRewardCollectPopUp.HideScreen(true);
        m_dailyBonusCollectionPopUp.HideScreen(true);

        m_exhibitionFightPopupScreen.HideScreen(true);
        m_quickFightPopupScreen.HideScreen(true);
        m_eventFightPopupScreen.HideScreen(true);
        m_specialEventFightPopupScreen.HideScreen(true);
        m_restrictionFightPopupScreen.HideScreen(true);
        m_pvpFightInfoPopupScreen.HideScreen(true);
        m_levelUpPopupScreen.HideScreen(true);
        m_rateusPopupScreen.HideScreen(true);

        m_eventRewardScreen.HideScreen(true);

        m_friendTauntPopupScreen.HideScreen(true);

        m_buildUpdatePopupScreen.HideScreen(true);

        m_intermediatePopup.HideScreen(true);

        m_leagueChampionShipFeedback.HideScreen(true);

        m_fightModePopup.HideScreen(false);

        m_gameStopFeedback.HideScreen(false);

        m_mapDirectionalLight.enabled = false;

        m_playerProfileScreen.HideScreen(true);
        m_leaderBoardScreen.HideScreen(true);

        m_singleDynamicRobotPopupScreen.HideScreen(true);

    }

    /// <summary>
    /// Grant gold to the user
    /// </summary>
    /// <param name="goldToGrant"></param>
    public static  void GrantGold(int goldToGrant)
    {
        // Static so callers need no instance. It relies on the statics set in Awake: the bar
        // reference must be set, and the current screen is refreshed only when one is set.
        UserData.Instance.BalanceCurrency.AddGold(goldToGrant);
        m_userDataScreen.UpdateScreen();



        if (m_currentScreen != null)
        {
            m_currentScreen.UpdateScreen();
        }
    }

    /// <summary>
    /// Grant gems to the user 
    /// </summary>
    /// <param name="gemsToGrant"></param>
    public static void GrantGems(int gemsToGrant)
    {
        UserData.Instance.BalanceCurrency.AddGems(gemsToGrant);
        // Each grant is reported to both analytics services as gems earned from watching a video,
        // whatever the caller.
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2", "gems", "watch_video", gemsToGrant);
        GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", gemsToGrant, "GEMS", "Watch Video");

        m_userDataScreen.UpdateScreen();

        if (m_currentScreen != null)
        {
            m_currentScreen.UpdateScreen();
        }
    }

}
