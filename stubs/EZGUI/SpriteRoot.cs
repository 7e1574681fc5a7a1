// Replacement for the EZ GUI asset: SpriteRoot, SpriteBase, AutoSpriteBase and PackedSprite (sprites keep color, texture, hidden state, state index).
using System;
using UnityEngine;

/// <summary>Base of every EZ GUI sprite: color, size, texture and hidden state. Nothing is drawn.</summary>
public class SpriteRoot : MonoBehaviour
{
	public Color color = Color.white;
	public float width;
	public float height;

	protected Texture2D m_texture;
	protected bool m_hidden;

	public Color Color
	{
		get { return color; }
		set { SetColor(value); }
	}

	public virtual void SetColor(Color c)
	{
		color = c;
	}

	public virtual void SetTexture(Texture2D tex)
	{
		m_texture = tex;
	}

	public virtual void Hide(bool tf)
	{
		m_hidden = tf;
	}

	public bool IsHidden()
	{
		return m_hidden;
	}

	/// <summary>Takes over the appearance of another sprite.</summary>
	public virtual void Copy(SpriteRoot s)
	{
		if (s == null)
			return;
		color = s.color;
		width = s.width;
		height = s.height;
		m_texture = s.m_texture;
		m_hidden = s.m_hidden;
	}
}

/// <summary>A sprite that plays named frame animations.</summary>
public class SpriteBase : SpriteRoot
{
	protected string m_animName;

	public void PlayAnim(string name)
	{
		m_animName = name;
	}
}

/// <summary>A sprite with numbered states (the look of a control).</summary>
public class AutoSpriteBase : SpriteBase
{
	protected int m_stateIndex;

	public virtual void SetState(int index)
	{
		m_stateIndex = index;
	}
}

/// <summary>A packed-atlas sprite.</summary>
public class PackedSprite : AutoSpriteBase
{
}
