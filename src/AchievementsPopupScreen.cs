/*
 * Runs the achievements popup. On Start it instantiates one card per entry in AchievementManager's
 * data list into a scroll list and binds each card to its index. Each ShowScreen redraws every
 * card and the completed-count text. Closing through either the trans or the close button hides
 * the popup, after which the garage screen's badges are refreshed. The Google Play and challenge
 * buttons both open the platform achievements view when online and signed in, or a no-internet
 * notice when offline.
 */
using UnityEngine;


public class AchievementsPopupScreen : PopupBase, IMenuScreen
{

    private UIButton m_trans;
    private UIButton m_closeButton;
    private UIButton m_challengeFriendButton;
    private UIButton m_googlePlayButton;
    private UIScrollList m_achievementScrollList;
    private GameObject m_achievementPrefab;
    private SpriteText m_achievementCompleteRatioText;

    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Registers for the "GPLoginSuccessful" notification.
        NotificationCenter.Instance.AddObserver(this, "GPLoginSuccessful");

        // Cards are built once here. ShowScreen only refreshes whatever items the list already
        // holds, so a show before Start finds no cards.
        MakeAchievementList();

        // Of the two buttons that share one action, only the Google Play one is left visible.
        m_challengeFriendButton.gameObject.SetActive(false);
        m_googlePlayButton.gameObject.SetActive(true);
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();
    }

    #region Screen implementation
    /// <summary>
    /// Calls the base lookup first, then resolves children by fixed path and loads the card prefab
    /// from Resources. The trans and close buttons share one handler.
    /// </summary>
    public new void GetAllHandler()
    {
        base.GetAllHandler();

        m_trans = transform.Find("achievements/bg/trans").GetComponent<UIButton>();
        m_closeButton = transform.Find("achievements/bg/close_button").GetComponent<UIButton>();
        m_challengeFriendButton = transform.Find("achievements/challengefriend_button").GetComponent<UIButton>();
        m_googlePlayButton = transform.Find("achievements/googleplay_button").GetComponent<UIButton>();
        m_achievementScrollList = transform.Find("achievements/achievement_list").GetComponent<UIScrollList>();
        m_achievementCompleteRatioText = transform.Find("achievements/Completed_ratio").GetComponent<SpriteText>();

        m_achievementPrefab = Resources.Load("menu_prefabs/AchievementCardContainer") as GameObject;

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
        m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_challengeFriendButton.SetValueChangedDelegate(ChallengeFriendButtonDelegate);
        m_googlePlayButton.SetValueChangedDelegate(GooglePlayDelegate);
    }

    /// <summary>
    /// Refreshes every card and the ratio text before repositioning the list items.
    /// </summary>
    public void ShowScreen( bool immidiate = false )
    {
        base.ShowScreen(immidiate);
        UpdateAchievementList();
        m_achievementScrollList.PositionItems();
    }

    /// <summary>
    /// Shows the garage screen's payout and achievement badges, then always reports success.
    /// </summary>
    public bool HideScreen( bool immidiate = false )
    {
        base.HideScreen(immidiate);
        MenuControllerObject.GarageScreenObject.ShowPayoutBadge();
		MenuControllerObject.GarageScreenObject.ShowAchievementBadge ();
        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    /// <summary>
    /// There is no back target: the method always returns an empty string.
    /// </summary>
    public new string BackScreenName()
    {
        base.BackScreenName();
        return string.Empty;
    }
    #endregion

    #region delegates
    void CloseButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }
        MenuControllerObject.HidePopupScreen();
    }

    /// <summary>
    /// Online but not signed in does nothing. Offline shows a confirm popup whose only effect on
    /// dismissal is a tap sound.
    /// </summary>
    void ShowAchievementsUI()
    {
        if (Utility.NetworkAvailability)
        {
            if (CustomAuthentication.Instance.IsAuthenticated)
            {
                if (UISFXHelper.uiSfxDict.Count > 0)
                {
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                }
                CustomAuthentication.Instance.ShowAchievements();
            }
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"),
                                        GetTextById ("no_internet_msg"), string.Empty,
                                        GetTextById("ok_text"), GenericPopup.PopupType.Confirm,
                                        (status) =>
                                        {
                                            if (UISFXHelper.uiSfxDict.Count > 0)
                                            {
                                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
                                            }
                                        },
                                        false);
        }
    }

    void GooglePlayDelegate(IUIObject obj)
    {
        ShowAchievementsUI();
    }

    void ChallengeFriendButtonDelegate(IUIObject obj)
    {
        ShowAchievementsUI();
    }
    #endregion

    #region methods
    /// <summary>
    /// Each card's AchievementCard component sits on the "card" child of the container prefab, and
    /// FillBasicData(i) ties it to data entry i and its saved state. Items are repositioned after
    /// every add.
    /// </summary>
    private void MakeAchievementList()
    {
        int achievementCount = AchievementManager.Instance.AchievementDataList.Count;

        if (achievementCount <= 0)
            return;

        for (int i = 0; i < achievementCount; i++)
        {
            GameObject newCard = GameObject.Instantiate(m_achievementPrefab) as GameObject;
            Transform cardTrans = newCard.transform.Find("card");
            cardTrans.GetComponent<AchievementCard>().FillBasicData(i);
            m_achievementScrollList.AddItem(newCard);
            m_achievementScrollList.PositionItems();

        }
    }

    private void UpdateAchievementList()
    {
        for (int i = 0; i < m_achievementScrollList.Count; i++)
        {
            Transform trans = m_achievementScrollList.GetItem(i).transform;
            Transform cardTrans = trans.Find("card");
            cardTrans.GetComponent<AchievementCard>().UpdateData();
        }

        // The format arguments are the manager's completed total and overall total, in that order.
        m_achievementCompleteRatioText.Text = string.Format(GetTextById("Completed_ratio"), AchievementManager.Instance.TotalCompleteAchievements, AchievementManager.Instance.TotalAchievements);
    }

    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    #endregion

    public void UpdateAchievementCard()
    {

    }

}
