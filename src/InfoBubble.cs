/*
 * Animates a pointed popup bubble that shows a heading, a message and at most one call-of-action
 * button. Start caches the popup's child positions, makes every sprite and text child fully
 * transparent, wires the optional buttons and deactivates the object. ShowInfoBubble lays the
 * panel out around a world position by alignment and starts a fade-in; HideInfoBubble starts a
 * fade-out. Update runs both fades by writing one shared alpha into every cached SpriteRoot and
 * SpriteText, and eases scale and rotation toward their current targets. A button press closes
 * through NPCManager and opens a menu screen after the fade time.
 */
using UnityEngine;

public class InfoBubble : MenuBaseScreen
{
    public enum eBubbleAlignement
    {
        None = 0,
        TopLeft,
        TopCenter,
        TopRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    };

    public enum eCallOfAction
    {
        None = 0,
        Upgrade,
        GetRobot,
        Research,
        BuyRobot,
        SpecificResearch,
        Reward
    };

    UnityEngine.Transform m_transform;
    Slice3Pupup m_popup;
    UnityEngine.Transform m_pointer;

    /// <summary>
    /// Layout positions captured in Start. Each ShowInfoBubble call starts its offsets from these,
    /// so shifts never pile up across calls.
    /// </summary>
    UnityEngine.Vector3 m_slice9Pos;
    UnityEngine.Vector3 m_headingPos;
    UnityEngine.Vector3 m_msgPos;
    UnityEngine.Vector3 m_pointerPos;

    SpriteRoot[] m_allSRNodes;
    SpriteText[] m_allSTNodes;
    /// <summary>
    /// Fade state shared by Update, ShowInfoBubble and HideInfoBubble. m_fadeAlpha starts at 0 and
    /// ShowInfoBubble never resets it, so a show during a fade-out resumes the fade-in from the
    /// current alpha.
    /// </summary>
    bool m_fadeIn;
    bool m_fadeOut;
    float m_fadeAlpha;
    float m_fadeSpeed;

    public Vector3 offScale = Vector3.one;
    public Vector3 onScale = Vector3.one;
    public float fadeTime = 0.2f;
    Vector3 m_targetScale;

    public Quaternion offAngle = Quaternion.identity;
    public Quaternion onAngle = Quaternion.identity;
    Quaternion m_targetAngle;
    
    GameObject m_trans;

    UIButton m_upgradeBtn;
    UIButton m_getRobotBtn;
    UIButton m_researchBtn;
    UIButton m_buyRobotBtn;
    UIButton m_specificResearchBtn;
    UIButton m_rewardBtn;

    Color msgColor = new Color(64.0f, 64.0f, 64.0f, 242.0f);
    
    /// <summary>
    /// Static, so the lookup in Awake runs once and every bubble shares the result. It stays null
    /// if no object named MenuController exists, and the delayed screen calls depend on it.
    /// </summary>
    static MenuController m_menuController;

    /// <summary>
    /// Set on the first reward press and cleared in _reward, so further presses during the delay
    /// are ignored.
    /// </summary>
    private bool m_isRewardCollected;

    protected override void Awake()
    {
        base.Awake();   

        if (m_menuController == null)
        {
            GameObject go = GameObject.Find("MenuController");
            if (go != null)
            {
                m_menuController = go.GetComponent<MenuController>();
            }
        }
    }

