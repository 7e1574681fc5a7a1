using UnityEngine;
using System.Collections;

/// <summary>
/// Battery meter on an "energy_bg" object: one cell per energy unit ("energy_1" .. "energy_5")
/// lit up to RobotCurrentEnergy, and a count text ("energy_count", "3/5"). The caller sets
/// RobotCurrentEnergy and then calls UpdateRobotEnergy.
/// </summary>
public class EnergyMeter : MonoBehaviour
{
	public const int MAX_ENERGY = 5;

	private int m_robotCurrentEnergy;
	private GameObject[] m_cells;
	private SpriteText m_countText;

	void Awake()
	{
		GetAllHandlers();
	}

	void GetAllHandlers()
	{
		if (m_cells != null)
			return;

		m_cells = new GameObject[MAX_ENERGY];
		for (int i = 0; i < MAX_ENERGY; i++)
		{
			Transform cell = transform.Find("energy_" + (i + 1));
			m_cells[i] = (cell != null) ? cell.gameObject : null;
		}

		Transform count = transform.Find("energy_count");
		if (count != null)
			m_countText = count.GetComponent<SpriteText>();
	}

	public int RobotCurrentEnergy
	{
		get { return m_robotCurrentEnergy; }
		set { m_robotCurrentEnergy = Mathf.Clamp(value, 0, MAX_ENERGY); }
	}

	/// <summary>
	/// Lights the cells up to the current energy and writes the count.
	/// </summary>
	public void UpdateRobotEnergy()
	{
		GetAllHandlers();

		for (int i = 0; i < m_cells.Length; i++)
		{
			if (m_cells[i] != null)
				m_cells[i].SetActive(i < m_robotCurrentEnergy);
		}

		if (m_countText != null)
			m_countText.Text = m_robotCurrentEnergy + "/" + MAX_ENERGY;
	}

	/// <summary>
	/// Blinks the last lit cell once, for a single unit gained.
	/// </summary>
	public IEnumerator PlaySingleEnergyVFX()
	{
		GetAllHandlers();

		int index = m_robotCurrentEnergy - 1;
		if (index >= 0 && index < m_cells.Length && m_cells[index] != null)
		{
			m_cells[index].SetActive(false);
			yield return new WaitForSeconds(0.15f);
		}

		UpdateRobotEnergy();
	}

	/// <summary>
	/// Lights the cells one after another up to the current energy, for a full refill.
	/// </summary>
	public IEnumerator PlayFullEnergyVFX()
	{
		GetAllHandlers();

		for (int i = 0; i < m_cells.Length; i++)
		{
			if (m_cells[i] != null)
				m_cells[i].SetActive(false);
		}

		for (int i = 0; i < m_robotCurrentEnergy && i < m_cells.Length; i++)
		{
			yield return new WaitForSeconds(0.1f);
			if (m_cells[i] != null)
				m_cells[i].SetActive(true);
		}

		UpdateRobotEnergy();
	}

	/// <summary>
	/// Where energy gained on a result screen flies to.
	/// </summary>
	public Transform GetEnergyBarPosition()
	{
		return transform;
	}
}
