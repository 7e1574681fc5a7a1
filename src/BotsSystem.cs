/*
 * Turns a comma-separated text asset into server-side bot accounts, one line per bot.
 * CreateBotsDelegate locks the button and starts the CreateBot coroutine, which parses each line
 * into the shared stat fields. For lines whose player id column is "NA", it asks the server to
 * register the user and then waits frame by frame. UserRegCallback reads those same fields to send
 * CreateBot and then releases the wait. The fields must therefore stay fixed until the callback
 * has run, and the coroutine's wait ensures this. Start must already have found the button and
 * status text before any run begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Prime31;
using UnityEngine.UI;

public class BotsSystem : MonoBehaviour {

	/// <summary>
	/// One bot per line with 26 comma-separated columns (indexes 0 to 25) in the order CreateBot
	/// reads them. Blank lines and lines starting with '#' are ignored.
	/// </summary>
	public TextAsset botData;

	// Robot Stats
	private int healthUpgradeStage;
	/// <summary>
	/// These fields hold only the line currently being processed. CreateBot overwrites them per
	/// line and UserRegCallback reads them, so they act as the hand-off between the two.
	/// </summary>
	private int lightDamageUpgradeStage;
	private int heavyDamageUpgradeStage;
	private int revengeDamageUpgradeStage;
	private int criticalHitUpgradeStage;
	private int speedUpgradeStage;

	private float healthCardBonus;
	private float lightDamageCardBonus;
	private float heavyDamageCardBonus;
	private float revengeDamageCardBonus;
	private float criticalHitCardBonus;
	private float speedCardBonus;
	private int achievementsCount;
	private int fightCount;
	private int gemsCount;
	private int goldCount;
	private int trophies;

	// Other stats
	private string	userName = string.Empty;
	private string	password = string.Empty;
	private string	displayName = string.Empty;
	private string	playerId = string.Empty;
	private int		playerLevel = 1;
	private string 	url = string.Empty;
	private string 	tag = string.Empty;
	private string	robotName = string.Empty;
	private string	country = string.Empty;

	/// <summary>
	/// Handshake flag: CreateBot clears it before registering and UserRegCallback sets it on
	/// success or failure. A registration that never calls back would leave the coroutine waiting.
	/// </summary>
	private bool	continueCreateBot = false;

	private Button		createBotsBtn;
	private Text		status;
	// Use this for initialization
	void Start () {
		// Both objects are looked up by scene name, so CreateBotsDelegate and CreateBot depend on
		// objects with exactly these names existing when Start runs.
		createBotsBtn = GameObject.Find ("CreateBotButton").GetComponent<Button> ();
		status 		  = GameObject.Find ("Status").GetComponent<Text> ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void CreateBotsDelegate()
	{
		// Disabling the button prevents a second coroutine from overwriting the shared fields
		// mid-run. CreateBot re-enables it once every line is done.
		createBotsBtn.interactable = false;
		status.text = "Please wait, busy in processing bots...";
		StartCoroutine (CreateBot ());
	}

	IEnumerator CreateBot()
	{
		// Lines are split on '\n' only, so a Windows line ending leaves a trailing '\r'. The Trim
		// calls strip it both for the blank test and before the columns are split.
		string[] dataLines = botData.text.Split('\n');
		
		foreach(string str in dataLines)
		{
			if (string.IsNullOrEmpty(str.Trim()) || str.StartsWith("#"))
			{
				continue;
			}

			Debug.Log(str);

			string[] dataPairs = str.Trim().Split(',');
			if (dataPairs.Length > 0)
			{
				userName 	= dataPairs[0].Trim();
				password 	= dataPairs[1].Trim();
				displayName	= dataPairs[2].Trim();
				playerId	= dataPairs[3].Trim();

				// Integer columns use Convert.ToInt32. The six bonus columns use the invariant
				// culture, so "2.5" parses with a dot whatever the device locale.
				playerLevel = Convert.ToInt32(dataPairs[4].Trim());

				url = dataPairs[5].Trim();
				// The literal "NA" in the URL column stands for no URL and is sent as an empty
				// string.
				if (url == "NA")
				{
					url = string.Empty;
				}

				tag			= dataPairs[6].Trim();
				robotName	= dataPairs[7].Trim();

				healthUpgradeStage 		= Convert.ToInt32(dataPairs[8].Trim());
				lightDamageUpgradeStage = Convert.ToInt32(dataPairs[9].Trim());
				heavyDamageUpgradeStage = Convert.ToInt32(dataPairs[10].Trim());
				revengeDamageUpgradeStage	= Convert.ToInt32(dataPairs[11].Trim());
				criticalHitUpgradeStage	= Convert.ToInt32(dataPairs[12].Trim());
				speedUpgradeStage		= Convert.ToInt32(dataPairs[13].Trim());

				healthCardBonus			= Convert.ToSingle(dataPairs[14].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				lightDamageCardBonus	= Convert.ToSingle(dataPairs[15].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				heavyDamageCardBonus	= Convert.ToSingle(dataPairs[16].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				revengeDamageCardBonus	= Convert.ToSingle(dataPairs[17].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				criticalHitCardBonus	= Convert.ToSingle(dataPairs[18].Trim(), System.Globalization.CultureInfo.InvariantCulture);
				speedCardBonus			= Convert.ToSingle(dataPairs[19].Trim(), System.Globalization.CultureInfo.InvariantCulture);

				achievementsCount		= Convert.ToInt32(dataPairs[20].Trim());
				fightCount				= Convert.ToInt32(dataPairs[21].Trim());
				gemsCount				= Convert.ToInt32(dataPairs[22].Trim());
				goldCount				= Convert.ToInt32(dataPairs[23].Trim());
				trophies				= Convert.ToInt32(dataPairs[24].Trim());
				country					= dataPairs[25].Trim();
				// Only rows with "NA" as player id cause server calls. Other rows are parsed and
				// logged but create nothing.
				if (playerId == "NA")
				{
					continueCreateBot = false;
					ServerCodeWrapper.Instance.UserRegistration(userName, password, displayName, UserRegCallback);
					while(!continueCreateBot)
					{
						yield return new WaitForEndOfFrame();
					}
				}

				// Leaves one frame between rows, including rows that made no server call.
				yield return new WaitForEndOfFrame();
			}
		}

		Debug.Log("Bots Creation finished");
		status.text = "Bots creation process completed.";
		createBotsBtn.interactable = true;
	}

	void UserRegCallback(string uid)
	{
		// An empty uid is treated as failed registration and no bot is created. The flag below is
		// still set so the coroutine moves on to the next row.
		if (!string.IsNullOrEmpty (uid)) {
			Debug.Log("User Reg/Auth "+uid);
			ServerCodeWrapper.Instance.CreateBot (uid, displayName, playerLevel, url, tag, robotName, healthUpgradeStage, lightDamageUpgradeStage, heavyDamageUpgradeStage, revengeDamageUpgradeStage, criticalHitUpgradeStage, speedUpgradeStage, healthCardBonus, lightDamageCardBonus, heavyDamageCardBonus, revengeDamageCardBonus, criticalHitCardBonus, speedCardBonus, achievementsCount, fightCount, gemsCount, goldCount, trophies, country);
		}
		else {
			Debug.Log("User Reg/Auth failed");		
		}
		continueCreateBot = true;
	}
}