    // Use this for initialization
    protected override void Start ()
    {
        base.Start();        

        m_transform = transform;
        // With the default fadeTime of 0.2 this gives 5 alpha units per second, so a full fade
        // lasts 0.2 seconds.
        m_fadeSpeed = 1.0f / fadeTime;
        m_popup = GetComponent<Slice3Pupup>();
        m_pointer = transform.Find("pointer");
        m_slice9Pos = m_popup.Slice9Trans.localPosition;
        m_headingPos = m_popup.Heading.transform.localPosition;
        m_msgPos = m_popup.Msg.transform.localPosition;
        m_pointerPos = m_pointer.localPosition;
        m_popup.GetAllHandlers();

        // m_fadeAlpha is still 0 here, so every sprite and text child starts fully transparent.
        m_allSRNodes = GetComponentsInChildren<SpriteRoot>();
        m_allSTNodes = GetComponentsInChildren<SpriteText>();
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
            for (int i = 0; i < m_allSTNodes.Length; i++)
            {
                Color color = m_allSTNodes[i].Color;
                color.a = m_fadeAlpha;
                m_allSTNodes[i].SetColor(color);
            }
        }

        // The buttons are optional and are only looked up when an "upgrade" child exists; all six
        // are then expected alongside it. Each null check on m_upgradeBtn elsewhere stands for the
        // whole group.
        UnityEngine.Transform tr = m_transform.Find("upgrade");
        if (tr != null)
        {
            m_upgradeBtn = tr.GetComponent<UIButton>();
            m_getRobotBtn = m_transform.Find("get_robot").GetComponent<UIButton>();
            m_researchBtn = m_transform.Find("research").GetComponent<UIButton>();
            m_buyRobotBtn = m_transform.Find("buy_robot").GetComponent<UIButton>();
            m_specificResearchBtn = m_transform.Find("specific_research").GetComponent<UIButton>();
            m_rewardBtn = m_transform.Find("reward").GetComponent<UIButton>();            

            m_upgradeBtn.SetValueChangedDelegate(UpgradeCallOfAction);
            m_getRobotBtn.SetValueChangedDelegate(GetRobotCallOfAction);
            m_researchBtn.SetValueChangedDelegate(ResearchCallOfAction);
            m_buyRobotBtn.SetValueChangedDelegate(BuyRobotCallOfAction);
            m_specificResearchBtn.SetValueChangedDelegate(SpecificResearchCallOfAction);
            m_rewardBtn.SetValueChangedDelegate(RewardCallOfAction);

            m_upgradeBtn.gameObject.SetActive(false);
            m_getRobotBtn.gameObject.SetActive(false);
            m_researchBtn.gameObject.SetActive(false);
            m_buyRobotBtn.gameObject.SetActive(false);
            m_specificResearchBtn.gameObject.SetActive(false);
            m_rewardBtn.gameObject.SetActive(false);
        }

        m_trans = transform.Find("trans").gameObject;

        // The bubble starts hidden until ShowInfoBubble activates it.
        gameObject.SetActive(false); 
    
