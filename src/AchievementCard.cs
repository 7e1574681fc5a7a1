/*
 * Drives one card in the achievements list through a three-tier progress cycle. The card's state
 * is saved in player prefs under its card index. FillBasicData binds the card to an entry of
 * AchievementManager's data list and restores the saved state without redrawing. UpdateData then
 * renders stars, reward, description and progress bar for that state, and moves to a collect state
 * once the tracked counter reaches the current tier's condition. Pressing the collect button pays
 * out gems, lowers the manager's pending-reward count and moves the card to the matching achieved
 * state, which redraws it and may unlock the next tier at once. Parts are shown or hidden by
 * moving them between the "GUI" and "HideGUI" layers.
 */
using UnityEngine;

public class AchievementCard : PopupBase {

	/// <summary>
	/// Looked up by name in Awake, so any inspector assignment is replaced there.
	/// </summary>
	public ParticleSystem gemCollectionVFX;
	#region private_members
	/// <summary>
	/// Local x scale of the bar fill when full; partial progress scales it by the ratio of counter
	/// to condition.
	/// </summary>
	private const float m_barFillValue = 8.67f;
	/// <summary>
	/// Reads the AchievementManager counter this card tracks, chosen by CardIndex 0 to 5; any other
	/// index, including the unset -1, yields -1.
	/// </summary>
	private int CardCurrentValue
	{
		get
		{
			switch (CardIndex)
			{
				case 0:
					return AchievementManager.Instance.WinFightCount;
				case 1:
					return AchievementManager.Instance.GoldMissionCount;
				case 2:
					return AchievementManager.Instance.StorageMissionCount;
				case 3:
					return AchievementManager.Instance.BuyRobotCount;
				case 4:
					return AchievementManager.Instance.EarnGoldCount;
				case 5:
					return AchievementManager.Instance.ReachFightOnMap;
				default:
					return -1;
			}
		}
	}
	/// <summary>
	/// Gem amount paid by the collect button. It is set only when UpdateData renders one of the
	/// COLLECT states, which are also the only states that show the button.
	/// </summary>
	private int m_GemsReward = 0;
	// UI elements
	private SpriteText m_achievementName;
	private SpriteText m_achievementDesc;
	private SpriteText m_rewardValue;
	private SpriteText m_barValue;
	private AchievementStars m_achievementStars;

	/// <summary>
	/// Every assignment saves the state under "AchievementCardState_" plus CardIndex and redraws
	/// the card. UpdateData can assign again from inside this setter, so one change may cascade:
	/// LOCKED with the counter already at the one-star condition saves and renders
	/// COLLECT_ONE_REWARD.
	/// </summary>
	private eAchievementCardState AchievementState
	{
		get{ return m_achievementState;}
		set
		{
			m_achievementState = value;
			CustomPlayerPref.SetInt ("AchievementCardState_"+CardIndex, (int)m_achievementState);
			UpdateData();
		}
	}
	#endregion


	#region public_members
	/// <summary>
	/// Set by FillBasicData; it keys both the data list entry and the saved state, so it must be
	/// set before UpdateData runs.
	/// </summary>
	public int CardIndex = -1;
	/// <summary>
	/// Backing field of AchievementState; FillBasicData writes it directly, so loading neither
	/// re-saves nor redraws.
	/// </summary>
	public eAchievementCardState m_achievementState = eAchievementCardState.LOCKED;
	#endregion

	private UIButton m_collectButton;
	private UIButton m_barFill;
	private Transform m_barHolder;
	
	private string CardName = string.Empty;
	
