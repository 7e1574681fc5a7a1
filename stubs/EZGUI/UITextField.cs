// Replacement for the EZ GUI asset: UITextField, a text entry field (text, length limit, delegates), typed into by the host.
using System;
using UnityEngine;

public class UITextField : AutoSpriteControlBase
{
	/// <summary>Longest text kept; 0 means no limit.</summary>
	public int maxLength;

	public override string Text
	{
		get { return m_text; }
		set
		{
			string t = value ?? "";
			if (maxLength > 0 && t.Length > maxLength)
				t = t.Substring(0, maxLength);
			m_text = t;
		}
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		if (deleted)
			return;
		ReceiveInput(ref ptr);
		base.OnInput(ref ptr);
	}

	/// <summary>The player enters text (the keyboard gives the whole new text): it replaces Text, cut to
	/// maxLength, and the value-changed delegates are called. Ignored when the field does not take input.</summary>
	public void HostType(string text)
	{
		if (!HostCanTap)
			return;
		Text = text;
		InvokeClick();
	}
}
