/*
 * Builds a popup that shows one of three scroll lists (defense log, attack log, inbox), filled
 * from ServerCodeWrapper data and switched by three radio buttons. Awake runs GetAllHandler, which
 * finds every child by path and wires the button delegates, so those fields are ready before
 * ShowScreen or any delegate runs. ShowScreen rebuilds all three lists, selects the tab held in
 * DefaultLogType and may show a banner ad. ChangeListDelegate leaves only the chosen list active
 * and writes the choice back to DefaultLogType, so the next ShowScreen reopens the same tab.
 */
using UnityEngine;
using SimpleJSON;

public class MessagesPopupScreen : PopupBase, IMenuScreen
{
	#region Member Variables
	/// <summary>
	/// Explicit int base with Defense = 0, so Attack is 1 and Inbox is 2.
	/// </summary>
	public enum eActivityLog : int
	{
		Defense = 0,
		Attack,
		Inbox
	}
	/// <summary>
	/// Tab selected by ShowScreen; ChangeListDelegate overwrites it on each new selection.
	/// </summary>
	public eActivityLog DefaultLogType = eActivityLog.Defense;

    private UIScrollList m_defenseLogScrollList;
    private UIScrollList m_attackLogScrollList;
    private UIScrollList m_inboxScrollList;

    /// <summary>
    /// Background button at messages/bg/trans; it shares CloseButtonDelegate with the close button,
    /// so tapping it also closes the popup.
    /// </summary>
    private UIButton m_trans;

    private UIButton m_closeButton;
    private UIRadioBtn m_defenseRadioBtn;
    private UIRadioBtn m_attackRadioBtn;
    private UIRadioBtn m_inboxRadioBtn;

    private GameObject m_fightLogPrefab;
	private GameObject m_inboxPrefab;
    /// <summary>
    /// One text object serves all three lists; it is shown when the visible list has no rows.
    /// </summary>
    private GameObject m_noMessagesTextObj;
	#endregion

	#region Monobehaviour Functions
	/// <summary>
	/// Awake
	/// </summary>
	private void Awake()
	{
		base.Awake();

        // Called here rather than in Start so the lookups and delegates are in place before the
        // popup is first shown.
        GetAllHandler();
	}
	
	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start()
	{
		base.Start();
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	private void Update()
	{
		base.Update();
	}
	#endregion
	
	#region Public Functions
	/// <summary>
	/// Gets all the handler specific to this menu screen
	/// </summary>
	public void GetAllHandler()
	{
		base.GetAllHandler();

		// Each prefab is a template that the Make methods instantiate once per row.
		m_fightLogPrefab = Resources.Load("menu_prefabs/FightLogContainer") as GameObject;
		m_inboxPrefab = Resources.Load("menu_prefabs/InboxContainer") as GameObject;

        // Paths are relative to this object; if a child is missing, transform.Find returns null
        // and GetComponent throws.
        m_defenseLogScrollList = transform.Find("messages/defense_log/defense_log_list").GetComponent<UIScrollList>();
		m_attackLogScrollList = transform.Find("messages/attack_log/attack_log_list").GetComponent<UIScrollList>();
		m_inboxScrollList = transform.Find("messages/inbox/inbox_list").GetComponent<UIScrollList>();

        m_defenseRadioBtn = transform.Find("messages/bottom_bar/defense_log_radio_btn").GetComponent<UIRadioBtn>();
        m_attackRadioBtn = transform.Find("messages/bottom_bar/attack_log_radio_btn").GetComponent<UIRadioBtn>();
        m_inboxRadioBtn = transform.Find("messages/bottom_bar/inbox_radio_btn").GetComponent<UIRadioBtn>();

        m_trans = transform.Find("messages/bg/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("messages/bg/close_button").GetComponent<UIButton>();
        m_noMessagesTextObj = transform.Find("messages/no_messages_text").gameObject;

        // The three radio buttons share one handler, which tells them apart by reference.
        m_defenseRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
        m_attackRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
        m_inboxRadioBtn.SetValueChangedDelegate(ChangeListDelegate);

        m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
    }

	/// <summary>
	/// Shows the screen.
	/// </summary>
	/// <param name="immidiate">If set to <c>true</c> [immidiate].</param>
	public new void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);

        // Each list is rebuilt from current server data; when a server list is empty, its method
        // returns early and earlier rows stay in the scroll list.
        MakeDefenseLogList();
        MakeAttackLogList();
        MakeInboxList();

        // Reset first, then turned on if any list that is still active has no rows; the Make
        // methods deactivate lists whose radio button is off.
        m_noMessagesTextObj.SetActive(false);
        if (m_defenseLogScrollList.gameObject.activeSelf && m_defenseLogScrollList.Count <= 0)
        { 
            m_noMessagesTextObj.SetActive(true);
        }
        if (m_attackLogScrollList.gameObject.activeSelf && m_attackLogScrollList.Count <= 0)
        {
            m_noMessagesTextObj.SetActive(true);
        }
        if (m_inboxScrollList.gameObject.activeSelf && m_inboxScrollList.Count <= 0)
        {
            m_noMessagesTextObj.SetActive(true);
        }

        // Selects the tab remembered in DefaultLogType.
        switch (DefaultLogType)
        {
            case eActivityLog.Defense:
                m_defenseRadioBtn.Value = true;

                break;
            case eActivityLog.Attack:
                m_attackRadioBtn.Value = true;

                break;
            case eActivityLog.Inbox:
                m_inboxRadioBtn.Value = true;

                break;
        }

        // The banner is shown only when non-incentive ads are not disabled.
        if (!Globals.IsNonIncentiveAdsDisabled)
        {
            CustomHeyzap.ShowBannerAd(string.Empty);
        }
	}
	
