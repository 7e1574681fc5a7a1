/*
 * Builds the per-battle lookup of robot fight sound clips. On Start it gathers the distinct robot
 * names from the opponent squad, then the player squad, and reads one text resource per name. Each
 * "~"-separated row is turned into an entry of the static roboFightSfxDict, loaded from the fight
 * sfx folder, which is cleared first so it holds only the current battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class FightSFXHelper : TorriMexBehaviour
{	
	public static Dictionary<string, AudioClip> roboFightSfxDict = new Dictionary<string, AudioClip>();
	
	void Awake ()
	{
		base.Awake();
	}
	
	// Use this for initialization
	void Start ()
	{
		base.Start();
		
		// Emptied before refilling, since the static dictionary outlives the previous fight and
		// Add would throw on its old keys.
		roboFightSfxDict.Clear();
		
		List<string> roboNamesInTheBattleList = new List<string>();
		
		// Add Enemy Squad Names
		for(int i = 0; i < Globals.OpponentSquad.Count; i++)
		{
			string eachRoboName = Globals.OpponentSquad[i].Name;
			if(!roboNamesInTheBattleList.Contains(eachRoboName))
			{
				roboNamesInTheBattleList.Add(eachRoboName);
			}
		}
		
		// Add Player Squad Names
		for(int i = 0; i < Globals.PlayerSquad.Count; i++)
		{
			string eachRoboName = Globals.PlayerSquad[i].Name;
			if(!roboNamesInTheBattleList.Contains(eachRoboName))
			{
				roboNamesInTheBattleList.Add(eachRoboName);
			}
		}
		
		ReadRoboFightSfxDataAndMakeList(roboNamesInTheBattleList);
	}
	
	
	void Update ()
	{
		base.Update();
	}
	
	
	/// <summary>
	/// Reads the robo fight sfx data and make list.
	/// </summary>
	void ReadRoboFightSfxDataAndMakeList(List<string> roboNamesList)
	{
		Dictionary<string, AudioClip> tempdict = new Dictionary<string, AudioClip>();
		
		for (int i = 0; i < roboNamesList.Count; i++) 
		{
			TextAsset textAsset = (TextAsset) Resources.Load("data/sfx/" + roboNamesList[i]); // Robo Names is the name of the data file: same as robo prefab
			string[] lines = textAsset.text.Split('\n');
			
			foreach (string line in lines) 
			{
				// Empty lines and lines starting with "#" are skipped; a row needs at least two
				// fields to be used.
				if (!string.IsNullOrEmpty (line) && !line.StartsWith ("#"))
				{
					string[] stringSeperators = new[]{ "~" };
					string[] eachRowDataArray  = line.Split (stringSeperators, System.StringSplitOptions.None);
					
					if(eachRowDataArray.Length > 1)
					{
						float delay = 0;
						
						if(eachRowDataArray.Length > 2)
							delay = System.Convert.ToSingle(eachRowDataArray[2], System.Globalization.CultureInfo.InvariantCulture);
						
						// tempdict caches clips by trimmed file name, so rows sharing a file get
						// one loaded clip.
						if(tempdict.ContainsKey(eachRowDataArray[1].Trim()))
						{
							// The key is the robot name joined with the untrimmed first field,
							// e.g. "Robo" and "HIT" give "RoboHIT"; a repeated key makes Add
							// throw.
							roboFightSfxDict.Add(roboNamesList[i] + eachRowDataArray[0], tempdict[eachRowDataArray[1].Trim()]);
						}
						else
						{
							roboFightSfxDict.Add(roboNamesList[i] + eachRowDataArray[0], Resources.Load("sfx/robo_fight_sfx/" + eachRowDataArray[1].Trim()) as AudioClip);
							tempdict.Add(eachRowDataArray[1].Trim(), Resources.Load("sfx/robo_fight_sfx/" + eachRowDataArray[1].Trim()) as AudioClip);
						}
					}
				}
			}
		}
		
		// Unloading runs after the cache is dropped; clips still referenced by roboFightSfxDict
		// are kept.
		tempdict.Clear();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}		
}
