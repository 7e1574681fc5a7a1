/*
 * Loads interface sound clips named in the ui_sfx text resource into the static uiSfxDict, keyed
 * by each row's trimmed first field. Rows are "~"-separated, and the second field names a clip in
 * the ui sfx folder.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISFXHelper : TorriMexBehaviour
{	
	/// <summary>
	/// Names of interface sound effects, the keys of uiSfxDict.
	/// </summary>
	public enum eUISfx
	{
		_UI_BUTTON_TAP_QUICK,
		_UI_FIGHT_BUTTON,
		_UI_HOME_EXIT,
		_UI_MENU,
		_UI_VERSUS
	}

	public bool bDontDestroy = true;
	
	/// <summary>
	/// Static and never cleared, so only the first instance running Awake fills it; later
	/// instances reuse it.
	/// </summary>
	public static Dictionary<string, AudioClip> uiSfxDict = new Dictionary<string, AudioClip>();
	
	// Use this for initialization
	void Awake ()
	{
		base.Awake();

		// Only loads when empty, so a second instance does not Add keys already present, which
		// would throw.
		if(uiSfxDict.Count == 0)
			ReadUISfxDataAndMakeList();

		// With bDontDestroy set, this object survives scene loads.
		if(bDontDestroy)
			DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
		base.Start();
	}
	
	
	void Update ()
	{
		base.Update();
	}
	
	
	void ReadUISfxDataAndMakeList()
	{
		Dictionary<string, AudioClip> tempdict = new Dictionary<string, AudioClip>();

		TextAsset textAsset = (TextAsset) Resources.Load("data/sfx/ui_sfx");
        string[] lines = textAsset.text.Split('\n');

		foreach (string line in lines)
		{
			if (!string.IsNullOrEmpty (line) && !line.StartsWith ("#"))
			{
				string[] stringSeperators = new[]{ "~" };
				string[] eachRowDataArray  = line.Split (stringSeperators, System.StringSplitOptions.None);

				if(eachRowDataArray.Length > 1)
				{
					float delay = 0;

					if(eachRowDataArray.Length > 2)
						delay = System.Convert.ToSingle(eachRowDataArray[2].Trim(), System.Globalization.CultureInfo.InvariantCulture);
					
					// Rows naming the same clip file reuse the clip already loaded into tempdict
					// instead of loading it again.
					if(tempdict.ContainsKey(eachRowDataArray[1].Trim()))
					{
						uiSfxDict.Add(eachRowDataArray[0].Trim(), tempdict[eachRowDataArray[1].Trim()]);
					}
					else
					{
						uiSfxDict.Add(eachRowDataArray[0].Trim(), Resources.Load("sfx/ui_sfx/" + eachRowDataArray[1].Trim()) as AudioClip);
						tempdict.Add(eachRowDataArray[1].Trim(), Resources.Load("sfx/ui_sfx/" + eachRowDataArray[1].Trim()) as AudioClip);
					}
				}
			}
		}
		
		// tempdict is only a loading cache; clips stay alive through their uiSfxDict references
		// when unused assets are unloaded.
		tempdict.Clear();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
}
