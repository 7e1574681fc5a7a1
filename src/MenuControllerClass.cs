using UnityEngine;

/// <summary>
/// Names of MenuController's mini popups, as MenuController.ShowMiniPopupScreen takes them.
/// </summary>
public class MenuControllerClass
{
	public enum eMiniPopupName
	{
		EnergyRefillPopUp
	}
}
