// Replacement for the EZ GUI asset: UIProgressBar, a bar showing a value from 0 to 1.
using System;
using UnityEngine;

public class UIProgressBar : AutoSpriteControlBase
{
	private float m_value;

	/// <summary>Fill fraction, kept within 0..1.</summary>
	public float Value
	{
		get { return m_value; }
		set { m_value = Math.Max(0f, Math.Min(1f, value)); }
	}

	public override void OnInput(ref POINTER_INFO ptr)
	{
		ReceiveInput(ref ptr);
		base.OnInput(ref ptr);
	}
}
