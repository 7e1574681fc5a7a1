/*
 * Runs the PvP menu screen. Start looks up the child UI elements and attaches the button handlers,
 * so the fields are null until it has run and ShowScreen relies on it. ShowScreen takes the entry
 * fee from the current tier, shows or locks the PvP panel by progression level, runs the tutorial
 * dialogue chain and lists recent revenge attacks. The enter button checks the network and the
 * player's gold, then asks the server for an opponent; only a successful search charges m_entryFee
 * and opens the fight popup.
 */
using UnityEngine;
public class PvPScreen: MenuBaseScreen, IMenuScreen
{
	#region Public Variables
	/// <summary>
	/// Parent of the entry panel, loader, unlock text, recent-attacks text and info button.
	/// GetAllHandler dereferences it, so it must be set before Start runs.
	/// </summary>
	public Transform m_pvpListItem;
	#endregion
	
	#region Private Variables
	private UIButton m_leaderBoardButton;
	private UIButton m_backButton;
	private UIButton m_playButton;
	private Transform m_actionPanel;
	private UIButton m_enterButton;
	private SpriteText m_stEntryFee;
	private Transform m_loader;
	private Transform m_pvpUnlockTxt;
	/// <summary>
	/// Gold charged after a successful opponent search. It is read from the tier data, but while
	/// the stage is INTRODUCE_PVP it is forced to 0, so the tutorial match is free.
	/// </summary>
	private int m_entryFee;
	/// <summary>
	/// Also works as a flag: while it is active, the opponent-search callback turns all buttons
	/// back on.
	/// </summary>
	private GameObject m_arrow;
	private GameObject m_betaTxt;
	private SpriteText m_recentAttacks;
	private UIButton m_infoButton;
	#endregion
	
	#region UnityMethods
	protected override void Awake()
	{
		base.Awake();
	}
	
