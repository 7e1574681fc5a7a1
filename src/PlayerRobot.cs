/*
 * Tracks each of a player robot's six upgradeable stats through a timed cycle: BuyUpgrade starts a
 * delivery timer, DeliverUpgrade or DeliverPendingUpgrades moves a finished delivery to
 * install-pending, and InstallUpgrade raises the stat's stage by one. Every flag, completion time
 * and stage is written through CustomPlayerPref as soon as it changes, under a key made of the
 * robot's name plus a per-stat suffix. On construction the saved values are read back, any
 * deliveries whose time has passed are completed unless the robot is flagged as default-selected,
 * and an energy system with a 30-minute recharge span is created. FullUpgrade skips the cycle and
 * sets every stat to its maximum stage at once, adding the skipped stages to the global upgrade
 * count.
 */
using UnityEngine;

public class PlayerRobot : RobotInfo {

    /// <summary>
    /// Keys for the saved upgrade stage of each stat, prefixed by the robot name when used. The
    /// pending, install-pending and time keys written as literals below are these same texts with
    /// "Pending", "InstallPending" or "Time" appended, so renaming a constant means renaming the
    /// matching literals, or saved progress will no longer be found.
    /// </summary>
    private const string Key_healthUpgradeStage = "HealthUpgradeStage";
    private const string Key_lightDamageUpgradeStage = "LightDamageUpgradeState";
    private const string Key_heavyDamageUpgradeStage = "HeavyDamageUpgradeState";
    private const string Key_criticalHitUpgradeStage = "CriticalHitUpgradeState";
    private const string Key_speedUpgradeStage = "SpeedUpgradeState";
    private const string Key_revengeDamageUpgradeStage = "RevengeDamageUpgradeState";

    /// <summary>
    /// True from BuyUpgrade until DeliverUpgrade, InstallUpgrade or FullUpgrade clears it; it marks
    /// a purchase whose delivery timer is running or has run out but has not yet been collected.
    /// </summary>
    private bool m_healthUpgradeDeliveryPending = false;
    private bool m_lightDamageUpgradeDeliveryPending = false;
    private bool m_heavyDamageUpgradeDeliveryPending = false;
    private bool m_criticalHitUpgradeDeliveryPending = false;
    private bool m_speedUpgradeDeliveryPending = false;
    private bool m_revengeDamageUpgradeDeliveryPending = false;

    /// <summary>
    /// True after a delivery has been collected and until InstallUpgrade or FullUpgrade clears it;
    /// only then does the stat's stage change.
    /// </summary>
    private bool m_healthUpgradeInstallPending = false;
    private bool m_lightDamageUpgradeInstallPending = false;
    private bool m_heavyDamageUpgradeInstallPending = false;
    private bool m_criticalHitUpgradeInstallPending = false;
    private bool m_speedUpgradeInstallPending = false;
    private bool m_revengeDamageUpgradeInstallPending = false;

    /// <summary>
    /// Local DateTime.Now tick counts at which each delivery finishes, set by BuyUpgrade. They are
    /// 0 until a purchase is made, and 0 ticks already counts as due when compared with the current
    /// time.
    /// </summary>
    private long m_healthUpgradeCompletionTime = 0;
    private long m_lightDamageUpgradeCompletionTime = 0;
    private long m_heavyDamageUpgradeCompletionTime = 0;
    private long m_criticalHitUpgradeCompletionTime = 0;
    private long m_speedUpgradeCompletionTime = 0;
    private long m_revengeDamageUpgradeCompletionTime = 0;
    
    /// <summary>
    /// Created once in the constructor and exposed through RobotEnergy and CurrentEnergy.
    /// </summary>
    private EnergySystem m_robotEnergy;

	public PlayerRobot(string name, bool defaultSelected = false) : base(name, true)
	{
		// Loading runs before the energy system exists, so any code reached from LoadUpgradePrefs
		// must not use m_robotEnergy.
		LoadUpgradePrefs(Name, defaultSelected);
				
        // A span of 30 minutes (hours, minutes, seconds), handed to the energy system as its
        // recharge time.
        System.TimeSpan rechargeTime = new System.TimeSpan(0, 30, 0);

        m_robotEnergy = new EnergySystem(name, 5, rechargeTime);
	}
	
