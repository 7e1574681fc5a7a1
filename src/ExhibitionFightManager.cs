using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;

/// <summary>
/// Lazily created singleton managing a timed exhibition fight between two robots chosen from the
/// exhibition data file, with rewards derived from the player's current map level.
/// </summary>
public class ExhibitionFightManager {

	#region Constants

	private const string Key_exhibitionFightAvailable = "ExhibitionFightAvailable";
	private const string Key_nextExhibitionTime = "NextExhibitionTime";
	private const string Key_exhibitionFightPlayerRobot = "ExhibitionFightPlayerRobot";
	private const string Key_exhibitionFightOpponentRobot = "ExhibitionFightOpponentRobot";

	#endregion

	#region Variables

	private static ExhibitionFightManager m_instance;

	private bool m_exhibitionFightAvailable = true;

	private string m_exhibitionPlayerRobotName = string.Empty;
	private string m_exhibitoinOpponentRobotName = string.Empty;

	//CSV data
	private List<ExhibitionRobotData> m_list_exhibitionRobots = new List<ExhibitionRobotData>();
	//both robots
	private ExhibitionRobotData m_erd_PlayerRobo;
	private ExhibitionRobotData m_erd_opponent;

	//exhibition fight reward
	private static int m_winReward;
	private static int m_loseReward;

	#endregion

	#region Getters&Setters

	public static ExhibitionFightManager Instance
	{
		get
		{
			if(m_instance == null)
			{
				m_instance = new ExhibitionFightManager();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="ExhibitionFightManager"/> is exhibition fight available.
	/// </summary>
	/// <value><c>true</c> if is exhibition fight available; otherwise, <c>false</c>.</value>
	public bool IsExhibitionFightAvailable
	{
		get
		{
			// Reading availability first re-checks the stored next-fight time, which may re-enable
			// the fight.
			_CheckExhibitionAvailability();
			return m_exhibitionFightAvailable;
		}
		set
		{
			m_exhibitionFightAvailable = value;
			CustomPlayerPref.SetInt(Key_exhibitionFightAvailable, m_exhibitionFightAvailable?1:0);
		}
	}

	/// <summary>
	/// Gets or sets the name of the exhibition player robot.
	/// </summary>
	/// <value>The name of the exhibition player robot.</value>
	public string ExhibitionPlayerRobotName
	{
		get
		{
			if(string.IsNullOrEmpty(m_exhibitionPlayerRobotName))
			{
				_SetData();
			}
			return m_exhibitionPlayerRobotName;
		}
		set
		{
			m_exhibitionPlayerRobotName = value;
			CustomPlayerPref.SetString(Key_exhibitionFightPlayerRobot, m_exhibitionPlayerRobotName);
		}
	}

	/// <summary>
	/// Gets or sets the name of the exhibition opponent robot.
	/// </summary>
	/// <value>The name of the exhibition opponent robot.</value>
	public string ExhibitionOpponentRobotName
	{
		get
		{
			if(string.IsNullOrEmpty(m_exhibitoinOpponentRobotName))
			{
				_SetData();
			}
			return m_exhibitoinOpponentRobotName;
		}
		set
		{
			m_exhibitoinOpponentRobotName = value;
			CustomPlayerPref.SetString(Key_exhibitionFightOpponentRobot, m_exhibitoinOpponentRobotName);
		}
	}

	/// <summary>
	/// Gets the exhibition player robot.
	/// </summary>
	/// <value>The exhibition player robot.</value>
	public RobotInfo ExhibitionPlayerRobot
	{
		get
		{
			if(!string.IsNullOrEmpty(ExhibitionPlayerRobotName))
			{
				RobotInfo robot = new RobotInfo(m_erd_PlayerRobo.Name,m_erd_PlayerRobo.PlayerHealth,m_erd_PlayerRobo.PlayerLight,m_erd_PlayerRobo.PlayerHeavy,m_erd_PlayerRobo.PlayerCriticalHit,
				                                m_erd_PlayerRobo.PlayerSpeed,m_erd_PlayerRobo.PlayerRevengeDamage);
				return robot;
			}
			return null;
		}
	}

	/// <summary>
	/// Gets the exhibition opponent robot.
	/// </summary>
	/// <value>The exhibition opponent robot.</value>
	public RobotInfo ExhibitionOpponentRobot
	{
		get
		{
			if(!string.IsNullOrEmpty(ExhibitionOpponentRobotName))
			{
				RobotInfo robot = new RobotInfo(m_erd_opponent.Name,m_erd_opponent.OpponentHealth,m_erd_opponent.OpponentLight,m_erd_opponent.OpponentHeavy,
				                                m_erd_opponent.OpponentCriticalHit,m_erd_opponent.OpponentSpeed,m_erd_opponent.OpponentRevengeDamage);

				return robot;
			}
			return null;
		}
	}

	/// <summary>
	/// Gets the win reward.
	/// 1) If win then player gets 3 times of replay gold.
	/// 2) If lose player gets 0.75 times of lose gold.
	/// </summary>
	/// <value>The win reward.</value>
    public static int WinReward
    {
        get
        {
		    //if win then player gets 3 times of replay gold
            m_winReward = Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].ReplayReward * 3);
            return m_winReward;
        }
    }
    
	/// <summary>
	/// Gets the lose reward.
	/// </summary>
	/// <value>The lose reward.</value>
    public static int LoseReward
    {
        get
        {
		    //if lose then player gets 0.75 times of lose gold
            m_loseReward = Convert.ToInt32(MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].LoseReward * 0.75f);
			return m_loseReward;
        }
    }

