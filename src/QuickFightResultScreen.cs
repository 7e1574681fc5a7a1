/*
 * Runs the result screen shown after a quick fight: it shows win or loss art, plays a timed reveal
 * of the gold reward, and offers continue, retry, social sharing and a rewarded-video button.
 * Awake finds every child object by path and wires the buttons. ShowScreen resets the per-showing
 * state and calls ShowFightInfo, which starts one of two coroutines. Each coroutine pays the gold,
 * shows the footer buttons and may show an ad. A screen touch in Update zeroes the shared wait
 * time, so later steps run without delay. Share and ad rewards go through the shared managers and
 * the currency balance, and the header is refreshed afterwards.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
/// <summary>
/// Implements the IMenuScreen contract (ShowScreen, HideScreen, UpdateScreen, BackScreenName) on
/// top of MenuBaseScreen, which supplies MenuControllerObject and GetTextById.
/// </summary>
public class QuickFightResultScreen : MenuBaseScreen ,IMenuScreen
{
	
	private GameObject rewardPanel;
	private GameObject socialPanel;

    private UIButton m_continueButton;
    private UIButton m_retryButton;
    private UIButton m_continue2Button;
    private UIButton m_facebookButton;
    private UIButton m_twitterButton;
	private UIButton m_everyplay_share_button;

    private SpriteText m_shareRewardText;
    private SpriteText m_facebookShareText;
    private SpriteText m_twitterTweetText;
    private SpriteText m_everyplayShareText;

    private RobotDataFightResult m_playerData;
    private RobotDataFightResult m_opponentData;

    private GameObject m_playerCross;
    private GameObject m_opponentCross;

    private GameObject m_victoryImage;
    private GameObject m_defeatImage;

	/// <summary>
	/// Set to false when the screen is shown and to true only as the last step of either reveal
	/// coroutine.
	/// </summary>
	private bool m_bIsTransitionComplete = false;
	/// <summary>
	/// Gold for this fight. SetQuickFightResult sets it from the map data, and the coroutines pay
	/// it and skip the reward step while it is 0.
	/// </summary>
	private int m_iFightWinGoldReward = 0;
	private NumberCounting m_fightWinGoldReward;
	private GameObject m_earnGem;

	/// <summary>
	/// Delay shared by every step of the reveal coroutines. Once a touch sets it to 0, the
	/// coroutines' "!= 0" checks keep it at 0, so every remaining wait is skipped. ShowScreen does
	/// not reset it; only the WaitTime property can.
	/// </summary>
	private float m_waitTime = 1.0f;
    private UIButton m_watchVideoBtn;
    /// <summary>
    /// Nothing in this class reads or writes it.
    /// </summary>
    private eVideoAdType m_rewardedVideoAdType;
    /// <summary>
    /// Set by WatchVideoDelegate and read by UpdateAfterWatchVideo. Nothing in this class sets it
    /// back to false.
    /// </summary>
    private bool m_isWatchVideoClicked;
    /// <summary>
    /// Gold paid per rewarded share, computed in SetShareFightAmount each time the screen is shown.
    /// </summary>
    private int m_shareReward;

    #region UNITY_CALLBACKS
	
	protected override void Awake()
	{
		base.Awake();
		// Lookups run in Awake so the fields are ready before any ShowScreen call.
		GetAllHandler();
	}
	
	protected override void Start ()
	{
		base.Start();		
	}
	
	protected override void Update()
	{
		base.Update();
		// Any touch skips the remaining reveal delays; see m_waitTime.
		if(Input.touchCount >0)
		{
			m_waitTime = 0.0f;
		}
	}
    #endregion //UNITY_CALLBACKS

    #region INITIALIZATION

    /// <summary>
    /// Each Find uses a fixed hierarchy path. If a child is renamed or moved, Find returns null and
    /// the chained gameObject or GetComponent call throws during Awake.
    /// </summary>
    public void GetAllHandler()
    {
		rewardPanel = base.transform.Find("fightresult/panel_2").gameObject;
		socialPanel = base.transform.Find("fightresult/panel_3").gameObject;
		
		m_victoryImage = base.transform.Find("fightresult/panel_1/victory_image").gameObject;
		m_defeatImage = base.transform.Find("fightresult/panel_1/defeat_image").gameObject;
		
        m_continueButton =  base.transform.Find("fightresult/continue_button").GetComponent<UIButton>() ;
		m_continue2Button = base.transform.Find("fightresult/lose/continue_button").GetComponent<UIButton>() ;
		
		m_retryButton =  base.transform.Find("fightresult/lose/retry_button").GetComponent<UIButton>() ;
		
        m_facebookButton =  base.transform.Find("fightresult/panel_3/facebook_button").GetComponent<UIButton>() ;
        m_twitterButton =  base.transform.Find("fightresult/panel_3/twitter_button").GetComponent<UIButton>() ;
		m_everyplay_share_button = base.transform.Find("fightresult/panel_3/everyplay_share_button").GetComponent<UIButton>() ;

        m_shareRewardText = base.transform.Find("fightresult/panel_3/share_amount_text").GetComponent<SpriteText>() ;
        m_facebookShareText = base.transform.Find("fightresult/panel_3/facebook_button/share_text").GetComponent<SpriteText>() ;
        m_twitterTweetText = base.transform.Find("fightresult/panel_3/twitter_button/tweet_text").GetComponent<SpriteText>() ;
		m_everyplayShareText = base.transform.Find("fightresult/panel_3/everyplay_share_button/share_text").GetComponent<SpriteText>() ;
		
        Transform playerCardParent = base.transform.Find("fightresult/panel_1/player_card");
        m_playerData = new RobotDataFightResult(playerCardParent);

        Transform opponentCardParent = base.transform.Find("fightresult/panel_1/opponent_card");
        m_opponentData = new RobotDataFightResult(opponentCardParent);

        m_playerCross = base.transform.Find("fightresult/panel_1/player_card/cross").gameObject;
        m_opponentCross = base.transform.Find("fightresult/panel_1/opponent_card/cross").gameObject;

		m_fightWinGoldReward = base.transform.Find("fightresult/panel_2/fight_reward/reward_gold").GetComponent<NumberCounting>();
		// The counter shows this prefix. The coroutines later overwrite the text directly and
		// repeat the same prefix by hand, so both must change together.
		m_fightWinGoldReward.Prefix = "\u221E ";
		m_watchVideoBtn = base.transform.Find("fightresult/panel_2/earn_gem/watch_video_btn").GetComponent<UIButton>();
        m_earnGem = base.transform.Find("fightresult/panel_2/earn_gem").gameObject;		

        // Both continue buttons share one handler; the second one belongs to the loss layout.
        m_continueButton.SetValueChangedDelegate(ContinueButtonDelegate);
		m_continue2Button.SetValueChangedDelegate(ContinueButtonDelegate);
        m_retryButton.SetValueChangedDelegate(RetryButtonDelegate);

        m_facebookButton.SetValueChangedDelegate(FacebookButtonDelegate);
        m_twitterButton.SetValueChangedDelegate(TwitterButtonDelegate);
        // this is done because the every play button has been removed.
		m_twitterButton.transform.position = new Vector3(m_everyplay_share_button.transform.position.x, m_twitterButton.transform.position.y, m_twitterButton.transform.position.z);
		m_everyplay_share_button.gameObject.SetActive(false);			
		
		m_watchVideoBtn.SetValueChangedDelegate(WatchVideoDelegate);

        #endregion //INITIALIZATION
    }
	
	/// <summary>
	/// The immidiate flag is not used. The screen is reset before ShowFightInfo runs, because
	/// SetQuickFightResult inside it writes the new gold amount that the coroutine then reads.
	/// </summary>
	public void ShowScreen(bool immidiate = false)
	{
        // Requests interstitial and video ads now, so ShowInterstatialAd at the end of the reveal
        // has a chance of finding one available.
        CustomHeyzap.FetchInterstitialAd();
        CustomHeyzap.FetchVideoAd();

		this.gameObject.SetActive( true );
		
		Globals.FightCountInSession++;

		m_iFightWinGoldReward = 0;
		// Resets the counter display to 0 so the previous fight's amount does not show during the
		// new reveal.
		m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
		m_bIsTransitionComplete = false;
		ShowFightInfo();
        // The gem panel is shown only when a rewarded video is ready. Its reward text is cleared
        // so an earlier "watched" label does not carry over.
        if (!CustomHeyzap.RewardedVideoAdAvailable())
        {
            m_earnGem.SetActive(false);
        }
        else
        {
            m_earnGem.SetActive(true);
            m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Empty;
        }
		
		if(!Globals.IsNonIncentiveAdsDisabled)
		{
			CustomHeyzap.ShowBannerAd(string.Empty);
		}
	}
	
	/// <summary>
	/// Only deactivates the object; it always reports success.
	/// </summary>
	public bool HideScreen(bool immidiate = false)
	{
		this.gameObject.SetActive( false );
		return true;
	}

    /// <summary>
    /// Called from outside this class, presumably by the menu controller. It only refreshes the
    /// watch-video state.
    /// </summary>
    public void UpdateScreen()
    {
        UpdateAfterWatchVideo();
    }

	public string BackScreenName()
	{
		return "MapScreen";
	}
	
	#region FIGHT_INFO
	
	/// <summary>
	/// Order matters: SetQuickFightResult must set m_iFightWinGoldReward before the coroutine
	/// starts. Crosses and footer buttons are hidden here so the coroutine can reveal them step by
	/// step.
	/// </summary>
	private void ShowFightInfo()
	{
        SetShareFightAmount();
        SetPlayerAndOpponentImage();
        SetQuickFightResult();

        m_playerCross.SetActive(false);
        m_opponentCross.SetActive(false);
        m_continueButton.gameObject.SetActive(false);
		m_continue2Button.gameObject.SetActive(false);
        m_retryButton.gameObject.SetActive(false);
        
        // Only WIN and LOSE are handled. Any other result leaves the footer buttons hidden and
        // starts no coroutine.
        if (Globals.FightResult == eFightResult.WIN)
        {
            StartCoroutine("ShowWinItems");
            // The level is zero-padded to three digits, so level 7 produces "league_node_007".
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_quick_fight_v1", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "win", 1);
            // The win streak is stored in PlayerPrefs and the loss streak is reset. The streak is
            // sent as a OneSignal tag only from two wins in a row upward; the loss branch below
            // mirrors this.
            PlayerPrefs.SetInt("winstreak", (PlayerPrefs.GetInt("winstreak", 0) + 1));
            PlayerPrefs.SetInt("losestreak", 0);
            if (PlayerPrefs.GetInt("winstreak", 0) >= 2)
            {
                OneSignal.SendTag("WinStreak", PlayerPrefs.GetInt("winstreak", 0).ToString());
            }
        }
        else if (Globals.FightResult == eFightResult.LOSE)
        {
            StartCoroutine("ShowLooseItems");
            CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("fight_type_quick_fight_v1", "league_node_" + PlayerProgression.Instance.CurrentProgressionLevel.ToString("000"), "loss", -1);
            PlayerPrefs.SetInt("losestreak", (PlayerPrefs.GetInt("losestreak", 0) + 1));
            PlayerPrefs.SetInt("winstreak", 0);
            if (PlayerPrefs.GetInt("losestreak", 0) >= 2)
            {
                OneSignal.SendTag("LoseStreak", PlayerPrefs.GetInt("losestreak", 0).ToString());
            }
        }
	}
	
	/// <summary>
	/// Loss reveal: cross on the player card, optional consolation gold plus card bonus, then the
	/// continue and retry buttons, with an ad attempt between them. Each wait is 1.5, 1.0, 0.5 and
	/// 1.0 seconds unless skipped by a touch.
	/// </summary>
	IEnumerator ShowLooseItems()
	{
		#region USER REACTION
		
		if(m_waitTime != 0.0f)
		{
			m_waitTime = 1.5f;
		}
		yield return new WaitForSeconds(m_waitTime);
		m_playerCross.SetActive(true);
		
		if(m_waitTime != 0.0f)
		{
			m_waitTime = 1.0f;
		}
		yield return new WaitForSeconds(m_waitTime);
		#endregion
		
		#region OPPONENT BOSS WIN REACTION
		#endregion
		
		#region SHOW FIGHT WIN REWARD
		 
		// Skipped when the computed loss reward rounds to 0, for example a map reward of 5 gives 5
		// × 0.05 = 0.25, which becomes 0.
		if(m_iFightWinGoldReward > 0)
		{
			#region FightWinReward
			if(m_waitTime != 0.0f)
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);
			
			// The display target is set and the gold is credited at once. After the wait,
			// CurrentNumber is forced to the final value so the display ends on the exact amount.
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
		 
			UserData.Instance.BalanceCurrency.AddGold( m_iFightWinGoldReward );
            
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "quick_fight_reward", m_iFightWinGoldReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
			GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", 
			m_iFightWinGoldReward, "GOLD", "Quick Fight Reward");
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();

			if(m_waitTime != 0.0f)
			{
				m_waitTime = 1.0f;
			}
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
			#endregion
			
			#region GAIN BONUS
			// The bonus is the fight reward times the combined COINS card bonus, rounded down. For
			// example, 60 gold with a bonus factor of 0.25 gives 15 extra, which is credited
			// separately from the base reward.
			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty,eCardCategory.COINS));//Support cards
			UserData.Instance.BalanceCurrency.AddGold( bonusReward );
			// Zero gets its own branch because the custom format "###,###,###" prints nothing for
			// 0. " +0" makes sure "+0" appears. The Color value is joined into the text between
			// the base amount and the bonus.
			if(bonusReward == 0)
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "\u221E "+ m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f,0.44f,0.0f,1) + bonusReward.ToString(" +0");
			}
			else
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "\u221E "+ m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f,0.44f,0.0f,1) + bonusReward.ToString(" +###,###,###");
			}
		}
		#endregion
        #endregion
		
		#region RETRY
		m_continue2Button.gameObject.SetActive(true);				
        // The ad attempt runs after the continue button appears and before the retry button does.
        ShowInterstatialAd();
		
        m_retryButton.gameObject.SetActive(true);	
		#endregion
		
		// Marks the end of the loss sequence.
		m_bIsTransitionComplete = true;	
	}
	
	/// <summary>
	/// Win reveal: same timing and reward steps as ShowLooseItems, but the cross goes on the
	/// opponent card and only the main continue button is shown at the end.
	/// </summary>
	IEnumerator ShowWinItems()
	{
		#region USER REACTION
		if(m_waitTime != 0.0f)
		{
			m_waitTime = 1.5f;
		}
		yield return new WaitForSeconds(m_waitTime);
		m_opponentCross.SetActive(true);
		if(m_waitTime != 0.0f)
		{
			m_waitTime = 1.0f;
		}
		yield return new WaitForSeconds(m_waitTime);
		#endregion
		
		#region OPPONENT BOSS WIN REACTION
		#endregion
		
		#region SHOW FIGHT WIN REWARD
		
		// Win rewards use 30% of the map reward, so this is skipped only for very small map
		// values.
		if(m_iFightWinGoldReward > 0)
		{
			#region FightWinReward
			if(m_waitTime != 0.0f)
			{
				m_waitTime = 0.5f;
			}
			yield return new WaitForSeconds(m_waitTime);
			
			m_fightWinGoldReward.TargetNumber = m_iFightWinGoldReward;
		 
			UserData.Instance.BalanceCurrency.AddGold( m_iFightWinGoldReward );
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "quick_fight_reward", m_iFightWinGoldReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
				GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", 
				m_iFightWinGoldReward, "GOLD", "Quick Fight Reward");

            MenuControllerObject.UserDataScreenObject.UpdateScreen();

			if(m_waitTime != 0.0f)
			{
				m_waitTime = 1.0f;
			}
			yield return new WaitForSeconds(m_waitTime);
			m_fightWinGoldReward.CurrentNumber = m_iFightWinGoldReward;
			#endregion
			
			#region GAIN BONUS
			// Same bonus rule and zero-format handling as the loss path; see ShowLooseItems.
			int bonusReward = Mathf.FloorToInt(m_iFightWinGoldReward * SupportCardManager.Instance.GetAllCardsBonus(string.Empty,eCardCategory.COINS));//Support cards
			UserData.Instance.BalanceCurrency.AddGold( bonusReward );
			if(bonusReward == 0)
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "\u221E "+ m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f,0.44f,0.0f,1) + bonusReward.ToString(" +0");
			}
			else
			{
				m_fightWinGoldReward.GetComponent<SpriteText>().Text = "\u221E "+ m_iFightWinGoldReward.ToString("###,###,###") + new Color(0.9f,0.44f,0.0f,1) + bonusReward.ToString(" +###,###,###");
			}
		}
		#endregion
        #endregion
		
		#region CONTINUE
		m_continueButton.gameObject.SetActive(true);
        ShowInterstatialAd();
		#endregion
		
		m_bIsTransitionComplete = true;
	}
	
	/// <summary>
	/// The base share reward is multiplied by the level divided by 15 (integer division), clamped
	/// to 1–4. For example, level 10 gives 0, clamped to 1; level 40 gives 2; level 90 gives 6,
	/// clamped to 4.
	/// </summary>
	private void SetShareFightAmount()
	{
        m_shareReward = FreeGemsManager.Instance.GetRewardAmount(eShareRewardType.QUICK_FIGHT_RESULT_SHARE);
		m_shareReward = m_shareReward * Mathf.Clamp((PlayerProgression.Instance.CurrentProgressionLevel)/15,1,4);
		// The localized text must contain a {0} placeholder for the prefixed amount.
		m_shareRewardText.Text = string.Format( GetTextById("share_amount_text"),"\u221E " + (m_shareReward) );
	}
	
	private void SetPlayerAndOpponentImage()
	{
        m_playerData.SetPlayerImage(UserData.Instance.SelectedRobotName);

		// Only the first opponent in the squad is shown, so OpponentSquad must hold at least one
		// entry.
		m_opponentData.SetPlayerImage(Globals.OpponentSquad[0].Name);
        
	}
	
	/// <summary>
	/// Sets the art, panels and m_iFightWinGoldReward for the current result. Any other result
	/// value leaves the reward at the 0 that ShowScreen set.
	/// </summary>
	private void SetQuickFightResult()
	{
		switch(Globals.FightResult)
		{
		case eFightResult.LOSE :
			// Play the "You Loose" SFX
			if(UISFXHelper.uiSfxDict.Count > 0)
				AudioManager.PlayClip( UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK"], Globals.SFXVol, false,"amtag_SFX");

			m_victoryImage.SetActive(false);
			m_defeatImage.SetActive(true);
			m_defeatImage.GetComponent<Animation>().Play();
			
			socialPanel.SetActive(false);
			
			// On a loss the social panel is hidden and the reward panel is moved to a fixed local
			// position.
			rewardPanel.transform.localPosition = new Vector3(0 , -2, 0);
			// A loss pays 5% of the current node's FightWinReward, rounded to the nearest integer.
			// For example, 200 gives 10. The current progression level must be a valid index into
			// MapDataList.
			m_iFightWinGoldReward = Convert.ToInt32 (MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].FightWinReward * 0.05f) ;
			
			break;
			
		case eFightResult.WIN :
			// Play the "Victory!" SFX
			if(UISFXHelper.uiSfxDict.Count > 0)
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_FIGHT_FEEDBACK" ], Globals.SFXVol, false,"amtag_SFX");
									
			m_victoryImage.SetActive(true);
			m_defeatImage.SetActive(false);
			m_victoryImage.GetComponent<Animation>().Play();
			
			socialPanel.SetActive(true);
			
			// A win pays 30% of the same value. For example, 200 gives 60.
			m_iFightWinGoldReward = Convert.ToInt32 ( MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].FightWinReward *  0.3f ) ;
			break;
		}
	}
	#endregion
	
	#region FOOTER
      /// <summary>
      /// Shared by both continue buttons. The map screen opens first, then the NPC follow-up runs
      /// on top of it, and the banner shown in ShowScreen is hidden.
      /// </summary>
      private void ContinueButtonDelegate(IUIObject obj)
      {
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");

        MenuControllerObject.ShowMenuScreen("MapScreen");
        NPCNotifaction();
        CustomHeyzap.HideBannerAd();
      }

    /// <summary>
    /// Lets code outside this class trigger the same continue path without a button press.
    /// </summary>
    public void ContinueButton()
    {
        ContinueButtonDelegate(m_continueButton);
    }
	
	/// <summary>
	/// message to Mr. N when fighting for fun
	/// </summary>
	void  NPCNotifaction()
	{
		// Builds the robot info from the current node's opponent name. Enum.Parse throws if its
		// Faction string is not an eFactionType name.
		RobotInfo currentRobot = new RobotInfo(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].OpponentRobotName);
		eFactionType faction = (eFactionType)Enum.Parse(typeof(eFactionType), currentRobot.Faction);
        // Only a win counts toward the taunt. A loss shows nothing here.
        if (Globals.FightResult == eFightResult.WIN)
        {
            Globals.NonLeagueFightWinCount++;
            // From the third non-league win on, Random.Range(1, 100) picks 1–99, so values 1–59
            // (59 of 99) show the boss taunt. Otherwise the suggestion is shown directly and the
            // counter keeps growing.
            if (Globals.NonLeagueFightWinCount >= 3)
            {
                if (UnityEngine.Random.Range(1, 100) < 60)
                {
                    // The token joins the lowercased generation and faction with a taunt suffix of
                    // 1 or 2, because Random.Range(1, 3) never returns 3.
                    string npcTauntToken = (currentRobot.Generation.ToLower() + "_" + currentRobot.Faction.ToLower() + "_returntoleague_taunt" + UnityEngine.Random.Range(1, 3).ToString());
                    if (npcTauntToken != string.Empty) 
                    {
                        string npcName = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;
                        // The rate, upgrade or buy suggestion is shown only after the NPC dialog's
                        // callback, so the two do not appear at once.
                        NPCManager.ShowNPCSupportCharacter(GetTextById("npc_"+npcName+"_name"), GetTextById(npcTauntToken), npcName, ()=>
                        {
                            MenuControllerObject.ShowRateUpgradeResearchBuySuggestion();
                        });
                    }
                    // The win counter restarts only after a taunt has been shown.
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
	}    
	
    
	
	/// <summary>
	/// Sharing needs mobile data or LAN reachability. Without a valid session the button only
	/// starts a login, so the user must tap again to share.
	/// </summary>
	void FacebookButtonDelegate( IUIObject obj )
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");

		if ( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		    Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			if ( FacebookScript.Instance.IsSessionValid() )
			{
				ShareResultOnFacebook() ;            
			}
			else
			{
				FacebookScript.Instance.FacebookLogin();
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm, (status) =>
			{
				if (UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");
			}); 
		}
	}
	
	/// <summary>
	/// Same flow as the Facebook button, with the click event posted only when a tweet is actually
	/// sent.
	/// </summary>
	void TwitterButtonDelegate( IUIObject obj )
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");

		if ( Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		    Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			if ( TwitterScript.Instance.IsSessionValid() )
			{
                CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks", "result_screen", "result_twitter_tweet", 0);
                TweetResultOnTwitter();
			}
			else
			{
				TwitterScript.Instance.TwitterLogin();
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm, (status) =>
			{
				if (UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");
			}); 
		}
	}
	
	/// <summary>
	/// Picks one of four text variants (Random.Range(1, 5) gives 1–4) for both heading and message.
	/// The message fills {0} and {1} with the player's and opponent's robot names.
	/// </summary>
	public void ShareResultOnFacebook()
	{
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks", "result_screen", "result_fb_share", 0);
		int randomIndex = UnityEngine.Random.Range(1, 5);
		string heading = GetTextById("fb_result_share_heading_id_" + randomIndex);
		string message = string.Format(GetTextById("fb_result_share_msg_id_" + randomIndex), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
		FacebookScript.Instance.PostResult ( heading, message, UserData.Instance.SelectedRobotName, Globals.OpponentSquad[0].Name);
		// The button is disabled and faded to 0.2 alpha, so each result screen allows one share.
		m_facebookButton.controlIsEnabled = false;
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r,m_facebookButton.color.g,m_facebookButton.color.b, 0.2f));
		m_facebookShareText.SetColor(new Color(m_facebookShareText.color.r,m_facebookShareText.color.g,m_facebookShareText.color.b, 0.2f));
        m_facebookShareText.Text = GetTextById("fb_shared_text");
		// The share count goes up before ShareManager decides whether this share still earns gold.
		// When it does not, a popup explains instead.
		ShareManager.Instance.FacebookResultShareCount++;
		if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookResultShareCount))
		{
			ParticleSystem m_coinCollectionVFX = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			m_coinCollectionVFX.Play();
			// Pays the m_shareReward amount computed when the screen was shown.
			UserData.Instance.BalanceCurrency.AddGold( m_shareReward );
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_result_share", m_shareReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
				GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", 
				m_shareReward, "GOLD", "FB Result Share");

            MenuControllerObject.UserDataScreenObject.UpdateScreen();
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm, (status) =>
			{
				if (UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");
			}); 
		}     
	}
	
	void EveryplayShareVideoDelegate(IUIObject obj)
	{
	}
	
    

	/// <summary>
	/// Returns to the map first, then opens the quick fight popup over it, and hides the banner.
	/// </summary>
	void RetryButtonDelegate( IUIObject obj )
	{
        MenuControllerObject.ShowMenuScreen("MapScreen");
        MenuControllerObject.ShowPopupScreen("QuickFightPopup");
        CustomHeyzap.HideBannerAd();
    }

    void WatchVideoDelegate(IUIObject obj)
    {
        // The flag is set before any check, so it is true even when no ad ends up playing, for
        // example when offline or out of free views.
        m_isWatchVideoClicked = true;
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "result_screen", "gem_watch_video", 0);
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("incentive_ad_v2", "global", "shown", Utility.NetworkStatus, 0);
        if (Utility.NetworkAvailability)
        {
            // If the network is up but no rewarded video is ready, the tap does nothing beyond the
            // flag and analytics.
            if (CustomHeyzap.RewardedVideoAdAvailable())
            {
                {
					// A rewarded gem video plays only while the free-view allowance lasts;
					// otherwise a popup says why.
					if(CustomHeyzap.CanWatchFreeVideoAd())
					{
						CustomHeyzap.ShowRewardedAd(eAdRewardType.Gems);
					}
					else
					{
						GenericPopup.ShowPopup(GetTextById("no_free_gems_video_heading"), GetTextById("no_free_gems_video_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
																{
							if (UISFXHelper.uiSfxDict.Count > 0)
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");
						}); 
					}          
				}
            }
        }
        else
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                                                {
                if (UISFXHelper.uiSfxDict.Count > 0)
                    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");
            }); 
        }
    }

    /// <summary>
    /// After the first watch-video tap, the button is hidden and the panel shows the global gem
    /// reward amount.
    /// </summary>
    void UpdateAfterWatchVideo()
    {
		if(m_isWatchVideoClicked)
		{
			m_watchVideoBtn.gameObject.SetActive(false);
			m_earnGem.transform.Find("reward").GetComponent<SpriteText>().Text = string.Format("{0} {1}", Globals.WatchVideoGemReward,"\u2030 ");
		}
    }

	/// <summary>
	/// Counts fights and, on even and odd counts, applies the same rotation, each switched on by
	/// its own online flag. The stored counter is 0, then 1, then 2: at 0 and 1 an available
	/// interstitial is shown and the counter goes up; at 2 a video is preferred over an
	/// interstitial and the counter goes back to 0.
	/// </summary>
	private void ShowInterstatialAd()
	{
		if(!Globals.IsNonIncentiveAdsDisabled)
		{            
			Globals.CurrentFightCount ++;
			if(Globals.CurrentFightCount % 2 == 0) //even attempts
			{
				//static interstitial on evan nodes
                if (OnlineFeatures.IsAutoAdEnabledOnEvanNode)
				{
                    // The counter goes up only when an interstitial was really shown, so missing
                    // ads delay the switch to video.
                    if (PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0) < 2) // while i have less then 2 default ads 
                    {
						if (CustomHeyzap.InterstitialAdAvailable())
						{
							CustomHeyzap.ShowInterstitialAd();
                            PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds", 0)+1);
                        } 
                    }
                    else //3 ads shown - onwards
                    {   if(CustomHeyzap.VideoAdAvailable())
						{
							CustomHeyzap.ShowVideoAd();
                        }
						else if (CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                        }
                        // The reset happens even when neither ad type was available.
                        PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
					}
				}				
			}
			else //odd attempts
			{				
                // Same rotation as the even branch, under a separate online switch.
                if (OnlineFeatures.IsAutoAdEnabledOnOddNode)
				{
                    if(PlayerPrefs.GetInt("DisplayedStaticInterstitialAds",0) < 2)
                    {
						if (CustomHeyzap.InterstitialAdAvailable())
						{
							CustomHeyzap.ShowInterstitialAd();
                            PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", PlayerPrefs.GetInt("DisplayedStaticInterstitialAds",0) + 1);
						}
                    }
                    else //3 ads shown - onwards
                    {
                        if (CustomHeyzap.VideoAdAvailable())
                        {
                            CustomHeyzap.ShowVideoAd();
                        }
                        else if (CustomHeyzap.InterstitialAdAvailable())
                        {
                            CustomHeyzap.ShowInterstitialAd();
                        }
                        PlayerPrefs.SetInt("DisplayedStaticInterstitialAds", 0);
					}
				}
			}
		}

	}

	#endregion //FOOTER

	/// <summary>
	/// Lets other code set or restore the reveal delay, which ShowScreen never resets on its own.
	/// </summary>
	public float WaitTime
	{
		get { return m_waitTime; }
		set{ m_waitTime = value; }
	}
	/// <summary>
	/// Applies the share result for the hidden share button. It mirrors ShareResultOnFacebook's
	/// dim, count and reward steps, using its own share counter.
	/// </summary>
	public void SharedVideoUsingEveryplay()
	{
		m_everyplay_share_button.controlIsEnabled = false;
		m_everyplay_share_button.SetColor(new Color(m_everyplay_share_button.color.r,m_everyplay_share_button.color.g,m_everyplay_share_button.color.b, 0.2f));
		m_everyplayShareText.SetColor(new Color(m_everyplayShareText.color.r,m_everyplayShareText.color.g,m_everyplayShareText.color.b, 0.2f));
		m_everyplayShareText.Text = GetTextById("fb_shared_text");
		ShareManager.Instance.EveryplayResultShareCount++;
		if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.EveryplayResultShareCount))
		{
			ParticleSystem m_coinCollectionVFX = m_everyplay_share_button.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			m_coinCollectionVFX.Play();
			UserData.Instance.BalanceCurrency.AddGold( m_shareReward );
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
				GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", 
				m_shareReward, "GOLD", "EveryPlay Share");
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm, (status) =>
			                       {
				if (UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");
			}); 
		}
	}
	
	public void TweetResultOnTwitter()
	{
		// Uses one of four tweet text variants (1–4), filled with the player and opponent robot
		// names.
		string tweetResult = string.Format(GetTextById("twitter_result_share_id_" + UnityEngine.Random.Range(1, 5)), GetTextById("robot_name_" + UserData.Instance.SelectedRobotName), GetTextById("robot_name_" + Globals.OpponentSquad[0].Name));
		TwitterScript.Instance.TweetResult( tweetResult );
		
		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r,m_twitterButton.color.g,m_twitterButton.color.b, 0.2f));
		m_twitterTweetText.SetColor(new Color(m_twitterTweetText.color.r,m_twitterTweetText.color.g,m_twitterTweetText.color.b, 0.2f));
		m_twitterTweetText.Text = GetTextById("twitter_twitted_text");
		
		// Twitter has its own share counter, so the reward limit is tracked per network.
		ShareManager.Instance.TwitterResultShareCount++;
		if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterResultShareCount))
		{
			ParticleSystem m_coinCollectionVFX = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			m_coinCollectionVFX.Play();
			UserData.Instance.BalanceCurrency.AddGold( m_shareReward );
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "everyplay_share", m_shareReward);
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(
				GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", 
				m_shareReward, "GOLD", "EveryPlay Share");
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"),GenericPopup.PopupType.Confirm, (status) =>
			                       {
				if (UISFXHelper.uiSfxDict.Count > 0)
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK" ], Globals.SFXVol, false,"amtag_SFX");
			}); 
		}
	}
}