	/// <summary>
	/// Resolves child references here, so they exist before FillBasicData is called on a freshly
	/// instantiated card.
	/// </summary>
	protected override void Awake ()
	{
		base.Awake();
		GetAllHandler();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update ()
	{
		base.Update ();
	}
	
	
	#region methods
	/// <summary>
	/// Every lookup uses a fixed path under this transform, so a renamed prefab child makes Find
	/// return null and the GetComponent call throw. The collect button's press handler is wired
	/// here once.
	/// </summary>
	private void GetAllHandler ()
	{
		m_achievementName 	= transform.Find("card_holder/achievement_name").GetComponent<SpriteText>();
		m_achievementDesc 	= transform.Find("card_holder/achievement_desc").GetComponent<SpriteText>();
		m_rewardValue 		= transform.Find("card_holder/reward_value").GetComponent<SpriteText>();
		m_barValue 			= transform.Find("card_holder/bar_value").GetComponent<SpriteText>();
		m_collectButton	 	= transform.Find("card_holder/collect_button").GetComponent<UIButton>();
		m_barFill			= transform.Find("card_holder/bar_fill").GetComponent<UIButton>();
		m_collectButton.SetValueChangedDelegate( CollectButtonDelegate);

		m_achievementStars 	= transform.Find("card_holder/stars").GetComponent<AchievementStars>();
		m_barHolder			= transform.Find("card_holder/bar_empty");
		gemCollectionVFX 		= transform.Find("GemCollectionVFX").GetComponent<ParticleSystem>();
	}

	/// <summary>
	/// Sets the layer on the given object and, depth first, on all its descendants, so a whole
	/// subtree shows or hides together.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		foreach (Transform child in trans) {
			ChangeLayersRecursively(child, layerName);
		}
	}

	/// <summary>
	/// Ignores presses while the button sits on the hidden layer.
	/// </summary>
	private void CollectButtonDelegate(IUIObject obj)
	{
		if( obj.gameObject.layer == LayerMask.NameToLayer("HideGUI") )
		{
			return;
		}
		UserData.Instance.BalanceCurrency.AddGems(m_GemsReward);
		// The particle burst grows with the reward: under 5 gems emits 8, 5 to 9 emits 16, and 10
		// or more emits 28.
		if (m_GemsReward < 5)
			gemCollectionVFX.Emit (8);
		else if (m_GemsReward >= 5 && m_GemsReward < 10)
			gemCollectionVFX.Emit (16);
		else if (m_GemsReward >= 10)
			gemCollectionVFX.Emit (28);

		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V ("gem_earned_v2","gems","achievement",m_GemsReward);
		GameAnalyticsSDK.GameAnalytics.NewResourceEvent (GameAnalyticsSDK.GA_Resource.GAResourceFlowType.GAResourceFlowTypeSource, "GEMS", m_GemsReward, "GEMS", "achievement");

		// The sound plays only once the UI sound table has entries.
		if (UISFXHelper.uiSfxDict.Count > 0) {
			AudioManager.PlayClip (UISFXHelper.uiSfxDict ["_UI_GEMS_COLLECT"], Globals.SFXVol, false, "amtag_SFX");
		}

		MenuControllerObject.UserDataScreenObject.UpdateScreen();
		// Keeps the manager's count of uncollected rewards in step with this payout.
		AchievementManager.Instance.RemainingAchievementRewardToCollect--;
		// Moving to the achieved state saves and redraws through the setter. From
		// ACHIEVED_ONE_STAR or ACHIEVED_TWO_STAR that redraw checks the next condition and may
		// land straight on the next collect state.
		if( AchievementState == eAchievementCardState.COLLECT_ONE_REWARD )
		{
			AchievementState = eAchievementCardState.ACHIEVED_ONE_STAR;
		}
		else if( AchievementState == eAchievementCardState.COLLECT_TWO_REWARD )
		{
			AchievementState = eAchievementCardState.ACHIEVED_TWO_STAR;
		}
		else if( AchievementState == eAchievementCardState.COLLECT_THREE_REWARD )
		{
			AchievementState = eAchievementCardState.ACHIEVED_THREE_STAR;	
		}
	}
	
	/// <summary>
	/// Binds the card to the data entry at index and sets the title from the localized "_name" text
	/// of that entry's name. It also loads the saved state, using LOCKED when none is stored.
	/// Nothing is redrawn here; UpdateData does that later.
	/// </summary>
	public void FillBasicData( int index )
	{
		CardIndex = index;
		CardName = AchievementManager.Instance.AchievementDataList[index].AchivementName;
		m_achievementName.gameObject.name = CardName+"_name";
		m_achievementName.Text = GetTextById(CardName+"_name");
		
		int status = 0;
		status = CustomPlayerPref.GetInt ("AchievementCardState_"+CardIndex, (int)eAchievementCardState.LOCKED);
		m_achievementState = (eAchievementCardState)status;
	}

	/// <summary>
	/// Renders the card for its current state. The progress states (LOCKED, ACHIEVED_ONE_STAR,
	/// ACHIEVED_TWO_STAR) show the next tier's reward and condition. They then either draw the bar
	/// or, once the counter reaches the condition, switch to the collect state, whose setter
	/// re-enters this method. Collect states show the earned stars and the button and hide the bar.
	/// ACHIEVED_THREE_STAR shows the complete text and hides bar and button.
	/// </summary>
	public void UpdateData()
	{
		float percent = 0;
		switch( AchievementState )
		{
			case eAchievementCardState.LOCKED:
				m_achievementStars.FillStars(0);
				m_rewardValue.Text = GetTextById("reward_text")+" ‰ "+AchievementManager.Instance.AchievementDataList[CardIndex].OneStarReward.ToString();
				m_achievementDesc.Text = string.Format(GetTextById(CardName+"_desc"), AchievementManager.Instance.AchievementDataList[CardIndex].OneStarCondition);
				if( CardCurrentValue < AchievementManager.Instance.AchievementDataList[CardIndex].OneStarCondition )
				{
					m_barValue.Text = CardCurrentValue+" / "+AchievementManager.Instance.AchievementDataList[CardIndex].OneStarCondition.ToString();
					// The float casts keep the ratio fractional: counter 3 of condition 10 gives
					// 0.3 and an x scale of 8.67 times 0.3 = 2.601.
					percent = ( (float)CardCurrentValue / (float)AchievementManager.Instance.AchievementDataList[CardIndex].OneStarCondition );
					m_barFill.transform.localScale = new Vector3(m_barFillValue * percent, 1f, 1f);
					ChangeLayersRecursively(m_barFill.transform, "GUI");
					ChangeLayersRecursively(m_collectButton.transform, "HideGUI");
				}
				else
				{
					// Reached when the counter is at or past the condition; the setter saves this
					// and re-renders the card in the collect view.
					AchievementState = eAchievementCardState.COLLECT_ONE_REWARD;
				}
			break;
			
			case eAchievementCardState.COLLECT_ONE_REWARD:
					m_achievementStars.FillStars(1);
					// Stores the payout the collect button will add.
					m_GemsReward = AchievementManager.Instance.AchievementDataList[CardIndex].OneStarReward;
					m_rewardValue.Text = GetTextById("reward_text")+" ‰ "+m_GemsReward.ToString();
					m_achievementDesc.Text = string.Format(GetTextById(CardName+"_desc"), AchievementManager.Instance.AchievementDataList[CardIndex].OneStarCondition);
					m_barValue.Text = string.Empty;
					ChangeLayersRecursively(m_barFill.transform, "HideGUI");
					ChangeLayersRecursively(m_collectButton.transform, "GUI");
					break;
			
			case eAchievementCardState.ACHIEVED_ONE_STAR:
					m_achievementStars.FillStars(1);
					m_rewardValue.Text = GetTextById("reward_text")+" ‰ "+AchievementManager.Instance.AchievementDataList[CardIndex].TwoStarReward.ToString();
					m_achievementDesc.Text = string.Format(GetTextById(CardName+"_desc"), AchievementManager.Instance.AchievementDataList[CardIndex].TwoStarCondition);
					if( CardCurrentValue < AchievementManager.Instance.AchievementDataList[CardIndex].TwoStarCondition )
					{
						m_barValue.Text = CardCurrentValue+" / "+AchievementManager.Instance.AchievementDataList[CardIndex].TwoStarCondition.ToString();
						percent = ( (float)CardCurrentValue / (float)AchievementManager.Instance.AchievementDataList[CardIndex].TwoStarCondition );
						m_barFill.transform.localScale = new Vector3(m_barFillValue * percent, 1f, 1f);
						ChangeLayersRecursively(m_barFill.transform, "GUI");
						ChangeLayersRecursively(m_collectButton.transform, "HideGUI");
					}
					else
					{
						AchievementState = eAchievementCardState.COLLECT_TWO_REWARD;
					}
			break;
			
			case eAchievementCardState.COLLECT_TWO_REWARD:
					m_achievementStars.FillStars(2);
					// Same collect view as the one-star case, paying the two-star reward.
					m_GemsReward = AchievementManager.Instance.AchievementDataList[CardIndex].TwoStarReward;
					m_rewardValue.Text = GetTextById("reward_text")+" ‰ "+m_GemsReward.ToString();
					m_achievementDesc.Text = string.Format(GetTextById(CardName+"_desc"), AchievementManager.Instance.AchievementDataList[CardIndex].TwoStarCondition);
					m_barValue.Text = string.Empty;
					ChangeLayersRecursively(m_barFill.transform, "HideGUI");
					ChangeLayersRecursively(m_collectButton.transform, "GUI");
			break;
			
			case eAchievementCardState.ACHIEVED_TWO_STAR:
					m_achievementStars.FillStars(2);
					m_rewardValue.Text = GetTextById("reward_text")+" ‰ "+AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarReward.ToString();
					m_achievementDesc.Text = string.Format(GetTextById(CardName+"_desc"), AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarCondition);
					if( CardCurrentValue < AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarCondition )
					{
						m_barValue.Text = CardCurrentValue+" / "+AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarCondition.ToString();
						percent = ( (float)CardCurrentValue / (float)AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarCondition );
						m_barFill.transform.localScale = new Vector3(m_barFillValue * percent, 1f, 1f);
						ChangeLayersRecursively(m_barFill.transform, "GUI");
						ChangeLayersRecursively(m_collectButton.transform, "HideGUI");
					}
					else
					{
						AchievementState = eAchievementCardState.COLLECT_THREE_REWARD;
					}
			break;
		
			case eAchievementCardState.COLLECT_THREE_REWARD:
					m_achievementStars.FillStars(3);
					m_GemsReward = AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarReward;
					m_rewardValue.Text = GetTextById("reward_text")+" ‰ "+m_GemsReward.ToString();
					m_achievementDesc.Text = string.Format(GetTextById(CardName+"_desc"), AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarCondition);
					m_barValue.Text = string.Empty;
					ChangeLayersRecursively(m_barFill.transform, "HideGUI");
					ChangeLayersRecursively(m_collectButton.transform, "GUI");
			break;
			
			case eAchievementCardState.ACHIEVED_THREE_STAR:
					m_achievementStars.FillStars(3);
					m_rewardValue.Text = Color.green+GetTextById("complete_text");
					m_achievementDesc.Text = string.Format(GetTextById(CardName+"_desc"), AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarCondition);
					
					// The bar is set to full scale and the text to the maximum on both sides, then
					// the whole bar and the button are hidden.
					string maxValue = AchievementManager.Instance.AchievementDataList[CardIndex].ThreeStarCondition.ToString();
					m_barValue.Text = maxValue+" / "+maxValue;
					m_barFill.transform.localScale = new Vector3(m_barFillValue, 1f, 1f);
					ChangeLayersRecursively(m_barHolder, "HideGUI");
					ChangeLayersRecursively(m_barValue.transform, "HideGUI");
					ChangeLayersRecursively(m_barFill.transform, "HideGUI");
					ChangeLayersRecursively(m_collectButton.transform, "HideGUI");
			break;
		}
	} 
	#endregion
}
