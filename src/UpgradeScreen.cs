/*
 * Drives the robot upgrade menu for the selected robot. It shows the robot's six stats, lets the
 * player pick one part on the parts tab or every part on the full tab, and runs the buy,
 * skip-delivery and install flows for each part. Awake resolves every widget by its hierarchy path
 * and wires the fixed click delegates, so ShowScreen and everything after it depend on Awake
 * having run. ShowScreen picks a default part, and RefreshScreen then redraws the lists and
 * reopens that part through ShowDefaultUpgrade. Each part has its own chain of click, show, buy,
 * instant-buy, upgrade, finish and install methods that change UserData's robot and currency,
 * grant XP and redraw, while FTUE stages add arrows and control locks along the health and light
 * damage paths.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using GameSparks.Api;
using GameSparks.Api.Responses;
using GameSparks.Core;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;

/// <summary>
/// Menu screen implementing IMenuScreen through ShowScreen, HideScreen, UpdateScreen and
/// BackScreenName. Robot and currency state live in UserData.Instance and are read again on every
/// redraw rather than cached in fields here, so a redraw always reflects the latest purchase or
/// delivery.
/// </summary>
public class UpgradeScreen : MenuBaseScreen, IMenuScreen
{
	
		/// <summary>
		/// Name of the screen to return to; BackScreenName hands it out, and CloseButtonDelegate
		/// passes it to MenuControllerObject.ShowMenuScreen when the back button is tapped.
		/// </summary>
		public string BackScreen;
	
		private UIButton 		m_backButton;
		/// <summary>
		/// Transform of the scene-wide cards/robotparts object. Its upgrade_* children are part
		/// models; HideAllUpgradeDetail turns all seven off and each Show method or the full tab
		/// turns exactly one back on.
		/// </summary>
		private Transform 		m_robotParts;
	
		/// <summary>
		/// Tab radio buttons. Whichever has Value true decides whether RefreshScreen fills the
		/// parts list or the full list, and whether it reopens a single part or shows the all-parts
		/// model.
		/// </summary>
		private UIRadioBtn		m_partsUpgrade;
		private UIRadioBtn		m_fullUpgrade;
	
		/// <summary>
		/// Containers for the two tabs; PartsUpgradeClick and FullUpgradeClick activate one and
		/// deactivate the other.
		/// </summary>
		private GameObject		m_partList;
		private GameObject		m_fullList; 
	
		private const float		UPGRADE_SLOT_WIDTH = 0.335f;
		/// <summary>
		/// Card holders in the parts list. Tapping a holder only sets the matching radio button
		/// below to true, and that button's own delegate does the work.
		/// </summary>
		private UIButton		m_healthUpgradeHolder;
		private UIButton		m_lightDamageUpgradeHolder;
		private UIButton		m_heavyDamageUpgradeHolder;
		private UIButton		m_criticalHitUpgradeHolder;
		private UIButton		m_speedUpgradeHolder;
		private UIButton		m_revengeDamageUpgradeHolder;
	
		/// <summary>
		/// Per-part radio buttons whose value-changed delegates are the *UpgradeClick methods that
		/// open a part's detail panel.
		/// </summary>
		private UIRadioBtn		m_healthUpgradeButton;
		private UIRadioBtn		m_lightDamageUpgradeButton;
		private UIRadioBtn		m_heavyDamageUpgradeButton;
		private UIRadioBtn		m_criticalHitUpgradeButton;
		private UIRadioBtn		m_speedUpgradeButton;
		private UIRadioBtn		m_revengeDamageUpgradeButton;
	
		/// <summary>
		/// Logo whose main and _AlphaTex textures are swapped per robot in ShowScreen.
		/// </summary>
		private UIButton		m_robotLogo;
		private SpriteText		m_stRating;
		private SpriteText		m_stGeneration;
		/// <summary>
		/// Energy display; ShowScreen copies the robot's CurrentEnergy into it and then asks it to
		/// redraw.
		/// </summary>
		private EnergyMeter		m_energyMeter;
	
		/// <summary>
		/// Stat value texts. HideAllUpgradeDetail writes plain values; a Show method or the full
		/// tab then appends the increment that a purchase would add.
		/// </summary>
		private SpriteText		m_stHealth;
		private SpriteText		m_stLightDamage;
		private SpriteText		m_stHeavyDamage;
		private SpriteText		m_stCriticalHit;
		private SpriteText		m_stSpeed;
		private SpriteText		m_stRevengeDamage;
	
		/// <summary>
		/// Per-part detail panels, each with buy, finish and install children found by path. At
		/// most one panel is active after a Show method runs, because each Show method first calls
		/// HideAllUpgradeDetail.
		/// </summary>
		private GameObject		m_healthUpgradeDetail;
		private GameObject		m_lightDamageUpgradeDetail;
		private GameObject		m_heavyDamageUpgradeDetail;
		private GameObject		m_criticalHitUpgradeDetail;
		private GameObject		m_speedUpgradeDetail;
		private GameObject		m_revengeDamageUpgradeDetail;
		private GameObject		m_fullUpgradeDetail;
	
		/// <summary>
		/// Faction image; its texture is loaded in EnableRobotFaction and tapping it opens the
		/// faction help bubble.
		/// </summary>
		private UIButton		m_factionImage;
	
		/// <summary>
		/// Info buttons next to each stat; each opens a help bubble with the stat's info text.
		/// </summary>
		private UIButton		m_healthInfoButton;
		private UIButton		m_lightDamageInfoButton;
		private UIButton		m_heavyDamageInfoButton;
		private UIButton		m_criticalHitInfoButton;
		private UIButton		m_speedInfoButton;
		private UIButton		m_revengeDamageInfoButton;
	
		/// <summary>
		/// Part the parts tab reopens on every RefreshScreen. SetPendingAndLowPriceItemPriority
		/// chooses it on ShowScreen and every per-part click handler overwrites it, so a refresh
		/// returns to the part last viewed. None is read as Health in ShowDefaultUpgrade.
		/// </summary>
		private eUpgradeType 	m_defaultUpgrade;
	
		/// <summary>
		/// Rating bar; RefreshScreen sets its value to the rating as a fraction of the maximum
		/// rating.
		/// </summary>
		private UIProgressBar	m_ratingBar;
	
		/// <summary>
		/// Center texts showing the next stage number, the part name and the part description for
		/// the part being viewed.
		/// </summary>
		private SpriteText		m_stStage;
		private SpriteText		m_stUpgradeName;
		private SpriteText		m_stUpgradeDesc;
	
		/// <summary>
		/// Set by ShowRobotAbilities to the freshly instantiated unique ability button.
		/// RefreshScreen reads it, so ShowRobotAbilities must run before the first RefreshScreen,
		/// as ShowScreen arranges.
		/// </summary>
		private UIButton		m_uniqueAbility;
		
		/// <summary>
		/// Per-part status texts. HideAllUpgradeDetail empties all seven, and a Show method fills
		/// its own with the installed label when the part is at its maximum stage.
		/// </summary>
		private SpriteText		m_stHealthUpgradeStatus;
		private SpriteText		m_stLightDamageUpgradeStatus;
		private SpriteText		m_stHeavyDamageUpgradeStatus;
		private SpriteText		m_stCriticalHitUpgradeStatus;
		private SpriteText		m_stSpeedUpgradeStatus;
		private SpriteText		m_stRevengeDamageUpgradeStatus;
		private SpriteText		m_stFullUpgradeStatus;
	
		/// <summary>
		/// Text id prefix; FactionInfoClick appends the robot's Faction string to it to build the
		/// bubble title key.
		/// </summary>
		private readonly string text_id_faction 		= "faction_";
		/// <summary>
		/// Text id of the label shown when a part or the full upgrade is already complete.
		/// </summary>
		private readonly string text_id_complete 		= "installed_label";
	
		/// <summary>
		/// Hologram found scene-wide under the name UpgradeText. It receives the status strings
		/// SetActiveTrue, SetActiveFalse and Completed as the viewed part moves between buyable,
		/// delivering and install-pending.
		/// </summary>
		private RobotShopHologram m_upgradingText;
	
		/// <summary>
		/// Per-part badges on the part cards; ShowBadge and the install handlers move them between
		/// the GUI and HideGUI layers.
		/// </summary>
		private GameObject		m_healthBadge;
		private GameObject		m_lightAttackBadge;
		private GameObject		m_heavyAttackBadge;
		private GameObject		m_criticalHitBadge;
		private GameObject		m_speedBadge;
		private GameObject		m_revengeDamageBadge;
	
		/// <summary>
		/// FTUE guide arrows: a build arrow and a deliver arrow on the upgrade panel, and an arrow
		/// pointing at the health card.
		/// </summary>
		private GameObject    	m_buildArrow;
		private GameObject    	m_deliverArrow;
		private GameObject    	m_selectHealthArrow;
	
		// Use this for initialization
		void Awake ()
		{
			// Base initialization runs first, then the widget lookups.
			base.Awake();
				
				// Widgets and fixed delegates are resolved once here, before any ShowScreen call;
				// every other method assumes these fields are already set.
				GetAllHandler();
			
		}
	
		// Use this for initialization
		void Start ()
		{
				base.Start();
				
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Only forwards to the base class; this screen does no per-frame work of its own.
				base.Update();
		}
	
		/// <summary>
		/// Resolves widgets by fixed paths under this screen's transform, plus two objects found
		/// scene-wide by name, then registers the delegates that never change. The buy, finish and
		/// install buttons inside detail panels are wired later, each time a panel is drawn. A
		/// renamed or missing node makes the chained GetComponent or .gameObject call throw, so the
		/// prefab hierarchy and these paths must change together.
		/// </summary>
		public void GetAllHandler()
		{
				
				m_backButton 					= transform.Find("BC/bottom_bar/back_button").GetComponent<UIButton>();
				// GameObject.Find searches the whole scene and returns only active objects, so
				// cards/robotparts must be active when Awake runs.
				m_robotParts					= GameObject.Find("cards/robotparts").transform;
				
				m_partsUpgrade 					= transform.Find("BC/bottom_bar/parts_radioBtn").GetComponent<UIRadioBtn>();
				m_fullUpgrade 					= transform.Find("BC/bottom_bar/full_radioBtn").GetComponent<UIRadioBtn>();
				m_partsUpgrade 					= transform.Find("BC/bottom_bar/parts_radioBtn").GetComponent<UIRadioBtn>();
				m_fullUpgrade 					= transform.Find("BC/bottom_bar/full_radioBtn").GetComponent<UIRadioBtn>();
				
				// Both list containers are kept; the tab handlers decide which one is visible.
				m_partList						= transform.Find("BC/Cards/parts_list").gameObject;
				m_fullList						= transform.Find("BC/Cards/full_list").gameObject;
				
				m_stRating						= transform.Find("CR/upgrade/logo/stats/rating").GetComponent<SpriteText>();
				m_stGeneration					= transform.Find("CR/upgrade/logo/stats/gen").GetComponent<SpriteText>();
				m_energyMeter					= transform.Find("CR/upgrade/logo/energy_bg").GetComponent<EnergyMeter>();
				
				// Stat value texts sit under CR/upgrade/upgrade_panel/<stat>/value; the same
				// <stat> names recur in every path below.
				m_stHealth						= transform.Find("CR/upgrade/upgrade_panel/health/value").GetComponent<SpriteText>();
				m_stLightDamage					= transform.Find("CR/upgrade/upgrade_panel/light_damage/value").GetComponent<SpriteText>();
				m_stHeavyDamage					= transform.Find("CR/upgrade/upgrade_panel/heavy_damage/value").GetComponent<SpriteText>();
				m_stCriticalHit					= transform.Find("CR/upgrade/upgrade_panel/critical_hit/value").GetComponent<SpriteText>();
				m_stSpeed						= transform.Find("CR/upgrade/upgrade_panel/speed/value").GetComponent<SpriteText>();
				m_stRevengeDamage				= transform.Find("CR/upgrade/upgrade_panel/revenge_damage/value").GetComponent<SpriteText>();
				
				// Holders and radio buttons come from the parts list only; the full list has no
				// per-part buttons.
				m_healthUpgradeHolder			= transform.Find("BC/Cards/parts_list/health/holder").GetComponent<UIButton>();
				m_lightDamageUpgradeHolder		= transform.Find("BC/Cards/parts_list/light_damage/holder").GetComponent<UIButton>();
				m_heavyDamageUpgradeHolder		= transform.Find("BC/Cards/parts_list/heavy_damage/holder").GetComponent<UIButton>();
				m_criticalHitUpgradeHolder		= transform.Find("BC/Cards/parts_list/critical_hit/holder").GetComponent<UIButton>();
				m_speedUpgradeHolder			= transform.Find("BC/Cards/parts_list/speed/holder").GetComponent<UIButton>();
				m_revengeDamageUpgradeHolder	= transform.Find("BC/Cards/parts_list/revenge_damage/holder").GetComponent<UIButton>();
				
				m_healthUpgradeButton			= transform.Find("BC/Cards/parts_list/health/holder/button").GetComponent<UIRadioBtn>();
				m_lightDamageUpgradeButton		= transform.Find("BC/Cards/parts_list/light_damage/holder/button").GetComponent<UIRadioBtn>();
				m_heavyDamageUpgradeButton		= transform.Find("BC/Cards/parts_list/heavy_damage/holder/button").GetComponent<UIRadioBtn>();
				m_criticalHitUpgradeButton		= transform.Find("BC/Cards/parts_list/critical_hit/holder/button").GetComponent<UIRadioBtn>();
				m_speedUpgradeButton			= transform.Find("BC/Cards/parts_list/speed/holder/button").GetComponent<UIRadioBtn>();
				m_revengeDamageUpgradeButton	= transform.Find("BC/Cards/parts_list/revenge_damage/holder/button").GetComponent<UIRadioBtn>();

				// Detail panels live under the action node, with one extra full_upgrade panel used
				// by the full tab.
				m_healthUpgradeDetail			= transform.Find("CR/upgrade/upgrade_panel/action/health/upgrade_detail").gameObject;
				m_lightDamageUpgradeDetail		= transform.Find("CR/upgrade/upgrade_panel/action/light_damage/upgrade_detail").gameObject;
				m_heavyDamageUpgradeDetail		= transform.Find("CR/upgrade/upgrade_panel/action/heavy_damage/upgrade_detail").gameObject;
				m_criticalHitUpgradeDetail		= transform.Find("CR/upgrade/upgrade_panel/action/critical_hit/upgrade_detail").gameObject;
				m_speedUpgradeDetail			= transform.Find("CR/upgrade/upgrade_panel/action/speed/upgrade_detail").gameObject;
				m_revengeDamageUpgradeDetail	= transform.Find("CR/upgrade/upgrade_panel/action/revenge_damage/upgrade_detail").gameObject;
				m_fullUpgradeDetail				= transform.Find("CR/upgrade/upgrade_panel/action/full_upgrade/upgrade_detail").gameObject;
				
				m_robotLogo						= transform.Find("CR/upgrade/logo/robot_logo").GetComponent<UIButton>();
				// Utility.FindTransform is given only the node name faction_image rather than a
				// full path like the lookups around it.
				m_factionImage					= Utility.FindTransform(transform,"faction_image").GetComponent<UIButton>();
				
				// Each stat's stats child is the tappable info button for that stat.
				m_healthInfoButton				= transform.Find("CR/upgrade/upgrade_panel/health/stats").GetComponent<UIButton>();
				m_lightDamageInfoButton			= transform.Find("CR/upgrade/upgrade_panel/light_damage/stats").GetComponent<UIButton>();
				m_heavyDamageInfoButton			= transform.Find("CR/upgrade/upgrade_panel/heavy_damage/stats").GetComponent<UIButton>();
				m_criticalHitInfoButton			= transform.Find("CR/upgrade/upgrade_panel/critical_hit/stats").GetComponent<UIButton>();
				m_speedInfoButton				= transform.Find("CR/upgrade/upgrade_panel/speed/stats").GetComponent<UIButton>();
				m_revengeDamageInfoButton		= transform.Find("CR/upgrade/upgrade_panel/revenge_damage/stats").GetComponent<UIButton>();
				
				m_ratingBar						= transform.Find("CR/upgrade/logo/stats/rating_bar").GetComponent<UIProgressBar>();
				
				// Center texts sit under CC, outside the CR upgrade panel.
				m_stStage						= transform.Find("CC/upgrade_stage").GetComponent<SpriteText>();
				m_stUpgradeName					= transform.Find("CC/upgrade_name").GetComponent<SpriteText>();
				m_stUpgradeDesc					= transform.Find("CC/upgrade_description").GetComponent<SpriteText>();
				
				// Status texts sit beside each detail panel, so they stay visible when
				// HideAllUpgradeDetail deactivates the panel.
				m_stHealthUpgradeStatus			= transform.Find("CR/upgrade/upgrade_panel/action/health/upgrade_status").GetComponent<SpriteText>();
				m_stLightDamageUpgradeStatus	= transform.Find("CR/upgrade/upgrade_panel/action/light_damage/upgrade_status").GetComponent<SpriteText>();
				m_stHeavyDamageUpgradeStatus	= transform.Find("CR/upgrade/upgrade_panel/action/heavy_damage/upgrade_status").GetComponent<SpriteText>();
				m_stCriticalHitUpgradeStatus	= transform.Find("CR/upgrade/upgrade_panel/action/critical_hit/upgrade_status").GetComponent<SpriteText>();
				m_stSpeedUpgradeStatus			= transform.Find("CR/upgrade/upgrade_panel/action/speed/upgrade_status").GetComponent<SpriteText>();
				m_stRevengeDamageUpgradeStatus 	= transform.Find("CR/upgrade/upgrade_panel/action/revenge_damage/upgrade_status").GetComponent<SpriteText>();
				m_stFullUpgradeStatus			= transform.Find("CR/upgrade/upgrade_panel/action/full_upgrade/upgrade_status").GetComponent<SpriteText>();
				
				// Badges sit on each card holder in the parts list.
				m_healthBadge					= transform.Find("BC/Cards/parts_list/health/holder/badge").gameObject;
				m_lightAttackBadge				= transform.Find("BC/Cards/parts_list/light_damage/holder/badge").gameObject;
				m_heavyAttackBadge				= transform.Find("BC/Cards/parts_list/heavy_damage/holder/badge").gameObject;
				m_criticalHitBadge				= transform.Find("BC/Cards/parts_list/critical_hit/holder/badge").gameObject;
				m_speedBadge					= transform.Find("BC/Cards/parts_list/speed/holder/badge").gameObject;
				m_revengeDamageBadge			= transform.Find("BC/Cards/parts_list/revenge_damage/holder/badge").gameObject;
				
				m_buildArrow					= transform.Find("CR/upgrade/bg/build_arrow").gameObject;
				// The path segment deliever_arrow must match the hierarchy node name exactly.
				m_deliverArrow					= transform.Find("CR/upgrade/bg/deliever_arrow").gameObject;
				m_selectHealthArrow	            = transform.Find("BC/Cards/selectHealth_arrow").gameObject;
				
				// Tab delegates: selecting a tab through the UI or through Value runs
				// PartsUpgradeClick or FullUpgradeClick.
				m_partsUpgrade.SetValueChangedDelegate(PartsUpgradeClick);
				m_fullUpgrade.SetValueChangedDelegate(FullUpgradeClick);
				// Holder delegates only forward to the radio buttons registered next.
				m_healthUpgradeHolder.SetValueChangedDelegate(HealthUpgradeHolderClick);
				m_lightDamageUpgradeHolder.SetValueChangedDelegate(LightDamageUpgradeHolderClick);
				m_heavyDamageUpgradeHolder.SetValueChangedDelegate(HeavyDamageUpgradeHolderClick);
				m_criticalHitUpgradeHolder.SetValueChangedDelegate(CriticalHitUpgradeHolderClick);
				m_speedUpgradeHolder.SetValueChangedDelegate(SpeedUpgradeHolderClick);
				m_revengeDamageUpgradeHolder.SetValueChangedDelegate(RevengeDamageUpgradeHolderClick);
				// Radio button delegates open a part; these are also what ShowDefaultUpgrade calls
				// directly when the button is already selected.
				m_healthUpgradeButton.SetValueChangedDelegate(HealthUpgradeClick);
				m_lightDamageUpgradeButton.SetValueChangedDelegate(LightDamageUpgradeClick);
				m_heavyDamageUpgradeButton.SetValueChangedDelegate(HeavyDamageUpgradeClick);
				m_criticalHitUpgradeButton.SetValueChangedDelegate(CriticalHitUpgradeClick);
				m_speedUpgradeButton.SetValueChangedDelegate(SpeedUpgradeClick);
				m_revengeDamageUpgradeButton.SetValueChangedDelegate(RevengeDamageUpgradeClick);
				// Back button and info buttons complete the fixed wiring; RatingInfoClick and
				// GenerationInfoClick get no delegate here.
				m_backButton.SetValueChangedDelegate(CloseButtonDelegate);
				m_factionImage.SetValueChangedDelegate(FactionInfoClick);
				m_healthInfoButton.SetValueChangedDelegate(HealthInfoClick);
				m_lightDamageInfoButton.SetValueChangedDelegate(LightDamageInfoClick);
				m_heavyDamageInfoButton.SetValueChangedDelegate(HeavyDamageInfoClick);
				m_criticalHitInfoButton.SetValueChangedDelegate(CriticalHitInfoClick);
				m_speedInfoButton.SetValueChangedDelegate(SpeedInfoClick);
				m_revengeDamageInfoButton.SetValueChangedDelegate(RevengeDamageInfoClick);
				
				// Second scene-wide lookup by name; the UpgradeText object must also be active at
				// Awake.
				m_upgradingText			        = GameObject.Find("UpgradeText").GetComponent<RobotShopHologram>();
				
		}
	
		/// <summary>
		/// Activates the screen and rebuilds it for UserData.Instance.SelectedRobot: logo textures,
		/// generation text, faction image, energy, ability buttons, FTUE locks, default part
		/// choice, then the list refresh and badges. The order matters because later steps read
		/// fields and choices made by earlier ones. The immidiate parameter is not read.
		/// </summary>
		public void ShowScreen(bool immidiate = false)
		{
				gameObject.SetActive(true);
				
				// All FTUE arrows start hidden on every show; CallFTUE and the Show methods turn
				// on only the ones the current stage needs.
				m_buildArrow.SetActive(false);
                m_deliverArrow.SetActive(false);
				m_selectHealthArrow.SetActive(false);
				
				// Logo textures load from Resources by the robot's StateManagerDataName, as
				// menu_prefabs/robot_logo/<name> and <name>_Alpha. Resources.Load returns null for
				// a missing asset, which the cast passes through without throwing.
				m_robotLogo.GetComponent<Renderer>().material.mainTexture =  
						(Texture)Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName);
				
				m_robotLogo.GetComponent<Renderer>().material.SetTexture("_AlphaTex",       
						(Texture)Resources.Load("menu_prefabs/robot_logo/" + UserData.Instance.SelectedRobot.StateManagerDataName + "_Alpha"));
				
				// Robots whose SelectedRobotName contains _se show the pro_robot child of the
				// logo; every other robot hides it, so the child never keeps the state from a
				// previously shown robot.
				if(UserData.Instance.SelectedRobotName.Contains("_se"))
				{
						m_robotLogo.transform.Find("pro_robot").gameObject.SetActive(true);
				}
				else
				{
						m_robotLogo.transform.Find("pro_robot").gameObject.SetActive(false);
				}
				// Generation is stored as a text id and looked up through GetTextById for display.
				m_stGeneration.Text 			= GetTextById(UserData.Instance.SelectedRobot.Generation);
				EnableRobotFaction(UserData.Instance.SelectedRobot.Faction);
				// The meter gets the energy value first and is redrawn afterwards; the redraw
				// reads the value just assigned.
				m_energyMeter.RobotCurrentEnergy = UserData.Instance.SelectedRobot.CurrentEnergy;
				m_energyMeter.UpdateRobotEnergy();
				// Must precede RefreshScreen below, since it assigns m_uniqueAbility, which
				// RefreshScreen reads.
				ShowRobotAbilities();
				// FTUE locks are applied before the default part is opened, so the Show method
				// reached through RefreshScreen can still enable the single control the tutorial
				// allows.
				CallFTUE();
				// Chooses m_defaultUpgrade before the refresh so ShowDefaultUpgrade opens that
				// part.
				SetPendingAndLowPriceItemPriority();
				// If the parts tab is already selected, setting Value to true would not be a
				// change, so RefreshScreen is called directly; otherwise the tab is selected and
				// its delegate, PartsUpgradeClick, runs the refresh.
				if(m_partsUpgrade.Value==true)
				{
						RefreshScreen();
				}
				else 
				{
						m_partsUpgrade.Value = true;
				}
				// Badges are set last, from the robot state left by RefreshScreen's
				// DeliverPendingUpgrades.
				ShowBadge();
		}
	
		/// <summary>
		/// Applies FTUE locks while FTUE is not complete: ButtonControl(false) disables the list
		/// controls. In UPGRADE_HEALTH_STAGE the speed panel's two buy buttons are also disabled
		/// and, if health has neither a delivery nor an install pending, the select-health arrow
		/// appears and only the health card is enabled again.
		/// </summary>
		private void CallFTUE()
		{
				if(FTUE.Instance.IsFTUEComplete == false)
				{
						ButtonControl(false);
						if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
						{
								// Transform.Find also finds inactive children, so the speed
								// panel's buttons are locked even while that panel is hidden.
								m_speedUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().controlIsEnabled = false;
								m_speedUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>().controlIsEnabled = false;
								// When health already has a delivery or install pending, the
								// select arrow stays hidden and the card stays disabled;
								// ShowHealthUpgrade shows the deliver arrow instead.
								if(!UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.Health) && !UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.Health))
								{
										m_selectHealthArrow.SetActive(true);
										m_healthUpgradeHolder.controlIsEnabled = true;
								}
						}
				}
		}
	
		/// <summary>
		/// Enables or disables, together, the back button, all six part cards, both tabs and touch
		/// scrolling of the parts list. The per-part radio buttons, info buttons and panel buttons
		/// are left as they are.
		/// </summary>
		public void ButtonControl(bool enable)
		{
				m_backButton.controlIsEnabled = enable;
				m_healthUpgradeHolder.controlIsEnabled = enable;
				m_lightDamageUpgradeHolder.controlIsEnabled = enable;
				m_heavyDamageUpgradeHolder.controlIsEnabled = enable;
				m_criticalHitUpgradeHolder.controlIsEnabled = enable;
				m_speedUpgradeHolder.controlIsEnabled = enable;
				m_revengeDamageUpgradeHolder.controlIsEnabled = enable;
				m_fullUpgrade.controlIsEnabled = enable;
				m_partsUpgrade.controlIsEnabled = enable;
				m_partList.GetComponent<UIScrollList>().touchScroll = enable;
		}
	
		/// <summary>
		/// Deactivates the screen, sets the hologram to SetActiveFalse, and has the garage refresh
		/// its rating and the user data screen redraw its projected XP bar. ProjectedXP is given an
		/// empty key here rather than a part's data id. The return value is always true.
		/// </summary>
		public bool HideScreen(bool immidiate = false)
		{
				gameObject.SetActive(false);
				m_upgradingText.Status("SetActiveFalse");
			
				MenuControllerObject.GarageScreenObject.SetRatingUpdateScreen();
				MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(string.Empty));
				return true;
		}
	
		/// <summary>
		/// Redraws the whole screen, then sets the hologram to Completed. Because RefreshScreen
		/// sets the hologram itself, Completed is set afterwards so it is the final status. Panels
		/// hand this screen to their countdown through the countdown's UpdateScreen property.
		/// </summary>
		public void UpdateScreen()
		{
				RefreshScreen();
				m_upgradingText.Status("Completed");
		}
	
		public string BackScreenName()
		{
				return BackScreen;
		}
		
		/// <summary>
		/// Shows a part's badge only while that part's install is pending. Every badge is moved to
		/// the HideGUI layer first and pending ones are moved back to GUI, so visibility is
		/// controlled by layer rather than by activating objects, and a badge never stays visible
		/// from an earlier call.
		/// </summary>
		private void ShowBadge()
		{
				Utility.ChangeLayersRecursively(m_healthBadge.transform , "HideGUI");
				Utility.ChangeLayersRecursively(m_lightAttackBadge.transform, "HideGUI");
				Utility.ChangeLayersRecursively(m_heavyAttackBadge.transform, "HideGUI");
				Utility.ChangeLayersRecursively(m_criticalHitBadge.transform, "HideGUI");
				Utility.ChangeLayersRecursively(m_speedBadge.transform, "HideGUI");
				Utility.ChangeLayersRecursively(m_revengeDamageBadge.transform, "HideGUI");
				
				// Each flag is checked on its own, so several badges can show at once.
				if(UserData.Instance.SelectedRobot.IsHealthUpgradeInstallPending)
				{
						Utility.ChangeLayersRecursively(m_healthBadge.transform , "GUI");
				}
				
				if(UserData.Instance.SelectedRobot.IsLightDamageUpgradeInstallPending)
				{
						Utility.ChangeLayersRecursively(m_lightAttackBadge.transform, "GUI");
				}
				
				if(UserData.Instance.SelectedRobot.IsHeavyDamageUpgradeInstallPending)
				{
						Utility.ChangeLayersRecursively(m_heavyAttackBadge.transform, "GUI");
				}
				
				if(UserData.Instance.SelectedRobot.IsCriticalHitUpgradeInstallPending)
				{
						Utility.ChangeLayersRecursively(m_criticalHitBadge.transform, "GUI");
				}
				
				if(UserData.Instance.SelectedRobot.IsSpeedUpgradeInstallPending)
				{
						Utility.ChangeLayersRecursively(m_speedBadge.transform, "GUI");
				}
				
				if(UserData.Instance.SelectedRobot.IsRevengeDamageUpgradeInstallPending)
				{
						Utility.ChangeLayersRecursively(m_revengeDamageBadge.transform, "GUI");
				}
		}
	
		/// <summary>
		/// Puts the panel area back into a neutral state: plain stat values (critical hit with a %
		/// suffix), projected XP bar at 0, all seven part models off, all seven detail panels off
		/// and all seven status texts empty. Every Show method and RefreshScreen call this first,
		/// so at most one part's panel, model and status survive a redraw.
		/// </summary>
		private void HideAllUpgradeDetail()
		{
				m_stHealth.Text 			        = UserData.Instance.SelectedRobot.Stats.Health.UpgradedValue.ToString();
				m_stLightDamage.Text 		        = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradedValue.ToString();
				m_stHeavyDamage.Text 		        = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradedValue.ToString();
				m_stCriticalHit.Text 		        = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradedValue.ToString() + "%";		
				m_stSpeed.Text 				        = UserData.Instance.SelectedRobot.Stats.Speed.UpgradedValue.ToString();
				m_stRevengeDamage.Text 		        = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradedValue.ToString();
				
				// Clears any projected XP preview left by a buy branch; the next buy branch sets a
				// new one.
				MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(0);
				
				m_robotParts.Find("upgrade_health").gameObject.SetActive(false);
				m_robotParts.Find("upgrade_light_damage").gameObject.SetActive(false);
				m_robotParts.Find("upgrade_heavy_damage").gameObject.SetActive(false);
				m_robotParts.Find("upgrade_critical_hit").gameObject.SetActive(false);
				m_robotParts.Find("upgrade_speed").gameObject.SetActive(false);
				m_robotParts.Find("upgrade_revenge_damage").gameObject.SetActive(false);
				m_robotParts.Find("upgrade_allparts").gameObject.SetActive(false);
				
				m_healthUpgradeDetail.SetActive(false);
				m_lightDamageUpgradeDetail.SetActive(false);
				m_heavyDamageUpgradeDetail.SetActive(false);
				m_criticalHitUpgradeDetail.SetActive(false);
				m_speedUpgradeDetail.SetActive(false);
				m_revengeDamageUpgradeDetail.SetActive(false);
				m_fullUpgradeDetail.SetActive(false);
				
				m_stHealthUpgradeStatus.Text 			= string.Empty;
				m_stLightDamageUpgradeStatus.Text 		= string.Empty;
				m_stHeavyDamageUpgradeStatus.Text 		= string.Empty;
				m_stCriticalHitUpgradeStatus.Text 		= string.Empty;
				m_stSpeedUpgradeStatus.Text 			= string.Empty;
				m_stRevengeDamageUpgradeStatus.Text 	= string.Empty;
				m_stFullUpgradeStatus.Text 				= string.Empty;
		}
	
		/// <summary>
		/// Central redraw used after every purchase, install, skip and tab change. It delivers due
		/// upgrades, clears all detail, fills stage counters and finished or pending toggles for
		/// the active tab, updates the rating and unique ability button, then reopens the default
		/// part on the parts tab or the all-parts model on the full tab.
		/// </summary>
		private void RefreshScreen()
		{
				// Runs before any read so the pending checks and stage counters below see the
				// robot after DeliverPendingUpgrades.
				UserData.Instance.SelectedRobot.DeliverPendingUpgrades();
				HideAllUpgradeDetail();
				// Hologram is reset here; a Show method reached at the end of this refresh may set
				// it again.
				m_upgradingText.Status("SetActiveFalse");
				
				if(m_partsUpgrade.Value == true)
				{
						// Stage counter text is the stage, a slash and MAX_UPGRADE, e.g. 2/5.
						// Parts list paths go through Mover/<part>/holder.
						m_partList.transform.Find("Mover/health/holder/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE;
						
						m_partList.transform.Find("Mover/light_damage/holder/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE;
						
						m_partList.transform.Find("Mover/heavy_damage/holder/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE;
						
						m_partList.transform.Find("Mover/critical_hit/holder/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE;
						
						m_partList.transform.Find("Mover/speed/holder/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE;
						
						m_partList.transform.Find("Mover/revenge_damage/holder/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE;
						
						// The toggle shows finished only when the stage equals MAX_UPGRADE
						// exactly; any other stage shows pending.
						if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage == UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
								m_partList.transform.Find("Mover/health/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_partList.transform.Find("Mover/health/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
						
						if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
								m_partList.transform.Find("Mover/light_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_partList.transform.Find("Mover/light_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
					
						if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
								m_partList.transform.Find("Mover/heavy_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_partList.transform.Find("Mover/heavy_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
						
						if(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage == UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE)
								m_partList.transform.Find("Mover/critical_hit/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_partList.transform.Find("Mover/critical_hit/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
						
						if(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage == UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE)
								m_partList.transform.Find("Mover/speed/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_partList.transform.Find("Mover/speed/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
						
						if(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE)
								m_partList.transform.Find("Mover/revenge_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_partList.transform.Find("Mover/revenge_damage/holder/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
				}
			
				// The full list uses the same counters and toggles directly under Mover/<part>,
				// without the holder level of the parts list.
				if(m_fullUpgrade.Value == true)
				{
						m_fullList.transform.Find("Mover/health/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE;
						
						m_fullList.transform.Find("Mover/light_damage/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE;
						
						m_fullList.transform.Find("Mover/heavy_damage/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE;
						
						m_fullList.transform.Find("Mover/critical_hit/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE;
						
						m_fullList.transform.Find("Mover/speed/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE;
						
						m_fullList.transform.Find("Mover/revenge_damage/stage_txt").GetComponent<SpriteText>().Text = 
								UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage + "/" + UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE;
						
						if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage == UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
								m_fullList.transform.Find("Mover/health/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_fullList.transform.Find("Mover/health/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
						
						if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
								m_fullList.transform.Find("Mover/light_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_fullList.transform.Find("Mover/light_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
						
						if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
								m_fullList.transform.Find("Mover/heavy_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_fullList.transform.Find("Mover/heavy_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
					
						if(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage == UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE)
								m_fullList.transform.Find("Mover/critical_hit/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_fullList.transform.Find("Mover/critical_hit/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
					
						if(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage == UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE)
								m_fullList.transform.Find("Mover/speed/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_fullList.transform.Find("Mover/speed/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
					
						if(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage == UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE)
								m_fullList.transform.Find("Mover/revenge_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("finished");
						else
								m_fullList.transform.Find("Mover/revenge_damage/status").GetComponent<UIStateToggleBtn>().SetToggleState("pending");
						
				}
			
				// Rating text is a fixed glyph followed by the number.
				m_stRating.Text = "†" + UserData.Instance.SelectedRobot.Stats.Rating.ToString();
				// Fill is Rating scaled by 1/MaxRating; e.g. Rating 45 with MaxRating 90 gives
				// 0.5.
				m_ratingBar.Value = (1.0f / UserData.Instance.SelectedRobot.Stats.MaxRating) * UserData.Instance.SelectedRobot.Stats.Rating;
				
				// A locked unique ability disables its button. Nothing here enables it again, but
				// ShowRobotAbilities replaces the button with a new instance on each ShowScreen.
				if(UserData.Instance.SelectedRobot.UniqueAbility.Status == eAbilityStatus.Locked)
						m_uniqueAbility.controlIsEnabled = false;
				
				// During FTUE, once health has reached stage 1 or higher, the mini popup is hidden
				// and the back button, disabled by ButtonControl(false), is enabled again.
				if((!FTUE.Instance.IsFTUEComplete) && (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage > 0))
				{
						MenuControllerObject.HideMiniPopupScreen();
						m_backButton.controlIsEnabled = true;
				}
				
				// ShowDefaultUpgrade calls the part's click handler, so every refresh on the parts
				// tab also posts a view analytics event and plays the tap sound.
				if(m_partsUpgrade.Value == true)
				{
						ShowDefaultUpgrade();
				}
				else
				{
						// On the full tab only the all-parts model is turned on here;
						// FullUpgradeClick fills the texts and panel.
						m_robotParts.Find("upgrade_allparts").gameObject.SetActive(true);
				}
		}
	
		/// <summary>
		/// Turns the robot's faction string into eFactionType with Enum.Parse, which is
		/// case-sensitive and throws ArgumentException for a name that is not a member. The image
		/// is then loaded from events_images/ plus the enum name in lower case.
		/// </summary>
		private void EnableRobotFaction(string strFaction)
		{
				eFactionType faction = (eFactionType) Enum.Parse(typeof(eFactionType),strFaction);
				m_factionImage.SetTexture(Resources.Load("events_images/" + faction.ToString().ToLower()) as Texture2D);
		}
	
		/// <summary>
		/// Chooses the part the screen opens on, in three tiers. First, the first part with an
		/// install pending, in the order Health, LightDamage, HeavyDamage, CriticalHit, Speed,
		/// RevengeDamage. Next, a part with a delivery pending, met while scanning in that same
		/// order. Otherwise, the unmaxed part with the lowest gold price. m_defaultUpgrade stays
		/// None when every part is maxed and none is pending.
		/// </summary>
		private void SetPendingAndLowPriceItemPriority()
		{
				// cheap holds the lowest gold price found so far; 0 means no candidate yet, so the
				// first unmaxed part always wins the comparison.
				int cheap = 0;
				m_defaultUpgrade = eUpgradeType.None;
				
				//Check if Upgrade Pending
				if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.Health))
				{
						m_defaultUpgrade = eUpgradeType.Health;
						return;
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.LightDamage))
				{
						m_defaultUpgrade = eUpgradeType.LightDamage;
						return;
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.HeavyDamage))
				{
						m_defaultUpgrade = eUpgradeType.HeavyDamage;
						return;
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.CriticalHit))
				{
						m_defaultUpgrade = eUpgradeType.CriticalHit;
						return;
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.Speed))
				{
						m_defaultUpgrade = eUpgradeType.Speed;
						return;
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.RevengeDamage))
				{
						m_defaultUpgrade = eUpgradeType.RevengeDamage;
						return;
				}
				//If delivery pending, otherwise check for low cost upgrade
				else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.Health))
				{
						m_defaultUpgrade = eUpgradeType.Health;
						return;
				}
				else
				{
						// Detail panels of parts that are not delivering are deactivated as the
						// scan passes them.
						m_healthUpgradeDetail.SetActive(false);
						if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
						{
								m_defaultUpgrade = eUpgradeType.Health;
								// Health starts the price comparison when it is below its maximum
								// stage; a maxed health leaves cheap at 0.
								cheap = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
						}
				}
				
				if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.LightDamage))
				{
						m_defaultUpgrade = eUpgradeType.LightDamage;
						return;
				}
				else
				{
						m_lightDamageUpgradeDetail.SetActive(false);
						if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
						{
								// Example: Health at 500 gold sets cheap to 500; LightDamage at
								// 300 passes 300 < 500 and takes over; HeavyDamage at 800 fails;
								// CriticalHit at 300 fails because 300 < 300 is false, so ties
								// keep the earlier part. A price of 0 leaves cheap at 0, so the
								// next unmaxed part replaces it.
								if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold < cheap || cheap == 0)
								{
										cheap = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
										m_defaultUpgrade = eUpgradeType.LightDamage;
								}
						}
				}
				
				if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.HeavyDamage))
				{
						m_defaultUpgrade = eUpgradeType.HeavyDamage;
						return;
				}
				else
				{
						m_heavyDamageUpgradeDetail.SetActive(false);
						if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
						{
								if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold < cheap || cheap == 0)
								{
										cheap = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
										m_defaultUpgrade = eUpgradeType.HeavyDamage;
								}
						}
				}
				
				if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.CriticalHit))
				{
						m_defaultUpgrade = eUpgradeType.CriticalHit;
						return;
				}
				else
				{
						m_criticalHitUpgradeDetail.SetActive(false);
						if(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage < UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE)
						{
								if(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold < cheap || cheap == 0)
								{
										cheap = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold;
										m_defaultUpgrade = eUpgradeType.CriticalHit;
								}
						}
				}
				
				if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.Speed))
				{
						m_defaultUpgrade = eUpgradeType.Speed;
						return;
				}
				else
				{
						m_speedUpgradeDetail.SetActive(false);
						if(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage < UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE)
						{
								if(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold < cheap || cheap == 0)
								{
										cheap = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold;
										m_defaultUpgrade = eUpgradeType.Speed;
								}
						}
				}
				
				if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.RevengeDamage))
				{
						m_defaultUpgrade = eUpgradeType.RevengeDamage;
						return;
				}
				else
				{
						m_revengeDamageUpgradeDetail.SetActive(false);
						if(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage < UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE)
						{
								if(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold < cheap || cheap == 0)
								{
										cheap = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold;
										m_defaultUpgrade = eUpgradeType.RevengeDamage;
								}
						}
				}
		}
	
		/// <summary>
		/// Opens m_defaultUpgrade, reading None as Health. If that part's radio button is already
		/// selected, setting Value true would not be a change, so its click handler is called
		/// directly; otherwise the button is selected and its registered delegate opens the part.
		/// </summary>
		private void ShowDefaultUpgrade()
		{
				if(m_defaultUpgrade == eUpgradeType.None)
						m_defaultUpgrade = eUpgradeType.Health;
				
				// Every eUpgradeType value other than None has a case; None has already been
				// replaced above.
				switch(m_defaultUpgrade)
				{
				case eUpgradeType.Health :
						if(m_healthUpgradeButton.Value == true)
								HealthUpgradeClick(m_healthUpgradeButton);
						else 
								m_healthUpgradeButton.Value = true;
						break;
				case eUpgradeType.LightDamage :
						if(m_lightDamageUpgradeButton.Value == true)
								LightDamageUpgradeClick(m_lightDamageUpgradeButton);
						else
								m_lightDamageUpgradeButton.Value = true;
						break;
				case eUpgradeType.HeavyDamage :
						if(m_heavyDamageUpgradeButton.Value == true)
								HeavyDamageUpgradeClick(m_heavyDamageUpgradeButton);
						else
								m_heavyDamageUpgradeButton.Value = true;
						break;
				case eUpgradeType.CriticalHit :
						if(m_criticalHitUpgradeButton.Value == true)
								CriticalHitUpgradeClick(m_criticalHitUpgradeButton);
						else
								m_criticalHitUpgradeButton.Value = true;
						break;
				case eUpgradeType.Speed :
						if(m_speedUpgradeButton.Value == true)
								SpeedUpgradeClick(m_speedUpgradeButton);
						else
								m_speedUpgradeButton.Value = true;
						break;
				case eUpgradeType.RevengeDamage :
						if(m_revengeDamageUpgradeButton.Value == true)
								RevengeDamageUpgradeClick(m_revengeDamageUpgradeButton);
						else
								m_revengeDamageUpgradeButton.Value = true;
						break;
				}
		}
	
		/// <summary>
		/// Plays the exit sound if sounds are loaded, clears the detail state (which also resets
		/// the projected XP bar to 0) and switches to BackScreen. During FTUE, the garage screen's
		/// CallFTUE runs after the switch.
		/// </summary>
		private void CloseButtonDelegate(IUIObject obj)
		{
				// The sound lookup is skipped only while the dictionary is empty.
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"],Globals.SFXVol,false,"amtag_SFX");
				}
				HideAllUpgradeDetail();
				MenuControllerObject.ShowMenuScreen(BackScreenName());
				if(FTUE.Instance.IsFTUEComplete == false)
				{
						MenuControllerObject.GarageScreenObject.CallFTUE();
				}
		}
	
		/// <summary>
		/// Selecting the radio button runs HealthUpgradeClick through the delegate wired in
		/// GetAllHandler.
		/// </summary>
		private void HealthUpgradeHolderClick(IUIObject obj)
		{
				m_healthUpgradeButton.Value = true;
		}
	
		/// <summary>
		/// Posts a view event, plays the tap sound, records Health as the default part so later
		/// refreshes return to it, and draws the health panel.
		/// </summary>
		private void HealthUpgradeClick(IUIObject obj)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","health_upgrade", "view", 0);
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				m_defaultUpgrade = eUpgradeType.Health;
				ShowHealthUpgrade();
		}
	
		/// <summary>
		/// Draws the health panel in one of four states: maxed (installed label, no panel), install
		/// pending (install button), delivery pending (countdown and gem skip price) or buyable
		/// (gold and gem prices plus projected XP). The name and description keys are built from
		/// the enum name, e.g. Health_part_name.
		/// </summary>
		private void ShowHealthUpgrade()
		{
				HideAllUpgradeDetail();
			
				// The shown stage is the next one, clamped to MAX_UPGRADE: stage 2 of 5 shows 3,
				// and stage 5 of 5 shows 5.
				m_stStage.Text 				= string.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + 1, 0, UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)); 
				m_stUpgradeName.Text 		= GetTextById(eUpgradeType.Health + "_part_name");
				m_stUpgradeDesc.Text 		= GetTextById(eUpgradeType.Health + "_part_description");
				
				// The health part model is shown in every state, including maxed.
				m_robotParts.Find("upgrade_health").gameObject.SetActive(true);
				
				// A maxed part returns before the detail panel is activated, so no buy, finish or
				// install button is shown.
				if(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.Health.MAX_UPGRADE)
				{
						m_stHealthUpgradeStatus.Text = GetTextById(text_id_complete);
						return;
				}
				m_healthUpgradeDetail.SetActive(true);
				// The value text is the current value, the string form of Color.green, then " +"
				// and the step, e.g. 120 and 15 give "120", the color string, and " +15".
				m_stHealth.Text  			= UserData.Instance.SelectedRobot.Stats.Health.UpgradedValue.ToString() + Color.green + " +" + 
							  					UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.UpgradeValue.ToString();
				
				if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.Health))
				{
						// Install pending: only the install child is shown, and its button is
						// wired to the health install handler on every draw.
						m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_healthUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
						m_healthUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthUpgradeInstallClick);
						m_upgradingText.Status("Completed");
					
						// During the FTUE health stage the deliver arrow points at the install
						// button.
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
						{
								m_deliverArrow.SetActive(true);
						}
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.Health))
				{
						m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
						m_healthUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						// Skip price comes from ConvertTimeToGems on GetUpgradeCurrentDuration.
						// The ###,### format groups thousands (12345 gives 12,345) and writes
						// nothing for 0, so a zero cost shows only the glyph.
						m_healthUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
								"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.Health)).ToString("###,###");
						m_healthUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthUpgradeFinishClick);
						TimeCountDown countdown = m_healthUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
						// The countdown gets the full DeliveryDuration as its maximum and the
						// robot's delivery time as its target, and receives this screen through
						// its UpdateScreen property.
						countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration;
						countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.Health);
						countdown.UpdateScreen = this;
						m_upgradingText.Status("SetActiveTrue");
					
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
						{
								m_deliverArrow.SetActive(true);
						}
				}
				else
				{
						// Key for the XP this purchase would grant, built from the robot's state data name, the
						// part in lower case, and the next stage, for example "<robot>_health_4".
						// The same key is passed to ProjectedXP to preview the XP bar.
						string dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + 1);
						// Buyable: delivery time, gold price and gem price are written, and both
						// buy buttons are wired on every draw.
						m_healthUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration);
						m_healthUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold.ToString("###,###,###");
						m_healthUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthBuyClick);
						m_healthUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gems.ToString("###,###,###");
						UIButton instantBuyButton = m_healthUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>();
						instantBuyButton.SetValueChangedDelegate(HealthInstantBuyClick);
						m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
						m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_healthUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
					
						// Previews the XP this purchase would grant; HideAllUpgradeDetail resets
						// the bar on the next draw.
						MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(dataId));
						m_upgradingText.Status("SetActiveFalse");
					
						// During the FTUE health stage the gem button is disabled and the
						// select-health arrow gives way to the build arrow over the gold button.
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
						{
                              instantBuyButton.controlIsEnabled = false;
							  m_selectHealthArrow.SetActive(false);
						      m_buildArrow.SetActive(true);
						}
				}
		}
	
		/// <summary>
		/// Installs the delivered health upgrade. During the FTUE health stage it hides both
		/// arrows, advances and saves the stage as PLAY_THIRD_FIGHT_STAGE, and chains two
		/// support-character messages; the second message's callback opens MapScreen.
		/// </summary>
		private void HealthUpgradeInstallClick(IUIObject obj)
		{
				UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);
				if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
				{
						m_buildArrow.SetActive(false);
						m_deliverArrow.SetActive(false);
						
						// The stage is saved before the messages are shown, so the saved progress
						// does not depend on either callback running.
						FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE;
						FTUE.Instance.SaveCurrentFTUEStage();
						NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_14"), InfoBubble.eCallOfAction.None,
                                                              () =>
                                                              {
                                                                  NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_15"), InfoBubble.eCallOfAction.None,
                                                                                                        () =>
                                                              {
                                                                                                            MenuControllerObject.ShowMenuScreen("MapScreen");
                                                                  
                                                                                                        });
                                                              });
				}
						
				// Header and panel are redrawn after the install; RefreshScreen does not call
				// ShowBadge, so the health badge is hidden directly below.
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
			
				Utility.ChangeLayersRecursively(m_healthBadge.transform, "HideGUI");
		}
	
		/// <summary>
		/// Gem purchase: gold 0 and the gem price go to HealthUpgrade when the gem balance covers
		/// the price, an equal balance included (50 of 50 passes). Otherwise it plays the shortage
		/// sound and shows a confirm popup whose callback records the purchase reason and opens the
		/// shop popup on the gems tab; the callback's string argument is not read.
		/// </summary>
		private void HealthInstantBuyClick(IUIObject obj)
		{
				int gold = 0;
				int gems = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gems;
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						HealthUpgrade(gold,gems);
						// Set after HealthUpgrade returns, so it replaces whatever status the
						// refresh inside HealthUpgrade left.
						m_upgradingText.Status("SetActiveFalse");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.HEALTH_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
								
						},false); 
				}
		}
	
		/// <summary>
		/// Gold purchase: same check and popup flow as the gem purchase, but against the gold
		/// balance, with gems 0 and the shop opened on the gold tab.
		/// </summary>
		private void HealthBuyClick(IUIObject obj)
		{
				int gold = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.Price.Gold;
				int gems = 0;
				
				if(UserData.Instance.BalanceCurrency.Gold >= gold)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						HealthUpgrade(gold,gems);
						// Set after HealthUpgrade returns; the gold route leaves a delivery
						// running, and this status replaces the one set during the refresh.
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),GetTextById("buy_missing_gold_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.HEALTH_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
						},false); 
				}
		}
	
		/// <summary>
		/// Analytics for a gem purchase of a single part.
		/// </summary>
		private void GemSpendBuyTracking(int gems)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "upgrade", gems);
		}

		/// <summary>
		/// Analytics for gems spent to skip a delivery.
		/// </summary>
		private void GemSpendSkipTracking(int gemPrice)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "skip", "upgrade", gemPrice);
		}

		/// <summary>
		/// Analytics for a gold purchase of a single part.
		/// </summary>
		private void GoldSpendBuyTracking(int gold)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gold_spend_v2", "buy", "upgrade", gold);
		}
	
		/// <summary>
		/// Spends currency and applies a health upgrade, with gold &gt; 0 choosing the route. The
		/// gold route calls BuyUpgrade and schedules a notification for the end of delivery; the
		/// gem route, which callers reach with gold 0, calls InstallUpgrade at once. A gold price
		/// of 0 would also take the gem route. Afterwards both amounts are subtracted, the finish
		/// panel is prepared, the screen refreshes, XP is granted for dataId and LevelUpPopup
		/// appears when AddCurrentXP returns true.
		/// </summary>
		private void HealthUpgrade(int gold, int gems)
		{
				string dataId;
				if(gold > 0)
				{
						UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.Health);
						// The notification fires DeliveryDuration seconds from now; e.g. 3600
						// schedules it one hour ahead.
						DateTime notificationTime = DateTime.Now.AddSeconds((double)UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration);
						string notificationMessage = MenuBaseScreen.GetTextByTextID("robo_finished_upgrading");
						CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete, 
						                                                         notificationMessage, notificationTime, 
						                                                         "ironkill_notification_sound", 1, 
						                                                         "noimage", true);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","health_upgrade", "bought_via_gold", 0);

						GoldSpendBuyTracking(gold);
						// The gold route keys XP to stage + 1, read right after BuyUpgrade.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage + 1).ToString();
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
						{
								m_buildArrow.SetActive(false);
								m_deliverArrow.SetActive(true);
						}
						
				}
				else
				{
						// The gem route installs immediately instead of starting a delivery.
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","health_upgrade", "bought_via_gems", 0);

						GemSpendBuyTracking(gems);
						// The gem route keys XP to UpgradeStage as read after InstallUpgrade, with
						// no + 1.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Health.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.Health.UpgradeStage.ToString();
				}
			
				// Both subtractions always run; the unused currency is 0, so only one balance
				// changes.
				UserData.Instance.BalanceCurrency.SubtractGold(gold);
				UserData.Instance.BalanceCurrency.SubtractGems(gems);

                // The finish panel is prepared with the full DeliveryDuration as its skip price;
                // the RefreshScreen calls below redraw the panel from the robot's actual state.
                m_healthUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
                m_healthUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
                m_healthUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text =
                    "‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration).ToString("###,###");
			
                m_healthUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HealthUpgradeFinishClick);
                TimeCountDown countdown = m_healthUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
                
				countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.Health.UpgradeStaticData.DeliveryDuration;
                countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.Health);
                countdown.UpdateScreen = this;
			
                // The refresh runs both before and after the XP grant, so the header and panel
                // reflect the purchase and then any level change.
                MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
				if(XPManager.Instance.AddCurrentXP(dataId, true))
				{
						 MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				}
						
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
		}
	
		/// <summary>
		/// Skips the remaining health delivery for gems. The cost is recomputed at tap time from
		/// GetUpgradeCurrentDuration, so it can differ from the price text drawn earlier. On a
		/// shortfall it shows the gem shop popup tagged as a delivery skip.
		/// </summary>
		private void HealthUpgradeFinishClick(IUIObject obj)
		{
				int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.Health));
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
					if(UISFXHelper.uiSfxDict.Count > 0)
                    	{
                        	AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"],Globals.SFXVol,false,"amtag_SFX");
                    	}
						
						// Install first, then take the gems and record the skip.
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Health);					
						UserData.Instance.BalanceCurrency.SubtractGems(gems);
						GemSpendSkipTracking(gems);
						
						// During the FTUE health stage, skipping completes the tutorial step
						// exactly as the install handler does, including the two chained messages
						// and the switch to MapScreen.
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
						{
							m_buildArrow.SetActive(false);
							m_deliverArrow.SetActive(false);
						
							FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.PLAY_THIRD_FIGHT_STAGE;
							FTUE.Instance.SaveCurrentFTUEStage();
							NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_14"), InfoBubble.eCallOfAction.None,
							                                      () =>
							                                      {
							                                          NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"), GetTextById("ftue_npc_15"), InfoBubble.eCallOfAction.None,
							                                                                                () =>
							                                                                                {
																												MenuControllerObject.ShowMenuScreen("MapScreen");
							                                              
							                                                                                });
							                                      });
						}

                    	MenuControllerObject.UserDataScreenObject.UpdateScreen();
			
                    	RefreshScreen();
				}
                else
                {
                    if(UISFXHelper.uiSfxDict.Count > 0)
                    {
                        AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
                    }
                    GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
                                           (string status2) => 
                                           {
                        if(UISFXHelper.uiSfxDict.Count > 0)
                        {
                            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
                        }
                        CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
                        CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HEALTH_UPGRADE;
                        MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
                        MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
					
                    },false); 
				}
		}
	
		/// <summary>
		/// Selecting the radio button runs LightDamageUpgradeClick through its delegate.
		/// </summary>
		private void LightDamageUpgradeHolderClick(IUIObject obj)
		{
				m_lightDamageUpgradeButton.Value = true;
		}
	
		/// <summary>
		/// Posts a view event, plays the tap sound, records LightDamage as the default part and
		/// draws its panel.
		/// </summary>
		private void LightDamageUpgradeClick(IUIObject obj)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","light_damage_upgrade", "view", 0);
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				
				m_defaultUpgrade = eUpgradeType.LightDamage;
				ShowLightDamageUpgrade();
		}
	
		/// <summary>
		/// Same four states as the health panel. FTUE handling here follows UPGRADE_LA_STAGE, and
		/// in the buy state it also locks the panel during the health stage.
		/// </summary>
		private void ShowLightDamageUpgrade()
		{
				HideAllUpgradeDetail();
			
				// Stage shown is the next one, clamped to MAX_UPGRADE; the name keys use the enum
				// name, e.g. LightDamage_part_name.
				m_stStage.Text 				= string.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + 1, 0, UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)); 
				m_stUpgradeName.Text 		= GetTextById(eUpgradeType.LightDamage + "_part_name");
				m_stUpgradeDesc.Text 		= GetTextById(eUpgradeType.LightDamage + "_part_description");
				
				m_robotParts.Find("upgrade_light_damage").gameObject.SetActive(true);
				
				// Maxed light damage shows the installed label and returns before the panel is
				// activated.
				if(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.LightDamage.MAX_UPGRADE)
				{
						m_stLightDamageUpgradeStatus.Text = GetTextById(text_id_complete);
						return;
				}
				
				m_lightDamageUpgradeDetail.SetActive(true);
				// Current value, the Color.green string and the step that the next stage adds.
				m_stLightDamage.Text  		= UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradedValue.ToString() + Color.green + " +" +
											  		UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.UpgradeValue.ToString();
				
				if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.LightDamage))
				{ 
						m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_lightDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
						m_lightDamageUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(LightAttackUpgradeInstallClick);
						m_upgradingText.Status("Completed");
					
						// During the FTUE light attack stage the deliver arrow points at the
						// install button.
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
						{
								m_deliverArrow.SetActive(true);
						}
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.LightDamage))
				{
						m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
						m_lightDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						// Skip price from the remaining duration, grouped by ###,###.
						m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
								"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.LightDamage)).ToString("###,###");
						m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(LightAttackUpgradeFinishClick);
						TimeCountDown countdown = m_lightDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
						countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration;
						countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.LightDamage);
						countdown.UpdateScreen = this;
						m_upgradingText.Status("SetActiveTrue");
					
						// The deliver arrow also marks the running delivery during the light
						// attack stage.
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
						{
								m_deliverArrow.SetActive(true);
						}
				}
				else
				{
						// XP key uses the enum name in lower case, which has no underscore, e.g.
						// <robot>_lightdamage_2, unlike the light_damage segments in widget paths.
						string dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + 1);
						m_lightDamageUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration);
						m_lightDamageUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold.ToString("###,###,###");
						// instantBuy holds the gold price_button, and instantBuyButton holds the
						// gem button.
						UIButton instantBuy = m_lightDamageUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>();
						instantBuy.SetValueChangedDelegate(LightDamageBuyClick);
						m_lightDamageUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gems.ToString("###,###,###");
						UIButton instantBuyButton = m_lightDamageUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>();
						instantBuyButton.SetValueChangedDelegate(LightDamageInstantBuyClick);
						m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
						m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_lightDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						
						MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(dataId));
						m_upgradingText.Status("SetActiveFalse");
					
						// During the light attack stage the build arrow shows and the gem button
						// is locked. During the health stage both buttons are locked and the
						// select-health arrow and health card steer the player back to health.
						if(FTUE.Instance.IsFTUEComplete == false)
						{
							if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
							{
							    m_buildArrow.SetActive(true);
								instantBuyButton.controlIsEnabled = false;
							}
							else if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_HEALTH_STAGE)
							{
								instantBuy.controlIsEnabled = false;
								instantBuyButton.controlIsEnabled = false;
					            m_selectHealthArrow.SetActive(true);
							    m_healthUpgradeHolder.controlIsEnabled = true;
							}
						}
				}
		}
	
		/// <summary>
		/// Installs the delivered light damage upgrade. During the FTUE light attack stage it hides
		/// both arrows and advances and saves the stage as UPGRADE_HEALTH_STAGE, the stage whose
		/// locks CallFTUE and the health panel apply.
		/// </summary>
		private void LightAttackUpgradeInstallClick(IUIObject obj)
		{
				UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);
				if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
				{
						m_buildArrow.SetActive(false);
						m_deliverArrow.SetActive(false);
						FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.UPGRADE_HEALTH_STAGE;
						FTUE.Instance.SaveCurrentFTUEStage();
				}
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
			
				// RefreshScreen does not touch badges, so this badge is hidden directly.
				Utility.ChangeLayersRecursively(m_lightAttackBadge.transform, "HideGUI");
		}
	
		/// <summary>
		/// Gem purchase of light damage; same balance check and shop popup flow as the other gem
		/// purchases, tagged with LA_UPGRADE.
		/// </summary>
		private void LightDamageInstantBuyClick(IUIObject obj)
		{
				int gold = 0;
				int gems = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gems;
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						LightAttackUpgrade(gold,gems);
						// Set after LightAttackUpgrade returns, so it replaces the status set by
						// its refreshes.
						m_upgradingText.Status("SetActiveFalse");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.LA_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
								
						},false); 
				}
		}
	
		/// <summary>
		/// Gold purchase of light damage; checks the gold balance and falls back to the gold shop
		/// tab on a shortfall.
		/// </summary>
		private void LightDamageBuyClick(IUIObject obj)
		{
				int gold = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.Price.Gold;
				int gems = 0;
				
				if(UserData.Instance.BalanceCurrency.Gold >= gold)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						LightAttackUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),GetTextById("buy_missing_gold_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.LA_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
						},false); 
				}
		}
	
		/// <summary>
		/// Same two routes as HealthUpgrade, chosen by gold &gt; 0: BuyUpgrade with a scheduled
		/// notification, or InstallUpgrade at once. During the light attack stage the gold route
		/// swaps the build arrow for the deliver arrow.
		/// </summary>
		private void LightAttackUpgrade(int gold, int gems)
		{
				string dataId;
				if(gold > 0)
				{
						UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.LightDamage);
						DateTime notificationTime = DateTime.Now.AddSeconds((double)UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration);
						string notificationMessage = MenuBaseScreen.GetTextByTextID("robo_finished_upgrading");
						CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete, 
						                                                         notificationMessage, notificationTime, 
						                                                         "ironkill_notification_sound", 1, 
						                                                         "noimage", true);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","light_damage_upgrade", "bought_via_gold", 0);

						GoldSpendBuyTracking(gold);
						// The gold route keys XP to the stage after BuyUpgrade plus one, e.g.
						// <robot>_lightdamage_3 when the stage reads 2.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" +(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage + 1).ToString();
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
						{
								m_buildArrow.SetActive(false);
								m_deliverArrow.SetActive(true);
						}
				}
				else
				{
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","light_damage_upgrade", "bought_via_gems", 0);
						GemSpendBuyTracking(gems);
						// The gem route keys XP to the stage read after InstallUpgrade, without
						// adding one.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.LightDamage.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStage.ToString();
				}

				UserData.Instance.BalanceCurrency.SubtractGold(gold);
				UserData.Instance.BalanceCurrency.SubtractGems(gems);
			
				// Finish panel prepared with the full delivery duration; the refreshes below
				// redraw it from robot state.
				m_lightDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_lightDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
						"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration).ToString("###,###");
				m_lightDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(LightAttackUpgradeFinishClick);
				TimeCountDown countdown = m_lightDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradeStaticData.DeliveryDuration;
				countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.LightDamage);
				countdown.UpdateScreen = this;
			
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
				// AddCurrentXP returns true when the grant causes a level up, which opens
				// LevelUpPopup between the two refreshes.
				if(XPManager.Instance.AddCurrentXP(dataId, true))
				{
						 MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				}
						
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
		}
	
		/// <summary>
		/// Skips the remaining light damage delivery for gems, priced at tap time from
		/// GetUpgradeCurrentDuration. During the light attack stage a successful skip advances FTUE
		/// to the health stage like the install handler.
		/// </summary>
		private void LightAttackUpgradeFinishClick(IUIObject obj)
		{
				int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.LightDamage));
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.LightDamage);					
						UserData.Instance.BalanceCurrency.SubtractGems(gems);
						GemSpendSkipTracking(gems);
						// The user data screen is updated before the FTUE stage changes;
						// RefreshScreen then redraws with the new stage.
						MenuControllerObject.UserDataScreenObject.UpdateScreen();
						
						if(FTUE.Instance.IsFTUEComplete == false && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.UPGRADE_LA_STAGE)
						{
								m_buildArrow.SetActive(false);
								m_deliverArrow.SetActive(false);
								FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.UPGRADE_HEALTH_STAGE;
								FTUE.Instance.SaveCurrentFTUEStage();
						}
								RefreshScreen();
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
								CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.LA_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
	
		/// <summary>
		/// Selecting the radio button runs HeavyDamageUpgradeClick through its delegate.
		/// </summary>
		private void HeavyDamageUpgradeHolderClick(IUIObject obj)
		{
				m_heavyDamageUpgradeButton.Value = true;
		}
	
		/// <summary>
		/// Posts a view event, plays the tap sound, records HeavyDamage as the default part and
		/// draws its panel.
		/// </summary>
		private void HeavyDamageUpgradeClick(IUIObject obj)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","heavy_damage_upgrade", "view", 0);
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				m_defaultUpgrade = eUpgradeType.HeavyDamage;
				ShowHeavyDamageUpgrade();
		}
	
		/// <summary>
		/// Same four states as the other part panels, with no FTUE arrows or locks for heavy
		/// damage.
		/// </summary>
		private void ShowHeavyDamageUpgrade()
		{
				HideAllUpgradeDetail();
			
				// Next stage clamped to MAX_UPGRADE; keys such as HeavyDamage_part_name come from
				// the enum name.
				m_stStage.Text 				= string.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + 1, 0, UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)); 
				m_stUpgradeName.Text 		= GetTextById(eUpgradeType.HeavyDamage + "_part_name");
				m_stUpgradeDesc.Text 		= GetTextById(eUpgradeType.HeavyDamage + "_part_description");
				
				m_robotParts.Find("upgrade_heavy_damage").gameObject.SetActive(true);
				
				// A maxed part shows the installed label and leaves the panel hidden.
				if(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.HeavyDamage.MAX_UPGRADE)
				{
						m_stHeavyDamageUpgradeStatus.Text = GetTextById(text_id_complete);
						return;
				}
				
				m_heavyDamageUpgradeDetail.SetActive(true);
				m_stHeavyDamage.Text  		= UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradedValue.ToString() + Color.green + " +" +
											  UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.UpgradeValue.ToString();
				
				// Install pending: only the install child shows, wired to the heavy attack install
				// handler.
				if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.HeavyDamage))
				{ 
						m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_heavyDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
						m_heavyDamageUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyAttackUpgradeInstallClick);
						m_upgradingText.Status("Completed");
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.HeavyDamage))
				{
						m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
						m_heavyDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
								"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.HeavyDamage)).ToString("###,###");
						m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyAttackUpgradeFinishClick);
						TimeCountDown countdown = m_heavyDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
						countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration;
						countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.HeavyDamage);
						countdown.UpdateScreen = this;
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						// XP key example: <robot>_heavydamage_4 when the stage is 3.
						string dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + 1);
						m_heavyDamageUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration);
						m_heavyDamageUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold.ToString("###,###,###");
						m_heavyDamageUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyDamageBuyClick);
						m_heavyDamageUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gems.ToString("###,###,###");
						m_heavyDamageUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyDamageInstantBuyClick);
						m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
						m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_heavyDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						
						MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(dataId));
						m_upgradingText.Status("SetActiveFalse");
				}
		}
	
		/// <summary>
		/// Installs the delivered heavy damage upgrade, redraws, and hides its badge directly since
		/// RefreshScreen leaves badges alone.
		/// </summary>
		private void HeavyAttackUpgradeInstallClick(IUIObject obj)
		{
				UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
			
				Utility.ChangeLayersRecursively(m_heavyAttackBadge.transform, "HideGUI");
		}
	
		/// <summary>
		/// Gem purchase of heavy damage; on a shortfall the shop opens on the gems tab tagged with
		/// HA_UPGRADE.
		/// </summary>
		private void HeavyDamageInstantBuyClick(IUIObject obj)
		{
				int gold = 0;
				int gems = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gems;
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						HeavyAttackUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveFalse");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.HA_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
								
						},false); 
				}
		}
		
		/// <summary>
		/// Gold purchase of heavy damage; on a shortfall the shop opens on the gold tab.
		/// </summary>
		private void HeavyDamageBuyClick(IUIObject obj)
		{
				int gold = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.Price.Gold;
				int gems = 0;
				
				if(UserData.Instance.BalanceCurrency.Gold >= gold)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						HeavyAttackUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),GetTextById("buy_missing_gold_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
						CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
						CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.HA_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
						},false); 
				}
		}
	
		/// <summary>
		/// Same two routes as the other part upgrades, chosen by gold &gt; 0, without FTUE changes.
		/// </summary>
		private void HeavyAttackUpgrade(int gold, int gems)
		{
				string dataId;
				if(gold > 0)
				{
						UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.HeavyDamage);
						DateTime notificationTime = DateTime.Now.AddSeconds((double)UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration);
						string notificationMessage = MenuBaseScreen.GetTextByTextID("robo_finished_upgrading");
						CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete, 
						                                                         notificationMessage, notificationTime, 
						                                                         "ironkill_notification_sound", 1, 
						                                                         "noimage", true);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","heavy_damage_upgrade", "bought_via_gold", 0);

						GoldSpendBuyTracking(gold);

						// Gold route XP key uses the stage plus one.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage + 1).ToString();
				}
				else
				{
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","heavy_damage_upgrade", "bought_via_gems", 0);
						GemSpendBuyTracking(gems);
						// Gem route XP key uses the stage read after InstallUpgrade.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.HeavyDamage.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStage.ToString();
				}
				
				UserData.Instance.BalanceCurrency.SubtractGold(gold);
				UserData.Instance.BalanceCurrency.SubtractGems(gems);
				
				// Finish panel prepared with the full delivery duration before the redraws.
				m_heavyDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_heavyDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
						"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration).ToString("###,###");
				m_heavyDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(HeavyAttackUpgradeFinishClick);
				TimeCountDown countdown = m_heavyDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradeStaticData.DeliveryDuration;
				countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.HeavyDamage);
				countdown.UpdateScreen = this;
				
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
				// Level-up popup only when AddCurrentXP reports a level change.
				if(XPManager.Instance.AddCurrentXP(dataId, true))
				{
						 MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				}
						
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
		}
	
		/// <summary>
		/// Skips the remaining heavy damage delivery for gems priced at tap time; on a shortfall it
		/// opens the gem shop tagged as a delivery skip.
		/// </summary>
		private void HeavyAttackUpgradeFinishClick(IUIObject obj)
		{
				int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.HeavyDamage));
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"],Globals.SFXVol,false,"amtag_SFX");
						}
						
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.HeavyDamage);					
						UserData.Instance.BalanceCurrency.SubtractGems(gems);
						GemSpendSkipTracking(gems);

						MenuControllerObject.UserDataScreenObject.UpdateScreen();
						RefreshScreen();
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
								CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.HA_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
	
		/// <summary>
		/// Selecting the radio button runs CriticalHitUpgradeClick through its delegate.
		/// </summary>
		private void CriticalHitUpgradeHolderClick(IUIObject obj)
		{
				m_criticalHitUpgradeButton.Value = true;
		}
	
		/// <summary>
		/// Posts a view event, plays the tap sound, records CriticalHit as the default part and
		/// draws its panel.
		/// </summary>
		private void CriticalHitUpgradeClick(IUIObject obj)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","critical_hit_upgrade", "view", 0);
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				m_defaultUpgrade = eUpgradeType.CriticalHit;
				ShowCriticalHitUpgrade();
		}
	
		/// <summary>
		/// Same four states as the other part panels; critical hit values carry a % suffix on both
		/// the current value and the step.
		/// </summary>
		private void ShowCriticalHitUpgrade()
		{
				HideAllUpgradeDetail();
			
				// Next stage clamped to MAX_UPGRADE; keys such as CriticalHit_part_name come from
				// the enum name.
				m_stStage.Text 				= string.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage + 1, 0, UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE)); 
				m_stUpgradeName.Text 		= GetTextById(eUpgradeType.CriticalHit + "_part_name");
				m_stUpgradeDesc.Text 		= GetTextById(eUpgradeType.CriticalHit + "_part_description");
				
				m_robotParts.Find("upgrade_critical_hit").gameObject.SetActive(true);
				
				// A maxed part shows the installed label and leaves the panel hidden.
				if(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.CriticalHit.MAX_UPGRADE)
				{
						m_stCriticalHitUpgradeStatus.Text = GetTextById(text_id_complete);
						return;
				}
				
				m_criticalHitUpgradeDetail.SetActive(true);
				// E.g. 10 and 2 give "10%", the Color.green string, and " +2%".
				m_stCriticalHit.Text  		= UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradedValue.ToString() + "%" + Color.green + " +" +
											  		UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.UpgradeValue.ToString() + "%";
				
				// Install pending: install child wired to the critical hit install handler.
				if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.CriticalHit))
				{ 
						m_criticalHitUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_criticalHitUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_criticalHitUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
						m_criticalHitUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(CriticalHitUpgradeInstallClick);
						m_upgradingText.Status("Completed");
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.CriticalHit))
				{
						m_criticalHitUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_criticalHitUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
						m_criticalHitUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						m_criticalHitUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
								"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.CriticalHit)).ToString("###,###");
						m_criticalHitUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(CriticalHitUpgradeFinishClick);
						TimeCountDown countdown = m_criticalHitUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
						countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.DeliveryDuration;
						countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.CriticalHit);
						countdown.UpdateScreen = this;
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						// XP key example: <robot>_criticalhit_2 when the stage is 1.
						string dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.CriticalHit.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage + 1);
						m_criticalHitUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.DeliveryDuration);
						m_criticalHitUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold.ToString("###,###,###");
						m_criticalHitUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(CriticalHitBuyClick);
						m_criticalHitUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gems.ToString("###,###,###");
						m_criticalHitUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>().SetValueChangedDelegate(CriticalHitInstantBuyClick);
						m_criticalHitUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
						m_criticalHitUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_criticalHitUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
				
						MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(dataId));
						m_upgradingText.Status("SetActiveFalse");
				}
		}
	
		/// <summary>
		/// Installs the delivered critical hit upgrade, redraws, and hides its badge directly.
		/// </summary>
		private void CriticalHitUpgradeInstallClick(IUIObject obj)
		{
				UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.CriticalHit);
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
			
				Utility.ChangeLayersRecursively(m_criticalHitBadge.transform, "HideGUI");
		}
	
		/// <summary>
		/// Gem purchase of critical hit; on a shortfall the shop opens on the gems tab tagged with
		/// CH_UPGRADE.
		/// </summary>
		private void CriticalHitInstantBuyClick(IUIObject obj)
		{
				int gold = 0;
				int gems = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gems;
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						CriticalHitUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveFalse");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.CH_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
		
		/// <summary>
		/// Gold purchase of critical hit; on a shortfall the shop opens on the gold tab.
		/// </summary>
		private void CriticalHitBuyClick(IUIObject obj)
		{
				int gold = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.Price.Gold;
				int gems = 0;
				
				if(UserData.Instance.BalanceCurrency.Gold >= gold)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						CriticalHitUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),GetTextById("buy_missing_gold_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.CH_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
	
		/// <summary>
		/// Same two routes as the other part upgrades, chosen by gold &gt; 0.
		/// </summary>
		private void CriticalHitUpgrade(int gold, int gems)
		{
				string dataId;
				if(gold > 0)
				{
						UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.CriticalHit);
						DateTime notificationTime = DateTime.Now.AddSeconds((double)UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.DeliveryDuration);
						string notificationMessage = MenuBaseScreen.GetTextByTextID("robo_finished_upgrading");
						CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete, 
						                                                         notificationMessage, notificationTime, 
						                                                         "ironkill_notification_sound", 1, 
						                                                         "noimage", true);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","critical_hit_upgrade", "bought_via_gold", 0);

						GoldSpendBuyTracking(gold);

						// Gold route XP key uses the stage plus one.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.CriticalHit.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage + 1).ToString();
				}
				else
				{
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.CriticalHit);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","critical_hit_upgrade", "bought_via_gems", 0);

						GemSpendBuyTracking(gems);

						// Gem route XP key uses the stage read after InstallUpgrade.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.CriticalHit.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStage.ToString();
				}

				UserData.Instance.BalanceCurrency.SubtractGold(gold);
				UserData.Instance.BalanceCurrency.SubtractGems(gems);
				
				// Finish panel prepared with the full delivery duration before the redraws.
				m_criticalHitUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_criticalHitUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_criticalHitUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
						"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.DeliveryDuration).ToString("###,###");
				m_criticalHitUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(CriticalHitUpgradeFinishClick);
				TimeCountDown countdown = m_criticalHitUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradeStaticData.DeliveryDuration;
				countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.CriticalHit);
				countdown.UpdateScreen = this;
				
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
				// Level-up popup only when AddCurrentXP reports a level change.
				if(XPManager.Instance.AddCurrentXP(dataId, true))
				{
						 MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				}
						
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
		}
	
		/// <summary>
		/// Skips the remaining critical hit delivery for gems priced at tap time; on a shortfall it
		/// opens the gem shop tagged as a delivery skip.
		/// </summary>
		private void CriticalHitUpgradeFinishClick(IUIObject obj)
		{
				int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.CriticalHit));
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"],Globals.SFXVol,false,"amtag_SFX");
						}
						
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.CriticalHit);					
						UserData.Instance.BalanceCurrency.SubtractGems(gems);
						GemSpendSkipTracking(gems);

						MenuControllerObject.UserDataScreenObject.UpdateScreen();
						RefreshScreen();
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
								CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.CH_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
	
		/// <summary>
		/// Selecting the radio button runs SpeedUpgradeClick through its delegate.
		/// </summary>
		private void SpeedUpgradeHolderClick(IUIObject obj)
		{
				m_speedUpgradeButton.Value = true; 
		}
	
		/// <summary>
		/// Posts a view event, plays the tap sound, records Speed as the default part and draws its
		/// panel.
		/// </summary>
		private void SpeedUpgradeClick(IUIObject obj)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","speed_upgrade", "view", 0);
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				m_defaultUpgrade = eUpgradeType.Speed;
				ShowSpeedUpgrade();
		}
	
		/// <summary>
		/// Same four states as the other part panels. CallFTUE may already have locked this panel's
		/// two buy buttons during the health stage; drawing the panel does not enable them again.
		/// </summary>
		private void ShowSpeedUpgrade()
		{
				HideAllUpgradeDetail();
			
				// Next stage clamped to MAX_UPGRADE; keys such as Speed_part_name come from the
				// enum name.
				m_stStage.Text 				= string.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage + 1, 0, UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE)); 
				m_stUpgradeName.Text 		= GetTextById(eUpgradeType.Speed + "_part_name");
				m_stUpgradeDesc.Text 		= GetTextById(eUpgradeType.Speed + "_part_description");
				
				m_robotParts.Find("upgrade_speed").gameObject.SetActive(true);
				
				// A maxed part shows the installed label and leaves the panel hidden.
				if(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.Speed.MAX_UPGRADE)
				{
						m_stSpeedUpgradeStatus.Text = GetTextById(text_id_complete);
						return;
				}
				
				m_speedUpgradeDetail.SetActive(true);
				m_stSpeed.Text  			= UserData.Instance.SelectedRobot.Stats.Speed.UpgradedValue.ToString() + Color.green + " +" +
											  UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.UpgradeValue.ToString();
				
				// Install pending: install child wired to the speed install handler.
				if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.Speed))
				{ 
						m_speedUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_speedUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_speedUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
						m_speedUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(SpeedUpgradeInstallClick);
						m_upgradingText.Status("Completed");
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.Speed))
				{
						m_speedUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_speedUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
						m_speedUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						m_speedUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
								"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.Speed)).ToString("###,###");
						m_speedUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(SpeedUpgradeFinishClick);
						TimeCountDown countdown = m_speedUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
						countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.DeliveryDuration;
						countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.Speed);
						countdown.UpdateScreen = this;
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						// XP key example: <robot>_speed_5 when the stage is 4.
						string dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Speed.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage + 1);
						m_speedUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.DeliveryDuration);
						m_speedUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold.ToString("###,###,###");
						m_speedUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(SpeedBuyClick);
						m_speedUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gems.ToString("###,###,###");
						m_speedUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>().SetValueChangedDelegate(SpeedInstantBuyClick);
						m_speedUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
						m_speedUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_speedUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						
						MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(dataId));
						m_upgradingText.Status("SetActiveFalse");
				}
		}
	
		/// <summary>
		/// Installs the delivered speed upgrade, redraws, and hides its badge directly.
		/// </summary>
		private void SpeedUpgradeInstallClick(IUIObject obj)
		{
				UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Speed);
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
			
				Utility.ChangeLayersRecursively(m_speedBadge.transform, "HideGUI");
		}
	
		/// <summary>
		/// Gem purchase of speed; on a shortfall the shop opens on the gems tab tagged with
		/// SPEED_UPGRADE.
		/// </summary>
		private void SpeedInstantBuyClick(IUIObject obj)
		{
				int gold = 0;
				int gems = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gems;
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						SpeedUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveFalse");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
							CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
							CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.SPEED_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
						},false); 
				}
		}
	
		/// <summary>
		/// Gold purchase of speed; on a shortfall the shop opens on the gold tab.
		/// </summary>
		private void SpeedBuyClick(IUIObject obj)
		{
				int gold = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.Price.Gold;
				int gems = 0;
				
				if(UserData.Instance.BalanceCurrency.Gold >= gold)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						SpeedUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),GetTextById("buy_missing_gold_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2 = CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
								CustomAnalytics.PURCHASE_REASON_ST3 = CustomAnalytics.SPEED_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
						},false); 
				}
		}
	
		/// <summary>
		/// Same two routes as the other part upgrades, chosen by gold &gt; 0.
		/// </summary>
		private void SpeedUpgrade(int gold, int gems)
		{
				string dataId;
				if(gold > 0)
				{
						UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.Speed);
						DateTime notificationTime = DateTime.Now.AddSeconds((double)UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.DeliveryDuration);
						string notificationMessage = MenuBaseScreen.GetTextByTextID("robo_finished_upgrading");
						CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete, 
						                                                         notificationMessage, notificationTime, 
						                                                         "ironkill_notification_sound", 1, 
						                                                         "noimage", true);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","speed_upgrade", "bought_via_gold", 0);
						GoldSpendBuyTracking(gold);
						// Gold route XP key uses the stage plus one.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Speed.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage + 1).ToString();
				}
				else
				{
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Speed);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","speed_upgrade", "bought_via_gems", 0);
						GemSpendBuyTracking(gems);
						// Gem route XP key uses the stage read after InstallUpgrade.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.Speed.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStage.ToString();
				}
			
				UserData.Instance.BalanceCurrency.SubtractGold(gold);
				UserData.Instance.BalanceCurrency.SubtractGems(gems);
				
				// Finish panel prepared with the full delivery duration before the redraws.
				m_speedUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_speedUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_speedUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
						"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.DeliveryDuration).ToString("###,###");
				m_speedUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(SpeedUpgradeFinishClick);
				TimeCountDown countdown = m_speedUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.Speed.UpgradeStaticData.DeliveryDuration;
				countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.Speed);
				countdown.UpdateScreen = this;
				
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
				// Level-up popup only when AddCurrentXP reports a level change.
				if(XPManager.Instance.AddCurrentXP(dataId, true))
				{
						 MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				}
						
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
		}
	
		/// <summary>
		/// Skips the remaining speed delivery for gems priced at tap time; on a shortfall it opens
		/// the gem shop tagged as a delivery skip.
		/// </summary>
		private void SpeedUpgradeFinishClick(IUIObject obj)
		{
				int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.Speed));
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"],Globals.SFXVol,false,"amtag_SFX");
						}
						
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.Speed);					
						UserData.Instance.BalanceCurrency.SubtractGems(gems);
						GemSpendSkipTracking(gems);

						MenuControllerObject.UserDataScreenObject.UpdateScreen();
						RefreshScreen();
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.SPEED_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
	
		/// <summary>
		/// Selecting the radio button runs RevengeDamageUpgradeClick through its delegate.
		/// </summary>
		private void RevengeDamageUpgradeHolderClick(IUIObject obj)
		{
				m_revengeDamageUpgradeButton.Value = true;
		}
	
		/// <summary>
		/// Posts a view event, plays the tap sound, records RevengeDamage as the default part and
		/// draws its panel.
		/// </summary>
		private void RevengeDamageUpgradeClick(IUIObject obj)
		{
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","revenge_damage_upgrade", "view", 0);
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				m_defaultUpgrade = eUpgradeType.RevengeDamage;
				ShowRevengeDamageUpgrade();
		}
	
		/// <summary>
		/// Same four states as the other part panels, with no FTUE handling.
		/// </summary>
		private void ShowRevengeDamageUpgrade()
		{
				HideAllUpgradeDetail();
			
				// Next stage clamped to MAX_UPGRADE; keys such as RevengeDamage_part_name come
				// from the enum name.
				m_stStage.Text 				= string.Format(GetTextById("upgrade_stage"), Mathf.Clamp(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage + 1, 0, UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE)); 
				m_stUpgradeName.Text 		= GetTextById(eUpgradeType.RevengeDamage + "_part_name");
				m_stUpgradeDesc.Text 		= GetTextById(eUpgradeType.RevengeDamage + "_part_description");
				
				m_robotParts.Find("upgrade_revenge_damage").gameObject.SetActive(true);
				
				// A maxed part shows the installed label and leaves the panel hidden.
				if(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage >= UserData.Instance.SelectedRobot.Stats.RevengeDamage.MAX_UPGRADE)
				{
						m_stRevengeDamageUpgradeStatus.Text = GetTextById(text_id_complete);
						return;
				}
				
				m_revengeDamageUpgradeDetail.SetActive(true);
				m_stRevengeDamage.Text  	= UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradedValue.ToString() + Color.green + " +" +
											  UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.UpgradeValue.ToString();
				
				// Install pending: install child wired to the revenge damage install handler.
				if(UserData.Instance.SelectedRobot.IsUpgradeInstallPending(eUpgradeType.RevengeDamage))
				{ 
						m_revengeDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_revengeDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_revengeDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(true);
						m_revengeDamageUpgradeDetail.transform.Find("install/install_button").GetComponent<UIButton>().SetValueChangedDelegate(RevengeDamageUpgradeInstallClick);
						m_upgradingText.Status("Completed");
				}
				else if(UserData.Instance.SelectedRobot.IsUpgradeDeliveryPending(eUpgradeType.RevengeDamage))
				{
						m_revengeDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
						m_revengeDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
						m_revengeDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						m_revengeDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
								"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.RevengeDamage)).ToString("###,###");
						m_revengeDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(RevengeDamageUpgradeFinishClick);
						TimeCountDown countdown = m_revengeDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
						countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.DeliveryDuration;
						countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.RevengeDamage);
						countdown.UpdateScreen = this;
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						// XP key example: <robot>_revengedamage_1 when the stage is 0.
						string dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.RevengeDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage + 1);
						m_revengeDamageUpgradeDetail.transform.Find("buy/delivery_time").GetComponent<SpriteText>().Text = Utility.FormatTimeEx(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.DeliveryDuration);
						m_revengeDamageUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = "∞ " + UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold.ToString("###,###,###");
						m_revengeDamageUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(RevengeDamageBuyClick);
						m_revengeDamageUpgradeDetail.transform.Find("buy/instant_price_button/price_val").GetComponent<SpriteText>().Text = "‰ " + UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gems.ToString("###,###,###");
						m_revengeDamageUpgradeDetail.transform.Find("buy/instant_price_button").GetComponent<UIButton>().SetValueChangedDelegate(RevengeDamageInstantBuyClick);
						m_revengeDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
						m_revengeDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(false);
						m_revengeDamageUpgradeDetail.transform.Find("install").gameObject.SetActive(false);
						
						MenuControllerObject.UserDataScreenObject.UpdateProjectedXPBar(XPManager.Instance.ProjectedXP(dataId));
						m_upgradingText.Status("SetActiveFalse");
				}
		}
	
		/// <summary>
		/// Installs the delivered revenge damage upgrade, redraws, and hides its badge directly.
		/// </summary>
		private void RevengeDamageUpgradeInstallClick(IUIObject obj)
		{
				UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.RevengeDamage);
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
			
				Utility.ChangeLayersRecursively(m_revengeDamageBadge.transform, "HideGUI");
		}
	
		/// <summary>
		/// Gem purchase of revenge damage; on a shortfall the shop opens on the gems tab tagged
		/// with RD_UPGRADE.
		/// </summary>
		private void RevengeDamageInstantBuyClick(IUIObject obj)
		{
				int gold = 0;
				int gems = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gems;
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						RevengeDamageUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveFalse");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.RD_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
								
						},false); 
				}
		}
	
		/// <summary>
		/// Gold purchase of revenge damage; on a shortfall the shop opens on the gold tab.
		/// </summary>
		private void RevengeDamageBuyClick(IUIObject obj)
		{
				int gold = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.Price.Gold;
				int gems = 0;
				
				if(UserData.Instance.BalanceCurrency.Gold >= gold)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						RevengeDamageUpgrade(gold,gems);
						m_upgradingText.Status("SetActiveTrue");
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
					
						GenericPopup.ShowPopup(GetTextById("not_enough_gold_title"),GetTextById("buy_missing_gold_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GOLD;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.RD_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GOLD;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
								
						},false); 
				}
		}
	
		/// <summary>
		/// Same two routes as the other part upgrades, chosen by gold &gt; 0.
		/// </summary>
		private void RevengeDamageUpgrade(int gold, int gems)
		{
				string dataId;
				if(gold > 0)
				{
						UserData.Instance.SelectedRobot.BuyUpgrade(eUpgradeType.RevengeDamage);
						DateTime notificationTime = DateTime.Now.AddSeconds((double)UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.DeliveryDuration);
						string notificationMessage = MenuBaseScreen.GetTextByTextID("robo_finished_upgrading");
						CustomLocalNotificationManager.ScheduleLocalNotification(CustomLocalNotificationManager.eNotificationIds.upgrade_complete, 
						                                                         notificationMessage, notificationTime, 
						                                                         "ironkill_notification_sound", 1, 
						                                                         "noimage", true);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","revenge_damage_upgrade", "bought_via_gold", 0);

						GoldSpendBuyTracking(gold);

						// Gold route XP key uses the stage plus one.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.RevengeDamage.ToString().ToLower() + "_" + (UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage + 1).ToString();
				}
				else
				{
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.RevengeDamage);
						CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","revenge_damage_upgrade", "bought_via_gems", 0);
						GemSpendBuyTracking(gems);
						// Gem route XP key uses the stage read after InstallUpgrade.
						dataId = UserData.Instance.SelectedRobot.StateManagerDataName + "_" + eUpgradeType.RevengeDamage.ToString().ToLower() + "_" + UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStage.ToString();
				}
				
				UserData.Instance.BalanceCurrency.SubtractGold(gold);
				UserData.Instance.BalanceCurrency.SubtractGems(gems);
				
				// Finish panel prepared with the full delivery duration before the redraws.
				m_revengeDamageUpgradeDetail.transform.Find("buy").gameObject.SetActive(false);
				m_revengeDamageUpgradeDetail.transform.Find("finish").gameObject.SetActive(true);
				m_revengeDamageUpgradeDetail.transform.Find("finish/finish_now_button/finish_now_val").GetComponent<SpriteText>().Text = 
						"‰ " + Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.DeliveryDuration).ToString("###,###");
				m_revengeDamageUpgradeDetail.transform.Find("finish/finish_now_button").GetComponent<UIButton>().SetValueChangedDelegate(RevengeDamageUpgradeFinishClick);
				TimeCountDown countdown = m_revengeDamageUpgradeDetail.transform.Find("finish/count_down_time").GetComponent<TimeCountDown>();
				countdown.MaxDuration = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradeStaticData.DeliveryDuration;
				countdown.TargetTime = UserData.Instance.SelectedRobot.GetUpgradeDeliveryTime(eUpgradeType.RevengeDamage);
				countdown.UpdateScreen = this;
				
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
				// Level-up popup only when AddCurrentXP reports a level change.
				if(XPManager.Instance.AddCurrentXP(dataId, true))
				{
						 MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				}
						
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
		}
	
		/// <summary>
		/// Skips the remaining revenge damage delivery for gems priced at tap time; on a shortfall
		/// it opens the gem shop tagged as a delivery skip.
		/// </summary>
		private void RevengeDamageUpgradeFinishClick(IUIObject obj)
		{
				int gems = Utility.ConvertTimeToGems(UserData.Instance.SelectedRobot.GetUpgradeCurrentDuration(eUpgradeType.RevengeDamage));
				
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_UPGRADE_FINISH"],Globals.SFXVol,false,"amtag_SFX");
						}
						
						UserData.Instance.SelectedRobot.InstallUpgrade(eUpgradeType.RevengeDamage);					
						UserData.Instance.BalanceCurrency.SubtractGems(gems);
						GemSpendSkipTracking(gems);

						MenuControllerObject.UserDataScreenObject.UpdateScreen();
						RefreshScreen();
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
											   (string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_SKIP_UPGRADE_DELIVERY;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.RD_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
	
		/// <summary>
		/// Shows a help bubble with the rating info text at the tapped object's position, with no
		/// title.
		/// </summary>
		private void RatingInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
										string.Empty, GetTextById("rating_info"),4.0f);
		}
	
		/// <summary>
		/// Shows a help bubble with the generation info text at the tapped object's position, with
		/// no title.
		/// </summary>
		private void GenerationInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
										string.Empty, GetTextById("generation_info"),4.0f);
		}
	
		/// <summary>
		/// Help bubble titled by the text id text_id_faction plus the robot's Faction string, e.g.
		/// faction_ followed by that name, with the shared faction info text as body.
		/// </summary>
		private void FactionInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
										GetTextById(text_id_faction + UserData.Instance.SelectedRobot.Faction), GetTextById("faction_info"),4.0f);
		}
	
		/// <summary>
		/// The stat info bubbles pass 4.2f as the last argument, where the rating, generation,
		/// faction and ability bubbles pass 4.0f.
		/// </summary>
		private void HealthInfoClick(IUIObject obj)
		{
		if(UISFXHelper.uiSfxDict.Count > 0)
		{
		    AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
		}
			HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
                                  string.Empty, GetTextById("health_info"),4.2f);
		}
	
		/// <summary>
		/// Light damage info bubble anchored at the tapped button.
		/// </summary>
		private void LightDamageInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
										string.Empty, GetTextById("light_damage_info"),4.2f);
		}
	
		/// <summary>
		/// Heavy damage info bubble anchored at the tapped button.
		/// </summary>
		private void HeavyDamageInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
										string.Empty, GetTextById("heavy_damage_info"),4.2f);
		}
	
		/// <summary>
		/// Critical hit info bubble anchored at the tapped button.
		/// </summary>
		private void CriticalHitInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter,
										string.Empty, GetTextById("critical_hit_info"),4.2f);
		}
	
		/// <summary>
		/// Speed info bubble anchored at the tapped button.
		/// </summary>
		private void SpeedInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
										string.Empty, GetTextById("speed_info"),4.2f);
		}
	
		/// <summary>
		/// Revenge damage info bubble anchored at the tapped button.
		/// </summary>
		private void RevengeDamageInfoClick(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
										string.Empty, GetTextById("revenge_damage_info"),4.2f);
		}
	
		/// <summary>
		/// Parts tab selected: shows the parts list, redraws badges, then refreshes, which reopens
		/// m_defaultUpgrade.
		/// </summary>
		private void PartsUpgradeClick(IUIObject obj)
		{
				m_partList.SetActive(true);
				m_fullList.SetActive(false);
				ShowBadge();
				RefreshScreen();
		}
	
		/// <summary>
		/// Full tab selected: shows the full list and refreshes. RefreshScreen clears the center
		/// texts and panels, so they are filled only after it returns. A robot that is not yet
		/// fully upgraded gets stat previews and a gem price; otherwise only the installed label
		/// appears.
		/// </summary>
		private void FullUpgradeClick(IUIObject obj)
		{
				m_fullList.SetActive(true);
				m_partList.SetActive(false);
				RefreshScreen();
				
				// The upgrade_stage format receives the literal ALL in place of a stage number.
				m_stStage.Text 				= string.Format(GetTextById("upgrade_stage"), "ALL"); 
				m_stUpgradeName.Text 		= GetTextById("all_upgrade_part");
				m_stUpgradeDesc.Text 		= GetTextById("all_upgrade_part_description");
				
				m_robotParts.Find("upgrade_allparts").gameObject.SetActive(true);
				
				if(UserData.Instance.SelectedRobot.IsFullyUpgraded == false)
				{
						m_fullUpgradeDetail.SetActive(true);
						// Each stat shows the current value, the Color.green string and
						// FullUpgradeDiffValue, the amount the full upgrade adds; critical hit
						// again carries % on both numbers.
						m_stHealth.Text  			    = UserData.Instance.SelectedRobot.Stats.Health.UpgradedValue.ToString() + Color.green + " +" 
								+ UserData.Instance.SelectedRobot.Stats.Health.FullUpgradeDiffValue.ToString();
						m_stLightDamage.Text  		    = UserData.Instance.SelectedRobot.Stats.LightDamage.UpgradedValue.ToString() + Color.green + " +"
								+  UserData.Instance.SelectedRobot.Stats.LightDamage.FullUpgradeDiffValue.ToString();
						m_stHeavyDamage.Text  		    = UserData.Instance.SelectedRobot.Stats.HeavyDamage.UpgradedValue.ToString() + Color.green + " +"
								+ UserData.Instance.SelectedRobot.Stats.HeavyDamage.FullUpgradeDiffValue.ToString();
						m_stCriticalHit.Text 		    = UserData.Instance.SelectedRobot.Stats.CriticalHit.UpgradedValue.ToString() + "%" + Color.green + " +"
								+ UserData.Instance.SelectedRobot.Stats.CriticalHit.FullUpgradeDiffValue.ToString() + "%";
						m_stSpeed.Text  			    = UserData.Instance.SelectedRobot.Stats.Speed.UpgradedValue.ToString() + Color.green + " +"
								+ UserData.Instance.SelectedRobot.Stats.Speed.FullUpgradeDiffValue.ToString();
						m_stRevengeDamage.Text  	    = UserData.Instance.SelectedRobot.Stats.RevengeDamage.UpgradedValue.ToString() +  Color.green + " +"
								+ UserData.Instance.SelectedRobot.Stats.RevengeDamage.FullUpgradeDiffValue.ToString();
						// The full upgrade price is shown with the same glyph as gem prices and
						// grouped by ###,###,###.
						m_fullUpgradeDetail.transform.Find("buy/price_button/price_val").GetComponent<SpriteText>().Text = 
								"‰ " + UserData.Instance.SelectedRobot.FullyUpgradePrice.ToString("###,###,###");
						m_fullUpgradeDetail.transform.Find("buy/price_button").GetComponent<UIButton>().SetValueChangedDelegate(FullUpgradeBuyClick);
						m_fullUpgradeDetail.transform.Find("buy").gameObject.SetActive(true);
				}
				else
				{
						m_stFullUpgradeStatus.Text = GetTextById(text_id_complete);
				}
		}
	
		/// <summary>
		/// Buys every remaining stage for FullyUpgradePrice gems when the balance covers it, then
		/// writes the installed label. The label is written after FullUpgrade returns because its
		/// RefreshScreen clears every status text. On a shortfall it opens the gem shop tagged with
		/// FULL_UPGRADE.
		/// </summary>
		private void FullUpgradeBuyClick(IUIObject obj)
		{
				int gems = UserData.Instance.SelectedRobot.FullyUpgradePrice;
			
				if(UserData.Instance.BalanceCurrency.Gems >= gems)
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
						}
						FullUpgrade(gems);
						m_stFullUpgradeStatus.Text = GetTextById(text_id_complete);
				}
				else
				{
						if(UISFXHelper.uiSfxDict.Count > 0)
						{
								AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_NOT_ENOUGH_RESOURCES"],Globals.SFXVol,false,"amtag_SFX");
						}
						GenericPopup.ShowPopup(GetTextById("not_enough_gems_title"),GetTextById("buy_missing_gems_msg"),string.Empty, GetTextById("enter_shop_text"), GenericPopup.PopupType.Confirm, 
												(string status2) => 
						{
								if(UISFXHelper.uiSfxDict.Count > 0)
								{
										AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_MENU"],Globals.SFXVol,false,"amtag_SFX");
								}
								CustomAnalytics.PURCHASE_REASON_ST2	= CustomAnalytics.PURCHASE_REASON_BUY_UPGRADE_VIA_GEMS;
								CustomAnalytics.PURCHASE_REASON_ST3	= CustomAnalytics.FULL_UPGRADE;
								MenuControllerObject.ShopScreen.DefaultTab = eShopScreenTab.GEMS;
								MenuControllerObject.ShowPopupScreen("ShopPopupScreen");
							
						},false); 
				}
		}
	
		/// <summary>
		/// XP for the full upgrade is granted before the robot's FullUpgrade runs, and the level-up
		/// result is held in lvlUp so the popup appears only after the currency is taken and the
		/// panel hidden. The screen then redraws and a final analytics event records the purchase.
		/// </summary>
		private void FullUpgrade(int gems)
		{
				bool lvlUp = false;
				if(XPManager.Instance.AddXPFullyUpgradedRobot(UserData.Instance.SelectedRobotName))
				{
						lvlUp = true;
				}
			
				UserData.Instance.SelectedRobot.FullUpgrade();		
				// Gems come off the balance only after FullUpgrade has run on the robot.
				UserData.Instance.BalanceCurrency.SubtractGems(gems);
				CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("gem_spend_v2", "buy", "upgrade_full", gems);
				m_fullUpgradeDetail.SetActive(false);
				
				if(lvlUp)
				{
						MenuControllerObject.ShowMiniPopupScreen("LevelUpPopup");
				}
				
				MenuControllerObject.UserDataScreenObject.UpdateScreen();
				RefreshScreen();
				CustomAnalytics.PostCustomEvent_ST1_ST2_ST3_N_V("item_tracking_v2", "upgrade","full_upgrade", "bought_via_gems", 0);
		}
	
		/// <summary>
		/// Rebuilds the common and unique ability buttons for the selected robot. Each slot's old
		/// child is destroyed and a prefab named after the ability type in lower case plus _button
		/// is loaded from menu_prefabs/abilities and parented under the slot. The slot's own
		/// UIButton carries the tap delegate.
		/// </summary>
		private void ShowRobotAbilities()
		{
				Transform common_ability = transform.Find("CR/upgrade/upgrade_panel/abilities/common");
				if(common_ability.childCount > 0)
				{
						// Unity destroys the object at the end of the frame, so during this call
						// the old child still exists; the new instance is parented after it.
						DestroyObject(common_ability.GetChild(0).gameObject);
				}
				string prefabName = UserData.Instance.SelectedRobot.CommonAbility.AbilityType.ToString().ToLower();
			
				// Resources.Load path example: an ability type named Shield would load
				// menu_prefabs/abilities/shield_button.
				GameObject abilityButton = Instantiate((GameObject)Resources.Load("menu_prefabs/abilities/" + prefabName + "_button")) as GameObject;
				abilityButton.transform.parent = common_ability;
				abilityButton.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
				abilityButton.transform.localScale = new Vector3(0.8f,0.8f,1.0f);
				// The instance's collider is disabled so taps reach the slot's UIButton, which
				// holds the delegate, instead of the instance.
				abilityButton.GetComponent<Collider>().enabled = false;

				UIButton commonAbilityButton = abilityButton.GetComponent<UIButton>();
				common_ability.GetComponent<UIButton>().SetValueChangedDelegate(CommonAbilityDelegate);
			
				Transform unique_ability = transform.Find("CR/upgrade/upgrade_panel/abilities/unique");
				if(unique_ability.childCount > 0)
				{
						DestroyObject(unique_ability.GetChild(0).gameObject);
				}
				prefabName = UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower();
				abilityButton = Instantiate((GameObject)Resources.Load("menu_prefabs/abilities/" + prefabName + "_button")) as GameObject;
				abilityButton.transform.parent = unique_ability;
				abilityButton.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
				abilityButton.transform.localScale = new Vector3(0.8f,0.8f,1.0f);
				abilityButton.GetComponent<Collider>().enabled = false;

				// Only the unique instance is kept in a field, because RefreshScreen disables it
				// when the ability is locked.
				m_uniqueAbility = abilityButton.GetComponent<UIButton>();
				unique_ability.GetComponent<UIButton>().SetValueChangedDelegate(UniqueAbilityDelegate);
		}
		
		/// <summary>
		/// Help bubble for the common ability, with title key &lt;type&gt;_name and body key
		/// &lt;type&gt;, both lower case.
		/// </summary>
		private void CommonAbilityDelegate(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
					AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomCenter, 
										GetTextById(UserData.Instance.SelectedRobot.CommonAbility.AbilityType.ToString().ToLower() + "_name"),
										GetTextById(UserData.Instance.SelectedRobot.CommonAbility.AbilityType.ToString().ToLower()), 4.0f);
		}
		
		/// <summary>
		/// Help bubble for the unique ability. A locked ability puts RatingToUnlcokUniqueAbility
		/// into the locked_ability_text format as its body; an unlocked one uses the ability's own
		/// description key.
		/// </summary>
		private void UniqueAbilityDelegate(IUIObject obj)
		{
				if(UISFXHelper.uiSfxDict.Count > 0)
				{
						AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"],Globals.SFXVol,false,"amtag_SFX");
				}
				if(UserData.Instance.SelectedRobot.UniqueAbility.Status == eAbilityStatus.Locked)
				{
						HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, 
												GetTextById(UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower() + "_name"),
												string.Format(GetTextById("locked_ability_text"),
						                              		  UserData.Instance.SelectedRobot.RatingToUnlcokUniqueAbility), 4.0f);
				}
				else
				{
						HelpBubble.ShowBubble(obj.transform.position, InfoBubble.eBubbleAlignement.BottomRight, 
												GetTextById(UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower() + "_name"),
												GetTextById(UserData.Instance.SelectedRobot.UniqueAbility.AbilityType.ToString().ToLower()), 4.0f);
				}
		}
}
