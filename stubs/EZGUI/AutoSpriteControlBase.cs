// Replacement for the EZ GUI asset: AutoSpriteControlBase, the base of the controls (delegates, enabled flag, text, host input).
using System;
using UnityEngine;

/// <summary>
/// Base of UIButton, UIRadioBtn, UIStateToggleBtn, UIProgressBar and UITextField. Keeps the value-changed and
/// input delegates, the enabled flag and the control's text. The host drives it through HostTap/HostHold/HostRelease.
/// </summary>
public class AutoSpriteControlBase : AutoSpriteBase, IUIObject
{
	/// <summary>The pointer event on which the control "clicks" (value-changed delegates, methodToInvoke).</summary>
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	/// <summary>Seconds before methodToInvoke runs.</summary>
	public float delay;
	/// <summary>Name of the method invoked on scriptWithMethodToInvoke on a click.</summary>
	public string methodToInvoke = "";
	/// <summary>True once the control is being deleted; it then ignores input.</summary>
	public bool deleted;

	protected bool m_controlIsEnabled = true;
	protected string m_text = "";
	protected EZValueChangedDelegate m_changeDelegate;
	protected EZInputDelegate m_inputDelegate;

	/// <summary>Script whose methodToInvoke runs on a click (a property so scene placeholders leave it null).</summary>
	public MonoBehaviour scriptWithMethodToInvoke { get; set; }

	public virtual bool controlIsEnabled
	{
		get { return m_controlIsEnabled; }
		set { m_controlIsEnabled = value; }
	}

	public virtual string Text
	{
		get { return m_text; }
		set { m_text = value; }
	}

	public void SetValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changeDelegate = del;
	}

	public void AddValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changeDelegate += del;
	}

	public void RemoveValueChangedDelegate(EZValueChangedDelegate del)
	{
		m_changeDelegate -= del;
	}

	public void SetInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate = del;
	}

	public void AddInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate += del;
	}

	public void RemoveInputDelegate(EZInputDelegate del)
	{
		m_inputDelegate -= del;
	}

	/// <summary>Base input handling (EZ GUI hands the event on to a container here; there is none).</summary>
	public virtual void OnInput(ref POINTER_INFO ptr)
	{
	}

	/// <summary>
	/// Gives an event to the input delegates if the control takes input; false when it is deleted, disabled or
	/// hidden (before or after the delegates ran).
	/// </summary>
	protected bool ReceiveInput(ref POINTER_INFO ptr)
	{
		if (deleted || !m_controlIsEnabled || IsHidden())
			return false;
		if (m_inputDelegate != null)
			m_inputDelegate(ref ptr);
		return !deleted && m_controlIsEnabled && !IsHidden();
	}

	/// <summary>Runs methodToInvoke on scriptWithMethodToInvoke (by name, after delay).</summary>
	protected void InvokeMethod()
	{
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
			scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
	}

	/// <summary>Calls the value-changed delegates with this control.</summary>
	protected void CallChangeDelegate()
	{
		if (m_changeDelegate != null)
			m_changeDelegate(this);
	}

	/// <summary>A click: methodToInvoke, then the value-changed delegates, as EZ GUI does.</summary>
	protected void InvokeClick()
	{
		InvokeMethod();
		CallChangeDelegate();
	}

	public virtual void Copy(SpriteRoot s, ControlCopyFlags flags)
	{
		if ((flags & ControlCopyFlags.Appearance) == ControlCopyFlags.Appearance)
			base.Copy(s);
		AutoSpriteControlBase c = s as AutoSpriteControlBase;
		if (c == null)
			return;
		if ((flags & ControlCopyFlags.Settings) == ControlCopyFlags.Settings)
		{
			whenToInvoke = c.whenToInvoke;
			delay = c.delay;
		}
		if ((flags & ControlCopyFlags.Invocation) == ControlCopyFlags.Invocation)
		{
			scriptWithMethodToInvoke = c.scriptWithMethodToInvoke;
			methodToInvoke = c.methodToInvoke;
			m_changeDelegate = c.m_changeDelegate;
			m_inputDelegate = c.m_inputDelegate;
		}
		if ((flags & ControlCopyFlags.State) == ControlCopyFlags.State)
		{
			m_controlIsEnabled = c.m_controlIsEnabled;
			m_stateIndex = c.m_stateIndex;
		}
		if ((flags & ControlCopyFlags.Text) == ControlCopyFlags.Text)
			m_text = c.m_text;
	}

	public override void Copy(SpriteRoot s)
	{
		Copy(s, ControlCopyFlags.All);
	}

	// ---- Host input (the touches a player would make) ----

	/// <summary>True when a touch reaches the control: not destroyed or deleted, active in the hierarchy,
	/// component enabled, controlIsEnabled and not hidden.</summary>
	public bool HostCanTap
	{
		get { return this != null && !deleted && gameObject.activeInHierarchy && enabled && m_controlIsEnabled && !IsHidden(); }
	}

	/// <summary>A tap: PRESS then TAP, as EZ GUI sends them for a click.</summary>
	public virtual void HostTap()
	{
		if (!HostCanTap)
			return;
		HostSend(POINTER_INFO.INPUT_EVENT.PRESS);
		HostSend(POINTER_INFO.INPUT_EVENT.TAP);
	}

	/// <summary>The touch goes down and stays (PRESS).</summary>
	public virtual void HostHold()
	{
		if (!HostCanTap)
			return;
		HostSend(POINTER_INFO.INPUT_EVENT.PRESS);
	}

	/// <summary>The held touch is lifted (RELEASE).</summary>
	public virtual void HostRelease()
	{
		if (this == null || deleted)
			return;
		HostSend(POINTER_INFO.INPUT_EVENT.RELEASE);
	}

	protected void HostSend(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = this;
		ptr.devicePos = transform.position;
		OnInput(ref ptr);
	}
}