	/// <summary>
	/// Hides the screen.
	/// </summary>
	/// <param name="immidiate">If set to <c>true</c> [immidiate].</param>
	public new bool HideScreen(bool immidiate = false)
	{
		// Hides the banner too and always reports success.
		base.HideScreen(immidiate);
        CustomHeyzap.HideBannerAd();

        return true;
	}

	/// <summary>
	/// Updates the screen.
	/// </summary>
	public new void UpdateScreen()
	{
		base.UpdateScreen();
	}

	/// <summary>
	/// Backs the screen name. returns the name of screen to which this screen has to go to, on pressing back key on android.
	/// </summary>
	/// <returns>The screen name.</returns>
	public new string BackScreenName()
	{
		// The base result is discarded; this screen always returns an empty string.
		base.BackScreenName();

		return string.Empty;
	}
	#endregion

	#region Private Functions
    private void ChangeListDelegate(IUIObject obj)
    {
        // The sender is the radio button whose value changed.
        UIRadioBtn radioBtn = obj.gameObject.GetComponent<UIRadioBtn>();

        // Events with Value false come from the button being turned off; only the newly selected
        // button's event changes the lists.
        if (!radioBtn.Value)
            return;

        // Cleared here and turned back on below only if the chosen list is empty.
        m_noMessagesTextObj.SetActive(false);

        if (radioBtn == m_defenseRadioBtn)
        {
            m_defenseLogScrollList.gameObject.SetActive(true);
            m_attackLogScrollList.gameObject.SetActive(false);
            m_inboxScrollList.gameObject.SetActive(false);

            if (m_defenseLogScrollList.Count <= 0)
            {
                m_noMessagesTextObj.SetActive(true);
            }

			// Remembered so the next ShowScreen opens this tab.
			DefaultLogType = eActivityLog.Defense;
        }
        else if (radioBtn == m_attackRadioBtn)
        {
            m_defenseLogScrollList.gameObject.SetActive(false);
            m_attackLogScrollList.gameObject.SetActive(true);
            m_inboxScrollList.gameObject.SetActive(false);

            if (m_attackLogScrollList.Count <= 0)
            {
                m_noMessagesTextObj.SetActive(true);
            }

			DefaultLogType = eActivityLog.Attack;
        }
        else if (radioBtn == m_inboxRadioBtn)
        {
            m_defenseLogScrollList.gameObject.SetActive(false);
            m_attackLogScrollList.gameObject.SetActive(false);
            m_inboxScrollList.gameObject.SetActive(true);

            if (m_inboxScrollList.Count <= 0)
            {
                m_noMessagesTextObj.SetActive(true);
			}
			DefaultLogType = eActivityLog.Inbox;
		}
    }

