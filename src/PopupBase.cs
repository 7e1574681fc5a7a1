/*
 * Base for menu popups and drawers that fades every collected child SpriteRoot and SpriteText by
 * driving their alpha each frame; Popup types also get a small scale bounce. ShowScreen and
 * HideScreen either apply the end state at once or set a fade flag. Update then advances the fade
 * until alpha reaches 1 or 0, and deactivates the object at the end of a fade-out.
 */
using UnityEngine;
public class PopupBase : MenuBaseScreen
{
	public enum eScreenType
	{
		Popup = 0,
		Drawer = 1
	}

	public eScreenType ScreenType;
	private SpriteRoot[] m_allSRNodes;
	private SpriteText[] m_allSTNodes;
	private bool m_fadeIn;
	private bool m_fadeOut;
	private float m_fadeAlpha;
	/// <summary>
	/// This is a rate, not a duration: alpha moves by DeltaTime times this value each frame, so at
	/// 5 a full fade ends once DeltaTime has summed to 0.2.
	/// </summary>
	public float m_fadeTime = 5f;
	private Transform m_myTransform;
	/// <summary>
	/// Popups start at 0.95 and ease toward 1.05; once within 0.01 of it, the target switches to 1,
	/// giving a slight overshoot.
	/// </summary>
	private Vector3 m_startScale = new Vector3(0.95f, 0.95f, 1f);
	private Vector3 m_midScale = new Vector3(1.05f, 1.05f, 1f);
	private Vector3 m_targetScale;

	protected virtual void Awake()
	{
		base.Awake();
		m_myTransform = base.transform;
	}

	protected virtual void Start()
	{
		base.Start();
		LoadAllChildHandles();
	}

	protected void LoadAllChildHandles()
	{
		// Collected once in Start. GetComponentsInChildren skips inactive children, and nodes
		// added later are never faded.
		m_allSRNodes = GetComponentsInChildren<SpriteRoot>();
		m_allSTNodes = GetComponentsInChildren<SpriteText>();
	}

	protected virtual void Update()
	{
		base.Update();
		// Fade-out wins: while both flags are set, only the fade-out branch runs. Reaching alpha 1
		// ends the fade-in and snaps the scale to one.
		if (m_fadeIn && !m_fadeOut)
		{
			m_fadeAlpha += DeltaTime * m_fadeTime;
			if (m_fadeAlpha >= 1f)
			{
				m_fadeAlpha = 1f;
				m_fadeIn = false;
				m_myTransform.localScale = Vector3.one;
			}
			if (m_allSRNodes != null)
			{
				for (int i = 0; i < m_allSRNodes.Length; i++)
				{
					Color color = m_allSRNodes[i].Color;
					color.a = m_fadeAlpha;
					m_allSRNodes[i].SetColor(color);
				}
			}
			if (m_allSTNodes != null)
			{
				for (int j = 0; j < m_allSTNodes.Length; j++)
				{
					Color color2 = m_allSTNodes[j].Color;
					color2.a = m_fadeAlpha;
					m_allSTNodes[j].SetColor(color2);
				}
			}
			if (ScreenType == eScreenType.Popup)
			{
				m_myTransform.localScale = Vector3.Lerp(m_myTransform.localScale, m_targetScale, Time.deltaTime * 20f);
				if ((Mathf.Abs((m_myTransform.localScale - m_midScale).magnitude) <= 0.01f))
				{
					m_targetScale = Vector3.one;
				}
			}
		}
		if (m_fadeOut)
		{
			m_fadeAlpha -= DeltaTime * m_fadeTime;
			// Reaching alpha 0 deactivates the object, which is how a non-immediate HideScreen
			// finally hides it.
			if (m_fadeAlpha <= 0f)
			{
				m_fadeAlpha = 0f;
				m_fadeOut = false;
				gameObject.SetActive(false);
			}
			if (m_allSRNodes != null)
			{
				for (int k = 0; k < m_allSRNodes.Length; k++)
				{
					Color color3 = m_allSRNodes[k].Color;
					color3.a = m_fadeAlpha;
					m_allSRNodes[k].SetColor(color3);
				}
			}
			if (m_allSTNodes != null)
			{
				for (int l = 0; l < m_allSTNodes.Length; l++)
				{
					Color color4 = m_allSTNodes[l].Color;
					color4.a = m_fadeAlpha;
					m_allSTNodes[l].SetColor(color4);
				}
			}
			if (ScreenType == eScreenType.Popup)
			{
				m_myTransform.localScale = Vector3.Lerp(m_myTransform.localScale, m_targetScale, Time.deltaTime * 20f);
				if ((Mathf.Abs((m_myTransform.localScale - m_midScale).magnitude) <= 0.01f))
				{
					m_targetScale = Vector3.one;
				}
			}
		}
	}

	public virtual void GetAllHandler()
	{
	}

	public virtual void ShowScreen(bool immidiate = false)
	{
		if (immidiate)
		{
			m_fadeAlpha = 1f;
			m_fadeOut = false;
			// As in HideScreen, child nodes not yet collected by Start are skipped.
			if (m_allSRNodes != null)
			{
				for (int i = 0; i < m_allSRNodes.Length; i++)
				{
					Color color = m_allSRNodes[i].Color;
					color.a = m_fadeAlpha;
					m_allSRNodes[i].SetColor(color);
				}
			}
			if (m_allSTNodes != null)
			{
				for (int j = 0; j < m_allSTNodes.Length; j++)
				{
					Color color2 = m_allSTNodes[j].Color;
					color2.a = m_fadeAlpha;
					m_allSTNodes[j].SetColor(color2);
				}
			}
		}
		else
		{
			m_fadeIn = true;
			m_fadeOut = false;
			if (ScreenType == eScreenType.Popup)
			{
				// Popup scale restarts at 0.95 on every animated show, whatever it was before.
				m_myTransform.localScale = m_startScale;
				m_targetScale = m_midScale;
			}
		}
		gameObject.SetActive(true);
	}

	public virtual void HideScreen(bool immidiate = false)
	{
		if (immidiate)
		{
			m_fadeAlpha = 0f;
			if (m_allSRNodes != null)
			{
				for (int i = 0; i < m_allSRNodes.Length; i++)
				{
					Color color = m_allSRNodes[i].Color;
					color.a = m_fadeAlpha;
					m_allSRNodes[i].SetColor(color);
				}
			}
			if (m_allSTNodes != null)
			{
				for (int j = 0; j < m_allSTNodes.Length; j++)
				{
					Color color2 = m_allSTNodes[j].Color;
					color2.a = m_fadeAlpha;
					m_allSTNodes[j].SetColor(color2);
				}
			}
			gameObject.SetActive(false);
		}
		else
		{
			// The object stays active until Update brings alpha to 0, and popups grow toward 1.05
			// while they fade.
			m_fadeOut = true;
			m_fadeIn = false;
			if (ScreenType == eScreenType.Popup)
			{
				m_targetScale = m_midScale;
			}
		}
	}

	public virtual void UpdateScreen()
	{
	}

	public virtual string BackScreenName()
	{
		return string.Empty;
	}
}
