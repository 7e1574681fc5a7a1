/*
 * Shows a league-champion popup for the trophy matching the player's progression level, or skips
 * it. ActivateChampionShipFeedback stores a callback and works out the league cap from the level.
 * If no league is complete yet, it runs the callback at once. Otherwise it turns on one trophy,
 * fills in the texts and shows the popup. Closing the popup runs the same callback and then hides
 * it.
 */
using UnityEngine;
using System;

public class ChampionshipFeedback : MenuBaseScreen, IMenuScreen
{
	UIButton m_trans;
	SpriteText m_congratsFeedbackText;
	SpriteText m_congratsMsgText;
	System.Action m_callback = null;
	/// <summary>
	/// Trophy objects assigned in the inspector; element k is shown for league number k+1.
	/// </summary>
	public GameObject[] m_trophies= null ;

	#region MonoBehaviour Methods

	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
	}
	
	// Use this for initialization
	protected override void Start()
	{
		base.Start();
	} // End of Start
	
	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		
	} // End of Update
	#endregion
	#region PublicMethods
	public void GetAllHandler()
	{
		m_trans = this.transform.Find("feedback/m_trans").GetComponent<UIButton>();
		m_congratsFeedbackText = this.transform.Find("feedback/league_congrats_feedback").GetComponent<SpriteText>();
		m_congratsMsgText = this.transform.Find("feedback/league_trophy_msg").GetComponent<SpriteText>();
		m_trans.SetValueChangedDelegate(CloseButtonDelegate);
	}
	/// <summary>
	/// Shows the screen.
	/// </summary>
	/// <param name="immidiate">If set to <c>true</c> immidiate.</param>
	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Hides the screen.
	/// </summary>
	/// <param name="immidiate">If set to <c>true</c> immidiate.</param>
	public bool HideScreen(bool immidiate = false)
	{
		this.gameObject.SetActive(false);
		return true;
	}

	public void UpdateScreen()
	{		
	}

	public string BackScreenName()
	{
		return string.Empty;
	}

	public void ActivateChampionShipFeedback(System.Action callback)
	{
		m_callback = callback;
		int totalLevel=15; 
		// League cap from level: 16 or below gives 15, 17–31 gives 30, 32–46 gives 45, and higher
		// gives 60.
		if (PlayerProgression.Instance.CurrentProgressionLevel <=16) {
			totalLevel =15 ;
		} else if (PlayerProgression.Instance.CurrentProgressionLevel <=31) {
			totalLevel =30 ;
		} else if (PlayerProgression.Instance.CurrentProgressionLevel <= 46) {
			totalLevel =45 ;   
		} 
		else {
			totalLevel =60 ;
		} 
		// Integer division decides whether a league is finished: 16/15 = 1 shows the popup, while
		// 20/30 = 0 skips it.
		int totalTrophy = PlayerProgression.Instance.CurrentProgressionLevel / totalLevel;
		if(totalTrophy <=ZERO_I) {
			// No league is done, so control goes straight back to the caller without any popup.
			m_callback.Invoke();
			return;
		}
		// League number: 15→1, 30→2, 45→3, 60→4.
		int per_trophy_lvl_completed =  totalLevel / 15;

        	// Exactly one trophy, the one at index league−1, is left active.
        	for (int i = 0; i < m_trophies.Length; i++)
		{
			if (i == per_trophy_lvl_completed-1)
			{
				m_trophies[i].SetActive(true);
			} else
			{
				m_trophies[i].SetActive(false);
			}
        	}	
		// Text keys are suffixed with the league number, for example leagueWinMsg_2.
		m_congratsMsgText.Text = GetTextById("leagueWinMsg_"+per_trophy_lvl_completed);
		m_congratsFeedbackText.Text = GetTextById("leagueWinFeedback_"+per_trophy_lvl_completed);
		MenuControllerObject.ShowPopupScreen("LeagueChampionShipFeedback");	
	}
	#endregion 
	#region PrivateMethods
	private void CloseButtonDelegate(IUIObject obj)
	{	
		// The callback may not be set if the popup is closed before ActivateChampionShipFeedback
		// was called.
		if (m_callback != null) {
			m_callback();
		}
		MenuControllerObject.HidePopupScreen();
	}
	#endregion
}
