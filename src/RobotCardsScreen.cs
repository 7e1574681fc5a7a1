/*
 * Shows the player's robot cards in five tier scroll lists, with five radio buttons choosing which
 * list is visible. Awake finds the child widgets by path and Start fills each list once with cards
 * built from a prefab and RobotDataReader's per-tier name lists. ShowScreen picks a tier and a
 * robot name (m_finalRobotName), and ChangeFactionListDelegate, called directly or through a radio
 * button change, turns on that list, highlights the card, writes UserData.ClickedRobotName and
 * opens the info popup. Badges on the tier buttons and cards mark delivered robots; tapping such a
 * card removes it from the delivered list and redraws the badges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RobotCardsScreen : MenuBaseScreen, IMenuScreen
{
    // vars inspector
    public string BackScreen;
    /// <summary>
    /// Cleared at the end of every ShowScreen; nothing in this class sets it to true.
    /// </summary>
    public bool AnyRobotPurchased;

    // settable
    public eTierType SpecificTier = eTierType.NONE;
    /// <summary>
    /// Name of the robot the next ChangeFactionListDelegate call should select;
    /// ChangeFactionListDelegate clears it once it has used it, so later manual tier switches
    /// select the first card instead.
    /// </summary>
    private string m_finalRobotName = string.Empty;

    // vars
    private UIButton m_backButton;
    private UIButton m_robotInfoButton;
    private UIScrollList m_tierOneScrollList;
    private UIScrollList m_tierTwoScrollList;
    private UIScrollList m_tierThreeScrollList;
    private UIScrollList m_tierFourScrollList;
    private UIScrollList m_tierFiveScrollList;
    private GameObject m_cardContainerPrefab;
    private UIRadioBtn m_tierOneRadioBtn;
    private UIRadioBtn m_tierTwoRadioBtn;
    private UIRadioBtn m_tierThreeRadioBtn;
    private UIRadioBtn m_tierFourRadioBtn;
    private UIRadioBtn m_tierFiveRadioBtn;
    /// <summary>
    /// isFirstTimeCall stays false until the first HideScreen, which returns early without clearing
    /// any state. m_bIsFirstTimeSFXCall stays false until ChangeFactionListDelegate first runs to
    /// its end, so that first tier switch plays no sound.
    /// </summary>
    private bool isFirstTimeCall = false, m_bIsFirstTimeSFXCall = false;
    /// <summary>
    /// The card whose frame is highlighted; each new selection turns the old frame off first, so
    /// only one card shows a frame.
    /// </summary>
    private RobotCardContainerInfo m_selectedFrame = null;
    private RobotInfoPopUp m_robotInfoPopUp = null;
    // new badge
    private GameObject m_tierOneBadge;
    private GameObject m_tierTwoBadge;
    private GameObject m_tierThreeBadge;
    private GameObject m_tierFourBadge;
    private GameObject m_tierFiveBadge;
    /// <summary>
    /// Lets other screens reach the info popup this screen drives.
    /// </summary>
    public RobotInfoPopUp RobotInfoContainer
    {
        get { return this.m_robotInfoPopUp; }
    }
    public RobotCardContainerInfo SelectedFrame
    {
        get { return this.m_selectedFrame; }
    }
    // Use this for initialization
    override protected void Awake()
    {
        // References are found here so that they exist before Start fills the lists and before any
        // ShowScreen.
        base.Awake();
        GetAllHandler();
    }
    void Start()
    {
        // Cards are built once for the life of the screen; UpdateScreen only refreshes their
        // status afterwards.
        base.Start();
        // add card Ui to sroll list
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_I], ref m_tierOneScrollList);
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_II], ref m_tierTwoScrollList);
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_III], ref m_tierThreeScrollList);
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_IV], ref m_tierFourScrollList);
        AddCardsToScrollList(RobotDataReader.Instance.RobotListByTier[eTierType.TIER_V], ref m_tierFiveScrollList);
    }
    // Update is called once per frame
    override protected void Update()
    {
        base.Update();

        // Debug shortcut for switching to the tier five list.
        if (Globals.CheatEnabled && Input.GetKeyDown(KeyCode.Alpha5))
        {
            m_tierOneRadioBtn.Value = false;
            m_tierFiveRadioBtn.Value = true;
            ChangeFactionListDelegate(m_tierFiveRadioBtn);
        }
    }
    /// <summary>
    /// Every path is relative to this screen's transform; if a child is missing, Find returns null
    /// and the chained GetComponent throws. All five radio buttons share one delegate, which works
    /// out the tier from which button is on.
    /// </summary>
    public void GetAllHandler()
    {
        isFirstTimeCall = false;
        m_backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
        m_robotInfoButton = transform.Find("CL/info_button").GetComponent<UIButton>();
        // The info button stays hidden here; ButtonControl and GetRobotCardDelegate only change
        // whether it is enabled.
        m_robotInfoButton.gameObject.SetActive(false);
        m_tierOneScrollList = transform.Find("BC/Cards/tier1_list").GetComponent<UIScrollList>();
        m_tierTwoScrollList = transform.Find("BC/Cards/tier2_list").GetComponent<UIScrollList>();
        m_tierThreeScrollList = transform.Find("BC/Cards/tier3_list").GetComponent<UIScrollList>();
        m_tierFourScrollList = transform.Find("BC/Cards/tier4_list").GetComponent<UIScrollList>();
        m_tierFiveScrollList = transform.Find("BC/Cards/tier5_list").GetComponent<UIScrollList>();
        m_tierOneRadioBtn = transform.Find("BC/bottom_bar/tier1_button").GetComponent<UIRadioBtn>();
        m_tierTwoRadioBtn = transform.Find("BC/bottom_bar/tier2_button").GetComponent<UIRadioBtn>();
        m_tierThreeRadioBtn = transform.Find("BC/bottom_bar/tier3_button").GetComponent<UIRadioBtn>();
        m_tierFourRadioBtn = transform.Find("BC/bottom_bar/tier4_button").GetComponent<UIRadioBtn>();
        m_tierFiveRadioBtn = transform.Find("BC/bottom_bar/tier5_button").GetComponent<UIRadioBtn>();


        // Must be loaded before Start, because AddCardsToScrollList instantiates this prefab for
        // every card.
        m_cardContainerPrefab = Resources.Load("menu_prefabs/RobotCardContainer") as GameObject;
        m_backButton.SetValueChangedDelegate(BackButtonDelegate);
        m_robotInfoPopUp = transform.Find("CR/RobotInfoPopUp").GetComponent<RobotInfoPopUp>();

        // new badge
        m_tierOneBadge = transform.Find("BC/bottom_bar/tier1_button/badge").gameObject;
        m_tierTwoBadge = transform.Find("BC/bottom_bar/tier2_button/badge").gameObject;
        m_tierThreeBadge = transform.Find("BC/bottom_bar/tier3_button/badge").gameObject;
        m_tierFourBadge = transform.Find("BC/bottom_bar/tier4_button/badge").gameObject;
        m_tierFiveBadge = transform.Find("BC/bottom_bar/tier5_button/badge").gameObject;


        m_robotInfoButton.SetValueChangedDelegate(ShowRobotDescriptionDelegate);

        m_tierOneRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
        m_tierTwoRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
        m_tierThreeRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
        m_tierFourRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
        m_tierFiveRadioBtn.SetValueChangedDelegate(ChangeFactionListDelegate);
    }
    // IMenuScreen
    public void ShowScreen(bool immidiate = false)
    {
        gameObject.SetActive(true);

        // if come from support botton, showing specific tier
        if (SpecificTier != eTierType.NONE)
        {
            switch (SpecificTier)
            {
                case eTierType.TIER_I:
                    {
                        m_tierOneRadioBtn.Value = true;

                    }
                    break;
                case eTierType.TIER_II:
                    {
                        m_tierTwoRadioBtn.Value = true;
                    }
                    break;
                case eTierType.TIER_III:
                    {
                        m_tierThreeRadioBtn.Value = true;
                    }
                    break;
                case eTierType.TIER_IV:
                    {
                        m_tierFourRadioBtn.Value = true;
                    }
                    break;
                case eTierType.TIER_V:
                    {
                        m_tierFiveRadioBtn.Value = true;
                    }
                    break;
            }
        }

        // Card status is refreshed before selection so the popup and frames reflect current data.
        UpdateScreen();

        // While the tutorial runs, buttons are enabled first; only the buy-robot stage disables
        // them again and forces tier one.
        if (FTUE.Instance.IsFTUEComplete == false)
        {
            ButtonControl(true);

            if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
            {
                ButtonControl(false);
                // Invoke finds the method by name, so this string must keep matching
                // ShowBuyHelpBubble; the bubble appears half a second later.
                Invoke("ShowBuyHelpBubble", 0.5f);
                m_robotInfoPopUp.HideScreen(false);
                m_tierOneRadioBtn.Value = true;
                // Called directly because setting Value to true does nothing more when tier one is
                // already on.
                ChangeFactionListDelegate(m_tierOneRadioBtn);
            }
            else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
            {
                // The delivery stage selects the delivered or in-delivery robot without the
                // clicked-name fallbacks of LoadRobot.
                FTUELoadRobot();
            }
            else
            {
                LoadRobot();
            }
        }
        else
        {
            LoadRobot();
        }

        // Runs after selection, so a card selected above still gets its badge turned on here if
        // its robot is in the delivered list.
        ShowBadge();
        AnyRobotPurchased = false;
    }

    /// <summary>
    /// Touches only the five tier buttons and the info button; the back button and the cards stay
    /// usable.
    /// </summary>
    public void ButtonControl(bool enable)
    {
        m_tierOneRadioBtn.controlIsEnabled = enable;
        m_tierTwoRadioBtn.controlIsEnabled = enable;
        m_tierThreeRadioBtn.controlIsEnabled = enable;
        m_tierFourRadioBtn.controlIsEnabled = enable;
        m_tierFiveRadioBtn.controlIsEnabled = enable;
        m_robotInfoButton.controlIsEnabled = enable;
    }

    /// <summary>
    /// Always returns true. The first call only deactivates the screen; later calls also clear the
    /// clicked robot and the requested tier and refresh the garage screen.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        gameObject.SetActive(false);
        if (!isFirstTimeCall)
        {
            isFirstTimeCall = true;
            return true;
        }
        UserData.Instance.ClickedRobotName = string.Empty;
        SpecificTier = eTierType.NONE;
        HideBottomBarPanel();
        return true;
    }
    /// <summary>
    /// Its only effect is refreshing the garage screen through MenuControllerObject.
    /// </summary>
    public void HideBottomBarPanel()
    {
        MenuControllerObject.GarageScreenObject.UpdateScreen();
    }
    /// <summary>
    /// Asks every card in all five lists to refresh its status.
    /// </summary>
    public void UpdateScreen()
    {
        UpdateCardStutas(ref m_tierOneScrollList);
        UpdateCardStutas(ref m_tierTwoScrollList);
        UpdateCardStutas(ref m_tierThreeScrollList);
        UpdateCardStutas(ref m_tierFourScrollList);
        UpdateCardStutas(ref m_tierFiveScrollList);
    }
    public void SetBoughtCardNull()
    {

    }
    public void EndOldBoughtTimer()
    {

    }
    /// <summary>
    /// BackButtonDelegate passes this name to MenuControllerObject.ShowMenuScreen.
    /// </summary>
    public string BackScreenName()
    {
        return BackScreen;
    }
    // method
    private void FTUELoadRobot()
    {
        // For example, if GetDeliveredRobotName returns empty and GetUnderDeliveryRobotName
        // returns a name, that name is used.
        string m_robotName = (string.IsNullOrEmpty(UserData.Instance.GetDeliveredRobotName()))
            ? UserData.Instance.GetUnderDeliveryRobotName()
            : UserData.Instance.GetDeliveredRobotName();

        if (string.IsNullOrEmpty(m_robotName) && UserData.Instance.OwnedRobots.Count > 0)
        {
            m_robotName = UserData.Instance.OwnedRobots[0];
        }
        m_finalRobotName = m_robotName;

        if (!string.IsNullOrEmpty(m_robotName))
        {
            eTierType m_tier = RobotDataReader.Instance.GetTier(m_robotName);
            // call form here because the radio button does not trigger the delegate
            if (m_tier == eTierType.TIER_I)
            {
                // If the button is already on, the delegate is called here; otherwise turning it
                // on is left to start the switch.
                if (m_tierOneRadioBtn.Value)
                {
                    ChangeFactionListDelegate(m_tierOneRadioBtn);
                }
                else
                {
                    m_tierOneRadioBtn.Value = true;
                }
            }
            else if (m_tier == eTierType.TIER_II)
            {
                if (m_tierTwoRadioBtn.Value)
                {
                    ChangeFactionListDelegate(m_tierTwoRadioBtn);
                }
                else
                {
                    m_tierTwoRadioBtn.Value = true;
                }
            }
            else if (m_tier == eTierType.TIER_III)
            {
                if (m_tierThreeRadioBtn.Value)
                {
                    ChangeFactionListDelegate(m_tierThreeRadioBtn);
                }
                else
                {
                    m_tierThreeRadioBtn.Value = true;
                }
            }
            else if (m_tier == eTierType.TIER_IV)
            {
                if (m_tierFourRadioBtn.Value)
                {
                    ChangeFactionListDelegate(m_tierFourRadioBtn);
                }
                else
                {
                    m_tierFourRadioBtn.Value = true;
                }
            }
            else
            {
                if (m_tierFiveRadioBtn.Value)
                {
                    ChangeFactionListDelegate(m_tierFiveRadioBtn);
                }
                else
                {
                    m_tierFiveRadioBtn.Value = true;
                }
            }
        }
    }
    /// <summary>
    /// Picks the robot to select for the normal, non-tutorial path and then switches to its tier
    /// the same way FTUELoadRobot does.
    /// </summary>
    private void LoadRobot()
    {
        string m_robotName = (string.IsNullOrEmpty(UserData.Instance.GetDeliveredRobotName())) ? UserData.Instance.GetUnderDeliveryRobotName() : UserData.Instance.GetDeliveredRobotName();
        // With no selected robot and at least one owned, the first owned robot wins and the
        // clicked and delivered names below are skipped, since m_finalRobotName is no longer
        // empty.
        if (UserData.Instance.SelectedRobot == null && UserData.Instance.OwnedRobots.Count > 0)
        {
            m_finalRobotName = UserData.Instance.OwnedRobots[0];
        }

        // Priority when still empty: the clicked robot name, then the delivered or in-delivery
        // name, then the first card of whichever tier button is on, with tier five when none of
        // the first four is.
        if (string.IsNullOrEmpty(m_finalRobotName))
        {
            if (!string.IsNullOrEmpty(UserData.Instance.ClickedRobotName))
            {
                m_finalRobotName = UserData.Instance.ClickedRobotName;

                // The congratulation popup is only started on this branch, when the clicked name
                // is used and the event reward was won.
                if (EventRewardScreen.IsPlayerWonReward)
                {
                    StartCoroutine(MenuControllerObject.EventRewardPopUp.ShowRobotCongratulationPopup());
                }
            }
            else if (!string.IsNullOrEmpty(m_robotName))
            {
                m_finalRobotName = m_robotName;
            }
            else if (m_tierOneRadioBtn.Value)
            {
                // GetItem(0) expects the chosen tier list to hold at least one card.
                m_finalRobotName = m_tierOneScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
            else if (m_tierTwoRadioBtn.Value)
            {
                m_finalRobotName = m_tierTwoScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
            else if (m_tierThreeRadioBtn.Value)
            {
                m_finalRobotName = m_tierThreeScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
            else if (m_tierFourRadioBtn.Value)
            {
                m_finalRobotName = m_tierFourScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
            else
            {
                m_finalRobotName = m_tierFiveScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>().RobotName;
            }
        }
        // The tier comes from the chosen name, so a name set in a list of another tier still moves
        // the screen to that robot's own tier.
        eTierType m_tier = RobotDataReader.Instance.GetTier(m_finalRobotName);

        // call form here because the radio button does not trigger the delegate
        if (m_tier == eTierType.TIER_I){
            if(m_tierOneRadioBtn.Value){
                ChangeFactionListDelegate (m_tierOneRadioBtn);
            }
            else{
                m_tierOneRadioBtn.Value = true;
            }
        }
        else if (m_tier == eTierType.TIER_II){
            if(m_tierTwoRadioBtn.Value){
                ChangeFactionListDelegate (m_tierTwoRadioBtn);
            }
            else{
                m_tierTwoRadioBtn.Value = true;
            }
        }
        else if (m_tier == eTierType.TIER_III){
            if(m_tierThreeRadioBtn.Value){
                ChangeFactionListDelegate (m_tierThreeRadioBtn);
            }
            else{
                m_tierThreeRadioBtn.Value = true;
            }
        }
        else if (m_tier == eTierType.TIER_IV){
            if(m_tierFourRadioBtn.Value){
                ChangeFactionListDelegate (m_tierFourRadioBtn);
            }
            else{
                m_tierFourRadioBtn.Value = true;
            }
        }
        else{
            if(m_tierFiveRadioBtn.Value){
                ChangeFactionListDelegate (m_tierFiveRadioBtn);
            }
            else{
                m_tierFiveRadioBtn.Value = true;
            }
        }
    }

    /// <summary>
    /// Recomputes every badge from scratch: all five tier badges go off, delivered counts are
    /// recalculated, then each delivered robot turns on its tier badge and its own card badge. Card
    /// badges are only turned on here; GetRobotCardDelegate and ChangeFactionListDelegate turn them
    /// off.
    /// </summary>
    public void ShowBadge()
    {
        m_tierOneBadge.SetActive(false);
        m_tierTwoBadge.SetActive(false);
        m_tierThreeBadge.SetActive(false);
        m_tierFourBadge.SetActive(false);
        m_tierFiveBadge.SetActive(false);

        // Must run before the loop, which reads the per-tier delivered counts it fills in.
        UserData.Instance.CalculateDelieveredRobotCount();

        if (UserData.Instance.IsAnyRobotInDeliveredList)
        {
            for (int i = 0; i < UserData.Instance.DeliveredRobotList.Count; i++)
            {
                string tRobotName = UserData.Instance.DeliveredRobotList[i];
                eTierType tRobotTier = RobotDataReader.Instance.GetTier(tRobotName);

                if (tRobotTier == eTierType.TIER_I)
                {
                    // A tier badge needs both a delivered robot of that tier in the list and a
                    // positive count for the tier; the activeSelf check just skips setting it
                    // again.
                    if (!m_tierOneBadge.activeSelf && UserData.Instance.TierOneDeliveredRobotCount > 0)
                    {
                        m_tierOneBadge.SetActive(true);
                    }
                    // The card is looked up by robot name among the list's descendants.
                    RobotCardContainerInfo listItemFrameObj = Utility.FindTransform(m_tierOneScrollList.transform, tRobotName).GetComponent<RobotCardContainerInfo>();
                    listItemFrameObj.EnableBadge(true);
                }
                else if (tRobotTier == eTierType.TIER_II)
                {
                    if (!m_tierTwoBadge.activeSelf && UserData.Instance.TierTwoDeliveredRobotCount > 0)
                    {
                        m_tierTwoBadge.SetActive(true);
                    }
                    RobotCardContainerInfo listItemFrameObj = Utility.FindTransform(m_tierTwoScrollList.transform, tRobotName).GetComponent<RobotCardContainerInfo>();
                    listItemFrameObj.EnableBadge(true);

                }
                else if (tRobotTier == eTierType.TIER_III)
                {
                    if (!m_tierThreeBadge.activeSelf && UserData.Instance.TierThreeDeliveredRobotCount > 0)
                    {
                        m_tierThreeBadge.SetActive(true);
                    }
                    RobotCardContainerInfo listItemFrameObj = Utility.FindTransform(m_tierThreeScrollList.transform, tRobotName).GetComponent<RobotCardContainerInfo>();
                    listItemFrameObj.EnableBadge(true);
                }
                else if (tRobotTier == eTierType.TIER_IV)
                {
                    if (!m_tierFourBadge.activeSelf && UserData.Instance.TierFourDeliveredRobotCount > 0)
                    {
                        m_tierFourBadge.SetActive(true);
                    }
                    RobotCardContainerInfo listItemFrameObj = Utility.FindTransform(m_tierFourScrollList.transform, tRobotName).GetComponent<RobotCardContainerInfo>();
                    listItemFrameObj.EnableBadge(true);
                }
                else
                {
                    if (!m_tierFiveBadge.activeSelf && UserData.Instance.TierFiveDeliveredRobotCount > 0)
                    {
                        m_tierFiveBadge.SetActive(true);
                    }
                    RobotCardContainerInfo listItemFrameObj = Utility.FindTransform(m_tierFiveScrollList.transform, tRobotName).GetComponent<RobotCardContainerInfo>();
                    listItemFrameObj.EnableBadge(true);
                }
            }

        }

    }

    /// <summary>
    /// Anchors the bubble on the tier one list, one unit left and six up; a list at (0, 0, z) gives
    /// (-1, 6, z).
    /// </summary>
    private void ShowBuyHelpBubble()
    {
        Vector3 tPos = m_tierOneScrollList.transform.position;
        tPos.x--;
        tPos.y = tPos.y + 6.0f;
        HelpBubble.ShowBubbleFTUE(tPos, InfoBubble.eBubbleAlignement.None, string.Empty, GetTextById("build_first_robot_txt"), 4.0f);
    }
    // delegate
    private void BackButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Uses the enum's order: at any tutorial stage before delivery, leaving is refused and the
        // support character taunt is shown instead.
        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE < eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
        {
            NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("no_robot_taunt"), InfoBubble.eCallOfAction.None, () => { });
        }
        else
        {
            m_robotInfoPopUp.HideScreen();
            MenuControllerObject.ShowMenuScreen(BackScreenName());

            // Leaving clears a pending robots new-content flag and makes the garage refresh its
            // new-content display.
            if (XPManager.Instance.NewContentUnlock == "robots")
            {
                XPManager.Instance.NewContentUnlock = string.Empty;
                MenuControllerObject.GarageScreenObject.UpdateNewContentStatus();
            }
            UserData.Instance.ClickedRobotName = string.Empty;
        }

    }

    /// <summary>
    /// The tier is taken from which button is on, checked from one to five, not from which button
    /// fired; a call for a button that is off does nothing.
    /// </summary>
    private void ChangeFactionListDelegate(IUIObject obj)
    {
        Debug.Log("ChangeFactionListDelegate 1");
        if (obj.gameObject.GetComponent<UIRadioBtn>().Value == false)
        {
            return;
        }
        Debug.Log("ChangeFactionListDelegate 2");
        // The old highlight goes off before the new tier is chosen; if the new list is empty,
        // m_selectedFrame is left as it was.
        if (m_selectedFrame != null)
        {
            m_selectedFrame.EnableFrame(false);
        }

        if (m_tierOneRadioBtn.Value)
        {

            m_tierOneScrollList.gameObject.SetActive(true);
            m_tierTwoScrollList.gameObject.SetActive(false);
            m_tierThreeScrollList.gameObject.SetActive(false);
            m_tierFourScrollList.gameObject.SetActive(false);
            m_tierFiveScrollList.gameObject.SetActive(false);

            //not to play sound for reset when player comes back to robo-menu from building-menu
            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierOneScrollList.Count > 0)
            {
                // A pending name is looked up in this tier's list; without one the first card is
                // selected.
                if (!string.IsNullOrEmpty(m_finalRobotName))
                {
                    m_selectedFrame = Utility.FindTransform(m_tierOneScrollList.transform, m_finalRobotName).GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierOneScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                // The card's parent is the list item container added in AddCardsToScrollList, and
                // the scroll to it takes 0.2 seconds.
                m_tierOneScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }


        }
        else if (m_tierTwoRadioBtn.Value)
        {
            m_tierOneScrollList.gameObject.SetActive(false);
            m_tierTwoScrollList.gameObject.SetActive(true);
            m_tierThreeScrollList.gameObject.SetActive(false);
            m_tierFourScrollList.gameObject.SetActive(false);
            m_tierFiveScrollList.gameObject.SetActive(false);

            //not to play sound for reset when player comes back to robo-menu from building-menu
            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierTwoScrollList.Count > 0)
            {
                if (!string.IsNullOrEmpty(m_finalRobotName))
                {
                    m_selectedFrame = Utility.FindTransform(m_tierTwoScrollList.transform, m_finalRobotName).GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierTwoScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                m_tierTwoScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }

        }
        else if (m_tierThreeRadioBtn.Value)
        {
            m_tierOneScrollList.gameObject.SetActive(false);
            m_tierTwoScrollList.gameObject.SetActive(false);
            m_tierThreeScrollList.gameObject.SetActive(true);
            m_tierFourScrollList.gameObject.SetActive(false);
            m_tierFiveScrollList.gameObject.SetActive(false);

            //not to play sound for reset when player comes back to robo-menu from building-menu
            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierThreeScrollList.Count > 0)
            {
                if (!string.IsNullOrEmpty(m_finalRobotName))
                {
                    m_selectedFrame = Utility.FindTransform(m_tierThreeScrollList.transform, m_finalRobotName).GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierThreeScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                m_tierThreeScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }
        }
        else if (m_tierFourRadioBtn.Value)
        {
            m_tierOneScrollList.gameObject.SetActive(false);
            m_tierTwoScrollList.gameObject.SetActive(false);
            m_tierThreeScrollList.gameObject.SetActive(false);
            m_tierFourScrollList.gameObject.SetActive(true);
            m_tierFiveScrollList.gameObject.SetActive(false);

            //not to play sound for reset when player comes back to robo-menu from building-menu
            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierFourScrollList.Count > 0)
            {
                if (!string.IsNullOrEmpty(m_finalRobotName))
                {
                    m_selectedFrame = Utility.FindTransform(m_tierFourScrollList.transform, m_finalRobotName).GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierFourScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                m_tierFourScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }

        }
        else if (m_tierFiveRadioBtn.Value)
        {
            Debug.Log("ChangeFactionListDelegate 4");
            m_tierOneScrollList.gameObject.SetActive(false);
            m_tierTwoScrollList.gameObject.SetActive(false);
            m_tierThreeScrollList.gameObject.SetActive(false);
            m_tierFourScrollList.gameObject.SetActive(false);
            m_tierFiveScrollList.gameObject.SetActive(true);

            //not to play sound for reset when player comes back to robo-menu from building-menu
            if (UISFXHelper.uiSfxDict.Count > 0 && m_bIsFirstTimeSFXCall)
            {
                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
            }

            if (m_tierFiveScrollList.Count > 0)
            {
                if (!string.IsNullOrEmpty(m_finalRobotName))
                {
                    m_selectedFrame = Utility.FindTransform(m_tierFiveScrollList.transform, m_finalRobotName).GetComponent<RobotCardContainerInfo>();
                }
                else
                {
                    m_selectedFrame = m_tierFiveScrollList.GetItem(0).transform.GetComponentInChildren<RobotCardContainerInfo>();
                }
                m_tierFiveScrollList.ScrollToItem(m_selectedFrame.transform.parent.GetComponent<UIListItemContainer>(), 0.2f);
            }

        }
        // control frame

        if (!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
        {
            if (UserData.Instance.OwnedRobots.Count <= 0)
            {
                m_selectedFrame = null;
                return;
            }
        }

        // Selecting here writes ClickedRobotName and hides the card badge of a delivered robot,
        // but unlike a tap it leaves the robot in the delivered list.
        if (m_selectedFrame != null)
        {
            m_selectedFrame.EnableFrame(true);

            UserData.Instance.ClickedRobotName = m_selectedFrame.RobotName;

            if (UserData.Instance.DeliveredRobotList.Contains(UserData.Instance.ClickedRobotName))
            {
                m_selectedFrame.EnableBadge(false);
            }
            m_robotInfoPopUp.ShowScreen();
        }
        // Clearing the name makes later tier switches select the first card of the new list.
        m_finalRobotName = string.Empty;
        m_bIsFirstTimeSFXCall = true;
        // Layout is redone after the frame ends, once the list activation changes have taken
        // effect.
        StartCoroutine(RepositionListItem());
    }
    /// <summary>
    /// Re-lays every list whose UIScrollList component is enabled; this checks the component flag,
    /// not whether the GameObject is active.
    /// </summary>
    private System.Collections.IEnumerator RepositionListItem()
    {
        yield return new WaitForEndOfFrame();
        if (m_tierOneScrollList.enabled)
        {
            m_tierOneScrollList.PositionItems();
        }
        if (m_tierTwoScrollList.enabled)
        {
            m_tierTwoScrollList.PositionItems();
        }
        if (m_tierThreeScrollList.enabled)
        {
            m_tierThreeScrollList.PositionItems();
        }
        if (m_tierFourScrollList.enabled)
        {
            m_tierFourScrollList.PositionItems();
        }
        if (m_tierFiveScrollList.enabled)
        {
            m_tierFiveScrollList.PositionItems();
        }
    }
    /// <summary>
    /// Each name becomes one list item: a container instance whose child "card" holds the info, so
    /// other methods reach a card through GetChild(0), GetComponentInChildren or the card's parent.
    /// Cards keep the tier list's order.
    /// </summary>
    private void AddCardsToScrollList(List<string> factionItemList, ref UIScrollList scrollList)
    {
        // if you change the info in card container change this method.
        for (int i = 0; i < factionItemList.Count; i++)
        {
            GameObject cardContainerObj = GameObject.Instantiate(m_cardContainerPrefab);
            Transform cardTransform = cardContainerObj.transform.Find("card");
            RobotCardContainerInfo cardInfoUI = cardTransform.GetComponent<RobotCardContainerInfo>();
            cardInfoUI.FillBasicInfo(factionItemList[i]);
            // Every card's tap goes to GetRobotCardDelegate.
            cardInfoUI.GetClickableButton().SetValueChangedDelegate(GetRobotCardDelegate);
            scrollList.AddItem(cardContainerObj);
        }
    }
    private void UpdateCardStutas(ref UIScrollList scrollList)
    {
        for (int i = 0; i < scrollList.Count; i++)
        {
            // Expects the card to be the first child of each container.
            Transform cardTransform = scrollList.GetItem(i).transform.GetChild(0);
            cardTransform.GetComponent<RobotCardContainerInfo>().UpdateCardStatusInfo();
        }
    }

    /// <summary>
    /// Sets the named layer on this transform and then on every descendant, depth first.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
    // delegate
    private void GetRobotCardDelegate(IUIObject obj)
    {
        // During the tutorial a tap closes the help bubble and enables the info button that
        // ButtonControl had disabled.
        if (!FTUE.Instance.IsFTUEComplete)
        {
            HelpBubble.HideBubble();
            m_robotInfoButton.controlIsEnabled = true;
        }
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        // Tapping the card that is already selected still plays the sound but changes nothing
        // else.
        if (m_selectedFrame != null && m_selectedFrame.gameObject == obj.transform.parent.gameObject)
        {
            return;
        }
        if (m_selectedFrame != null)
        {
            m_selectedFrame.EnableFrame(false);
        }

        m_selectedFrame = obj.transform.parent.GetComponent<RobotCardContainerInfo>();
        m_selectedFrame.EnableFrame(true);
        UserData.Instance.ClickedRobotName = m_selectedFrame.RobotName;

        // A tap on a delivered robot takes it off the delivered list, then ShowBadge redraws all
        // badges so the tier badge goes off once its last delivered robot is seen.
        if (UserData.Instance.DeliveredRobotList.Contains(UserData.Instance.ClickedRobotName))
        {
            m_selectedFrame.EnableBadge(false);
            UserData.Instance.RemoveRobotFromDeliveredList(UserData.Instance.ClickedRobotName);
            ShowBadge();
        }
        m_robotInfoPopUp.ShowScreen();

        // Every new selection by tap posts one view event with the robot name.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "view", 0);
    }

    /// <summary>
    /// Plays the tap sound and shows the clicked robot's description next to the info button.
    /// </summary>
    private void ShowRobotDescriptionDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The text id is the clicked robot name plus "_description"; with no clicked robot it is
        // just "_description".
        HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomLeft, string.Empty, GetTextById(UserData.Instance.ClickedRobotName + "_description"), 7f);

    }
}
