/*
 * Drives a single-robot sale popup, with the robot's details and the offer taken from
 * SingleDynamicRobotManager. Awake wires child widgets, scene cameras and the 3D mount point
 * through GetAllHandler, so those objects must exist by then. ShowScreen swaps cameras, fills the
 * info card, spawns and animates the robot model under m_robotOneObj, and requests the store
 * price. Update keeps the countdown current and retries the price while it is still blank. The buy
 * button checks the network and ownership before starting the store purchase, whose callback
 * grants XP through BuyDynamicRobot.
 */
using UnityEngine;
using System;


public class SingleDynamicRobotPopupScreen : PopupBase, IMenuScreen
{	
	/// <summary>
	/// Both buttons get their press delegates at the end of GetAllHandler.
	/// </summary>
	UIButton m_buyButton;
	UIButton m_cancelButton;
	
	/// <summary>
	/// Wraps the info card transform; ShowScreen fills its texts and textures through
	/// SetDynamicPackRobots.
	/// </summary>
	RobotHolder m_robotOneInfo;
	SpriteText m_offerPercentageSpriteText;
	SpriteText m_offerTimeSpriteText;
 	SpriteText m_sellingPriceSpriteText;
	
	/// <summary>
	/// ShowScreen turns this camera off while the popup is open, and HideScreen turns it back on.
	/// </summary>
	Transform m_myRobotCamera;
	Transform m_myRobotCamera2;
	
	/// <summary>
	/// Parent transform for the spawned robot model; DeleteRobots clears its children and
	/// LoadRobots adds a new one.
	/// </summary>
	Transform m_robotOneObj;
	
    private void Awake()
    {
        base.Awake();

        GetAllHandler();
    }

    // Use this for initialization
    private void Start() 
    {
        base.Start();

    }

    // Update is called once per frame
    private void Update() 
    {
        base.Update();	
		
			if(gameObject.activeSelf)
			{
				// A negative remaining time means the offer has run out, so the line is cleared
				// instead of formatted.
				int remainingTime = (int)SingleDynamicRobotManager.Instance.UpdateTime().TotalSeconds;
				
				if(remainingTime >= 0)
				{
			 		m_offerTimeSpriteText.Text = string.Format(GetTextById("offer_time_text"), Utility.FormatTime(remainingTime));
				}
				else
				{
				 	m_offerTimeSpriteText.Text = string.Empty;
				}
			}
		
			// Fills the price once the store returns a value; while the store returns empty, this
			// retries every frame.
			if(string.IsNullOrEmpty(m_sellingPriceSpriteText.Text))
			{
				SetDynamicRobotPackPrice();
			}
    }	

    public void GetAllHandler()
    {
		// Paths are relative to this popup, and any missing one throws here during Awake.
		m_buyButton = transform.Find("singledynamicpack/buy_button").GetComponent<UIButton>();
		m_cancelButton = transform.Find("singledynamicpack/bg/close_button").GetComponent<UIButton>();
		
		m_offerPercentageSpriteText = transform.Find("singledynamicpack/offer/offer_percentage").GetComponent<SpriteText>();
		m_offerTimeSpriteText = transform.Find("singledynamicpack/offer/offer_time_text").GetComponent<SpriteText>();
		m_sellingPriceSpriteText = transform.Find("singledynamicpack/selling_price").GetComponent<SpriteText>();
		
		Transform t = transform.Find("singledynamicpack/single_robot_one_info");
		m_robotOneInfo = new RobotHolder(t);
		
		// GameObject.Find searches the whole scene and returns only active objects, so these must
		// be active when Awake runs.
		m_myRobotCamera = GameObject.Find("DynamicRobotCam/MyRobotCamera").transform;
		m_myRobotCamera2 = GameObject.Find("DynamicRobotCam/MyRobotCamera2").transform;
		
		m_robotOneObj = GameObject.Find("3DSingleDynamicRobot/robot_one").transform; 
		
		m_cancelButton.SetValueChangedDelegate(CloseButtonDelegate);
		m_buyButton.SetValueChangedDelegate(BuyButtonDelegate);
    }

    public void ShowScreen(bool immidiate = false)
    {
        base.ShowScreen(immidiate);
		
		// Turns off the first robot camera and keeps the second one on while the popup is shown.
		m_myRobotCamera.gameObject.SetActive(false);
		m_myRobotCamera2.gameObject.SetActive(true);
		
		SetDynamicPackRobots(SingleDynamicRobotManager.Instance.RobotOne, m_robotOneInfo);
		m_offerPercentageSpriteText.Text = string.Format(GetTextById("starter_pack_offer_percentage"), (SingleDynamicRobotManager.Instance.OfferPercentage).ToString());
		
		// Deletes any model left from an earlier showing before spawning the current robot.
		DeleteRobots();
		LoadRobots(SingleDynamicRobotManager.Instance.RobotOne, m_robotOneObj);
		SetDynamicRobotPackPrice();
	
		CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("user_activity_clicks_v2", "single_dynamic_robot_screen", SingleDynamicRobotManager.Instance.RobotOne, "single_dynamic_robot_screen", 0);
    }

