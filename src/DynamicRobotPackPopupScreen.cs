/*
 * Shows a timed popup that offers two robots as one in-app purchase. Awake caches the UI and the
 * 3D preview anchors once. Each ShowScreen fills names, logos, rating, price and discount from
 * DynamicRobotPackManager and spawns animated robot models under two scene anchors. Update
 * refreshes the countdown every frame while the popup is active. The buy button checks the network
 * and ownership, then starts a store purchase whose callback grants XP for both robots, closes the
 * popup and turns the pack off. HideScreen destroys the spawned models and re-enables both robot
 * cameras, so ShowScreen and HideScreen are meant to alternate.
 */
using UnityEngine;
using System;

public class DynamicRobotPackPopupScreen : PopupBase, IMenuScreen
{
    #region PRIVATE_MEMBER_VARIABLES
    /// <summary>
    /// Resolved by path in GetAllHandler during Awake; every other method dereferences these cached
    /// references and never looks them up again.
    /// </summary>
    private UIButton m_buyButton = null;
    private UIButton m_cancelButton = null;

    /// <summary>
    /// One panel per offered robot; SetDynamicPackRobots overwrites both panels on every
    /// ShowScreen.
    /// </summary>
    private RobotHolder m_robotOneInfo = null;
    private RobotHolder m_robotTwoInfo = null;

    private SpriteText m_offerPercentageSpriteText = null;
    private SpriteText m_offerTimeSpriteText = null;
    private SpriteText m_sellingPriceSpriteText = null;

    /// <summary>
    /// Found by global scene path, so the scene must contain DynamicRobotCam. ShowScreen enables
    /// only the first camera, and HideScreen enables both again.
    /// </summary>
    private Transform m_myRobotCamera = null;
    private Transform m_myRobotCamera2 = null;

    /// <summary>
    /// Anchors under 3DDynamicRobots; LoadRobots parents new models here and DeleteRobots clears
    /// their children.
    /// </summary>
    private Transform m_robotOneObj = null;
    private Transform m_robotTwoObj = null;
    #endregion

    #region MONOBEHAVIOUR_METHODS
    // Use this for initialization
    void Awake()
    {
        // Base setup runs first, then every reference and button delegate is bound once.
        base.Awake();

        GetAllHandler();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        // The countdown text is only refreshed while this object itself is active.
        if (gameObject.activeSelf == true)
        {
            // The TimeSpan is truncated to whole seconds, so 90.7 seconds remaining shows as 90.
            int timeRemaining = (int)DynamicRobotPackManager.Instance.UpdateTime().TotalSeconds;

            // Zero still shows a formatted time; only a negative value, meaning the offer has
            // expired, blanks the label.
            if (timeRemaining >= 0)
            {
                m_offerTimeSpriteText.Text = string.Format(GetTextById("offer_time_text"), Utility.FormatTime(timeRemaining));
            }
            else
            {
                m_offerTimeSpriteText.Text = string.Empty;
            }
        }
    }
    #endregion

    #region PUBLIC_METHODS
    /// <summary>
    /// Every path must exist in the prefab, because GetComponent is called straight on each Find
    /// result. Button delegates are registered last, after all fields are set.
    /// </summary>
    public void GetAllHandler()
    {
        m_buyButton = transform.Find("dynamicpack/buy_button").GetComponent<UIButton>();
        m_cancelButton = transform.Find("dynamicpack/bg/close_button").GetComponent<UIButton>();

        m_offerPercentageSpriteText = transform.Find("dynamicpack/offer/offer_percentage").GetComponent<SpriteText>();
        m_offerTimeSpriteText = transform.Find("dynamicpack/offer/offer_time_text").GetComponent<SpriteText>();
        m_sellingPriceSpriteText = transform.Find("dynamicpack/selling_price").GetComponent<SpriteText>();

        Transform robotOne = transform.Find("dynamicpack/robot_one_info");
        Transform robotTwo = transform.Find("dynamicpack/robot_two_info");
        m_robotOneInfo = new RobotHolder(robotOne);
        m_robotTwoInfo = new RobotHolder(robotTwo);

        //Robots
        Transform my3d = GameObject.Find("3DDynamicRobots").transform;
        m_myRobotCamera = GameObject.Find("DynamicRobotCam/MyRobotCamera").transform;
        m_myRobotCamera2 = GameObject.Find("DynamicRobotCam/MyRobotCamera2").transform;
        m_robotOneObj = my3d.Find("robot_one");
        m_robotTwoObj = my3d.Find("robot_two");

        m_cancelButton.SetValueChangedDelegate(CloseButtonDelegate);
        m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);

