/*
 * Shows a one-time update gift popup whose reward depends on the player's progression level.
 * ShowScreen resets the view to the first message with only the OK button. OkButtonDelegate then
 * picks the band: levels 1–15 go straight to a gold reward, while 16–30, 31–45 and 46–60 show
 * three robot cards from tier II, III or IV and lock Collect until a card is tapped.
 * CardSelectDelegate records the chosen card's name in m_robotGift. CollectButtonDelegate first
 * grants that robot and switches to the gold view, and a second press pays m_goldGift and closes
 * the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildUpdateInfo : MenuBaseScreen, IMenuScreen
{
	Transform m_robotCardGroup;
	UIButton m_okButton;
	UIButton m_collectButton;
	SpriteText m_msg1;
	SpriteText m_msg2;
	GameObject m_goldImage;
	/// <summary>
	/// Gold amount chosen by OkButtonDelegate for the level band and paid on the final Collect
	/// press. Outside levels 1–60 no band sets it, so it keeps its earlier value, starting at 0.
	/// </summary>
	int m_goldGift = 0;
	/// <summary>
	/// Three slots, filled in order from the card1, card2 and card3 children.
	/// </summary>
	UIButton[] m_robotCards = new UIButton[3] ;
	/// <summary>
	/// Empty means no robot is waiting to be granted. CollectButtonDelegate branches on this to
	/// tell the robot step from the gold step.
	/// </summary>
	string m_robotGift = string.Empty;

	protected override void Awake ()
	{
		base.Awake();
		GetAllHandler();
	}
	
	// Use this for initialization
	protected override void Start ()
	{
		base.Start();
	} // End of Start

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update ();

	} // End of Update

	/// <summary>
	/// Runs from Awake, so every field is resolved before ShowScreen or any button handler can use
	/// it.
	/// </summary>
	public void GetAllHandler()
	{	
		m_robotCardGroup   = this.transform.Find("info/robot_card");
		m_okButton      = this.transform.Find("info/ok_button").GetComponent<UIButton>(); 
		m_collectButton = this.transform.Find("info/collect_button").GetComponent<UIButton>(); 
		m_msg1 		    = this.transform.Find("info/msg1_text").GetComponent<SpriteText>();
		m_msg2			= this.transform.Find("info/msg2_text").GetComponent<SpriteText>();
		m_robotCards[0] = m_robotCardGroup.Find("card1/robot_image").GetComponent<UIButton>();
		m_robotCards[1] = m_robotCardGroup.Find("card2/robot_image").GetComponent<UIButton>();
		m_robotCards[2] = m_robotCardGroup.Find("card3/robot_image").GetComponent<UIButton>();
		m_goldImage = this.transform.Find("info/gold_image").gameObject;
		
		m_okButton.SetValueChangedDelegate(OkButtonDelegate);
		m_collectButton.SetValueChangedDelegate(CollectButtonDelegate);
	} // End of GetAllHandler

	/////////////////////////////////////////
	/// IMenuScreen Methods
	/////////////////////////////////////////

	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
		// Resets to the first step; Collect, gold and cards stay hidden until OK is pressed.
		m_msg1.Text = GetTextById("update_change_text");
		m_collectButton.gameObject.SetActive(false);
		m_goldImage.SetActive(false);
		m_robotCardGroup.gameObject.SetActive(false);
	}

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

	private void OkButtonDelegate(IUIObject obj)
	{
		m_okButton.gameObject.SetActive(false);
		m_collectButton.gameObject.SetActive(true);
		// Level bands: for example, level 20 falls in 16–30, giving 30000 gold plus a choice among
		// tier II robots.
		if(PlayerProgression.Instance.CurrentProgressionLevel >= 1 && PlayerProgression.Instance.CurrentProgressionLevel <= 15)
		{
			m_goldGift = 20000;
			m_msg1.Text = GetTextById("update_gold_giveaway");
			m_msg2.Text = "∞ " +  m_goldGift;
			m_goldImage.SetActive(true);
		}
		else if(PlayerProgression.Instance.CurrentProgressionLevel >= 16 && PlayerProgression.Instance.CurrentProgressionLevel <= 30)
		{
			m_goldGift = 30000;
			m_msg1.Text = GetTextById("update_robot_giveaway");
			// Collect stays unusable until CardSelectDelegate re-enables it, so a robot has to be
			// picked first.
			m_collectButton.controlIsEnabled = false;
			m_robotCardGroup.gameObject.SetActive(true);
			// Keeps only the tier's robot names that contain "_se".
			List<string> tempRobots = new List<string>();
			int totalRobot = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_II].Count;
			for (int i = 0; i < totalRobot; i++)
			{
				string robotName = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_II] [i];
				if (robotName.Contains("_se"))
				{
					tempRobots.Add(robotName);
				}
			}
			// Only the first three matches are used, so tempRobots must hold at least three names
			// here.
			totalRobot = 3;
			for (int i = 0; i < totalRobot; i++)
			{
				// The card object takes the robot's name; CardSelectDelegate later reads obj.name
				// as the gift.
				m_robotCards[i].name = tempRobots[i];
				// Card art is loaded from menu_prefabs/robot_card/<name>, with the alpha mask from
				// the same path plus "_Alpha".
				m_robotCards[i].GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_card/"+tempRobots[i]);
				m_robotCards[i].GetComponent<Renderer>().material.SetTexture("_AlphaTex",   (Texture)Resources.Load("menu_prefabs/robot_card/"+tempRobots[i]+"_Alpha"));
				m_robotCards[i].SetValueChangedDelegate(CardSelectDelegate);
			}
		}
		else if(PlayerProgression.Instance.CurrentProgressionLevel >= 31 && PlayerProgression.Instance.CurrentProgressionLevel <= 45)
		{
			m_goldGift = 100000;
			m_msg1.Text = GetTextById("update_robot_giveaway");
			m_collectButton.controlIsEnabled = false;
			m_robotCardGroup.gameObject.SetActive(true);
			List<string> tempRobots = new List<string>();
			int totalRobot = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_III].Count;
			for (int i = 0; i < totalRobot; i++)
			{
				string robotName = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_III] [i];
				if (robotName.Contains("_se"))
				{
					tempRobots.Add(robotName);
				}
			}
			totalRobot = 3;
			for (int i = 0; i < totalRobot; i++)
			{
				m_robotCards[i].name = tempRobots[i];
				m_robotCards[i].GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_card/"+tempRobots[i]);
				m_robotCards[i].GetComponent<Renderer>().material.SetTexture("_AlphaTex",   (Texture)Resources.Load("menu_prefabs/robot_card/"+tempRobots[i]+"_Alpha"));
				m_robotCards[i].SetValueChangedDelegate(CardSelectDelegate);
			}
		}
		else if(PlayerProgression.Instance.CurrentProgressionLevel >= 46 && PlayerProgression.Instance.CurrentProgressionLevel <= 60)
		{
			m_goldGift = 360000;
			m_msg1.Text = GetTextById("update_robot_giveaway");
			m_collectButton.controlIsEnabled = false;
			m_robotCardGroup.gameObject.SetActive(true);
			List<string> tempRobots = new List<string>();
			int totalRobot = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_IV].Count;
			for (int i = 0; i < totalRobot; i++)
			{
				string robotName = RobotDataReader.Instance.RobotListByTier[eTierType.TIER_IV] [i];
				if (robotName.Contains("_se"))
				{
					tempRobots.Add(robotName);
				}
			}
			totalRobot = 3;
			for (int i = 0; i < totalRobot; i++)
			{
				m_robotCards[i].name = tempRobots[i];
				m_robotCards[i].GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_card/"+tempRobots[i]);
				m_robotCards[i].GetComponent<Renderer>().material.SetTexture("_AlphaTex",   (Texture)Resources.Load("menu_prefabs/robot_card/"+tempRobots[i]+"_Alpha"));
				m_robotCards[i].SetValueChangedDelegate(CardSelectDelegate);
			}
		}

	}

	private void CollectButtonDelegate(IUIObject obj)
	{
		// The first press (robot chosen) grants the robot and shows the gold view. The second
		// press, with m_robotGift cleared, pays the gold.
		if (m_robotGift != string.Empty) {
			// A robot the player already owns is not granted again, but the flow still moves on to
			// the gold view.
			if (!(UserData.Instance.OwnedRobots.Contains (m_robotGift))) {
				UserData.Instance.OwnRobotInRealMoney (m_robotGift, false);
				UserData.Instance.SelectedRobotName = m_robotGift;
				// XP is keyed by the part before the first underscore: for example, "name_se"
				// becomes "name".
				if (m_robotGift.Contains ("_")) {
					m_robotGift = m_robotGift.Substring (0, m_robotGift.IndexOf ('_'));
				}
				//First add incremental xp
				XPManager.Instance.AddCurrentXP (m_robotGift, true);
			}
			m_msg1.Text = GetTextById ("update_gold_giveaway");
			m_msg2.Text = "∞ " + m_goldGift;
			m_goldImage.SetActive (true);
			m_robotCardGroup.gameObject.SetActive (false);
			// Clearing the gift sends the next Collect press into the gold branch.
			m_robotGift = string.Empty;
		} else {
			// Pays the gold, refreshes the balance display, then closes the popup.
			UserData.Instance.BalanceCurrency.AddGold (m_goldGift);
			MenuControllerObject.UserDataScreenObject.UpdateScreen ();
			MenuControllerObject.HidePopupScreen ();
		}
	}

	private void CardSelectDelegate(IUIObject obj)
	{
		m_collectButton.controlIsEnabled = true;
		// Moves every card's selection frame to the HideGUI layer, then shows only the tapped
		// card's frame on the GUI layer.
		for (int i = 0; i < 3; i++) {
			m_robotCards [i].transform.Find ("selected_frame").gameObject.layer = LayerMask.NameToLayer ("HideGUI");
		}
		obj.transform.Find ("selected_frame").gameObject.layer = LayerMask.NameToLayer ("GUI");
		m_robotGift = obj.name;
	}
}