    /// <summary>
    /// Handler for both the close button and the background button.
    /// </summary>
    private void CloseButtonDelegate(IUIObject obj)
    {
        MenuControllerObject.HidePopupScreen();

        // The sound plays only after the effect dictionary has been filled.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
        }

        // The banner ad is hidden on close as well.
        CustomHeyzap.HideBannerAd();
    }

    /// <summary>
    /// Make DefenseLog list
    /// </summary>
    private void MakeDefenseLogList()
    {
        // new data append
        int iServerLogItemCount = ServerCodeWrapper.Instance.DefenseLog.ItemList.Count;

        // No server items: the list is hidden unless its tab is selected, and nothing is cleared
        // or rebuilt.
        if (iServerLogItemCount <= 0)
        {
            if (!m_defenseRadioBtn.Value)
                m_defenseLogScrollList.gameObject.SetActive(false);

            return;
        }

        // Old rows are removed before rebuilding, so showing the popup again does not duplicate
        // entries.
        if (m_defenseLogScrollList.Count > 0)
        {
            m_defenseLogScrollList.ClearList(true);
        }

        // One prefab instance per server item, with data taken from the same index; for example, 3
        // items give 3 rows, repositioned after each add.
        for (int i = 0; i < iServerLogItemCount; i++)
        {
            GameObject logItem = (GameObject)Instantiate(m_fightLogPrefab);
            m_defenseLogScrollList.AddItem(logItem);
            m_defenseLogScrollList.PositionItems();
            // Passing true lets GetComponentInChildren find the card even on an inactive child.
            logItem.GetComponentInChildren<FightLogCard>(true).SetData(ServerCodeWrapper.Instance.DefenseLog.ItemList[i]);
        }

        // Rows are built while the list is active, then the list is hidden if its tab is not
        // selected.
        if (!m_defenseRadioBtn.Value)
            m_defenseLogScrollList.gameObject.SetActive(false);
    }

    /// <summary>
    /// Make AttackLog list
    /// </summary>
    private void MakeAttackLogList()
    {
        // new data append
        int iServerLogItemCount = ServerCodeWrapper.Instance.AttackLog.ItemList.Count;

        // Same steps as the defense list, using the attack log data.
        if (iServerLogItemCount <= 0)
        {
            if (!m_attackRadioBtn.Value)
                m_attackLogScrollList.gameObject.SetActive(false);

            return;
        }

        if (m_attackLogScrollList.Count > 0)
            m_attackLogScrollList.ClearList(true);

        for (int i = 0; i < iServerLogItemCount; i++)
        {
            GameObject logItem = (GameObject)Instantiate(m_fightLogPrefab);
            m_attackLogScrollList.AddItem(logItem);
            m_attackLogScrollList.PositionItems();
            logItem.GetComponentInChildren<FightLogCard>(true).SetData(ServerCodeWrapper.Instance.AttackLog.ItemList[i]);
        }

        if (!m_attackRadioBtn.Value)
            m_attackLogScrollList.gameObject.SetActive(false);
    }

	/// <summary>
	/// Make Inbox list
	/// </summary>
	private void MakeInboxList()
	{
		// new data append
		int iServerLogItemCount = ServerCodeWrapper.Instance.InboxData.ItemList.Count;

		// Same steps as the defense list, using the inbox data and the inbox prefab, whose rows
		// hold an InboxCard.
		if ( iServerLogItemCount <= 0 )
		{
			if ( !m_inboxRadioBtn.Value )
				m_inboxScrollList.gameObject.SetActive( false );
			
			return;
		}
		
		if ( m_inboxScrollList.Count > 0 )
		{
			m_inboxScrollList.ClearList( true );
		}

		for ( int i = 0; i < iServerLogItemCount; i++ )
		{
			GameObject inboxItem = (GameObject)Instantiate( m_inboxPrefab );
			m_inboxScrollList.AddItem( inboxItem );
			m_inboxScrollList.PositionItems();
			inboxItem.GetComponentInChildren<InboxCard>( true ).SetData( ServerCodeWrapper.Instance.InboxData.ItemList[ i ] );
		}

		if ( !m_inboxRadioBtn.Value )
			m_inboxScrollList.gameObject.SetActive( false );
	}
	#endregion
}
