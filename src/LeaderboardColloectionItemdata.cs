/*
 * Fills one PvP leaderboard row from a PvPLeaderboardItem and lets its info button open the
 * profile popup for that row's player. SetData writes the rank, name, level and trophies, stores
 * the player id for the info button and shows at most one weekly badge; on the local player's own
 * row the info button is hidden and the texts turn white.
 */
using UnityEngine;

public class LeaderboardColloectionItemdata : MenuBaseScreen 
{

	public SpriteText m_SrNo;
	public SpriteText m_PlayerLevel;
	public SpriteText m_PlayerName;
	public SpriteText m_Trophies;
	public UIButton m_InfoButton;

	public Transform m_badges;

	private string m_PlayerId;

	void Awake ()   
	{
		base.Awake ();
	}

	void Start () 
	{
		base.Start ();

		m_InfoButton.SetValueChangedDelegate (InfoButtonClicked);
	}

	void Update () 
	{
		base.Update ();
	
	}

	void InfoButtonClicked(IUIObject obj)
	{
		MenuControllerObject.PlayerProfileScreen.OtherPlayerId = m_PlayerId;
		MenuControllerObject.ShowPopupScreen ("PlayerProfilePopupScreen");
	}
	public void SetData(PvPLeaderboardItem a_Item)
	{
		m_SrNo.Text = a_Item.Rank.ToString ();
		m_PlayerName.Text = a_Item.DisplayName;
		m_PlayerLevel.Text = a_Item.PlayerLevel.ToString ();


		Color trophyColor = m_Trophies.Color;
		m_Trophies.Color = Color.white;
		// The label's previous color and white are both embedded in the text as their string
		// forms, while the label itself is set to white.
		m_Trophies.Text = trophyColor + a_Item.Trophies.ToString () + " " + Color.white +"‡";
		m_PlayerId = a_Item.PlayerId;
		// Every badge is hidden first, and then only child 1, 2 or 3 is moved back to GUI; any
		// other badge value leaves them all hidden.
		Utility.ChangeLayersRecursively(m_badges,"HideGUI");
		switch (a_Item.WeeklyLeaderboardBadge) {
		case 1:
			Utility.ChangeLayersRecursively(m_badges.Find("1"), "GUI");
			break;
		case 2:
			Utility.ChangeLayersRecursively(m_badges.Find("2"), "GUI");
			break;
		case 3:
			Utility.ChangeLayersRecursively(m_badges.Find("3"), "GUI");
			break;
		default:
			break;
		}

		if (m_PlayerId == ServerCodeWrapper.Instance.MyPvPProfile.PlayerId) 
		{
			Utility.ChangeLayersRecursively(m_InfoButton.transform, "HideGUI");
			m_SrNo.Color = Color.white;
			m_PlayerName.Color = Color.white;
			m_PlayerLevel.Color = Color.white;
			m_Trophies.Text = "" + Color.white + a_Item.Trophies.ToString () +" ‡";
		}

	}
}