    public bool HideScreen(bool immidiate = false)
    {
        // HideScreen always returns true and re-enables the first robot camera after removing the
        // spawned model.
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
		base.BackScreenName();
		return string.Empty;
	}	

	/// <summary>
	/// Called from the purchase callback. It trims the robot id at its first underscore (e.g.
	/// "robot_se" becomes "robot") before awarding XP. It shows LevelUpPopup if AddCurrentXP
	/// reports a level up, and it closes this popup only if it is still the current one.
	/// </summary>
	void BuyDynamicRobot()
	{
		bool bLevelup = false;
	
		string robotName = SingleDynamicRobotManager.Instance.RobotOne;
		
		if(robotName.Contains("_"))
		{
			robotName = SingleDynamicRobotManager.Instance.RobotOne.Substring(0, robotName.IndexOf('_'));
		}
	
		if (XPManager.Instance.AddCurrentXP(robotName, true))
			bLevelup = true;
		
		if (bLevelup)
			MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");

		if (MenuControllerObject.CurrentPopUpScreen == this)
			MenuControllerObject.HidePopupScreen();		
		
		CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("Single_Dynamic_robot_IAP", SingleDynamicRobotManager.Instance.RobotOne, "Single_Dynamic_robot_IAP", 0 );

	}

	/// <summary>
	/// Layers are not inherited in Unity, so the layer is set on the root and then on each
	/// descendant in turn.
	/// </summary>
	private void ChangeLayersRecursively(Transform trans, string layerName) 
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
	