        // Only the first robot camera stays on while the popup is shown.
        m_myRobotCamera.gameObject.SetActive(true);
        m_myRobotCamera2.gameObject.SetActive(false);

        SetDynamicPackRobots(DynamicRobotPackManager.Instance.RobotOne, m_robotOneInfo);
        SetDynamicPackRobots(DynamicRobotPackManager.Instance.RobotTwo, m_robotTwoInfo);

        SetDynamicRobotPackPrice();

        m_offerPercentageSpriteText.Text = string.Format(GetTextById("starter_pack_offer_percentage"), DynamicRobotPackManager.Instance.OfferPercentage.ToString());

        // Old models are removed before new ones load so repeated shows do not pile up models
        // under each anchor. Destroy is deferred to the end of the frame, so the old children are
        // still present while the new ones are added.
        DeleteRobots();

        LoadRobots(DynamicRobotPackManager.Instance.RobotOne, m_robotOneObj);
        LoadRobots(DynamicRobotPackManager.Instance.RobotTwo, m_robotTwoObj);

        // Logs the screen view with both robot names.
        CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "dynamic_robot_pack_screen", DynamicRobotPackManager.Instance.RobotOne, DynamicRobotPackManager.Instance.RobotTwo, 0);
    }

    /// <summary>
    /// Always returns true. The spawned models are destroyed and both robot cameras are switched
    /// back on.
    /// </summary>
    public bool HideScreen(bool immidiate = false)
    {
        base.HideScreen(immidiate);

        DeleteRobots();

        m_myRobotCamera.gameObject.SetActive(true);
        m_myRobotCamera2.gameObject.SetActive(true);

        return true;
    }

    public void UpdateScreen()
    {
        base.UpdateScreen();
    }

    public string BackScreenName()
    {
        // The base result is ignored; this screen always reports an empty back-screen name.
        base.BackScreenName();
        return "";
    }

    #endregion

    #region PRIVATE_METHODS
    /// <summary>
    /// XP is keyed by the base robot name, which is the text before the first underscore, so a name
    /// like "alpha_2" gives "alpha". Both robots are attempted even if the first one succeeds. The
    /// level-up popup then opens once if either call returned true.
    /// </summary>
    void BuyDynamicRobotPack()
    {
        bool addedXP = false;

        string robotOne = DynamicRobotPackManager.Instance.RobotOne;

        if (robotOne.Contains("_"))
        {
            robotOne = DynamicRobotPackManager.Instance.RobotOne.Substring(0, robotOne.IndexOf('_'));
        }

        if (XPManager.Instance.AddCurrentXP(robotOne, true))
        {
            addedXP = true;
        }

        string robotTwo = DynamicRobotPackManager.Instance.RobotTwo;

        if (robotTwo.Contains("_"))
        {
            robotTwo = DynamicRobotPackManager.Instance.RobotTwo.Substring(0, robotTwo.IndexOf('_'));
        }

        if (XPManager.Instance.AddCurrentXP(robotTwo, true))
        {
            addedXP = true;
        }

        //show LevelUpPopup if needed
        if (addedXP)
        {
            MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
        }

        // Closes the popup stack only when this popup is on top, so a different popup is not
        // dismissed by mistake.
        if (MenuControllerObject.CurrentPopUpScreen == this)
        {
            MenuControllerObject.HidePopupScreen();
        }

        //Disable Dynamic robot pack
        DynamicRobotPackManager.Instance.IsPackAvailable = false;
        MenuControllerObject.UserDataScreenObject.DisableDynamicRobotPack();
        CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("Dynamic_robotpack_IAP_v2", DynamicRobotPackManager.Instance.RobotOne, DynamicRobotPackManager.Instance.RobotTwo, 0);
    }

    /// <summary>
    /// Sets the named layer on this transform and, by recursion, on every descendant.
    /// </summary>
    private void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);

        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    /// <summary>
    /// Destroys every child of both anchors.
    /// </summary>
    private void DeleteRobots()
    {
        for (int index = 0; index < m_robotOneObj.childCount; index++)
        {
            Destroy(m_robotOneObj.GetChild(index).gameObject);
        }
        for (int index = 0; index < m_robotTwoObj.childCount; index++)
        {
            Destroy(m_robotTwoObj.GetChild(index).gameObject);
        }
    }

    /// <summary>
    /// The model path is robots/&lt;Name&gt;/&lt;Name&gt; with "_lo" added on devices flagged
    /// IsLDDevice, so "alpha" becomes "robots/alpha/alpha_lo". The whole instance is moved to the
    /// DynamicRobot layer before it is placed.
    /// </summary>
    private void LoadRobots(string robotName, Transform parent)
    {

        RobotInfo robotInfo = new RobotInfo(robotName);

        string robotFilePath = "robots/" + robotInfo.Name + "/" + robotInfo.Name;
        if (Globals.IsLDDevice)
        {
            robotFilePath += "_lo";
        }

        Transform instantiatedObject = GameObject.Instantiate(CustomResources.Load(robotFilePath, typeof(Transform), TorriMexAB.mainBundle)) as Transform;

        ChangeLayersRecursively(instantiatedObject, "DynamicRobot");

        instantiatedObject.name = robotInfo.Name;
        instantiatedObject.parent = parent;
        // Resets the local position and rotation under the anchor and applies a uniform scale: a
        // ScaleMultipler of 1.5 gives (1.5, 1.5, 1.5).
        instantiatedObject.localPosition = Vector3.zero;
        instantiatedObject.localRotation = Quaternion.Euler(0, 0, 0);
        instantiatedObject.localScale = robotInfo.ScaleMultipler * Vector3.one;

        string idleAnimationClip = "stylepose";
        // An Animation component is added when the prefab has none, so the idle clip can always be
        // attached.
        if (instantiatedObject.GetComponent<Animation>() == null)
        {
            instantiatedObject.gameObject.AddComponent<Animation>();
        }
        Animation anim = instantiatedObject.GetComponent<Animation>();
        // The animation folder uses StateManagerDataName rather than Name. The clip is registered
        // under the key "stylepose" and played by that key.
        string idleAnimationClipPath = "robots/" + robotInfo.StateManagerDataName + "/animation/" + robotInfo.StateManagerDataName + "@" + idleAnimationClip;

        anim.AddClip((CustomResources.Load(idleAnimationClipPath, typeof(AnimationClip), TorriMexAB.mainBundle)) as AnimationClip, idleAnimationClip);
        anim.Play(idleAnimationClip);

        // Turns on light probes for every mesh renderer in the model.
        MeshRenderer[] meshRenderers = instantiatedObject.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshRenderers.Length; i++)
        {
            meshRenderers[i].useLightProbes = true;
        }

        // Passes the model and the name "boss" to Utility.DisableObjectWithName.
        Utility.DisableObjectWithName(instantiatedObject, "boss");
    }

    /// <summary>
    /// Fills one panel from the RobotInfo built from robotName. The tier label is always cleared,
    /// and the rating gets a fixed symbol in front.
    /// </summary>
    private void SetDynamicPackRobots(string robotName, RobotHolder robotHolder)
    {
        RobotInfo currentOfferedRobot = new RobotInfo(robotName);
        robotHolder.m_robotName.Text = GetTextById("robot_name_" + currentOfferedRobot.Name);
        robotHolder.m_robotGen.Text = GetTextById(currentOfferedRobot.Generation);
        robotHolder.m_robotRating.Text = "†"+currentOfferedRobot.Stats.Rating.ToString();
        robotHolder.m_robotTier.Text = "";

        // The logo texture and its "_Alpha" companion are both loaded by StateManagerDataName.
        robotHolder.m_robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/"+currentOfferedRobot.StateManagerDataName) as Texture;
        robotHolder.m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex",Resources.Load("menu_prefabs/robot_logo/"+currentOfferedRobot.StateManagerDataName + "_Alpha") as Texture);

        // Enum.Parse is case-sensitive and throws when Faction does not name an eFactionType
        // member. The lowercased enum name then picks the event image.
        eFactionType factionType = (eFactionType)Enum.Parse(typeof(eFactionType), currentOfferedRobot.Faction);
        robotHolder.m_eventImage.SetTexture( Resources.Load("events_images/"+factionType.ToString().ToLower()) as Texture2D );
    }

    /// <summary>
    /// Shows whatever price string IAPManager returns for the pack's product id.
    /// </summary>
    private void SetDynamicRobotPackPrice()
    {
        string sellingPrice = string.Empty;

        sellingPrice = IAPManager.Instance.GetProductPrice("ironkill.dynamicrobotpack");

        m_sellingPriceSpriteText.Text = sellingPrice;
    }

    #endregion

    #region EVENT_HANDLERS
    void CloseButtonDelegate(IUIObject obj)
    {
        // Sounds only play once the SFX dictionary has been filled.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol);
        }
        MenuControllerObject.HidePopupScreen();
    }

    void BuyButtonDelegate(IUIObject obj)
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol);
        }

        // With no network, the handler only shows a notice and does nothing else.
        if (Utility.NetworkAvailability == false)
        {
            GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), "", GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2) =>
                                        {
                                            if (UISFXHelper.uiSfxDict.Count > 0)
                                            {
                                                AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol);
                                            }
                                        }, false);
        }
        else
        {
            // Refreshes the price label before the purchase starts.
            SetDynamicRobotPackPrice();

            //IAP purchase flow
            if (UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotOne) && UserData.Instance.OwnedRobots.Contains(DynamicRobotPackManager.Instance.RobotTwo))
            {
                GenericPopup.ShowPopup("", GetTextById("dynamic_bought_msg"), "", GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status) =>
                {

                }, false);
            }
            else
            {
                // A popup with no buttons stays up while the store processes the purchase.
                GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), "", "", GenericPopup.PopupType.None, (status) =>
                {

                }, false);

                // The completion callback calls BuyDynamicRobotPack without looking at the result
                // it receives.
                IAPManager.Instance.BuyProduct("ironkill.dynamicrobotpack", (result) =>
                {
                    BuyDynamicRobotPack();

                });

                CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2", "dynamicrobotpack_click_districbution", "dynamicrobotpack_purchase_initiated", "ironkill.dynamicrobotpack", 0);
            }
        }
    }
    #endregion

}

/// <summary>
/// Holds the widgets of one robot info panel, found by fixed child names. All six children must
/// exist under the transform passed in.
/// </summary>
public class RobotHolder
{
    public UIButton m_robotLogo = null;
    public SpriteText m_robotGen = null;
    public SpriteText m_robotName = null;
    public SpriteText m_robotRating = null;
    public SpriteText m_robotTier = null;
    public UIButton m_eventImage;

    public RobotHolder(Transform trans)
    {
        m_eventImage = trans.Find("event_img").GetComponent<UIButton>();
        m_robotLogo = trans.Find("robot_logo").GetComponent<UIButton>();
        m_robotGen = trans.Find("generation_val").GetComponent<SpriteText>();
        m_robotName = trans.Find("robot_name").GetComponent<SpriteText>();
        m_robotRating = trans.Find("rating_val").GetComponent<SpriteText>();
        m_robotTier = trans.Find("robot_tier").GetComponent<SpriteText>();
    }
}
