/*
 * Drives the result screen shown after a special-event fight. ShowScreen reads the win or loss
 * from Globals and picks the gold reward for the event level just fought. It spawns both robots'
 * 3D models under their scene parents with a posed animation, aims the two robot cameras at them,
 * and advances the event level on a win. A coroutine then marks the loser's card with a cross,
 * credits the gold plus a support-card bonus, offers an interstitial ad and enables the buttons,
 * with m_waitTime pacing each step. Continue returns to the map and opens the event reward popup,
 * Retry reopens the event fight popup, and HideScreen destroys the spawned models.
 */
using UnityEngine;
using System.Collections;

public class SpecialEventFightResultScreen : MenuBaseScreen, IMenuScreen
{
	/// <summary>
	/// Played one second after the win gold starts counting; the loss sequence does not start it.
	/// </summary>
	private ParticleSystem coinSplashVFX;
	
	#region Private SerializeField
	private GameObject rewardPanel;
	// button
	private UIButton m_continueButton;
	/// <summary>
	/// m_continueButton is shown only after a win. m_continue2Button and m_retryButton are shown
	/// together after a loss, and both continue buttons share ContinueButtonDelegate.
	/// </summary>
	private UIButton m_retryButton;
	private UIButton m_continue2Button;
	
	// information
	private RobotDataFightResult m_playerData;
	private RobotDataFightResult m_opponentData;
	
	// cross
	private GameObject m_playerCross;
	private GameObject m_opponentCross;
	// animation
	private GameObject m_victoryImage;
	private GameObject m_defeatImage;
	
	private bool m_bIsTransitionComplete;
	
	/// <summary>
	/// Base gold for this result: 0 after ShowScreen, then FightWinReward on a win or LoseReward on
	/// a loss. A value of 0 or less skips the whole gold step in both sequences.
	/// </summary>
	private int m_iFightWinGoldReward;
	
	private NumberCounting m_fightWinGoldReward;
	
	/// <summary>
	/// Shows the support-card coin bonus that is credited on top of the base gold.
	/// </summary>
	private SpriteText m_researchReward;
	#endregion
	
	#region private Hide method
	private GameObject m_earnGem;
	private UIButton m_watchVideoBtn;
	private eVideoAdType m_rewardedVideoAdType;
	/// <summary>
	/// Set by WatchVideoDelegate and read by UpdateAfterWatchVideo when UpdateScreen runs.
	/// </summary>
	private bool m_isWatchVideoClicked;
	#endregion
	

	#region Robot Variable
	// reference
	private Transform m_robotParent;
	/// <summary>
	/// Scene containers outside this screen's hierarchy. The Load methods parent the new model here
	/// and the Delete methods destroy the first child.
	/// </summary>
	private Transform m_oppRobotParent;
	
	// camera
	private Transform m_myRobotCamera;
	/// <summary>
	/// Moved each time a model loads, to a fixed offset from that model's camera_node.
	/// </summary>
	private Transform m_opponentRobotCamera;
	
	#endregion
	
	#region Auto Reward
	private int m_shareReward;
	static System.Action<string> amz		= null;
	static System.Action<string> ana		= null;
	#endregion	
	
	/// <summary>
	/// Seconds for the next delay step. Each coroutine step sets it to its own value only while it
	/// is non-zero, so once it is 0 every later step in the sequence also waits 0 seconds.
	/// </summary>
	private float m_waitTime = 1f;
	
	protected override void Awake()
	{
		base.Awake ();
		// Runs in Awake so that every reference and button delegate exists before the first
		// ShowScreen.
		GetAllHandler();
	}
	
