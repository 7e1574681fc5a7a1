/*
 * Mini popup that shows and collects the current daily reward. ShowScreen marks the current day
 * and, for days before seven, sets a gold reward from DailyRewardManager's data list.
 * SetLastDayReward sets a gems, research card or robot reward with its image. Collect plays a
 * particle burst for gold or gems and closes one second later; the close button closes at once.
 * Closing only hides the mini popup and refreshes the user data screen.
 */
using UnityEngine;

public class DailyRewardCollectionPopUp : PopupBase, IMenuScreen
{
	UIButton m_trans;
	UIButton m_collectButton;
	SpriteText m_dayText, m_rewardText;
	public UIButton gemsRewardImage;
	public UIButton robotRewardImage;
	public UIButton supportCardRewardImage;
	eDailyReward m_rewardType;
	ParticleSystem m_goldRewardCollectionVFX;
	ParticleSystem m_gemsRewardCollectionVFX;
	/// <summary>
	/// One marker per day; day N uses element N−1.
	/// </summary>
	public System.Collections.Generic.List<GameObject> m_dayList = new System.Collections.Generic.List<GameObject>();

	
	#region MonoBehaviour Methods
	
	void Awake()
	{
		base.Awake ();
		m_trans = this.transform.Find ("bg/trans").GetComponent<UIButton> ();
		m_collectButton = this.transform.Find ("collect_button").GetComponent<UIButton> ();
		m_goldRewardCollectionVFX = m_collectButton.transform.Find ("CoinCollectionVFX").GetComponent<ParticleSystem> ();
		m_gemsRewardCollectionVFX = m_collectButton.transform.Find ("GemCollectionVFX").GetComponent<ParticleSystem> ();
		m_dayText = this.transform.Find ("day_text").GetComponent<SpriteText> ();
		m_rewardText = this.transform.Find ("amount").GetComponent<SpriteText> ();

		m_collectButton.SetValueChangedDelegate (CollectButtonDelegate);
		m_trans.SetValueChangedDelegate (CloseButtonDelegate);
	}

	// Use this for initialization
	void Start()
	{
		base.Start();
	} // End of Start
	
	// Update is called once per frame
	void Update ()
	{
		base.Update();
	} // End of Update
	#endregion
	#region PublicMethods
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen (immidiate);
		// Hides all day markers so that only the current one is shown below.
		for (int i=0; i<m_dayList.Count; i++) {
			m_dayList[i].SetActive(false);
		}

		m_dayText.Text = string.Format(GetTextById("day_text"), DailyRewardManager.Instance.DailyRewardDay);

		// Days 1–6 are gold: for example, day 3 reads dailyDataList[2]. For later days, the type
		// and text come from SetLastDayReward.
		if (DailyRewardManager.Instance.DailyRewardDay < SEVEN_I) {
			m_rewardType = eDailyReward.GOLD;
			m_rewardText.Text = "∞ "+ DailyRewardManager.Instance.DailyRewardDataObject.dailyDataList[(DailyRewardManager.Instance.DailyRewardDay - 1)].reward ;
		}
		// The day is 1-based, so day 1 turns on element 0.
		m_dayList[DailyRewardManager.Instance.DailyRewardDay-1].SetActive(true);
	}

	public void SetLastDayReward(eDailyReward rewardType, string rewardValue) {
		// All three reward images are hidden before the one for this type is shown.
		robotRewardImage.gameObject.SetActive (false);
		gemsRewardImage.gameObject.SetActive (false);
		supportCardRewardImage.gameObject.SetActive(false);
		m_rewardType = rewardType;
		switch (rewardType) {
			case eDailyReward.GEMS : m_rewardText.Text = "‰ "+ rewardValue;
									gemsRewardImage.gameObject.SetActive (true); break;
			case eDailyReward.RESEARCH_CARD: 	m_rewardText.Text = "~"+ GetTextById("supportcard_name_"+rewardValue);
				supportCardRewardImage.gameObject.SetActive (true);
				supportCardRewardImage.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("support_cards/"+ rewardValue);
				supportCardRewardImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("support_cards/"+rewardValue+"_Alpha"));
				break;
			case eDailyReward.ROBOT : m_rewardText.Text = GetTextById("robot_name_"+rewardValue);
									  robotRewardImage.gameObject.SetActive (true);
									  robotRewardImage.GetComponent<Renderer>().material.mainTexture = Resources.Load ("menu_prefabs/robot_card/"+ rewardValue) as Texture;
									  robotRewardImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_card/"+rewardValue+"_Alpha"));

					break;
		}
	}
	
	public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen (immidiate);
		return true;
	}
	
	public void UpdateScreen()
	{
		base.UpdateScreen ();
	}
	
	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}

	#endregion

	#region Private Methods
	private void CloseButtonDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > ZERO_I)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}
		ClosePopop ();
	}

	/// <summary>
	/// Shared by both closing paths: the immediate close button and the delayed close after
	/// collecting.
	/// </summary>
	void ClosePopop()
	{
		MenuControllerObject.HideMiniPopupScreen ();
		MenuControllerObject.UserDataScreenObject.UpdateScreen ();
	}

	private void CollectButtonDelegate(IUIObject obj)
	{
		if (m_rewardType == eDailyReward.GOLD) {
			// 50 coin particles for gold and 25 for gems; other reward types play none.
			m_goldRewardCollectionVFX.Emit (50);
		} else if (m_rewardType == eDailyReward.GEMS) {
			m_gemsRewardCollectionVFX.Emit (25);
		}

		// Invoke calls the method by its name string, so renaming ClosePopop breaks it. The
		// one-second delay lets the particles play.
		Invoke ("ClosePopop", 1f);
	}
	#endregion
}