        m_isRewardCollected = false;
    }
	
	// Update is called once per frame
	protected override void Update ()
    {
        base.Update();

        // Scale moves at twice the fade speed, 10 units per second by default. Rotation slerps by
        // deltaTime times 10 each frame, about 0.17 at 60 frames per second, so it eases in rather
        // than moving at a fixed rate.
        m_transform.localScale = Vector3.MoveTowards(m_transform.localScale, m_targetScale, Time.deltaTime * m_fadeSpeed * 2);
        m_transform.localRotation = Quaternion.Slerp(m_transform.localRotation, m_targetAngle, Time.deltaTime * m_fadeSpeed * 2);

        if (m_fadeIn)
        {
            m_fadeAlpha += Time.deltaTime * m_fadeSpeed;

            // When the fade-in finishes, scale snaps to Vector3.one and the collider on the
            // "trans" child is enabled again. ShowInfoBubble turned that collider off for the
            // fade.
            if (m_fadeAlpha >= 1.0f)
            {
                m_fadeAlpha = 1.0f;
                m_fadeIn = false;
                m_transform.localScale = Vector3.one;

                if (m_trans.GetComponent<Collider>() != null)
                {
                    m_trans.GetComponent<Collider>().enabled = true;
                }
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
                for (int i = 0; i < m_allSTNodes.Length; i++)
                {
                    Color color = m_allSTNodes[i].Color;
                    color.a = m_fadeAlpha;
                    m_allSTNodes[i].SetColor(color);
                }
            }
        }

        // A fade-out only advances after any fade-in has finished, so a hide requested mid-fade-in
        // first lets the fade-in complete.
        if (m_fadeOut && !m_fadeIn)
        {
            m_fadeAlpha-= Time.deltaTime * m_fadeSpeed;

            // At zero alpha the transform resets to the on scale and angle, so the next show
            // starts from known values. The object and all buttons are then deactivated.
            if (m_fadeAlpha <= 0)
            {
                m_fadeAlpha = 0;
                m_fadeOut = false;

                m_transform.localScale = onScale;
                m_transform.localRotation = onAngle;

                gameObject.SetActive(false);

                if (m_upgradeBtn != null)
                {
                    m_upgradeBtn.gameObject.SetActive(false);
                    m_getRobotBtn.gameObject.SetActive(false);
                    m_researchBtn.gameObject.SetActive(false);
                    m_buyRobotBtn.gameObject.SetActive(false);
                    m_specificResearchBtn.gameObject.SetActive(false);
                    m_rewardBtn.gameObject.SetActive(false);
                }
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
                for (int i = 0; i < m_allSTNodes.Length; i++)
                {
                    Color color = m_allSTNodes[i].Color;
                    color.a = m_fadeAlpha;
                    m_allSTNodes[i].SetColor(color);
                }
            }
        }
    }

    /// <summary>
    /// Each call-of-action handler closes through NPCManager, then waits fadeTime, the length of
    /// one fade. After that it asks the menu controller for a screen by name.
    /// </summary>
    void UpgradeCallOfAction(IUIObject obj)
    {
        NPCManager.Instance.CloseButtonDelegate(obj);
        Invoke("_upgrade", fadeTime);
    }

    void _upgrade()
    {
        m_menuController.ShowMenuScreen("UpgradeScreen");
    }

    void GetRobotCallOfAction(IUIObject obj)
    {
        NPCManager.Instance.CloseButtonDelegate(obj);
        Invoke("_getRobot", fadeTime);
    }

    void _getRobot()
    {
        m_menuController.ShowMenuScreen("RobotCardsScreen");
    }

    void ResearchCallOfAction(IUIObject obj)
    {
        NPCManager.Instance.CloseButtonDelegate(obj);
        Invoke("_research", fadeTime);
    }

    void _research()
    {
        m_menuController.ShowMenuScreen("SupportCardsScreen");
    }

    void BuyRobotCallOfAction(IUIObject obj)
    {
        NPCManager.Instance.CloseButtonDelegate(obj);
        Invoke("_buyRobot", fadeTime);
    }

    void _buyRobot()
    {
        m_menuController.ShowMenuScreen("RobotCardsScreen");
    }

    void SpecificResearchCallOfAction(IUIObject obj)
    {
        NPCManager.Instance.CloseButtonDelegate(obj);
        Invoke("_specificResearch", fadeTime);
    }

    void _specificResearch()
    {
        m_menuController.ShowMenuScreen("SupportCardsScreen");
    }
   
    /// <summary>
    /// Emits 50 coin particles from the button's child effect. It closes the support view after
    /// fadeTime plus 0.6 seconds, which is 0.8 seconds by default.
    /// </summary>
    void RewardCallOfAction(IUIObject obj)
    {
        if (m_isRewardCollected == false)
        {
            m_isRewardCollected = true;
            ParticleSystem m_ps = m_rewardBtn.transform.Find("CoinCollectionVFX").GetComponent<ParticleSystem>();
            m_ps.Emit(50);
            Invoke("_reward", fadeTime + 0.6f);
        }
    }

    void _reward()
    {
        NPCManager.Instance.CloseSupport();
        m_isRewardCollected = false;
    }

    /// <summary>
    /// True from ShowInfoBubble until a fade-out completes, so it still reads true while the bubble
    /// is fading out.
    /// </summary>
    public bool IsVisibe
    {
        get 
        {
            return gameObject.activeSelf;
        }
    }    

