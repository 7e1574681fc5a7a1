/*
 * Shows the outcome of a PvP fight and hands out its rewards. ShowScreen zeroes the displayed
 * rewards, fills both robot cards, plays the victory or defeat animation and starts a coroutine
 * that reveals crosses, stars, gold and gems one step at a time, adding each reward to the
 * player's balance as it appears. The continue button appears only at the end of that coroutine.
 * All of those delays read the shared m_waitTime, and any touch drops it to zero so the rest of
 * the sequence plays at once. Continue returns to PvPScreen, may open the daily bonus popup, then
 * shows an NPC hint. Interstitial ads follow a fight counter and a PlayerPrefs counter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PvPFightResultScreen : MenuBaseScreen, IMenuScreen 
{
	private int m_rateUsPopUpRate = 5;
	/// <summary>
	/// Delay in seconds used by every reveal coroutine. Each step assigns its own length only while
	/// this is non-zero, so once a touch sets it to 0 every later wait is zero. Inside this class
	/// only the WaitTime setter can raise it again, and ShowScreen does not reset it.
	/// </summary>
	private float m_waitTime = 1 ;	
	public PvPFightResultScreen(){}
	private ParticleSystem coinSplashVFX;
	//gem_splash_particle
	private ParticleSystem gemSplashVFX;
	//stars
	private GameObject stars;
	//stars
	private Animation star1;
	private Animation star2;
	private Animation star3;
	private GameObject rewardPanel;
	private UIButton m_continueButton;
	private RobotDataFightResult m_playerData;
	private RobotDataFightResult m_opponentData;
	private GameObject m_playerCross;
	private GameObject m_opponentCross;
	private GameObject m_victoryImage;
	private GameObject m_defeatImage;
	private int m_iFightWinGoldReward;
	private int m_iFightWinGemsReward;
	private NumberCounting m_fightWinGoldReward;
	private SpriteText m_researchReward;
	private NumberCounting m_starReward;
	private GameplayData gamePlayData;
	private GameObject m_earnGem;
	// video ad
	private UIButton m_watchVideoBtn;
	private eVideoAdType m_rewardedVideoAdType;
	private bool m_isWatchVideoClicked;
	private Transform m_robotParent;
	private Transform m_oppRobotParent;
	private Transform m_myRobotCamera;
	private Transform m_opponentRobotCamera;

	/// <summary>
	/// Every child reference is looked up here, before Start or ShowScreen can use any of them.
	/// </summary>
	protected override void Awake() 
	{
		base.Awake();
		GetAllHandler();			
	}

	protected override void Start() 
	{
		base.Start();
		// GameplayData must sit on this same GameObject, because SaveGameData writes through it.
		gamePlayData = transform.GetComponent<GameplayData>();
	}
        
	protected override void Update() 
	{
		base.Update();
		// Any finger on the screen skips the remaining reveal delays; see m_waitTime.
		if(Input.touchCount > 0)
		{
			m_waitTime = 0f;
		}
	}
	/// <summary>
	/// Finds each widget by its hierarchy path. If a path is renamed, Find returns null and the
	/// chained .gameObject or GetComponent throws. The 3DRobotInfo and 3DRobotCam objects must
	/// exist and be active in the scene, because GameObject.Find does not see inactive objects.
	/// </summary>
	public void GetAllHandler()
	{
		rewardPanel = transform.Find("fightresult/panel_2").gameObject;
		m_victoryImage = transform.Find("fightresult/panel_1/victory_image").gameObject;
		m_defeatImage = transform.Find("fightresult/panel_1/defeat_image").gameObject;
		m_continueButton = transform.Find("fightresult/continue_button").GetComponent<UIButton>();
		Transform playerGO =  transform.Find("fightresult/panel_1/player_card");
		m_playerData = new RobotDataFightResult(playerGO);
		Transform opponentGO =  transform.Find("fightresult/panel_1/opponent_card");
		
		m_opponentData = new RobotDataFightResult(opponentGO);
		m_playerCross = transform.Find("fightresult/panel_1/player_card/cross").gameObject;
		m_opponentCross = transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;
		
		m_fightWinGoldReward = transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
		m_fightWinGoldReward.Prefix = "∞ ";
		
		m_researchReward = transform.Find("fightresult/panel_2/fight_reward/research_reward").GetComponent<SpriteText>();
		
		//Coin Vfx
		coinSplashVFX = transform.Find("fightresult/panel_2/fight_reward/reward_gold/CoinSplashVFX").GetComponent<ParticleSystem>();
		//Star
		gemSplashVFX = transform.Find("fightresult/panel_2/3star_reward/reward_gems/GemCollectionVFX").GetComponent<ParticleSystem>();
		
		m_starReward = transform.Find("fightresult/panel_2/3star_reward/reward_gems").GetComponent<NumberCounting>();
		m_starReward.Prefix = "‰ ";
        
        m_watchVideoBtn = transform.Find("fightresult/panel_3/earn_gem/watch_video_btn").GetComponent<UIButton>();
        m_earnGem = transform.Find("fightresult/panel_3/earn_gem").gameObject; 
		
		stars = transform.Find("fightresult/panel_1/stars").gameObject;
		star1 = transform.Find("fightresult/panel_1/stars/star1").GetComponent<Animation>();
		star2 = transform.Find("fightresult/panel_1/stars/star2").GetComponent<Animation>();
		star3 = transform.Find("fightresult/panel_1/stars/star3").GetComponent<Animation>();
		
		Transform robotInfo = GameObject.Find("3DRobotInfo").transform;
		m_robotParent = robotInfo.Find("robot").transform;
	    m_oppRobotParent = robotInfo.Find("opponent_robot").transform;
		Transform robotcam = GameObject.Find("3DRobotCam").transform;
	    m_myRobotCamera = robotcam.Find("MyRobotCamera").transform;
	    m_opponentRobotCamera = robotcam.Find("OpponentCamera").transform;
				
		// The button callbacks are attached here once, not on each ShowScreen.
		m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
		m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);
	}
    
	/// <summary>
	/// Call order matters: the counters are zeroed before ShowFightInfo, which fills in the new
	/// rewards and starts the reveal coroutine. Player progression is then updated at once, without
	/// waiting for the animations.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
		// for lag reduce 
        CustomHeyzap.FetchInterstitialAd();
        CustomHeyzap.FetchVideoAd();
		gameObject.SetActive(true);
		// Fights only count toward the session total after the first-time tutorial is complete.
		if(FTUE.Instance.IsFTUEComplete)
		{
			Globals.FightCountInSession++;
		}
		
		m_iFightWinGoldReward = 0;
		m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
		// Gems are assigned only in GetFullStarReward. This reset keeps a previous fight's gems
		// from carrying over into a win with fewer than three stars.
		m_iFightWinGemsReward = 0;
		m_starReward.CurrentNumber = m_iFightWinGemsReward;
		
        ShowFightInfo();
        // Increment Player Progression if win
		IncrementPlayerProgression();
        
		// video ad available or not
		if(!CustomHeyzap.RewardedVideoAdAvailable())
        {
            m_earnGem.SetActive(false);
        }
        else
        {
            m_earnGem.SetActive(true);
        }
        
		ServerCodeWrapper.Instance.CreatePvPFightLog(Globals.FightResult.ToString(),Globals.WinStarCount);
		
		// show banner ad unless ads are disabled
		if(!Globals.IsNonIncentiveAdsDisabled)
		{
			CustomHeyzap.ShowBannerAd(string.Empty);
		}
	}
	
	/// <summary>
	/// Deactivating the GameObject stops any reveal coroutine still running. Rewards it had not yet
	/// reached are then not added, and the continue button is not enabled.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		gameObject.SetActive(false);
		return true;
	}
	
	/// <summary>
	/// Called by the menu system to refresh the screen. Here it only updates the watch-video panel.
	/// </summary>
	public void UpdateScreen()
	{
        UpdateAfterWatchVideo();
	}
	
	public string BackScreenName()
	{
		return "PvPScreen";
	}
	
	/// <summary>
	/// Started in parallel by ShowWinItems, so the coin splash lands roughly when the gold counter
	/// finishes, 1 second after it starts.
	/// </summary>
	private IEnumerator ShowCoinSplashVFX()
	{
		if(m_waitTime != 0)
		 	m_waitTime = 1f;
		yield return new WaitForSeconds(m_waitTime);
		coinSplashVFX.Play();				
	}
	private void SaveGameData()
	{
		// The card list builds as "None." plus "name / " for each owned card, and the last
		// character is then removed. With cards A and B it gives "None.A / B /". With no cards it
		// gives "None".
		string a_cards = "None.";
		string a_buffs = BuffManager.Instance.NumberHealthBuff+" / "+BuffManager.Instance.NumberLightAttackBuff+" / "+BuffManager.Instance.NumberHeavyAttackBuff ;
		for(int i = 0; i < SupportCardManager.Instance.OwnedCards.Count; i++)
		{
			a_cards += SupportCardManager.Instance.OwnedCards[i] + " / ";
		}
		a_cards = a_cards.Remove(a_cards.Length -1);
		SaveDataFormat data = new SaveDataFormat(
			XPManager.Instance.CurrentLevel,
			PlayerCurrency.Instance.Gold,
			PlayerCurrency.Instance.Gems,
			PlayerProgression.Instance.CurrentProgressionLevel,
			UserData.Instance.SelectedRobotName,
			UserData.Instance.SelectedRobot.Stats.Health.CurrentValue,
			UserData.Instance.SelectedRobot.Stats.LightDamage.CurrentValue,
			UserData.Instance.SelectedRobot.Stats.HeavyDamage.CurrentValue,
			a_buffs,
			"League Fight",
			PlayerProgression.Instance.SelectedProgressionLevel,
			Globals.FightResult.ToString(),
			Globals.WinStarCount,
			a_cards
			);
		gamePlayData.SaveData(data);
	}
	/// <summary>
	/// Both crosses and the continue button are hidden first, so the coroutine can reveal them in
	/// order. Win and loss streaks live in PlayerPrefs, and each result zeroes the opposite streak.
	/// If the result is neither WIN nor LOSE, no coroutine starts and the continue button stays
	/// hidden.
	/// </summary>
	private void ShowFightInfo()
	{
		SetPlayerAndOpponentData();
		
		SetFightResult();
		
		m_playerCross.SetActive(false);
		m_opponentCross.SetActive(false);
		m_continueButton.gameObject.SetActive(false);
		
		#region Set FightReward and isFirstWin
		if(Globals.FightResult ==  eFightResult.WIN)
		{
			// The coroutine is started by its method name as a string, so renaming ShowWinItems or
			// ShowLooseItems breaks this call without a compile error.
			StartCoroutine("ShowWinItems");
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_pvp_fight_v2" ,"pvp_fight" , "win", +1);
			
			int winStreakCount = PlayerPrefs.GetInt("winstreak",0);
			++winStreakCount;
			PlayerPrefs.SetInt("winstreak" , winStreakCount);
			
			PlayerPrefs.SetInt("losestreak" ,0);
			// The streak tag is sent to OneSignal only from the second fight in a row onward.
			if(PlayerPrefs.GetInt("winstreak" , 0) >= 2)
			{
				OneSignal.SendTag("WinStreak",PlayerPrefs.GetInt("winstreak",0).ToString());
			}			
		}
		else if(Globals.FightResult ==  eFightResult.LOSE)
		{
			StartCoroutine("ShowLooseItems");
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_pvp_fight_v2" ,"pvp_fight" , "loss", -1);
			
			int lossStreakCount = PlayerPrefs.GetInt("losestreak",0);
			++lossStreakCount;
			PlayerPrefs.SetInt("losestreak" , lossStreakCount);
			PlayerPrefs.SetInt("winstreak",0);
			if(PlayerPrefs.GetInt("losestreak" , 0) >= 2)
			{
				OneSignal.SendTag("LoseStreak",PlayerPrefs.GetInt("losestreak",0).ToString());
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Sequence: hide stars, wait 1.5 s, sound and player cross, wait 1 s, optional gold, an ad,
	/// then the continue button. SetFightResult zeroes the gold reward on LOSE, so when started
	/// from ShowFightInfo the gold branch is skipped.
	/// </summary>
	private IEnumerator ShowLooseItems()
	{
		if(m_waitTime != 0)
			m_waitTime = 1.5f;
		stars.SetActive(false);
		yield return new WaitForSeconds(m_waitTime);
		// Sounds play only once the UI sound table is loaded. The indexer still throws if that key
		// is missing.
		if(UISFXHelper.uiSfxDict.Count > 0) 
        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_POSTGAME_RED_X"], Globals.SFXVol, false, "amtag_SFX");
		m_playerCross.SetActive(true);
		if(m_waitTime != 0)
			m_waitTime = 1f;
		yield return new WaitForSeconds(m_waitTime);
		
		if(m_iFightWinGoldReward>0)
		{
			if(m_waitTime != 0)
				m_waitTime = 0.5f;
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.TargetNumber =  m_iFightWinGoldReward;
			
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2" , "gold", "pvp_fight_reward", m_iFightWinGoldReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD","PvP Fight Reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			if(m_waitTime != 0)
				m_waitTime = 1f;
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.CurrentNumber =  m_iFightWinGoldReward;
			
			// GetAllCardsBonus acts as a multiplier on the base gold, and the result is floored.
			// For example, 200 gold times 0.15 gives 30 extra gold, added on top of the base
			// amount.
			int bonusReward = Mathf.FloorToInt( m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS) ) ;
			UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			// The "###" format prints nothing for zero, so zero is formatted with "+0" instead.
			// For example, 1500 prints as " +1,500".
			if(bonusReward == 0)
			{
				m_researchReward.Text = Globals.ResearchBonusColor+bonusReward.ToString(" +0") +"~";
			}
			else
			{
				m_researchReward.Text = Globals.ResearchBonusColor+bonusReward.ToString(" +###,###,###") +"~";
			}
		}
		ShowInterstatialAd();
		
		m_continueButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Sequence: show stars, wait 1.5 s, sound and opponent cross, wait 1 s, one star per
	/// WinStarCount, gold, wait 1 s, gems if any. The continue button comes next, then the ad.
	/// </summary>
	private IEnumerator ShowWinItems()
	{
		stars.SetActive(true);
		if(m_waitTime != 0)
			m_waitTime = 1.5f;
		yield return new WaitForSeconds(m_waitTime);
		if(UISFXHelper.uiSfxDict.Count > 0) 
        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_POSTGAME_RED_X"], Globals.SFXVol, false, "amtag_SFX");
		m_opponentCross.SetActive(true);
		if(m_waitTime != 0)
			m_waitTime = 1f;
		yield return new WaitForSeconds(m_waitTime);
	
		int winStarCount = 1;
		// Each pass plays one star and waits 0.5 s. With WinStarCount 2, star1 and star2 play with
		// the single-star sound. Counts above 3 play nothing further but still wait on each extra
		// pass.
		for(int i = 0; i < Globals.WinStarCount;i++)
		{
			winStarCount++;
			switch (i)
			{
			case 0:
				star1.Play();
				if(UISFXHelper.uiSfxDict.Count > 0) 
                	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_1_STAR_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
				break;
			case 1:
				star2.Play();
				if(UISFXHelper.uiSfxDict.Count > 0) 
                	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_1_STAR_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
				break;
			case 2:
				star3.Play();
				if(UISFXHelper.uiSfxDict.Count > 0) 
                	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_3_STAR_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
				break;
			}			
			if(m_waitTime != 0)
				m_waitTime = 0.5f;
			yield return new WaitForSeconds(m_waitTime);
		}
	
		if(m_iFightWinGoldReward>0)
		{
			if(m_waitTime != 0)
				m_waitTime = 0.5f;
			yield return new WaitForSeconds(m_waitTime);
			
			m_fightWinGoldReward.TargetNumber =  m_iFightWinGoldReward;
			StartCoroutine("ShowCoinSplashVFX");
		
			// Gold is credited as the counter starts animating, and the top bar is refreshed at
			// once.
			UserData.Instance.BalanceCurrency.AddGold(m_iFightWinGoldReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2" , "gold", "pvp_fight_reward", m_iFightWinGoldReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_iFightWinGoldReward, "GOLD","PvP Fight Reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			if(m_waitTime != 0)
				m_waitTime = 1f;
			yield return new WaitForSeconds(m_waitTime);
			
			m_fightWinGoldReward.CurrentNumber =  m_iFightWinGoldReward;
			
			int bonusReward = Mathf.FloorToInt( m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty, eCardCategory.COINS) ) ;
            UserData.Instance.BalanceCurrency.AddGold(bonusReward);
			if(bonusReward == 0)
			{
				m_researchReward.Text = Globals.ResearchBonusColor+bonusReward.ToString(" +0") +"~";
			}
			else
			{
				m_researchReward.Text = Globals.ResearchBonusColor+bonusReward.ToString(" +###,###,###") +"~";
			}
		}
	
		if(m_waitTime != 0)
			m_waitTime = 1f;
		yield return new WaitForSeconds(m_waitTime);
        
		// Greater than zero only when GetFullStarReward saw three or more stars.
		if(m_iFightWinGemsReward > 0)
		{
			// Updating star rewards (gem)
			m_starReward.TargetNumber = m_iFightWinGemsReward;
			// Play gem splash vfx
			gemSplashVFX.Play();
			if(UISFXHelper.uiSfxDict.Count > 0) 
	        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_GEMS_COLLECT"], Globals.SFXVol, false, "amtag_SFX");
			// Adding rewards to acount
			UserData.Instance.BalanceCurrency.AddGems(m_iFightWinGemsReward);
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_earned_v2" ,"gems","pvp_fight_reward",m_iFightWinGemsReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", m_iFightWinGemsReward, "GEMS","pvp_fight_reward");
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			if(m_waitTime != 0)
				m_waitTime = 1f;
			yield return new WaitForSeconds(m_waitTime);
		}
		
		m_continueButton.gameObject.SetActive(true);
		
		ShowInterstatialAd();
	}
	
	private void SetPlayerAndOpponentData()
	{
		
		// Both cards take their data from the PvP profiles held by ServerCodeWrapper. The opponent
		// name comes from the first squad entry, so OpponentSquad must not be empty.
		m_playerData.SetPvPData(UserData.Instance.SelectedRobotName , ServerCodeWrapper.Instance.MyPvPProfile);
		m_opponentData.SetPvPData(Globals.OpponentSquad[0].Name , ServerCodeWrapper.Instance.OpponentProfile);
		// The profile pictures download in parallel and do not hold up the reveal sequence.
		StartCoroutine(LoadPlayerProfilePic());
		StartCoroutine(LoadOpponentProfilePic());
	}
	
	private void SetFightResult()
	{
		eFightResult result = Globals.FightResult;
		switch(result)
		{
		case eFightResult.LOSE:
			if(UISFXHelper.uiSfxDict.Count > 0) 
            	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
			m_victoryImage.SetActive(false);
			m_defeatImage.SetActive(true);
			m_defeatImage.GetComponent<Animation>().Play();
			m_iFightWinGoldReward = 0;
			break;
		case eFightResult.WIN:
			if(UISFXHelper.uiSfxDict.Count > 0) 
            	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false, "amtag_SFX");
			m_victoryImage.SetActive(true);
			m_defeatImage.SetActive(false);
			m_victoryImage.GetComponent<Animation>().Play();
			
			//Gold
			m_iFightWinGoldReward = PvPData.Instance.DataList[PlayerGeneration.Instance.CurrentTier].GoldReward;
			
			GetFullStarReward();
			break;
		}
	}
	
	
	/// <summary>
	/// Only three or more stars earn the tier's gem reward. Otherwise the reward stays at the 0 set
	/// in ShowScreen.
	/// </summary>
	private void GetFullStarReward()
	{
		if(Globals.WinStarCount >= 3)// 3 Stars Magick Number
			m_iFightWinGemsReward = PvPData.Instance.DataList[PlayerGeneration.Instance.CurrentTier].GemsReward;
	}
	
	
	/// <summary>
	/// Runs once per ShowScreen. On a win it updates the achievement count, the locally cached
	/// server profile and the salary mission check.
	/// </summary>
	private void IncrementPlayerProgression()
	{
		if(Globals.FightResult == eFightResult.WIN)
		{
			AchievementManager.Instance.WinFightCount+=1;
			
			// update win count in ServerCodeWrapper
			ServerCodeWrapper.Instance.MyPvPProfile.TotalFightsWin += 1;
			
			SalaryPayoutSystem.Instance.IsGenerationRateMissionComplete();
		}
	}
	
	/// <summary>
	/// Navigates to PvPScreen first. On a win with a daily bonus pending, the NPC hint waits until
	/// that popup's callback runs. The banner is hidden right away, even while the popup is still
	/// open.
	/// </summary>
	private void ContinueButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0) 
        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
		
		// show pvp map
		MenuControllerObject.ShowMenuScreen("PvPScreen");
		
		if(Globals.FightResult == eFightResult.WIN)
		{
			// check daily bonus
			bool isCollectDailyBonus = DailyRewardManager.Instance.IsPlayerWinDailyBonus();
			if(isCollectDailyBonus)
			{
				MenuControllerObject.ShowMiniPopupScreen("DailyBonusCollectionPopup");
				MenuControllerObject.DailyBonusCollectPopUp.ShowPopup(delegate(string status)
				{
					if(UISFXHelper.uiSfxDict.Count > 0) 
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
					NPCNotifaction();
				});
			}
			else
			{
				NPCNotifaction();
			}
		}
		else
		{
			NPCNotifaction();
		}
		
		
		CustomHeyzap.HideBannerAd();
	}
    
    /// <summary>
    /// Public entry point for the same path the continue button uses.
    /// </summary>
    public void ContinueButton()
    {
        ContinueButtonDelegate(m_continueButton);
    }
    
	private void NPCNotifaction()
	{
		#region NEW Stuffs
		Globals.NonLeagueFightWinCount = 0;
		
		string npc_response_text = string.Empty;
		
		// Enum.Parse throws if the opponent's faction string does not match an eFactionType name.
		eFactionType faction = (eFactionType)System.Enum.Parse(typeof(eFactionType),Globals.OpponentSquad[0].Faction);
		
		if(Globals.FightResult == eFightResult.WIN)
		{
			MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
			
			if(!FTUE.Instance.IsFTUEComplete)
			{
				MenuControllerObject.MapScreenObject.IsPlayerComingFromGarage = true;
			}
		}
		else
		{
			// Hints appear only on losses, and only when the counter has reached zero or below.
			// Setting it to 3 and then decrementing below leaves 2. Three more calls bring it back
			// to 0, so at least three fights pass between hints.
			if(FTUE.Instance.IsFTUEComplete && Globals.OnLoseUpdradeBuyResearchAFterCount <=0)
			{
				Globals.OnLoseUpdradeBuyResearchAFterCount = 3; // Set it after 3 fights
				
				if(UserData.Instance.SelectedRobot.IsFullyUpgraded)
				{
					// Buy support card
					SupportCardData selectedSupportCardData = MenuControllerObject.CheckLowPriceSupportCard();
					if(selectedSupportCardData != null)
					{
						SupportCardsScreen.SelectedCardName = selectedSupportCardData.CardName;
					
						// The integer overload of Random.Range excludes its upper bound, so the
						// key ends in 1 or 2.
						npc_response_text = "buy_support_card_hint"+Random.Range(1,3);
						
						NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),
					                                      GetTextById(npc_response_text),
					                                      InfoBubble.eCallOfAction.Research);
					}
				}
				else
				{
					// Upgrade
					npc_response_text = "upgrade_hint"+Random.Range(1,3);
					NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),
					                                      GetTextById(npc_response_text),
					                                      InfoBubble.eCallOfAction.Upgrade);
				}
			}
			
		}
		// Decremented on every call, win or loss, so wins also count toward the next loss hint.
		Globals.OnLoseUpdradeBuyResearchAFterCount--;
		#endregion
	}
	
	/// <summary>
	/// The flag is set before the availability checks, so the next UpdateScreen hides the button
	/// even if no ad was shown. Nothing in this class clears the flag or shows the button again.
	/// </summary>
	private void WatchVideoDelegate(IUIObject obj)
    {
        m_isWatchVideoClicked = true;
        if(CustomHeyzap.RewardedVideoAdAvailable())
        {
            if(CustomHeyzap.CanWatchFreeVideoAd())
            {
                CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
            }
            else
            {
                GenericPopup.ShowPopup(GetTextById("no_free_gems_video_heading"),
                                      GetTextById("no_free_gems_video_msg"),
                                      string.Empty,
                                      GetTextById("ok_text"),
                                      GenericPopup.PopupType.Confirm,
                                      delegate(string status2)
                                      {
					                    if(UISFXHelper.uiSfxDict.Count > 0) 
					                    	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");   

                                      },false);
            }
        }
    }
    
    /// <summary>
    /// Swaps the button for a text showing the video gem reward, followed by the same prefix the
    /// gem counter uses.
    /// </summary>
    private void UpdateAfterWatchVideo()
    {
        if(m_isWatchVideoClicked)
        {
            m_watchVideoBtn.gameObject.SetActive(false);
        	m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}",
                                                                           Globals.WatchVideoGemReward,
                                                                           "‰ ");
        }
    }
	
	/// <summary>
	/// Depth-first: assigns the named layer to this transform and every descendant.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		
		foreach(Transform t in trans)
		{
			ChangeLayersRecursively(t, layerName);
		}
	}
	/// <summary>
	/// A bundled placeholder image is set first, so the card is never blank. The downloaded texture
	/// replaces it only if the request succeeds; on error the placeholder stays.
	/// </summary>
	private IEnumerator LoadPlayerProfilePic()
	{
		m_playerData.SetPic(Resources.Load("player_thumb") as Texture2D);
        if(!string.IsNullOrEmpty(ServerCodeWrapper.Instance.MyPvPProfile.ProfilePicURL))
        {
            WWW www = new WWW(ServerCodeWrapper.Instance.MyPvPProfile.ProfilePicURL);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                m_playerData.SetPic(www.texture);
            }
            else
            {
                Debug.Log("LoadPlayerProfilePic " + www.error);
            }
        }
	}
	
	private IEnumerator LoadOpponentProfilePic()
	{
		m_opponentData.SetPic(Resources.Load("player_thumb") as Texture2D);
        if(!string.IsNullOrEmpty(ServerCodeWrapper.Instance.OpponentProfile.ProfilePicURL))
        {
            WWW www = new WWW(ServerCodeWrapper.Instance.OpponentProfile.ProfilePicURL);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                m_opponentData.SetPic(www.texture);
            }
            else
            {
                Debug.Log("LoadOpponentProfilePic " + www.error);
            }
        }
	}
	
	
    /// <summary>
    /// The fight counter's parity chooses which remote flag gates the ad, but both branches follow
    /// the same rule. The first two eligible times show an interstitial and count it in
    /// PlayerPrefs, and the next eligible time tries a video, then an interstitial. For example,
    /// counter 0 or 1 gives an interstitial, and 2 gives a video and resets to 0. The counter only
    /// rises when an interstitial was actually available.
    /// </summary>
    private void ShowInterstatialAd()
	{
		if(!Globals.IsNonIncentiveAdsDisabled)
		{
			// for showing interstatial ad
			Globals.CurrentFightCount++;
			
			if(Globals.CurrentFightCount % 2 == 0)
			{
				if(OnlineFeatures.IsAutoAdEnabledOnEvanNode)
				{
					// show insterstial ad
					if(PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) < 2)
	            	{
	            		if(CustomHeyzap.InterstitialAdAvailable())
	            		{
	            		    CustomHeyzap.ShowInterstitialAd();
	            			PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds",0) + 1);
	            		}
	            	}
	            	else
	            	{
	            		if(CustomHeyzap.VideoAdAvailable())
	            		{
	            		    CustomHeyzap.ShowVideoAd();
	            		}
	            		else if(CustomHeyzap.InterstitialAdAvailable())
	            		{
	            		    CustomHeyzap.ShowInterstitialAd();
	            		}
						// The counter resets to 0 here even if neither a video nor an interstitial
						// was available.
						PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
	            	}
				}
			}
			else
			{
				if(OnlineFeatures.IsAutoAdEnabledOnOddNode)
				{
                    if(PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) < 2)
	            	{
	            		if(CustomHeyzap.InterstitialAdAvailable())
	            		{
	            	       CustomHeyzap.ShowInterstitialAd();
	            			PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds",0) + 1);
	            		}	
	            	}
	            	else
	            	{
	            		if(CustomHeyzap.VideoAdAvailable())
	            		{
	            		    CustomHeyzap.ShowVideoAd();
	            		}
	            		else if(CustomHeyzap.InterstitialAdAvailable())
	            		{
	            		    CustomHeyzap.ShowInterstitialAd();
	            		}
						PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
	            	}	
				}
			}
		}
	}
	
	
	
	/// <summary>
	/// Lets other screens restore or skip the reveal delays. A non-zero value only switches the
	/// delays back on, because each step then writes its own length.
	/// </summary>
	public float WaitTime
	{
		get{ return m_waitTime;}
		set{ m_waitTime = value;}
	}
}
