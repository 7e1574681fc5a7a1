/*
 * Shows a PvP player profile popup in one of two modes: the local player's own profile, passed in
 * through PlayerProfile, or another player's profile, fetched from the server by OtherPlayerId.
 * The two setters clear each other, so ShowScreen picks the mode by whether a profile object is
 * present. Awake resolves every child widget and wires the button callbacks, and Start caches the
 * full robot name list and the trophy colour. InitScreen then fills in the name, ranks, badges,
 * champion robot and a seven-per-row collection grid from m_playerProfile. In own-profile mode the
 * player can edit the tagline, pick a champion from owned robots, and log in to Facebook to load a
 * profile picture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PlayerProfilePopupScreen : PopupBase, IMenuScreen
{
	private GameObject m_robotCardPrefab;
	private GameObject m_MyRobotCollectionItem;
	private GameObject m_GoPlayerProfile;
	private GameObject m_GoChampion;
	private GameObject m_GoRobotCollection;
	private GameObject m_robotListScreen;
	private UIButton m_player;
	private UIButton m_playerImage_btn;
	private UIButton m_Close_btn;
	private UIButton m_trans_btn;
	private UIButton m_OpenRobotList_btn;
	private UIButton m_EditTagLine_btn;
	private UIButton m_transRobotList_btn;
	private UIButton m_Back_btn;
	private GameObject m_clicktoEditTxt;
	private SpriteText m_PlayerName;
	private SpriteText m_Tagline;
	private SpriteText m_playerId;
	private SpriteText m_localRankTxt;
	private SpriteText m_localRank;
	private SpriteText m_globalRank;
	private SpriteText m_PVPTrophies_val;
	private SpriteText m_Level_val;
	private SpriteText m_TotalFightsPlayed_val;
	private SpriteText m_Achievemnts_val;
	private UIScrollList m_Robots_Collection_ScrollList;
	private UIScrollList m_robot_scroll_list;
	/// <summary>
	/// Rebuilt from scratch whenever the champion display changes, in InitScreen and
	/// SelectRobotDelegate; only the latest instance is kept.
	/// </summary>
	private RobotDataFightInfo robotData;
	/// <summary>
	/// Root transform for the champion robot display; it must be assigned before InitScreen runs
	/// for a profile that has a Robot, because it is dereferenced there.
	/// </summary>
	public GameObject m_SelectedRobot;
	/// <summary>
	/// Filled in Start and used as the full, ordered set of slots in the collection grid; owned
	/// robots are matched against it by name.
	/// </summary>
	public List<string> m_AllRobotsNames;
	private PvPProfile m_playerProfile;
	private string m_otherPlayerId;
	private GameObject m_arrow;
	private string m_BackScreenName = string.Empty;
	/// <summary>
	/// Set by PlayerDelegate after a Facebook login starts, and cleared once Update reloads the
	/// picture or the screen is shown again.
	/// </summary>
	private bool m_fbLoginClicked;
	/// <summary>
	/// Color is a struct, so this is a copy; the alpha changes the popup fade makes to the label
	/// later do not alter it.
	/// </summary>
	private Color m_trophiesColor;
	private GameObject m_loader;
	private GrayScale m_badge1;
	private GrayScale m_badge2;
	private GrayScale m_badge3;
	public string OtherPlayerId
	{
		get
		{
			return m_otherPlayerId;
		}
		set
		{
			// Clearing the profile makes ShowScreen take the other-player branch and load this id
			// from the server.
			m_playerProfile = null;
			m_otherPlayerId = value;
		}
	}

	public string pBackScreenName
	{
		get
		{
			return m_BackScreenName;
		}
		set
		{
			m_BackScreenName = value;
		}
	}

	public PvPProfile PlayerProfile
	{
		get
		{
			return m_playerProfile;
		}
		set
		{
			// Clearing the id keeps the two modes exclusive; a non-null profile makes ShowScreen
			// display it as the local player's own.
			m_otherPlayerId = string.Empty;
			m_playerProfile = value;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		// Child lookups run here, before this object's Start, so m_PVPTrophies_val is already
		// resolved when Start reads its colour.
		GetAllHandler();
	}

	protected override void Start()
	{
		base.Start();
		// InitScreen relies on both values cached here: m_AllRobotsNames feeds the collection grid
		// and m_trophiesColor goes into the trophy text.
		m_AllRobotsNames = RobotDataReader.Instance.AllRobotsNames;
		m_trophiesColor = m_PVPTrophies_val.Color;
		m_trophiesColor.a = 1f;
	}

	protected override void Update()
	{
		base.Update();
		// Polls each frame after a login tap; the picture is reloaded only once the session is
		// valid and the profile has a URL, and the flag is cleared so this happens once. The flag
		// is only set in own-profile mode, where m_playerProfile is non-null.
		if (m_fbLoginClicked && FacebookScript.Instance.IsSessionValid() && !string.IsNullOrEmpty(m_playerProfile.ProfilePicURL))
		{
			StartCoroutine(LoadPlayerProfilePic());
			m_fbLoginClicked = false;
		}
	}

	public void GetAllHandler()
	{
		base.GetAllHandler();
		// Every path must match the prefab hierarchy; if a child is missing, Transform.Find
		// returns null and the chained gameObject or GetComponent call throws. The three badge
		// textures are assigned once here.
		m_arrow = base.transform.Find("profile/arrow").gameObject;
		m_Close_btn = base.transform.Find("profile/bg/close_button").GetComponent<UIButton>();
		m_trans_btn = base.transform.Find("profile/bg/trans").GetComponent<UIButton>();
		m_Back_btn = base.transform.Find("profile/bg/back_button").GetComponent<UIButton>();
		m_robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;
		m_MyRobotCollectionItem = Resources.Load("menu_prefabs/MyRobotCollectionItem") as GameObject;
		m_GoPlayerProfile = base.transform.Find("profile/playerprofile").gameObject;
		m_GoChampion = base.transform.Find("profile/champion").gameObject;
		m_GoRobotCollection = base.transform.Find("profile/robotcollection").gameObject;
		m_robotListScreen = base.transform.Find("profile/champion/robot_list_screen").gameObject;
		m_player = base.transform.Find("profile/playerprofile/player").GetComponent<UIButton>();
		m_playerImage_btn = base.transform.Find("profile/playerprofile/player/player_image").GetComponent<UIButton>();
		m_OpenRobotList_btn = base.transform.Find("profile/champion/robotlist_button").GetComponent<UIButton>();
		m_EditTagLine_btn = base.transform.Find("profile/playerprofile/edittagline_btn").GetComponent<UIButton>();
		m_transRobotList_btn = base.transform.Find("profile/champion/robot_list_screen/trans").GetComponent<UIButton>();
		m_PVPTrophies_val = base.transform.Find("profile/playerprofile/player/trophies").GetComponent<SpriteText>();
		m_Level_val = base.transform.Find("profile/playerprofile/player/player_image/bg/level_number").GetComponent<SpriteText>();
		m_clicktoEditTxt = base.transform.Find("profile/playerprofile/edittagline_btn/clicktoedit_txt").gameObject;
		m_PlayerName = base.transform.Find("profile/playerprofile/player/player_name").GetComponent<SpriteText>();
		m_Tagline = base.transform.Find("profile/playerprofile/tagline_txt").GetComponent<SpriteText>();
		m_playerId = base.transform.Find("profile/playerprofile/player_id").GetComponent<SpriteText>();
		m_localRankTxt = base.transform.Find("profile/champion/local_rank_txt").GetComponent<SpriteText>();
		m_localRank = base.transform.Find("profile/champion/local_rank_val").GetComponent<SpriteText>();
		m_globalRank = base.transform.Find("profile/champion/global_rank_val").GetComponent<SpriteText>();
		m_TotalFightsPlayed_val = base.transform.Find("profile/champion/total_fights_played_val").GetComponent<SpriteText>();
		m_Achievemnts_val = base.transform.Find("profile/champion/achievements_val").GetComponent<SpriteText>();
		m_Robots_Collection_ScrollList = base.transform.Find("profile/robotcollection/robots_collection_scrollList").GetComponent<UIScrollList>();
		m_robot_scroll_list = base.transform.Find("profile/champion/robot_list_screen/robot_list").GetComponent<UIScrollList>();
		m_loader = base.transform.Find("profile/loader").gameObject;
		m_badge1 = base.transform.Find("profile/champion/badge1").GetComponent<GrayScale>();
		m_badge2 = base.transform.Find("profile/champion/badge2").GetComponent<GrayScale>();
		m_badge3 = base.transform.Find("profile/champion/badge3").GetComponent<GrayScale>();
		m_badge1.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/badges/badge_gold") as Texture;
		m_badge2.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/badges/badge_silver") as Texture;
		m_badge3.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/badges/badge_bronze") as Texture;
		// Both the dimmed background (trans) and the close button close the popup, while the robot
		// list's background only hides that sub-panel.
		m_OpenRobotList_btn.SetValueChangedDelegate(ShowRobotList);
		m_trans_btn.SetValueChangedDelegate(CloseButtonDelegate);
		m_Close_btn.SetValueChangedDelegate(CloseButtonDelegate);
		m_player.SetValueChangedDelegate(PlayerDelegate);
		m_EditTagLine_btn.SetValueChangedDelegate(EditTagLine);
		m_transRobotList_btn.SetValueChangedDelegate(CloseRobotListDelegate);
		m_Back_btn.SetValueChangedDelegate(BackDelegate);
	}

	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);
		// Resets per-show state: the loader, a pending Facebook login from an earlier visit, and
		// the arrow, which is turned back on only while FTUE is at the INTRODUCE_PVP stage.
		m_loader.SetActive(false);
		m_fbLoginClicked = false;
		m_arrow.SetActive(false);
		// A non-null profile means PlayerProfile was set; otherwise the id from OtherPlayerId is
		// loaded asynchronously, and the panels appear only when the server answers.
		if (m_playerProfile != null)
		{
			SetMyProfile();
		}
		else
		{
			SetOtherProfile();
		}
		if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_PVP)
		{
			m_arrow.SetActive(true);
		}
		if (!Globals.IsNonIncentiveAdsDisabled)
		{
			CustomHeyzap.ShowBannerAd(string.Empty);
		}
	}

	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		// Returns the sections to their hidden default so the next ShowScreen starts from an empty
		// popup; the back button is turned back on because only SetMyProfile hides it.
		m_Back_btn.gameObject.SetActive(true);
		m_GoPlayerProfile.SetActive(false);
		m_GoChampion.SetActive(false);
		m_GoRobotCollection.SetActive(false);
		m_OpenRobotList_btn.gameObject.SetActive(false);
		// While FTUE is at the INTRODUCE_PVP stage, the current screen underneath is refreshed
		// when this popup closes.
		if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_PVP && MenuControllerObject.CurrentScreen != null)
		{
			MenuControllerObject.CurrentScreen.UpdateScreen();
		}
		CustomHeyzap.HideBannerAd();
		return true;
	}

	public new string BackScreenName()
	{
		// The base result is discarded, so this popup always reports an empty back screen name;
		// its own back button uses pBackScreenName instead.
		base.BackScreenName();
		return string.Empty;
	}

	public override void UpdateScreen()
	{
		base.UpdateScreen();
	}

	private void SetMyProfile()
	{
		// In own-profile mode there is no back button, the picture and tagline are tappable, and
		// the prompt text is shown when no tagline is set.
		m_Back_btn.gameObject.SetActive(false);
		m_GoPlayerProfile.SetActive(true);
		m_GoChampion.SetActive(true);
		m_GoRobotCollection.SetActive(true);
		m_player.controlIsEnabled = true;
		m_EditTagLine_btn.controlIsEnabled = true;
		m_clicktoEditTxt.SetActive(true);
		if (!string.IsNullOrEmpty(m_playerProfile.TagLine))
		{
			m_Tagline.Text = m_playerProfile.TagLine;
		}
		else
		{
			m_Tagline.Text = GetTextById("enter_tag_line_txt");
		}
		m_playerId.Text = "PLAYER ID: " + m_playerProfile.PlayerId;
		InitScreen();
		// The champion picker is shown only when there is a choice: with one owned robot the
		// button stays hidden, and with two or more it appears.
		if (UserData.Instance.OwnedRobots.Count > 1)
		{
			m_OpenRobotList_btn.gameObject.SetActive(true);
		}
		else
		{
			m_OpenRobotList_btn.gameObject.SetActive(false);
		}
	}

	private void SetOtherProfile()
	{
		// With no id there is nothing to load, so the content panels are not turned on and only a
		// log line is written.
		if (string.IsNullOrEmpty(m_otherPlayerId))
		{
			Debug.Log("Other Player Id not set");
			return;
		}
		m_loader.SetActive(true);
		// The loader stays up until the callback. On success the loaded profile becomes
		// m_playerProfile, which InitScreen and CheckIfRobotOwned read, and the editing controls
		// are disabled. On a null result only a log line is written.
		ServerCodeWrapper.Instance.LoadPvPProfile(m_otherPlayerId, delegate(PvPProfile profile)
		{
			m_loader.SetActive(false);
			if (profile != null)
			{
				m_playerProfile = profile;
				m_GoPlayerProfile.SetActive(true);
				m_GoChampion.SetActive(true);
				m_GoRobotCollection.SetActive(true);
				m_player.controlIsEnabled = false;
				m_EditTagLine_btn.controlIsEnabled = false;
				m_clicktoEditTxt.SetActive(false);
				if (!string.IsNullOrEmpty(m_playerProfile.TagLine))
				{
					m_Tagline.Text = m_playerProfile.TagLine;
				}
				else
				{
					// Other players get a blank tagline rather than the prompt, and their player
					// id is not displayed.
					m_Tagline.Text = string.Empty;
				}
				m_playerId.Text = string.Empty;
				InitScreen();
			}
			else
			{
				Debug.Log("Unable to load profile");
			}
		});
	}

	private void InitScreen()
	{
		m_PlayerName.Text = m_playerProfile.DisplayName;
		m_localRankTxt.Text = string.Format(GetTextById("local_rank_txt"), m_playerProfile.Country);
		// Ranks start as "-" and are replaced asynchronously; a key missing from the server result
		// leaves the dash.
		m_localRank.Text = "-";
		m_globalRank.Text = "-";
		m_PVPTrophies_val.Color = Color.white;
		// m_trophiesColor, captured in Start, sits directly before the count in the text, so Start
		// must have run before this line.
		m_PVPTrophies_val.Text = Color.white + "‡" + m_trophiesColor + m_playerProfile.PvPTrophies;
		m_Level_val.Text = m_playerProfile.PlayerLevel.ToString();
		m_TotalFightsPlayed_val.Text = m_playerProfile.TotalFightsWin.ToString();
		m_Achievemnts_val.Text = m_playerProfile.TotalAchievementsUnlock.ToString();
		// The champion display is rebuilt only when the profile carries a robot; otherwise
		// whatever was shown before is left in place.
		if (m_playerProfile.Robot != null)
		{
			robotData = new RobotDataFightInfo(m_SelectedRobot.transform, false);
			robotData.SetPlayerRobotData(m_playerProfile.Robot);
		}
		StartCoroutine(LoadPlayerProfilePic());
		// The callback rechecks m_playerProfile because a setter may have cleared it before the
		// answer arrives. For a Country value C, the local key is "TrophiesLeaderboard.country."
		// followed by C.
		ServerCodeWrapper.Instance.LoadPlayerRanks(m_playerProfile.PlayerId, m_playerProfile.Country, delegate(Dictionary<string, long> result)
		{
			if (result != null && m_playerProfile != null)
			{
				if (result.ContainsKey("TrophiesLeaderboard.country." + m_playerProfile.Country))
				{
					m_localRank.Text = result["TrophiesLeaderboard.country." + m_playerProfile.Country].ToString();
				}
				if (result.ContainsKey("TrophiesLeaderboardGlobal"))
				{
					m_globalRank.Text = result["TrophiesLeaderboardGlobal"].ToString();
				}
			}
		});

		// Each badge shows "x" plus its count. A count above zero shows the badge in full colour
		// and opacity, while zero greys it at 0.2 opacity; for example, WeeklyLBPos1BadgeCount 0
		// gives a faded gold badge reading "x0".
		SpriteText badgeCountText = m_badge1.GetComponentInChildren<SpriteText>();
		badgeCountText.Text = "x" + m_playerProfile.WeeklyLBPos1BadgeCount;
        if (m_playerProfile.WeeklyLBPos1BadgeCount > 0)
		{
			m_badge1.ChangeGrayScale(0f);
			m_badge1.ChangeOpacityScale(1f);
		}
		else
		{
			m_badge1.ChangeGrayScale(1f);
			m_badge1.ChangeOpacityScale(0.2f);
		}
		badgeCountText = m_badge2.GetComponentInChildren<SpriteText>();
		badgeCountText.Text = "x" + m_playerProfile.WeeklyLBPos2BadgeCount;
        if (m_playerProfile.WeeklyLBPos2BadgeCount > 0)
		{
			m_badge2.ChangeGrayScale(0f);
			m_badge2.ChangeOpacityScale(1f);
		}
		else
		{
			m_badge2.ChangeGrayScale(1f);
			m_badge2.ChangeOpacityScale(0.2f);
		}
		badgeCountText = m_badge3.GetComponentInChildren<SpriteText>();
		badgeCountText.Text = "x" + m_playerProfile.WeeklyLBPos3BadgeCount;
        if (m_playerProfile.WeeklyLBPos3BadgeCount > 0)
		{
			m_badge3.ChangeGrayScale(0f);
			m_badge3.ChangeOpacityScale(1f);
		}
		else
		{
			m_badge3.ChangeGrayScale(1f);
			m_badge3.ChangeOpacityScale(0.2f);
		}
		// The collection grid is rebuilt last; it reads the profile's OwnRobots through
		// CheckIfRobotOwned.
		AddCardsToScrollList();
	}

	private void CloseButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
        	// The count check skips the dictionary lookup until the sound dictionary has entries;
        	// the same guard comes before every sound in this class.
        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		MenuControllerObject.HidePopupScreen();
		CustomHeyzap.HideBannerAd();
	}

	private void ShowRobotList(IUIObject obj)
	{
		// The list is rebuilt on every open, so it reflects the current selection and the
		// currently owned robots.
		InitRobotScrollList();
		m_robotListScreen.SetActive(true);
	}

	private void CloseRobotListDelegate(IUIObject obj)
	{
		m_robotListScreen.SetActive(false);
	}

	private void BackDelegate(IUIObject obj)
	{
		// With an empty pBackScreenName the back button only hides the banner, and the popup stays
		// open.
		if (!string.IsNullOrEmpty(pBackScreenName))
		{
			MenuControllerObject.ShowPopupScreen(pBackScreenName);
		}
		CustomHeyzap.HideBannerAd();
	}

	private void InitRobotScrollList()
	{
		// ClearList(true) removes earlier cards before the rebuild; the selected robot is added
		// first, then the owned robots in the order OwnedRobotWithSorting returns.
		m_robot_scroll_list.ClearList(true);
		CreateCard(UserData.Instance.SelectedRobotName);
		List<RobotRatingStruct> curRobotGlobalRating;
		UserData.Instance.OwnedRobotWithSorting(out curRobotGlobalRating);
		for (int i = 0; i < curRobotGlobalRating.Count; i++)
		{
			CreateCard(curRobotGlobalRating[i].RobotName);
		}
	}

	private void CreateCard(string robotName)
	{
		// Items are positioned after each AddItem. Each card's button calls SelectRobotDelegate,
		// which identifies the robot by the card's robotname text rather than by a stored
		// reference.
		GameObject robotCard = Object.Instantiate(m_robotCardPrefab) as GameObject;
		m_robot_scroll_list.AddItem(robotCard);
		m_robot_scroll_list.PositionItems();
		UIButton cardButton = robotCard.transform.Find("robot_card/card_holder").GetComponent<UIButton>();
		cardButton.SetValueChangedDelegate(SelectRobotDelegate);
		RobotDataFightInfo robotDataFightInfo = new RobotDataFightInfo(robotCard.transform.GetChild(0), true);
		robotDataFightInfo.SetPlayerRobotData(new PlayerRobot(robotName, false));
	}

	private void SelectRobotDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MAP_MOVEMENT"], Globals.SFXVol, false, "amtag_SFX");
		}
		// The displayed name text is the key. It is written back as the selected robot, copied
		// into the local PvP profile, and shown in the champion slot before the list closes.
		string robotName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
		UserData.Instance.SelectedRobotName = robotName;
		ServerCodeWrapper.Instance.MyPvPProfile.Robot = UserData.Instance.SelectedRobot;
		robotData = new RobotDataFightInfo(m_SelectedRobot.transform, false);
		robotData.SetPlayerRobotData(ServerCodeWrapper.Instance.MyPvPProfile.Robot);
		m_robotListScreen.SetActive(false);
	}

	private void EditTagLine(IUIObject obj)
	{
		// If the label still shows the localized prompt, the editor opens empty, so the prompt is
		// not edited as if it were a tagline.
		string tagLine = m_Tagline.Text;
		if (tagLine == GetTextById("enter_tag_line_txt"))
		{
			tagLine = string.Empty;
		}
		EditTagLinePopup.ShowEnterTextPopup(SetTagLine, EditTagLinePopup.E_PopupType.EditTagLine, tagLine, GetTextById("enter_tag_line_txt"), GetTextById("enter_tag_line_txt"), 40);
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
	}

	public void SetTagLine(string a_TagLine)
	{
		// An empty result is ignored, leaving both the label and the stored profile tagline
		// unchanged.
		if (!string.IsNullOrEmpty(a_TagLine))
		{
			m_Tagline.Text = a_TagLine;
			ServerCodeWrapper.Instance.MyPvPProfile.TagLine = m_Tagline.Text;
		}
	}

	private void AddCardsToScrollList()
	{
		m_Robots_Collection_ScrollList.ClearList(true);
		// Integer division plus the remainder check rounds the row count up. With 16 robots, 16 /
		// 7 = 2 and 16 % 7 = 2, so rowCount becomes 3 and the last row fills 2 of its 7 slots.
		float rowCount = m_AllRobotsNames.Count / 7;
		float partialRowCount = m_AllRobotsNames.Count % 7;
		int robotIndex = 0;
		int slotsPerRow = 7;
		GrayScale grayScale = null;
		if (partialRowCount != 0f)
		{
			rowCount += 1f;
		}
		for (int i = 0; (float)i < rowCount; i++)
		{
			GameObject row = Object.Instantiate(m_MyRobotCollectionItem) as GameObject;
			m_Robots_Collection_ScrollList.AddItem(row);
			MyRobotCollectionItems rowSlots = row.GetComponent<MyRobotCollectionItems>();
			for (int j = 0; j < slotsPerRow; j++)
			{
				// robotIndex walks the full robot list across all rows. Slots past the last robot are
				// moved to the HideGUI layer instead of being removed, so the prefab layout stays
				// intact.
				if (robotIndex < m_AllRobotsNames.Count)
				{
					grayScale = rowSlots.m_LstOfRobotImage[j].GetComponent<GrayScale>();
					// Robots missing from the profile's OwnRobots are disabled and drawn grey at
					// half opacity, while owned ones only have grayscale cleared. Each slot's
					// texture is loaded by robot name from menu_prefabs/MyRobotsCollectionItems.
					if (!CheckIfRobotOwned(m_AllRobotsNames[robotIndex]))
					{
						rowSlots.m_LstOfRobotImage[j].GetComponent<UIButton>().controlIsEnabled = false;
						grayScale.ChangeGrayScale(1f);
						grayScale.ChangeOpacityScale(0.5f);
					}
					else
					{
						grayScale.ChangeGrayScale(0f);
					}
					rowSlots.m_LstOfRobotImage[j].GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/MyRobotsCollectionItems/" + m_AllRobotsNames[robotIndex]) as Texture;
					robotIndex++;
				}
				else
				{
					rowSlots.m_LstOfRobotImage[j].gameObject.layer = LayerMask.NameToLayer("HideGUI");
				}
			}
		}
		m_Robots_Collection_ScrollList.PositionItems();
	}

	private bool CheckIfRobotOwned(string a_RobotName)
	{
		// Matches by exact name, so m_playerProfile must already be set when the grid is built.
		return m_playerProfile.OwnRobots.Contains(a_RobotName);
	}

	private IEnumerator LoadPlayerProfilePic()
	{
		// The default thumbnail is applied first, so a profile with no URL or a failed download
		// still shows a picture; a successful download replaces it.
		m_playerImage_btn.SetTexture(Resources.Load("player_thumb") as Texture2D);
		string url = m_playerProfile.ProfilePicURL;
		if (!string.IsNullOrEmpty(url))
		{
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				m_playerImage_btn.GetComponent<Renderer>().material.mainTexture = www.texture;
			}
			else
			{
				Debug.Log("LoadPlayerProfilePic " + www.error);
			}
		}
	}

	private void PlayerDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		// Only an online player without a valid Facebook session starts a login, and the flag lets
		// Update load the picture once the session is valid. A player already logged in gets just
		// the tap sound. Offline, a one-button popup appears whose callback only plays a sound.
		if (Utility.NetworkAvailability)
		{
			if (!FacebookScript.Instance.IsSessionValid())
			{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "player_profile", "facebook", "thumbnail_click", 0);
				FacebookScript.Instance.FacebookLogin();
				m_fbLoginClicked = true;
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, delegate(string status2)
			{
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}
}
