/*
 * Fills one PvP fight-log card from a PvPLogItem and handles its info and revenge buttons. Awake
 * finds the child widgets by fixed paths and wires the button delegates, so SetData has to run
 * after Awake. SetData stores the log item, and both delegates read it later. Revenge loads the
 * opponent's profile through a server callback and keeps the button disabled until that callback
 * runs.
 */
using UnityEngine;

public class FightLogCard : MenuBaseScreen
{
	private PvPLogItem m_logItem = null;
	private SpriteText m_robotName = null;
	private GameObject m_robotImage = null;
	private Transform  m_robotPro = null;
	private UIButton m_faction = null;
	private SpriteText m_gen = null;
	private SpriteText m_rating = null;
	private SpriteText m_opponentName = null;
	private SpriteText m_trophies = null;
	private SpriteText m_time = null;
	private UIButton m_infoBtn = null;
	private UIButton m_revengeBtn = null;
	private SpriteText m_fightStatus = null;
	private SpriteText m_reward = null;
	
	void Awake() 
	{
		base.Awake();
		GetAllHandler();
	}
	
	void Start () 
	{
		base.Awake();
	}
	
	void Update () 
	{
		base.Update();
	}
	
	/// <summary>
	/// Every path is fixed. If the hierarchy differs, Find returns null and the chained
	/// GetComponent call throws.
	/// </summary>
	void GetAllHandler() 
	{
		m_robotName = transform.Find("card_holder/robot_card/robot_name").GetComponent<SpriteText>();
		m_robotImage = transform.Find("card_holder/robot_card/robot_image").gameObject;
		m_robotPro = transform.Find("card_holder/robot_card/robot_image/pro_robot");
		m_faction = transform.Find("card_holder/robot_card/stats/faction_image").GetComponent<UIButton>();
		m_gen = transform.Find("card_holder/robot_card/stats/gen").GetComponent<SpriteText>();
		m_rating = transform.Find("card_holder/robot_card/stats/rating").GetComponent<SpriteText>();
		m_opponentName = transform.Find("card_holder/opponent/opponent_name").GetComponent<SpriteText>();
		m_trophies = transform.Find("card_holder/opponent/trophies").GetComponent<SpriteText>();
		m_time = transform.Find("card_holder/opponent/time").GetComponent<SpriteText>();
		m_infoBtn = transform.Find("card_holder/opponent/info_button").GetComponent<UIButton>();
		m_revengeBtn = transform.Find("card_holder/fight/revenge_button").GetComponent<UIButton>();
		m_fightStatus = transform.Find("card_holder/fight/fight_status").GetComponent<SpriteText>();
		m_reward = transform.Find("card_holder/fight/trophies_reward").GetComponent<SpriteText>();

		m_infoBtn.SetValueChangedDelegate(InfoButtonDelegate);
		m_revengeBtn.SetValueChangedDelegate(RevengeButtonDelegate);
	}
	
	public void SetData(PvPLogItem log)
	{
		m_logItem = log;
		// RobotName is used as a key in three places: the text ID "robot_name_" plus the name, the
		// card texture, and the same texture name with "_Alpha" added.
		m_robotName.Text = GetTextById("robot_name_" + log.RobotName).ToUpper();
		m_robotImage.GetComponent<Renderer>().material.mainTexture = (Texture)Resources.Load("menu_prefabs/robot_card/" + log.RobotName);
		m_robotImage.GetComponent<Renderer>().material.SetTexture("_AlphaTex", (Texture)Resources.Load("menu_prefabs/robot_card/" + log.RobotName + "_Alpha"));

		// The pro marker is hidden by moving it to the "HideGUI" layer unless the robot name
		// contains "se".
		if(!log.RobotName.Contains("se"))	Utility.ChangeLayersRecursively(m_robotPro, "HideGUI");

		m_faction.SetTexture(Resources.Load("events_images/" + log.Robot.Faction.ToLower()) as Texture2D);
		m_gen.Text = GetTextById(log.Robot.Generation);
		m_rating.Text = "†" + log.Robot.Stats.Rating;
		m_opponentName.Text = log.DisplayName;
		m_trophies.Text = "‡" + log.PvPTrophies.ToString();
		// Whole seconds since the log's timestamp, truncated; for example 90.7 becomes 90.
		int time = (int)(System.DateTime.Now - log.TimeStamp).TotalSeconds;
		m_time.Text = Utility.FormatTime(time);
		m_revengeBtn.GetComponentInChildren<SpriteText>(true).Text = GetTextById("revenge_button_txt");
		// Without a revenge right, the button is hidden in the same layer-based way.
		if(!log.Revenge) Utility.ChangeLayersRecursively(m_revengeBtn.transform, "HideGUI");
		// The comparison with "WIN" is exact; any other result shows the lose text.
		if(log.FightResult.Equals("WIN"))
			m_fightStatus.Text = Color.green + GetTextById("robot_won_txt");
		else
			m_fightStatus.Text = Color.red + GetTextById("robot_lose_txt");
		// Negative rewards already carry a minus sign, so only the others get "+": 0 shows "‡+0"
		// and -5 shows "‡-5".
		if(log.RewardTrophies < 0)
			m_reward.Text = "‡" + log.RewardTrophies.ToString();
		else
			m_reward.Text = "‡+" + log.RewardTrophies.ToString();
	}
	
	private void InfoButtonDelegate(IUIObject obj)
	{
		// The player ID is set before the popup opens so the profile screen knows whose profile to
		// show.
		MenuControllerObject.PlayerProfileScreen.OtherPlayerId = m_logItem.PlayerId;
		MenuControllerObject.ShowPopupScreen("PlayerProfilePopupScreen");
	}
	
	private void RevengeButtonDelegate(IUIObject obj)
	{
		// At progression level 5 or below, only the locked notice is shown.
		if(PlayerProgression.Instance.CurrentProgressionLevel <= 5)
    	{
			GenericPopup.ShowPopup(GetTextById("pvp_title"), GetTextById("pvp_unlock_txt"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Ok, null, false);
		}
		else
		{
			// The button is disabled while the request is pending. The callback re-enables it
			// whether or not a profile came back.
			m_revengeBtn.controlIsEnabled = false;
			ServerCodeWrapper.Instance.LoadPvPProfile(m_logItem.PlayerId, delegate(PvPProfile profile) {
				if(profile != null)
				{
					// The opponent, the revenge log item and the fight category are all set before
					// the fight popup opens.
					ServerCodeWrapper.Instance.OpponentProfile = profile;
					ServerCodeWrapper.Instance.RevengeItem = m_logItem;
					Globals.FightCategory = eFightCategory.PvP_FIGHT;
					MenuControllerObject.ShowPopupScreen("PvPFightPopupScreen");
				}
				else
				{
					Debug.Log("Unable to load opponent profile");
				}
				m_revengeBtn.controlIsEnabled = true;
			});
		}
	}
}
