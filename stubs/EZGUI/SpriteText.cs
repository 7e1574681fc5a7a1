// Replacement for the EZ GUI asset: SpriteText, a text label (one string behind Text and text, color, font, size, hidden state).
using System;
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	/// <summary>The label's text; Text reads and writes this same string.</summary>
	public string text = "";
	public Color color = Color.white;
	public TextAsset font;
	public float characterSize = 1f;

	protected Material m_fontMaterial;
	protected bool m_hidden;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCharacterSize(float size)
	{
		characterSize = size;
	}

	public void SetFont(TextAsset newFont, Material fontMaterial)
	{
		font = newFont;
		m_fontMaterial = fontMaterial;
	}

	public void Hide(bool tf)
	{
		m_hidden = tf;
	}

	public bool IsHidden()
	{
		return m_hidden;
	}
}
