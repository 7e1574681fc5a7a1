/*
 * Shows the boss hit list: one node for each block of five levels, with a boss picture, a star
 * total and a button that jumps the map to that block. Start fills the nodes from MapScreenManager
 * and PlayerProgression, and two pages, gen1 and gen2, can be switched. ActivateScreenWithEffect
 * plays a staged reveal for a newly reached boss, then hides the screen and runs a callback.
 */
using UnityEngine;
using System.Collections;
using System;

public class HitList : MenuBaseScreen 
{
	#region MEMBER_VARIABLES

    /// <summary>
    /// This is static, so IsVisible reflects whichever HitList was last shown or hidden.
    /// </summary>
    private static bool m_isVisible = false;

    //setup in editor
    public Transform[] nodes;
    public MapScreen mapScreen;
    #region UI
    private Transition m_screenTransition;

    private UIButton m_trans;
    private UIButton m_g2NavButton;
    private UIButton m_g1NavButton;

    private GameObject m_gen1;
    private GameObject m_gen2;
    #endregion

    private Action m_callback = null;
	#endregion

	#region MONOBEHAVIOURS
	void Awake()
	{
        m_screenTransition = GetComponent<Transition>();

        m_gen1 = transform.Find("gen1").gameObject;
        m_gen2 = transform.Find("gen2").gameObject;

        m_g1NavButton = transform.Find("gen2/g1_nav_button").GetComponent<UIButton>();
        m_g2NavButton = transform.Find("gen1/g2_nav_button").GetComponent<UIButton>();


        m_trans = transform.Find("trans").GetComponent<UIButton>();

        m_g1NavButton.SetValueChangedDelegate(G1NavButtonDelegate);
        m_g2NavButton.SetValueChangedDelegate(G2NavButtonDelegate);
        m_trans.SetValueChangedDelegate(CloseHitListDelegate);

        m_trans.gameObject.SetActive(false);
	}

    /// <summary>
    /// For a BOSS fight the nodes are filled at once. Otherwise Invoke with zero delay runs
    /// LoadBosses on a later frame.
    /// </summary>
    void Start()
    {
        if (MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS)
            LoadBosses();
        else
            Invoke("LoadBosses", 0.0f);
        
    }

	void Update()
	{

	}
	#endregion

	#region MEMBER_FUNCTIONS
    /// <summary>
    /// Node k, counting from 0, covers levels 5k+1 to 5k+5 and takes its boss from
    /// MapDataList[5k+5]. For the first node index is 5, and it is locked while
    /// CurrentProgressionLevel is 0 or less. Otherwise it sums stars for levels 1 to 5 and clamps
    /// the sum to 0–15, showing for example "12/15". A locked node gets the "_off" picture and a
    /// disabled button with no handler.
    /// </summary>
    private void LoadBosses()
    {
        string bossname;

        int index = 5;
        foreach (Transform t in nodes)
        {
            bossname = MapScreenManager.Instance.MapDataList[index].BossName;

            if (PlayerProgression.Instance.CurrentProgressionLevel <= index - 5)
            {
                bossname += "_off";
                t.GetComponent<UIButton>().controlIsEnabled = false;
            }
            else
            {
                int total = 0;
                for (int i = index - 5; i < index; i++)
                {
                    total += PlayerProgression.Instance.GetStarCount(i + 1);
                }

                total = Mathf.Clamp(total, 0, 15);

                t.Find("total_stars").GetComponent<SpriteText>().Text = total + "/15";

                t.GetComponent<UIButton>().SetValueChangedDelegate(MapNavDelegate);
            }

            // Hides the cross while the block's last level is not passed and has no stars. For
            // example, index 10 with current level 8 and no stars on level 10 hides it.
            if (PlayerProgression.Instance.CurrentProgressionLevel <= index && PlayerProgression.Instance.GetStarCount(index) <= 0)
            {
                t.Find("cross").gameObject.SetActive(false);
            }

            GameObject boss = t.Find("boss").gameObject;
            // Loads the textures "boss/other/<name>" and "boss/other/<name>_Alpha", where the name
            // already carries "_off" for locked nodes.
            boss.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/" + bossname) as Texture;
            boss.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/" + bossname + "_Alpha") as Texture);

            index += 5;
        }

        // Progress past level 30 opens on the gen2 page; otherwise the gen1 page is used.
        if (PlayerProgression.Instance.CurrentProgressionLevel > 30)
            m_gen1.SetActive(false);
        else
            m_gen2.SetActive(false);
    }

