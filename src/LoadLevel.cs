/*
 * Transition scene. It unloads unused assets, forces a garbage collection and then loads the scene
 * in NextLevel, which must be set before this scene loads.
 */
using UnityEngine;
using System.Collections;
public class LoadLevel : MenuBaseScreen 
{
	public static string	NextLevel;
	
	private void Awake()
	{
		base.Awake();
	}
	private IEnumerator Start()
	{
		base.Start();
		
		AsyncOperation ao = Resources.UnloadUnusedAssets();
		
		yield return ao;

		System.GC.Collect();
		
		Invoke("LoadNewLevel" , 0f);
		
	}
	
	private void Update()
	{
		base.Update();
	}
	
	private void LoadNewLevel()
	{
		string _tempNextLevel = NextLevel;
		
		
		// For example, "arena" becomes "arena_ld", while a name that already contains "_ld" stays
		// unchanged.
		if(Globals.IsLDDevice && !_tempNextLevel.Contains("_ld"))
		{
			_tempNextLevel+= "_ld";
		}
		
		Application.LoadLevel(_tempNextLevel);
	}

}
