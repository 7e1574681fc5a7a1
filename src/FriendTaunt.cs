using UnityEngine;
using System;
using System.Collections;

public class FriendTaunt : MenuBaseScreen, IMenuScreen 
{
	#region PRIVATE_MEMBERS
	private UIButton m_trans 					= null;
	private	UIButton m_friendImage				= null;
	private UIButton m_continueButton			= null;
	private UIButton m_facebookButton			= null;
	private UIButton m_twitterButton			= null;
	private SpriteText m_friendNameText			= null;
	private SpriteText m_friendTauntText		= null;
	private SpriteText m_shareRewardText		= null;
	private string m_defeatedFriendName			= null;
	private int m_shareReward					= 0;

	#endregion

	#region MONOBEHAVIOUR_METHODS

	protected override void Awake()
	{
		base.Awake ();
		GetAllHandler ();
	}

	// Use this for initialization
	protected override void Start () 
	{
		base.Start();
	}
	
	// Update is called once per frame
	protected override void Update () 
	{
		base.Update ();
	}

	#endregion

	#region PUBLIC_MEMBERS

	public void GetAllHandler()
	{
		m_trans 					= transform.Find ("taunt/m_trans").GetComponent<UIButton>();
		m_friendImage				= transform.Find ("taunt/friendImage").GetComponent<UIButton>();
		m_continueButton			= transform.Find ("taunt/continue_button").GetComponent<UIButton>();
		m_facebookButton			= transform.Find ("taunt/panel_3/facebook_button").GetComponent<UIButton>();
		m_twitterButton				= transform.Find ("taunt/panel_3/twitter_button").GetComponent<UIButton>();
		m_friendNameText			= transform.Find ("taunt/friendname_text").GetComponent<SpriteText>();
		m_friendTauntText			= transform.Find ("taunt/friend_taunt").GetComponent<SpriteText>();
		m_shareRewardText			= transform.Find ("taunt/panel_3/share_amount_text").GetComponent<SpriteText>();
		m_trans.SetValueChangedDelegate (CloseButtonDelegate);
		m_continueButton.SetValueChangedDelegate (CloseButtonDelegate);
		m_facebookButton.SetValueChangedDelegate (FacebookButtonDelegate);
		m_twitterButton.SetValueChangedDelegate (TwitterButtonDelegate);
	}

	public void ShowScreen (bool immidiate = false)
	{
		gameObject.SetActive (true);

		SetShareFightAmount ();
	}

	public bool HideScreen(bool immidiate = false)
	{
		gameObject.SetActive(false);
		return true;
	}

	public void UpdateScreen()
	{
	}

	public string BackScreenName () 
	{
		return string.Empty;
	}
	#endregion 

	#region PUBLIC_METHODS

	public void SetPopUpData(string name)
	{
		if(!string.IsNullOrEmpty (FacebookScript.BeatedFriendFirstName))
		{
			m_friendNameText.Text = FacebookScript.BeatedFriendFirstName.ToUpper ();
			m_defeatedFriendName = FacebookScript.BeatedFriendFirstName;
		}
		else
		{
			m_friendNameText.Text = name.ToUpper ();
			FacebookScript.BeatedFriendFirstName = name;
			m_defeatedFriendName = name;
		}

		StartCoroutine ("SetBeatenFriendImage");

		int tauntId = UnityEngine.Random.Range (1,6);

		m_friendTauntText.Text = GetTextById ("fb_beat_taunt_" + tauntId);
	}

	private void SetShareFightAmount()
	{
		m_shareReward = FreeGemsManager.Instance.GetRewardAmount (eShareRewardType.FRIEND_TAUNT_SHARE);
		m_shareReward = m_shareReward * Mathf.Clamp (PlayerProgression.Instance.CurrentProgressionLevel / 15, 1, 4);
		m_shareRewardText.Text = string.Format (GetTextById ("share_amount_text"), "∞ " + m_shareReward);
	}

