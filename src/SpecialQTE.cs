using UnityEngine;

/// <summary>
/// The quick-time overlay of the player's revenge special move. Activate shows it and holds both
/// fighters and the special camera; for QTE_TIME seconds every tap on "qte_button" raises the
/// damage multiplier by TAP_BONUS, from 1 up to MAX_DAMAGE_PERCENTAGE. Then the overlay hides and
/// the attacker resumes (its ResumeAnimation), and the move's damage, read at its end, is
/// multiplied by DamagePercentage.
/// </summary>
public class SpecialQTE : MonoBehaviour
{
	public const float QTE_TIME = 2.0f;
	public const float TAP_BONUS = 0.1f;
	public const float MIN_DAMAGE_PERCENTAGE = 1.0f;
	public const float MAX_DAMAGE_PERCENTAGE = 2.0f;

	public float DamagePercentage = MIN_DAMAGE_PERCENTAGE;

	private UIButton m_tapButton;
	private SpriteText m_tapCountText;
	private StateManager m_attacker;
	private int m_tapCount;
	private float m_timeLeft;
	private bool m_bIsRunning;

	void Awake()
	{
		m_tapButton = transform.Find("qte_button").GetComponent<UIButton>();
		m_tapButton.SetValueChangedDelegate(TapDelegate);
		m_tapCountText = transform.Find("qte_text").GetComponent<SpriteText>();

		gameObject.SetActive(false);
	}

	public void Activate()
	{
		m_tapCount = 0;
		DamagePercentage = MIN_DAMAGE_PERCENTAGE;
		m_timeLeft = QTE_TIME;
		m_bIsRunning = true;
		gameObject.SetActive(true);
		ShowCount();

		// The overlay belongs to the player's fighter, the one the input drives.
		GameObject inputManager = GameObject.Find("InputManager");
		m_attacker = (inputManager != null) ? inputManager.GetComponent<InputManager>().ActivePlayerSM : null;

		if (m_attacker != null && m_attacker.IsInSpecialMove)
		{
			m_attacker.Pause(false);
			m_attacker.OpponentSM.Pause(false);
			if (m_attacker.SpecialCam != null)
				m_attacker.SpecialCam.Pause();
		}
		else
		{
			m_attacker = null;
		}
	}

	void Update()
	{
		if (!m_bIsRunning)
			return;

		m_timeLeft -= Time.deltaTime;
		if (m_timeLeft <= 0f)
			Finish();
	}

	void TapDelegate(IUIObject obj)
	{
		if (!m_bIsRunning)
			return;

		m_tapCount++;
		DamagePercentage = Mathf.Min(MAX_DAMAGE_PERCENTAGE, MIN_DAMAGE_PERCENTAGE + m_tapCount * TAP_BONUS);
		ShowCount();
	}

	void ShowCount()
	{
		m_tapCountText.Text = "x" + DamagePercentage.ToString("0.0");
	}

	void Finish()
	{
		m_bIsRunning = false;
		gameObject.SetActive(false);

		if (m_attacker != null)
		{
			m_attacker.SendMessage("ResumeAnimation", null, SendMessageOptions.DontRequireReceiver);
			m_attacker = null;
		}
	}
}