	    foreach (Transform child in trans) 
	    {
	       ChangeLayersRecursively(child, layerName);
	    }
	}

	private void DeleteRobots()
	{	
		// Destroy is deferred until the end of the frame, so childCount stays the same while this
		// loop indexes the children.
		if(m_robotOneObj != null && m_robotOneObj.childCount > 0)
		{
			for(int i = 0; i < m_robotOneObj.childCount; i++)
			{
				if(m_robotOneObj.GetChild(i).gameObject != null)
				{
					Destroy(m_robotOneObj.GetChild(i).gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Builds the prefab path "robots/&lt;Name&gt;/&lt;Name&gt;", with "_lo" appended when
	/// Globals.IsLDDevice is set, and loads it through CustomResources from the main bundle. The
	/// instance is reparented with zero local offset, scaled uniformly by ri.ScaleMultipler and set
	/// to loop-free play of the "stylepose" clip. The clip path uses StateManagerDataName rather
	/// than Name.
	/// </summary>
	private void LoadRobots(string robotName, Transform parent)
	{
		RobotInfo ri = new RobotInfo(robotName);

		string robotPath = "robots/"+ ri.Name + "/" + ri.Name;		
		if(Globals.IsLDDevice) robotPath += "_lo";
		Transform t = (Transform)Instantiate((Transform)(CustomResources.Load(robotPath, typeof(Transform), PlayMotionAB.mainBundle)));
	
		ChangeLayersRecursively(t, "DynamicRobot");

		t.name = ri.Name;
		t.parent = parent;
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.Euler(0f,0f,0f);
		t.localScale = ri.ScaleMultipler * Vector3.one;

		string clipName = "stylepose";
			
		// Adds an Animation component when the prefab has none, so the clip can be added and
		// played.
		if(t.GetComponent<Animation>() == null)			
		{
			t.gameObject.AddComponent<Animation>();
		}
		
		Animation a = t.GetComponent<Animation>();
		string animationPath = "robots/" + ri.StateManagerDataName + "/animation/" + ri.StateManagerDataName + "@" + clipName;
		
		a.AddClip((AnimationClip)CustomResources.Load(animationPath, typeof(AnimationClip), PlayMotionAB.mainBundle), clipName);
		
		a.Play(clipName); 
		
		// turn lightProbs on for this
		MeshRenderer[] meshRendsearch = t.GetComponentsInChildren<MeshRenderer>();
        for(int i=0; i<meshRendsearch.Length; i++)
          meshRendsearch[i].useLightProbes = true;
			
		// The object name "boss" is passed to Utility.DisableObjectWithName for the spawned
		// hierarchy.
		Utility.DisableObjectWithName(t, "boss");        
	}
	
	private void SetDynamicPackRobots(string robotName, RobotHolder robotHolder)
	{
		RobotInfo ri = new RobotInfo(robotName);	
		
		robotHolder.m_robotName.Text = GetTextById("robot_name_" + ri.Name);
		robotHolder.m_robotGen.Text = GetTextById(ri.Generation);
		// The rating is shown after a fixed glyph prefix, and the tier text is cleared.
		robotHolder.m_robotRating.Text = "†" + ri.Stats.Rating.ToString();
		robotHolder.m_robotTier.Text =  string.Empty;

		((Component)robotHolder.m_robotLogo).GetComponent<UnityEngine.Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" + ri.StateManagerDataName) as Texture;
		((Component)robotHolder.m_robotLogo).GetComponent<UnityEngine.Renderer>().material.SetTexture("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" + ri.StateManagerDataName + "_Alpha") as Texture);
		
		// Enum.Parse throws ArgumentException if ri.Faction is not an eFactionType member name,
		// and the event image is loaded from the lowercased enum name.
		eFactionType type = (eFactionType)Enum.Parse(typeof(eFactionType), ri.Faction);
		robotHolder.m_eventImage.SetTexture(Resources.Load("events_images/" + type.ToString().ToLower()) as Texture2D);
	}
	
	/// <summary>
	/// Strips every "_se" from the robot id and takes the first entry in m_listRobotDetails whose
	/// robotName contains the result. Only an entry with a non-empty iAPId leads to an IAPManager
	/// price lookup, and the price text is left untouched otherwise.
	/// </summary>
	private void SetDynamicRobotPackPrice()
	{
		Debug.Log(" === SetDynamicRobotPackPrice = ");
		var productPrice = string.Empty;
		var productID = string.Empty;
		string robotName = SingleDynamicRobotManager.Instance.RobotOne;
		robotName = robotName.Replace("_se", string.Empty);
		var itemToBuy = SingleDynamicRobotManager.m_listRobotDetails.Find( r => r.robotName.Contains(robotName));

		if (itemToBuy != null && !string.IsNullOrEmpty(itemToBuy.iAPId))
		{
			productID = itemToBuy.iAPId; 
		}
		
		if(!string.IsNullOrEmpty(productID))
		{
			productPrice = IAPManager.Instance.GetProductPrice(productID);
			m_sellingPriceSpriteText.Text = productPrice;
		}
		else
		{
			Debug.Log(" === productID IS NULL = ");
		}
	}
		
	/// <summary>
	/// The exit sound plays only when the sound dictionary has been filled. After closing, it calls
	/// the garage screen's CallFTUE.
	/// </summary>
	private void CloseButtonDelegate(IUIObject obj)
	{
		// play exit button press sound
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");

        MenuControllerObject.HidePopupScreen();
		MenuBaseScreen.m_menuController.GarageScreenObject.CallFTUE();
	}
	/// <summary>
	/// Finds the product id the same way SetDynamicRobotPackPrice does. With no id, nothing happens
	/// beyond a log line.
	/// </summary>
	private void BuyButtonDelegate(IUIObject obj)
	{
		var productID = string.Empty;
		string robotName = SingleDynamicRobotManager.Instance.RobotOne;
		robotName = robotName.Replace("_se", string.Empty);
		var itemToBuy = SingleDynamicRobotManager.m_listRobotDetails.Find( r => r.robotName.Contains(robotName));
		if (itemToBuy != null)
		{
			productID = itemToBuy.iAPId; 
		}
		
		if(!string.IsNullOrEmpty(productID))
		{
			// play buy button press sound
			if(UISFXHelper.uiSfxDict.Count > 0)
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol, false, "amtag_SFX");
			
			
			// When offline, it shows a single-button notice and stops before any price refresh or
			// purchase.
			if (!Utility.NetworkAvailability)
			{
				GenericPopup.ShowPopup(GetTextById("no_internet_found_text_heading"), GetTextById("connect_to_internet_first_text"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status2)=>
				                       {
					// play back button press sound
					if(UISFXHelper.uiSfxDict.Count > 0)
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");		
				}, false);
				return;
			}
			
			SetDynamicRobotPackPrice();
			
			// If the robot is already owned, only a message popup is shown and no purchase is
			// started.
			if (UserData.Instance.OwnedRobots.Contains(SingleDynamicRobotManager.Instance.RobotOne))
			{
				GenericPopup.ShowPopup(string.Empty, GetTextById("single_dynamic_bought_msg"), string.Empty, GetTextById("ok_text"), GenericPopup.PopupType.Confirm, (status)=>{return;}, false);      
			}
            else
			{
				// A popup with no buttons stays up while the store handles the request, and
				// BuyDynamicRobot runs from the BuyProduct callback.
				GenericPopup.ShowPopup(GetTextById("connecting_to_appstore_heading"), GetTextById("processing_text"), string.Empty, string.Empty, GenericPopup.PopupType.None, (status)=>{return;}, false); 
                IAPManager.Instance.BuyProduct(productID, (result)=>{BuyDynamicRobot();});
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("iap_distribution_v2","singledynamicrobot_click_districbution","singledynamicrobot_purchase_initiated", productID, 0 ); 

			}
	
		}
		else
		{
			Debug.Log(" === productID IS NULL = ");
		}
	}
}
