/*
 * Switches the fight HUD between two input schemes. Awake looks up three child transforms, then
 * Start reads Globals.FightControlType and turns on one scheme's objects while turning off the
 * other's; any value other than TapSwipe gets the joystick scheme.
 */
using UnityEngine;

public class ControlSystem : MonoBehaviour {
	private Transform m_joyStickAbilityAndRevenge;
	private Transform m_TapSwipeAbility;
	private Transform m_TapSwipeRevenge;
	
	public eFightControlType fightControlType = eFightControlType.Joystick;
	
	private void Awake() 
	{
        m_joyStickAbilityAndRevenge = transform.Find("BC/InputManager");
        m_TapSwipeAbility = transform.Find("BL/abilities");
        m_TapSwipeRevenge = transform.Find("BR/special_move");
	}
	
	// Use this for initialization
	void Start () {
        fightControlType = Globals.FightControlType;
		if (fightControlType == eFightControlType.TapSwipe)
		{
			EnableJoystickController(false);
			EnableTapSwipeController(true);
		}
		else 
		{
			EnableJoystickController(true);
			EnableTapSwipeController(false);
		}
	}
	
	private void EnableJoystickController(bool enable)
	{
		// Toggles each direct child rather than InputManager itself, so that object stays active
		// while its controls are hidden.
		foreach (Transform child in m_joyStickAbilityAndRevenge)
		{
			child.gameObject.SetActive(enable);
		}
	}
	
	private void EnableTapSwipeController(bool enable)
	{
		m_TapSwipeAbility.gameObject.SetActive(enable);
		m_TapSwipeRevenge.gameObject.SetActive(enable);
	}
}
