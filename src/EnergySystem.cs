using UnityEngine;
using System;

/// <summary>
/// Per-robot battery. Each league-type fight spends one unit, one unit comes back every refill
/// period (real time, as on the device), and gems or rewards can fill it. The count and the time
/// the last unit came back are saved per robot under the robot name plus a fixed suffix. Energy
/// support cards shorten the refill period by their bonus percentage.
/// </summary>
public class EnergySystem
{
	private const string Key_CurrentEnergy = "CurrentEnergy";
	private const string Key_LastRefillTime = "EnergyLastRefillTime";

	private string m_robotName;
	private int m_maxEnergy;
	private int m_currentEnergy;
	private TimeSpan m_baseRefillTime;
	private TimeSpan m_refillTime;
	/// <summary>
	/// When the robot is not full, the time the refill period now running began.
	/// </summary>
	private DateTime m_lastRefillTime;

	private IMenuScreen m_updateScreen;

	public EnergySystem(string robotName, int maxEnergy, TimeSpan refillTime)
	{
		m_robotName = robotName;
		m_maxEnergy = maxEnergy;
		m_baseRefillTime = refillTime;
		m_refillTime = refillTime;

		m_currentEnergy = Mathf.Clamp(CustomPlayerPref.GetInt(m_robotName + Key_CurrentEnergy, m_maxEnergy), 0, m_maxEnergy);

		long ticks = Convert.ToInt64(CustomPlayerPref.GetString(m_robotName + Key_LastRefillTime, "0"));
		m_lastRefillTime = (ticks == 0) ? DateTime.Now : new DateTime(ticks);

		ChangeEnergyRefillTime(robotName);
		UpdateEnergyBar();
	}

	/// <summary>
	/// The screen told when the energy changes (garage, refill popup).
	/// </summary>
	public IMenuScreen UpdateScreen
	{
		set { m_updateScreen = value; }
	}

	public int CurrentEnergy
	{
		get { return m_currentEnergy; }
	}

	public bool IsCurrentEnergyFull
	{
		get { return m_currentEnergy >= m_maxEnergy; }
	}

	public bool IsRobotOutOfEnergy
	{
		get { return m_currentEnergy <= 0; }
	}

	/// <summary>
	/// Seconds until every missing unit is back: what is left of the running period plus one
	/// whole period per further missing unit.
	/// </summary>
	public int SecondsLeftToBatteryFull
	{
		get
		{
			if (IsCurrentEnergyFull)
				return 0;

			TimeSpan left = UpdateEnergyBar();
			int missing = m_maxEnergy - m_currentEnergy;
			return (int)(left.TotalSeconds + (missing - 1) * m_refillTime.TotalSeconds);
		}
	}

	/// <summary>
	/// Credits every unit whose refill period has passed and returns the time left until the next
	/// one (zero when full). Called every frame by the screens that show the battery.
	/// </summary>
	public TimeSpan UpdateEnergyBar()
	{
		if (IsCurrentEnergyFull)
			return TimeSpan.Zero;

		DateTime now = DateTime.Now;
		double periodSeconds = m_refillTime.TotalSeconds;
		int gained = (int)((now - m_lastRefillTime).TotalSeconds / periodSeconds);
		if (gained > 0)
		{
			m_currentEnergy = Mathf.Min(m_maxEnergy, m_currentEnergy + gained);
			m_lastRefillTime = m_lastRefillTime.AddSeconds(gained * periodSeconds);
			Save();
			NotifyScreen();

			if (IsCurrentEnergyFull)
				return TimeSpan.Zero;
		}

		return m_lastRefillTime.AddSeconds(periodSeconds) - now;
	}

	/// <summary>
	/// Spends energy, e.g. one unit per fight. Leaving a full battery starts the refill period.
	/// </summary>
	public void DepleteEnergyBar(int amount)
	{
		UpdateEnergyBar();

		if (IsCurrentEnergyFull)
			m_lastRefillTime = DateTime.Now;

		m_currentEnergy = Mathf.Max(0, m_currentEnergy - amount);
		Save();
		NotifyScreen();
	}

	/// <summary>
	/// Adds units (share rewards), never above the maximum.
	/// </summary>
	public void FillEnergyBar(int amount)
	{
		UpdateEnergyBar();

		m_currentEnergy = Mathf.Min(m_maxEnergy, m_currentEnergy + amount);
		if (IsCurrentEnergyFull)
			m_lastRefillTime = DateTime.Now;
		Save();
		NotifyScreen();
	}

	public void FillFullEnergy()
	{
		m_currentEnergy = m_maxEnergy;
		m_lastRefillTime = DateTime.Now;
		Save();
		NotifyScreen();
	}

	/// <summary>
	/// Applies the owned energy support cards: a bonus of 0.10 makes the refill period 10% shorter.
	/// The period now running is kept; only its length changes.
	/// </summary>
	public void ChangeEnergyRefillTime(string robotName)
	{
		float bonus = SupportCardManager.Instance.GetAllCardsBonus(robotName, eCardCategory.ENERGY);
		m_refillTime = TimeSpan.FromSeconds(m_baseRefillTime.TotalSeconds * (1f - bonus));
	}

	private void NotifyScreen()
	{
		if (m_updateScreen != null)
			m_updateScreen.UpdateScreen();
	}

	private void Save()
	{
		CustomPlayerPref.SetInt(m_robotName + Key_CurrentEnergy, m_currentEnergy);
		CustomPlayerPref.SetString(m_robotName + Key_LastRefillTime, m_lastRefillTime.Ticks.ToString());
	}
}
