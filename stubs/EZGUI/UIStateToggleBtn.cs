// Replacement for the EZ GUI asset: UIStateToggleBtn, a button that steps through named states on each tap.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIStateToggleBtn : AutoSpriteControlBase
{
	// State names are learnt from SetToggleState(string); a state without a name is called by its number.
	private List<string> m_stateNames = new List<string>();
	private int m_curState;

	/// <summary>Number of states (at least two).</summary>
	public int StateCount
	{
		get { return Math.Max(2, m_stateNames.Count); }
	}

	public int StateNum
	{
		get { return m_curState; }
	}

	public string StateName
	{
		get { return m_curState < m_stateNames.Count ? m_stateNames[m_curState] : m_curState.ToString(); }
	}

	/// <summary>Shows state index (and makes it the toggle state); no delegates are called.</summary>
	public override void SetState(int index)
	{
		int n = StateCount;
		m_curState = ((index % n) + n) % n;
		base.SetState(m_curState);
	}

	public void SetToggleState(int s)
	{
		SetState(s);
	}

	public void SetToggleState(string stateName)
	{
		int i = m_stateNames.IndexOf(stateName);
		if (i < 0)
		{
			m_stateNames.Add(stateName);
			i = m_stateNames.Count - 1;
		}
		SetState(i);
	}

	/// <summary>Advances to the next state and returns it.</summary>
	public int ToggleState()
	{
		SetState(m_curState + 1);
		return m_curState;
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted)
			return;
		bool received = ReceiveInput(ref ptr);
		base.OnInput(ref ptr);
		if (received && ptr.evt == whenToInvoke)
		{
			ToggleState();
			InvokeClick();
		}
	}
}
