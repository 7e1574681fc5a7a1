/*
 * Tracks one fighter's current and maximum health and mirrors them onto a main bar, a trailing
 * second bar, a moving tip marker, a low-health warning and, for the player, three star buttons.
 * Damage lowers health at once while the second bar keeps the old value. Update copies the new
 * value into it 0.8 seconds after the latest ReduceHealth call, so the lost chunk stays visible
 * briefly. Each method that changes health, and the MaxHealth setter, redraws the indicators
 * through UpdateHealthBar. Setting MaxHealth also refills health to that value.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// <summary>
/// Handles the health of a character
/// </summary>
public class HealthManager : TorriMexBehaviour
{
    public UIProgressBar HealthBar;
    public UIProgressBar LowHealthBar;

    public eUnitType UnitType;
	
	float m_fHealth;
	float m_fMaxHealth;

    /// <summary>
    /// Value shown by LowHealthBar. It trails m_fHealth after ReduceHealth and catches up in
    /// ResetHealth. The healing methods set it directly.
    /// </summary>
    float m_fTempHealth;
	float m_fTempVar;

    Blink m_objLowHealthEffect;

    GameObject m_objTip;
    /// <summary>
    /// Local x offset for the tip marker, computed in UpdateHealthBar from the bar width and fill.
    /// </summary>
    float m_tipXPos;

    Blink m_objHBBlink;

    /// <summary>
    /// Time at which ResetHealth syncs the trailing bar. Zero means nothing is pending, which is
    /// why Update tests it for &gt; 0.
    /// </summary>
    float m_healthResetTime;
    protected override void Awake()
    {
        base.Awake();        
    }

	protected override void Start()
	{
        base.Start();        

        // The star buttons sit beside the player's HealthBar under the same parent. They stay
        // visible only in league and PvP fights.
        if (UnitType == eUnitType.Player)
        {
            Transform starsParent = HealthBar.transform.parent;
            m_oneStar = starsParent.Find("one_star").GetComponent<UIButton>();
            m_twoStar = starsParent.Find("two_star").GetComponent<UIButton>();
            m_threeStar = starsParent.Find("three_star").GetComponent<UIButton>();

            if (Globals.FightCategory != eFightCategory.LEAGUE_FIGHT && Globals.FightCategory != eFightCategory.PvP_FIGHT)            
            {
                m_oneStar.gameObject.SetActive(false);
                m_twoStar.gameObject.SetActive(false);
                m_threeStar.gameObject.SetActive(false);
            }
        }

        if (HealthBar != null)
        {            
            // Draws whatever health and max health were assigned before Start, for example through
            // the MaxHealth setter.
            HealthBar.Value = m_fHealth / m_fMaxHealth;

            m_objTip = HealthBar.transform.Find("tip").gameObject;
            if (m_objTip != null)
            {
                m_objTip.SetActive(false);
            }

            // Starts the bar in the grey default colour that the white hit flash returns to.
            ResetHealthBarDefaultColor();

            m_objHBBlink = HealthBar.gameObject.GetComponent<Blink>();
            if (m_objHBBlink)
            {
                m_objHBBlink.enabled = false;
            }
        }
        
        if(LowHealthBar != null)
        {
            LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
        }        

        if (UnitType == eUnitType.Player)
        {
            // Only the player has the full-screen low-health effect. It is looked up by scene
            // object name and starts hidden.
            m_objLowHealthEffect = GameObject.Find("low_health_effect").GetComponent<Blink>();
            if (m_objLowHealthEffect != null)
            {
                m_objLowHealthEffect.gameObject.SetActive(false);
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Each ReduceHealth call pushes m_healthResetTime forward, so a run of hits keeps the
        // trailing bar at its old value until 0.8 seconds after the last hit.
        if (m_healthResetTime > 0 && Time.time > m_healthResetTime)
        {
            ResetHealth();
        }
    }

    #region PROPERTY

    public float Health
    {
        get
        {
            return m_fHealth;
        }
    }

    public float MaxHealth
    {
        get { return m_fMaxHealth; }
        // Resets health and the trailing value to the new maximum, then redraws. UpdateHealthBar
        // is called with the default highlight, so the main bar also flashes white.
        set 
        { 
            m_fMaxHealth = value;
            m_fHealth = m_fMaxHealth;

            m_fTempHealth = m_fMaxHealth;

            UpdateHealthBar();
            if (LowHealthBar != null)
            {
                LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
            }
        }
    }

    public float HealthPercentage
    {
        get
        {
            return m_fHealth / m_fMaxHealth;
        }
    }

    /// <summary>
    /// With the thresholds below and max 1000: health 600 gives 3 stars (≥500), 300 gives 2 (≥250),
    /// 100 gives 1 (&gt;0), and 0 or less gives 0. The one-star test is strict, so exactly zero
    /// health earns no star.
    /// </summary>
    public int StarCount
    {
        get
        {
            int starCount = 0;
            if (m_fHealth >= m_fMaxHealth * m_threeStarPercentage)
            {
                starCount = 3;
            }
            else if(m_fHealth >= m_fMaxHealth * m_twoStarPercentage)
            {
                starCount = 2;
            }
            else if(m_fHealth > m_fMaxHealth * m_oneStarPercentage)
            {
                starCount = 1;
            }
            
            return starCount;
        }
    }

    /// <summary>
    /// Returns Vector3.zero when the star buttons were not looked up, as for an opponent.
    /// </summary>
    public Vector3 ThreeStarPos
    {
        get
        {
            if(m_threeStar == null)
            {
                return Vector3.zero;
            }

            return m_threeStar.transform.position;
        }
    }


    #endregion

    #region PUBLIC FUNCTION

    public bool ReduceHealth(float damage)
    {
        // To show 'reduced healthbar' at same time
        m_healthResetTime = Time.time + 0.8f;

        // Any damage below 1, including negative values, is ignored. Health 5 with damage 0.5
        // stays 5 and returns false.
        if (damage < 1f)
        {
            damage = 0f;
        }

        // Health is not clamped and can go below zero. m_fTempHealth is left unchanged so the
        // trailing bar still shows the old level. The return value is true once health is at or
        // below zero.
        m_fHealth -= damage;
        UpdateHealthBar();

        if (m_fHealth <= 0)
        {
            return true;
        }
        
        return false;       
    }

    public void IncreaseHealth(float val)
    { 
        // A fighter at zero or below is not healed, but the trailing bar is still synced to the
        // current health.
        if(m_fHealth > 0)
        {
		    m_fHealth += val;
        }

        m_fTempHealth = m_fHealth;
        UpdateHealthBar(false);
        if (LowHealthBar != null)
        {
            LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
        }
    }

    public void RegenerateHealth(float percentageOfMaxHealth)
    {
        // The bounds are checked before adding, so one call can pass the maximum. Max 100, health
        // 95 and percentage 0.1 give 105.
        if (m_fHealth > 0 && m_fHealth < m_fMaxHealth)
        {
            m_fHealth += m_fMaxHealth * percentageOfMaxHealth;

            m_fTempHealth = m_fHealth;
            UpdateHealthBar(false);
            if (LowHealthBar != null)
            {
                LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
            }
        }        
    }

    /// <summary>
    /// Removes a share of max health without the white flash, without the trailing-bar delay and
    /// without reporting death. m_fTempHealth is not touched.
    /// </summary>
    public void DamageHealth(float percentageOfMaxHealth)
    {
        m_fHealth -= m_fMaxHealth * percentageOfMaxHealth;
        UpdateHealthBar(false);
    }

    /// <summary>
    /// Only switches the warning off for now. The next UpdateHealthBar turns it back on if health
    /// is still under the low threshold.
    /// </summary>
    public void HideLowHealthEffect()
    {
        if (m_objLowHealthEffect != null)
        {
            m_objLowHealthEffect.Deactivate();
        }

        if (m_objHBBlink != null)
        {
            m_objHBBlink.enabled = false;
        }
    }

    #endregion

    #region PRIVATE

    private void UpdateHealthBar(bool highlight = true)
    {
        if (HealthBar != null)
        {            
            HealthBar.Value = m_fHealth / m_fMaxHealth;

            if (highlight)
            {
                HealthBar.SetColor(Color.white);
                // Invoke looks the method up by its name string, so renaming
                // ResetHealthBarDefaultColor stops the flash from ending.
                Invoke("ResetHealthBarDefaultColor", 0.1f);
            }

            // The result is width × (value − 1). Width 200 at 75% gives 150 − 200 = −50, placing
            // the tip 50 units left of its zero position.
            m_tipXPos = HealthBar.width * HealthBar.Value;
            m_tipXPos -= HealthBar.width;
        }

        // Below 20% of max, for example under 200 of 1000, the player's screen effect and the bar
        // blink are turned on. Otherwise both are turned off.
        if (m_fHealth < (m_fMaxHealth * m_lowHealthPercentage))
        {
            if (m_objLowHealthEffect != null && UnitType == eUnitType.Player)
            {
                m_objLowHealthEffect.Activate();
            }

            if (m_objHBBlink != null)
            {
                m_objHBBlink.enabled = true;
            }
        }
        else
        {            
            if (m_objLowHealthEffect != null && UnitType == eUnitType.Player)
            {
                m_objLowHealthEffect.Deactivate();
            }

            if (m_objHBBlink != null)
            {
                m_objHBBlink.enabled = false;
            }
        }

        if (m_objTip != null)
        {
            // The tip is hidden when the bar is nearly full or nearly empty (outside 1%–99%).
            if (m_fHealth < m_fMaxHealth * 0.99f && m_fHealth > m_fMaxHealth * 0.01f)
            {
                m_objTip.SetActive(true);
            }
            else
            {
                m_objTip.SetActive(false);
            }

            m_objTip.transform.localPosition = new Vector3(m_tipXPos, m_objTip.transform.localPosition.y, m_objTip.transform.localPosition.z);
        }

        // These thresholds mirror StarCount, so the enabled buttons match the star count that is
        // reported.
        if(UnitType == eUnitType.Player && m_oneStar != null)
        {
            if (m_fHealth >= (m_fMaxHealth * m_threeStarPercentage))
            {
                m_oneStar.controlIsEnabled = true;
                m_twoStar.controlIsEnabled = true;
                m_threeStar.controlIsEnabled = true;
            }
            else if (m_fHealth >= (m_fMaxHealth * m_twoStarPercentage))
            {
                m_oneStar.controlIsEnabled = true;
                m_twoStar.controlIsEnabled = true;
                m_threeStar.controlIsEnabled = false;
            }
            else if (m_fHealth > (m_fMaxHealth * m_oneStarPercentage))
            {
                m_oneStar.controlIsEnabled = true;
                m_twoStar.controlIsEnabled = false;
                m_threeStar.controlIsEnabled = false;
            }
            else
            {
                m_oneStar.controlIsEnabled = false;
                m_twoStar.controlIsEnabled = false;
                m_threeStar.controlIsEnabled = false;
            }
        }        
    }

    private void ResetHealthBarDefaultColor()
    {
        HealthBar.SetColor(m_defaultColor);
    }

    /// <summary>
    /// Called from Update once the delay expires. It clears the timer so it fires once per run of
    /// hits, and lets the trailing bar catch up.
    /// </summary>
    private void ResetHealth()
    { 
        m_healthResetTime = 0;
        m_fTempHealth = m_fHealth;
        if (LowHealthBar != null)
        {
            LowHealthBar.Value = m_fTempHealth / m_fMaxHealth;
        }
    }

    #endregion

    //---------------------------
    #region VARIABLE

    float m_lowHealthPercentage = 0.2f;

    Color m_defaultColor = new Color(0.8f, 0.8f, 0.8f, 1.0f);

    UIButton m_oneStar;
    UIButton m_twoStar;
    UIButton m_threeStar;

    float m_oneStarPercentage = 0f;
    /// <summary>
    /// Fractions of max health used for the star thresholds, shared by StarCount and
    /// UpdateHealthBar.
    /// </summary>
    float m_threeStarPercentage = 0.5f;
    float m_twoStarPercentage = 0.25f;

    #endregion
}
