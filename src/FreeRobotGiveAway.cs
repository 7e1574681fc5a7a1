using UnityEngine;
using System;

/// <summary>
/// Lazily created singleton that picks the first candidate robot the player neither owns nor has
/// bought, and remembers it.
/// </summary>
public class FreeRobotGiveAway {
	
	const string Key_giveAwayRobotName = "k_GiveAwayRobotName";
	private static FreeRobotGiveAway m_instance;
	
	private bool						m_isFreeRobotGiveAwayFeatureAvailable;
	private string						m_giveAwayRobotName	= string.Empty;
	private string[]					m_giveAwayRobots	= {"sumoistnoodle", "sandman", "bayonetpete"};
	
	private FreeRobotGiveAway()
	{
		_ReadData();
	}

	private void _ReadData()
	{
		m_giveAwayRobotName		= CustomPlayerPref.GetString(Key_giveAwayRobotName, m_giveAwayRobotName);
	}

	/// <summary>
	/// Players who have completed a Facebook login never get the giveaway. A player with no robots
	/// always does, even before a robot name is picked.
	/// </summary>
	private bool CheckGiveAwayAvailability()
	{
		if(FreeGemsManager.Instance.FacebookFirstTimeLoginDone)
		{
			m_isFreeRobotGiveAwayFeatureAvailable =  false;
			return m_isFreeRobotGiveAwayFeatureAvailable;
		}

		if(UserData.Instance.OwnedRobots.Count > 0)
		{
			// This call may change the chosen name in memory, but the name is persisted only
			// through the GiveAwayRobotName setter.
			string robotName = SetGiveAwayRobot();		

			if(string.IsNullOrEmpty(robotName))
			{
				m_isFreeRobotGiveAwayFeatureAvailable = false;
			}
			else
			{
				m_isFreeRobotGiveAwayFeatureAvailable = true;
			}
		}
		else
		{
			m_isFreeRobotGiveAwayFeatureAvailable = true;
		}

		return m_isFreeRobotGiveAwayFeatureAvailable;
	}
	
	private string SetGiveAwayRobot()
	{
		// Once a name is stored it is never swapped for another candidate. If the player then owns
		// that robot, the name is cleared and the list is scanned again on the next check.
		if(!string.IsNullOrEmpty(m_giveAwayRobotName))
		{
			if(!UserData.Instance.OwnedRobots.Contains(m_giveAwayRobotName) && !UserData.Instance.IsRobotInBoughtList(m_giveAwayRobotName))
			{
				return m_giveAwayRobotName;
			}
		}
		else
		{
			for(int i=0; i < m_giveAwayRobots.Length; i++)
			{
				if(!UserData.Instance.OwnedRobots.Contains(m_giveAwayRobots[i]) && !UserData.Instance.IsRobotInBoughtList(m_giveAwayRobots[i])) // Current player is not owning the Robot for giveAway of Free Robot
				{
					m_giveAwayRobotName			= m_giveAwayRobots[i];
					return m_giveAwayRobotName;
				}
			}
		}

		m_giveAwayRobotName		= string.Empty;
		return m_giveAwayRobotName;
	}

	public static FreeRobotGiveAway Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new FreeRobotGiveAway ();
			}
			
			return m_instance;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="FreeRobotGiveAway"/> is free robot give away feature available.
	/// </summary>
	/// <value><c>true</c> if is free robot give away feature available; otherwise, <c>false</c>.</value>
	public bool IsFreeRobotGiveAwayFeatureAvailable
	{
		// Every read re-runs the check, so the value set through the setter is overwritten before
		// it can be read.
		get
		{
			return CheckGiveAwayAvailability();
		}
		
		set
		{
			m_isFreeRobotGiveAwayFeatureAvailable = value;
		}
	}

	/// <summary>
	/// Gets or sets the name of the give away robot.
	/// </summary>
	/// <value>The name of the give away robot.</value>
	public string GiveAwayRobotName
	{
		get
		{
			return m_giveAwayRobotName;
		}
		
		set
		{
			m_giveAwayRobotName = value;
			CustomPlayerPref.SetString(Key_giveAwayRobotName, m_giveAwayRobotName);
		}
	}
}