	protected override void Start()
	{
		base.Start();
		GetAllHandler();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	#endregion

	#region Source handlers
	/// <summary>
	/// Paths are relative to this screen or to m_pvpListItem. A missing child makes Find return
	/// null, and the next .gameObject or GetComponent call then throws.
	/// </summary>
	public void GetAllHandler()
	{
		m_arrow	= transform.Find("CC/arrow").gameObject;
		m_leaderBoardButton = transform.Find("TL/leaderboard_button").GetComponent<UIButton>();

		m_actionPanel = m_pvpListItem.Find("bg/pvp_action");
		m_stEntryFee = m_pvpListItem.Find("bg/pvp_action/pvp_entry_fee_txt").GetComponent<SpriteText>();
		m_enterButton = m_pvpListItem.Find("bg/pvp_action/enter_button").GetComponent<UIButton>();
		m_loader = m_pvpListItem.Find("loader");

		m_pvpUnlockTxt = m_pvpListItem.Find("bg/pvp_unlock_txt");

		m_backButton = transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
		m_playButton = transform.Find("BC/bottom_bar/play_button").GetComponent<UIButton>();
		m_betaTxt = transform.Find("BC/beta_txt").gameObject;
		m_recentAttacks = m_pvpListItem.Find("recent_attacks").GetComponent<SpriteText>();
		m_infoButton = m_pvpListItem.Find("info_button").GetComponent<UIButton>();

		m_leaderBoardButton.SetValueChangedDelegate(LeaderboardButtonDelegate);
		m_backButton.SetValueChangedDelegate(BackButtonDelegate);
		m_playButton.SetValueChangedDelegate(PlayButtonDelegate);
		m_enterButton.SetValueChangedDelegate(EnterButtonDelegate);
		m_infoButton.SetValueChangedDelegate(InfoButtonDelegate);
	}
	#endregion
	#region Control methods
	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
		m_betaTxt.SetActive(false);
		
		// Visibility here is switched by moving objects between the "HideGUI" and "GUI" layers,
		// not by deactivating them. The loader starts hidden.
		Utility.ChangeLayersRecursively(m_loader, "HideGUI");
		m_arrow.SetActive(false);
		
		// Indexed by the current tier, so a tier with no DataList entry throws here.
		m_entryFee = PvPData.Instance.DataList[PlayerGeneration.Instance.CurrentTier].EntryFee;
		m_stEntryFee.Text = string.Format(GetTextById("pvp_entry_fee_txt"), "∞ " + m_entryFee);

		// At level 5 or below the entry panel is hidden and the unlock text is shown; PvP opens
		// from level 6.
		if(PlayerProgression.Instance.CurrentProgressionLevel <= 5)
		{
			Utility.ChangeLayersRecursively(m_actionPanel, "HideGUI");
			Utility.ChangeLayersRecursively(m_pvpUnlockTxt, "GUI");
		}
		else
		{

			// Any stage other than END is forced to INTRODUCE_PVP. As a result the tag is sent
			// again on every visit until the tutorial reaches END.
			if (FTUE.Instance.CurrentStageFTUE != eFTUE_STAGE.END)
			{
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRODUCE_PVP;
				OneSignal.SendTag("PvpMultiplayerEventUnlocked", "1");
			}
			
			Utility.ChangeLayersRecursively(m_actionPanel, "GUI");
			Utility.ChangeLayersRecursively(m_pvpUnlockTxt, "HideGUI");
			
			// Shows intro2 and then intro3. After that all buttons are disabled and control passes
			// to the profile introduction. They stay disabled until UpdateScreen enables the enter
			// button.
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_PVP)
			{
				m_stEntryFee.Text = GetTextById("free_text");
				m_entryFee = 0;
				
				NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("pvp_intro2"), InfoBubble.eCallOfAction.None, ()=>
				{
					NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("pvp_intro3"), InfoBubble.eCallOfAction.None, ()=>
					{
						ButtonControl(false);
						MenuControllerObject.UserDataScreenObject.IntroducePlayerProfile();
					});
				});
			}
			
			var str = GetTextById("recent_attacks");
			// Checks at most the first three defense-log entries and adds only those marked
			// Revenge. For example, with five entries where only entries 0 and 2 are revenge, two
			// lines are added.
			for(var i = 0; i < 3; i++)
			{
				if(ServerCodeWrapper.Instance.DefenseLog.ItemList.Count > i && ServerCodeWrapper.Instance.DefenseLog.ItemList[i].Revenge)
				{
					str += "\n" + string.Format(GetTextById("recent_attacks_log")
					                            , ServerCodeWrapper.Instance.DefenseLog.ItemList[i].DisplayName);
				}
			}
			
			// If nothing was appended, the text still equals the header, so a single "-" line is
			// shown instead.
			if(str == GetTextById("recent_attacks"))
				str += "\n" + "-";
			
			m_recentAttacks.Text = str;
		}
	}
	
	/// <summary>
	/// The argument is ignored, and the method always reports success.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		gameObject.SetActive(false);
		return true;
	}
	
	/// <summary>
	/// Acts only during INTRODUCE_PVP. After intro4 it enables just the enter button and shows the
	/// arrow; the other buttons stay disabled from ButtonControl(false).
	/// </summary>
	public void UpdateScreen()
	{
		if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_PVP)
		{
			m_stEntryFee.Text = GetTextById("free_text");
			m_entryFee = 0;
			
			NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("pvp_intro4"), InfoBubble.eCallOfAction.None, ()=>
			{
				m_enterButton.controlIsEnabled = true;
				m_arrow.SetActive(true);
			});
		}
	}
	
	public string BackScreenName()
	{
		return "GarageScreen";
	}

	private void ButtonControl(bool enable)
	{
		m_leaderBoardButton.controlIsEnabled = enable;
		m_backButton.controlIsEnabled = enable;
		m_playButton.controlIsEnabled = enable;
		m_enterButton.controlIsEnabled = enable;
		m_infoButton.controlIsEnabled = enable;
	}
	#endregion

	#region Button Delegates
	private void LeaderboardButtonDelegate(IUIObject obj)
	{
		// Sounds play only once the effects dictionary has entries.
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		MenuControllerObject.ShowPopupScreen("LeaderboardPopupScreen");
	}
	
	private void BackButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		MenuControllerObject.ShowMenuScreen("GarageScreen");
	}
	
	private void PlayButtonDelegate(IUIObject obj)
	{		
		MenuControllerObject.ShowMenuScreen("MapScreen");
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
	}

	private void EnterButtonDelegate(IUIObject obj)
	{	
		// With no network or an unavailable service, only the popup is shown. The else branch is
		// skipped entirely.
		if(!Utility.NetworkAvailability || !ServerCodeWrapper.Instance.IsServiceAvailable)
		{
			if(UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
			                       {
				
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
				
			}, false);
		}
		else //keeping all controls under Else just in case popup is displayed. Avoids invoking actions by accident.
		{	
			// A fee equal to the balance passes: a fee of 50 with 50 gold goes ahead. Gold is
			// deducted later, in the success callback, so a failed search costs nothing.
			if(UserData.Instance.BalanceCurrency.Gold >= m_entryFee)
			{
				// The enter button is swapped for the loader while the request is pending. Both
				// are restored at the end of the callback, whatever the outcome.
				Utility.ChangeLayersRecursively(m_enterButton.transform, "HideGUI");
				Utility.ChangeLayersRecursively(m_loader, "GUI");
				
				ServerCodeWrapper.Instance.FindOpponent(string.Empty, (status) =>
				                                        {
					if(status)
					{
						// The first successful search during the tutorial ends it and saves the
						// stage.
						if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_PVP)
						{
							FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.END;
							FTUE.Instance.SaveCurrentFTUEStage();
						}
						
						// Charges m_entryFee as it stands when the callback runs, which is 0 in
						// the tutorial.
						UserData.Instance.BalanceCurrency.SubtractGold(m_entryFee);
						MenuControllerObject.UserDataScreenObject.UpdateScreen();
						Globals.FightCategory = eFightCategory.PvP_FIGHT;
						MenuControllerObject.ShowPopupScreen("PvPFightPopupScreen");
					}
					else
					{
						
						GenericPopup.ShowPopup(GetTextById("opponent_not_found_title"), GetTextById("opponent_not_found_txt"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Ok, null, false);
						
					}
					
					Utility.ChangeLayersRecursively(m_enterButton.transform, "GUI");
					Utility.ChangeLayersRecursively(m_loader, "HideGUI");
					
					// The arrow is active only in the tutorial flow set up by UpdateScreen. This
					// step re-enables the buttons disabled in ShowScreen and hides the arrow.
					if(m_arrow.activeSelf)
					{
						ButtonControl(true);
						
						m_arrow.SetActive(false);
					}
				});
			}
			else
			{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol, false, "amtag_SFX");
				}
				// The callback ignores status and always opens the shop on the gold tab.
				GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"), GetTextById("buy_missing_gold_msg"), string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, (status) =>
				                       {				
					if(UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
					}				
					MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;					
					MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
					
				}, false);
			}
		}
	}

	private void InfoButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		// Opens the messages popup on the defense log, the same log the recent-attacks text is
		// built from.
		MenuControllerObject.MessagesPopup.DefaultLogType = MessagesPopupScreen.eActivityLog.Defense;
		MenuControllerObject.ShowPopupScreen("MessagesPopupScreen");
	}
	#endregion

}
