/*
 * Shows the details of one robot in a popup and lets the player build, instantly buy, skip
 * delivery of, select, or get that robot through a social login. ShowScreen picks the robot named
 * by UserData.Instance.ClickedRobotName, fills the stat, price and ability widgets, loads and
 * animates a 3D model under the shop's robot node, and sets the tutorial (FTUE) arrows. A stage
 * value (locked, build, delivery, owned, selected) is worked out from ownership, player level and
 * the bought list. ActivateStage then turns that stage into which button sections, timer and
 * hologram are visible. Each purchase handler checks the balance, updates UserData, sets a new
 * stage and calls ActivateStage again so the panel matches the new state. A shortfall in currency
 * opens a popup that leads to the shop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Popup screen built on MenuBaseScreen. Every UI handle is resolved once in Awake, so the prefab
/// hierarchy must match the Find paths below. The robot card drawer is fetched in Start, and the
/// purchase handlers dereference it.
/// </summary>
public class RobotInfoPopUp : MenuBaseScreen, IMenuScreen
{
	private Transform panel;
	/// <summary>
	/// Robot whose details are on show. ShowScreen sets it either to the player's selected robot or
	/// to a fresh instance for the clicked name. Every display, purchase and info handler reads it.
	/// </summary>
	private RobotInfo m_robotInfo;
	private UIButton robotLogo;
	private UIButton buildButton;
	private UIButton deliverButton;
	private UIButton selectButton;
	private UIButton instantBuildButton;
	private SpriteText robotGen;
	private SpriteText rating;
	private SpriteText healthVal;
	private SpriteText lightVal;
	private SpriteText heavyVal;
	private SpriteText criticalHitVal;
	private SpriteText speedVal;
	private SpriteText revengeDamageVal;
	private SpriteText goldAmount;
	private SpriteText gemsAmount;
	private SpriteText robotDeliveryTime;
	private SpriteText robotStatus;
	private SpriteText instantGemsAmount;
	private Transform buildBtnSection;
	private Transform deliverBtnSection;
	private Transform instantBuildBtnSection;
	private Transform selectBtnSection;
	/// <summary>
	/// Copy of m_robotInfo.Name taken by the two Show methods. The DeliverRobot, BuyRobot and
	/// OwnRobotInRealMoney calls pass this name.
	/// </summary>
	private string m_robotName;
	/// <summary>
	/// Drives ActivateStage. It is set by ShowRobotInfo or ShowSelectedRobotInfo when the popup
	/// opens, and by each purchase or delivery handler before it calls ActivateStage again.
	/// </summary>
	private eRobotStage m_robotStage;
	private TimeCountDown countDownTime;
	private UIButton m_healthInfoButton;
	private UIButton m_lightDamageInfoButton;
	private UIButton m_heavyDamageInfoButton;
	private UIButton m_criticalHitInfoButton;
	private UIButton m_speedInfoButton;
	private UIButton m_revengeDamageInfoButton;
	private UIButton m_facebook_get_robot_button;
	private RobotCardsScreen m_robotCardsDrawer;
	private GameObject m_buildRobotArrow;
	private GameObject m_delieverRobotArrow;
	private GameObject m_selectRobotArrow;
	private Transform m_robotParent;
	private UIProgressBar m_ratingBar;
	private EnergyMeter m_energyMeter;
	private RobotShopHologram m_robotDeliveryText;
	private UIButton m_factionImage;
	/// <summary>
	/// Model currently in the shop. Its name is set to the clicked robot name so that LoadRobot can
	/// tell when the same robot is already loaded.
	/// </summary>
	private Transform m_loadRobot;
	/// <summary>
	/// Name used for animation and event-file paths. For "_se" robots it is cut down to the text
	/// before the first underscore, so they share their base robot's clips.
	/// </summary>
	private string m_modifiedRobotName;
	private Animation m_Animation;
	private string text_id_robotName = "robot_name_";
	private string text_id_gen = "generation_";
	private string text_id_faction = "faction_";
	private string text_id_owned = "owned_label";
	private string text_id_selected = "robot_info_selected";
	private string text_id_locked = "robot_info_locked";
	/// <summary>
	/// Names whose event files have already been applied by LoadAndApplyAnimEvents. It is keyed by
	/// the modified name, so an "_se" robot and its base share one entry and the events are added
	/// once.
	/// </summary>
	private List<string> m_animEventAddedRobotList = new List<string>();
	
	/// <summary>
	/// UI handles are resolved here so that they exist before any ShowScreen call.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		GetAllHandler();
	}

	private void Start()
	{
		base.Start();
		m_robotCardsDrawer = MenuControllerObject.RobotsCardsScreen;
	}
	
	private void Update()
	{
		base.Update();
	}
		
	/// <summary>
	/// Gets the handlers to various ui components specific to Robot Info Screen.
	/// </summary>
	public void GetAllHandler()
	{
		// panel must be set first, because GetHandler resolves almost every widget relative to it.
		panel = transform.Find("RobotInfo");
		m_buildRobotArrow = transform.Find("RobotInfo/bg/build_arrow").gameObject;	
		m_delieverRobotArrow = transform.Find("RobotInfo/bg/deliever_arrow").gameObject;
		// The select arrow lives outside this popup, two levels up in the menu hierarchy.
		m_selectRobotArrow = transform.parent.parent.Find("BC/bottom_bar/select_robot_arrow").gameObject;
		GetHandler();
	}
		
	/// <summary>
	/// Gets the handler.
	/// </summary>
	public void GetHandler()
	{
		// Transform.Find returns null for a missing path, and the chained GetComponent then
		// throws. A renamed node in the prefab therefore fails here, at Awake.
		robotLogo = panel.Find("logo/robot_logo").GetComponent<UIButton>();
		robotGen = panel.Find("logo/stats/gen").GetComponent<SpriteText>();
		rating = panel.Find ("logo/stats/rating").GetComponent<SpriteText>();
		healthVal = panel.Find("upgrade_panel/health/health_value").GetComponent<SpriteText>();
		lightVal = panel.Find("upgrade_panel/light_damage/light_value").GetComponent<SpriteText>();
		heavyVal = panel.Find("upgrade_panel/heavy_damage/heavy_value").GetComponent<SpriteText>();
		criticalHitVal = panel.Find("upgrade_panel/critical_hit/critical_hit_value").GetComponent<SpriteText>();
		speedVal = panel.Find("upgrade_panel/speed/speed_value").GetComponent<SpriteText>();
		revengeDamageVal = panel.Find ("upgrade_panel/revenge_damage/revenge_damage_value").GetComponent<SpriteText>();
		robotStatus = panel.Find("upgrade_panel/status").GetComponent<SpriteText>();
		m_factionImage = Utility.FindTransform(panel,"faction_image").GetComponent<UIButton>();
		
		// Buid Btn
		buildBtnSection  = panel.Find("upgrade_panel/build");
		buildButton = buildBtnSection.Find("build_button").GetComponent<UIButton>();
		goldAmount = buildBtnSection.Find("build_button/gold_amount").GetComponent<SpriteText>();
		robotDeliveryTime = buildBtnSection.Find("deliverytime").GetComponent<SpriteText>();
		// The build button always goes to BuyRobotDelegate. That method decides between gold and
		// gems from the robot's gold price.
		buildButton.SetValueChangedDelegate( new EZValueChangedDelegate(BuyRobotDelegate) );
		
		// Instant Build Btn
		instantBuildBtnSection = panel.Find("upgrade_panel/instant_build");
		instantBuildButton = instantBuildBtnSection.Find("instant_build_button").GetComponent<UIButton>();
		instantGemsAmount = instantBuildBtnSection.Find("instant_build_button/gems_amount").GetComponent<SpriteText>();
		instantBuildButton.SetValueChangedDelegate( new EZValueChangedDelegate(InstantBuyRobotDelegate) );
		
		// Deliver Btn
		deliverBtnSection  = panel.Find("upgrade_panel/deliver");
		deliverButton =  deliverBtnSection.Find("deliver_button").GetComponent<UIButton>();
		gemsAmount = deliverBtnSection.Find("deliver_button/gems_amount").GetComponent<SpriteText>();
		deliverButton.SetValueChangedDelegate( new EZValueChangedDelegate(DeliverButtonDelegate) );
		
		// Select Btn
		selectBtnSection  = panel.Find("upgrade_panel/select");
		selectButton = selectBtnSection.Find("select_button").GetComponent<UIButton>();
		selectButton.SetValueChangedDelegate( new EZValueChangedDelegate(SelectRobotDelegate) );
		
		 // timer
		countDownTime = panel.Find("upgrade_panel/count_down_time").GetComponent<TimeCountDown>();
		
		// Info button
		m_healthInfoButton = panel.Find("upgrade_panel/health/stats").GetComponent<UIButton>();
		m_lightDamageInfoButton = panel.Find("upgrade_panel/light_damage/stats").GetComponent<UIButton>();
		m_heavyDamageInfoButton = panel.Find("upgrade_panel/heavy_damage/stats").GetComponent<UIButton>();
		m_criticalHitInfoButton = panel.Find("upgrade_panel/critical_hit/stats").GetComponent<UIButton>();
		m_speedInfoButton = panel.Find("upgrade_panel/speed/stats").GetComponent<UIButton>();
		m_revengeDamageInfoButton = panel.Find("upgrade_panel/revenge_damage/stats").GetComponent<UIButton>();
		
		m_facebook_get_robot_button = panel.Find("upgrade_panel/facebook_get_robot_button").GetComponent<UIButton>();
		
		m_ratingBar = panel.Find("logo/stats/rating_bar").GetComponent<UIProgressBar>();
		m_energyMeter = panel.Find ("logo/energy/energy_bg").GetComponent<EnergyMeter>();
		
		// Found globally, not under this popup. LoadRobot parents each robot model to this node,
		// and its parent holds the RobotRotation script.
		m_robotParent = GameObject.Find("shop/robot_shop/robot").transform;
		
		m_robotDeliveryText = GameObject.Find ("RobotDeliveryText").GetComponent<RobotShopHologram>();
				
		
		// Atach on click events
		m_factionImage.GetComponent<UIButton>().SetValueChangedDelegate(new EZValueChangedDelegate(FactionInfoClick));
		m_healthInfoButton.SetValueChangedDelegate( new EZValueChangedDelegate(HealthInfoClick));
		m_lightDamageInfoButton.SetValueChangedDelegate(new EZValueChangedDelegate(LightDamageInfoClick));
		m_heavyDamageInfoButton.SetValueChangedDelegate(new EZValueChangedDelegate(HeavyDamageInfoClick));
		m_criticalHitInfoButton.SetValueChangedDelegate(new EZValueChangedDelegate(CriticalHitInfoClick));
		m_speedInfoButton.SetValueChangedDelegate(new EZValueChangedDelegate(SpeedInfoClick));
		m_revengeDamageInfoButton.SetValueChangedDelegate(new EZValueChangedDelegate(RevengeDamageInfoClick));
		m_facebook_get_robot_button.SetValueChangedDelegate(new EZValueChangedDelegate(FacebookGetRobotButtonDelegate));
	}
		
		
	/// <summary>
	/// Shows the screen.
	/// </summary>
	/// <param name='immidiate'>
	/// If <c>true</c> immidiate.
	/// </param>
	public void ShowScreen(bool immidiate = false)
	{
		gameObject.SetActive(true);
		
		// Get the data from the robot info
		if(UserData.Instance.ClickedRobotName == UserData.Instance.SelectedRobotName) 
		{
			m_robotInfo = UserData.Instance.SelectedRobot;
			ShowSelectedRobotInfo();
			// An empty name to ProjectedXP gives the bar without any pending robot XP.
			MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar( XPManager.Instance.ProjectedXP(string.Empty) );
		}
		else {
			if(UserData.Instance.OwnedRobots.Contains(UserData.Instance.ClickedRobotName)) {
				// This is created to get the new rating and upgrade values
				m_robotInfo = new PlayerRobot(UserData.Instance.ClickedRobotName, false);
			}else {
				// Robots that are not owned are described by a plain RobotInfo built from the name
				// alone.
				m_robotInfo = new RobotInfo(UserData.Instance.ClickedRobotName);
			}
			
			// Applies support cards depending on player card status 
			m_robotInfo.ApplySupportCard();

			ShowRobotInfo();
		}
		// These steps run after both branches, because each branch has assigned m_robotInfo by
		// this point.
		ShowRobotAbilities();
		m_energyMeter.RobotCurrentEnergy = m_robotInfo.CurrentEnergy;
		m_energyMeter.UpdateRobotEnergy();
		
		// Load first the robot
		LoadRobot();
		
		// All three arrows are cleared after ActivateStage has already run inside the Show method,
		// which can switch the delivery arrow on. Only the FTUE block below decides their state on
		// opening. Example: a robot in delivery during BUY_ROBOT_STAGE first makes ActivateStage
		// advance FTUE to DELIEVERY_ROBOT_STAGE. The DELIEVERY_ROBOT_STAGE branch below then turns
		// the delivery arrow back on.
		m_buildRobotArrow.SetActive( false );
		m_delieverRobotArrow.SetActive( false );
		m_selectRobotArrow.SetActive( false );
		
		// FTUE Stuff
		if( !FTUE.Instance.IsFTUEComplete )
		{
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
			{
				// During the buy stage, a robot already waiting for delivery points the player to
				// the deliver button. A robot still to be built points to the build button.
				if(m_robotStage == eRobotStage.DELIVERY)
				{
					m_buildRobotArrow.SetActive( false );
					m_delieverRobotArrow.SetActive( true );
				} 
				else if(m_robotStage == eRobotStage.BUILD)
				{
					// don't show the arrow in case of security robot since explanation for garage and deliver are comming 
					// sequentially and arrows wont be applicable here
					if( m_robotInfo.Name.Contains("_se") )
					{
						m_buildRobotArrow.SetActive( false );
			
					} else {
						m_buildRobotArrow.SetActive( true );
					}
					m_delieverRobotArrow.SetActive( false );
				}
			}else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
			{
				// In the delivery stage, both a robot in delivery and a robot already owned light
				// the delivery arrow.
				if(m_robotStage == eRobotStage.DELIVERY)
				{
					m_buildRobotArrow.SetActive( false );
					m_delieverRobotArrow.SetActive( true );
					
				} else if(m_robotStage == eRobotStage.OWNED)
				{
					m_buildRobotArrow.SetActive( false );
					m_delieverRobotArrow.SetActive( true );
					
				}
			}
		} else {
			
			// The giveaway button is only considered once FTUE is complete. It runs after
			// ActivateStage, which hides it, so any enabling done here stays in place.
			SetFacebookGetRobotButton();
		}
	}

    public void CheckSpecialEventStatus()
    {
        if( SpecialEventManager.Instance.IsSpecialEventGoingOn )
        {
            if( SpecialEventManager.Instance.IsEventFinish || SpecialEventManager.Instance.IsTimeOver )
                return;
			
			string robotName      = SpecialEventManager.Instance.SpecialEvent.Reward;
			if( m_robotInfo.Name == robotName )
			{
               if( !UserData.Instance.OwnedRobots.Contains(robotName) )
			   {
			   }
			}	
        }
    }
	
	/// <summary>
	/// Hides the screen.
	/// </summary>
	/// <param name='immidiate'>
	/// If <c>true</c> immidiate.
	/// </param>
	public bool HideScreen(bool immidiate = false)
	{
		// Stops tagged UI sounds such as a playing delivery sound, and resets the projected XP
		// bar. It always returns true.
		gameObject.SetActive(false);
		AudioManager.StopAllInstancesWithTag("amtag_SFX");
		MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar( XPManager.Instance.ProjectedXP(string.Empty));
		
		return true;
	}
		
	/// <summary>
	/// Updates the screen.
	/// </summary>
	public void UpdateScreen()
	{
		// New player flow robot will automatically get delivered
		if( !FTUE.Instance.IsFTUEComplete )
		{
			// While FTUE is in its delivery stage, DeliverRobot is not called here. At every other
			// time the robot is delivered. The stage becomes OWNED in both cases.
			if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE)
			{
				// do nothing
			}
			else
			{
				UserData.Instance.DeliverRobot( m_robotName );
			}
		}
		else
		{
			UserData.Instance.DeliverRobot( m_robotName );
		}
		
		m_robotStage = eRobotStage.OWNED;
		ActivateStage();
		// Marks the drawer's selected card as bought, so the card list matches the popup.
		m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
	}
	
	/// <summary>
	/// Backs the name of the screen.
	/// </summary>
	/// <returns>
	/// The screen name.
	/// </returns>
	public string BackScreenName()
	{
		// SelectRobotDelegate uses this name to return to the garage after a robot is chosen.
		return "GarageScreen";
	}
	
	#region load robot
	/// <summary>
	/// Loads the robot from ab.
	/// </summary>
	private void LoadRobot()
	{
		// Opening the popup again for the model already on show keeps the loaded model and its
		// running animation.
		if(m_loadRobot != null && m_loadRobot.name == UserData.Instance.ClickedRobotName) return;
		
		// Only the first child is removed. Destroy takes effect at the end of the frame, so that
		// old model is still a child while the new one is being set up.
		if ( m_robotParent.childCount > 0)
		{
			// Destroy the current robot
			Destroy(m_robotParent.GetChild(0).gameObject);
		}
		
		AudioManager.StopAllInstancesWithTag("amtag_SFX");

		string path = "robots/" +  UserData.Instance.ClickedRobotName
				      + "/" +  UserData.Instance.ClickedRobotName;
		// Low-detail devices load a "_lo" variant of the model. Animation paths below are not
		// changed by this.
		if( Globals.IsLDDevice ) path += "_lo"; 
		
		
		m_loadRobot = (Transform) Instantiate( CustomResources.Load(path, typeof(Transform)
					, TorriMexAB.mainBundle) );
		// Sets every level of the model hierarchy to the RobotShop layer, so the shop camera setup
		// applies to all its parts.
		ChangeLayersRecursively(m_loadRobot, "RobotShop");
		m_loadRobot.name = UserData.Instance.ClickedRobotName;
		m_loadRobot.parent = m_robotParent;
		m_loadRobot.localPosition = Vector3.zero;
		// A 180 degree turn about Y, applied in the parent's space.
		m_loadRobot.localRotation = Quaternion.Euler(0,180f,0);
		
		RobotRotation m_rotationScript = m_robotParent.GetComponentInParent<RobotRotation>();
		// The rotation is reset so each newly loaded robot starts from the default view. The
		// script is given the new Animation further down.
		m_rotationScript.ResetRotation();
		
		m_Animation = m_loadRobot.GetComponent<Animation>();
		// Some model prefabs may have no Animation component. One is added so that AddClip and
		// Play work.
		if(m_Animation == null)
		{
			 m_Animation = m_loadRobot.gameObject.AddComponent<Animation>();
		}
		
		//To animation events catching
		m_loadRobot.gameObject.AddComponent<GarageAnimEventListner>();
		
		m_rotationScript.AnimComp = m_Animation;
		
		// Special edition robots use the animations of their base robot
		m_modifiedRobotName = UserData.Instance.ClickedRobotName;
		// Example: "ab_se" splits on '_' into ["ab","se"], so the clips come from robot "ab".
		// "a_b_se" would give "a".
		if ( m_modifiedRobotName.Contains("_se") )
		{
			string[] splitted = UserData.Instance.ClickedRobotName.Split('_');
			m_modifiedRobotName =  splitted[0];
		}

		string clipName = "shopanim1";
		
		// Example path for robot "ab": "robots/ab/animation/ab@shopanim1". The clip is added under
		// its own name and starts at once.
		string animName = "robots/" + m_modifiedRobotName + "/animation/" + m_modifiedRobotName   + "@" +  clipName;
		AnimationClip clip = (AnimationClip)CustomResources.Load(animName, typeof(AnimationClip)
						, TorriMexAB.mainBundle);
		m_Animation.AddClip(clip, clip.name);
		m_Animation.Play(clip.name);	
		
		// The style pose is added now and queued below to play after the shop animation.
		animName = "robots/" + m_modifiedRobotName + "/animation/" + m_modifiedRobotName   + "@" +  "stylepose";
		clip = (AnimationClip)CustomResources.Load(animName, typeof(AnimationClip)
						, TorriMexAB.mainBundle);
		m_Animation.AddClip(clip, clip.name);
		
		// Events must be applied after both clips are added, because the loader looks clips up by
		// name on this Animation component.
		LoadAndApplyAnimEvents(m_Animation,m_modifiedRobotName);
		// CompleteOthers starts the style pose only when all other playing animations, here
		// shopanim1, have finished.
		m_Animation.PlayQueued(clip.name,QueueMode.CompleteOthers);
		
		MeshRenderer[] renders = m_loadRobot.GetComponentsInChildren<MeshRenderer>();
		for(int i = 0 ; i < renders.Length ; ++i)
		{
			// Turns on light-probe lighting for every MeshRenderer in the model.
			renders[i].useLightProbes = true;
		}
		Utility.DisableObjectWithName(m_loadRobot, "boss");
	}
	
	/// <summary>
	/// Reads "data/garage_anim_events/&lt;robotName&gt;" from Resources and adds one AnimationEvent
	/// per data line to the named clip. The text asset must exist for every robot shown, because
	/// its text is read without a null check.
	/// </summary>
	private void LoadAndApplyAnimEvents(Animation anim, string robotName)
	{
		// Each robot name is processed at most once while this screen exists.
		if(m_animEventAddedRobotList.Contains(robotName))
		{
			return;
		}
		
		m_animEventAddedRobotList.Add(robotName);
		TextAsset animEventAsset =  (TextAsset) Resources.Load("data/garage_anim_events/"+robotName,typeof(TextAsset));
		// Lines are split on '\n' only. A trailing '\r' survives the split, and Trim removes it
		// from each field.
		string[] textLine = animEventAsset.text.Split('\n');
		foreach(string lines in textLine)
		{
			// Blank lines are skipped. A line is a comment only when '#' is its very first
			// character, with no leading spaces.
			if(string.IsNullOrEmpty(lines.Trim()) || lines.StartsWith("#"))
				continue;
			// Columns are clip name, time, function name, string parameter, and an optional fifth
			// value. At least four columns are needed, because index 3 is read unconditionally.
			// "NA" marks an unused column.
			string[] textData = lines.Split(',');
			AnimationEvent animEvent = new AnimationEvent();
			
			if(textData[2].Trim() != "NA")
				animEvent.functionName = textData[2].Trim();
			
			if(!string.IsNullOrEmpty(textData[3].Trim()) && textData[3].Trim() != "NA")
				animEvent.stringParameter = textData[3].Trim();
			
			// A fifth column is joined to the parameter with '~'. Example: parameter "step" and
			// fifth value "left" give "step~left".
			if(textData.Length >= 5)
					animEvent.stringParameter = animEvent.stringParameter + "~" + textData[4].Trim();
			
			if(textData[1].Trim() != "NA")
				animEvent.time = 0.033333335f * System.Convert.ToSingle(textData[1].Trim(), System.Globalization.CultureInfo.InvariantCulture);
			
			if(textData[2].Trim() != "NA")
				anim[textData[0].Trim()].clip.AddEvent(animEvent);
		}
	}
	/// <summary>
	/// Coroutine that waits animTime seconds, then loads the style pose for m_modifiedRobotName,
	/// adds it under the key "stylepose" and plays it at once. It does nothing after the wait if no
	/// Animation has been set.
	/// </summary>
	private IEnumerator PlayStylePoseAnimation(float animTime)
	{
		yield return new WaitForSeconds(animTime);
		string clipName = "stylepose";
		string animName = "robots/" + m_modifiedRobotName + "/animation/" + m_modifiedRobotName   + "@" +  clipName;
		if(m_Animation != null)
		{
			m_Animation.AddClip((AnimationClip)CustomResources.Load(animName, typeof(AnimationClip)
						, TorriMexAB.mainBundle) ,clipName);
			m_Animation.Play(clipName);
		}
	}
	#endregion

	/// <summary>
	/// To show robot info delegate
	/// </summary>
	private void ShowRobotInfo()
	{
		// With no clicked name the method returns before setting m_robotName or the stage, and
		// ActivateStage is not called.
		if( string.IsNullOrEmpty(UserData.Instance.ClickedRobotName) )
		{
			return;
		}
		
		m_robotName = m_robotInfo.Name;
		
		// Robot image
		robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" +
			m_robotInfo.StateManagerDataName) as Texture;
		robotLogo.GetComponent<Renderer>().material.SetTexture ("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" +
			m_robotInfo.StateManagerDataName + "_Alpha") as Texture);

		// Names containing "_se" show the "pro_robot" badge on the logo. All others hide it.
		if( m_robotName.Contains("_se") )
		{
			robotLogo.transform.Find("pro_robot").gameObject.SetActive( true );
		} else {
			robotLogo.transform.Find("pro_robot").gameObject.SetActive( false );
		}
		
		// Robot generation
		robotGen.Text = GetTextById(m_robotInfo.Generation);
		
		// Robot faction
		EnableRobotFaction(m_robotInfo.Faction);
		
		// Robot rating
		rating.Text = "†" + m_robotInfo.Stats.Rating.ToString();
		// The bar shows the robot's rating as a share of its maximum rating.
		m_ratingBar.Value = m_robotInfo.Stats.Rating / m_robotInfo.Stats.MaxRating;
		// Robot upgrade values
		int health = (int)(m_robotInfo.Stats.Health.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEALTH));
		int heavyDamage = (int)(m_robotInfo.Stats.HeavyDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEAVYDAMAGE));
		int lightDamage = (int)(m_robotInfo.Stats.LightDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.LIGHTDAMAGE));
		int revengeDamage = (int)(m_robotInfo.Stats.RevengeDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.REVENGEDAMAGE));
											
		healthVal.Text = m_robotInfo.Stats.Health.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + health.ToString();
		lightVal.Text = m_robotInfo.Stats.LightDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + lightDamage.ToString();
		heavyVal.Text = m_robotInfo.Stats.HeavyDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + heavyDamage.ToString();
		// Critical hit gets a "%" suffix and speed is shown plainly. Neither has a card bonus
		// part.
		criticalHitVal.Text = m_robotInfo.Stats.CriticalHit.UpgradedValue.ToString() + "%";
		speedVal.Text = m_robotInfo.Stats.Speed.UpgradedValue.ToString();
		revengeDamageVal.Text = m_robotInfo.Stats.RevengeDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + revengeDamage.ToString();
		
		// "###,###" groups thousands, so 12500 shows as "12,500". A price of 0 formats to an empty
		// number after the glyph.
		goldAmount.Text =  "∞ " + m_robotInfo.Price.Gold.ToString( "###,###" );
		instantGemsAmount.Text = "‰ " + m_robotInfo.Price.Gems.ToString( "###,###" );
		
		// Early in the tutorial, up to and including the delivery stage, the shown build time is
		// forced to 10 in place of the robot's real duration.
		int deliveryTime =  m_robotInfo.DeliveryDuration;
		if(!FTUE.Instance.IsFTUEComplete) {
			if( FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.DELIEVERY_ROBOT_STAGE )
			{
				deliveryTime = 10;
			}
		}
		robotDeliveryTime.Text = Utility.FormatTimeEx( deliveryTime );
				
		
		// Stage order: owned robots are SELECTED or OWNED. Otherwise a robot above the player's
		// level is LOCKED. Otherwise a bought robot is in DELIVERY, and anything else is BUILD.
		// The level check comes before the bought list, so an unowned robot with unlock level 5
		// stays LOCKED at player level 3 even if it is in the bought list.
		if( UserData.Instance.OwnedRobots.Contains(m_robotName) )
		{
			if(UserData.Instance.SelectedRobotName == m_robotName) {
				m_robotStage = eRobotStage.SELECTED;
			}else
				m_robotStage = eRobotStage.OWNED;
		}
		else if( m_robotInfo.UnlockLevel > XPManager.Instance.CurrentLevel) 
		{
			m_robotStage = eRobotStage.LOCKED;
			// The global flag makes the support-character hint appear only once, not on every
			// locked robot opened.
			if( !Globals.IsLevelRequiredWarningShown )
			{
				NPCManager.ShowPlayerSupportCharacter( GetTextById("npc_support_name"), string.Format(GetTextById("how_to_unlock_content"), m_robotInfo.UnlockLevel), InfoBubble.eCallOfAction.None, null );
				Globals.IsLevelRequiredWarningShown = true;
			}
		}	
		else if( UserData.Instance.IsRobotInBoughtList(m_robotName) )
		{
			m_robotStage = eRobotStage.DELIVERY;
		}	
		else 
		{
			m_robotStage = eRobotStage.BUILD;
		}	
		ActivateStage();
	}
	
	
	// Robot Info is the info of player's selected robot ( data is stored in UserData.Instance.SelectedRobot instance)
	private void ShowSelectedRobotInfo()
	{
		m_robotName = m_robotInfo.Name;
		
		// Robot image
		robotLogo.GetComponent<Renderer>().material.mainTexture = Resources.Load("menu_prefabs/robot_logo/" +
			m_robotInfo.StateManagerDataName) as Texture;
		robotLogo.GetComponent<Renderer>().material.SetTexture ("_AlphaTex", Resources.Load("menu_prefabs/robot_logo/" +
			m_robotInfo.StateManagerDataName + "_Alpha") as Texture);

		if( m_robotName.Contains("_se") )
		{
			robotLogo.transform.Find("pro_robot").gameObject.SetActive( true );
		} else {
			robotLogo.transform.Find("pro_robot").gameObject.SetActive( false );
		}
		
		// Robot generation
		robotGen.Text = GetTextById(m_robotInfo.Generation);
		
		// Robot faction
		EnableRobotFaction(m_robotInfo.Faction);
		
		// Robot rating
		rating.Text = "†" + m_robotInfo.Stats.Rating.ToString();
		m_ratingBar.Value = m_robotInfo.Stats.Rating / m_robotInfo.Stats.MaxRating;
		
		// Robot upgrade values
		
		int health = (int)(m_robotInfo.Stats.Health.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEALTH));
		int heavyDamage = (int)(m_robotInfo.Stats.HeavyDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.HEAVYDAMAGE));
		int lightDamage = (int)(m_robotInfo.Stats.LightDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.LIGHTDAMAGE));
		int revengeDamage = (int)(m_robotInfo.Stats.RevengeDamage.UpgradedValue * SupportCardManager.Instance.GetAllCardsBonus(m_robotName, eCardCategory.REVENGEDAMAGE));
		
		healthVal.Text = m_robotInfo.Stats.Health.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + health.ToString();
		lightVal.Text = m_robotInfo.Stats.LightDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + lightDamage.ToString();
		heavyVal.Text =m_robotInfo.Stats.HeavyDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + heavyDamage.ToString();
		criticalHitVal.Text = m_robotInfo.Stats.CriticalHit.UpgradedValue.ToString() + "%";
		speedVal.Text = m_robotInfo.Stats.Speed.UpgradedValue.ToString();
		revengeDamageVal.Text = m_robotInfo.Stats.RevengeDamage.UpgradedValue.ToString() + Globals.ResearchBonusColor + " +~" + revengeDamage.ToString();
		// Set the appropriate state
		UserData.Instance.DeliverRobot( m_robotName );
		
		m_robotStage = eRobotStage.SELECTED;
		ActivateStage();
	}
	
	/// <summary>
	/// Enables the robot faction.
	/// </summary>
	private void EnableRobotFaction(string strFaction)
	{
		// Enum.Parse is case sensitive and throws ArgumentException when the faction string is not
		// an eFactionType member name.
		eFactionType currentFaction = (eFactionType)System.Enum.Parse(typeof(eFactionType), strFaction);
		// The image path is the lower-case faction name under "events_images/".
		m_factionImage.SetTexture( Resources.Load("events_images/" + currentFaction.ToString().ToLower()) as Texture2D );
	}
	
	/// <summary>
	/// Shows the robot abilities.
	/// </summary>
	private void ShowRobotAbilities()
	{
		// Common ability
		Transform abilityPanel = panel.Find("upgrade_panel/abilities/common");
		// Any previous ability icon is removed before a new one is made. Only the first child is
		// destroyed, and the destruction completes at the end of the frame.
		if( abilityPanel.childCount > 0 )
		{
			GameObject.DestroyObject(abilityPanel.GetChild(0).gameObject);
		}
		string abilityType = m_robotInfo.CommonAbility.AbilityType.ToString().ToLower();
		// Example: ability type Shield loads "menu_prefabs/abilities/shield_button".
		GameObject abilityObject = (GameObject)GameObject.Instantiate( Resources.Load("menu_prefabs/abilities/" + abilityType + "_button") );
		abilityObject.transform.parent = abilityPanel;
		abilityObject.transform.localPosition = new Vector3(0f,0f,1f);
		abilityObject.transform.localScale = new Vector3(0.8f,0.8f,1f);
		// The icon's collider is turned off so the icon itself takes no taps. The panel's own
		// UIButton, wired below, handles them.
		abilityObject.GetComponent<Collider>().enabled = false;
		UIButton abilityBtn = abilityObject.GetComponent<UIButton>();
		
		abilityPanel.GetComponent<UIButton>().SetValueChangedDelegate( new EZValueChangedDelegate(CommonAbilityDelegate) );
		
		// Unique ability
		abilityPanel = panel.Find("upgrade_panel/abilities/unique");
		if( abilityPanel.childCount > 0 )
		{
			GameObject.DestroyObject(abilityPanel.GetChild(0).gameObject);
		}
		abilityType = m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower();
		abilityObject = (GameObject)GameObject.Instantiate( Resources.Load("menu_prefabs/abilities/" + abilityType + "_button") );
		abilityObject.transform.parent = abilityPanel;
		abilityObject.transform.localPosition = new Vector3(0f,0f,1f);
		abilityObject.transform.localScale = new Vector3(0.8f,0.8f,1f);
		abilityObject.GetComponent<Collider>().enabled = false;
		abilityBtn = abilityObject.GetComponent<UIButton>();
		
		// A hidden unique ability greys out its icon. The panel still responds, and
		// UniqueAbilityDelegate then shows the unlock requirement.
		if( m_robotInfo.UniqueAbility.Status == eAbilityStatus.HIDDEN )
		{
			abilityBtn.controlIsEnabled = false;
		}
		abilityPanel.GetComponent<UIButton>().SetValueChangedDelegate( new EZValueChangedDelegate(UniqueAbilityDelegate) );
	}
	
	/// <summary>
	/// Activates the stage of the screen depending on the state of the robot selected.
	/// </summary>
	private void ActivateStage()
	{
		//Set facebook get robot
		m_facebook_get_robot_button.gameObject.SetActive( false );
		MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar( XPManager.Instance.ProjectedXP(string.Empty) );
		switch(m_robotStage)
		{
		case eRobotStage.LOCKED:
			// The locked text id is formatted with the unlock level. All action sections, the
			// timer and the hologram are hidden.
			robotStatus.Text = string.Format(GetTextById(text_id_locked), m_robotInfo.UnlockLevel);	
			buildBtnSection.gameObject.SetActive(false);
			deliverBtnSection.gameObject.SetActive(false);
			selectBtnSection.gameObject.SetActive(false);
			countDownTime.gameObject.SetActive(false);
			instantBuildBtnSection.gameObject.SetActive(false);
			m_robotDeliveryText.Status("SetActiveFalse");
			break;
		case eRobotStage.BUILD:
			// Build shows the gold build section and the instant gem section. The gold section is
			// removed again below when the robot has no gold price.
			robotStatus.Text = string.Empty;
			
			buildBtnSection.gameObject.SetActive(true);
			deliverBtnSection.gameObject.SetActive(false);
			selectBtnSection.gameObject.SetActive(false);
			countDownTime.gameObject.SetActive(false);
			m_robotDeliveryText.Status("SetActiveFalse");
			instantBuildBtnSection.gameObject.SetActive(true);
			
			// No gold for the robot, means robot needs real money to be bought
			if( m_robotInfo.Price.Gold == 0 )
			{
				buildBtnSection.gameObject.SetActive(false);
			}
			MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar( XPManager.Instance.ProjectedXP(m_robotInfo.StateManagerDataName) );
			break;
		case eRobotStage.DELIVERY:
			// The skip cost shown is the remaining delivery time converted to gems. Up to
			// INTRO_SPECIAL_EVENT in the tutorial it is the gem value of 10 in its place.
			robotStatus.Text = string.Empty;
			// New player flow
			if(!FTUE.Instance.IsFTUEComplete)
			{
				if( FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTRO_SPECIAL_EVENT )
				{
					gemsAmount.Text = "‰ " + Utility.ConvertTimeToGems(10);
				}else {
					gemsAmount.Text = "‰ " + Utility.ConvertTimeToGems( UserData.Instance.GetRobotDeliveryDiffDuration(m_robotName) );
				}
			} else {
				gemsAmount.Text = "‰ " + Utility.ConvertTimeToGems( UserData.Instance.GetRobotDeliveryDiffDuration(m_robotName) );
			}
			
			buildBtnSection.gameObject.SetActive(false);
			deliverBtnSection.gameObject.SetActive(true);
			// The timer is configured before its object is enabled, so it starts with the correct
			// target.
			SetTimer();
			countDownTime.gameObject.SetActive(true);
			selectBtnSection.gameObject.SetActive(false);
			instantBuildBtnSection.gameObject.SetActive(false);
			m_robotDeliveryText.Status("SetActiveTrue");
			// Reaching delivery during the buy stage moves FTUE on to its delivery stage and saves
			// it. This happens, for example, right after a gold purchase.
			if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE )
			{
				m_buildRobotArrow.SetActive( false );
				m_delieverRobotArrow.SetActive( true );	
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.DELIEVERY_ROBOT_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
			}
			break;
		case eRobotStage.OWNED:
			// During the tutorial an owned robot shows the delivery arrow.
			if(!FTUE.Instance.IsFTUEComplete)
			{
				m_buildRobotArrow.SetActive( false );
				m_delieverRobotArrow.SetActive( true );	
			}
			
			robotStatus.Text = string.Empty;
			buildBtnSection.gameObject.SetActive(false);
			deliverBtnSection.gameObject.SetActive(false);
			countDownTime.gameObject.SetActive(false);
			selectBtnSection.gameObject.SetActive(true);
			instantBuildBtnSection.gameObject.SetActive(false);
			
			// The hologram shows "Completed" only for the robot UserData reports as the one just
			// delivered.
			if( UserData.Instance.GetDeliveredRobotName() == m_robotInfo.Name )
			{
				m_robotDeliveryText.Status("Completed");
			}else {
				m_robotDeliveryText.Status("SetActiveFalse");
			}
			
			// A robot that has newly arrived is taken off the delivered list and the drawer badge
			// is refreshed. The clicked name and m_robotInfo.Name are the same when this is
			// reached through ShowScreen.
			if( UserData.Instance.DeliveredRobotList.Contains( m_robotInfo.Name ) )	{
				UserData.Instance.RemoveRobotFromDeliveredList(UserData.Instance.ClickedRobotName);
				m_robotCardsDrawer.ShowBadge();
			}
				
			break;
		case eRobotStage.SELECTED:
			// Selected shows only the selected label. There is nothing left to buy or choose.
			robotStatus.Text = GetTextById( text_id_selected );
			buildBtnSection.gameObject.SetActive(false);
			deliverBtnSection.gameObject.SetActive(false);
			selectBtnSection.gameObject.SetActive(false);
			countDownTime.gameObject.SetActive(false);
			instantBuildBtnSection.gameObject.SetActive(false);
			m_robotDeliveryText.Status("SetActiveFalse");
			// In the buy stage of the tutorial the delivery arrow is shown even for the selected
			// robot.
			if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
			{
				m_buildRobotArrow.SetActive( false );
				m_delieverRobotArrow.SetActive( true );	
			}
			break;
		}
	}
	
	/// <summary>
	/// Sets the timer for the robot delivery.
	/// </summary>
	private void SetTimer()
	{
		// Early in the tutorial the countdown is a fresh 10-second timer from now. At other times
		// it counts to the delivery time UserData saved when the robot was bought. In both cases
		// the screen is handed to the countdown as its UpdateScreen target.
		int deliveryTime = m_robotInfo.DeliveryDuration;
		if(!FTUE.Instance.IsFTUEComplete)
		{
			if( FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTRO_SPECIAL_EVENT  )
			{
				deliveryTime = 10;
				countDownTime.MaxDuration = deliveryTime;
				countDownTime.TargetTime = System.DateTime.Now.AddSeconds(deliveryTime);
			}else {
				countDownTime.MaxDuration = m_robotInfo.DeliveryDuration;
				countDownTime.TargetTime = UserData.Instance.RobotDeliveryTime( m_robotName );
			}
		}else {
			countDownTime.MaxDuration = m_robotInfo.DeliveryDuration;
			countDownTime.TargetTime = UserData.Instance.RobotDeliveryTime( m_robotName );
		}
		
		countDownTime.UpdateScreen = this;
	}
	
	/// <summary>
	/// Changes the name of the layers of the transform and its children to the specified layer name.
	/// </summary>
	/// <param name='trans'>
	/// Trans.
	/// </param>
	/// <param name='layerName'>
	/// Layer name.
	/// </param>
	private void ChangeLayersRecursively(Transform trans, string layerName)
	{
		trans.gameObject.layer = LayerMask.NameToLayer(layerName);
		// Enumerating a Transform gives its direct children, and the recursion walks every deeper
		// level.
		foreach (Transform child in trans)
			ChangeLayersRecursively(child, layerName);
	}
	
	#region Button events
	/// <summary>
	/// Selects the robot delegate.
	/// </summary>
	private void SelectRobotDelegate(IUIObject obj)
	{
		// Every handler plays a sound only when the UI sound dictionary has been filled. An empty
		// dictionary just means silence.
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		if(!FTUE.Instance.IsFTUEComplete)
		{
			// Choosing a robot ends the buy or delivery tutorial step: FTUE moves to
			// GO_TO_MAP_STAGE, is saved, and starter-pack timing starts. In the delivery step the
			// robot is delivered first.
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.BUY_ROBOT_STAGE)
			{
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.GO_TO_MAP_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				StarterPackManager.Instance.StartOfferTiming();
			} else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.DELIEVERY_ROBOT_STAGE) {
				UserData.Instance.DeliverRobot( m_robotName );
				FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.GO_TO_MAP_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				StarterPackManager.Instance.StartOfferTiming();
			}
		}
		
		m_robotCardsDrawer.AnyRobotPurchased = true; // this for promotion event
		// The new selection is stored before the garage model is removed and the garage screen is
		// shown again.
		UserData.Instance.SelectedRobotName = m_robotName;
		MenuControllerObject.GarageScreenObject.DeleteRobot();
		MenuControllerObject.HidePopupScreen();
		MenuControllerObject.ShowMenuScreen( BackScreenName() );
	}

	/// <summary>
	/// Delivers the button delegate.
	/// </summary>
	private void DeliverButtonDelegate(IUIObject obj)
	{
		// The skip price is the remaining delivery time converted to gems. Early in the tutorial,
		// up to INTRO_SPECIAL_EVENT, it is fixed at 1 gem.
		int totalGemsRequired = Utility.ConvertTimeToGems( UserData.Instance.GetRobotDeliveryDiffDuration(m_robotName) );
		if(!FTUE.Instance.IsFTUEComplete)
		{
			if(FTUE.Instance.CurrentStageFTUE <= eFTUE_STAGE.INTRO_SPECIAL_EVENT)
			{
				totalGemsRequired = 1;
			}
		}
		
		int balanceGems = UserData.Instance.BalanceCurrency.Gems;
		
		// A balance equal to the price is enough.
		if (balanceGems >= totalGemsRequired) 
		{
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_ROBOT_DELIVER"], Globals.SFXVol,false,"amtag_SFX");
			}
			
			// The robot is delivered and the panel switched to OWNED before the gems are taken and
			// the currency display refreshed.
			UserData.Instance.DeliverRobot( m_robotName );
			m_robotStage = eRobotStage.OWNED;
			ActivateStage();
			m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
			UserData.Instance.BalanceCurrency.SubtractGems(totalGemsRequired);
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "robot", totalGemsRequired);
			
			
			m_robotCardsDrawer.AnyRobotPurchased = true; // this for promotion event
		}
		else {
			
			int moreGemsRequired = totalGemsRequired - balanceGems;
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol,false,"amtag_SFX");
			}
			
			// Confirming the popup records why gems are needed for analytics and opens the shop on
			// its gems tab.
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), 
			                       GetTextById("buy_missing_gems_msg"), 
			                       string.Empty, 
			                       GetTextById("enter_shop_text"),
			                       GenericPopup.PopupType.Confirm, 
			                       (status) => {
													if (UISFXHelper.uiSfxDict.Count > 0)
													{
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol,false,"amtag_SFX");
													}
													CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_ROBOT_DELIVERY;
													CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
													ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
													
													MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );
												}, 
												false );
		}
	}
	
	/// <summary>
	/// Any nonzero gold price goes to the gold path, which starts a timed build. A zero gold price
	/// goes to the gems path, which gives the robot at once.
	/// </summary>
	public void BuyRobotDelegate(IUIObject obj)
	{
		if(m_robotInfo.Price.Gold != 0)
		{
			BuyRobotUsingGold();
		}else
		{
			BuyRobotUsingGems();
		}
	}
	
	private void InstantBuyRobotDelegate(IUIObject obj)
	{
		// Instant build charges the robot's full gem price and skips the delivery stage.
		int totalGemsRequired = m_robotInfo.Price.Gems;
		int balanceGems = UserData.Instance.BalanceCurrency.Gems;
		
		if (balanceGems >= totalGemsRequired) 
		{
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
			}
			UserData.Instance.OwnRobotInRealMoney( m_robotName, false );
			UserData.Instance.BalanceCurrency.SubtractGems(totalGemsRequired);
			
			m_robotStage = eRobotStage.OWNED;
			ActivateStage();
			m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();

			//Level check
			if( XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true) )
			{
				MenuControllerObject.ShowMiniPopupScreen( "LevelUpPopup" );
			}
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "robot", totalGemsRequired);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_gems", 0);
			
			m_robotCardsDrawer.AnyRobotPurchased = true; // this for promotion event
		}
		else {
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol,false,"amtag_SFX");
			}
			
			int moreGemsRequired = totalGemsRequired - balanceGems;
			
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), 
			                       GetTextById("buy_missing_gems_msg"), 
			                       string.Empty, 
			                       GetTextById("enter_shop_text"),
			                       GenericPopup.PopupType.Confirm, 
			                       (status) => {
													if (UISFXHelper.uiSfxDict.Count > 0)
													{
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol,false,"amtag_SFX");
													}
													CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_GEMS;
													CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
													ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
													MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );
												}, 
												false );
		}
	}
	
	/// <summary>
	/// Same outcome as instant build: the robot is owned at once for its gem price. Here the gems
	/// are taken after the panel update. This method is public and can also be called from outside.
	/// </summary>
	public void BuyRobotUsingGems()
	{
		int totalGemsRequired = m_robotInfo.Price.Gems;
		int balanceGems = UserData.Instance.BalanceCurrency.Gems;
		
		if (balanceGems >= totalGemsRequired) 
		{
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
			}
			UserData.Instance.OwnRobotInRealMoney( m_robotName, false );
			m_robotStage = eRobotStage.OWNED;
			ActivateStage();
			m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
			UserData.Instance.BalanceCurrency.SubtractGems(totalGemsRequired);

			//Level check
			if( XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true) )
			{
				MenuControllerObject.ShowMiniPopupScreen( "LevelUpPopup" );
			}
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "robot", totalGemsRequired);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_gems", 0);
			
			m_robotCardsDrawer.AnyRobotPurchased = true; // this for promotion event
		}
		else {
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol,false,"amtag_SFX");
			}
			
			int moreGemsRequired = totalGemsRequired - balanceGems;
			
			GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"), 
			                       GetTextById("buy_missing_gems_msg"), 
			                       string.Empty, 
			                       GetTextById("enter_shop_text"),
			                       GenericPopup.PopupType.Confirm, 
			                       (status) => {
													if (UISFXHelper.uiSfxDict.Count > 0)
													{
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol,false,"amtag_SFX");
													}
													CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_GEMS;
													CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
													ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GEMS;
													MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );
												}, 
												false );
		}
	}
	
	public void BuyRobotUsingGold()
	{
		int totalGoldRequired = m_robotInfo.Price.Gold;
		int balanceGold = UserData.Instance.BalanceCurrency.Gold;
			
		if (balanceGold >= totalGoldRequired) 
		{
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
			}
			// BuyRobot returns when the build will finish. A local notification is scheduled only
			// for a time still in the future, with the localized robot name put into the
			// "robo_finished_building" text.
			System.DateTime targetdeliveryTime = UserData.Instance.BuyRobot( m_robotName );
			if( targetdeliveryTime > System.DateTime.Now ) {
				
				string notifMsg = string.Format(MenuBaseScreen.GetTextByTextID("robo_finished_building"), MenuBaseScreen.GetTextByTextID("robot_name_" + m_robotName));
				CustomLocalNotificationManager.ScheduleLocalNotification(
					CustomLocalNotificationManager.eNotificationIds.robot_delivering, notifMsg, targetdeliveryTime, "ironkill_notification_sound", 1, "noimage", true);
			}
			UserData.Instance.BalanceCurrency.SubtractGold(totalGoldRequired);
			// Gold is taken and the robot moves to DELIVERY. During the buy tutorial,
			// ActivateStage also moves FTUE to its delivery stage.
			m_robotStage = eRobotStage.DELIVERY;
			ActivateStage();
			
			
			// Extra XP
			if( XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true) )
			{
				MenuControllerObject.ShowMiniPopupScreen( "LevelUpPopup" );
			}
			
			MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
			
			CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_spend_v2", "buy", "robot", totalGoldRequired);
			CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "robot", UserData.Instance.ClickedRobotName, "bought_via_gold", 0);
			
			m_robotCardsDrawer.AnyRobotPurchased = true; // this for promotion event
		}
		else 
		{
			if (UISFXHelper.uiSfxDict.Count > 0)
			{
				AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"], Globals.SFXVol,false,"amtag_SFX");
			}
			
			int moreGoldRequired = totalGoldRequired - balanceGold;
			
			// The gold shortfall popup opens the shop on its gold tab and tags the purchase
			// reason.
			GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"), 
			                       GetTextById("buy_missing_gold_msg"), 
			                       string.Empty, 
			                       GetTextById("enter_shop_text"),
			                       GenericPopup.PopupType.Confirm, 
			                       (status) => {
													if (UISFXHelper.uiSfxDict.Count > 0)
													{
														AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"], Globals.SFXVol,false,"amtag_SFX");
													}
													CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_ROBOT_VIA_GOLD;
													CustomAnalytics.PURCHASE_REASON_ST3 = UserData.Instance.ClickedRobotName;
													ShopPopupScreen.Instance.DefaultTab = eShopScreenTab.GOLD;
													MenuControllerObject.ShowPopupScreen( "ShopPopupScreen" );
												}, 
												false );
		}
	}
	
	private void SetFacebookGetRobotButton()
	{
        // The giveaway button appears only while the feature is available, the clicked robot is
        // the giveaway robot, and that robot is still in BUILD. It then takes the place of the
        // instant build section.
        if (FreeRobotGiveAway.Instance.IsFreeRobotGiveAwayFeatureAvailable && 
		    UserData.Instance.ClickedRobotName == FreeRobotGiveAway.Instance.GiveAwayRobotName && 
			m_robotStage == eRobotStage.BUILD) 
		{
			m_facebook_get_robot_button.gameObject.SetActive( true );	
			instantBuildBtnSection.gameObject.SetActive(false);
		}else {
			m_facebook_get_robot_button.gameObject.SetActive( false );	
		}
	}
	
	private void FacebookGetRobotButtonDelegate( IUIObject obj )
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}

		// Login is tried on either Wi-Fi/LAN or mobile data. With no connection a popup is shown
		// and the tap does nothing else.
		if( Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || 
		   Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork )
		{
			FacebookScript.Instance.FacebookLogin();
		} else {
			GenericPopup.ShowPopup(GetTextById("no_internet_heading"), 
							GetTextById("no_internet_msg"), 
							string.Empty, 
							"OK",
							GenericPopup.PopupType.Confirm, 
							(status) => {
										if (UISFXHelper.uiSfxDict.Count > 0)
										{
											AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
										}
									}, 
									false );
		}
	}
	
	public void OwnedRobotUsingFacebook()
	{
		string giveAwayRobotName = FreeRobotGiveAway.Instance.GiveAwayRobotName;
		// Grants the giveaway robot's name, not m_robotName, so this relies on the popup showing
		// that robot. The XP below is added for the robot on show.
		UserData.Instance.OwnRobotInRealMoney( giveAwayRobotName, false );
		
		m_robotStage = eRobotStage.OWNED;
		ActivateStage();
		
		// Level Check
		if( XPManager.Instance.AddCurrentXP(m_robotInfo.StateManagerDataName, true) )
		{
			MenuControllerObject.ShowMiniPopupScreen( "LevelUpPopup" );
		}

		// Clearing the giveaway name stops SetFacebookGetRobotButton from matching this robot
		// again.
		FreeRobotGiveAway.Instance.GiveAwayRobotName = string.Empty;
		FreeGemsManager.Instance.FacebookFirstTimeLoginDone = true;
		
		m_robotCardsDrawer.SelectedFrame.SetBoughtCardStatus();
		
		m_robotCardsDrawer.AnyRobotPurchased = true; // this for promotion event
	}
	
	/// <summary>
	/// Lets other code switch the panel to the owned layout without any purchase logic.
	/// </summary>
	public void SetRobotOwnedState()
	{
		m_robotStage = eRobotStage.OWNED;
		ActivateStage();
	}
	
	/// <summary>
	/// Ratings the info click.
	/// </summary>
	private void RatingInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("rating_info"),
						4.0F);
	}
	/// <summary>
	/// Generations the info click.
	/// </summary>
	private void GenerationInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("generation_info"),
						4.0F);
	}

	/// <summary>
	/// Factions the info click.
	/// </summary>
	private void FactionInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						GetTextById("faction_" + m_robotInfo.Faction), GetTextById("faction_info"),
						4.0F);
	}
	
	/// <summary>
	/// hps the info click.
	/// </summary>
	private void HealthInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("health_info"),
						4.2F);
	}
	
	/// <summary>
	/// ldfoes the  info click.
	/// </summary>
	private void LightDamageInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("light_damage_info"),
						4.2F);
	}
	
	/// <summary>
	/// hdoes the info click.
	/// </summary>
	private void HeavyDamageInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("heavy_damage_info"),
						4.2F);
	}
	
	/// <summary>
	/// criticalHitInfoClick.
	/// </summary>
	private void CriticalHitInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("critical_hit_info"),
						4.2F);
	}
	
	/// <summary>
	/// sdoes the  info click.
	/// </summary>
	private void SpeedInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("speed_info"),
						4.2F);
	}
	
	/// <summary>
	/// revengeDamageInfoClick.
	/// </summary>
	private void RevengeDamageInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("revenge_damage_info"),
						4.2F);
	}
	
	/// <summary>
	/// Abilitieses the info click.
	/// </summary>
	private void AbilitiesInfoClick(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// Show the help bubble
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						string.Empty, GetTextById("abilities_info"),
						4.0F);
	}
	
	
	/// <summary>
	/// Commons the ability delegate.
	/// </summary>
	private void CommonAbilityDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomCenter,
						GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower() + "_name"), 
						GetTextById(m_robotInfo.CommonAbility.AbilityType.ToString().ToLower()),
						4.0F);
	}

	/// <summary>
	/// Uniques the ability delegate.
	/// </summary>
	private void UniqueAbilityDelegate(IUIObject obj)
	{
		if (UISFXHelper.uiSfxDict.Count > 0)
		{
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol,false,"amtag_SFX");
		}
		// A hidden unique ability shows the locked text, formatted with the rating needed to
		// unlock it, in place of the ability description.
		if( m_robotInfo.UniqueAbility.Status == eAbilityStatus.HIDDEN )
		{
			HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomRight,
						GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"), 
						string.Format(GetTextById("locked_ability_text"), 					
						m_robotInfo.RatingToUnlcokUniqueAbility),
						4.0F);
		}else {
			HelpBubble.ShowBubble(obj.transform.position,
						InfoBubble.eBubbleAlignement.BottomRight,
						GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower() + "_name"), 
						GetTextById(m_robotInfo.UniqueAbility.AbilityType.ToString().ToLower()),
						4.0F);
		}
	}
	#endregion
}