	/// <summary>
	/// Reads saved state in a fixed order: stages, then delivery flags, install flags and
	/// completion times, and only then delivers any that are due, because DeliverPendingUpgrades
	/// depends on the flags and times already being loaded. ApplySupportCard runs last, after the
	/// stages are in place.
	/// </summary>
	private void LoadUpgradePrefs(string robot_name, bool defaultSelected)
	{
		Stats.Health.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_healthUpgradeStage, 0);
		Stats.LightDamage.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_lightDamageUpgradeStage, 0);
		Stats.HeavyDamage.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_heavyDamageUpgradeStage, 0);
		Stats.CriticalHit.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_criticalHitUpgradeStage, 0);
		Stats.Speed.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_speedUpgradeStage, 0);
		Stats.RevengeDamage.UpgradeStage = CustomPlayerPref.GetInt(robot_name + Key_revengeDamageUpgradeStage, 0);

		// Flags are stored as ints, 1 for true and 0 for false; Convert.ToBoolean turns any
		// nonzero value into true, and a missing key falls back to 0, so false.
		m_healthUpgradeDeliveryPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HealthUpgradeStagePending", 0));
		m_lightDamageUpgradeDeliveryPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "LightDamageUpgradeStatePending", 0));
		m_heavyDamageUpgradeDeliveryPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HeavyDamageUpgradeStatePending", 0));
		m_criticalHitUpgradeDeliveryPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "CriticalHitUpgradeStatePending", 0));
		m_speedUpgradeDeliveryPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "SpeedUpgradeStatePending", 0));
		m_revengeDamageUpgradeDeliveryPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "RevengeDamageUpgradeStatePending", 0));

		m_healthUpgradeInstallPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HealthUpgradeStageInstallPending", 0));
		m_lightDamageUpgradeInstallPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "LightDamageUpgradeStateInstallPending", 0));
		m_heavyDamageUpgradeInstallPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "HeavyDamageUpgradeStateInstallPending", 0));
		m_criticalHitUpgradeInstallPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "CriticalHitUpgradeStateInstallPending", 0));
		m_speedUpgradeInstallPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "SpeedUpgradeStateInstallPending", 0));
		m_revengeDamageUpgradeInstallPending = System.Convert.ToBoolean(CustomPlayerPref.GetInt(robot_name + "RevengeDamageUpgradeStateInstallPending", 0));

		// Completion times are 64-bit tick counts, too large for a 32-bit int, so they are stored
		// as decimal text and parsed back with Convert.ToInt64. A missing key yields "0", which
		// parses to tick 0.
		m_healthUpgradeCompletionTime = System.Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "HealthUpgradeStageTime", "0"));
		m_lightDamageUpgradeCompletionTime = System.Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "LightDamageUpgradeStateTime", "0"));
		m_heavyDamageUpgradeCompletionTime = System.Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "HeavyDamageUpgradeStateTime", "0"));
		m_criticalHitUpgradeCompletionTime = System.Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "CriticalHitUpgradeStateTime", "0"));
		m_speedUpgradeCompletionTime = System.Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "SpeedUpgradeStateTime", "0"));
		m_revengeDamageUpgradeCompletionTime = System.Convert.ToInt64(CustomPlayerPref.GetString(robot_name + "RevengeDamageUpgradeStateTime", "0"));	
			
		// When defaultSelected is true, finished deliveries are left pending here and are
		// collected only by a later call to DeliverPendingUpgrades or DeliverUpgrade.
		if(!defaultSelected)
		{
			DeliverPendingUpgrades();
		}
		ApplySupportCard();
	}

    public EnergySystem RobotEnergy
    {
        get { return m_robotEnergy; }
    }

    /// <summary>
    /// Energy for the base class is taken from this robot's own energy system, not from state held
    /// in the base.
    /// </summary>
    public override int CurrentEnergy
    {
        get { return m_robotEnergy.CurrentEnergy; }
    }

    public bool IsFullyUpgraded
    {
        get
        {
            // Uses exact equality with each stat's MAX_UPGRADE, so all six stats must sit exactly
            // at their maximum; a stage above the maximum would also give false.
            if (Stats.Health.UpgradeStage == Stats.Health.MAX_UPGRADE &&
                Stats.LightDamage.UpgradeStage == Stats.LightDamage.MAX_UPGRADE &&
                Stats.HeavyDamage.UpgradeStage == Stats.HeavyDamage.MAX_UPGRADE &&
                Stats.CriticalHit.UpgradeStage == Stats.CriticalHit.MAX_UPGRADE &&
                Stats.Speed.UpgradeStage == Stats.Speed.MAX_UPGRADE &&
                Stats.RevengeDamage.UpgradeStage == Stats.RevengeDamage.MAX_UPGRADE)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// True if at least one stat has a collected delivery waiting to be installed.
    /// </summary>
    public bool IsAnyUpgradeInstallPending
    {
        get
        {
			return m_healthUpgradeInstallPending || 
				   m_lightDamageUpgradeInstallPending ||
				   m_heavyDamageUpgradeInstallPending ||
				   m_criticalHitUpgradeInstallPending ||
				   m_speedUpgradeInstallPending ||
				   m_revengeDamageUpgradeInstallPending;
        }
    }

    /// <summary>
    /// Returns a single type even when several deliveries are pending: the checks run in a fixed
    /// order and each match overwrites the last, so the latest in the order Health, LightDamage,
    /// HeavyDamage, CriticalHit, Speed, RevengeDamage wins. For example, Health and Speed both
    /// pending gives Speed; none pending gives None.
    /// </summary>
    public eUpgradeType DeliveryPendingUpgradeType
    {
        get
        {
            eUpgradeType upgradeType = eUpgradeType.None;

            if (m_healthUpgradeDeliveryPending)
            {
                upgradeType = eUpgradeType.Health;
            }
			if (m_lightDamageUpgradeDeliveryPending)
            {
                upgradeType = eUpgradeType.LightDamage;
            }
			if (m_heavyDamageUpgradeDeliveryPending)
            {
                upgradeType = eUpgradeType.HeavyDamage;
            }
			if (m_criticalHitUpgradeDeliveryPending)
            {
                upgradeType = eUpgradeType.CriticalHit;
            }
			if (m_speedUpgradeDeliveryPending)
            {
                upgradeType = eUpgradeType.Speed;
            }
			if (m_revengeDamageUpgradeDeliveryPending)
            {
                upgradeType = eUpgradeType.RevengeDamage;
            }

            return upgradeType;
        }
    }

    public bool IsHealthUpgradeInstallPending
    {
        get { return m_healthUpgradeInstallPending; }
    }

    public bool IsLightDamageUpgradeInstallPending
    {
        get { return m_lightDamageUpgradeInstallPending; }
    }
    
    public bool IsHeavyDamageUpgradeInstallPending
    {
        get { return m_heavyDamageUpgradeInstallPending; }
    }
    
    public bool IsCriticalHitUpgradeInstallPending
    {
        get { return m_criticalHitUpgradeInstallPending; }
    }

    public bool IsSpeedUpgradeInstallPending
    {
        get { return m_speedUpgradeInstallPending; }
    }

    public bool IsRevengeDamageUpgradeInstallPending
    {
        get { return m_revengeDamageUpgradeInstallPending; }
    }

    /// <summary>
    /// Delivers every pending upgrade whose completion time has been reached, not just one. The
    /// return value is the last type delivered, in the same fixed stat order as
    /// DeliveryPendingUpgradeType, or None if nothing was due. For example, if Health and Speed are
    /// both due, both are moved to install-pending and Speed is returned.
    /// </summary>
    public eUpgradeType DeliverPendingUpgrades()
    {
        eUpgradeType upgradeType = eUpgradeType.None;

		if(m_healthUpgradeDeliveryPending)
        {
            // DateTime.Now is local time, so changing the device clock moves deliveries earlier or
            // later. The check uses >=, so a delivery is due from the exact completion tick
            // onward.
            if (System.DateTime.Now.Ticks >= m_healthUpgradeCompletionTime)
            {
                upgradeType = eUpgradeType.Health;
                DeliverUpgrade(upgradeType);
            }
        }

		if(m_lightDamageUpgradeDeliveryPending)
        {
            if (System.DateTime.Now.Ticks >= m_lightDamageUpgradeCompletionTime)
            {
                upgradeType = eUpgradeType.LightDamage;
                DeliverUpgrade(upgradeType);
            }
        }

		if(m_heavyDamageUpgradeDeliveryPending)
        {
            if (System.DateTime.Now.Ticks >= m_heavyDamageUpgradeCompletionTime)
            {
                upgradeType = eUpgradeType.HeavyDamage;
                DeliverUpgrade(upgradeType);
            }
        }

		if(m_criticalHitUpgradeDeliveryPending)
        {
            if (System.DateTime.Now.Ticks >= m_criticalHitUpgradeCompletionTime)
            {
                upgradeType = eUpgradeType.CriticalHit;
                DeliverUpgrade(upgradeType);
            }
        }

		if(m_speedUpgradeDeliveryPending)
        {
            if (System.DateTime.Now.Ticks >= m_speedUpgradeCompletionTime)
            {
                upgradeType = eUpgradeType.Speed;
                DeliverUpgrade(upgradeType);
            }
        }

		if(m_revengeDamageUpgradeDeliveryPending)
        {
            if (System.DateTime.Now.Ticks >= m_revengeDamageUpgradeCompletionTime)
            {
                upgradeType = eUpgradeType.RevengeDamage;
                DeliverUpgrade(upgradeType);
            }
        }

        return upgradeType;
    }

    /// <summary>
    /// Reports the in-memory delivery flag for one stat; None or any type not listed gives false.
    /// </summary>
    public bool IsUpgradeDeliveryPending(eUpgradeType upgradeType)
    {
        bool flag = false;

        switch (upgradeType)
        {
            case eUpgradeType.Health:
                flag = m_healthUpgradeDeliveryPending;
                break;
			case eUpgradeType.LightDamage:
                flag = m_lightDamageUpgradeDeliveryPending;
                break;
			case eUpgradeType.HeavyDamage:
                flag = m_heavyDamageUpgradeDeliveryPending;
                break;
			case eUpgradeType.CriticalHit:
                flag = m_criticalHitUpgradeDeliveryPending;
                break;
			case eUpgradeType.Speed:
                flag = m_speedUpgradeDeliveryPending;
                break;
			case eUpgradeType.RevengeDamage:
                flag = m_revengeDamageUpgradeDeliveryPending;
                break;
        }

        return flag;
    }

    /// <summary>
    /// Same lookup as IsUpgradeDeliveryPending, but for the install flag; None gives false.
    /// </summary>
    public bool IsUpgradeInstallPending(eUpgradeType upgradeType)
    {
        bool flag = false;

        switch (upgradeType)
        {
            case eUpgradeType.Health:
                flag = m_healthUpgradeInstallPending;
                break;
			case eUpgradeType.LightDamage:
                flag = m_lightDamageUpgradeInstallPending;
                break;
			case eUpgradeType.HeavyDamage:
                flag = m_heavyDamageUpgradeInstallPending;
                break;
			case eUpgradeType.CriticalHit:
                flag = m_criticalHitUpgradeInstallPending;
                break;
			case eUpgradeType.Speed:
                flag = m_speedUpgradeInstallPending;
                break;
			case eUpgradeType.RevengeDamage:
                flag = m_revengeDamageUpgradeInstallPending;
                break;
        }

        return flag;
    }

    /// <summary>
    /// Starts the delivery timer for one stat. The completion time is the current local time plus
    /// the stat's DeliveryDuration in seconds; for example, a duration of 3600 gives a completion
    /// one hour after the purchase. Calling it again for a stat that is already pending overwrites
    /// the time and restarts the wait. The stage and the install flag are left untouched, and None
    /// changes nothing.
    /// </summary>
    public void BuyUpgrade(eUpgradeType upgradeType)
    {
        switch (upgradeType)
        {
            case eUpgradeType.Health:
                m_healthUpgradeDeliveryPending = true;
                m_healthUpgradeCompletionTime = System.DateTime.Now.AddSeconds(Stats.Health.UpgradeStaticData.DeliveryDuration).Ticks;
                // The flag and the time are both saved right away, so a restart before delivery
                // still finds the purchase and its completion time through LoadUpgradePrefs.
                CustomPlayerPref.SetInt((Name + "HealthUpgradeStagePending"), System.Convert.ToInt32(m_healthUpgradeDeliveryPending));
				CustomPlayerPref.SetString(Name + "HealthUpgradeStageTime", m_healthUpgradeCompletionTime.ToString());
                break;
			case eUpgradeType.LightDamage:
                m_lightDamageUpgradeDeliveryPending = true;
                m_lightDamageUpgradeCompletionTime = System.DateTime.Now.AddSeconds(Stats.LightDamage.UpgradeStaticData.DeliveryDuration).Ticks;
				CustomPlayerPref.SetInt((Name + "LightDamageUpgradeStatePending"), System.Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));
				CustomPlayerPref.SetString(Name + "LightDamageUpgradeStateTime", m_lightDamageUpgradeCompletionTime.ToString());
                break;
			case eUpgradeType.HeavyDamage:
                m_heavyDamageUpgradeDeliveryPending = true;
                m_heavyDamageUpgradeCompletionTime = System.DateTime.Now.AddSeconds(Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration).Ticks;
				CustomPlayerPref.SetInt((Name + "HeavyDamageUpgradeStatePending"), System.Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));
				CustomPlayerPref.SetString(Name + "HeavyDamageUpgradeStateTime", m_heavyDamageUpgradeCompletionTime.ToString());
                break;
			case eUpgradeType.CriticalHit:
                m_criticalHitUpgradeDeliveryPending = true;
                m_criticalHitUpgradeCompletionTime = System.DateTime.Now.AddSeconds(Stats.CriticalHit.UpgradeStaticData.DeliveryDuration).Ticks;
				CustomPlayerPref.SetInt((Name + "CriticalHitUpgradeStatePending"), System.Convert.ToInt32(m_criticalHitUpgradeDeliveryPending));
				CustomPlayerPref.SetString(Name + "CriticalHitUpgradeStateTime", m_criticalHitUpgradeCompletionTime.ToString());
                break;
			case eUpgradeType.Speed:
                m_speedUpgradeDeliveryPending = true;
                m_speedUpgradeCompletionTime = System.DateTime.Now.AddSeconds(Stats.Speed.UpgradeStaticData.DeliveryDuration).Ticks;
				CustomPlayerPref.SetInt((Name + "SpeedUpgradeStatePending"), System.Convert.ToInt32(m_speedUpgradeDeliveryPending));
				CustomPlayerPref.SetString(Name + "SpeedUpgradeStateTime", m_speedUpgradeCompletionTime.ToString());
                break;
			case eUpgradeType.RevengeDamage:
                m_revengeDamageUpgradeDeliveryPending = true;
                m_revengeDamageUpgradeCompletionTime = System.DateTime.Now.AddSeconds(Stats.RevengeDamage.UpgradeStaticData.DeliveryDuration).Ticks;
				CustomPlayerPref.SetInt((Name + "RevengeDamageUpgradeStatePending"), System.Convert.ToInt32(m_revengeDamageUpgradeDeliveryPending));
				CustomPlayerPref.SetString(Name + "RevengeDamageUpgradeStateTime", m_revengeDamageUpgradeCompletionTime.ToString());
                break;
        }
    }

    /// <summary>
    /// Moves one stat from delivery-pending to install-pending and saves both flags. It does not
    /// check the completion time or whether a delivery was pending; DeliverPendingUpgrades makes
    /// that time check before calling it. The stage is not changed here.
    /// </summary>
    public void DeliverUpgrade(eUpgradeType upgradeType)
    {
		// The same notification id is removed for every stat, so delivering any one upgrade clears
		// the upgrade-complete notification, even when other deliveries are still running. This
		// also happens for None, where the switch itself changes nothing.
		CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete);
        switch (upgradeType)
        {
            case eUpgradeType.Health:
                m_healthUpgradeDeliveryPending = false;
                CustomPlayerPref.SetInt((Name + "HealthUpgradeStagePending"), System.Convert.ToInt32(m_healthUpgradeDeliveryPending));

                m_healthUpgradeInstallPending = true;
                CustomPlayerPref.SetInt((Name + "HealthUpgradeStageInstallPending"), System.Convert.ToInt32(m_healthUpgradeInstallPending));
                break;
			case eUpgradeType.LightDamage:
                m_lightDamageUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "LightDamageUpgradeStatePending"), System.Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));

                m_lightDamageUpgradeInstallPending = true;
                CustomPlayerPref.SetInt((Name + "LightDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_lightDamageUpgradeInstallPending));
                break;
			case eUpgradeType.HeavyDamage:
                m_heavyDamageUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "HeavyDamageUpgradeStatePending"), System.Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));

                m_heavyDamageUpgradeInstallPending = true;
                CustomPlayerPref.SetInt((Name + "HeavyDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_heavyDamageUpgradeInstallPending));
                break;
			case eUpgradeType.CriticalHit:
                m_criticalHitUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "CriticalHitUpgradeStatePending"), System.Convert.ToInt32(m_criticalHitUpgradeDeliveryPending));

                m_criticalHitUpgradeInstallPending = true;
                CustomPlayerPref.SetInt((Name + "CriticalHitUpgradeStateInstallPending"), System.Convert.ToInt32(m_criticalHitUpgradeInstallPending));
                break;
			case eUpgradeType.Speed:
                m_speedUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "SpeedUpgradeStatePending"), System.Convert.ToInt32(m_speedUpgradeDeliveryPending));

                m_speedUpgradeInstallPending = true;
                CustomPlayerPref.SetInt((Name + "SpeedUpgradeStateInstallPending"), System.Convert.ToInt32(m_speedUpgradeInstallPending));
                break;
			case eUpgradeType.RevengeDamage:
                m_revengeDamageUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "RevengeDamageUpgradeStatePending"), System.Convert.ToInt32(m_revengeDamageUpgradeDeliveryPending));

                m_revengeDamageUpgradeInstallPending = true;
                CustomPlayerPref.SetInt((Name + "RevengeDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_revengeDamageUpgradeInstallPending));
                break;
        }
    }
    
    /// <summary>
    /// Completes an upgrade: both flags for the stat are cleared and saved, and the stage goes up
    /// by exactly one and is saved. For example, a Speed stage of 2 becomes 3. The increment does
    /// not depend on the flags, and no MAX_UPGRADE bound is applied in this method.
    /// </summary>
    public void InstallUpgrade(eUpgradeType upgradeType)
    {
		CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete);
        switch (upgradeType)
        {
            case eUpgradeType.Health:
                m_healthUpgradeDeliveryPending = false;
                CustomPlayerPref.SetInt((Name + "HealthUpgradeStagePending"), System.Convert.ToInt32(m_healthUpgradeDeliveryPending));

                m_healthUpgradeInstallPending = false;
                CustomPlayerPref.SetInt((Name + "HealthUpgradeStageInstallPending"), System.Convert.ToInt32(m_healthUpgradeInstallPending));

                Stats.Health.UpgradeStage += 1;
                CustomPlayerPref.SetInt(Name + Key_healthUpgradeStage, Stats.Health.UpgradeStage);
                break;
			case eUpgradeType.LightDamage:
                m_lightDamageUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "LightDamageUpgradeStatePending"), System.Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));

                m_lightDamageUpgradeInstallPending = false;
                CustomPlayerPref.SetInt((Name + "LightDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_lightDamageUpgradeInstallPending));

                Stats.LightDamage.UpgradeStage += 1;
                CustomPlayerPref.SetInt(Name + Key_lightDamageUpgradeStage, Stats.LightDamage.UpgradeStage);
                break;
			case eUpgradeType.HeavyDamage:
                m_heavyDamageUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "HeavyDamageUpgradeStatePending"), System.Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));

                m_heavyDamageUpgradeInstallPending = false;
                CustomPlayerPref.SetInt((Name + "HeavyDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_heavyDamageUpgradeInstallPending));

                Stats.HeavyDamage.UpgradeStage += 1;
                CustomPlayerPref.SetInt(Name + Key_heavyDamageUpgradeStage, Stats.HeavyDamage.UpgradeStage);
                break;
			case eUpgradeType.CriticalHit:
                m_criticalHitUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "CriticalHitUpgradeStatePending"), System.Convert.ToInt32(m_criticalHitUpgradeDeliveryPending));

                m_criticalHitUpgradeInstallPending = false;
                CustomPlayerPref.SetInt((Name + "CriticalHitUpgradeStateInstallPending"), System.Convert.ToInt32(m_criticalHitUpgradeInstallPending));

                Stats.CriticalHit.UpgradeStage += 1;
                CustomPlayerPref.SetInt(Name + Key_criticalHitUpgradeStage, Stats.CriticalHit.UpgradeStage);
                break;
			case eUpgradeType.Speed:
                m_speedUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "SpeedUpgradeStatePending"), System.Convert.ToInt32(m_speedUpgradeDeliveryPending));

                m_speedUpgradeInstallPending = false;
                CustomPlayerPref.SetInt((Name + "SpeedUpgradeStateInstallPending"), System.Convert.ToInt32(m_speedUpgradeInstallPending));

                Stats.Speed.UpgradeStage += 1;
                CustomPlayerPref.SetInt(Name + Key_speedUpgradeStage, Stats.Speed.UpgradeStage);
                break;
			case eUpgradeType.RevengeDamage:
                m_revengeDamageUpgradeDeliveryPending = false;
				CustomPlayerPref.SetInt((Name + "RevengeDamageUpgradeStatePending"), System.Convert.ToInt32(m_revengeDamageUpgradeDeliveryPending));

                m_revengeDamageUpgradeInstallPending = false;
                CustomPlayerPref.SetInt((Name + "RevengeDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_revengeDamageUpgradeInstallPending));

                Stats.RevengeDamage.UpgradeStage += 1;
                CustomPlayerPref.SetInt(Name + Key_revengeDamageUpgradeStage, Stats.RevengeDamage.UpgradeStage);
                break;
        }
		
		// Runs after the switch for any argument, None included, so every call adds one to the
		// global count and repeats the steps below.
		Globals.TotalUpgradeCount++;
		
        // trigger the special ability
        ChangeAbilityStatus();

        // Run after the stage change so the mission check sees the new stage.
        SalaryPayoutSystem.Instance.IsStorageCapacityMissionComplete();
		
		// If the PvP profile names this robot, the profile is pointed at this instance, so it
		// carries the stage just installed.
		if(ServerCodeWrapper.Instance.MyPvPProfile.RobotName == Name)
		{
			ServerCodeWrapper.Instance.MyPvPProfile.Robot = this;
		}
    }

    /// <summary>
    /// Puts every stat at its maximum stage in one call, bypassing purchase and delivery. Any
    /// running delivery or waiting install is dropped by clearing its flags; it is not installed
    /// separately.
    /// </summary>
    public void FullUpgrade()
    {
		// Removed once here, and then all twelve flags are cleared below.
		CustomLocalNotificationManager.RemoveNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete);
		//Health
		m_healthUpgradeDeliveryPending = false;
		CustomPlayerPref.SetInt((Name + "HealthUpgradeStagePending"), System.Convert.ToInt32(m_healthUpgradeDeliveryPending));
		m_healthUpgradeInstallPending = false;
		CustomPlayerPref.SetInt((Name + "HealthUpgradeStageInstallPending"), System.Convert.ToInt32(m_healthUpgradeInstallPending));
		// The count must be raised before the stage is overwritten, since the difference is read
		// from the old stage. For example, a stage of 2 with a MAX_UPGRADE of 5 adds 3; a stat
		// already at its maximum adds 0.
		Globals.TotalUpgradeCount+=(int)(Stats.Health.MAX_UPGRADE - Stats.Health.UpgradeStage);
		Stats.Health.UpgradeStage = (int)Stats.Health.MAX_UPGRADE;
		CustomPlayerPref.SetInt(Name + Key_healthUpgradeStage, Stats.Health.UpgradeStage);
					
		//Light Damage
		m_lightDamageUpgradeDeliveryPending = false;
		CustomPlayerPref.SetInt((Name + "LightDamageUpgradeStatePending"), System.Convert.ToInt32(m_lightDamageUpgradeDeliveryPending));
		m_lightDamageUpgradeInstallPending = false;
		CustomPlayerPref.SetInt((Name + "LightDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_lightDamageUpgradeInstallPending));
		Globals.TotalUpgradeCount+=(int)(Stats.LightDamage.MAX_UPGRADE - Stats.LightDamage.UpgradeStage);
		Stats.LightDamage.UpgradeStage = (int)Stats.LightDamage.MAX_UPGRADE;
		CustomPlayerPref.SetInt(Name + Key_lightDamageUpgradeStage, Stats.LightDamage.UpgradeStage);
		
		//Heavy Damage
		m_heavyDamageUpgradeDeliveryPending = false;
		CustomPlayerPref.SetInt((Name + "HeavyDamageUpgradeStatePending"), System.Convert.ToInt32(m_heavyDamageUpgradeDeliveryPending));
		m_heavyDamageUpgradeInstallPending = false;
		CustomPlayerPref.SetInt((Name + "HeavyDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_heavyDamageUpgradeInstallPending));
		Globals.TotalUpgradeCount+=(int)(Stats.HeavyDamage.MAX_UPGRADE - Stats.HeavyDamage.UpgradeStage);
		Stats.HeavyDamage.UpgradeStage = (int)Stats.HeavyDamage.MAX_UPGRADE;
		CustomPlayerPref.SetInt(Name + Key_heavyDamageUpgradeStage, Stats.HeavyDamage.UpgradeStage);
		
		//Critical Hit
		m_criticalHitUpgradeDeliveryPending = false;
		CustomPlayerPref.SetInt((Name + "CriticalHitUpgradeStatePending"), System.Convert.ToInt32(m_criticalHitUpgradeDeliveryPending));
		m_criticalHitUpgradeInstallPending = false;
		CustomPlayerPref.SetInt((Name + "CriticalHitUpgradeStateInstallPending"), System.Convert.ToInt32(m_criticalHitUpgradeInstallPending));
		Globals.TotalUpgradeCount+=(int)(Stats.CriticalHit.MAX_UPGRADE - Stats.CriticalHit.UpgradeStage);
		Stats.CriticalHit.UpgradeStage = (int)Stats.CriticalHit.MAX_UPGRADE;
		CustomPlayerPref.SetInt(Name + Key_criticalHitUpgradeStage, Stats.CriticalHit.UpgradeStage);
		
		//Speed
		m_speedUpgradeDeliveryPending = false;
		CustomPlayerPref.SetInt((Name + "SpeedUpgradeStatePending"), System.Convert.ToInt32(m_speedUpgradeDeliveryPending));
		m_speedUpgradeInstallPending = false;
		CustomPlayerPref.SetInt((Name + "SpeedUpgradeStateInstallPending"), System.Convert.ToInt32(m_speedUpgradeInstallPending));
		Globals.TotalUpgradeCount+=(int)(Stats.Speed.MAX_UPGRADE - Stats.Speed.UpgradeStage);
		Stats.Speed.UpgradeStage = (int)Stats.Speed.MAX_UPGRADE;
		CustomPlayerPref.SetInt(Name + Key_speedUpgradeStage, Stats.Speed.UpgradeStage);
		
		//Revenge Damage
		m_revengeDamageUpgradeDeliveryPending = false;
		CustomPlayerPref.SetInt((Name + "RevengeDamageUpgradeStatePending"), System.Convert.ToInt32(m_revengeDamageUpgradeDeliveryPending));
		m_revengeDamageUpgradeInstallPending = false;
		CustomPlayerPref.SetInt((Name + "RevengeDamageUpgradeStateInstallPending"), System.Convert.ToInt32(m_revengeDamageUpgradeInstallPending));
		Globals.TotalUpgradeCount+=(int)(Stats.RevengeDamage.MAX_UPGRADE - Stats.RevengeDamage.UpgradeStage);
		Stats.RevengeDamage.UpgradeStage = (int)Stats.RevengeDamage.MAX_UPGRADE;
		CustomPlayerPref.SetInt(Name + Key_revengeDamageUpgradeStage, Stats.RevengeDamage.UpgradeStage);
		
		// trigger the special ability
		ChangeAbilityStatus();
		
		SalaryPayoutSystem.Instance.IsStorageCapacityMissionComplete();
    }

    /// <summary>
    /// Rebuilds the stored completion tick count as a DateTime. A stat never bought still holds
    /// tick 0, which becomes DateTime.MinValue. None or any type not listed returns the current
    /// time.
    /// </summary>
    public System.DateTime GetUpgradeDeliveryTime(eUpgradeType upgradeType)
    {
        System.DateTime deliveryTime = System.DateTime.Now;

        switch (upgradeType)
        {
			case eUpgradeType.Health:
                deliveryTime = new System.DateTime(m_healthUpgradeCompletionTime);
                break;
			case eUpgradeType.LightDamage:
                deliveryTime = new System.DateTime(m_lightDamageUpgradeCompletionTime);
                break;
			case eUpgradeType.HeavyDamage:
                deliveryTime = new System.DateTime(m_heavyDamageUpgradeCompletionTime);
                break;
			case eUpgradeType.CriticalHit:
                deliveryTime = new System.DateTime(m_criticalHitUpgradeCompletionTime);
                break;
			case eUpgradeType.Speed:
                deliveryTime = new System.DateTime(m_speedUpgradeCompletionTime);
                break;
			case eUpgradeType.RevengeDamage:
                deliveryTime = new System.DateTime(m_revengeDamageUpgradeCompletionTime);
                break; 
        }

        return deliveryTime;
    }
	
	/// <summary>
	/// Seconds from now until the stat's completion time. The int cast drops the fractional part of
	/// TotalSeconds, and the value goes negative once the time has passed. For example, straight
	/// after buying with a DeliveryDuration of 3600, this gives about 3600, or slightly less. None
	/// compares the current time with itself, giving about 0.
	/// </summary>
	public int GetUpgradeCurrentDuration(eUpgradeType upgradeType)
    {
		int secondsLeft = 0;
		System.DateTime deliveryTime = System.DateTime.Now;
		
        switch (upgradeType)
        {
			case eUpgradeType.Health:
                deliveryTime = new System.DateTime(m_healthUpgradeCompletionTime);
                break;
			case eUpgradeType.LightDamage:
                deliveryTime = new System.DateTime(m_lightDamageUpgradeCompletionTime);
                break;
			case eUpgradeType.HeavyDamage:
                deliveryTime = new System.DateTime(m_heavyDamageUpgradeCompletionTime);
                break;
			case eUpgradeType.CriticalHit:
                deliveryTime = new System.DateTime(m_criticalHitUpgradeCompletionTime);
                break;
			case eUpgradeType.Speed:
                deliveryTime = new System.DateTime(m_speedUpgradeCompletionTime);
                break;
			case eUpgradeType.RevengeDamage:
                deliveryTime = new System.DateTime(m_revengeDamageUpgradeCompletionTime);
                break; 
        }
		
        secondsLeft = (int)(deliveryTime - System.DateTime.Now).TotalSeconds;
        return secondsLeft;
		
    }

    /// <summary>
    /// Current stage of one stat as held in Stats; None or any type not listed gives 0.
    /// </summary>
    public int GetUpgradeStage(eUpgradeType upgradeType)
    {
        int upgradeStage = 0;

        switch (upgradeType)
        {
			case eUpgradeType.Health:
                upgradeStage = Stats.Health.UpgradeStage;
                break;
			case eUpgradeType.LightDamage:
                upgradeStage = Stats.LightDamage.UpgradeStage;
                break;
			case eUpgradeType.HeavyDamage:
                upgradeStage = Stats.HeavyDamage.UpgradeStage;
                break;
			case eUpgradeType.CriticalHit:
                upgradeStage = Stats.CriticalHit.UpgradeStage;
                break;
			case eUpgradeType.Speed:
                upgradeStage = Stats.Speed.UpgradeStage;
                break;
			case eUpgradeType.RevengeDamage:
                upgradeStage = Stats.RevengeDamage.UpgradeStage;
                break;
        }

        return upgradeStage;
    }
}