//-----------------------------------------------------------------------------
    public void ShowInfoBubble(Vector3 position, eBubbleAlignement align, string heading, string msg, float min_width, eCallOfAction callOfAction = eCallOfAction.None)
    {
        // A call-of-action adds 1.0 to the popup's additional height before layout; otherwise the
        // additional height resets to 0.
        m_popup.AdditionalHeight = 0;

        if (callOfAction != eCallOfAction.None)
        {
            m_popup.AdditionalHeight = 1.0f;
        }

        gameObject.SetActive(true);

        m_popup.Slice9Trans.localPosition = m_slice9Pos;

        // A null heading also takes this branch, since only string.Empty is compared. With no
        // heading, the message moves up to the heading's cached position.
        if (heading != string.Empty)
        {
            m_popup.Heading.Text = heading;
            m_popup.Heading.transform.localPosition = m_headingPos;
            m_popup.Msg.transform.localPosition = m_msgPos;

        }
        else
        {
            m_popup.Heading.Text = string.Empty;
            m_popup.Msg.transform.localPosition = m_headingPos;
        }

        // Only the first "∞ " is split out. The text before and after it each get Color.black's
        // string form as a prefix, and the marker gets Color.white's. For example, "Cost ∞ 5"
        // becomes black + "Cost " + white + "∞ " + black + "5". A message that starts with the
        // marker drops the first black part. A message with no marker is prefixed with black as a
        // whole.
        if (msg.Contains("∞ "))
        {
            int index=msg.IndexOf("∞ ");
            string first_str = string.Empty;
            for(int i=0;i<index;i++)
            {
                first_str+=msg[i];
            }
            string second_str=string.Empty;
            for(int i=index+2;i<msg.Length;i++)
            {
                second_str+=msg[i];
            }

            if (string.IsNullOrEmpty (first_str))
            {
                msg = Color.white + "∞ " + Color.black + second_str;
            }
            else
            {
                msg = Color.black + first_str + Color.white + "∞ " + Color.black + second_str;
            }
        }
        else
        {
            msg=Color.black + msg;
        }

        m_popup.Msg.Text = msg;    

        m_popup.MinWidth = min_width;

        // UpdateScreen sizes the popup from the new text and minimum width. It returns the size
        // that the alignment offsets below use.
        Vector2 size = m_popup.UpdateScreen();
        size.x-=1; // magic number

        // Keeps the bubble's own depth; only x and y come from the caller.
        position.z = m_transform.position.z;
        Vector3 pointerPos = m_pointerPos;
        Vector3 slice9Pos = m_popup.Slice9Trans.localPosition;
        Vector3 headingPos = m_popup.Heading.transform.localPosition;
        Vector3 msgPos = m_popup.Msg.transform.localPosition;

        // Resetting the rotation first stops the 180 degree flips of the bottom alignments from
        // adding up across calls.
        m_pointer.localRotation = Quaternion.identity;
        m_pointer.gameObject.SetActive(true);
        // Left, center and right alignments shift the panel, heading and message left by 0, half
        // or all of the width. Bottom alignments also move the pointer up 0.65, flip it, and lower
        // the panel by size.y minus 0.75. For example, with a size of (4, 2) and BottomCenter, the
        // panel, heading and message move by (-2, -1.25). None hides the pointer.
        switch (align)
        {
            case eBubbleAlignement.None:
                m_pointer.gameObject.SetActive(false);
                break;

            case eBubbleAlignement.TopLeft:
                break;

            case eBubbleAlignement.TopCenter:
                slice9Pos.x -= size.x*0.5f;
                headingPos.x -= size.x*0.5f;
                msgPos.x -= size.x*0.5f;
                break;

            case eBubbleAlignement.TopRight:
                slice9Pos.x -= size.x;
                headingPos.x -= size.x;
                msgPos.x -= size.x;
                break;

            case eBubbleAlignement.BottomLeft:
                pointerPos.y += 0.65f;
                slice9Pos.y -= size.y-0.75f;
                headingPos.y -= size.y-0.75f;
                msgPos.y -= size.y-0.75f;
                m_pointer.Rotate(Vector3.right, 180);
                break;

            case eBubbleAlignement.BottomCenter:
                pointerPos.y += 0.65f;
                slice9Pos.x -= size.x*0.5f;
                slice9Pos.y -= size.y-0.75f;
                headingPos.x -= size.x*0.5f;
                headingPos.y -= size.y-0.75f;
                msgPos.x -= size.x*0.5f;
                msgPos.y -= size.y-0.75f;
                m_pointer.Rotate(Vector3.right, 180);
                break;

            case eBubbleAlignement.BottomRight:
                pointerPos.y += 0.65f;
                slice9Pos.x -= size.x;
                slice9Pos.y -= size.y-0.75f;
                headingPos.x -= size.x;
                headingPos.y -= size.y-0.75f;
                msgPos.x -= size.x;
                msgPos.y -= size.y-0.75f;
                m_pointer.Rotate(Vector3.right, 180);
                break;
        }


        m_pointer.localPosition = pointerPos;
        m_popup.Slice9Trans.localPosition = slice9Pos;
        m_popup.Heading.transform.localPosition = headingPos;
        m_popup.Msg.transform.localPosition = msgPos;

        m_transform.position = position;
                
        // Clearing m_fadeOut cancels a hide still in progress. All buttons are then hidden so that
        // only the requested one shows.
        m_fadeOut = false;

        if (m_upgradeBtn != null)
        {
            m_upgradeBtn.gameObject.SetActive(false);
            m_getRobotBtn.gameObject.SetActive(false);
            m_researchBtn.gameObject.SetActive(false);
            m_buyRobotBtn.gameObject.SetActive(false);
            m_specificResearchBtn.gameObject.SetActive(false);
            m_rewardBtn.gameObject.SetActive(false);
        }

        // Scale and angle jump to their off values, and Update eases them toward the on values.
        m_fadeIn = true;
        m_transform.localScale = offScale;
        m_targetScale = onScale;

        m_transform.localRotation = offAngle;
        m_targetAngle = onAngle;

        // A callOfAction other than None expects the optional buttons to exist.
        switch (callOfAction)
        {
            case eCallOfAction.Upgrade:
                m_upgradeBtn.gameObject.SetActive(true);
                break;

            case eCallOfAction.GetRobot:
                m_getRobotBtn.gameObject.SetActive(true);
                break;

            case eCallOfAction.Research:
                m_researchBtn.gameObject.SetActive(true);
                break;

            case eCallOfAction.BuyRobot:
                m_buyRobotBtn.gameObject.SetActive(true);
                break;

            case eCallOfAction.SpecificResearch:
                m_specificResearchBtn.gameObject.SetActive(true);
                break;

            case eCallOfAction.Reward:
                m_rewardBtn.gameObject.SetActive(true);

                break;
        }

        // The "trans" collider stays off until the fade-in completes in Update.
        if (m_trans.GetComponent<Collider>() != null)
        {
            m_trans.GetComponent<Collider>().enabled = false;
        }
    }

//-----------------------------------------------------------------------------
    public void HideInfoBubble()
    {
        // The message text clears at once, while the fade, scale and angle run down in Update. The
        // object is deactivated when alpha reaches 0.
        m_fadeOut = true;
        m_popup.Msg.Text = string.Empty;

        m_targetScale = offScale;
        m_targetAngle = offAngle;

        if (m_trans.GetComponent<Collider>() != null)
        {
            m_trans.GetComponent<Collider>().enabled = false;
        }
    }
}
