/*
 * Builds and runs the quick fight popup. When shown, it creates a knockout opponent from the
 * player's current map progression entry with scaled-down stats and reward, fills the player and
 * opponent cards, and rates the matchup on a four-step difficulty bar. The buff buttons equip,
 * unequip or offer to buy buffs through BuffManager, and each change reruns SetBuffStatus so the
 * player's rating and the difficulty follow it. A robot list lets the player switch the selected
 * robot, which rebuilds the list and recomputes difficulty. The fight button spends one energy,
 * writes squads and AI settings into Globals, then fades, closes the door and loads the "Loading"
 * scene with a randomly chosen arena.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class QuickFightPopupScreen : PopupBase, IMenuScreen
{
	/// <summary>
	/// Arena scene names in a 3 by 3 grid; LoadGamePlay reads only row 1.
	/// </summary>
	private string[,] m_arenaList = new string[,]{
	                                                 {string.Empty, string.Empty, string.Empty},
	                                                 {"grade1_apr_templeruins", "grade1_pac_oilrig", "grade2_isa_fallenstatue"},
	                                                 {"grade1_apr_chinastreet", "grade1_isa_junkyard", "grade1_pac_shipyard"}
	};
	
	// Default Fight Prefab Object
	private GameObject defaultFightPrefab;
	
	// Robot Card Prefab Object
	private GameObject robotCardPrefab;
	
	// QuickFightPopupScreen GUI Components	
	private UIButton m_trans;
	private UIButton m_closeButton;
	private UIButton m_fightButton;
	private UIButton m_healthBuffButton;
	private UIButton m_lightAttackBuffButton;
	private UIButton m_heavyAttackBuffButton;
	private UIButton m_buyHealthBuffButton;
	private UIButton m_buyLightAttackBuffButton;
	private UIButton m_buyHeavyAttackBuffButton;
	private UIButton m_equippedHealthBuffButton;
	private UIButton m_equippedLightAttackBuffButton;
	private UIButton m_equippedHeavyAttackBuffButton;
	private UIButton m_numHealthBuffButton;
	private UIButton m_numLightAttackBuffButton;
	private UIButton m_numHeavyAttackBuffButton;
	/// <summary>
	/// Backdrop behind the robot list; tapping it closes only the list, while m_trans and
	/// m_closeButton close the whole popup.
	/// </summary>
	private UIButton m_robotListTrans;
	private UIButton m_openRobotListButton;

	/// <summary>
	/// Count labels inside each buff's number holder, set from BuffManager's buff counts by the
	/// three status methods.
	/// </summary>
	private SpriteText m_numHealthBuff;
	private SpriteText m_numLightAttackBuff;
	private SpriteText m_numHeavyAttackBuff;
	private SpriteText m_fightTitle;
	private SpriteText m_fightWinReward;
	private SpriteText m_starReward;
	private SpriteText m_difficultyText;
	
	private UIButton m_difficltyInfoButton;
	
	private SpriteText m_fightDesc;
	private SpriteText m_playerRobotOwnerName;
	private SpriteText m_oppRobotOwnerName;
	
	/// <summary>
	/// Its fill value is 0.25, 0.5, 0.75 or 1.0, as set by SetDifficultyLevel.
	/// </summary>
	private UIProgressBar m_difficultyBar;
	/// <summary>
	/// Exactly one of these two is active: the active variant when the player has enough coins to
	/// upgrade the selected robot, the plain one otherwise.
	/// </summary>
	private UIButton m_upgradeButton;
	private UIButton m_upgradeButtonActive;
	
	private UIScrollList m_robotScrollList;
	
	// Player and Opponent Rating
	private RobotDataFightInfo m_playerData;
	/// <summary>
	/// Card wrappers for the two robots; m_opponentData also supplies the opponent rating that
	/// SetDifficultyLevel compares against.
	/// </summary>
	private RobotDataFightInfo m_opponentData;
	
	// UI Indication VS
	private PackedSprite m_rps;
	
	private float m_OpponentRating;
	private GameObject m_robotListScreen;
	/// <summary>
	/// Generated once and kept for the life of this component, so reopening the popup shows the
	/// same opponent and reward.
	/// </summary>
	private QuickFightData m_quickFightData;
	/// <summary>
	/// Set to a value from 1 to 39 when the opponent is generated, because the int overload of
	/// Random.Range excludes its upper bound.
	/// </summary>
	private int m_randomNameValue;	
	
	/// <summary>
	/// Robot returned when the opponent card is filled; it becomes the whole opponent squad when
	/// the fight starts.
	/// </summary>
	private RobotInfo m_opponentRobot;
	/// <summary>
	/// Set on the first accepted fight tap so later taps cannot start a second fight; ShowScreen
	/// resets it.
	/// </summary>
	private bool m_bIsFightButtonPressed;
	/// <summary>
	/// Result of the last SetDifficultyLevel run; it selects the AI file at fight start and the
	/// text of the difficulty info bubble.
	/// </summary>
	private eDifficulty m_eDifficulty;
	
	#region MonoBehaviour functions
	
	private void Awake()
	{
		// GetAllHandler runs once here, resolving every child reference and wiring the button
		// delegates that the rest of the class relies on.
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
		// While the selected robot's energy is not full, its energy bar is advanced every frame;
		// when the TimeSpan returned reaches zero or less, the new current energy is pushed to the
		// player card.
		if (UserData.Instance.SelectedRobot.RobotEnergy.IsCurrentEnergyFull == false)
		{
			if (UserData.Instance.SelectedRobot.RobotEnergy.UpdateEnergyBar().TotalSeconds <= 0)
			{
				m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);
			}
		}
	}
	
	#endregion
	
	// Get All UI Components Handler
	public void GetAllHandler()
	{
		base.GetAllHandler();

		// Every lookup is by hierarchy path; if a path is missing, Find returns null and the
		// following call throws, so renaming children in the prefab must be matched here.
		defaultFightPrefab = transform.Find("fightinfo/fightType/default_fight").gameObject;
		// Card prefab loaded from Resources; CreateCard instantiates it once per robot.
		robotCardPrefab = Resources.Load("menu_prefabs/RobotFightCard") as GameObject;

		m_trans = transform.Find("fightinfo/bg_light/trans").GetComponent<UIButton>();
		m_closeButton = transform.Find("fightinfo/close_button").GetComponent<UIButton>();
		m_fightButton = transform.Find("fightinfo/fight_button").GetComponent<UIButton>();
		
		m_robotListTrans = transform.Find("fightinfo/robot_list_screen/trans").GetComponent<UIButton>();
		m_openRobotListButton = transform.Find("fightinfo/panel_1/robotlist_button").GetComponent<UIButton>();
	
		m_healthBuffButton = transform.Find("fightinfo/panel_2/buff_health").GetComponent<UIButton>();
		m_buyHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_buy").GetComponent<UIButton>();
		m_equippedHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_equipped").GetComponent<UIButton>();
		m_numHealthBuffButton = transform.Find("fightinfo/panel_2/buff_health/buff_num_holder").GetComponent<UIButton>();
		m_numHealthBuff = m_numHealthBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

		m_lightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack").GetComponent<UIButton>();
		m_buyLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_buy").GetComponent<UIButton>();
		m_equippedLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_equipped").GetComponent<UIButton>();
		m_numLightAttackBuffButton = transform.Find("fightinfo/panel_2/buff_light_attack/buff_num_holder").GetComponent<UIButton>();
		m_numLightAttackBuff = m_numLightAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();

		m_heavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack").GetComponent<UIButton>();
		m_buyHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_buy").GetComponent<UIButton>();		
		m_equippedHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_equipped").GetComponent<UIButton>();
		m_numHeavyAttackBuffButton = transform.Find("fightinfo/panel_2/buff_heavy_attack/buff_num_holder").GetComponent<UIButton>();
		m_numHeavyAttackBuff = m_numHeavyAttackBuffButton.transform.Find("buff_number").GetComponent<SpriteText>();
		
		m_playerRobotOwnerName = transform.Find("fightinfo/panel_1/player_card/card_holder/robot_owner_name").GetComponent<SpriteText>();
		m_oppRobotOwnerName = transform.Find("fightinfo/panel_1/opponent_card/card_holder/robot_owner_name").GetComponent<SpriteText>();
		m_fightDesc = transform.Find("fightinfo/bg_light/fight_desc").GetComponent<SpriteText>();
		
		m_difficltyInfoButton = transform.Find("fightinfo/panel_2/difficulty").GetComponent<UIButton>();
		m_difficultyBar = transform.Find("fightinfo/panel_2/difficulty/difficulty_level").GetComponent<UIProgressBar>();
		m_fightTitle = transform.Find("fightinfo/bg_light/fight_info_title").GetComponent<SpriteText>();
		m_difficultyText = transform.Find("fightinfo/panel_2/difficulty/difficulty_status").GetComponent<SpriteText>();
		m_fightWinReward = transform.Find("fightinfo/panel_3/fight_reward/reward_gold").GetComponent<SpriteText>();
		
		m_robotListScreen = transform.Find("fightinfo/robot_list_screen").gameObject;
		m_robotScrollList = m_robotListScreen.transform.Find("robot_list").GetComponent<UIScrollList>();
		
		// The flag passed to RobotDataFightInfo is true for the player card and false for the
		// opponent card.
		Transform playerTransStruct = transform.Find("fightinfo/panel_1/player_card");
		m_playerData = new RobotDataFightInfo(playerTransStruct, true);

		Transform opponentTransStruct = transform.Find("fightinfo/panel_1/opponent_card");
		m_opponentData = new RobotDataFightInfo(opponentTransStruct, false);

		m_rps = transform.Find("fightinfo/panel_1/rps").GetComponent<PackedSprite>();
		// The versus indicator starts hidden, and nothing else in this class shows it.
		m_rps.gameObject.SetActive(false);
		m_upgradeButton = transform.Find("fightinfo/panel_1/upgrade_btn").GetComponent<UIButton>();
		m_upgradeButtonActive = transform.Find("fightinfo/panel_1/upgrade_active_btn").GetComponent<UIButton>();
		
		// Both the background and the close button route to the same handler, which hides the
		// popup through MenuControllerObject.
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
		m_robotListTrans.SetValueChangedDelegate(CloseRobotListDelegate);
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
		
		m_fightButton.SetValueChangedDelegate(FightButtonDelegate);
		m_healthBuffButton.SetValueChangedDelegate(HealthBuffButtonDelegate);
		m_lightAttackBuffButton.SetValueChangedDelegate(LightAttackBuffButtonDelegate);
		m_heavyAttackBuffButton.SetValueChangedDelegate(HeavyAttackBuffButtonDelegate);
		m_openRobotListButton.SetValueChangedDelegate(OpenRobotListButtonDelegate);
		m_difficltyInfoButton.SetValueChangedDelegate(DifficultyInfoButtonDelegate);		
	}
	
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);
		
		
		
		// The sound dictionary is indexed only when it has entries; the same guard comes before
		// every clip lookup in this class.
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClipDelayed(UISFXHelper.uiSfxDict["_UI_VERSUS"], 0.6f, Globals.SFXVol, "amtag_SFX");
		}
		
		// Reset here so a fight can be started again each time the popup is shown.
		m_bIsFightButtonPressed = false;
		m_robotListScreen.SetActive(false);
		// GenerateQuickFightData must run before ShowFightInfo, which reads m_quickFightData to
		// fill the opponent card and the reward.
		GenerateQuickFightData();
		ShowFightInfo();
		
		// The robot list button is offered only when the player owns two or more robots.
		if (UserData.Instance.OwnedRobots.Count <= 1)
		{
			m_openRobotListButton.gameObject.SetActive(false);
		}
		else
		{
			m_openRobotListButton.gameObject.SetActive(true);
		}
		
		InitRobotScrollList();
		m_fightDesc.Text = this.GetTextById("komode_short_desc");
		
		// UpdateScreen ends in SetBuffStatus, which recomputes difficulty with the current buffs
		// after ShowFightInfo has computed it once.
		UpdateScreen();
	}
	
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		// Hiding this popup brings back the user data screen.
		MenuControllerObject.UserDataScreenObject.ShowScreen(false);
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen();
		
		SetBuffStatus();
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}
	
	private void GenerateQuickFightData()
	{
		// Runs only while no data exists, so the opponent is built once for this component.
		if (m_quickFightData == null)
		{
			// The opponent robot is named by the map entry at the player's current progression
			// level.
			RobotInfo rbt = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);
			
			eGenerationType enemyGen = rbt.GenerationType;
			
			m_randomNameValue = UnityEngine.Random.Range(1, 40);
			
			m_quickFightData = new QuickFightData();
			m_quickFightData.RobotName = rbt.Name;
			m_quickFightData.CriticalHit = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].CriticalHit;
			m_quickFightData.Speed = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].Speed;
			m_quickFightData.RevengeDamage = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].RevengeDamage;
			// Health and both damage values are 70% of the map entry, and the reward is 30% of its
			// win reward, rounded to the nearest integer by Convert.ToInt32. For example, Health
			// 1000 gives 700 and FightWinReward 500 gives 150. Critical hit, speed and revenge
			// damage above are copied unscaled.
			m_quickFightData.Health = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].Health * 0.7f);
			m_quickFightData.LightDamage = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].LightDamage * 0.7f);
			m_quickFightData.HeavyDamage = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].HeavyDamage * 0.7f);
			m_quickFightData.Reward = System.Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].FightWinReward * 0.3f);
		}
	}
	
	private void CloseDoor()
	{
		// CloseTheDoor returns a time in seconds that is used as the Invoke delay, so the scene
		// switch waits for the door.
		float time = DoorSlider.Instance.CloseTheDoor();
		
		Invoke("LoadGamePlay", time);
	}
	
	private void LoadGamePlay()
	{
		// The int overload of Random.Range excludes its upper bound, so this picks index 0 or 1 of
		// row 1. The name is stored in LoadLevel.NextLevel before the intermediate Loading scene
		// is loaded.
		LoadLevel.NextLevel = m_arenaList[1, UnityEngine.Random.Range(0,2)];
		Application.LoadLevel("Loading");
	}
	
	// Initialize Robot List in the Scroll List
	private void InitRobotScrollList()
	{
		// Clear all item in the scroll list
		m_robotScrollList.ClearList(true);
		
		// First, we put player selected robot into scroll list.
		CreateCard(UserData.Instance.SelectedRobotName);
		
		// Create Card for the Rest of the Robots
		List< RobotRatingStruct > robots;
		// The remaining owned robots get cards in the order OwnedRobotWithSorting returns them,
		// after the selected robot's card.
		UserData.Instance.OwnedRobotWithSorting(out robots);
		
		for (int ctr = 0; ctr < robots.Count; ctr++)
		{
			CreateCard(robots[ctr].RobotName);
		}
	}
	
	// Create Card in the scroll list.
	private void CreateCard(string robotName)
	{
		// Each card is a fresh prefab instance, and PositionItems lays out the list again after
		// every add.
		GameObject robotCard = Instantiate(robotCardPrefab) as GameObject;
		m_robotScrollList.AddItem(robotCard);
		m_robotScrollList.PositionItems();
		
		// Select the robot, when the card is clicked.
		UIButton cardButton = robotCard.transform.Find("robot_card/card_holder").GetComponent<UIButton>();
		// All cards share SelectRobotDelegate, which identifies the robot by the card's robotname
		// text rather than by a stored index.
		cardButton.SetValueChangedDelegate(SelectRobotDelegate);
	
		// Robot Desc
		RobotDataFightInfo robotData = new RobotDataFightInfo(robotCard.transform.GetChild(0), true);
		robotData.SetPlayerRobotData(new PlayerRobot(robotName, false));
	}
	
	// Shows the fight information.
	private void ShowFightInfo()
	{
		SetFightCategory();
		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
		// The opponent card must be filled before SetDifficultyLevel runs, because that method
		// reads its rating; the returned RobotInfo is kept for the opponent squad.
		m_opponentRobot = m_opponentData.SetOpponentRobotData(m_quickFightData);
		SetGoldReward();
		SetDifficultyLevel();
		
		// The default fight button only shows a help bubble.
		defaultFightPrefab.GetComponent<UIButton>().SetValueChangedDelegate(DefaultFightDelegate);
	
		// Exactly one upgrade button is visible, chosen by whether the player can afford to
		// upgrade the selected robot.
		if (MenuControllerObject.HaveEnoughCoinsToUpgradeSelecetdRobot() == true)
		{
			m_upgradeButton.gameObject.SetActive(false);
			m_upgradeButtonActive.gameObject.SetActive(true);
		}
		else
		{
			m_upgradeButton.gameObject.SetActive(true);
			m_upgradeButtonActive.gameObject.SetActive(false);
		}
	}
	
	private void SetGoldReward()
	{
		// Bonus coins are the reward times the value GetAllCardsBonus returns for coins, floored.
		// For example, reward 1500 with a value of 0.1 gives 150, so the label reads "∞ 1,500",
		// then the inserted Color, then " +150".
		int bonusCoin = Mathf.FloorToInt(m_quickFightData.Reward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
				
		// Under the ### format a zero prints as nothing, so a zero bonus uses the " +0" format to
		// still show "+0".
		if (bonusCoin == 0)
		{	
			m_fightWinReward.Text = "∞ " + m_quickFightData.Reward.ToString("###,###,###") + new Color(0.9f, 0.44f, 0f, 1f) + bonusCoin.ToString (" +0");
		}
		else
		{
			m_fightWinReward.Text = "∞ " + m_quickFightData.Reward.ToString("###,###,###") + new Color(0.9f, 0.44f, 0f, 1f) + bonusCoin.ToString (" +###,###,###");
		}
	}
	
	private void SetFightCategory()
	{
		m_fightTitle.Text = GetTextById("quick_fight_text").ToUpper();
	}
	
	private void SetDifficultyLevel()
	{
		// The player rating starts from the selected robot's stats rating and gains one tenth of
		// the matching stat for each equipped buff. For example, rating 900 with an equipped
		// health buff and health 500 becomes 950.
		float rating = UserData.Instance.SelectedRobot.Stats.Rating;
		if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
			rating += UserData.Instance.SelectedRobot.Stats.Health.CurrentValue / 10.0f;
		if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
			rating += UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue / 10.0f;
		if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
			rating += UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue / 10.0f;
		
		
		float oppRating = m_opponentData.GetRobotRating();
		
		// Difficulty is the opponent rating minus the player rating, checked against fractions of
		// the opponent rating: below -5% is easy, below 20% medium, below 45% hard, otherwise
		// extreme. With opponent rating 1000, a player at 1100 gives -100 (easy), 900 gives 100
		// (medium), 700 gives 300 (hard) and 500 gives 500 (extreme).
		float difficulty = oppRating - rating;
		
		if (difficulty < oppRating*-0.05f)
		{
			m_difficultyBar.Value = 0.25f;
			m_difficultyBar.SetColor(new Color(0.188f, 0.407f, 0.454f, 1f));
			m_difficultyText.Text = this.GetTextById("difficulty_easy");
			m_eDifficulty = eDifficulty.EASY;
		}			
		else if (difficulty < oppRating*0.2f)
		{
			m_difficultyBar.Value = 0.5f;
			m_difficultyBar.SetColor(new Color(0.243f, 0.454f, 0.188f, 1f));
			m_difficultyText.Text = this.GetTextById("difficulty_medium");
			m_eDifficulty = eDifficulty.MEDIUM;
		}
		else if (difficulty < oppRating*0.45f)
		{
			m_difficultyBar.Value = 0.75f;
			m_difficultyBar.SetColor(new Color(0.454f, 0.431f, 0.188f, 1f));
			m_difficultyText.Text = this.GetTextById("difficulty_hard");
			m_eDifficulty = eDifficulty.HARD;
		}
		else
		{
			m_difficultyBar.Value = 1.0f;
			m_difficultyBar.SetColor(new Color(0.454f, 0.211f, 0.188f, 1f));
			m_difficultyText.Text = this.GetTextById("difficulty_extreme");
			m_eDifficulty = eDifficulty.EXTREME;
		}
	}
	
	private void SetBuffStatus()
	{
		SetHealthStatus();
		SetLightAttackStatus();
		SetHeavyAttackStatus();
		
		// The player rating on the card is refreshed after the buff widgets, then difficulty is
		// recomputed so the bar reflects the buffs just changed.
		m_playerData.UpdatePlayerRating( UserData.Instance.SelectedRobot );
		
		SetDifficultyLevel();	// Refresh difficulty based on buff.
	}
	
	private void SetHealthStatus()
	{
		// The count label is always updated. Buy shows only the buy badge, Equipped shows the
		// equipped badge and the count, and NotEquipped shows only the count; any other status
		// leaves visibility as it was.
		m_numHealthBuff.Text = BuffManager.Instance.NumberHealthBuff.ToString();
		
		switch (BuffManager.Instance.HealthBuffStatus)
		{
		case eBuffStatus.Buy:			
			m_buyHealthBuffButton.gameObject.SetActive(true);
			m_equippedHealthBuffButton.gameObject.SetActive(false);
			m_numHealthBuffButton.gameObject.SetActive(false);
			break;
		case eBuffStatus.Equipped:
			m_buyHealthBuffButton.gameObject.SetActive(false);
			m_equippedHealthBuffButton.gameObject.SetActive(true);
			m_numHealthBuffButton.gameObject.SetActive(true);
			break;
		case eBuffStatus.NotEquipped:
			m_buyHealthBuffButton.gameObject.SetActive(false);
			m_equippedHealthBuffButton.gameObject.SetActive(false);
			m_numHealthBuffButton.gameObject.SetActive(true);
			break;
		}
	}
	
	private void SetLightAttackStatus()
	{
		// Same visibility rules as SetHealthStatus, applied to the light attack buff.
		m_numLightAttackBuff.Text = BuffManager.Instance.NumberLightAttackBuff.ToString();
		
		switch(BuffManager.Instance.LightAttackBuffStatus)
		{
		case eBuffStatus.Buy:			
			m_buyLightAttackBuffButton.gameObject.SetActive(true);
			m_equippedLightAttackBuffButton.gameObject.SetActive(false);
			m_numLightAttackBuffButton.gameObject.SetActive(false);
			break;
		case eBuffStatus.Equipped:
			m_buyLightAttackBuffButton.gameObject.SetActive(false);
			m_equippedLightAttackBuffButton.gameObject.SetActive(true);
			m_numLightAttackBuffButton.gameObject.SetActive(true);
			break;
		case eBuffStatus.NotEquipped:
			m_buyLightAttackBuffButton.gameObject.SetActive(false);
			m_equippedLightAttackBuffButton.gameObject.SetActive(false);
			m_numLightAttackBuffButton.gameObject.SetActive(true);
			break;
		}
	}
	
	private void SetHeavyAttackStatus()
	{
		// Same visibility rules as SetHealthStatus, applied to the heavy attack buff.
		m_numHeavyAttackBuff.Text = BuffManager.Instance.NumberHeavyAttackBuff.ToString();
				
		switch (BuffManager.Instance.HeavyAttackBuffStatus)
		{
		case eBuffStatus.Buy:
			m_buyHeavyAttackBuffButton.gameObject.SetActive(true);
			m_equippedHeavyAttackBuffButton.gameObject.SetActive(false);
			m_numHeavyAttackBuffButton.gameObject.SetActive(false);
			break;
		case eBuffStatus.Equipped:
			m_buyHeavyAttackBuffButton.gameObject.SetActive(false);
			m_equippedHeavyAttackBuffButton.gameObject.SetActive(true);			
			m_numHeavyAttackBuffButton.gameObject.SetActive(true);
			break;
		case eBuffStatus.NotEquipped:
			m_buyHeavyAttackBuffButton.gameObject.SetActive(false);
			m_equippedHeavyAttackBuffButton.gameObject.SetActive(false);
			m_numHeavyAttackBuffButton.gameObject.SetActive(true);
			break;
		}
	}
	
	#region Input Delegate Handler
	private void CloseButtonDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		MenuControllerObject.HidePopupScreen();
	}
	
	private void CloseRobotListDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// Closes only the robot list; the popup stays open.
		m_robotListScreen.SetActive(false);
	}
	
	private void SelectRobotDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MAP_MOVEMENT"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// The robot is identified by the text of the card's robotname label, which becomes the new
		// SelectedRobotName.
		string rbtName = obj.transform.Find("robotname").GetComponent<SpriteText>().Text;
		
		UserData.Instance.SelectedRobotName = rbtName;
		
		m_playerData.SetPlayerRobotData(UserData.Instance.SelectedRobot);
		
		// The list is rebuilt so the newly selected robot comes first. The opponent stays the
		// same, and only the difficulty is recomputed.
		InitRobotScrollList();
		m_robotListScreen.SetActive(false);
		SetDifficultyLevel();
		
		if (MenuControllerObject.HaveEnoughCoinsToUpgradeSelecetdRobot() == true)
		{
			m_upgradeButton.gameObject.SetActive(false);
			m_upgradeButtonActive.gameObject.SetActive(true);
		}
		else
		{
			m_upgradeButton.gameObject.SetActive(true);
			m_upgradeButtonActive.gameObject.SetActive(false);
		}
	}
	
	private void FightButtonDelegate(IUIObject obj)
	{
		// Analytics is posted on every tap, including taps that open the energy popup or are
		// ignored.
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "fight_info_screen", "fight_button", 0);
		// Cannot play game because energy is depleted.
		if (UserData.Instance.SelectedRobot.RobotEnergy.IsRobotOutOfEnergy == true)
		{
			// With no energy the fight does not start; the energy refill popup opens instead and
			// the pressed flag stays unset.
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			}
			
			MenuControllerObject.ShowMiniPopupScreen("EnergyRefillPopUp");
		}
		else if (m_bIsFightButtonPressed == false)
		{
			// Set before anything else so later taps are ignored until ShowScreen runs again.
			m_bIsFightButtonPressed = true;
			
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_BUTTON"], Globals.SFXVol, false, "amtag_SFX");
			}
			
			if (AudioManager.acBGMusic != null)
			{
				// Background music fades out over the duration set in Globals while the fight
				// starts.
				StartCoroutine(AudioManager.StopByFaddingOut(AudioManager.acBGMusic.name, Globals.MusicFadeOutDuration_ExitingFromGarageScene));
			}
			
			// Deplete energy when choosing fight 1 by 1.
			UserData.Instance.SelectedRobot.RobotEnergy.DepleteEnergyBar(1);
			// One energy is spent per fight, and the player card shows the new value right away.
			m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.RobotEnergy.CurrentEnergy);

			// Fight setup is handed on through Globals: knockout type, FightTime -1, one robot in
			// each squad after clearing, and the AI file chosen from the difficulty shown on this
			// screen.
			Globals.FightType = eFightType.KO;
			Globals.FightTime = -1;
			Globals.PlayerSquad.Clear();
			Globals.PlayerSquad.Add((RobotInfo)UserData.Instance.SelectedRobot);
			Globals.OpponentSquad.Clear();
			Globals.OpponentSquad.Add(m_opponentRobot);
			// Built from the difficulty computed in SetDifficultyLevel, as shown on this screen.
			Globals.AIParameters.AIFile = Utility.AIFile(Globals.FightType, m_eDifficulty);
			// Smart level points are fixed at +80 and -80 for quick fights.
			Globals.AIParameters.SmartLevelUpPoints = 80;
			Globals.AIParameters.SmartLevelDownPoints = -80;
			
			// After the fade, CloseDoor closes the door and schedules LoadGamePlay, which picks
			// the arena and loads the Loading scene.
			MenuControllerObject.FadeIn(false, (System.Action)(()=>{
				CloseDoor();
			}));	
		}
	}
	
	private void HealthBuffButtonDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// BuffType is set before the equip, unequip and popup calls, none of which takes a buff
		// argument; the analytics event below reads it back.
		BuffManager.Instance.BuffType = eBuffType.Health;
		
		// With at least one buff owned, a tap toggles between Equipped and NotEquipped; a Buy
		// status with a positive count changes nothing but still refreshes. With none owned, the
		// buy popup opens and a view event is posted.
		if (BuffManager.Instance.NumberHealthBuff > 0)
		{
			if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if (BuffManager.Instance.HealthBuffStatus == eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}
			
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	private void LightAttackBuffButtonDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// Same flow as HealthBuffButtonDelegate, for the light attack buff.
		BuffManager.Instance.BuffType = eBuffType.LightAttack;
		
		if (BuffManager.Instance.NumberLightAttackBuff > 0)
		{
			if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if (BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}
			
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
	
	private void HeavyAttackBuffButtonDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// Same flow as HealthBuffButtonDelegate, for the heavy attack buff.
		BuffManager.Instance.BuffType = eBuffType.HeavyAttack;
		
		if (BuffManager.Instance.NumberHeavyAttackBuff > 0)
		{
			if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped)
			{
				BuffManager.Instance.UnEquipBuff();
			}
			else if (BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.NotEquipped)
			{
				BuffManager.Instance.EquipBuff();
			}
			
			SetBuffStatus();
		}
		else
		{
			MenuControllerObject.ShowMiniPopupScreen("BuffPopUpScreen");
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "buff", BuffManager.Instance.BuffType.ToString(), "view", 0);
		}
	}
		
	private void OpenRobotListButtonDelegate(IUIObject obj)
	{		
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		m_robotListScreen.SetActive(true);
		// Items are positioned again once the list is visible.
		m_robotScrollList.PositionItems();
	}
	
	public void GiveFullEnergyToPlayer()
	{
		// Shows the selected robot's MaxEnergy on the player card.
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.MaxEnergy);
	}
	
	public void GiveEnergyToPlayer()
	{
		// Passes the selected robot's current energy plus one to the player card.
		m_playerData.SetPlayerEnergy(UserData.Instance.SelectedRobot.CurrentEnergy + 1);
	}
	
	private void DefaultFightDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// Shows the short KO mode description in a bubble at the tapped button's position.
		HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, this.GetTextById("komode_short_desc"), 4);
	}	
	
	private void DifficultyInfoButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		
		// Shows the info text for the difficulty last computed by SetDifficultyLevel, in a bubble
		// anchored bottom center at the difficulty button.
		switch (m_eDifficulty)
		{
		case eDifficulty.EASY:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, this.GetTextById("easy_difficulty_info"), 4);
			break;
		case eDifficulty.MEDIUM:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, this.GetTextById("medium_difficulty_info"), 4);
			break;
		case eDifficulty.HARD:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, this.GetTextById("hard_difficulty_info"), 4);
			break;
		case eDifficulty.EXTREME:
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, string.Empty, this.GetTextById("extreme_difficulty_info"), 4);
			break;
		}
	}
	#endregion
}
