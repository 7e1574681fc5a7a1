using UnityEngine;

/// <summary>
/// This class reads news one by one from a container and scrolls a UIScrollList
/// NOTE : This class is based upon assumption that each news container has equal or greater news items than the count to circulate at a time.
/// </summary>
public class NewsCast : MenuBaseScreen
{
    GameObject m_transObject;
    UIScrollList m_newsScrollList;
    UIButton m_newsButton;
    GameObject m_newsTextObject;
    SpriteText m_newsText;
    bool isNewsActivate;
    float m_fScrollPosX;
    public float scrollSpeed = 0.1f;

    /// <summary>
    /// Range 1..3 used by the rotation, so containers 4 and 5 are never picked.
    /// </summary>
    int m_iTotalNewsContainer = 3;
    int m_iCurrentNewsContainer = 1;

    /// <summary>
    /// Awake method.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GetAllHandler();
    }

    /// <summary>
    /// To get all the handler. 
    /// </summary>
    private void GetAllHandler()
    {
        // Random.Range with ints excludes the upper bound: Range(1, 4) gives 1, 2 or 3.
        m_iCurrentNewsContainer = Random.Range(1, (m_iTotalNewsContainer + 1));
        m_newsScrollList = transform.Find("news_scroll_list").GetComponent<UIScrollList>();
        m_newsButton = transform.Find("news_button").GetComponent<UIButton>();
        m_transObject = transform.Find("trans").gameObject;

        // One list item holds the text, and it is scrolled horizontally instead of adding items.
        GameObject itemObj = new GameObject("news_container");
        itemObj.AddComponent<UIListItemContainer>();

        m_newsTextObject = Instantiate(Resources.Load("menu_prefabs/News_Text")) as GameObject;
        m_newsText = m_newsTextObject.GetComponent<SpriteText>();
        m_newsTextObject.transform.parent = itemObj.transform;

        m_newsScrollList.AddItem(itemObj);
        m_newsScrollList.PositionItems();
        m_newsButton.SetValueChangedDelegate(DeActivateNews);
        // Stored as an int: 0 means off, any other value means on.
        isNewsActivate = System.Convert.ToBoolean(CustomPlayerPref.GetInt("NewsFeedActivation", 1));
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    protected override void Start()
    {
        base.Start();
        ReadNewsFromContainer();
        ActivateNews();
    }

    /// <summary>
    /// Update is called every frame
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (isNewsActivate)
        {
            // m_fScrollPosX is a 0..1 scroll fraction; at 0.1 per second one full pass takes about
            // 10 seconds before it wraps.
            m_fScrollPosX += (scrollSpeed * DeltaTime);
            m_newsScrollList.ScrollListTo(m_fScrollPosX);

            if (m_fScrollPosX > 1)
            {
                m_fScrollPosX = 0;
            }
        }
    }

    /// <summary>
    /// Reads the news from news container depending on the current news container
    /// </summary>
    private void ReadNewsFromContainer()
    {
        switch (m_iCurrentNewsContainer)
        {
            case 1:
                ReadFactsAboutRobot();
                break;
            case 2:
                ReadGameWorldSeriousNews();
                break;
            case 3:
                GameWorldRobotTechShift();
                break;
            case 4:
                ReadGameWorldHumor();
                break;
            case 5:
                ReadRealWorldHumor();
                break;
            default:
                ReadFactsAboutRobot();
                break;
        }
    }

    /// <summary>
    /// Reads the facts about robot.
    /// </summary>
    private void ReadFactsAboutRobot()
    {
        // Plus one because Range's upper bound is exclusive: with 12 robots the ids run 1..12.
        int iRobotCount = RobotDataReader.Instance.AllRobotList.Count + 1 ;

        int iRandomNewsID = Random.Range(1, iRobotCount);
        m_newsText.Text = GetTextById(PlayerGeneration.Instance.PlayerCurrentGen + "_robotfacts_news_" + iRandomNewsID);
        IncreaseNewsContainerCount();
    }

    /// <summary>
    /// Reads the game world serious news.
    /// </summary>
    private void ReadGameWorldSeriousNews()
    {
        // A ceiling of level/5: level 7 gives 1 + 1 = 2, level 10 gives 2; level 0 gives id 0.
        float iFloatFactor = PlayerProgression.Instance.CurrentProgressionLevel % 5;
        int iFactorCount = PlayerProgression.Instance.CurrentProgressionLevel / 5;

        if (iFloatFactor != 0)
        {
            iFactorCount++;
        }

        m_newsText.Text = GetTextById("game_world_serious_news_" + iFactorCount);
        IncreaseNewsContainerCount();
    }

    /// <summary>
    /// Game Specific NEWS : Uncommon Robot Tech Shift news as player unlocks new level of robots.
    /// </summary>
    private void GameWorldRobotTechShift()
    {
        float iFloatFactor = XPManager.Instance.CurrentLevel % 4;
        int iFactorCount = XPManager.Instance.CurrentLevel / 4;

        if (iFloatFactor != 0)
        {
            iFactorCount++;
        }

        // Capped at 10: level 41 gives ceil(41/4) = 11, which becomes 10.
        if (iFactorCount >= 10)
        {
            iFactorCount = 10;
        }

        m_newsText.Text = GetTextById("robot_tech_shift_news_" + iFactorCount);
        IncreaseNewsContainerCount();
    }

    /// <summary>
    /// Reads the game world humor.
    /// </summary>
    private void ReadGameWorldHumor()
    {
        // A ceiling of level/3: level 4 gives 2.
        float iFloatFactor = PlayerProgression.Instance.CurrentProgressionLevel % 3;
        int iFactorCount = PlayerProgression.Instance.CurrentProgressionLevel / 3;

        if (iFloatFactor != 0)
        {
            iFactorCount++;
        }

        m_newsText.Text = GetTextById("game_world_humor_news_" + iFactorCount);
        IncreaseNewsContainerCount();
    }

    /// <summary>
    /// Reads the real world humor.
    /// </summary>
    private void ReadRealWorldHumor()
    {
        float iFloatFactor = PlayerProgression.Instance.CurrentProgressionLevel % 3;
        int iFactorCount = PlayerProgression.Instance.CurrentProgressionLevel / 3;

        if (iFloatFactor != 0)
        {
            iFactorCount++;
        }

        m_newsText.Text = GetTextById("real_world_humor_news_" + iFactorCount);
        IncreaseNewsContainerCount();
    }

    /// <summary>
    /// Increases the news container count as one news container ends.
    /// </summary>
    private void IncreaseNewsContainerCount()
    {
        m_iCurrentNewsContainer++;

        // Wraps after m_iTotalNewsContainer back to 1.
        if (m_iCurrentNewsContainer > m_iTotalNewsContainer)
        {
            m_iCurrentNewsContainer = 1;
        }
    }

    /// <summary>
    /// Used to de activate news.
    /// </summary>
    /// <param name="obj"> Trans Button object </param>
    private void DeActivateNews(IUIObject obj)
    {
        if (isNewsActivate)
        {
            isNewsActivate = false;
            // News De Activated
            m_transObject.SetActive(false);
            // Moving the text to the HideGUI layer hides it without deactivating the list.
            ChangeLayersRecursively(m_newsText.transform, "HideGUI");
            CustomPlayerPref.SetInt("NewsFeedActivation", 0);
        }
        else
        {
            isNewsActivate = true;
            // News Activated
            m_transObject.SetActive(true);
            ChangeLayersRecursively(m_newsText.transform, "GUI");
            CustomPlayerPref.SetInt("NewsFeedActivation", 1);
        }
    }

    /// <summary>
    /// Used to activate news.
    /// </summary>
    private void ActivateNews()
    {
        if (isNewsActivate)
        {
            // News Activated
            m_transObject.SetActive(true);
            ChangeLayersRecursively(m_newsText.transform, "GUI");
            CustomPlayerPref.GetInt("NewsFeedActivation", 1);
        }
        else
        {
            // News De Activated
            m_transObject.SetActive(false);
            ChangeLayersRecursively(m_newsText.transform, "HideGUI");
            CustomPlayerPref.SetInt("NewsFeedActivation", 0);
        }
    }

    /// <summary>
    /// Button Delegate to read new news
    /// </summary>
    /// <param name="obj"> Button object </param>
    private void NewNewsDelegate(IUIObject obj)
    {
        // Picks the next container, because each read advances the rotation.
        ReadNewsFromContainer();
    }

    /// <summary>
    /// Changes the object layers.
    /// </summary>
    /// <param name="trans"> Object transform </param>
    /// <param name="layerName"> Layer name </param>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        // NameToLayer returns -1 for an unknown layer name.
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }
}
