/*
 * Shows a popup with three leaderboards (global, local labelled with the player's country, and
 * weekly), switched by radio buttons on a bottom bar. Awake caches every child reference and wires
 * the button callbacks through GetAllHandler. ShowScreen then resets the loader, season-end panel
 * and hint, and calls LoadLeaderBoard for whichever type m_CurrentLeaderboard holds.
 * LoadLeaderBoard shows only the selected list holder and asks ServerCodeWrapper for data only
 * when that list is empty, so fetched rows stay cached until CloseButtonDelegate clears all three
 * lists. The server callbacks build rows from a shared prefab, and the weekly callback may cover
 * its list with a season-end result panel until ContinueDelegate dismisses it.
 */
using System;
using UnityEngine;

public class LeaderboardPopupScreen : PopupBase, IMenuScreen
{
	public enum LeaderBoardTypes
	{
		None,
		Global,
		Local,
		Weekly
	}

	private GameObject m_globalListHolder;

	private GameObject m_localListHolder;

	private GameObject m_weeklyListHolder;

	private UIScrollList m_GlobalScrollList;

	private UIScrollList m_LocalScrollList;

	private UIScrollList m_weeklyScrollList;

	private UIButton m_trans;

	private UIButton m_closeButton;

	private UIRadioBtn m_GlobalRadioBtn;

	private UIRadioBtn m_LocalRadioBtn;

	private UIRadioBtn m_weeklyRadioBtn;

	private GameObject m_LeaderboardCollectionItemPrefab;

	private GameObject m_loader;

	private Transform m_seasonEndResult;

	private GameObject m_reduceTrophiesHint;

	/// <summary>
	/// True from the moment a weekly request is sent until MakeWeeklyScrollList runs, so returning
	/// to the weekly tab while its list is still empty does not send a second request.
	/// </summary>
	private bool m_weeklyLoading;

	/// <summary>
	/// Starts as Weekly, so the first ShowScreen opens the weekly leaderboard. ChangeListDelegate
	/// changes it, and ShowScreen does not reset it, so a later show of the same instance reopens
	/// the last chosen tab.
	/// </summary>
	private LeaderBoardTypes m_CurrentLeaderboard = LeaderBoardTypes.Weekly;

	public LeaderBoardTypes eLeaderBoardType
	{
		get
		{
			return m_CurrentLeaderboard;
		}
		set
		{
			m_CurrentLeaderboard = value;
		}
	}

