/*
 * Chooses one robot the player does not own as a daily offer, saves the choice and the time it was
 * last checked, and reports how long the offer has left. On creation the singleton finds the
 * midnight after the saved time. Once that midnight has passed, it draws a new robot by
 * tier-weighted random selection, avoiding the robots DynamicRobotPackManager holds, and schedules
 * a reminder notification. Otherwise it reuses the saved robot. The offer percentage is then
 * worked out from the chosen robot's gem price.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RobotsDetails
{
	public SingleDynamicRobotDetails[] Robots;
}

[Serializable]
public class SingleDynamicRobotDetails
{
	public string robotName;
	public string iAPId;
	public int discountPercent;
}

public class SingleDynamicRobotManager 
{
	#region SingleDynamicRobot
	public const string ProductID1 = "ironkill.singledynamicrobotprice1";
	public const string ProductID2 = "ironkill.singledynamicrobotprice2";
	public const string ProductID3 = "ironkill.singledynamicrobotprice3";
	public const string ProductID4 = "ironkill.singledynamicrobotprice4";

	static SingleDynamicRobotManager m_instance; 

	string KEY_SINGLE_DYNAMIC_ROBOT_ONE = "single_dynamic_robot_one";
	string Key_SINGLE_DYNAMIC_OFFER_TIME = "single_dynamic_offer_time"; 

	int m_iOfferPercentage;
	string m_strRobotOne = string.Empty;
	DateTime m_savedTime, m_maxTime;
	public bool m_SingleDynamicRobotPopupScreenShowen;
	public static List<SingleDynamicRobotDetails> m_listRobotDetails = new List<SingleDynamicRobotDetails> ();

	/// <summary>
	/// Cumulative thresholds for a roll from 1 to 100. A roll at or below [0] uses the player's
	/// tier, at or below [1] tier II, at or below [2] tier III, and anything higher tier IV. With
	/// {0,0,100} every first roll falls in the tier III band.
	/// </summary>
	int[] robotOneProbability = new int[]{0,0,100};

	/// <summary>
	/// CheckDynamicRobot must run first because GetOfferPercentage prices the robot it chooses.
	/// </summary>
	SingleDynamicRobotManager(){
		CheckDynamicRobot ();
		OfferPercentage = GetOfferPercentage ();
	}

	public static SingleDynamicRobotManager Instance
	{
		get
		{
			if (m_instance == null) {
				m_instance = new SingleDynamicRobotManager ();				
			}
			return m_instance;
		}
	}

	public string RobotOne {
		get {
			return m_strRobotOne;
		}
		set {
			m_strRobotOne = value;
			CustomPlayerPref.SetString (KEY_SINGLE_DYNAMIC_ROBOT_ONE,m_strRobotOne);
		}
	}

	/// <summary>
	/// False when no eligible robot could be drawn or the saved robot is already owned.
	/// </summary>
	public bool IsPackAvailable {
		get;
		set;
	}
	public int OfferPercentage {
		get {
			return m_iOfferPercentage;
		}
		set {
			m_iOfferPercentage = value;
		}
	}

	/// <summary>
	/// m_maxTime is the midnight that starts the day after the saved time. Example: a saved time of
	/// 15:00 gives the following 00:00, and any creation after that draws a new robot. With nothing
	/// saved, the default is now, so the saved branch runs and AssignSavedDynamicRobot falls back
	/// to a new draw. The saved time is overwritten with now on every creation.
	/// </summary>
	private void CheckDynamicRobot(){

		string savedTime = CustomPlayerPref.GetString (Key_SINGLE_DYNAMIC_OFFER_TIME, DateTime.Now.ToString ());
		DateTime.TryParse (savedTime, out m_savedTime);

		m_maxTime = m_savedTime.AddDays (1).Date;
		TimeSpan diff_p0;
		diff_p0 =  new TimeSpan();
		diff_p0 = m_maxTime-DateTime.Now;
		if (diff_p0.TotalSeconds <= 0) {
			AssignNewDynamicRobot ();
		}
		else{
			AssignSavedDynamicRobot ();
		}
		CustomPlayerPref.SetString (Key_SINGLE_DYNAMIC_OFFER_TIME,DateTime.Now.ToString());

	}

	/// <summary>
	/// Returns the time left until m_maxTime; the value is negative once that time has passed.
	/// </summary>
	public TimeSpan UpdateTime(){

		return m_maxTime - DateTime.Now;
	}

	private void AssignNewDynamicRobot(){

		m_maxTime = DateTime.Now.AddDays (1).Date;

		eTierType playerTier = PlayerProgression.Instance.GetPlayerTier;

		if (playerTier == eTierType.TIER_I) {
			playerTier = eTierType.TIER_II;
		}

		RobotOne = string.Empty;

		RobotOne = GetRobotProbability(playerTier,1,robotOneProbability);

		if (RobotOne == DynamicRobotPackManager.Instance.RobotOne || RobotOne == DynamicRobotPackManager.Instance.RobotTwo) {
				RobotOne = GetRobotProbability(playerTier,1,robotOneProbability);
		}
		
		if (string.IsNullOrEmpty (RobotOne)) {
			IsPackAvailable = false;
			return;
		}
		ScheduleNotification ();
		IsPackAvailable = true;
	}

	/// <summary>
	/// Falls back to a new draw when nothing is saved. An owned robot keeps the offer hidden until
	/// the next day's draw.
	/// </summary>
	private void AssignSavedDynamicRobot(){
		RobotOne = CustomPlayerPref.GetString (KEY_SINGLE_DYNAMIC_ROBOT_ONE, string.Empty);

		if (string.IsNullOrEmpty (RobotOne)) {
			AssignNewDynamicRobot ();
		} else if (UserData.Instance.OwnedRobots.Contains(RobotOne)) {
			IsPackAvailable = false;
		} else {
			IsPackAvailable = true;
		}
	}

	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so the roll runs from min to 100.
	/// When the chosen band has no unowned robot, the method recurses with min set just past that
	/// band's threshold, which pushes the roll into later bands. With {0,0,100}, an empty tier III
	/// recurses with min 101; Range(101,101) returns 101, which lands in tier IV. An empty tier IV
	/// returns an empty string.
	/// </summary>
	private string GetRobotProbability(eTierType playerTier,int min,int[] robotProbabilty){
		string robotName = string.Empty;
		int rnd = UnityEngine.Random.Range (min, 101);
		if (rnd <= robotProbabilty [0]) {
			List<string> lowTierRobot = RobotDataReader.Instance.GetRobotsList(playerTier);
			List<string> _lowTierRobot = new List<string> ();
			for (int i = 0; i < lowTierRobot.Count; i++) {
				if (!UserData.Instance.OwnedRobots.Contains(lowTierRobot[i]) && RobotOne != lowTierRobot[i]) {
					_lowTierRobot.Add (lowTierRobot[i]);
				}
			}
			if (_lowTierRobot.Count> 0) {
				robotName = _lowTierRobot [UnityEngine.Random.Range (0, _lowTierRobot.Count)];
				return robotName;
			} else {
				robotName = GetRobotProbability (playerTier, robotProbabilty [0]+1, robotProbabilty);
			}
		}
		else if (rnd <= robotProbabilty [1]) {
			List<string> lowTierRobot = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_II);
			List<string> _lowTierRobot = new List<string> ();
			for (int i = 0; i < lowTierRobot.Count; i++) {
				if (!UserData.Instance.OwnedRobots.Contains(lowTierRobot[i])  && RobotOne != lowTierRobot[i]) {
					_lowTierRobot.Add (lowTierRobot[i]);
				}
			}
			if (_lowTierRobot.Count> 0) {
				robotName = _lowTierRobot [UnityEngine.Random.Range (0, _lowTierRobot.Count)];
				return robotName;
			} else {
				robotName = GetRobotProbability (playerTier, robotProbabilty [1]+1, robotProbabilty);
			}
		}  
		 else if (rnd <= robotProbabilty [2]) {
				List<string> lowTierRobot = RobotDataReader.Instance.GetRobotsList (eTierType.TIER_III);
				List<string> _lowTierRobot = new List<string> ();
				for (int i = 0; i < lowTierRobot.Count; i++) {
					if (!UserData.Instance.OwnedRobots.Contains(lowTierRobot[i])  && RobotOne != lowTierRobot[i]) {
						_lowTierRobot.Add (lowTierRobot[i]);
					}
				}
				if (_lowTierRobot.Count > 0) {
					robotName = _lowTierRobot [UnityEngine.Random.Range (0, _lowTierRobot.Count)];
					return robotName;
				} else {
					robotName = GetRobotProbability (playerTier, robotProbabilty [2]+1, robotProbabilty);
				}
		} else{
			List<string> lowTierRobot = RobotDataReader.Instance.GetRobotsList(eTierType.TIER_IV);
			List<string> _lowTierRobot = new List<string> ();
			for (int i = 0; i < lowTierRobot.Count; i++) {
				if (!UserData.Instance.OwnedRobots.Contains(lowTierRobot[i])  && RobotOne != lowTierRobot[i]) {
					_lowTierRobot.Add (lowTierRobot[i]);
				}
			}
			if (_lowTierRobot.Count > 0) {
				robotName = _lowTierRobot [UnityEngine.Random.Range (0, _lowTierRobot.Count)];
				return robotName;
			} else {
				return robotName;
			}
		}
		return robotName;
		}

	/// <summary>
	/// Removes any earlier reminder, then schedules one 8 hours before m_maxTime. Example: a draw
	/// at 10:00 gives a reminder at 16:00. A draw at 18:00 is already past that time, so no
	/// reminder is scheduled. The message text includes the localized robot name and the 8-hour
	/// span formatted by Utility.FormatTime.
	/// </summary>
	private void ScheduleNotification(){
		CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.single_dynamic_robot_pack);
		
		TimeSpan reminderDiff = new TimeSpan(8, 0, 0);
		DateTime reminderDateTime = m_maxTime.Subtract(reminderDiff);
		TimeSpan dt = reminderDateTime - DateTime.Now;
		
		if (dt.TotalSeconds < 0) {
			return;
		}
		DateTime r = DateTime.Now.AddSeconds(dt.TotalSeconds);
		
		int timeOut = (int)reminderDiff.TotalSeconds;
		
		string strStartScheduledNotification = string.Format (MenuBaseScreen.GetTextByTextID ("single_dynamic_local_notification"), MenuBaseScreen.GetTextByTextID("robot_name_"+RobotOne), Utility.FormatTime (timeOut));
		
		CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.single_dynamic_robot_pack, strStartScheduledNotification, r, "ironkill_notification_sound", 1, "noimage", true);
	}

	/// <summary>
	/// Returns 0 for an empty name without building a RobotInfo.
	/// </summary>
	private int GetRobotPriceInGems(string robotName)
	{
		if (string.IsNullOrEmpty (robotName)) {
			return 0;
		}

		RobotInfo robotinfo = new RobotInfo (robotName);
		return robotinfo.Price.Gems;
	}

	/// <summary>
	/// p/100 is integer division, so the price is truncated to hundreds before the float step. The
	/// result is 100 × (1 − 10/(p/100)). Example: 5000 gems gives one = 50, 10/50 = 0.2 and 80. A
	/// price of 2000 gives 50, and 1000 gives 0.
	/// </summary>
	private int GetOfferPercentage(){

		int fullprice = GetRobotPriceInGems (RobotOne);
		int p = fullprice;
		float one = p/100;
		int g = (int)(100*(1-(10/one)));
		return g;
	}
	#endregion SingleDynamicRobot
}
