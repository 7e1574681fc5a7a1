/*
 * Provides the special-event entry button, which shows the event's countdown, fight progress and
 * reward image. Start fills the bar and reward card when an event exists and then hides the
 * button. ShowEvent shows it again only when the event is still open and the player's progression
 * level is at least 6. Update hides it once the countdown reaches zero. Pressing it sets the
 * special-event fight category and opens EventRewardScreen.
 */
using System;
using UnityEngine;

public class SpecialEventButtonInfo : MenuBaseScreen
{
	private SpriteText m_eventTime;
	private UIButton m_eventButton;
	private UIButton m_robotImage;
	
	private UIProgressBar m_eventFightBar;

    private void Awake()
    {
        base.Awake();
        GetAllHandler();
    }
			
    private void Start() 
    {
        base.Start();
		
		if(SpecialEventManager.Instance.SpecialEvent != null)
		{
			// The progress value is the share of fights already done. For example, fight level 3
			// of 5 entries gives (3-1)/5 = 0.4.
			m_eventFightBar.Value = (SpecialEventManager.Instance.CurrentEventFightLevel-1)/(float)SpecialEventManager.Instance.CurrentEventDataList.Count;
			((Component)m_robotImage).GetComponent<UnityEngine.Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_card/" + SpecialEventManager.Instance.SpecialEvent.Reward) as Texture;
			((Component)m_robotImage).GetComponent<UnityEngine.Renderer>().material.SetTexture("_AlphaTex",Resources.Load("menu_prefabs/robot_card/" + SpecialEventManager.Instance.SpecialEvent.Reward + "_Alpha") as Texture);
		}
		
		// The button starts hidden, and ShowEvent decides whether it appears.
		gameObject.SetActive(false);
    }
		
    private void Update() 
    {
		base.Update();
		if(gameObject.activeSelf)
		{
			// UpdateSpecialEvnetStatus returns the time left. When it reaches zero or less, the
			// button hides itself.
			TimeSpan eventRemainingTime = SpecialEventManager.Instance.UpdateSpecialEvnetStatus();
			m_eventTime.Text = Utility.FormatTime((int)eventRemainingTime.TotalSeconds);
			
			if(eventRemainingTime.TotalSeconds <= 0)
			{
				gameObject.SetActive(false);
			}
		}
    }

	public void ShowEvent()
	{
		if (SpecialEventManager.Instance.IsEventFinish || SpecialEventManager.Instance.IsTimeOver || PlayerProgression.Instance.CurrentProgressionLevel < 6)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			UpdateInfo();
		}
	}

    public void UpdateInfo()
    {
		m_eventFightBar.Value = (SpecialEventManager.Instance.CurrentEventFightLevel-1)/(float)SpecialEventManager.Instance.CurrentEventDataList.Count;
    }
	
	/// <summary>
	/// If the reward robot is already owned, the image switches to the texture named after the
	/// lowercased alternate reward type and the button is disabled. Otherwise the button is enabled
	/// and the image is left unchanged.
	/// </summary>
	public void UpdateEventTexture()
	{
		string robotName = SpecialEventManager.Instance.SpecialEvent.Reward;
		if(UserData.Instance.OwnedRobots.Contains(robotName))
		{
			string rewardType = SpecialEventManager.Instance.SpecialEvent.AlternateRewardType.ToString().ToLower();
			
			m_robotImage.SetTexture(Resources.Load("special_event/" + rewardType) as Texture2D);
			
			m_eventButton.controlIsEnabled = false;
		}
		else
		{
			m_eventButton.controlIsEnabled = true;
		}
	}

	public void GetAllHandler()
	{
		m_eventTime = transform.Find("event_time").GetComponent<SpriteText>();
		m_eventButton = GetComponent<UIButton>();
		m_eventFightBar = transform.Find("fight_bar").GetComponent<UIProgressBar>();
		m_robotImage = transform.Find("robot_image").GetComponent<UIButton>();
		
		gameObject.GetComponent<UIButton>().SetValueChangedDelegate(SpecialEventButtonDelegate);
	}
	
	private void SpecialEventButtonDelegate(IUIObject obj)
	{
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
		
		// The fight category is set before EventRewardScreen is opened.
		Globals.FightCategory = eFightCategory.SPECIAL_EVENT_FIGHT;
		MenuControllerObject.ShowPopupScreen("EventRewardScreen");
	}
}