	void FacebookButtonDelegate(IUIObject Obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict[SFXManager._UI_BUTTON_TAP_QUICK], Globals.SFXVol, false, "amtag_SFX");
		}

		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork|| Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			if(FacebookScript.Instance.IsSessionValid()){
				ShareFriendTauntOnFacebook();
			}
			else
			{
				FacebookScript.Instance.FacebookLogin();
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status =>
			{
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict[SFXManager._UI_BUTTON_TAP_QUICK], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}

	void TwitterButtonDelegate(IUIObject Obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip(UISFXHelper.uiSfxDict[SFXManager._UI_BUTTON_TAP_QUICK], Globals.SFXVol, false, "amtag_SFX");
		}
		
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork|| Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			if(TwitterScript.Instance.IsSessionValid()){
				TweetFriendTauntOnTwitter();
			}
			else
			{
				TwitterScript.Instance.TwitterLogin();
			}
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), GetTextById("no_internet_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status =>
			{
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict[SFXManager._UI_BUTTON_TAP_QUICK], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}

	void CloseButtonDelegate (IUIObject Obj)
	{
		MenuControllerObject.HidePopupScreen ();
	}
	#endregion //PUBLIC_METHODS

	#region PRIVATE_METHODS
	
	IEnumerator SetBeatenFriendImage()
	{
		WWW www = new WWW(FacebookScript.BeatedFriendURL);
		yield return www;
		
		m_friendImage.SetTexture(www.texture);
	}

	public void ShareFriendTauntOnFacebook()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "friend_taunt_screen", "friend_taunt_fb_share", 0);

		int tauntTextId = UnityEngine.Random.Range(1, 5);
		string msgTxt = string.Empty;
		string captionTxt = string.Format (GetTextById ("fb_taunt_share_msg_id_"+tauntTextId), FacebookScript.Instance.GetPlayerName(), m_defeatedFriendName);
		FacebookScript.Instance.PostFriendTaunt (msgTxt,captionTxt);
		m_facebookButton.controlIsEnabled = false;
		m_facebookButton.SetColor(new Color(m_facebookButton.color.r, m_facebookButton.color.g , m_facebookButton.color.b, 0.2f));
		
		ShareManager.Instance.FacebookFriendTauntShareCount ++;
		
		if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.FacebookFriendTauntShareCount))			
		{
			ParticleSystem CoinCollectionVFX = m_facebookButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			CoinCollectionVFX.Play();	
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "fb_friend_taunt_share", m_shareReward);
#if !UNITY_WINRT
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "FB Friend Taunt Share");
#endif

			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status =>
			{
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict[SFXManager._UI_BUTTON_TAP_QUICK], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}
	
	public void TweetFriendTauntOnTwitter()
	{
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("user_activity_clicks_v2", "friend_taunt_screen", "friend_taunt_twitter_tweet", 0);
		int tauntTextId = UnityEngine.Random.Range(1, 5);

		string captionTxt = string.Format (GetTextById ("fb_taunt_share_msg_id_"+tauntTextId), FacebookScript.Instance.GetPlayerName(), m_defeatedFriendName);
		TwitterScript.Instance.TweetResult (captionTxt);
		m_twitterButton.controlIsEnabled = false;
		m_twitterButton.SetColor(new Color(m_twitterButton.color.r, m_twitterButton.color.g , m_twitterButton.color.b, 0.2f));
		
		ShareManager.Instance.TwitterFriendTauntShareCount ++;
		
		if(ShareManager.Instance.DoPlayerGetReward(ShareManager.Instance.TwitterFriendTauntShareCount))			
		{			
			ParticleSystem CoinCollectionVFX = m_twitterButton.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
			CoinCollectionVFX.Play();	
			UserData.Instance.BalanceCurrency.AddGold(m_shareReward);
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_earned_v2", "gold", "tweet_friend_taunt", m_shareReward);
#if !UNITY_WINRT
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GOLD", m_shareReward, "GOLD", "Tweet Friend Taunt");
#endif
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
		}
		else
		{
			GenericPopup.ShowPopup(GetTextById("no_reward_heading"), GetTextById("no_reward_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, status =>
			{
				if(UISFXHelper.uiSfxDict.Count > 0) {
					AudioManager.PlayClip(UISFXHelper.uiSfxDict[SFXManager._UI_BUTTON_TAP_QUICK], Globals.SFXVol, false, "amtag_SFX");
				}
			}, false);
		}
	}

	#endregion


}