	#endregion

	private ExhibitionFightManager()
	{
		_ReadData();
	}

	/// <summary>
	/// Creates the data from file.
	/// </summary>
	private void _CreateDataFromFile()
	{
		//clear exhibition fight robot list from memory
		m_list_exhibitionRobots.Clear();

		//read data from file
		TextAsset levelData = (TextAsset)Resources.Load("data/exhibition_mode/exhibition");
		
		//split robots
		string[] records = levelData.text.Split(new char[]{'\n'});

		//go through all robots
		foreach (string currRecord in records) {
			
			//ignore comments
			if (currRecord.Trim().Contains("#") || string.IsNullOrEmpty(currRecord.Trim())) {
				continue;
			}
			
			//split tokens of a record
			string[] tokens = currRecord.Split (new char[] { ',' });
			
			//get all data
			string name = tokens [0];
			eGenerationType gen = (eGenerationType)(int.Parse (tokens [1].Trim ()));
			eGenCategoryType category = (eGenCategoryType)(int.Parse (tokens [2].Trim ()));

			float PlayerHealth = float.Parse (tokens [3].Trim (), CultureInfo.InvariantCulture);
			float PlayerLight = float.Parse (tokens [4].Trim (), CultureInfo.InvariantCulture);
			float PlayerHeavy = float.Parse (tokens [5].Trim (), CultureInfo.InvariantCulture);
			float PlayerCriticalHit = float.Parse (tokens [6].Trim (), CultureInfo.InvariantCulture);
			float PlayerSpeed = float.Parse (tokens [7].Trim (), CultureInfo.InvariantCulture);
			float PlayerRevengeDamage = float.Parse (tokens [8].Trim (), CultureInfo.InvariantCulture);

			float OpponentHealth = float.Parse (tokens [9].Trim (), CultureInfo.InvariantCulture);
			float OpponentLight = float.Parse (tokens [10].Trim (), CultureInfo.InvariantCulture);
			float OpponentHeavy = float.Parse (tokens [11].Trim (), CultureInfo.InvariantCulture);
			float OpponentCriticalHit = float.Parse (tokens [12].Trim (), CultureInfo.InvariantCulture);
			float OpponentSpeed = float.Parse (tokens [13].Trim (), CultureInfo.InvariantCulture);
			float OpponentRevengeDamage = float.Parse (tokens [14].Trim (), CultureInfo.InvariantCulture);

			int Health_Buy_Price = int.Parse (tokens [15].Trim ());

			//create a erd
			ExhibitionRobotData erd = new ExhibitionRobotData (name, gen, category, 
                   PlayerHealth, PlayerLight, PlayerHeavy, PlayerCriticalHit, PlayerSpeed, PlayerRevengeDamage, 
                   OpponentHealth, OpponentLight, OpponentHeavy, OpponentCriticalHit, OpponentSpeed, OpponentRevengeDamage,
                   Health_Buy_Price);

			//add erd to the list
			m_list_exhibitionRobots.Add(erd);
		}
	}

