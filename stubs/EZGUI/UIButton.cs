// Replacement for the EZ GUI asset: UIButton, a push button (NORMAL/ACTIVE states while pressed, click delegates).
using System;
using UnityEngine;

public class UIButton : AutoSpriteControlBase
{
	public enum CONTROL_STATE
	{
		NORMAL,
		OVER,
		ACTIVE,
		DISABLED
	}

	/// <summary>When true, the button clicks while held (on each event it gets in the ACTIVE state).</summary>
	public bool repeat;

	protected CONTROL_STATE m_ctrlState = CONTROL_STATE.NORMAL;

	/// <summary>ACTIVE while pressed or held down.</summary>
	public CONTROL_STATE controlState
	{
		get { return m_ctrlState; }
	}

	public void SetControlState(CONTROL_STATE s)
	{
		m_ctrlState = s;
		base.SetState((int)s);
	}

	public void SetState(CONTROL_STATE s)
	{
		SetControlState(s);
	}

	public override bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set
		{
			m_controlIsEnabled = value;
			if (!value)
				SetControlState(CONTROL_STATE.DISABLED);
			else if (m_ctrlState == CONTROL_STATE.DISABLED)
				SetControlState(CONTROL_STATE.NORMAL);
		}
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted)
			return;
		if (!ReceiveInput(ref ptr))
		{
			base.OnInput(ref ptr);
			return;
		}
		switch (ptr.evt)
		{
			case POINTER_INFO.INPUT_EVENT.PRESS:
				SetControlState(CONTROL_STATE.ACTIVE);
				break;
			case POINTER_INFO.INPUT_EVENT.TAP:
			case POINTER_INFO.INPUT_EVENT.RELEASE:
			case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
				SetControlState(CONTROL_STATE.NORMAL);
				break;
		}
		base.OnInput(ref ptr);
		if (repeat ? m_ctrlState == CONTROL_STATE.ACTIVE : ptr.evt == whenToInvoke)
			InvokeClick();
	}

	/// <summary>Lifting the touch always leaves the pressed state, even if the button was disabled meanwhile.</summary>
	public override void HostRelease()
	{
		base.HostRelease();
		if (this != null && m_ctrlState == CONTROL_STATE.ACTIVE)
			SetControlState(CONTROL_STATE.NORMAL);
	}
}
