/*
 * Turns a UIButton into game input: a press latches a flag that IsPressed hands out once, and
 * Update polls the button state each frame for IsHoldDown.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class PMControl : PlayMotionBehaviour 
{
	public KeyCode AssignKey;
	public UIButton uiButton;

	private bool m_pressed;
	private bool m_holdDown;

	protected override void Awake()
	{
		base.Awake();

		uiButton = GetComponent<UIButton>();
	}

	protected override void Start() 
	{
		base.Start();

		// Fires on press, not release.
		uiButton.whenToInvoke = POINTER_INFO.INPUT_EVENT.PRESS;
		uiButton.SetValueChangedDelegate(ValueChangedDelegate);
	}

	protected override void Update()
	{
		base.Update();

		// Hold down check
		if (uiButton.controlState == UIButton.CONTROL_STATE.ACTIVE)
		{
			m_holdDown = true;
		}
		else
		{
			m_holdDown = false;
		}
	}

	public bool IsPressed
	{
		get 
		{
			// Read-and-clear: the first read after a press is true, later reads false until the
			// next press.
			bool b = m_pressed;
			m_pressed = false;
			return b;
		} 
	}

	public bool IsHoldDown
	{
		get
		{
			return m_holdDown;
		}
	}

	public bool IsControlEnabled
	{
		get
		{
			return uiButton.controlIsEnabled;
		}
		set
		{
			// Resets the button state before enabling or disabling it, so a held ACTIVE state does
			// not carry over.
			uiButton.SetState(UIButton.CONTROL_STATE.NORMAL);
			uiButton.controlIsEnabled = value;
		}
	}

	private void ValueChangedDelegate(IUIObject obj)
	{
		m_pressed = true;
	}
}
