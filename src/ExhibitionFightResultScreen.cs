/*
 * Shows the outcome of an exhibition fight and grants its gold. ShowScreen resets the per-fight
 * state and picks the victory or defeat visuals and the gold amount. It then loads static 3D
 * models of both robots under scene parents, aims their cameras, and starts a reveal coroutine.
 * That coroutine marks the loser with a cross, counts up and grants gold plus a support-card
 * bonus, then enables the continue button and may show an ad. m_waitTime is shared by Update and
 * the coroutines, and a touch zeroes it to skip the remaining delays. GetAllHandler, called from
 * Awake, must resolve every reference before ShowScreen runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameAnalyticsSDK;

/// <summary>
/// Exhibition fight result screen
/// </summary>
public class ExhibitionFightResultScreen : MenuBaseScreen, IMenuScreen
{
	/// <summary>
	/// Particle effect that ShowCoinSplashVFX plays one step after the gold count starts on a win.
	/// </summary>
	private ParticleSystem coinSplashVFX;		
	private GameObject rewardPanel;
	private UIButton m_continueButton;
	private RobotDataFightResult m_playerData;
	private RobotDataFightResult m_opponentData;
	private GameObject m_playerCross;
	private GameObject m_opponentCross;
	private GameObject m_victoryImage;
	private GameObject m_defeatImage;
	/// <summary>
	/// Set false by ShowScreen and set true as the last step of either reveal coroutine.
	/// </summary>
	private bool m_bIsTransitionComplete;
	/// <summary>
	/// Gold for this fight. ShowScreen zeroes it, then SetQuickFightResult sets the win or lose
	/// amount. The coroutines grant gold only when it is above zero.
	/// </summary>
	private int m_iFightWinGoldReward;
	private NumberCounting m_fightWinGoldReward;
	private SpriteText m_researchReward;
	private GameplayData gamePlayData;
	private GameObject m_earnGem;
	private UIButton m_watchVideoBtn;
	private eVideoAdType m_rewardedVideoAdType;
	/// <summary>
	/// Delay for each reveal step. While it is nonzero, each step overwrites it with its own
	/// duration. Once Update sets it to 0, every `!= 0` check fails, so all remaining waits are
	/// zero-length. ShowScreen does not restore it, so it stays 0 on later showings unless the
	/// WaitTime setter changes it.
	/// </summary>
	private float m_waitTime = 1.0f;
	/// <summary>
	/// Set only when WatchVideoDelegate actually shows a rewarded ad. It is cleared in ShowScreen
	/// and read by UpdateAfterWatchVideo.
	/// </summary>
	private bool m_isWatchVideoClicked;
	private Transform m_robotParent;
	private Transform m_oppRobotParent;
	private Transform m_myRobotCamera;
	private Transform m_opponentRobotCamera;
	/// <summary>
	/// Share reward computed by SetShareFightAmount from the base amount and the progression level.
	/// </summary>
	private int m_shareReward;
	
	/// <summary>
	/// Awakes this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		// References are resolved in Awake so they exist even if ShowScreen runs before Start.
		GetAllHandler();
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>	
	protected override void Start ()
	{	
		base.Start();		
		// Read by SaveGameData, which runs only when cheats are enabled.
		gamePlayData = this.transform.GetComponent<GameplayData>();
	}

	/// <summary>
	/// Updates this instance.
	/// </summary>	
	protected override void Update ()
	{
		base.Update();
		// Any touch fast-forwards the reveal sequence by zeroing the shared delay.
		if( Input.touchCount > 0 )
			m_waitTime = 0.0f;
	}
	
	/// <summary>
	/// Gets all handler.
	/// </summary>
	public void GetAllHandler()
	{
		// Transform.Find returns null for a missing child, so a wrong path here throws when
		// .gameObject or GetComponent is used on the result.
		rewardPanel = transform.Find("fightresult/panel_2").gameObject;
		m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
		m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;
		m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>();
		Transform playerCardTransform = transform.Find("fightresult/panel_1/player_card");
		m_playerData = new RobotDataFightResult(playerCardTransform);	
		Transform opponentCardTransform = transform.Find("fightresult/panel_1/opponent_card");
		m_opponentData = new RobotDataFightResult(opponentCardTransform);
		m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
		m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;		
		m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
		m_fightWinGoldReward.Prefix = "∞ ";
		coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();
		m_researchReward = transform.Find("fightresult/panel_2/fight_reward/research_reward").GetComponent<SpriteText>();
		m_watchVideoBtn	= transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
		m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject;
		
		// GameObject.Find searches the whole scene and finds only active objects, so 3DRobotInfo
		// and 3DRobotCam must be active when Awake runs.
		var paramCarad = GameObject.Find("3DRobotInfo").transform;
		m_robotParent = paramCarad.Find("robot").transform;
		m_oppRobotParent = paramCarad.Find("opponent_robot").transform;
		
		var camContainer = GameObject.Find("3DRobotCam").transform;
		m_myRobotCamera = camContainer.Find("MyRobotCamera");
		m_opponentRobotCamera = camContainer.Find("OpponentCamera");
		
		// Delegates are registered once, because Awake runs once per instance.
		m_continueButton.SetValueChangedDelegate(new EZValueChangedDelegate(ContinueButtonDelegate));		
		m_watchVideoBtn.SetValueChangedDelegate(new EZValueChangedDelegate(WatchVideoDelegate));
	}
	
	/// <summary>
	/// Shows the screen.
	/// </summary>	
	public void ShowScreen(bool immidiate = false)
	{
		// Prefetches ads so the availability checks later in this screen can succeed.
		CustomHeyzap.FetchInterstitialAd();
		CustomHeyzap.FetchVideoAd();
		// A debug snapshot is saved only when the cheat flag is on.
		if(Globals.CheatEnabled)
		{
			SaveGameData();
		}
		gameObject.SetActive(true);
		Globals.FightCountInSession += 1;
		// Zeroed so the counter starts at 0. ShowFightInfo then sets the real reward through
		// SetQuickFightResult.
		m_iFightWinGoldReward = 0;
		m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
		m_bIsTransitionComplete = false;
		m_isWatchVideoClicked = false;
		// The coroutine started here waits before its first visible step, so the robots loaded
		// below appear before the reveal begins.
		ShowFightInfo();	
		
		LoadMyRobot();
		LoadOpponentRobot();			
		IncrementPlayerProgression();	
		
		// The gem panel is hidden when no rewarded ad is available. Otherwise its reward text is
		// cleared until UpdateScreen fills it in after a video is watched.
		if(CustomHeyzap.RewardedVideoAdAvailable() == false)
		{
			m_earnGem.SetActive(false);
		}
		else
		{
			m_earnGem.SetActive(true);
			m_watchVideoBtn.gameObject.SetActive(true);
			SpriteText txt = m_earnGem.transform.Find("reward").GetComponent<SpriteText>();
			txt.Text = string.Empty;
		}

		// The banner is hidden again in ContinueButtonDelegate.
		if (!Globals.IsNonIncentiveAdsDisabled)
        {
			CustomHeyzap.ShowBannerAd(string.Empty);
		}	
	}
	
	/// <summary>
	/// Hides the screen.
	/// </summary>	
	public bool HideScreen(bool immidiate = false)
	{
		// Deactivating the GameObject stops its running coroutines. If the screen is hidden
		// mid-reveal, any later steps, including a gold grant not yet reached, do not run.
		gameObject.SetActive(false);			
		DeleteMyRobot();
		DeleteOpponentRobot();
		return true;
	}

	/// <summary>
	/// Updates the screen.
	/// </summary>
	public void UpdateScreen()
	{
		UpdateAfterWatchVideo();
	}

	/// <summary>
	/// Determines the back screen.
	/// </summary>
	/// <returns>The back screen </returns>
	public string BackScreenName()
	{
		return "MapScreen";
	}

	/// <summary>
	/// Prepares the result card. Only WIN and LOSE start a reveal coroutine, and the continue
	/// button hidden here is re-enabled only by those coroutines.
	/// </summary>
	private void ShowFightInfo()
	{
		SetShareFightAmount();	
		SetPlayerAndOpponentImage();
		SetQuickFightResult();
		m_playerCross.SetActive(false);
		m_opponentCross.SetActive(false);		
		m_continueButton.gameObject.SetActive(false);

		if(Globals.FightResult == eFightResult.WIN)
		{
			StartCoroutine("ShowWinItems");
			
			// Streaks are persisted in PlayerPrefs, and each result resets the opposite streak.
			// For example, two wins in a row give winstreak 2 and send the tag WinStreak "2".
			PlayerPrefs.SetInt("winstreak", PlayerPrefs.GetInt("winstreak", 0) + 1);
			PlayerPrefs.SetInt("losestreak", 0);
			if (PlayerPrefs.GetInt("winstreak", 0) >= 2)//tag to send number of streak of winstreak
			{
				OneSignal.SendTag("WinStreak", PlayerPrefs.GetInt("winstreak", 0).ToString());
			}
		}
		else if(Globals.FightResult == eFightResult.LOSE)
		{
			StartCoroutine("ShowLooseItems");		

			PlayerPrefs.SetInt("losestreak", PlayerPrefs.GetInt("losestreak", 0) + 1);
			PlayerPrefs.SetInt("winstreak", 0);
			if (PlayerPrefs.GetInt("losestreak", 0) >= 2)//tag to send number of streak of losestreak
			{
				OneSignal.SendTag("LoseStreak", PlayerPrefs.GetInt("losestreak", 0).ToString());
			}
		}
	}
	
	/// <summary>
	/// Loss reveal: wait 1.5s, cross the player card, wait 1s. If there is gold, wait 0.5s, start
	/// the count, grant the gold, post analytics and refresh the currency view. Then wait 1s, snap
	/// the counter, and grant the support-card bonus.
	/// </summary>
	private IEnumerator ShowLooseItems()
	{
		if(m_waitTime != 0)
			m_waitTime = 1.5f;	
		yield return new WaitForSeconds(m_waitTime);
		m_playerCross.SetActive(true);
		
		if(m_waitTime != 0)
			m_waitTime = 1f;	
		yield return new WaitForSeconds(m_waitTime);

		if(m_iFightWinGoldReward > 0)
		{
			if(m_waitTime != 0)
				m_waitTime = 0.5f;	
			yield return new WaitForSeconds(m_waitTime);
			// Sets the counter's target. CurrentNumber is set to the same value after the next
			// wait, so the display ends on the exact amount.
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);				
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "exhibition_fight_reward", m_iFightWinGoldReward);
			GameAnalytics.NewResourceEvent( GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "exhibition_fight_reward");
			// Refreshes the currency display so it shows the gold just added.
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			if(m_waitTime != 0)
				m_waitTime = 1f;	
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

			// The bonus is floor(reward × coin bonus from owned support cards), granted on top of
			// the base gold. For example, 100 × 0.15 gives 15. The analytics events above report
			// only the base reward.
			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus("", eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			// Zero needs its own format, because with the "###,###,###" pattern 0 renders as no
			// digits, which would leave just " +". For example, 1234 renders as " +1,234".
			if (bonusReward == 0)
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			}
			else
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
			}
		}
		
		// The player can leave only after the reveal has finished.
		m_continueButton.gameObject.SetActive(true);
		ShowInterstatialAd();
		m_bIsTransitionComplete = true;		
	}
	
	/// <summary>
	/// Mirrors ShowLooseItems, except that it crosses the opponent card and starts the coin splash
	/// alongside the gold count.
	/// </summary>
	private IEnumerator ShowWinItems()
	{
		if(m_waitTime != 0)
			m_waitTime = 1.5f;	
		yield return new WaitForSeconds(m_waitTime);
		m_opponentCross.SetActive(true);

		if(m_waitTime != 0)
			m_waitTime = 1f;	
		yield return new WaitForSeconds(m_waitTime);

		if(m_iFightWinGoldReward > 0)
		{
			if(m_waitTime != 0)
				m_waitTime = 0.5f;	
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
			
			// Runs concurrently and also writes the shared m_waitTime. It sets 1f, the same value
			// the next step uses.
			StartCoroutine("ShowCoinSplashVFX");
			
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);	
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "exhibition_fight_reward", m_iFightWinGoldReward);
			GameAnalytics.NewResourceEvent( GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD", "exhibition_fight_reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			if(m_waitTime != 0)
				m_waitTime = 1f;	
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;

			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus("", eCardCategory.COINS));
			UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			if (bonusReward == 0)
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +0") + "~";
			}
			else
			{
				m_researchReward.Text = Globals.ResearchBonusColor + bonusReward.ToString(" +###,###,###") + "~";
			}
		}
		
		m_continueButton.gameObject.SetActive(true);		
		ShowInterstatialAd();
		m_bIsTransitionComplete = true;	
	}
	
	/// <summary>
	/// Waits one step, zero once a touch has skipped delays, before playing the splash.
	/// </summary>
	private IEnumerator ShowCoinSplashVFX()
	{
		if(m_waitTime != 0)
			m_waitTime = 1f;	
		yield return new WaitForSeconds(m_waitTime);
		
		coinSplashVFX.Play();
	}
	
	/// <summary>
	/// Builds a text snapshot of the player state for GameplayData.
	/// </summary>
	private void SaveGameData()
	{
		string supportCards = "None.";
		string playerBuffs = BuffManager.Instance.NumberHealthBuff + " / " + BuffManager.Instance.NumberLightAttackBuff + " / " + BuffManager.Instance.NumberHeavyAttackBuff;
		for(int i = 0; i< SupportCardManager.Instance.OwnedCards.Count; i++)
		{
			// Each card is appended after "None." followed by " / ". Remove then drops only the
			// final character: cards A and B give "None.A / B /".
			supportCards += SupportCardManager.Instance.OwnedCards[i] + " / ";
		}
		supportCards = supportCards.Remove(supportCards.Length - 1);
		// Uses the first squad robot's stats. The mode name and zeros are fixed values for
		// exhibition fights.
		SaveDataFormat saveData = new SaveDataFormat(	XPManager.Instance.CurrentLevel, 
														PlayerCurrency.Instance.Gold, 
														PlayerCurrency.Instance.Gems, 
														PlayerProgression.Instance.CurrentProgressionLevel, 
														Globals.PlayerSquad[0].Name, 
														Globals.PlayerSquad[0].Stats.Health.CurrentValue, 
														Globals.PlayerSquad[0].Stats.LightDamage.CurrentValue, 
														Globals.PlayerSquad[0].Stats.HeavyDamage.CurrentValue,
														playerBuffs,
														"Exhibition Fight", 
														0, 
														Globals.FightResult.ToString(), 
														0, 
														supportCards);
		gamePlayData.SaveData(saveData);
	}

	private void SetShareFightAmount()
	{
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.EXHIBITION_FIGHT_RESULT_SHARE);
		// Multiplier = progression/15 + 1, using integer division and clamped to 1..4. Level 20
		// gives 1 + 1 = 2. Level 70 gives 4 + 1 = 5, which clamps to 4.
		m_shareReward = m_shareReward * Mathf.Clamp(PlayerProgression.Instance.CurrentProgressionLevel/15 + 1, 1, 4);
	}

	private void SetPlayerAndOpponentImage()
	{
		// Only the first robot of each squad is shown.
		m_playerData.SetPlayerImage(Globals.PlayerSquad[0].Name);				
		m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
	}
	
	private void SetQuickFightResult()
	{
		switch(Globals.FightResult)
		{
			case eFightResult.LOSE:
				// The dictionary indexer throws if the key is missing, so this guard covers only a
				// still-empty dictionary.
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
				}
				m_victoryImage.SetActive(false);
				m_defeatImage.SetActive(true);
				m_defeatImage.GetComponent<Animation>().Play();
				// On a loss the gem panel moves to its parent's origin. A win leaves its position
				// unchanged.
				m_earnGem.transform.localPosition = Vector3.zero;
				m_iFightWinGoldReward = ExhibitionFightManager.LoseReward;	
				break;

			case eFightResult.WIN:
				if (UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
				}
				m_victoryImage.SetActive(true);
				m_defeatImage.SetActive(false);
				m_victoryImage.GetComponent<Animation>().Play();	
				m_iFightWinGoldReward = ExhibitionFightManager.WinReward;			
				break;
		}
	}
	
	private void IncrementPlayerProgression()
	{
		// Win counters are incremented only on a win. A loss changes nothing here.
		if(Globals.FightResult == eFightResult.WIN)
		{
			AchievementManager.Instance.WinFightCount++;					
			ServerCodeWrapper.Instance.MyPvPProfile.TotalFightsWin++;
			SalaryPayoutSystem.Instance.IsGenerationRateMissionComplete();
		}
	}

	private void ContinueButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		}
		// The map screen opens first, so the daily bonus popup appears over it.
		MenuControllerObject.ShowMenuScreen("MapScreen");

		//Daily reward
		if (Globals.FightResult == eFightResult.WIN)
		{
			// The daily bonus check happens only on a win.
			bool isBonusAvailable = DailyRewardManager.Instance.IsPlayerWinDailyBonus();
			if (isBonusAvailable)
			{
				MenuControllerObject.ShowMiniPopupScreen("DailyBonusCollectionPopup");
				MenuControllerObject.DailyBonusCollectPopUp.ShowPopup((string status) =>
				{
					if (UISFXHelper.uiSfxDict.Count > 0)
					{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					}
				});
			}
		}

		// Hides the banner shown in ShowScreen.
		CustomHeyzap.HideBannerAd();
	}

	/// <summary>
	/// Public entry that runs the same handler, passing the continue button as the sender.
	/// </summary>
	public void ContinueButton()
	{
		ContinueButtonDelegate(m_continueButton);
	}

	/// <summary>
	/// On a win, this increments NonLeagueFightWinCount. At 3 or more, an NPC taunt may replace the
	/// rate/upgrade/research suggestion. Separately, while the first-time flow is incomplete, a
	/// support message is shown.
	/// </summary>
	private void NPCNotifaction()
	{
		// MapDataList is indexed by the current progression level, so that level must be a valid
		// index.
		RobotInfo currentBossRobotData = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);
		// Enum.Parse throws if the faction text matches no eFactionType name.
		eFactionType bossFaction = (eFactionType)System.Enum.Parse(typeof(eFactionType), currentBossRobotData.Faction);
		if (Globals.FightResult == eFightResult.WIN)
		{
			Globals.NonLeagueFightWinCount++;
			if (Globals.NonLeagueFightWinCount >= 3)
			{
				// Random.Range with ints excludes the max, so it yields 1..99. Values below 60
				// give a 59 in 99 chance of a taunt. The suffix Random.Range(1, 3) is 1 or 2.
				if (Random.Range(1, 100) < 60)
				{
					string notificationKey = currentBossRobotData.Generation.ToLower() + "_" + currentBossRobotData.Faction.ToLower() + "_returntoleague_taunt" + (Random.Range(1, 3));
					if (notificationKey != string.Empty)
					{
						string npctext = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;
						NPCManager.ShowNPCSupportCharacter(GetTextById("npc_" + npctext + "_name"), GetTextById(notificationKey), npctext, () =>
						{
							MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
						});
					}
					// The win counter resets only after a taunt is shown. Otherwise it keeps
					// growing and the roll repeats on every later win.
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
		if (!FTUE.Instance.IsFTUEComplete)
		{
			MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
			NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("exhibition_return_again_msg"), InfoBubble.eCallOfAction.None, () =>
			{
			});
		}
	}

	/// <summary>
	/// Returns to the map and opens the quick-fight popup over it.
	/// </summary>
	private void RetryButtonDelegate(IUIObject obj)
	{
		MenuControllerObject.ShowMenuScreen("MapScreen");
		MenuControllerObject.ShowPopupScreen("QuickFightPopup");
		CustomHeyzap.HideBannerAd();
	}
	
	private void WatchVideoDelegate(IUIObject obj)
	{
		// The flag is set only when a rewarded video is shown. After that, UpdateScreen hides the
		// button and shows the gem reward.
		// Both click events are posted before the network check, so they are recorded even when no
		// ad can be shown.
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);
		if (Utility.NetworkAvailability)
		{
			// When no rewarded ad is available, nothing happens after the analytics events.
			if (CustomHeyzap.RewardedVideoAdAvailable()){
				if(CustomHeyzap.CanWatchFreeVideoAd())
				{
					m_isWatchVideoClicked = true;
					CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
				}
				else
				{
					GenericPopup.ShowPopup(GetTextById("no_free_gems_video_heading"), GetTextById("no_free_gems_video_msg"), string.Empty, GetTextById("ok_text"),
								GenericPopup.PopupType.Confirm, delegate(string status)
										{
											if (UISFXHelper.uiSfxDict.Count > 0)
											{
												AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
											}
										}, false);
				}
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"),
		                       GenericPopup.PopupType.Confirm, delegate(string status)
			                                                   {
			                                                   		if (UISFXHelper.uiSfxDict.Count > 0)
			                                                   		{
			                                                   			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
			                                                   		}
			                                                   }, false);
		}
	}

	/// <summary>
	/// Runs on every UpdateScreen call and can be repeated safely. The flag stays true until the
	/// next ShowScreen.
	/// </summary>
	private void UpdateAfterWatchVideo()
	{
		if(m_isWatchVideoClicked)
		{
			m_watchVideoBtn.gameObject.SetActive(false);
			SpriteText txt = m_earnGem.transform.Find("reward").GetComponent<SpriteText>();
			// Only the display changes here. The number shown is Globals.WatchVideoGemReward.
			txt.Text = string.Format("{0} {1}", Globals.WatchVideoGemReward, "‰ ");
		}
	}
	
	/// <summary>
	/// Destroy is deferred to the end of the frame and removes only the first child. LoadMyRobot
	/// adds the new robot in the same frame, so two children exist briefly.
	/// </summary>
	private void DeleteMyRobot()
	{
		if (m_robotParent.childCount > 0)
		Object.Destroy(m_robotParent.GetChild(0).gameObject);
	}
		
	private void DeleteOpponentRobot()
	{
		if (m_oppRobotParent.childCount > 0)
		Object.Destroy(m_oppRobotParent.GetChild(0).gameObject);
	}
	
	private void LoadMyRobot()
	{
		DeleteMyRobot();
		// The path is robots/<name>/<name>, with "_lo" added on LD devices. For example, name X
		// gives "robots/X/X_lo".
		string bundlePath = "robots/" + Globals.PlayerSquad[0].Name + "/" + Globals.PlayerSquad[0].Name;
		if (Globals.IsLDDevice)
		{
			bundlePath += "_lo";
		}
		// The `as Transform` cast yields null if the loaded asset is not a Transform. The lines
		// below would then throw.
		Transform StaticRobotInstance = Object.Instantiate(CustomResources.Load(bundlePath, typeof(Transform), PlayMotionAB.mainBundle)) as Transform;
		// Setting a GameObject's layer does not propagate to its children, so every descendant is
		// set recursively.
		ChangeLayersRecursively(StaticRobotInstance, "MyRobotInfo");
		StaticRobotInstance.name = Globals.PlayerSquad[0].Name;
		StaticRobotInstance.parent = m_robotParent;
		StaticRobotInstance.localPosition = Vector3.zero;
		// The player robot is turned 135° about Y. The opponent uses 40°.
		StaticRobotInstance.localRotation = Quaternion.Euler(0f, 135f, 0f);
		StaticRobotInstance.localScale = Globals.PlayerSquad[0].ScaleMultipler * Vector3.one;
		Transform cameraNode = Utility.FindTransform(StaticRobotInstance, "camera_node");
		Vector3 _cameraPos = cameraNode.position;
		// The camera goes to the model's camera_node world position, then is offset 0.1 on x and
		// -2.5 on z in world space. The opponent camera uses +2.5 on z.
		m_myRobotCamera.position = _cameraPos;
		m_myRobotCamera.position += new Vector3(0.1f, 0, -2.5f);
		string animName = "stylepose";
		Animation anim = StaticRobotInstance.GetComponent<Animation>();
		if (anim == null)
		{
			anim = StaticRobotInstance.gameObject.AddComponent<Animation>();
		}
		// The pose clip is loaded by StateManagerDataName, which can differ from the model name,
		// and registered as "stylepose".
		string animpath = "robots/"+Globals.PlayerSquad[0].StateManagerDataName+"/animation/"+Globals.PlayerSquad[0].StateManagerDataName+"@"+animName;
		anim.AddClip(CustomResources.Load(animpath, typeof(AnimationClip), PlayMotionAB.mainBundle) as AnimationClip, animName);
		anim.Play(animName);
		MeshRenderer[] robotRenderers = StaticRobotInstance.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < robotRenderers.Length; i++)
		{
			robotRenderers[i].useLightProbes = true;
		}
		// Disables the object named "boss" on the player robot only. The opponent model keeps it.
		Utility.DisableObjectWithName(StaticRobotInstance, "boss");
	}
	
	private void LoadOpponentRobot()
	{
		DeleteOpponentRobot();
		string bundlePath = "robots/" + Globals.OpponentSquad[0].Name + "/" + Globals.OpponentSquad[0].Name;
		if (Globals.IsLDDevice)
		{
			bundlePath += "_lo";
		}
		Transform StaticRobotInstance = Object.Instantiate(CustomResources.Load(bundlePath, typeof(Transform), PlayMotionAB.mainBundle)) as Transform;
		ChangeLayersRecursively(StaticRobotInstance, "OpponentInfo");
		StaticRobotInstance.name = Globals.OpponentSquad[0].Name;
		StaticRobotInstance.parent = m_oppRobotParent;
		StaticRobotInstance.localPosition = Vector3.zero;
		StaticRobotInstance.localRotation = Quaternion.Euler(0f, 40f, 0f);
		StaticRobotInstance.localScale = Globals.OpponentSquad[0].ScaleMultipler * Vector3.one;
		Transform cameraNode = Utility.FindTransform(StaticRobotInstance, "camera_node");
		Vector3 _cameraPos = cameraNode.position;
		m_opponentRobotCamera.position = _cameraPos;
		m_opponentRobotCamera.position += new Vector3(0.1f, 0, 2.5f);
		string animName = "stylepose";
		Animation anim = StaticRobotInstance.GetComponent<Animation>();
		if (anim == null)
		{
			anim = StaticRobotInstance.gameObject.AddComponent<Animation>();
		}
		string animpath = "robots/" + Globals.OpponentSquad[0].StateManagerDataName + "/animation/" + Globals.OpponentSquad[0].StateManagerDataName + "@" + animName;
		anim.AddClip(CustomResources.Load(animpath, typeof(AnimationClip), PlayMotionAB.mainBundle) as AnimationClip, animName);
		anim.Play(animName);
		MeshRenderer[] robotRenderers = StaticRobotInstance.GetComponentsInChildren<MeshRenderer>();
		for (int i = 0; i < robotRenderers.Length; i++)
		{
			robotRenderers[i].useLightProbes = true;
		}
	}
	
	/// <summary>
	/// Recursion depth equals the hierarchy depth of the model.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach(Transform child in trans)
		{
			ChangeLayersRecursively(child, layerName);
		}
	}
	
	/// <summary>
	/// CurrentFightCount increases on every completed reveal while non-incentive ads are enabled.
	/// Even counts check IsAutoAdEnabledOnEvanNode and odd counts check IsAutoAdEnabledOnOddNode.
	/// Both branches then run the same persisted cycle: show an interstitial while
	/// DisplayedStaticInterstitialAds is below 2, then prefer a video on the third show.
	/// </summary>
	private void ShowInterstatialAd()
	{
		if (Globals.IsNonIncentiveAdsDisabled == false)
		{
			Globals.CurrentFightCount += 1;
			if (Globals.CurrentFightCount % 2 == 0)
			{
				if (OnlineFeatures.IsAutoAdEnabledOnEvanNode)
				{
					if (PlayerPrefs.GetInt("DisplayedStaticInterstitialAds",0) < 2)
					{
						if (CustomHeyzap.InterstitialAdAvailable())
						{
							CustomHeyzap.ShowInterstitialAd();
							// The persisted counter rises only when an interstitial is actually
							// shown. Counter values go 0, 1, then 2, and a count of 2 triggers the
							// video branch.
							PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) + 1);
						}
					}
					else
					{
						if (CustomHeyzap.VideoAdAvailable())
						{
							CustomHeyzap.ShowVideoAd();
						}
						else if (CustomHeyzap.InterstitialAdAvailable())
						{
							CustomHeyzap.ShowInterstitialAd();
						}
						// The counter resets to 0 whether or not any ad was shown.
						PlayerPrefs.SetInt("DisplayedStaticInterstitialAds",0);
					}
				}
			}
			else
			{
				if(OnlineFeatures.IsAutoAdEnabledOnOddNode)
				{
					if (PlayerPrefs.GetInt("DisplayedStaticInterstitialAds",0) < 2)
					{
						if (CustomHeyzap.InterstitialAdAvailable())
						{
							CustomHeyzap.ShowInterstitialAd();
							PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) + 1);
						}
					}
					else
					{
						if (CustomHeyzap.VideoAdAvailable())
						{
							CustomHeyzap.ShowVideoAd();
						}
						else if (CustomHeyzap.InterstitialAdAvailable())
						{
							CustomHeyzap.ShowInterstitialAd();
						}
						PlayerPrefs.SetInt("DisplayedStaticInterstitialAds",0);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Gets or sets the time of the wait.
	/// </summary>
	/// <value>The time of the wait.</value>
	public float WaitTime
	{
		// Exposes the shared reveal delay. Setting it to 0 makes every remaining reveal step
		// instant.
		get { return m_waitTime; }
		set { m_waitTime = value; }
	}
}
