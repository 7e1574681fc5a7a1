/*
 * A screen with no controls of its own: Awake calls an empty GetAllHandler, showing and hiding
 * only toggle the GameObject active, HideScreen always reports true, and BackScreenName returns an
 * empty string.
 */
using UnityEngine;

public class GameStopFeedback : MenuBaseScreen, IMenuScreen
{
	#region MONOBEHAVIOUR_METHODS
	protected override void Awake()
	{
		base.Awake ();
		GetAllHandler ();
	}
	protected override void Start () 
	{
		base.Start();
	}
	protected override void Update () 
	{
		base.Update ();
	}
	#endregion

	#region PUBLIC_MEMBERS
	public void GetAllHandler()
	{
	}	
	public void ShowScreen (bool immidiate = false)
	{
		gameObject.SetActive (true);
	}

	public bool HideScreen(bool immidiate = false)
	{
		gameObject.SetActive(false);
		return true;
	}

	public void UpdateScreen()
	{
	}

	public string BackScreenName () 
	{
		return string.Empty;
	}
	#endregion 
}
