using UnityEngine;

/// <summary>
/// Names of the interface sound effects, the keys of UISFXHelper.uiSfxDict (data/sfx/ui_sfx).
/// </summary>
public class SFXManager
{
	public const string _UI_BUTTON_TAP_QUICK = "_UI_BUTTON_TAP_QUICK";
	public const string _UI_HOME_EXIT = "_UI_HOME_EXIT";
}