	private void Awake()
	{
		base.Awake();
		// References must be cached here before ShowScreen or any button callback uses them.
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

	public void GetAllHandler()
	{
		base.GetAllHandler();
		m_LeaderboardCollectionItemPrefab = Resources.Load("menu_prefabs/LeaderboardCollectionItem") as GameObject;
		// Transform.Find returns null for a path missing from the hierarchy, so the chained
		// .gameObject or GetComponent call would then throw; every path here must match the
		// popup's child layout.
		m_globalListHolder = base.transform.Find("leaderboard/global_list_holder").gameObject;
		m_localListHolder = base.transform.Find("leaderboard/local_list_holder").gameObject;
		m_weeklyListHolder = base.transform.Find("leaderboard/weekly_list_holder").gameObject;
		m_GlobalScrollList = base.transform.Find("leaderboard/global_list_holder/global_list").GetComponent<UIScrollList>();
		m_LocalScrollList = base.transform.Find("leaderboard/local_list_holder/local_list").GetComponent<UIScrollList>();
		m_weeklyScrollList = base.transform.Find("leaderboard/weekly_list_holder/weekly_list").GetComponent<UIScrollList>();
		m_GlobalRadioBtn = base.transform.Find("leaderboard/bottom_bar/global_radio_button").GetComponent<UIRadioBtn>();
		m_LocalRadioBtn = base.transform.Find("leaderboard/bottom_bar/local_radio_button").GetComponent<UIRadioBtn>();
		m_weeklyRadioBtn = base.transform.Find("leaderboard/bottom_bar/weekly_radio_button").GetComponent<UIRadioBtn>();
		m_loader = base.transform.Find("leaderboard/loader").gameObject;
		m_trans = base.transform.Find("leaderboard/bg/trans").GetComponent<UIButton>();
		m_closeButton = base.transform.Find("leaderboard/bg/close_button").GetComponent<UIButton>();
		m_seasonEndResult = base.transform.Find("leaderboard/weekly_list_holder/season_end_result");
		m_reduceTrophiesHint = base.transform.Find("leaderboard/reduce_trophies_hint").gameObject;
		// All three radio buttons share one handler, which tells them apart by reference.
		m_GlobalRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		m_LocalRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		m_weeklyRadioBtn.SetValueChangedDelegate(ChangeListDelegate);
		// The transparent background button and the close button both close the popup the same
		// way.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
	}

	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);
		m_loader.SetActive(false);
		// Rebuilt on every show as the local_text string, a hyphen, then the profile's country
		// value.
		m_LocalRadioBtn.GetComponentInChildren<SpriteText>().Text = GetTextById("local_text") + "-" + ServerCodeWrapper.Instance.MyPvPProfile.Country;
		m_seasonEndResult.gameObject.SetActive(false);
		m_reduceTrophiesHint.SetActive(false);
		// Loads the tab left from the previous show, or the Weekly default.
		LoadLeaderBoard();
	}

	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		return true;
	}

	public void UpdateScreen()
	{
		base.UpdateScreen();
	}

	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}

	private void CloseButtonDelegate(IUIObject obj)
	{
		// Clearing the lists lets LoadLeaderBoard's empty-list check request fresh data the next
		// time any tab is opened, instead of reusing these rows.
		m_GlobalScrollList.ClearList(true);
		m_LocalScrollList.ClearList(true);
		m_weeklyScrollList.ClearList(true);
		MenuControllerObject.HidePopupScreen();
		// The sound table is checked for entries before it is indexed by key.
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
	}

	private void ChangeListDelegate(IUIObject obj)
	{
		UIRadioBtn radioBtn = obj.gameObject.GetComponent<UIRadioBtn>();
		// Only the radio button whose Value is true is acted on, so a button switching off does
		// not trigger a load.
		if (!radioBtn.Value)
		{
			return;
		}
		if (radioBtn == m_GlobalRadioBtn)
		{
			eLeaderBoardType = LeaderBoardTypes.Global;
			LoadLeaderBoard();
		}
		else if (radioBtn == m_LocalRadioBtn)
		{
			eLeaderBoardType = LeaderBoardTypes.Local;
			LoadLeaderBoard();
		}
		else if (radioBtn == m_weeklyRadioBtn)
		{
			eLeaderBoardType = LeaderBoardTypes.Weekly;
			LoadLeaderBoard();
		}
	}

	private void LoadLeaderBoard()
	{
		// With no network or no service, a notice popup is shown and returns before any holder is
		// hidden, so the currently visible list stays as it was.
		if (!Utility.NetworkAvailability || !ServerCodeWrapper.Instance.IsServiceAvailable)
		{
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status)
			{
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
			return;
		}
		// All holders are hidden first so that exactly one is active after the switch below.
		m_globalListHolder.SetActive(false);
		m_localListHolder.SetActive(false);
		m_weeklyListHolder.SetActive(false);
		switch (eLeaderBoardType)
		{
		case LeaderBoardTypes.Global:
			// A non-empty list is reused as is. The loader shows only when a request goes out, and
			// the holder is activated at once so rows appear when the callback fills it.
			if (m_GlobalScrollList.Count == 0)
			{
				m_loader.SetActive(true);
				ServerCodeWrapper.Instance.LoadPvPGlobalLeaderboard(MakeGlobalScrollList);
			}
			m_globalListHolder.SetActive(true);
			if (OnlineFeatures.IsReducingTrophiesEnabled)
			{
				m_reduceTrophiesHint.SetActive(true);
			}
			break;
		case LeaderBoardTypes.Local:
			if (m_LocalScrollList.Count == 0)
			{
				m_loader.SetActive(true);
				ServerCodeWrapper.Instance.LoadPvPLocalLeaderboard(MakeLocalScrollList);
			}
			m_localListHolder.SetActive(true);
			if (OnlineFeatures.IsReducingTrophiesEnabled)
			{
				m_reduceTrophiesHint.SetActive(true);
			}
			break;
		case LeaderBoardTypes.Weekly:
			if (m_weeklyScrollList.Count == 0 && !m_weeklyLoading)
			{
				m_weeklyLoading = true;
				m_loader.SetActive(true);
				ServerCodeWrapper.Instance.LoadWeeklyLeaderboard(MakeWeeklyScrollList);
			}
			m_weeklyListHolder.SetActive(true);
			// The trophy hint is hidden on the weekly tab even if a previous tab showed it.
			m_reduceTrophiesHint.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Callback for the global request; adds rows in the order the server returned them, then hides
	/// the loader.
	/// </summary>
	private void MakeGlobalScrollList(PvPLeaderboard leaderboard)
	{
		int itemCount = 0;
		if (leaderboard == null)
		{
			return;
		}
		itemCount = leaderboard.ItemList.Count;
		for (int i = 0; i < itemCount; i++)
		{
			// Entries with zero trophies or fewer are skipped, e.g. 50 entries with 3 at zero
			// trophies give 47 rows.
			if (leaderboard.ItemList[i].Trophies > 0)
			{
				GameObject item = UnityEngine.Object.Instantiate(m_LeaderboardCollectionItemPrefab) as GameObject;
				m_GlobalScrollList.AddItem(item);
				m_GlobalScrollList.PositionItems();
				item.GetComponent<LeaderboardColloectionItemdata>().SetData(leaderboard.ItemList[i]);
			}
		}
		m_loader.SetActive(false);
	}

	/// <summary>
	/// Works the same way as MakeGlobalScrollList but fills the local list.
	/// </summary>
	private void MakeLocalScrollList(PvPLeaderboard leaderboard)
	{
		int itemCount = 0;
		if (leaderboard == null)
		{
			return;
		}
		itemCount = leaderboard.ItemList.Count;
		for (int i = 0; i < itemCount; i++)
		{
			if (leaderboard.ItemList[i].Trophies > 0)
			{
				GameObject item = UnityEngine.Object.Instantiate(m_LeaderboardCollectionItemPrefab) as GameObject;
				m_LocalScrollList.AddItem(item);
				m_LocalScrollList.PositionItems();
				item.GetComponent<LeaderboardColloectionItemdata>().SetData(leaderboard.ItemList[i]);
			}
		}
		m_loader.SetActive(false);
	}

	/// <summary>
	/// Builds the weekly list in a fixed order. First comes a header with season number, the
	/// player's trophies, rank and time left. Then come every previous-week entry, a current-week
	/// heading, and the current-week entries with more than zero trophies.
	/// </summary>
	private void MakeWeeklyScrollList(PvPWeeklyLeaderboard leaderboard)
	{
		// Cleared before the null check, so a later LoadLeaderBoard can send the weekly request
		// again whatever the result.
		m_weeklyLoading = false;
		int itemCount = 0;
		if (leaderboard == null)
		{
			return;
		}
		GameObject header = UnityEngine.Object.Instantiate(Resources.Load("menu_prefabs/WeeklyLeaderboardHeader")) as GameObject;
		m_weeklyScrollList.AddItem(header);
		header.transform.Find("season_heading").GetComponent<SpriteText>().Text = string.Format(GetTextById("season_heading"), leaderboard.TournamentNumber);
		header.transform.Find("trophies").GetComponent<SpriteText>().Text = string.Format(GetTextById("weekly_trophies"), "‡" + leaderboard.CurrentWeekTrophies);
		header.transform.Find("rank").GetComponent<SpriteText>().Text = string.Format(GetTextById("weekly_rank"), leaderboard.CurrentWeekRank);
		header.transform.Find("end_time").GetComponent<SpriteText>().Text = string.Format(GetTextById("end_time"), Utility.FormatTime(leaderboard.TimeLeft));
		header.transform.Find("previous_week_topper").GetComponent<SpriteText>().Text = GetTextById("previous_week_topper");
		header.transform.Find("weekly_leaderboard_info").GetComponent<SpriteText>().Text = GetTextById("weekly_leaderboard_info");
		itemCount = leaderboard.PreviousWeekLeaderboard.ItemList.Count;
		for (int i = 0; i < itemCount; i++)
		{
			GameObject previousWeekItem = UnityEngine.Object.Instantiate(m_LeaderboardCollectionItemPrefab) as GameObject;
			m_weeklyScrollList.AddItem(previousWeekItem);
			m_weeklyScrollList.PositionItems();
			// The first three previous-week entries get badge values 1, 2 and 3 by position,
			// written into the data before SetData. These entries are not filtered by trophies.
			switch (i)
			{
			case 0:
				leaderboard.PreviousWeekLeaderboard.ItemList[i].WeeklyLeaderboardBadge = 1;
				break;
			case 1:
				leaderboard.PreviousWeekLeaderboard.ItemList[i].WeeklyLeaderboardBadge = 2;
				break;
			case 2:
				leaderboard.PreviousWeekLeaderboard.ItemList[i].WeeklyLeaderboardBadge = 3;
				break;
			}
			previousWeekItem.GetComponent<LeaderboardColloectionItemdata>().SetData(leaderboard.PreviousWeekLeaderboard.ItemList[i]);
		}
		GameObject heading = UnityEngine.Object.Instantiate(Resources.Load("menu_prefabs/WeeklyLeaderboardHeading")) as GameObject;
		m_weeklyScrollList.AddItem(heading);
		heading.transform.Find("current_week_heading").GetComponent<SpriteText>().Text = GetTextById("current_week_heading");
		itemCount = leaderboard.CurrentWeekLeaderboard.ItemList.Count;
		for (int j = 0; j < itemCount; j++)
		{
			if (leaderboard.CurrentWeekLeaderboard.ItemList[j].Trophies > 0)
			{
				GameObject currentWeekItem = UnityEngine.Object.Instantiate(m_LeaderboardCollectionItemPrefab) as GameObject;
				m_weeklyScrollList.AddItem(currentWeekItem);
				m_weeklyScrollList.PositionItems();
				currentWeekItem.GetComponent<LeaderboardColloectionItemdata>().SetData(leaderboard.CurrentWeekLeaderboard.ItemList[j]);
			}
		}
		// A previous-week rank above zero puts the result panel in place of the list. The panel
		// shows the previous season's number (TournamentNumber minus one) and that rank.
		if (leaderboard.PreviousWeekRank > 0)
		{
			m_weeklyScrollList.gameObject.SetActive(false);
			m_seasonEndResult.gameObject.SetActive(true);
			m_seasonEndResult.Find("continue_button").GetComponent<UIButton>().SetValueChangedDelegate(ContinueDelegate);
			m_seasonEndResult.transform.Find("season_heading").GetComponent<SpriteText>().Text = string.Format(GetTextById("season_heading"), leaderboard.TournamentNumber - 1);
			m_seasonEndResult.transform.Find("rank").GetComponent<SpriteText>().Text = leaderboard.PreviousWeekRank.ToString();
			// Only the badge for ranks 1 to 3 stays visible, e.g. rank 2 hides children 1 and 3;
			// any other rank hides the whole badge group.
			switch (leaderboard.PreviousWeekRank)
			{
			case 1:
				m_seasonEndResult.transform.Find("badge_rewarded/2").gameObject.SetActive(false);
				m_seasonEndResult.transform.Find("badge_rewarded/3").gameObject.SetActive(false);
				break;
			case 2:
				m_seasonEndResult.transform.Find("badge_rewarded/1").gameObject.SetActive(false);
				m_seasonEndResult.transform.Find("badge_rewarded/3").gameObject.SetActive(false);
				break;
			case 3:
				m_seasonEndResult.transform.Find("badge_rewarded/1").gameObject.SetActive(false);
				m_seasonEndResult.transform.Find("badge_rewarded/2").gameObject.SetActive(false);
				break;
			default:
				m_seasonEndResult.transform.Find("badge_rewarded").gameObject.SetActive(false);
				break;
			}
		}
		m_loader.SetActive(false);
	}

	/// <summary>
	/// Restores the weekly list and sends UpdateRequest to tell the server that the season-end
	/// result has been shown.
	/// </summary>
	private void ContinueDelegate(IUIObject obj)
	{
		m_weeklyScrollList.gameObject.SetActive(true);
		m_seasonEndResult.gameObject.SetActive(false);
		ServerCodeWrapper.Instance.UpdateRequest("UpdateWLResultShownStatus");
	}
}