	/// <summary>
	/// Sets the data related to exhibition fights.
	/// </summary>
	private void _ReadData()
	{
		//update exhibition fights status
		m_exhibitionFightAvailable = CustomPlayerPref.GetInt(Key_exhibitionFightAvailable,1) ==1?true:false;
		m_exhibitionPlayerRobotName = CustomPlayerPref.GetString(Key_exhibitionFightPlayerRobot, m_exhibitionPlayerRobotName);
		m_exhibitoinOpponentRobotName = CustomPlayerPref.GetString(Key_exhibitionFightOpponentRobot, m_exhibitoinOpponentRobotName);
		
		//check exhibition fight availability
		_CheckExhibitionAvailability();
	}

	/// <summary>
	/// Sets the next exhibition fight time.
	/// </summary>
	private void _SetNextExhibitionFightTime()
	{
		CustomPlayerPref.SetString(Key_nextExhibitionTime,ExhibitionTimeSlots.Instance.GetNextExhibitionFightTime(DateTime.Now).ToBinary().ToString());
	}


	/// <summary>
	/// Sets the status for exhibition fight.
	/// </summary>
	private void _CheckExhibitionAvailability()
	{
		if(CustomPlayerPref.HasKey(Key_nextExhibitionTime))
		{
			// The time is stored as DateTime.ToBinary text, so it round-trips including its kind.
			long temp = Convert.ToInt64( CustomPlayerPref.GetString(Key_nextExhibitionTime,"0"));
			DateTime dateTime = DateTime.FromBinary(temp);
			
			//set the status for exhibition fight by calculating time
			if(dateTime.Subtract(DateTime.Now).TotalSeconds <0)
			{
				EnableExhibitionFight();
			}
			_SetData();
		}
		else
		{
			// With no stored time, today's midnight is saved, so the fight is available
			// immediately.
			CustomPlayerPref.SetString(Key_nextExhibitionTime,DateTime.Now.Date.Add(new TimeSpan(0,0,0)).ToBinary().ToString());
			
			//enable exhibition fight if no next time was stored yet
			EnableExhibitionFight();
		}
	}

	private void _SetData()
	{
		//create a data structure from csv
		_CreateDataFromFile();

		//check if either of the player name or opponent name and is empty then select a random robots
		if(m_exhibitionPlayerRobotName == string.Empty || m_exhibitoinOpponentRobotName == string.Empty)
		{
			SelectPlayerRobot();
			SelectOpponentRobot();
		}
		else
		{
			SetPreviouslySelectedPlayerRobots();
		}
	}

	private void SetPreviouslySelectedPlayerRobots(){
		// Matches saved names against freshly parsed data; returns null if a saved robot no longer
		// exists in the file.
		m_erd_PlayerRobo = m_list_exhibitionRobots.Where(robot => robot.Name == ExhibitionPlayerRobotName).FirstOrDefault();

		m_erd_opponent = m_list_exhibitionRobots.Where (robot => robot.Name == ExhibitionOpponentRobotName).FirstOrDefault ();
	}

	private void SelectPlayerRobot()
	{
		//select a robot to player
		m_erd_PlayerRobo =  m_list_exhibitionRobots
							//g ==> GUID
							.OrderBy(emp=>Guid.NewGuid())
							.Select(robot=>robot).FirstOrDefault();
		
		//store the name of the robot
		ExhibitionPlayerRobotName = m_erd_PlayerRobo.Name;
	}

	private void SelectOpponentRobot()
	{	
		//select an opponent to player
		m_erd_opponent = m_list_exhibitionRobots
							//g ==> GUID
							.OrderBy(emp=>Guid.NewGuid())
							//if generation is equal and enemy's category is less then or equal to player's category :)
							.Where(robot=>robot.Name != m_erd_PlayerRobo.Name && robot.Generation == m_erd_PlayerRobo.Generation && robot.Category <= m_erd_PlayerRobo.Category).FirstOrDefault();
		
		//store the name of the robot
		ExhibitionOpponentRobotName = m_erd_opponent.Name;
	}
	
	/// <summary>
	/// Sets the next exhibition fight time.
	/// </summary>
	public void SetNextExhibitionFightTime()
	{
		_SetNextExhibitionFightTime();
	}

	public void EnableExhibitionFight()
	{
		IsExhibitionFightAvailable = true;
	}

	/// <summary>
	/// Clearing the names forces a new random pair the next time either name is read.
	/// </summary>
	public void DisableExhibitionFight()
	{
		IsExhibitionFightAvailable = false;
		ExhibitionPlayerRobotName = string.Empty;
		ExhibitionOpponentRobotName = string.Empty;
	}
}