    private void CloseHitListDelegate(IUIObject obj)
    {
        
    }

    private void G1NavButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }

        m_gen1.SetActive(true);
        m_gen2.SetActive(false);
    }

    private void G2NavButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        m_gen1.SetActive(false);
        m_gen2.SetActive(true);
    }

    /// <summary>
    /// The tapped button's GameObject name must parse as an integer page number. Any exception from
    /// parsing or SetMapPage is caught, and the screen then stays open.
    /// </summary>
    private void MapNavDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0) {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
        }
        try
        {
            int index = Convert.ToInt32(obj.name);
            mapScreen.SetMapPage(index);
            DeactivateScreen();
        }
        catch
        {

        }
    }

    /// <summary>
    /// index is CurrentProgressionLevel / 5 in integer division. For level 10 that gives 2, so
    /// nodes[1] (levels 6–10) plays its cross animation and gets its star total, and nodes[2] is
    /// unlocked with the boss from MapDataList[15].
    /// </summary>
    private IEnumerator ActivateNewBoss()
    {
        int index = PlayerProgression.Instance.CurrentProgressionLevel / 5;

        yield return new WaitForSeconds(1.0f);

        nodes[index - 1].Find("cross").gameObject.SetActive(true);
        nodes[index - 1].Find("cross").GetChild(0).GetComponent<Animation>().Play();

        int total = 0;
        // This range covers five levels, level-4 to level, as in LoadBosses.
        for(int i = PlayerProgression.Instance.CurrentProgressionLevel - 4; i <= PlayerProgression.Instance.CurrentProgressionLevel; i++)
        {
            total += PlayerProgression.Instance.GetStarCount(i);
        }

        total = Mathf.Clamp(total, 0, 15);

        nodes[index - 1].Find("total_stars").GetComponent<SpriteText>().Text = total + "/15";

        // Unlocks a following node only if one exists; at the last node this step is skipped.
        if (index < nodes.Length)
        {
            yield return new WaitForSeconds(1.0f);

            // As in LoadBosses, this reads the boss name from the node's last level.
            string bossname = MapScreenManager.Instance.MapDataList[(index + 1) * 5].BossName;

            GameObject boss = nodes[index].Find("boss").gameObject;
            boss.GetComponent<Renderer>().material.mainTexture = Resources.Load("boss/other/" + bossname) as Texture;
            boss.GetComponent<Renderer>().material.SetTexture("_AlphaTex", Resources.Load("boss/other/" + bossname + "_Alpha") as Texture);

            nodes[index].GetComponent<UIButton>().SetValueChangedDelegate(MapNavDelegate);
            nodes[index].GetComponent<UIButton>().controlIsEnabled = true;
            nodes[index].GetComponent<UIButton>().gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(2.0f);

        // Re-enables the backdrop that ActivateScreenWithEffect disabled, then hides the screen
        // before the callback runs.
        m_trans.controlIsEnabled = true;

        DeactivateScreen();

        if (m_callback != null)
            m_callback();
    }

    public static bool IsVisible
    {
        get { return m_isVisible; }
    }

    /// <summary>
    /// IsVisible turns true at once, not when the transition finishes.
    /// </summary>
    public void ActivateScreen()
    {
        m_trans.gameObject.SetActive(true);
        
        m_screenTransition.TransitToOnScreen(null);
        m_isVisible = true;
    }

    /// <summary>
    /// The backdrop is shown but disabled, so it cannot be tapped during the reveal. The stored
    /// callback runs when the coroutine ends.
    /// </summary>
    public void ActivateScreenWithEffect(Action callback)
    {
        m_callback = callback;

        m_trans.gameObject.SetActive(true);
        m_trans.controlIsEnabled = false;

        m_screenTransition.TransitToOnScreen(null);
        m_isVisible = true;

        StartCoroutine(ActivateNewBoss());
    }

    public void DeactivateScreen()
    {
        m_trans.gameObject.SetActive(false);
        m_screenTransition.TransitToOffScreen(null);
        m_isVisible = false;
    }
	#endregion
}
