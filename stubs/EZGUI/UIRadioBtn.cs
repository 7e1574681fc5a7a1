// Replacement for the EZ GUI asset: UIRadioBtn, a radio button (one true value per group: same parent, or radioGroup).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase
{
	/// <summary>Buttons with the same parent transform form a group (EZ GUI default); else the same radioGroup number.</summary>
	public bool useParentForGrouping = true;
	public int radioGroup;

	private static List<UIRadioBtn> s_buttons = new List<UIRadioBtn>();
	private bool m_value;

	public UIRadioBtn()
	{
		s_buttons.Add(this);
	}

	private void Awake()
	{
		// Clones made by Instantiate may skip the constructor.
		if (!s_buttons.Contains(this))
			s_buttons.Add(this);
	}

	private void OnDestroy()
	{
		s_buttons.Remove(this);
	}

	/// <summary>Setting true turns the others of the group off; a change calls the value-changed delegates.</summary>
	public bool Value
	{
		get { return m_value; }
		set
		{
			bool prev = m_value;
			m_value = value;
			if (m_value)
				PopOtherButtonsInGroup();
			SetState(m_value ? 0 : 1);
			if (prev != m_value)
				CallChangeDelegate();
		}
	}

	private bool InGroupWith(UIRadioBtn other)
	{
		if (useParentForGrouping != other.useParentForGrouping)
			return false;
		if (!useParentForGrouping)
			return radioGroup == other.radioGroup;
		Transform p = transform.parent;
		return p != null && p == other.transform.parent;
	}

	private void PopOtherButtonsInGroup()
	{
		s_buttons.RemoveAll(b => b == null);
		foreach (UIRadioBtn b in s_buttons.ToArray())
		{
			if (b != this && b.m_value && InGroupWith(b))
				b.Value = false;
		}
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted)
			return;
		bool received = ReceiveInput(ref ptr);
		base.OnInput(ref ptr);
		if (received && ptr.evt == whenToInvoke)
		{
			Value = true;
			InvokeMethod();
		}
	}
}
