/*
 * Runs an automated playthrough of the game's progression, started from a UI button. A coroutine
 * keeps taking on the current league map node, and judges each fight by comparing robot ratings
 * rather than playing it. Wins grant the usual gold, gem, star and boss rewards. When a fight is
 * too hard, the robot buys its cheapest stat upgrade or research card; when the node needs another
 * robot generation, it buys or is granted one. If neither works, it falls back to restriction and
 * event fights, or ends the session. Each step becomes one row in a CSV file under the persistent
 * data path, opened on first write and closed when the run ends.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System.Linq;
using System.Text;
using System;

public class Simulation : MonoBehaviour 
{
	/// <summary>
	/// Created by SaveDataInFile on the first logged row and released by CloseFile; it is null
	/// between runs.
	/// </summary>
	FileStream csvFile;
	/// <summary>
	/// Row number for the CSV log, raised once per LogEventData call. Nothing resets it, so a
	/// second run in the same session keeps counting on from the first.
	/// </summary>
	int srno;

	/// <summary>
	/// Generation the current league opponent needs. SimulateLeagueFight sets it when the
	/// generations differ, and BuyRobot reads it to choose which robot to grant or buy.
	/// </summary>
	eGenerationType robotRequiredGenType = eGenerationType.NONE;
	/// <summary>
	/// Outcome of one simulated league fight; the switch in Simulate branches on it.
	/// </summary>
	enum eLeagueFightStatus
	{
		Success,
		Difficulty,
		DiffrenetRobot
	}

	/// <summary>
	/// Defaults used when the matching input field is empty. The run stops after this many league
	/// wins, a session ends after this many counted fights, and a day holds this many sessions.
	/// </summary>
	int simulateTo = 15;
	int fightCountInSession = 5;
	int sessionPerDay = 1;

	/// <summary>
	/// Start loads the fight counters from CustomPlayerPref. SimulateDelegate then clears the prefs
	/// but leaves these fields alone, so loaded counts carry into the run. sessionCount is the
	/// 1-based session within the current day; dayCount starts at 0.
	/// </summary>
	int sessionCount;
	int dayCount;
	int leagueFightCount;
	int eventFightCount;
	int restrictionFightCount;
	int exhibitionFightCount;
	RestrictionModeManager m_restrictionManager;

	/// <summary>
	/// SimulateDelegate copies these two from toggles. No code here changes the three gem-delivery
	/// flags from false, so every purchase is delivered at once without spending gems.
	/// </summary>
	bool collectDailyReward = true;
	bool useRestrictionFightRewardRobot = true;

	bool useGemsForRobotDelivery = false;
	bool useGemsForRobotUpgradeDilivery = false;
	bool useGemsForResearchDilivery = false;

	Button simulateButton;
	InputField leagueNumField;
	InputField fightInSessionField;
	InputField sessionPerDayField;
	Toggle useProRobotToggle;
	Toggle collectDailyRewardToggle;

	/// <summary>
	/// Per-generation free-robot options read by BuyRobot. If either flag of a pair is on, that
	/// generation's robot is granted without gold; the pro flag adds the "_se" suffix to the name.
	/// </summary>
	bool t2robot = false;
	bool t2prorobot = false;
	bool t3robot = false;
	bool t3prorobot = false;
	bool t4robot = false;
	bool t4prorobot = false;

	Toggle t2robotToggle;
	Toggle t2prorobotToggle;
	Toggle t3robotToggle;
	Toggle t3prorobotToggle;
	Toggle t4robotToggle;
	Toggle t4prorobotToggle;

	/// <summary>
	/// Caches the UI controls and the restriction manager by GameObject name. If any name is
	/// missing, GameObject.Find returns null and the GetComponent call throws.
	/// </summary>
	void Start()
	{
		simulateButton = GameObject.Find("SimulateButton").GetComponent<Button>();
		leagueNumField = GameObject.Find ("MaxLeagueNum").GetComponent<InputField>();
		fightInSessionField = GameObject.Find ("SessionFightCount").GetComponent<InputField>();
		sessionPerDayField = GameObject.Find ("SessionPerDay").GetComponent<InputField>();
		collectDailyRewardToggle = GameObject.Find ("CollectDailyReward").GetComponent<Toggle>();
		useProRobotToggle = GameObject.Find ("UseProRobot").GetComponent<Toggle>();

		t2robotToggle = GameObject.Find ("T2FreeRobot").GetComponent<Toggle>();
		t2prorobotToggle = GameObject.Find ("T2FreeProRobot").GetComponent<Toggle>();
		t3robotToggle = GameObject.Find ("T3FreeRobot").GetComponent<Toggle>();
		t3prorobotToggle = GameObject.Find ("T3FreeProRobot").GetComponent<Toggle>();
		t4robotToggle = GameObject.Find ("T4FreeRobot").GetComponent<Toggle>();
		t4prorobotToggle = GameObject.Find ("T4FreeProRobot").GetComponent<Toggle>();

		sessionCount = CustomPlayerPref.GetInt("sessionCount",0);
		leagueFightCount = CustomPlayerPref.GetInt("leagueFightCount",0);
		restrictionFightCount = CustomPlayerPref.GetInt("restrictionFightCount",0);
		eventFightCount = CustomPlayerPref.GetInt("eventFightCount",0);
		exhibitionFightCount = CustomPlayerPref.GetInt("exhibitionFightCount",0);

		m_restrictionManager = GameObject.Find ("RestrictionManager").GetComponent<RestrictionModeManager>();
	}

	void Update()
	{
	}

	/// <summary>
	/// Button handler that reads the settings and starts the run. An empty field keeps the previous
	/// value. Non-numeric text makes Convert.ToInt32 throw before the button is disabled, so the
	/// button stays usable. Disabling the button keeps a second Simulate coroutine from starting
	/// while one is running.
	/// </summary>
	public void SimulateDelegate()
	{
		if(!string.IsNullOrEmpty(leagueNumField.text))
		{
			simulateTo = Convert.ToInt32(leagueNumField.text);
		}

		if(!string.IsNullOrEmpty(fightInSessionField.text))
		{
			fightCountInSession = Convert.ToInt32(fightInSessionField.text);
		}

		if(!string.IsNullOrEmpty(sessionPerDayField.text))
		{
			sessionPerDay = Convert.ToInt32(sessionPerDayField.text);
		}

		collectDailyReward = collectDailyRewardToggle.isOn;
		useRestrictionFightRewardRobot = useProRobotToggle.isOn;

		t2robot = t2robotToggle.isOn;
		t2prorobot = t2prorobotToggle.isOn;
		t3robot = t3robotToggle.isOn;
		t3prorobot = t3prorobotToggle.isOn;
		t4robot = t4robotToggle.isOn;
		t4prorobot = t4prorobotToggle.isOn;

		simulateButton.interactable = false;
		// Clears CustomPlayerPref before the run. This happens after Start has already loaded the
		// counters from it.
		CustomPlayerPref.DeleteAll();
		StartCoroutine(Simulate());
	}

	/// <summary>
	/// Main loop: one fight attempt per frame until leagueFightCount reaches simulateTo. fightCount
	/// counts the wins in the current session. Restriction and event wins count toward it too, but
	/// a successful upgrade or robot purchase does not. The loop has no other exit, so it keeps
	/// running as long as no league fight is won.
	/// </summary>
	IEnumerator Simulate()
	{
		bool flag = true;

		// Marks the player NPC intro as shown and saves the tutorial stage as complete before any
		// purchase or fight is simulated.
		NPCManager.doneShowingPlayerNPC = true;
		FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.COMPLETE_STAGE;
		FTUE.Instance.SaveCurrentFTUEStage();

		//Buy first robot
		BuyFirstRobot();

		int fightCount = 0;

		// Opens the first session before any fight, which grants the day-0 daily reward and one
		// exhibition win.
		StartNewSession();

		while(leagueFightCount < simulateTo)
		{
			eLeagueFightStatus status = SimulateLeagueFight();
			switch(status)
			{
			case eLeagueFightStatus.Success:
				{
					fightCount ++;
					flag = true;
				}
				break;

			// Too hard: spend gold on an upgrade first, and try the same node again next frame. If
			// nothing could be bought, try a restriction fight, then an event fight. If neither is
			// won, end the session; the exhibition gold and any daily reward it grants give the
			// next attempts more to spend.
			case eLeagueFightStatus.Difficulty:
				{
					flag = UpgradePlayerRobot();
					if(!flag)
					{
						if(SimulateRestrictionFight())
						{
							fightCount ++;
						}
						else if(SimulateFactionFight())
						{
							fightCount ++;
						}
						else
						{
							fightCount = 0;
							StartNewSession();
						}
					}
				}
				break;

			// Wrong generation: get a robot of the needed generation. On success, the week's
			// events are read again for the newly selected robot. On failure, the same fallback
			// chain as the Difficulty case runs.
			case eLeagueFightStatus.DiffrenetRobot:
				{
					flag = BuyRobot();
					if(flag)
					{
						EventManager.Instance.ReadWeekDaysEvents();
					}
					else
					{
						if(SimulateRestrictionFight())
						{
							fightCount ++;
						}
						else if(SimulateFactionFight())
						{
							fightCount ++;
						}
						else
						{
							fightCount = 0;
							StartNewSession();
						}
					}
				}
				break;
			}

			// Example: with fightCountInSession 5, the fifth counted win in a session resets the
			// count and starts a new session.
			if(fightCount == fightCountInSession)
			{
				fightCount = 0;
				StartNewSession();
			}

			// Yields once per attempt, so a long run is spread over frames instead of blocking one
			// frame.
			yield return new WaitForEndOfFrame();
		}

		// Stores the final counters under the same keys that Start reads.
		CustomPlayerPref.SetInt("sessionCount",sessionCount);
		CustomPlayerPref.SetInt("leagueFightCount",leagueFightCount);
		CustomPlayerPref.SetInt("restrictionFightCount",restrictionFightCount);
		CustomPlayerPref.SetInt("eventFightCount",eventFightCount);
		CustomPlayerPref.SetInt("exhibitionFightCount",exhibitionFightCount);

		// The total includes exhibition fights, and StartNewSession adds exactly one of those per
		// session.
		int totalFight = leagueFightCount + restrictionFightCount + eventFightCount + exhibitionFightCount;
		LogEventData("Summary","Day " + dayCount + " Session Count : " + sessionCount + " - Total Fights : " + totalFight + " - Total League Fight : " + leagueFightCount + " - Total Restriction Fight : " + restrictionFightCount + " - Total Event Fight : " + eventFightCount + " - Total Exhibition Fight : " + exhibitionFightCount);

		simulateButton.interactable = true;

		// Closing the stream writes out the buffered rows; the next run then creates a fresh file.
		CloseFile();
	}

	/// <summary>
	/// Moves on to the next session, rolling over to a new day once sessionPerDay is exceeded.
	/// Example with sessionPerDay 2: successive calls give (day 0, session 1), (0, 2), (1, 1), (1,
	/// 2), (2, 1). The first call and each rollover count as a new day.
	/// </summary>
	void StartNewSession()
	{
		sessionCount ++;

		bool newDay = false;
		if(sessionCount > sessionPerDay)
		{
			dayCount++;
			sessionCount = 1;
			newDay = true;
		}
		// This row is written before the daily and exhibition rewards below, so its balances are
		// the ones before the rewards.
		LogEventData("##### New Session","Day : " + dayCount + " Session : " + sessionCount );

		// The very first session does not pass the rollover branch, so it is marked as a new day
		// here to grant day 0's reward and events.
		if(dayCount == 0 && sessionCount == 1)
		{
			newDay = true;
		}

		if(newDay)
		{
			// The daily reward cycles weekly. Example: dayCount 13 gives index 6, the random
			// reward slot in GiveDailyReward.
			int day = dayCount % 7;
			if(collectDailyReward)
			{
				GiveDailyReward(day);
			}

			//Refresh Events
			CustomPlayerPref.SetInt("EventAssigned",0);
			EventManager.Instance.CurrentEventFightLevel = 1;
			EventManager.Instance.ReadWeekDaysEvents();
		}

		// Each session also counts one exhibition win with its fixed gold reward, and no rating
		// check.
		UserData.Instance.BalanceCurrency.AddGold(ExhibitionFightManager.WinReward);
		exhibitionFightCount ++;

		LogEventData("Exhibition Fight","");
	}

	/// <summary>
	/// Grants the reward for weekday index 0–6. Indices 0–5 pay gold parsed from that day's entry
	/// in dailyDataList. Index 6 draws a random reward: gems, a research card or a robot are
	/// granted, while any other drawn type grants nothing here but is still logged. A non-numeric
	/// reward string makes int.Parse throw.
	/// </summary>
	void GiveDailyReward(int day)
	{
		string currReward;
		eDailyReward dailyRewardType;

		if(day == 6)
		{
			DailyRewardManager.Instance.GetRandomReward(out dailyRewardType , out currReward);

			switch(dailyRewardType)
			{
			case eDailyReward.GEMS:
				{
					UserData.Instance.BalanceCurrency.AddGems(int.Parse(currReward));
				}
				break;
			case eDailyReward.RESEARCH_CARD:
				{
					SupportCardManager.Instance.OwnCardInRealMoney(currReward);
				}
				break;
			case eDailyReward.ROBOT:
				{
					UserData.Instance.OwnRobotInRealMoney(currReward,false);
				}
				break;
			}
		}
		else
		{
			dailyRewardType = eDailyReward.GOLD;
			currReward = DailyRewardManager.Instance.DailyRewardDataObject.dailyDataList[day].reward;
			UserData.Instance.BalanceCurrency.AddGold(int.Parse(currReward));
		}

		LogEventData("Daily Reward " + day, dailyRewardType.ToString());
	}

	/// <summary>
	/// Tries the next restriction fight for the selected robot. It returns true only when the fight
	/// rates EASY or MEDIUM and is won. HARD or EXTREME returns false and changes nothing. A robot
	/// with no restriction condition also returns false.
	/// </summary>
	bool SimulateRestrictionFight()
	{
		bool flag = false;
		//Load Restriction Condition
		m_restrictionManager.UnlockRobotFights();

		//Selected Robot in Restriction mode
		int index = m_restrictionManager.ConditionList.FindIndex( delegate(RestrictionCondition d) 
		{
			return d.RobotName == UserData.Instance.SelectedRobotName;
		});

		if(index < 0)
		{
			return flag;
		}

		// Must be set before ReadDataFromFile, which builds its resource path from this index.
		// Index 0 reads "restricted_fight_1".
		Globals.SelectedRestrictionFight = index;

		//sim
		int currFightNo = m_restrictionManager.GetCurrentFightNumber(index);
		// A robot's restriction track holds fight numbers 0–19; from 20 on, only a completion row
		// is logged and false is returned.
		if(currFightNo < 20)
		{
			MapData currMapData = m_restrictionManager.FightsDataList[index].NodeFightsData[currFightNo];
			RobotInfo opponentInfo = new RobotInfo(currMapData.OpponentRobotName, currMapData.Health, currMapData.LightDamage, currMapData.HeavyDamage, currMapData.CriticalHit, currMapData.Speed, currMapData.RevengeDamage);
			eDifficulty currDifficulty = CheckDifficulty(UserData.Instance.SelectedRobot, opponentInfo);
			if(currDifficulty == eDifficulty.EASY)
			{
				//reward
				UserData.Instance.BalanceCurrency.AddGold (currMapData.FightWinReward);
				// The fight number is saved first and then read back, so the block check uses the
				// updated number. Example: if it reads back 10, block 2 of the reward file is
				// paid.
				m_restrictionManager.SaveCurrentFightNumber(index);

				//Get Fight Rewards
				int currFightNum = m_restrictionManager.GetCurrentFightNumber(index);
				if(currFightNum % 5 == 0)
				{
					currFightNum /= 5;
					ReadDataFromFile(eFightCategory.RESTRICTION_FIGHT, currFightNum);
				}
				flag = true;
				// Only used to log the fight as 1-based.
				currFightNo++;
				restrictionFightCount++;
				LogEventData("Restriction Fight",UserData.Instance.SelectedRobotName + currFightNo + " : " + currDifficulty.ToString());
			}
			else if(currDifficulty == eDifficulty.MEDIUM)
			{
				//reward
				UserData.Instance.BalanceCurrency.AddGold (currMapData.FightWinReward);
				m_restrictionManager.SaveCurrentFightNumber(index);

				//Get Fight Rewards
				int currFightNum = m_restrictionManager.GetCurrentFightNumber(index);
				if(currFightNum % 5 == 0)
				{
					currFightNum /= 5;
					ReadDataFromFile(eFightCategory.RESTRICTION_FIGHT, currFightNum);
				}
				flag = true;
				currFightNo++;
				restrictionFightCount++;
				LogEventData("Restriction Fight",UserData.Instance.SelectedRobotName + currFightNo + " : " + currDifficulty.ToString());
			}
		}
		else
		{
			LogEventData("*****Restriction Fight Completed","Restriction Fight Completed for " + UserData.Instance.SelectedRobotName);
		}

		return flag;									
	}

	/// <summary>
	/// Tries the current event fight, first asking EventManager to assign the day's events if none
	/// are assigned yet. It returns true only on an EASY or MEDIUM win. Otherwise, including when
	/// every event fight is done, it returns false.
	/// </summary>
	bool SimulateFactionFight()
	{
		bool flag = false;
		//Get Event Assigned
		if(!EventManager.Instance.IsEventAssigned)
		{
			EventManager.Instance.ReadWeekDaysEvents();
		}

		if(EventManager.Instance.IsEventAssigned)
		{
			if(!EventManager.Instance.IsAllFightCompletes)
			{
				// CurrentEventFightLevel is 1-based, while the event data list is 0-based.
				int currFightNo = EventManager.Instance.CurrentEventFightLevel - 1;
				RobotInfo opponentInfo = new RobotInfo(EventManager.Instance.CurrentEventDataList[currFightNo].OpponentRobotName, EventManager.Instance.CurrentEventDataList[currFightNo].Health,
				                                       EventManager.Instance.CurrentEventDataList[currFightNo].LightDamage, EventManager.Instance.CurrentEventDataList[currFightNo].HeavyDamage,
				                                       EventManager.Instance.CurrentEventDataList[currFightNo].CriticalHit, EventManager.Instance.CurrentEventDataList[currFightNo].Speed,
				                                       EventManager.Instance.CurrentEventDataList[currFightNo].RevengeDamage);
				
				eDifficulty currDifficulty = CheckDifficulty(UserData.Instance.SelectedRobot, opponentInfo);
				if(currDifficulty == eDifficulty.EASY)
				{
					//Reward
					//Increase Level event by 1
					EventManager.Instance.CurrentEventFightLevel++;
					
					//Reward
					UserData.Instance.BalanceCurrency.AddGold (EventManager.Instance.CurrentEventDataList[currFightNo].FightWinReward);
					
					//Get Fight Rewards
					if(EventManager.Instance.CurrentEventFightLevel % 5 == 0)
					{
						int currFightNum = EventManager.Instance.CurrentEventFightLevel/5;
						ReadDataFromFile(eFightCategory.EVENT_FIGHT,currFightNum);
					}
					
					flag = true;
					currFightNo++;
					eventFightCount++;
					LogEventData("Event Fight",currFightNo + " : " + currDifficulty.ToString());
				}
				else if(currDifficulty == eDifficulty.MEDIUM)
				{
					//Reward
					//Increase Level event by 1
					EventManager.Instance.CurrentEventFightLevel++;
					
					//Reward
					UserData.Instance.BalanceCurrency.AddGold (EventManager.Instance.CurrentEventDataList[currFightNo].FightWinReward);
					
					//Get Fight Rewards
					if(EventManager.Instance.CurrentEventFightLevel % 5 == 0)
					{
						int currFightNum = EventManager.Instance.CurrentEventFightLevel/5;
						ReadDataFromFile(eFightCategory.EVENT_FIGHT,currFightNum);
					}
					
					flag = true;
					currFightNo++;
					eventFightCount++;
					LogEventData("Event Fight",currFightNo + " : " + currDifficulty.ToString());
				}
			}
			else
			{
				LogEventData("-----Event Fight Completed","");
			}
		}

		return flag;							
	}

	/// <summary>
	/// Pays the milestone reward for one block of a fight category's data file, loaded from
	/// Resources. Lines containing '#' anywhere, and blank lines, are skipped. Every other line
	/// needs an integer first column, or int.Parse throws before a match is found. On the matching
	/// line, column 3 holds the reward type and column 4 the amount, and the line must have at
	/// least seven columns. If no line matches, the type stays empty and nothing is paid. A missing
	/// asset makes contents null and the next line throws.
	/// </summary>
	void ReadDataFromFile(eFightCategory cat, int blockNumber)
	{
		string path = string.Empty;
		if(cat == eFightCategory.EVENT_FIGHT)
		{
			path = "data/events/" + EventManager.Instance.CurrentEventFileName;
		}
		else if(cat == eFightCategory.RESTRICTION_FIGHT)
		{
			path = "data/events/restricted_fight_" + (Globals.SelectedRestrictionFight + 1);
		}

		Debug.Log(cat + " " + path);
		TextAsset contents = (TextAsset)Resources.Load(path);
		// Lines are split on '\n' only; Trim removes a trailing '\r' from each field that is used.
		string[] aLines = contents.text.Split('\n');
		string rewardType = string.Empty;
		string reward = string.Empty;

		foreach (string line in aLines)
		{
			if (line.Contains("#")|| string.IsNullOrEmpty(line.Trim()))
				continue;
			string[] aLine = line.Split(',');
			int num = int.Parse(aLine[0].Trim());
			if(num == blockNumber)
			{
				rewardType = aLine[3].Trim();
				reward = aLine[4].Trim();
				string cur = aLine[5].Trim();
				string price = aLine[6].Trim();
				break;
			}
		}


		switch(rewardType)
		{
		case "gems":
			UserData.Instance.BalanceCurrency.AddGems(int.Parse(reward));	
			break;

		case "gold":
			UserData.Instance.BalanceCurrency.AddGold(int.Parse(reward));	
			break;

			// Support card rewards are recognised, but nothing is granted for them here.
			case "supportcard":
			break;

			// The robot is always granted. The selected robot switches to it only when the
			// pro-robot toggle was on, and later league fights then use that robot.
			case "robot":
			UserData.Instance.OwnRobotInRealMoney(reward,false);
			if(useRestrictionFightRewardRobot)
			{
				UserData.Instance.SelectedRobotName = reward;
			}
			break;
		}
	}

	/// <summary>
	/// Plays the current league node. The selected level is first set to the current one, and that
	/// level also indexes MapDataList. A generation mismatch returns DiffrenetRobot without rating
	/// the fight. EASY saves 3 stars and pays gold plus the full-star gems. MEDIUM saves 1 or 2
	/// stars, since Random.Range with int bounds excludes its maximum, and pays gold only. HARD and
	/// EXTREME change nothing.
	/// </summary>
	eLeagueFightStatus SimulateLeagueFight()
	{
		//set fight number
		PlayerProgression.Instance.SelectedProgressionLevel = PlayerProgression.Instance.CurrentProgressionLevel;

		MapData currMapData = MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel];
		RobotInfo opponentInfo = new RobotInfo(currMapData.OpponentRobotName, currMapData.Health, currMapData.LightDamage, currMapData.HeavyDamage, currMapData.CriticalHit, currMapData.Speed, currMapData.RevengeDamage);

		//Check Robot Generation
		if(UserData.Instance.SelectedRobot.GenerationType == opponentInfo.GenerationType)
		{
			eDifficulty currDifficulty = CheckDifficulty(UserData.Instance.SelectedRobot, opponentInfo);
			if(currDifficulty == eDifficulty.EASY)
			{
				//Reward
				//Save perfect score 
				PlayerProgression.Instance.SaveStarCount(3);
				// Advancing the current level is what moves the next loop iteration on to the next
				// node.
				PlayerProgression.Instance.CurrentProgressionLevel = PlayerProgression.Instance.SelectedProgressionLevel + 1;

				UserData.Instance.BalanceCurrency.AddGold (currMapData.FightWinReward);
				UserData.Instance.BalanceCurrency.AddGems (currMapData.FullStarReward);

				//Give Boss Reward
				if(PlayerProgression.Instance.SelectedProgressionLevel % 5 == 0)
				{
					int pos = PlayerProgression.Instance.SelectedProgressionLevel/5;
					pos--;
					UserData.Instance.BalanceCurrency.AddGold (MapScreenManager.Instance.BossBonusDataList[pos].GoldReward);
					PlayerProgression.Instance.ClearedBossCount ++;
				}

				leagueFightCount++;
				LogEventData("League Fight",PlayerProgression.Instance.SelectedProgressionLevel + " : " + currDifficulty.ToString());
				return eLeagueFightStatus.Success;
			}
			else if(currDifficulty == eDifficulty.MEDIUM)
			{
				//Reward
				PlayerProgression.Instance.SaveStarCount((UnityEngine.Random.Range(1,3)));
				PlayerProgression.Instance.CurrentProgressionLevel = PlayerProgression.Instance.SelectedProgressionLevel + 1;
				
				UserData.Instance.BalanceCurrency.AddGold (currMapData.FightWinReward);
				
				//Give Boss Reward
				if(PlayerProgression.Instance.SelectedProgressionLevel % 5 == 0)
				{
					int pos = PlayerProgression.Instance.SelectedProgressionLevel/5;
					pos--;
					UserData.Instance.BalanceCurrency.AddGold (MapScreenManager.Instance.BossBonusDataList[pos].GoldReward);
					PlayerProgression.Instance.ClearedBossCount ++;
				}

				leagueFightCount++;
				LogEventData("League Fight",PlayerProgression.Instance.SelectedProgressionLevel + " : " + currDifficulty.ToString());
				return eLeagueFightStatus.Success;
			}
			else
			{
				return eLeagueFightStatus.Difficulty;
			}
		}
		else
		{
			robotRequiredGenType = opponentInfo.GenerationType;
			LogEventData(robotRequiredGenType + " Robot Required","");
			return eLeagueFightStatus.DiffrenetRobot;
		}
	}

	/// <summary>
	/// Rates a fight from the rating gap, with thresholds scaled by the opponent's rating. Example
	/// with an opponent rating of 100: a player above 105 is EASY; above 80 up to 105 is MEDIUM;
	/// above 55 up to 80 is HARD; 55 or below is EXTREME. Only EASY and MEDIUM count as wins
	/// anywhere in this class.
	/// </summary>
	eDifficulty CheckDifficulty(PlayerRobot player, RobotInfo opponent)
	{
		float mine = player.Stats.Rating;
		float theirs = opponent.Stats.Rating;

		float diff = theirs - mine;

		if (diff < (theirs) * -0.05f)
		{
			return eDifficulty.EASY;
		}
		else if (diff >= (theirs) * -0.05f && diff < (theirs) * 0.2f)
		{
			return eDifficulty.MEDIUM;
		}
		else if (diff >= theirs * 0.2f && diff < theirs * 0.45f)
		{
			return eDifficulty.HARD;
		}
		else
		{
			return eDifficulty.EXTREME;
		}
	}

	/// <summary>
	/// Picks the cheapest card by gold price that is unlocked at the current XP level and not yet
	/// owned. It looks in three lists. General cards skip the ENERGY and COINS categories.
	/// Generation cards skip ENERGY and must match the selected robot's generation. Faction cards
	/// skip ENERGY and must match its faction by name. A tie keeps the earlier card, because the
	/// comparison is strict. It returns null if no card qualifies.
	/// </summary>
	SupportCardData CheckLowPriceSupportCard()
	{
		SupportCardData result = null;

		//All
		SupportCardData currCard;
		for(int i = 0 ; i < SupportCardManager.Instance.AllCards.Count; i++)
		{
			currCard = SupportCardManager.Instance.AllCards[i];
			if(currCard.CardCatergory == eCardCategory.ENERGY || currCard.CardCatergory == eCardCategory.COINS)
			{
				continue;
			}

			if(currCard.UnlockLevel <= XPManager.Instance.CurrentLevel && !SupportCardManager.Instance.OwnedCards.Contains(currCard.CardName))
			{
				if(result == null)
				{
					result = currCard;
				}
				else
				{
					if(currCard.CardPrice.Gold < result.CardPrice.Gold)
					{
						result = currCard;
					}
				}
			}
		}

		//Generation
		for(int i = 0 ; i < SupportCardManager.Instance.GenCards.Count; i++)
		{
			currCard = SupportCardManager.Instance.GenCards[i];
			if(currCard.CardCatergory == eCardCategory.ENERGY)
			{
				continue;
			}
			
			if(currCard.UnlockLevel <= XPManager.Instance.CurrentLevel && !SupportCardManager.Instance.OwnedCards.Contains(currCard.CardName) && currCard.CardGeneration == UserData.Instance.SelectedRobot.GenerationType)
			{
				if(result == null)
				{
					result = currCard;
				}
				else
				{
					if(currCard.CardPrice.Gold < result.CardPrice.Gold)
					{
						result = currCard;
					}
				}
			}
		}
		
		//Faction
		for(int i = 0 ; i < SupportCardManager.Instance.FactionCards.Count; i++)
		{
			currCard = SupportCardManager.Instance.FactionCards[i];
			if(currCard.CardCatergory == eCardCategory.ENERGY)
			{
				continue;
			}
			
			if(currCard.UnlockLevel <= XPManager.Instance.CurrentLevel && !SupportCardManager.Instance.OwnedCards.Contains(currCard.CardName) && currCard.CardFaction.ToString() == UserData.Instance.SelectedRobot.Faction)
			{
				if(result == null)
				{
					result = currCard;
				}
				else
				{
					if(currCard.CardPrice.Gold < result.CardPrice.Gold)
					{
						result = currCard;
					}
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Buys and applies the cheapest research card when there is enough gold; without enough gold
	/// it returns false without logging. The result is true only on the gem-delivery path. With gem
	/// delivery off, the card is bought and applied but false is still returned, so Simulate goes
	/// on to try restriction and event fights.
	/// </summary>
	bool BuyResearch()
	{
		bool flag = false;
		SupportCardData cardData = CheckLowPriceSupportCard();
		Debug.Log(cardData); 
		if(cardData != null)
		{
			if(UserData.Instance.BalanceCurrency.Gold >= cardData.CardPrice.Gold)
			{
				//Buy
				UserData.Instance.BalanceCurrency.SubtractGold(cardData.CardPrice.Gold);
				SupportCardManager.Instance.BuySupportCard(cardData.CardName);

				//Deliver
				if(useGemsForResearchDilivery)
				{
					// Gold is already spent and the card already bought when this check runs. If
					// there are not enough gems, the card stays undelivered.
					int gems = Utility.ConvertTimeToGems(cardData.DelieveryTime);
					if(UserData.Instance.BalanceCurrency.Gems >= gems)
					{
						UserData.Instance.BalanceCurrency.SubtractGems(gems);
						SupportCardManager.Instance.DeliverCard(cardData.CardName);
						UserData.Instance.SelectedRobot.ApplySupportCard();
						LogEventData("Support Card Purchased",cardData.CardName);
						flag = true;
					}
					else
					{
						LogEventData("Support Card Delivery Failed",cardData.CardName);
					}
				}
				else
				{
					SupportCardManager.Instance.DeliverCard(cardData.CardName);
					UserData.Instance.SelectedRobot.ApplySupportCard();
					LogEventData("Support Card Purchased",cardData.CardName);
				}
			}
		}
		else
		{
			LogEventData("Support Card Not Available : " + UserData.Instance.SelectedRobotName,string.Empty);
		}

		return flag;
	}

	/// <summary>
	/// Finds the stat whose next upgrade costs the least gold, checking Health, LightDamage,
	/// HeavyDamage, RevengeDamage, CriticalHit and Speed in that order, among stats below their
	/// maximum stage. A tie keeps the stat checked first. It returns None when the robot is fully
	/// upgraded or no stat can be upgraded.
	/// </summary>
	eUpgradeType GetLowCostUpgradeType()
	{
		eUpgradeType upgType = eUpgradeType.None;
		float price = 0;

		if(!UserData.Instance.SelectedRobot.IsFullyUpgraded)
		{
			//Health
			if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
			{
				upgType = eUpgradeType.Health;
				price = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
			}

			//Light
			if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
			{
				if(upgType == eUpgradeType.None)
				{
					upgType = eUpgradeType.LightDamage;
					price = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
				}
				else
				{
					if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold < price)
					{
						upgType = eUpgradeType.LightDamage;
						price = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
					}
				}
			}
		
			//Heavy
			if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
			{
				if(upgType == eUpgradeType.None)
				{
					upgType = eUpgradeType.HeavyDamage;
					price = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
				}
				else
				{
					if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold < price)
					{
						upgType = eUpgradeType.HeavyDamage;
						price = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
					}
				}
			}
		
			//Revenge
			if(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE)
			{
				if(upgType == eUpgradeType.None)
				{
					upgType = eUpgradeType.RevengeDamage;
					price = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold;
				}
				else
				{
					if(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold < price)
					{
						upgType = eUpgradeType.RevengeDamage;
						price = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold;
					}
				}
			}
		
			//Critical
			if(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage < UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE)
			{
				if(upgType == eUpgradeType.None)
				{
					upgType = eUpgradeType.CriticalHit;
					price = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold;
				}
				else
				{
					if(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold < price)
					{
						upgType = eUpgradeType.CriticalHit;
						price = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold;
					}
				}
			}
		
			//Speed
			if(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE)
			{
				if(upgType == eUpgradeType.None)
				{
					upgType = eUpgradeType.Speed;
					price = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold;
				}
				else
				{
					if(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold < price)
					{
						upgType = eUpgradeType.Speed;
						price = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold;
					}
				}
			}
		}

		// Gold must be strictly greater than the price. Example: 500 gold against a price of 500
		// gives None. When no stat qualified, the price stays 0 and None is returned either way.
		if(UserData.Instance.BalanceCurrency.Gold <= price)
		{
			upgType = eUpgradeType.None;
		}

		return upgType;
	}

	/// <summary>
	/// Spends gold to make the selected robot stronger and reports whether anything was bought and
	/// installed. A fully upgraded robot buys research instead. Otherwise the cheapest upgrade is
	/// bought, delivered and installed in that order, and the new rating is logged. None matches no
	/// case and returns false.
	/// </summary>
	bool UpgradePlayerRobot()
	{
		bool flag = false;
		//Maxed upgrade - Buy Res
		if (UserData.Instance.SelectedRobot.IsFullyUpgraded) 
		{
			LogEventData("Robot Fully upgraded : " + UserData.Instance.SelectedRobotName,string.Empty);
			flag = BuyResearch ();
		}
		else 
		{
			//Check Upgrade Required
			eUpgradeType upgType = GetLowCostUpgradeType();
			switch(upgType)
			{
			case eUpgradeType.LightDamage:
				{
					UpgradeData upgData = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData;


					//Buy
					UserData.Instance.BalanceCurrency.SubtractGold(upgData.Price.Gold);
					UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.LightDamage);
					// On this path, gold is spent and the upgrade bought before the gem check. If
					// it fails, the upgrade stays undelivered and false is returned.
					if(useGemsForRobotUpgradeDilivery)
					{
						int gems = Utility.ConvertTimeToGems(upgData.DeliveryDuration);
						if(UserData.Instance.BalanceCurrency.Gems >= gems)
						{
							UserData.Instance.BalanceCurrency.SubtractGems(gems);
							UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.LightDamage);
							UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);

							LogEventData("Light Damage Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
							flag = true;
						}
						else
						{
							LogEventData("Light Damage Upgrade failed",string.Empty);
						}
					}
					else
					{
						UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.LightDamage);
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);
						
						LogEventData("Light Damage Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
						flag = true;
					}
				}
				break;
			case eUpgradeType.Speed:
				{
					UpgradeData upgData = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData;
					
					//Buy
					UserData.Instance.BalanceCurrency.SubtractGold(upgData.Price.Gold);
					UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.Speed);
					if(useGemsForRobotUpgradeDilivery)
					{
						int gems = Utility.ConvertTimeToGems(upgData.DeliveryDuration);
						if(UserData.Instance.BalanceCurrency.Gems >= gems)
						{
							UserData.Instance.BalanceCurrency.SubtractGems(gems);
							UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.Speed);
							UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Speed);
							
							LogEventData("Speed Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
							flag = true;
						}
						else
						{
							LogEventData("Speed Upgrade failed",string.Empty);
						}
					}
					else
					{
						UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.Speed);
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Speed);
						
						LogEventData("Speed Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
						flag = true;
					}
				}
				break;
			case eUpgradeType.HeavyDamage:
				{
					UpgradeData upgData = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData;
					
					//Buy
					UserData.Instance.BalanceCurrency.SubtractGold(upgData.Price.Gold);
					UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.HeavyDamage);
					if(useGemsForRobotUpgradeDilivery)
					{
						int gems = Utility.ConvertTimeToGems(upgData.DeliveryDuration);
						if(UserData.Instance.BalanceCurrency.Gems >= gems)
						{
							UserData.Instance.BalanceCurrency.SubtractGems(gems);
							UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.HeavyDamage);
							UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);

							LogEventData("Heavy Damage Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
							flag = true;
						}
						else
						{
							LogEventData("Heavy Damage Upgrade failed",string.Empty);
						}
					}
					else
					{
						UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.HeavyDamage);
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);
						
						LogEventData("Heavy Damage Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
						flag = true;
					}
				}
				break;
			case eUpgradeType.RevengeDamage:
				{
					UpgradeData upgData = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData;
					
					//Buy
					UserData.Instance.BalanceCurrency.SubtractGold(upgData.Price.Gold);
					UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.RevengeDamage);
					if(useGemsForRobotUpgradeDilivery)
					{
						int gems = Utility.ConvertTimeToGems(upgData.DeliveryDuration);
						if(UserData.Instance.BalanceCurrency.Gems >= gems)
						{
							UserData.Instance.BalanceCurrency.SubtractGems(gems);
							UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.RevengeDamage);
							UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.RevengeDamage);
							
							LogEventData("RevengeDamage Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
							flag = true;
						}
						else
						{
							LogEventData("RevengeDamage Upgrade failed",string.Empty);
						}
					}
					else
					{
						UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.RevengeDamage);
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.RevengeDamage);	
						LogEventData("RevengeDamage Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
						flag = true;
					}
				}
				break;
			case eUpgradeType.CriticalHit:
				{
					UpgradeData upgData = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData;
					
					//Buy
					UserData.Instance.BalanceCurrency.SubtractGold(upgData.Price.Gold);
					UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.CriticalHit);
					if(useGemsForRobotUpgradeDilivery)
					{
						int gems = Utility.ConvertTimeToGems(upgData.DeliveryDuration);
						if(UserData.Instance.BalanceCurrency.Gems >= gems)
						{
							UserData.Instance.BalanceCurrency.SubtractGems(gems);
							UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.CriticalHit);
							UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.CriticalHit);
							
							LogEventData("CriticalHit Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
							flag = true;
						}
						else
						{
							LogEventData("CriticalHit Upgrade failed",string.Empty);
						}
					}
					else
					{
						UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.CriticalHit);
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.CriticalHit);
						LogEventData("CriticalHit Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
						flag = true;
					}
				}
				break;
			case eUpgradeType.Health:
				{
					UpgradeData upgData = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData;
					
					//Buy
					UserData.Instance.BalanceCurrency.SubtractGold(upgData.Price.Gold);
					UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.Health);
					if(useGemsForRobotUpgradeDilivery)
					{
						int gems = Utility.ConvertTimeToGems(upgData.DeliveryDuration);
						if(UserData.Instance.BalanceCurrency.Gems >= gems)
						{
							UserData.Instance.BalanceCurrency.SubtractGems(gems);
							UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.Health);
							UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);
							
							LogEventData("Health Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());
							flag = true;
						}
						else
						{
							LogEventData("Health Upgrade failed",string.Empty);
						}
					}
					else
					{
						UserData.Instance.SelectedRobot.DeliverUpgrade(eUpgradeType.Health);
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);	
						LogEventData("Health Upgrade",UserData.Instance.SelectedRobot.Stats.Rating.ToString());						
						flag = true;
					}
				}
				break;
			}
		}

		return flag;
	}

	/// <summary>
	/// Gives the run a robot to start with when none is selected. With robotRequiredGenType NONE,
	/// as it is before any league fight, BuyRobot skips the free grants and pays gold for the named
	/// robot.
	/// </summary>
	void BuyFirstRobot()
	{
		if (UserData.Instance.SelectedRobot == null) 
		{
			BuyRobot("sandman");
		}
	}

	/// <summary>
	/// Gets a robot of robotRequiredGenType. For G_II, G_III and G_IV, the robot name is fixed per
	/// generation and any argument is ignored. If that generation's free toggle is on, the robot is
	/// granted and selected at once. Example: G_III with the pro flag on grants the name plus
	/// "_se". Otherwise it falls through and buys that name with gold if the balance covers the
	/// price. The robot is selected only after it is delivered.
	/// </summary>
	bool BuyRobot(string robotName = "")
	{
		bool flag = false;

		switch(robotRequiredGenType)
		{
		case eGenerationType.G_II:
			{
				robotName = "sunshinegirl"; 
				if(t2prorobot)
				{
					robotName += "_se";
				}

				if(t2robot || t2prorobot)
				{
					UserData.Instance.OwnRobotInRealMoney(robotName,false);
					UserData.Instance.SelectedRobotName = robotName;
					flag = true;
					LogEventData("Robot Delivered",robotName);
					return flag;
				}
			}
			break;

		case eGenerationType.G_III:
			{
				robotName = "garammasala"; 
				if(t3prorobot)
				{
					robotName += "_se";
				}

				if(t3robot || t3prorobot)
				{
					UserData.Instance.OwnRobotInRealMoney(robotName,false);
					UserData.Instance.SelectedRobotName = robotName;
					flag = true;
					LogEventData("Robot Delivered",robotName);
					return flag;
				}
			}
			break;

		case eGenerationType.G_IV:
			{
				robotName = "redsparrow";
				if(t4prorobot)
				{
					robotName += "_se";
				}

				if(t4robot || t4prorobot)
				{
					UserData.Instance.OwnRobotInRealMoney(robotName,false);
					UserData.Instance.SelectedRobotName = robotName;
					flag = true;
					LogEventData("Robot Delivered",robotName);
					return flag;
				}
			}
			break;
		}

		// Reached for other generation types with the passed name, or when a generation's free
		// toggles are off. In that second case the name is the generation's robot, with "_se" only
		// if its pro flag was on.
		RobotInfo robotData = new RobotInfo(robotName);
		if(UserData.Instance.BalanceCurrency.Gold >= robotData.Price.Gold)
		{
			UserData.Instance.BalanceCurrency.SubtractGold(robotData.Price.Gold);
			UserData.Instance.BuyRobot(robotName);

			LogEventData("Robot Buy",robotName);

			if(useGemsForRobotDelivery)
			{
				int gems = Utility.ConvertTimeToGems(robotData.DeliveryDuration);
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
					UserData.Instance.BalanceCurrency.SubtractGems(gems);
					UserData.Instance.DeliverRobot(robotName);
					UserData.Instance.SelectedRobotName = robotName;
					flag = true;
					LogEventData("Robot Delivered",robotName);
				}
				else
				{
					LogEventData("Robot Delivered Failed",robotName);
				}
			}
			else
			{
				UserData.Instance.DeliverRobot(robotName);
				UserData.Instance.SelectedRobotName = robotName;
				flag = true;
				LogEventData("Robot Delivered",robotName);
			}
		}

		return flag;
	}

	/// <summary>
	/// Writes one event to the console and as one CSV row with nine fields in header order. Each
	/// row holds the row number, event name, description, gold and gems, current node, selected
	/// robot, rating and owned robot count. The rating is 0 while no robot is selected.
	/// </summary>
	void LogEventData(string eventName, string eventDesc)
	{
		srno++;
		float rating = 0;
		if (UserData.Instance.SelectedRobot != null) 
		{
			rating = UserData.Instance.SelectedRobot.Stats.Rating;
		}
		Debug.Log(eventName + " : " + eventDesc + " - Balance Gold : " + UserData.Instance.BalanceCurrency.Gold + " - Balance Gems : " + UserData.Instance.BalanceCurrency.Gems + " - Current Progression Node : " + PlayerProgression.Instance.CurrentProgressionLevel + " - Player Selected Robot : " + UserData.Instance.SelectedRobotName + " - Rating : " + rating + " Owned Robots Count : " + UserData.Instance.OwnedRobots.Count );
		SaveDataInFile (srno + "," + eventName + "," + eventDesc + "," + UserData.Instance.BalanceCurrency.Gold + "," + UserData.Instance.BalanceCurrency.Gems + "," + PlayerProgression.Instance.CurrentProgressionLevel + "," + UserData.Instance.SelectedRobotName + "," + rating + "," + UserData.Instance.OwnedRobots.Count + "\n");
	}

	void OpenFile(string fileName)
	{
		// Files go under Application.persistentDataPath; the log path is printed to the console.
		string filePath = Application.persistentDataPath + "/" + fileName;
		
		Debug.Log("File Path : " + filePath);
		
		// Each run writes the file anew. The header ends in a comma, giving one more column than
		// the data rows.
		csvFile = new FileStream(filePath, FileMode.Create);
		
		byte[] bytes = null;
		// Encoding.ASCII replaces any non-ASCII character with '?', so robot names and
		// descriptions are written in ASCII only.
		bytes = Encoding.ASCII.GetBytes("Sr.No.,EventName,EventDesc,BalanceGold,BalanceGems,CurrentProgressionNode,SelectedRobot,Rating,RobotOwned,\n");
		csvFile.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Appends one preformatted row to the fixed file name, creating the file and its header on the
	/// first write of a run.
	/// </summary>
	void SaveDataInFile(string saveData)
	{
		string fileName = "simulationData.csv";
		if(csvFile == null)
		{
			OpenFile(fileName);
		}
		
		byte[] bytes = null;
		bytes = Encoding.ASCII.GetBytes(saveData);
		csvFile.Write(bytes, 0, bytes.Length);
	}

	/// <summary>
	/// Closing flushes the rows and releases the file. Setting the field to null makes the next
	/// run's first row recreate the file.
	/// </summary>
	void CloseFile()
	{
		if (csvFile != null)
			csvFile.Close ();
		csvFile = null;
	}
}