	// Use this for initialization
	protected override void Start () 
	{
		base.Start ();
	}
	
	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();
		// Any touch, even one that starts on a button, skips the remaining delays. Only ShowScreen
		// and the WaitTime setter set the value back to non-zero.
		if(Input.touchCount > 0)
		{
			m_waitTime = 0.0f;
		}
	}
	
	#region Event Handler
	// get all the gameobject and grab the information for the remaining items
	public void GetAllHandler()
	{	
		// Paths are relative to this screen, so the prefab layout must match them. A missing path
		// returns null and the .gameObject or GetComponent call that follows then throws.
		rewardPanel		= transform.Find("fightresult/panel_2").gameObject;
		m_victoryImage	= transform.Find("fightresult/panel_1/victory_image").gameObject;
		m_defeatImage	= transform.Find("fightresult/panel_1/defeat_image").gameObject;
		m_continueButton= transform.Find("fightresult/continue_button").GetComponent<UIButton>();
		m_continue2Button = transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>();
		m_retryButton	= transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>();
		Transform playerInfo	= transform.Find("fightresult/panel_1/player_card");
		m_playerData			= new RobotDataFightResult(playerInfo);
		Transform opponentInfo	= transform.Find("fightresult/panel_1/opponent_card");
		m_opponentData			= new RobotDataFightResult(opponentInfo);
		
		m_playerCross	= transform.Find("fightresult/panel_1/player_card/cross").gameObject;
		m_opponentCross	= transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;
		m_fightWinGoldReward= transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
		m_fightWinGoldReward.Prefix = "∞ ";
		coinSplashVFX		= transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();
		m_researchReward= transform.Find("fightresult/panel_2/fight_reward/research_reward").GetComponent<SpriteText>();
		m_watchVideoBtn	= transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
		m_earnGem		= transform.Find("fightresult/panel_3/earn_gem").gameObject;
		
		#region Robot
		// parent
		Transform robot3DInfo	= GameObject.Find ("3DRobotInfo").transform;
		m_robotParent			= robot3DInfo.Find ("robot").transform;
		m_oppRobotParent		= robot3DInfo.Find ("opponent_robot").transform;
		
		// camera
		Transform robot3DCamera	= GameObject.Find ("3DRobotCam").transform;
		m_myRobotCamera			= robot3DCamera.Find ("MyRobotCamera").transform;
		m_opponentRobotCamera	= robot3DCamera.Find ("OpponentCamera").transform;		
		#endregion
		
		// Both continue buttons go to the same handler, so its behaviour depends on
		// Globals.FightResult and not on which button was pressed.
		m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
		m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
		m_retryButton.SetValueChangedDelegate(RetryButtonDelegate);
		m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
	}
	#endregion
	
	#region IMenuScreen Methods
	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
		
		Globals.FightCountInSession++;
		
		// Clears the previous result's reward before ShowFightInfo sets the new one.
		m_iFightWinGoldReward = 0; 
		m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
		
		m_bIsTransitionComplete = false;
		// Re-arms the delays in case a touch zeroed them during an earlier showing.
		m_waitTime = 1f;
		
		// Must run before IncrementEventProgression, because SetEventFightResult reads the reward
		// for the current event level. After a win that level is then advanced.
		ShowFightInfo();
		
		LoadMyRobot ();
		LoadOpponentRobot ();
		
		IncrementEventProgression();
		
		// With no rewarded video the earn-gem group is hidden; otherwise its reward label is
		// cleared until a video is watched.
		if(!CustomHeyzap.RewardedVideoAdAvailable())
		{
			m_earnGem.SetActive(false);
		}
		else
		{
			m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
		}
		
		if(!Globals.IsNonIncentiveAdsDisabled)
		{
			// The banner stays up until the Continue or Retry handler hides it.
			CustomHeyzap.ShowBannerAd(string.Empty );
		}
	}
	
	public bool HideScreen(bool immidiate = false)
	{	
		// Deactivating the object also stops any running result coroutine, so gold not yet
		// credited by that point is not added.
		gameObject.SetActive(false);
		
		// Destroy is deferred to the end of the frame, so the children still count until then.
		DeleteMyRobot();
		DeleteOpponentRobot();
		
		return true;
	}
	
	public void UpdateScreen()
	{
		// Only reflects a watch-video click; the rest of the screen is not refreshed here.
		UpdateAfterWatchVideo();
	}
	
	public string BackScreenName()
	{
		return "MapScreen";
	}
	#endregion
	
	#region Main Function
	private void ShowFightInfo()
	{
		SetShareFightAmount();
		SetPlayerAndOpponentImage( );
		SetEventFightResult( );
		
		m_playerCross.SetActive(false);
		m_opponentCross.SetActive(false);
		
		// All buttons start hidden and only the coroutine enables them. If FightResult is neither
		// WIN nor LOSE, no coroutine starts and no button appears.
		m_continueButton.gameObject.SetActive(false);
		m_continue2Button.gameObject.SetActive(false);
		m_retryButton.gameObject.SetActive(false);
		
		// button
		if (Globals.FightResult == eFightResult.WIN)
		{
			StartCoroutine("ShowWinItems");
		}
		else if (Globals.FightResult == eFightResult.LOSE)
		{
			StartCoroutine("ShowLooseItems");
		}
	}
	
	/// <summary>
	/// Uncut timing: 1.5 s, then the player's cross; 1 s; and if there is gold, 0.5 s, then the
	/// reward is credited; 1 s, then the bonus. That is about 4 s before the buttons show.
	/// </summary>
	private IEnumerator ShowLooseItems()
	{
		// player card cross
		if (m_waitTime != 0.0f)
		{
			m_waitTime = 1.5f;
		}
		yield return new WaitForSeconds(m_waitTime);
		m_playerCross.SetActive(true);
		
		// Gold reward
		if (m_waitTime != 0.0f)
		{
			m_waitTime = 1.0f;
		}
		yield return new WaitForSeconds(m_waitTime);
		
		if (m_iFightWinGoldReward > 0)
		{
			// start tween the gold count
			if (m_waitTime != 0.0f)
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);
			
			// TargetNumber receives the reward while CurrentNumber is still the 0 set in
			// ShowScreen. One second later CurrentNumber is set to the same value.
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			// save gold
			
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
			
			// The level is padded to three digits, so level 7 posts "league_node_007". Loss
			// rewards are tagged league_fight_reward and win rewards event_fight_reward.
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v1" , "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000") , "league_fight_reward" , m_iFightWinGoldReward);			
			
			// Refreshes the shared currency display after the base gold is added.
			MenuControllerObject.UserDataScreenObject.UpdateScreen();		
			
			// show total research earn
			if (m_waitTime != 0.0f)
			{
				m_waitTime = 1.0f;
			}
			yield return new WaitForSeconds(m_waitTime);
			
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
			
			// The bonus is a fraction of the base gold, rounded down. For example, 250 gold with a
			// bonus of 0.1 gives FloorToInt(25.0) = 25, which is credited as a separate AddGold
			// call.
			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			
			// The "#" pattern prints no digit for 0, so zero uses " +0". 1234 with the other
			// pattern prints " +1,234".
			if(bonusReward == 0)
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			}
			else
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
			}
		}
		
		// The interstitial is requested before the buttons become active, at the end of the
		// sequence.
		ShowInterstatialAd();
		
		
		// Continue button
		m_continue2Button.gameObject.SetActive(true);
		m_retryButton.gameObject.SetActive(true);
		
		m_bIsTransitionComplete = true;
	}
	
	/// <summary>
	/// Same timing as the loss sequence, but it crosses the opponent's card, starts the coin splash
	/// and ends with the single continue button.
	/// </summary>
	private IEnumerator ShowWinItems()
	{
		// opponent card cross
		if (m_waitTime != 0.0f)
		{
			m_waitTime = 1.5f;
		}
		yield return new WaitForSeconds(m_waitTime);
		m_opponentCross.SetActive(true);
		
		// Gold reward
		if (m_waitTime != 0.0f)
		{
			m_waitTime = 1.0f;
		}
		yield return new WaitForSeconds(m_waitTime);
		
		if (m_iFightWinGoldReward > 0)
		{
			// start tween the gold count
			if (m_waitTime != 0.0f)
			{
				m_waitTime = 0.5f;
			}
			
			yield return new WaitForSeconds(m_waitTime);
			
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			
			// Runs alongside this coroutine and reads the same m_waitTime, so a touch also
			// shortens its delay.
			StartCoroutine("ShowCoinSplashVFX");
			
			// save gold
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);	
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v1" , "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000") , "event_fight_reward" , m_iFightWinGoldReward);			
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			// show total research earn
			if (m_waitTime != 0.0f)
			{
				m_waitTime = 1.0f;
			}
			yield return new WaitForSeconds(m_waitTime);
			
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
			
			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			
			if(bonusReward == 0)
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			}
			else
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
			}
		}
		
		ShowInterstatialAd();
		
		// Continue button
		m_continueButton.gameObject.SetActive(true);
		
		m_bIsTransitionComplete = true;
	}
	
	IEnumerator ShowCoinSplashVFX()
	{
		if(m_waitTime != 0f)
		{
			// The 1 s here starts when the gold starts counting, so the splash plays as the
			// counter finishes.
			m_waitTime = 1f;
		}
		yield return new WaitForSeconds(m_waitTime);
		coinSplashVFX.Play();
	}
	#endregion
	
	#region Share Amount
	private void SetShareFightAmount()
	{	
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.EVENT_FIGHT_RESULT_SHARE);
		// The multiplier is integer division of the progression level by 15, clamped to 1–4. Level
		// 7 gives 0, clamped to 1; level 40 gives 2; level 90 gives 6, clamped to 4.
		m_shareReward = m_shareReward * Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel/15 , 1 , 4);
	}
	#endregion
	
	#region Private Methods
	// Set player & opponent info
	private void SetPlayerAndOpponentImage()
	{
		m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);
		// The opponent card uses the first squad member only.
		m_opponentData.SetPlayerImage( Globals.OpponentSquad[0].Name);
	}
	
	// Set event fight result
	private void SetEventFightResult()
	{	
		// CurrentEventFightLevel is 1-based, so level 3 reads index 2. The level must be at least
		// 1 and within the list even on a loss, because this read happens before the switch.
		int eventFightWinGold = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].FightWinReward;
		
		switch (Globals.FightResult)
		{
			case eFightResult.LOSE:
				// The count check only covers an empty dictionary; the indexer still needs the key
				// to be present.
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false , "amtag_SFX");
				}
				
				m_victoryImage.SetActive(false);
				m_defeatImage.SetActive(true);
				m_defeatImage.GetComponent<Animation>().Play();
	
				m_earnGem.transform.localPosition = Vector3.zero;
				// On a loss the reward comes from the same level entry's LoseReward, and the
				// earn-gem group is moved to its parent's origin.
				m_iFightWinGoldReward = SpecialEventManager.Instance.CurrentEventDataList[SpecialEventManager.Instance.CurrentEventFightLevel-1].LoseReward;
				break;
				
			case eFightResult.WIN:
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false , "amtag_SFX");
				}
				
				m_victoryImage.SetActive(true);
				m_defeatImage.SetActive(false);
				m_victoryImage.GetComponent<Animation>().Play();	
				m_iFightWinGoldReward = eventFightWinGold;
				break;
		}
	}
	
	// Event Increment
	private void IncrementEventProgression()
	{
		if(Globals.FightResult == eFightResult.WIN)
		{
			// Only a win advances the event level, so Retry after a loss replays the same level.
			SpecialEventManager.Instance.CurrentEventFightLevel++;
			AchievementManager.Instance.WinFightCount++;
			ServerCodeWrapper.Instance.MyPvPProfile.TotalFightsWin++;
		}
	}
	#endregion
	
	#region BUTTON DELEGATE
	private void ContinueButtonDelegate(IUIObject obj)
	{
		// play button audio
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false , "amtag_SFX");
		}
		// The map screen is shown first so that the reward popup opens over it.
		MenuControllerObject.ShowMenuScreen("MapScreen");
		
		if (Globals.FightResult == eFightResult.WIN)
		{
			// When a daily bonus is due, the event reward screen opens only from the daily-bonus
			// popup's callback.
			bool bIsWinDailyBonus = DailyRewardManager.Instance.IsPlayerWinDailyBonus();
			if(bIsWinDailyBonus)
			{
				MenuControllerObject.ShowMiniPopupScreen("DailyBonusCollectionPopup");
				MenuControllerObject.DailyBonusCollectPopUp.ShowPopup(delegate(string status) 
				{ 
					// Play button audio
					if(UISFXHelper.uiSfxDict.Count > 0)
					{	
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false , "amtag_SFX");	
					}
					// The flag is set right before each ShowPopupScreen call on every branch.
					EventRewardScreen.isComingFromResultScreen = true;
					MenuControllerObject.ShowPopupScreen("EventRewardScreen");
				});				
			}
			else
			{
				EventRewardScreen.isComingFromResultScreen = true;
				MenuControllerObject.ShowPopupScreen("EventRewardScreen");
			}
		}
		else
		{
			EventRewardScreen.isComingFromResultScreen = true;
			MenuControllerObject.ShowPopupScreen("EventRewardScreen");
		}
		
		CustomHeyzap.HideBannerAd();
	}
	
	public void ContinueButton()
	{
		// Lets other code trigger the continue path without a button press.
		ContinueButtonDelegate(m_continueButton);
	}
	
	private void NPCNotifaction()
	{
		RobotInfo opp = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);
		string tauntText;
		
		// show NPC Dialog
		if(Globals.FightResult == eFightResult.WIN)
		{
			Globals.NonLeagueFightWinCount++;
			
			if(Globals.NonLeagueFightWinCount >= 3)
			{
				if(Random.Range(1, 100) < 50)
				{
					tauntText = opp.Generation.ToLower() + "_" + opp.Faction.ToLower() + "_returntoleague_taunt" + Random.Range(1, 3).ToString()  ;
					if(tauntText != string.Empty)
					{
						string npcName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;
						NPCManager.ShowNPCSupportCharacter( GetTextById("npc_" + npcName + "_name"), GetTextById( tauntText ), npcName, delegate() 
						{
							MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
						});
					}
					
					Globals.NonLeagueFightWinCount = 0;
				}
				else
				{
					MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
				}
			}
			else
			{
				MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
			}		
		}
		else
		{
			if(Globals.OnLoseUpdradeBuyResearchAFterCount <= 0)
			{
				Globals.OnLoseUpdradeBuyResearchAFterCount = 3;
				
				if(Globals.OpponentSquad[0].GenerationType > Globals.PlayerSquad[0].GenerationType)
				{
					Globals.OpenRobotDrawerGeneration = Globals.OpponentSquad[0].GenerationType;
					tauntText = "buy_higher_gen_robot_hint" + Random.Range(1, 3).ToString();
					NPCManager.ShowPlayerSupportCharacter( GetTextById("npc_support_name"), GetTextById( tauntText ), InfoBubble.eCallOfAction.GetRobot);
				}
				else if(UserData.Instance.SelectedRobot.IsFullyUpgraded == true)
				{
					tauntText = "buy_support_card_hint" + Random.Range(1, 3).ToString();
					NPCManager.ShowPlayerSupportCharacter( GetTextById("npc_support_name"), GetTextById( tauntText ), InfoBubble.eCallOfAction.Research);	
				}
				else
				{
					tauntText = "upgrade_hint" + Random.Range(1, 3).ToString();
					NPCManager.ShowPlayerSupportCharacter( GetTextById("npc_support_name"), GetTextById( tauntText ), InfoBubble.eCallOfAction.Upgrade);	
				}
			}
		}
		Globals.OnLoseUpdradeBuyResearchAFterCount--;
	}
	
	private void RetryButtonDelegate(IUIObject obj)
	{
		// Retry goes back through the map to the event fight popup. No sound is played and the
		// event level is not changed.
		MenuControllerObject.ShowMenuScreen("MapScreen");
		
		MenuControllerObject.ShowPopupScreen("SpecialEventFightPopup");
		
		CustomHeyzap.HideBannerAd();
	}
	
	private void WatchVideoDelegate(IUIObject obj)
	{
		// The flag is set before the network and availability checks, so UpdateAfterWatchVideo
		// acts on it whichever branch runs.
		m_isWatchVideoClicked = true;
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V( "user_activity_clicks_v2" , "result_screen" , "gem_watch_video" , 0 );
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V( "incentive_ad_v2", "global", "shown", Utility.NetworkStatus , 0 );
		
		// With a network, a rewarded video that is available but over the free limit shows an info
		// popup; an unavailable video does nothing. Without a network, a no-internet popup is
		// shown.
		if(Utility.NetworkAvailability)
		{
			if (CustomHeyzap.RewardedVideoAdAvailable())
			{
				if (CustomHeyzap.CanWatchFreeVideoAd())
				{
					CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
				}
				else
				{
					GenericPopup.ShowPopup(	GetTextById( "no_free_gems_video_heading" ),
										   	GetTextById( "no_free_gems_video_msg" ),
                                     		string.Empty, GetTextById( "ok_text" ), GenericPopup.PopupType.Confirm,
                                     		delegate(string status1) {
																		if(UISFXHelper.uiSfxDict.Count > 0)
																		{
																			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false , "amtag_SFX");
																		}
																  }, false);
				}
			}	
		}
		
		else
		{
			GenericPopup.ShowPopup(	GetTextById( "no_internet_heading" ),
							   		GetTextById( "no_internet_msg" ),
                         			string.Empty, GetTextById( "ok_text" ), GenericPopup.PopupType.Confirm,
                         			delegate(string status2) {
																if(UISFXHelper.uiSfxDict.Count > 0)
																{
																	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false , "amtag_SFX");
															}}, false);
		}
	}
	
	/// <summary>
	/// Hides the video button and writes the gem reward from Globals.WatchVideoGemReward into the
	/// reward label.
	/// </summary>
	private void UpdateAfterWatchVideo()
	{
		if(m_isWatchVideoClicked)
		{
			m_watchVideoBtn.gameObject.SetActive(false);
			m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
		}
	}
	#endregion
	
	#region Handling 3D Robot in Victory/Defeat screen
	
	private void DeleteMyRobot()
	{
		// Only the first child is destroyed, so the parent is expected to hold just the model
		// spawned by the Load method.
		if( m_robotParent.childCount > 0)
		{
			Destroy( m_robotParent.GetChild(0).gameObject);
		}
	}
	
	private void DeleteOpponentRobot()
	{
		if( m_oppRobotParent.childCount > 0)
		{
			Destroy(m_oppRobotParent.GetChild(0).gameObject);
		}
	}
	
	/// <summary>
	/// Loads, places, poses and lights the player's model, then moves the player camera to frame
	/// it.
	/// </summary>
	private void LoadMyRobot()
	{
		DeleteMyRobot( );
		
		// The asset path repeats the robot name as the folder and file, so a robot named X loads
		// "robots/X/X", or "robots/X/X_lo" when IsLDDevice is set.
		string myRobotPath = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
		if( Globals.IsLDDevice )
		{
			myRobotPath += "_lo";
		}			
		
		Transform playerRobot = (Transform) Instantiate( (Transform) CustomResources.Load(myRobotPath , typeof( Transform ) , TorriMexAB.mainBundle ) );
		
		// The whole model hierarchy moves to the MyRobotInfo layer, not just its root.
		ChangeLayersRecursively(playerRobot , "MyRobotInfo");
		
		playerRobot.name = Globals.PlayerSquad[0].Name;
		playerRobot.parent = m_robotParent;
		playerRobot.localPosition = Vector3.zero;
		playerRobot.localRotation = Quaternion.Euler(0 , 135 , 0);
		// The scale comes from UserData's selected robot while the model and clip come from
		// PlayerSquad[0], so these two are expected to describe the same robot.
		playerRobot.localScale = UserData.Instance.SelectedRobot.ScaleMultipler * Vector3.one;
		
		Transform node = Utility.FindTransform(playerRobot , "camera_node");
		// The camera is placed 0.1 units along x and 2.5 units toward negative z from the model's
		// camera_node. Loading fails here if the model has no node with that name.
		m_myRobotCamera.position = node.position;
		m_myRobotCamera.position += new Vector3(  0.1f, 0f ,  -2.5f );
		
		string animationPose = "stylepose";
		
		Animation robotAnimation = playerRobot.GetComponent<Animation>();
		
		if( robotAnimation == null )
		{
			// An Animation component is added if the model lacks one, so the clip can always be
			// registered and played.
			robotAnimation = playerRobot.gameObject.AddComponent<Animation>();
		}
		
		// The clip path uses StateManagerDataName, not Name: for data name Y it is
		// "robots/Y/animation/Y@stylepose". The clip is registered under "stylepose".
		string path	= "robots/" + Globals.PlayerSquad[0].StateManagerDataName 					+
					  "/animation/"	+ Globals.PlayerSquad[0].StateManagerDataName 					+ "@" 	+ 
					  animationPose;
		
		robotAnimation.AddClip((AnimationClip) CustomResources.Load(path  , typeof(AnimationClip) , TorriMexAB.mainBundle ) , animationPose);															
			
		robotAnimation.Play( animationPose );
		
		MeshRenderer[] mesh = playerRobot.GetComponentsInChildren<MeshRenderer>();
		
		// Only active MeshRenderers are returned by GetComponentsInChildren here, so inactive
		// parts keep their light-probe setting.
		for(int i = 0 ; i < mesh.Length ; i++)
		{
			mesh[i].useLightProbes = true;
		}
		
		// The player's model has its child named "boss" disabled; the opponent's model is left as
		// loaded.
		Utility.DisableObjectWithName(playerRobot, "boss");
	}
	
	/// <summary>
	/// Mirrors LoadMyRobot for OpponentSquad[0], with its own layer, a 40° turn and the camera
	/// offset toward positive z.
	/// </summary>
	private void LoadOpponentRobot()
	{
		DeleteOpponentRobot();
		
		string name = Globals.OpponentSquad[0].Name;
		string robotPath = "robots/" + name + "/" + name;
		
		if( Globals.IsLDDevice )
		{
			robotPath += "_lo";
		}			
		
		Transform playerRobot = (Transform) Instantiate( (Transform) CustomResources.Load(robotPath , typeof( Transform ) , TorriMexAB.mainBundle ) );
		
		ChangeLayersRecursively(playerRobot , "OpponentInfo");
		
		playerRobot.name = name;
		playerRobot.parent = m_oppRobotParent;
		playerRobot.localPosition = Vector3.zero;
		playerRobot.localRotation = Quaternion.Euler(0 , 40 , 0);
		playerRobot.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;
		
		Transform node = Utility.FindTransform(playerRobot , "camera_node");
		m_opponentRobotCamera.position = node.position;
		m_opponentRobotCamera.position += new Vector3(  0.1f, 0f ,  2.5f );
		
		string animationPose = "stylepose";
		
		Animation robotAnimation = playerRobot.GetComponent<Animation>();
		
		if( robotAnimation == null )
		{
			robotAnimation = playerRobot.gameObject.AddComponent<Animation>();
		}
		
		string path	= "robots/" + Globals.OpponentSquad[0].StateManagerDataName 				+
					  "/animation/"	+ Globals.OpponentSquad[0].StateManagerDataName 					+ "@" 	+ 
					  animationPose;
		
		robotAnimation.AddClip((AnimationClip) CustomResources.Load(path  , typeof(AnimationClip) , TorriMexAB.mainBundle ) , animationPose);															
			
		robotAnimation.Play( animationPose );
		
		MeshRenderer[] mesh = playerRobot.GetComponentsInChildren<MeshRenderer>();
		for(int i = 0 ; i < mesh.Length ; i++)
		{
			mesh[i].useLightProbes = true;
		}
	}
	
	private void ChangeLayersRecursively(Transform trans, string layerName)
	{
        // Applied depth-first to the node and then every descendant.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);

        foreach (Transform tran in trans)
		{
            ChangeLayersRecursively(tran, layerName);
        }
    }
	
	#endregion
	
	#region Interstatial
	
	private void ShowInterstatialAd()
	{
		// Interstitials are skipped when non-incentive ads are disabled, in the same way as the
		// banner in ShowScreen.
		if(!Globals.IsNonIncentiveAdsDisabled && CustomHeyzap.InterstitialAdAvailable())
		{
			CustomHeyzap.ShowInterstitialAd();
		}
	}
	
	#endregion

	#region Properties
	/// <summary>
	/// Setting this to 0 from outside skips the remaining delays just as a touch does; any other
	/// non-zero value is overwritten at the next step.
	/// </summary>
	public float WaitTime
	{
		get
		{
			return m_waitTime;
		}
		set
		{
			m_waitTime = value;
		}
	}
	#endregion
}
