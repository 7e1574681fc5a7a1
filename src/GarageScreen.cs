/*
 * Drives the garage menu. On Awake it caches the screen's buttons, badges and labels and wires
 * each button to a handler; most handlers log an analytics click, play a tap sound and open
 * another menu or popup. ShowScreen runs each time the garage opens: it refreshes badges, counters
 * and conditional buttons, then defers to CallFTUE. CallFTUE either steps the tutorial by its
 * current stage or, once the tutorial is complete, queues one welcome popup from a fixed priority
 * chain. Update repeats UpdateScreen about once a second, and UpdateScreen schedules LoadRobot,
 * which rebuilds the 3D robot only when the selected robot's name differs from the model on
 * display.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Menu screen for the garage. Several other objects, such as the robot's energy component and the
/// payout countdown, hold a reference back to it as their UpdateScreen, so they can push refreshes
/// into it.
/// </summary>
public class GarageScreen : MenuBaseScreen, IMenuScreen {
    RobotInfo m_robotInfo;

    /// <summary>
    /// Fade effect that is reset when the robot model is destroyed and activated once a model is
    /// loaded or when there is no selected robot.
    /// </summary>
    GameNotificationEffect m_fadeOut;
    /// <summary>
    /// Parent of the displayed robot model. It lives under the scene object "garage", outside this
    /// screen's hierarchy, and LoadRobot treats its first child as the current model.
    /// </summary>
    Transform m_robotParent;

    private Color textColor = new Color(0.125f, 0.125f, 0.125f, 1f);
    GameObject m_goRobotLogo;
    SpriteText m_stRating;
    SpriteText m_stGeneration;
    UIProgressBar m_ratingBar;

    UIButton m_robotButton;
    UIButton m_upgradeButton;
    UIButton m_gallaryButton;
    UIButton m_supportCardButton;
    UIButton m_pvpButton;
    UIButton m_playButton;

    UIButton m_robotLogoButton;

    UIButton m_cameraButton;

    GameObject m_robotBadge;
    GameObject m_upgradeBadge;
    GameObject m_supportCardBadge;

    UIButton m_achievementButton;
    UIButton m_achievementBadge;
    SpriteText m_achievementCount;

    UIButton m_playerPayoutButton;
    GameObject m_salaryPayoutBadge;
    SpriteText m_pendingSalaryPayoutCount;

    SpriteText m_playerPayoutCountDown;
    SpriteText m_playerPayoutFullTime;

    GameObject m_collectSalaryArrow;

    UIButton m_settingsButton;
    UIButton m_energyRefillButton;

    UIButton m_giftButton;
    UIButton m_dailyRewardButton;

    GameObject m_energyGroup;
    EnergyMeter m_energyMeter;

    SpriteText m_stRobots;
    SpriteText m_stCards;

    GameObject m_buyRobotArrow;
    GameObject m_playButtonArrow;
    GameObject m_upgradeButtonArrow;

    /// <summary>
    /// Static, so the value survives across screen instances for the whole session; ShowScreen sets
    /// it to true on its first run.
    /// </summary>
    private static bool FirstTimeOnGarage = false;

    /// <summary>
    /// Next Time.time value at which Update runs a full UpdateScreen. UpdateScreen also pushes it
    /// one second ahead, so a manual refresh delays the next periodic one.
    /// </summary>
    float tempTime = 0;

    /// <summary>
    /// Set by another screen before the garage opens. In the championship-fund tutorial stage, a
    /// true value skips the NPC line and goes straight to the introduction; it is then cleared so
    /// the skip applies only once.
    /// </summary>
    public bool IsPlayerComingFromMap = false;

    UIButton m_gplusButton;
    SpriteText m_gplusRewardText;

    UIButton m_ironkillplusone;
    SpriteText m_ironkillPlusOneCountText;
    /// <summary>
    /// Stored ticks (UTC) of the last click on the more-games button. The default "0" makes the
    /// elapsed span the whole of DateTime.UtcNow, which clears every day threshold, so a player who
    /// never clicked sees the button.
    /// </summary>
    long MoreGamesFrequencyTimeStamp;
    long elapsedTicks;
    TimeSpan elapsedSpan;

    int ironKillPlusOneCount;

    /// <summary>
    /// base.Awake runs first so the base class is set up before this screen looks up its children
    /// and registers handlers.
    /// </summary>
    protected override void Awake() {
        base.Awake();
        GetAllHandler();
    }

    protected override void Start() {
        base.Start();
    }

    /// <summary>
    /// The energy bar is updated every frame, but the heavier screen refresh runs at most about
    /// once a second.
    /// </summary>
    protected override void Update() {
        base.Update();

        if (UserData.Instance.SelectedRobot != null) {
            UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar();
        }

        // Example: if UpdateScreen last ran at Time.time 10.0, tempTime is 11.0, and the next full
        // refresh happens on the first frame after 11.0.
        if (Time.time > tempTime) {
            if (UserData.Instance.SelectedRobot != null) {
                UpdateScreen();
            }
            tempTime = Time.time + 1.0f;
        }
    }

    /// <summary>
    /// Caches references by fixed child paths under this transform. If a path does not match the
    /// hierarchy, Find returns null and the chained GetComponent throws, so renaming a UI node
    /// requires changing the matching path here.
    /// </summary>
    public void GetAllHandler() {
        m_cameraButton = transform.Find("BC/camera_button").GetComponent<UIButton>();

        m_fadeOut = transform.Find("CC/fadeout").GetComponent<GameNotificationEffect>();
        // The robot parent is looked up through a global GameObject.Find, so a scene object named
        // "garage" with a child "robot" must exist when Awake runs.
        m_robotParent = GameObject.Find("garage").transform.Find("robot");
        m_goRobotLogo = transform.Find("BR/logo/robot_logo").gameObject;
        m_stRating = transform.Find("BR/logo/stats/rating").GetComponent<SpriteText>();
        m_stGeneration = transform.Find("BR/logo/stats/gen").GetComponent<SpriteText>();
        m_ratingBar = transform.Find("BR/logo/stats/rating_bar").GetComponent<UIProgressBar>();
        m_robotLogoButton = transform.Find("BR/logo").GetComponent<UIButton>();

        m_robotButton = transform.Find("BC/bottom_bar/robot_button").GetComponent<UIButton>();
        m_upgradeButton = transform.Find("BC/bottom_bar/upgrade_button").GetComponent<UIButton>();
        m_gallaryButton = transform.Find("BC/bottom_bar/comingsoon_button").GetComponent<UIButton>();
        m_supportCardButton = transform.Find("BC/bottom_bar/support_card_button").GetComponent<UIButton>();
        m_pvpButton = transform.Find("BC/bottom_bar/pvp_button").GetComponent<UIButton>();
        m_playButton = transform.Find("BC/bottom_bar/play_button").GetComponent<UIButton>();

        m_robotBadge = transform.Find("BC/bottom_bar/robot_button/badge").gameObject;
        m_upgradeBadge = transform.Find("BC/bottom_bar/upgrade_button/badge").gameObject;
        m_supportCardBadge = transform.Find("BC/bottom_bar/support_card_button/badge").gameObject;

        m_playerPayoutButton = transform.Find("TL/player_payout").GetComponent<UIButton>();
        m_salaryPayoutBadge = transform.Find("TL/player_payout/payout_badge").gameObject;
        m_pendingSalaryPayoutCount = transform.Find("TL/player_payout/payout_badge/payout_count").GetComponent<SpriteText>();
        m_playerPayoutFullTime = transform.Find("TL/player_payout/payout_time_text").GetComponent<SpriteText>();
        m_playerPayoutCountDown = transform.Find("TL/player_payout/count_down_time").GetComponent<SpriteText>();

        m_achievementButton = transform.Find("TL/achievement_button").GetComponent<UIButton>();
        m_achievementBadge = transform.Find("TL/achievement_button/achievement_badge").GetComponent<UIButton>();
        m_achievementCount = transform.Find("TL/achievement_button/achievement_badge/achievement_count").GetComponent<SpriteText>();

        m_collectSalaryArrow = transform.Find("TL/arrow").gameObject;

        // The robots and cards labels are the first SpriteText under each button.
        // UpdateNewContentStatus writes its marker text there.
        m_stRobots = (m_robotButton as UIButton).gameObject.GetComponentInChildren<SpriteText>();
        m_stCards = (m_supportCardButton as UIButton).gameObject.GetComponentInChildren<SpriteText>();

        m_settingsButton = transform.Find("BL/settings_button").GetComponent<UIButton>();

        m_giftButton = transform.Find("BL/gift_button").GetComponent<UIButton>();
        m_dailyRewardButton = transform.Find("BL/daily_reward_button").GetComponent<UIButton>();

        m_energyGroup = transform.Find("BR/energy").gameObject;
        // The click handler is attached to the UIButton on the energy group itself, not to this
        // energy_bg button. ButtonControl also toggles the group's button.
        m_energyRefillButton = transform.Find("BR/energy/energy_bg").GetComponent<UIButton>();
        m_energyMeter = m_energyRefillButton.GetComponent<EnergyMeter>();

        // Registers the screen with the energy of the robot selected at Awake time only.
        // SetEnergyUpdateScreen repeats this after the selection changes.
        if (UserData.Instance.SelectedRobot != null) {
            UserData.Instance.SelectedRobot.RobotEnergy.UpdateScreen = this;
        }

        m_buyRobotArrow = transform.Find("BC/bottom_bar/robot_button/arrow").gameObject;
        m_playButtonArrow = transform.Find("BC/bottom_bar/play_button/arrow").gameObject;
        m_upgradeButtonArrow = transform.Find("BC/bottom_bar/upgrade_button/arrow").gameObject;

        m_gplusButton = transform.Find("TR/gplus_button").GetComponent<UIButton>();
        m_gplusRewardText = transform.Find("TR/gplus_button/gplusRewardText").GetComponent<SpriteText>();

        m_cameraButton.SetValueChangedDelegate(PhotoModeBGDelegate);

        m_robotButton.SetValueChangedDelegate(RobotButtonDelegate);
        m_upgradeButton.SetValueChangedDelegate(UpgradeButtonDelegate);
        m_gallaryButton.SetValueChangedDelegate(GallaryButtonDelegate);
        m_supportCardButton.SetValueChangedDelegate(SupportCardButtonDelegate);
        m_pvpButton.SetValueChangedDelegate(PvPButtonDelegate);
        m_playButton.SetValueChangedDelegate(PlayButtonDelegate);

        m_playerPayoutButton.SetValueChangedDelegate(PlayerPayoutButtonDelegate);

        m_achievementButton.SetValueChangedDelegate(AchievementButtonDelegate);

        m_settingsButton.SetValueChangedDelegate(SettingsButtonDelegate);
        m_giftButton.SetValueChangedDelegate(GiftButtonDelegate);
        m_dailyRewardButton.SetValueChangedDelegate(DailyRewardDelegate);

        m_robotLogoButton.SetValueChangedDelegate(RobotInfoButtonDelegate);

        m_energyGroup.GetComponent<UIButton>().SetValueChangedDelegate(EnergyRefillButtonDelegate);

        m_gplusButton.SetValueChangedDelegate(GPlusDelegate);

        // The gallery button is shown only when cheats are enabled; its handler opens the
        // fight-mode popup.
        if (Globals.CheatEnabled) {
            m_gallaryButton.gameObject.SetActive(true);
        } else {
            m_gallaryButton.gameObject.SetActive(false);
        }

        m_ironkillplusone = transform.Find("TR/iron_kill_plus_one_button").GetComponent<UIButton>();
        m_ironkillPlusOneCountText = transform.Find("TR/iron_kill_plus_one_button/ironkillplusonecount").GetComponent<SpriteText>();

        m_ironkillplusone.SetValueChangedDelegate(UpdatedIronKillPlusOneCount);

        // Convert.ToInt64 throws a FormatException if the stored preference is not a whole number.
        MoreGamesFrequencyTimeStamp = Convert.ToInt64(CustomPlayerPref.GetString("MoreGamesFrequencyTimeStamp", "0"));
        elapsedTicks = DateTime.UtcNow.Ticks - MoreGamesFrequencyTimeStamp;
        elapsedSpan = new TimeSpan(elapsedTicks);

        // Decides whether the more-games button shows on the first load. It shows only after the
        // third-fight tutorial stage, and only when enough whole days have passed since the last
        // click: frequency 0 needs 1 day, 1 needs 7 days, 2 needs 28 days, and any other value
        // hides it. Here the button is not hidden first, so a threshold that is not met leaves its
        // scene state as is. ShowScreen repeats this check every time the screen opens.
        if (OnlineFeatures.MoreGamesAndroidDisabled)
        {
            m_ironkillplusone.gameObject.SetActive(false);
        }
        else
        {
            if (FTUE.Instance.CurrentStageFTUE >= eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE)
            {
                switch (OnlineFeatures.MoreGamesFrequency)
                {
                    case 0:
                        if (elapsedSpan.Days >= 1)
                        {
                            m_ironkillplusone.gameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        if (elapsedSpan.Days >= 7)
                        {
                            m_ironkillplusone.gameObject.SetActive( true );
                        }
                        break;
                    case 2:
                        if (elapsedSpan.Days >= 28)
                        {
                            m_ironkillplusone.gameObject.SetActive( true );
                        }
                        break;
                    default:
                        m_ironkillplusone.gameObject.SetActive( false );
                        break;
                }
            }
            else
            {
                m_ironkillplusone.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The immidiate flag is not read here. Badges, counters and the robot are refreshed before the
    /// tutorial arrows are cleared; CallFTUE may turn arrows back on afterwards.
    /// </summary>
    public void ShowScreen(bool immidiate = false) {
        gameObject.SetActive(true);

        ShowPayoutBadge();
        ShowAchievementBadge();

        UpdateScreen();
        UpdateEnergyMeter();

        // All tutorial arrows start hidden on each open. Only the CallFTUE branch for the current
        // stage re-enables the one it needs.
        m_buyRobotArrow.SetActive(false);
        m_playButtonArrow.SetActive(false);
        m_upgradeButtonArrow.SetActive(false);

        m_collectSalaryArrow.SetActive(false);

        // After the naming stage, a player without a PvP display name is made to choose one before
        // anything else. The top-bar buttons are disabled, and the name popup's callback,
        // SetPlayerProfileName, later re-enables them and calls CallFTUE itself.
        if (string.IsNullOrEmpty(ServerCodeWrapper.Instance.MyPvPProfile.DisplayName) && (int)FTUE.Instance.CurrentStageFTUE > (int)eFTUE_STAGE.NAME_STAGE) {
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);

            NPCManager.ShowPlayerSupportCharacter(
                   GetTextById("npc_support_name"),
                   GetTextById("profile_name_ftue"),
                   InfoBubble.eCallOfAction.None,
                   () =>
                   {
                       String playerName = CustomAuthentication.Instance.PlayerName;
                       EditTagLinePopup.ShowEnterTextPopup( SetPlayerProfileName, EditTagLinePopup.E_PopupType.EditPlayerName, playerName, GetTextById( "profile_name_title" ), GetTextById( "profile_name_msg" ), 20 );
                   }
           );
        } else {
            // Invoke with zero delay schedules CallFTUE through Unity rather than calling it
            // inline, so the rest of ShowScreen, including the button visibility below, runs
            // before any tutorial step.
            Invoke("CallFTUE", 0f);            
        }

        if (!FirstTimeOnGarage) {
            FirstTimeOnGarage = true;
        }

        // The share button is hidden for good once "gplus_click" is stored by GPlusDelegate.
        // Before the third-fight tutorial stage it is also hidden; after that stage the reward
        // text appears only when rewards are enabled.
        if (CustomPlayerPref.HasKey("gplus_click")) {
            m_gplusButton.gameObject.SetActive(false);
            m_gplusRewardText.gameObject.SetActive(false);
        } else {
            Debug.Log("FTUE.Instance.CurrentStageFTUE : " + FTUE.Instance.CurrentStageFTUE);
            if (FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE) {
                m_gplusButton.gameObject.SetActive(false);
                m_gplusRewardText.gameObject.SetActive(false);
            } else {
                m_gplusButton.gameObject.SetActive(true);
                if (!OnlineFeatures.GPlusRewardsDisabled) {
                    m_gplusRewardText.gameObject.SetActive(true);
                    // GPlusText is used as a format string whose first placeholder receives the
                    // reward amount followed by a glyph from the game's font.
                    m_gplusRewardText.Text = string.Format( OnlineFeatures.GPlusText, OnlineFeatures.GPlusReward.ToString() + " ‰ " );
                } else {
                    m_gplusRewardText.gameObject.SetActive( false );
                }
            }
        }

        MoreGamesFrequencyTimeStamp = Convert.ToInt64(CustomPlayerPref.GetString("MoreGamesFrequencyTimeStamp", "0"));
        elapsedTicks = DateTime.UtcNow.Ticks - MoreGamesFrequencyTimeStamp;
        elapsedSpan = new TimeSpan(elapsedTicks);
        // Unlike Awake, this hides the button first, so each open starts hidden and shows it only
        // when the day threshold below is met.
        m_ironkillplusone.gameObject.SetActive(false);

        if (OnlineFeatures.MoreGamesAndroidDisabled) {
            m_ironkillplusone.gameObject.SetActive(false);
        } else {
            if (FTUE.Instance.CurrentStageFTUE >= eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE) {
                switch (OnlineFeatures.MoreGamesFrequency) {
                    case 0:
                        if (elapsedSpan.Days >= 1) {
                            m_ironkillplusone.gameObject.SetActive(true);
                        }
                        break;
                    case 1:
                        if (elapsedSpan.Days >= 7) {
                            m_ironkillplusone.gameObject.SetActive( true );
                        }
                        break;
                    case 2:
                        if (elapsedSpan.Days >= 28) {
                            m_ironkillplusone.gameObject.SetActive( true );
                        }
                        break;
                    default:
                        m_ironkillplusone.gameObject.SetActive( false );
                        break;
                }

                // The count is fetched asynchronously; a result of -1 leaves the label unchanged.
                ServerCodeWrapper.Instance.GetIronKillPlusOneCount( ( int result ) => {
                    if (result != -1) {
                        UpdateIKPlusOneCountText( result );
                    }
                } );
            } else {
                m_ironkillplusone.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs after ShowScreen, and again from SetPlayerProfileName. During the tutorial it locks
    /// most buttons and branches on the current stage. After the tutorial it walks a priority chain
    /// of welcome popups: single dynamic robot, daily reward, build/tier update, stored event
    /// reward, then cross-promotion.
    /// </summary>
    public void CallFTUE() {
        if (!FTUE.Instance.IsFTUEComplete) {
            // Makes the side buttons visible, then disables input on all of them through
            // ButtonControl. The play button is excluded and is managed per stage below.
            ButtonVisibility(true);
            MenuControllerObject.UserDataScreenObject.ButtonsControl(false);

            // The payout button stays hidden until the tutorial reaches the collect-payout stage.
            // IntroduceChamptionShipFund is what shows it.
            if (FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.COLLECT_PAYOUT) {
                EnablePlayerPayoutButton(false);
            }

            ButtonControl(false);

            // In the robot purchase and delivery stages, the side buttons are hidden as well, and
            // the NPC message leads straight to the robot cards screen.
            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE || FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE) {
                ButtonVisibility(false);

                NPCManager.ShowPlayerSupportCharacter(
                       GetTextById("npc_support_name"),
                        GetTextById("npc_buy_robot_taunt"),
                       InfoBubble.eCallOfAction.None,
                       () =>
                       {
                           MenuControllerObject.ShowMenuScreen( "RobotCardsScreen" );
                       }
               );
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.GO_TO_MAP_STAGE) {
                // Advances the stored stage to INTRODUCE_FIRST_FIGHT_STAGE before offering the
                // skip popup. Reopening the garage then lands in the play-arrow branch instead of
                // repeating this one.
                this.Invoke("RobotBoughtGoToMap", 0.0f);
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE || FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FIRST_FIGHT_STAGE) {
                m_playButtonArrow.SetActive(true);
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_CHAMPIONSHIP_FUND) {
                // Play is locked so the player must first go through the payout introduction.
                m_playButton.controlIsEnabled = false;
                if (IsPlayerComingFromMap == true) {
                    IntroduceChamptionShipFund();
                    IsPlayerComingFromMap = false;
                } else {
                    NPCManager.ShowPlayerSupportCharacter(
                           GetTextById("npc_support_name"),
                           GetTextById("ftue_npc_7"),
                           InfoBubble.eCallOfAction.None,
                           () =>
                           {
                               IntroduceChamptionShipFund();
                           }
                   );
                }
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_SECOND_FIGHT_STAGE) {
                // For this stage and the later fight stages, the play arrow appears after half a
                // second, and the map screen is told the player came from the garage.
                this.Invoke("JustGoToMap", 0.5f);
                m_playButton.controlIsEnabled = true;
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE) {
                // Both upgrade stages show the same two NPC messages and then open the upgrade
                // screen.
                this.Invoke("UpgradeHealthFTUE", 0.5f);
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE) {
                this.Invoke("UpgradeHealthFTUE", 0.5f);
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT) {
                this.Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE ||
                FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_FOURTH_FIGHT_STAGE ||
                FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE) {
                this.Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST) {
                this.Invoke("JustGoToMap", 0.5f);
                MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
            } else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_BOSS_BONUS) {
                this.Invoke("JustGoToMap", 0.5f);
            }
            // Redeem-code gifts are hidden for the whole tutorial.
            m_giftButton.gameObject.SetActive(false);
        }
        else {
            //If Player doesn't have single dynamic robot in possession, Show single dynamic robot popup
            if (!UserData.Instance.OwnedRobots.Contains( SingleDynamicRobotManager.Instance.RobotOne ) && !SingleDynamicRobotManager.Instance.m_SingleDynamicRobotPopupScreenShowen ) {
                SingleDynamicRobotManager.Instance.m_SingleDynamicRobotPopupScreenShowen = true;
                Invoke( "SingleDynamicPopup", 1.0f );
                return;
            }

            // CheckForDailyLoginReward updates RewardGivenStatus, which must be current before the
            // status is read on the next line.
            DailyRewardManager.Instance.CheckForDailyLoginReward();
            if ( DailyRewardManager.Instance.RewardGivenStatus == eRewardGivenStatus.NO ) {
                this.Invoke( "DailyBonusReward", 1.0f );
            } else if(!CustomPlayerPref.HasKey("TierUpdate")) {
                this.Invoke("TierUpdateBonus", 1.0f);
            } else {
                // A pending event reward stored in preferences is shown with a readable name. Gems
                // and gold get a currency glyph before the amount, support cards and robots get a
                // localized name looked up by value, and an unknown type leaves the name empty.
                // Collecting passes the raw type and value to the event reward popup.
                if (CustomPlayerPref.HasKey("EventRewardType")) {
                    String rewardType = CustomPlayerPref.GetString("EventRewardType", String.Empty);
                    String rewardValue = CustomPlayerPref.GetString("EventRewardValue", String.Empty);
                    String rewardName = String.Empty;
                    switch (rewardType) {
                        case "gems": rewardName = "‰ " + rewardValue; break;
                        case "gold": rewardName = "∞ " + rewardValue; break;
                        case "supportcard": rewardName = GetTextById("supportcard_name_" + rewardValue); break;
                        case "robot": rewardName = GetTextById("robot_name_" + rewardValue); break;
                    }
                    GenericPopup.ShowPopup(GetTextById("event_reward_title"),
                                           String.Format(GetTextById("event_reward_txt"), rewardName),
                                           String.Empty,
                                           GetTextById("collect_text"),
                                           GenericPopup.PopupType.Ok,
                                           (onClick) => {
                                               MenuControllerObject.EventRewardPopUp.GrantReward(rewardType, rewardValue);
                                           },
                                           false);
                } else {
                    // Cross-promotion is the last fallback and checks its own conditions when the
                    // delayed call runs.
                    this.Invoke("ShowCrossPromotion", 1.0f);
                }
            }

            // After the tutorial, the gift button's visibility follows the online redeem-code
            // flag.
            m_giftButton.gameObject.SetActive(OnlineFeatures.IsRedeemCodeEnabled);
        }

        CustomPlayerPref.SetInt("TierUpdate", 1);
    }

    private void ShowCrossPromotion() {
        // Rechecked at call time because of the one-second delay. The screen may have closed, a
        // popup may have opened, or the tutorial state may have changed in the meantime.
        if (this.gameObject.activeSelf && !MenuControllerObject.IsAnyPopUpVisible && FTUE.Instance.IsFTUEComplete && CrossPromotion.Instance != null) {            
            CrossPromotion.Instance.ShowPromotion();
        }
    }

    /// <summary>
    /// Callback of the name popup. An empty or null name reopens the same popup, which repeats
    /// until a non-empty name is entered. A valid name is stored on the PvP profile, the selected
    /// robot is attached if the profile has none, and the tutorial flow resumes.
    /// </summary>
    public void SetPlayerProfileName(string name) {
        if (string.IsNullOrEmpty(name)) {
            String playerName = CustomAuthentication.Instance.PlayerName;
            EditTagLinePopup.ShowEnterTextPopup( SetPlayerProfileName, EditTagLinePopup.E_PopupType.EditPlayerName, playerName, GetTextById( "profile_name_title" ), GetTextById( "profile_name_msg" ), 20 );
        } else {
            ServerCodeWrapper.Instance.MyPvPProfile.DisplayName = name;

            if(ServerCodeWrapper.Instance.MyPvPProfile.Robot == null && UserData.Instance.SelectedRobot != null) {
                ServerCodeWrapper.Instance.MyPvPProfile.Robot = UserData.Instance.SelectedRobot;
            }

            MenuControllerObject.UserDataScreenObject.ButtonsControl(true);
            CallFTUE();
        }
    }

    /// <summary>
    /// Starts the garage background music as a coroutine on this screen, with the garage fade-in
    /// duration from Globals.
    /// </summary>
    void startBgMusic_afterNPCDoneDisplaying_itsFirstMessage() {
        StartCoroutine(AudioManager.Instance.PlayBgMusic(Globals.MusicFadeInDuration_GarageScene));
    }

    /// <summary>
    /// Shows or hides the side controls as a group. The bottom-bar navigation buttons are not
    /// affected.
    /// </summary>
    public void ButtonVisibility( bool isVisible ) {
        m_settingsButton.gameObject.SetActive( isVisible );
        m_giftButton.gameObject.SetActive( isVisible );
        m_robotLogoButton.gameObject.SetActive( isVisible );
        m_energyGroup.SetActive( isVisible );
        m_cameraButton.gameObject.SetActive( isVisible );
    }


    /// <summary>
    /// Tutorial step after the first robot is bought. It saves the next stage, points at play, and
    /// offers a skip. The "no" answer is the skip button: it calls SkipFTUE on the map screen,
    /// removes the arrow and logs a SKIP analytics event.
    /// </summary>
    void RobotBoughtGoToMap() {
        FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE;
        FTUE.Instance.SaveCurrentFTUEStage();
        m_playButtonArrow.SetActive(true);

        GenericPopup.ShowPopup(
            GetTextById("skip_tutorial_title"),
            GetTextById("skip_tutorial_txt"),
            string.Empty,
            GetTextById("continue_button_text"),
            GetTextById( "skip_text" ),
            GenericPopup.PopupType.YesNo,
            ( status ) =>
            {
                if (status == "no") {
                    MenuControllerObject.MapScreenObject.SkipFTUE();
                    m_playButtonArrow.SetActive(false);
                    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", "SKIP", 0);
                }

             } );
    }

    void JustGoToMap() {
        m_playButtonArrow.SetActive(true);
    }

    /// <summary>
    /// Two chained NPC messages; the second names the selected robot through its localized
    /// "robot_name_" key. The upgrade screen opens only after the second message's callback.
    /// </summary>
    void UpgradeHealthFTUE() {

        NPCManager.ShowPlayerSupportCharacter(
                GetTextById("npc_support_name"),
                GetTextById("ftue_npc_12"),
                InfoBubble.eCallOfAction.None,
                () =>
                {
                    NPCManager.ShowPlayerSupportCharacter(
                            GetTextById( "npc_support_name" ),
                            string.Format( GetTextById( "ftue_npc_13" ), GetTextById( "robot_name_" + UserData.Instance.SelectedRobotName ) ),
                            InfoBubble.eCallOfAction.None,
                            () =>
                            {
                                MenuControllerObject.ShowMenuScreen( "UpgradeScreen" );
                            }
                    );
                }
            );
    }

    /// <summary>
    /// Shows an NPC message and then points the player at the play button.
    /// </summary>
    void RobotUpgradedGoToMap() {
        NPCManager.ShowPlayerSupportCharacter(
                 GetTextById("npc_support_name"),
                GetTextById("npc_robot_upgraded_goto_map_taunt"),
                InfoBubble.eCallOfAction.None,
                () =>
                {
                    m_playButtonArrow.SetActive(true);
                }
        );
    }

    /// <summary>
    /// Sets input on every garage button except play, leaving visibility unchanged.
    /// ButtonVisibility handles showing and hiding.
    /// </summary>
    public void ButtonControl( bool enable ) {
        m_achievementButton.controlIsEnabled = enable;
        m_cameraButton.controlIsEnabled = enable;
        m_settingsButton.controlIsEnabled = enable;
        m_giftButton.controlIsEnabled = enable;
        m_robotLogoButton.controlIsEnabled = enable;

        m_energyGroup.GetComponent<UIButton>().controlIsEnabled = enable;

        m_supportCardButton.controlIsEnabled = enable;
        m_pvpButton.controlIsEnabled = enable;

        m_gallaryButton.controlIsEnabled = enable;

        m_playerPayoutButton.controlIsEnabled = enable;

        m_robotButton.controlIsEnabled = enable;
        m_upgradeButton.controlIsEnabled = enable;

        m_dailyRewardButton.controlIsEnabled = enable;

        m_gplusButton.controlIsEnabled = enable;

        m_ironkillplusone.controlIsEnabled = enable;
    }

    /// <summary>
    /// Also hides the more-games button, so it reappears only when ShowScreen's day check passes
    /// again. Always reports success.
    /// </summary>
    public bool HideScreen(bool immidiate = false) {
        gameObject.SetActive(false);

        m_ironkillplusone.gameObject.SetActive( false );

        return true;
    }

    /// <summary>
    /// Resets the once-a-second timer, refreshes energy, and schedules LoadRobot 0.1 seconds later.
    /// Badges light up for delivered robots, pending upgrade installs and pending card activations,
    /// and all three are hidden when no robot is selected.
    /// </summary>
    public void UpdateScreen() {
        this.tempTime = Time.time + 1.0f;
        UpdateEnergyMeter();

        Invoke("LoadRobot", 0.1f);

        if (UserData.Instance.SelectedRobot != null) {
            if (UserData.Instance.IsAnyRobotInDeliveredList) {
                m_robotBadge.SetActive(true);
            } else {
                m_robotBadge.SetActive(false);
            }

            if (UserData.Instance.SelectedRobot.IsAnyUpgradeInstallPending) {
                m_upgradeBadge.SetActive(true);
            } else {
                m_upgradeBadge.SetActive(false);
            }

            if(SupportCardManager.Instance.IsAnyCardActivationPending)
            {
                m_supportCardBadge.SetActive(true);
            }
            else
            {
                m_supportCardBadge.SetActive(false);
            }
        }
        else
        {
           m_robotBadge.SetActive(false);
           m_upgradeBadge.SetActive(false);
            m_supportCardBadge.SetActive(false);
        }

        // When the payout is full, the countdown is blanked and replaced with the full-payout
        // text. ShowPayoutBadge sets the opposite state.
        if (SalaryPayoutSystem.Instance.IsPayoutFull) {
            m_playerPayoutCountDown.Text = string.Empty;
            m_playerPayoutFullTime.Text = GetTextById("payout_full_text");
        }
    }

    /// <summary>
    /// An empty name means the garage has no screen to go back to.
    /// </summary>
    public string BackScreenName() {
        return string.Empty;
    }

    /// <summary>
    /// Removes only the first child of the robot parent. Unity's Destroy completes at the end of
    /// the frame, so the old model still exists briefly while a new one is added.
    /// </summary>
    public void DeleteRobot() {
        m_fadeOut.Reset();
        if (m_robotParent.childCount > 0) {
            Destroy(m_robotParent.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Registers the screen with the energy of the currently selected robot, which may differ from
    /// the one selected at Awake, and refreshes the meter at once.
    /// </summary>
    public void SetEnergyUpdateScreen() {
        if (UserData.Instance.SelectedRobot != null) {
            UserData.Instance.SelectedRobot.RobotEnergy.UpdateScreen = this;
            UpdateEnergyMeter();
        }
    }

    public void SetRatingUpdateScreen() {
        UpdateStats();
    }

    /// <summary>
    /// NewContentUnlock holds a single value, so at most one of the two buttons shows the
    /// new-content marker.
    /// </summary>
    public void UpdateNewContentStatus()
    {
        if (XPManager.Instance.NewContentUnlock == "robots")
        {
            m_stRobots.Text = "‡";
        }
        else
        {
            m_stRobots.Text = string.Empty;
        }

        if (XPManager.Instance.NewContentUnlock == "supportcard")
        {
            m_stCards.Text = "‡";
        }
        else
        {
            m_stCards.Text = string.Empty;
        }
    }

    /// <summary>
    /// Rebuilds the model, logo, rating, generation and faction only when there is no model or the
    /// first child's name differs from the selected robot's name. Otherwise it just refreshes the
    /// rating text and bar. Because the child is renamed to the robot name, repeated calls for the
    /// same robot stay cheap.
    /// </summary>
    public void LoadRobot() {
        if (UserData.Instance.SelectedRobot != null) {
            if (m_robotParent.childCount == 0 || m_robotParent.GetChild(0).name != UserData.Instance.SelectedRobotName) {
                DeleteRobot();

                m_goRobotLogo.name = UserData.Instance.SelectedRobotName;
                // The logo texture and its alpha texture are loaded from Resources using the
                // robot's state-manager data name, not its display name.
                m_goRobotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName) as Texture;
                m_goRobotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName + "_Alpha") as Texture);
                // A selected robot name containing "_se" shows the pro_robot marker on the logo.
                if (UserData.Instance.SelectedRobotName.Contains("_se")) {
                    m_goRobotLogo.transform.Find("pro_robot").gameObject.SetActive(true);
                } else {
                    m_goRobotLogo.transform.Find("pro_robot").gameObject.SetActive(false);
                }

                m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
                m_stGeneration.Text = GetTextById(UserData.Instance.SelectedRobot.Generation);
                // The bar value is the rating divided by MaxRating, the filled fraction of the
                // bar.
                m_ratingBar.Value = UserData.Instance.SelectedRobot.Stats.Rating / UserData.Instance.SelectedRobot.Stats.MaxRating;

                EnableRobotFaction();

                string path = "robots/" + UserData.Instance.SelectedRobotName + "/" + UserData.Instance.SelectedRobotName;
                // Low-detail devices load the "_lo" variant of the prefab from the same folder.
                if (Globals.IsLDDevice) {
                    path += "_lo";
                }

                // The prefab is loaded from the main asset bundle, instantiated, and renamed to
                // the robot name so the check above can match it on later calls.
                Transform robotPrefab = Instantiate(CustomResources.Load(path, typeof(Transform), TorriMexAB.mainBundle) as Transform);
                robotPrefab.name = UserData.Instance.SelectedRobotName;
                robotPrefab.parent = m_robotParent;
                robotPrefab.localPosition = Vector3.zero;
                robotPrefab.localRotation = Quaternion.identity;

                string clipName = "stylepose";

                // Some prefabs may lack an Animation component, so one is added before the
                // "stylepose" clip is attached and played.
                Animation anim = robotPrefab.GetComponent<Animation>();
                if (anim == null) {
                    anim = robotPrefab.gameObject.AddComponent<Animation>();
                }

                string clipPath = "robots/" + UserData.Instance.SelectedRobot.StateManagerDataName + "/animation/" + UserData.Instance.SelectedRobot.StateManagerDataName + "@" + clipName;

                anim.AddClip(CustomResources.Load(clipPath, typeof(AnimationClip), TorriMexAB.mainBundle) as AnimationClip, clipName);
                anim.Play(clipName);

                // Turns on light probes for every mesh renderer in the model.
                MeshRenderer[] mrs = robotPrefab.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer mr in mrs) {
                    mr.useLightProbes = true;
                }

                Utility.DisableObjectWithName(robotPrefab, "boss");

                // The fade is activated after the model is in place; with no selected robot it is
                // activated without loading anything.
                m_fadeOut.Activate(null);
            } else {
                m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
                m_ratingBar.Value = UserData.Instance.SelectedRobot.Stats.Rating / UserData.Instance.SelectedRobot.Stats.MaxRating;
            }
        } else {
            m_fadeOut.Activate(null);
        }
    }

    /// <summary>
    /// Buckets the server count into a label. The thresholds are walked from largest to smallest;
    /// the first one not above the count sets the value to the number of thresholds from that one
    /// down, minus one. Example: 25000 first meets 20000 at index 8, giving 11 - 8 - 1 = 2 and the
    /// label "+20 K". 150000 gives 10 and "+100 K". Anything under 1000 never matches, stays 0, and
    /// shows "1 K".
    /// </summary>
    private void UpdateIKPlusOneCountText(int count) {
        int nextMultOfOneThou = 0;

        List<int> countCategories = new List<int>();

        countCategories.Add(1000);
        countCategories.Add(10000);
        countCategories.Add(20000);
        countCategories.Add(30000);
        countCategories.Add(40000);
        countCategories.Add(50000);
        countCategories.Add(60000);
        countCategories.Add(70000);
        countCategories.Add(80000);
        countCategories.Add(90000);
        countCategories.Add(100000);

        countCategories.Reverse();

        for (int i = 0; i < countCategories.Count; i++) {
            if (count >= countCategories[i]) {
                nextMultOfOneThou = countCategories.Count - i;

                nextMultOfOneThou--;
                break;
            }
        }

        if (nextMultOfOneThou > 10) {
            m_ironkillPlusOneCountText.Text = "+100 K";
        } else if (nextMultOfOneThou > 1) {
            m_ironkillPlusOneCountText.Text = "+" + nextMultOfOneThou + "0 K";
        } else {
            m_ironkillPlusOneCountText.Text = "1 K";
        }
    }

    /// <summary>
    /// Click handler for the more-games button. It stores the click time that the day-threshold
    /// checks compare against, sends an update request to the server, grants the configured gem
    /// reward, opens a store search with the configured text, and hides the button.
    /// </summary>
    private void UpdatedIronKillPlusOneCount(IUIObject Obj) {
        String currentMarket = String.Empty;
        int currentReward = 0;

        //Update timestamp
        CustomPlayerPref.SetString("MoreGamesFrequencyTimeStamp", DateTime.UtcNow.Ticks.ToString());

        ServerCodeWrapper.Instance.UpdateRequest( "UpdateIronkillPlusOneCount" );

        currentMarket = OnlineFeatures.MoreGamesAndroidSearchText;
        currentReward = OnlineFeatures.MoreGamesAndroidReward;

        UserData.Instance.BalanceCurrency.AddGems(currentReward);

        Application.OpenURL("https://play.google.com/store/search?q=" + currentMarket);

        m_ironkillplusone.gameObject.SetActive(false);
    }

    /// <summary>
    /// Like the other navigation handlers, the tap sound plays only when the UI sound dictionary
    /// has been filled; a missing key would throw.
    /// </summary>
    void PhotoModeBGDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "photo_mode_screen", 0);

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.ShowMenuScreen( "PhotoMode" );
    }

    /// <summary>
    /// Copies the robot's current energy into the meter and redraws it; does nothing when no robot
    /// is selected.
    /// </summary>
    void UpdateEnergyMeter() {
        if (UserData.Instance.SelectedRobot != null) {
            m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy;
            m_energyMeter.UpdateRobotEnergy();
        }
    }

    /// <summary>
    /// Rating-only refresh called through SetRatingUpdateScreen, leaving the model untouched.
    /// </summary>
    void UpdateStats() {
        if (UserData.Instance.SelectedRobot != null) {
            m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
            m_ratingBar.Value = UserData.Instance.SelectedRobot.Stats.Rating / UserData.Instance.SelectedRobot.Stats.MaxRating;
        }
    }

    /// <summary>
    /// Opening the robot cards clears the buy and play tutorial arrows.
    /// </summary>
    void RobotButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "robots_drawer_screen", 0);
        m_buyRobotArrow.SetActive(false);
        m_playButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void UpgradeButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "upgrade_screen", 0);
        m_upgradeButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("UpgradeScreen");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void GallaryButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "comingsoon_screen", 0);

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ERROR"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.ShowPopupScreen( "FightModePopup" );
    }

    /// <summary>
    /// Opens the shop popup on the robots tab. DefaultTab is set before ShowPopupScreen, so the
    /// shop opens on that tab.
    /// </summary>
    void RobotPackButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "robotpack_store_screen", 0);

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.ROBOTS;
        MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );
    }

    void SupportCardButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "research_card_screen", 0);
        m_playButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("SupportCardsScreen");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void PvPButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "pvp_screen", 0);
        m_playButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("PvPScreen");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void PlayButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "map_screen", 0);
        m_playButtonArrow.SetActive(false);
        MenuControllerObject.ShowMenuScreen("MapScreen");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void SettingsButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "settings_screen", 0);
        MenuControllerObject.ShowPopupScreen("SettingsPopupScreen");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Logs the click, opens the rate-us popup and plays the menu sound.
    /// </summary>
    void RateUsButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "rateus_screen", 0);
        MenuControllerObject.ShowPopupScreen("RateUsPopup");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void GiftButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.ShowMiniPopupScreen("RedeemCodePopUp");

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void DailyRewardDelegate(IUIObject obj) {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.ShowPopupScreen("DailyRewardPopUp");
    }

    /// <summary>
    /// Stores the selected robot as the clicked one so the robot cards screen can use it when it
    /// opens.
    /// </summary>
    void RobotInfoButtonDelegate(IUIObject obj) {
        UserData.Instance.ClickedRobotName = UserData.Instance.SelectedRobotName;
        MenuControllerObject.ShowMenuScreen("RobotCardsScreen");

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    void EnergyRefillButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "energy_refill_screen", 0);
        MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Enum.Parse throws if the robot's faction text does not name an eFactionType value. The
    /// faction image texture is loaded from "events_images/" using the lowercase enum name.
    /// </summary>
    void EnableRobotFaction() {
        string factionText = UserData.Instance.SelectedRobot.Faction;
        eFactionType currentFaction = (eFactionType)(int)Enum.Parse(typeof(eFactionType), factionText);

        UIButton factionButton = Utility.FindTransform(transform, "faction_image").GetComponent<UIButton>();
        factionButton.SetTexture(Resources.Load("events_images/" + currentFaction.ToString().ToLower()) as Texture2D);
    }

    /// <summary>
    /// These three run through Invoke by name from CallFTUE, so renaming them breaks the calls
    /// without a compile error.
    /// </summary>
    private void TierUpdateBonus()
    {
        MenuControllerObject.ShowPopupScreen("BuildUpdateInfo");
    }

	private void SingleDynamicPopup()
	{
			MenuControllerObject.ShowPopupScreen("SingleDynamicRobotPopUpScreen");
	}

	private void DailyBonusReward()
	{
		MenuControllerObject.ShowPopupScreen("DailyRewardPopUp");
	}

    #region Salary_Payout
    /// <summary>
    /// The badge shows the uncollected payout count and hides at zero or below. While the payout is
    /// not full, the countdown targets the time to full salary and reports back to this screen.
    /// </summary>
    public void ShowPayoutBadge() {
        if (SalaryPayoutSystem.Instance.RemainingPayoutToCollect <= 0) {
            m_salaryPayoutBadge.SetActive(false);
        } else {
            m_salaryPayoutBadge.SetActive(true);
            m_pendingSalaryPayoutCount.Text = SalaryPayoutSystem.Instance.RemainingPayoutToCollect.ToString();
        }

        if (!SalaryPayoutSystem.Instance.IsPayoutFull) {
            m_playerPayoutFullTime.Text = GetTextById("payout_time_text");
            m_playerPayoutCountDown.GetComponent<TimeCountDown>().TargetTime = SalaryPayoutSystem.Instance.TimeToFullSalary;
            m_playerPayoutCountDown.GetComponent<TimeCountDown>().UpdateScreen = this;
        }
    }
    #endregion

    #region Achievement
    /// <summary>
    /// Same rule for achievements: the badge count shows only while there are rewards left to
    /// collect.
    /// </summary>
    public void ShowAchievementBadge() {
        if (AchievementManager.Instance.RemainingAchievementRewardToCollect <= 0) {
            m_achievementBadge.gameObject.SetActive(false);
        } else {
            m_achievementBadge.gameObject.SetActive(true);
            m_achievementCount.Text = AchievementManager.Instance.RemainingAchievementRewardToCollect.ToString();
        }
    }
    #endregion


    /// <summary>
    /// During the tutorial, tapping payout removes the guiding arrow before the popup opens.
    /// </summary>
    void PlayerPayoutButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "championship_funds_screen", 0);
        if (!FTUE.Instance.IsFTUEComplete) {
            m_collectSalaryArrow.SetActive(false);
        }

        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        MenuControllerObject.ShowPopupScreen("PayoutPopupScreen");
    }

    void AchievementButtonDelegate(IUIObject obj) {
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "achievements_screen", 0);
        MenuControllerObject.ShowPopupScreen("AchievementsPopupScreen");
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Shows or hides the payout button; CallFTUE hides it before the collect-payout tutorial
    /// stage.
    /// </summary>
    public void EnablePlayerPayoutButton(bool enable) {
        m_playerPayoutButton.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Shows and enables the payout button with its arrow even while ButtonControl has other
    /// buttons locked, then refreshes the screen.
    /// </summary>
    public void IntroduceChamptionShipFund() {
        m_playerPayoutButton.gameObject.SetActive(true);
        m_playerPayoutButton.controlIsEnabled = true;

        m_collectSalaryArrow.SetActive(true);
        UpdateScreen();
    }

    /// <summary>
    /// Opens a share page, grants gems unless rewards are disabled, and stores "gplus_click".
    /// ShowScreen reads that key to keep the button and its text hidden from then on.
    /// </summary>
    void GPlusDelegate(IUIObject obj) {
        Application.OpenURL("https://plus.google.com/share?url={https://play.google.com/store/apps/details?id=com.torrimexsg.ironkill}");

        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "menu_scene", "gplus", 0);

        if (!OnlineFeatures.GPlusRewardsDisabled) {

            int currentReward = OnlineFeatures.GPlusReward;
            UserData.Instance.BalanceCurrency.AddGems(currentReward);
        }
        CustomPlayerPref.SetInt("gplus_click", 1);
        m_gplusButton.gameObject.SetActive(false);
        m_gplusRewardText.gameObject.SetActive(false);
    }
}
