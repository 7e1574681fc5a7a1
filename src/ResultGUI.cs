/*
 * Fills Unity fight-screen cards with robot data. RobotDataFightInfo looks up its labels, images,
 * badge and energy meter once in a constructor. A Set* overload then writes the name, card image,
 * pro badge, generation, rating and faction into them from a player robot, a RobotInfo,
 * quick-fight data, a map or event index, or MapData. Opponent overloads build or take a
 * RobotInfo, return it, and keep its rating for GetRobotRating. GetFactionType reports the faction
 * parsed by the most recent setter. RobotDataFightResult does the same for a result card but
 * searches for children on every call.
 */
using UnityEngine;

public class RobotDataFightInfo
{
	/// <summary>
	/// Root of the card hierarchy, kept so that SetPic and the PvP setters can look up player_image
	/// and its level label later.
	/// </summary>
	private Transform		m_root;
	/// <summary>
	/// Rating last shown. It is zero after construction, and the opponent setters and
	/// UpdatePlayerRating change it. The SetPlayerRobotData overloads leave it unchanged.
	/// </summary>
	private float			m_robotRating;
	private EnergyMeter		m_EnergyMeter;
	/// <summary>
	/// Optional card_holder/robotname label, moved to the HideGUI layer. Each setter still writes
	/// the robot's internal name to it when it exists.
	/// </summary>
	private SpriteText 		m_robotName;
	private SpriteText		m_robotNameText;
 	private SpriteText		m_genText;
	private SpriteText		m_rating;
	/// <summary>
	/// Badge for names containing "_se". The PlayerRobot overload shows it by switching layers, and
	/// every other overload that touches it uses SetActive.
	/// </summary>
	private GameObject		m_proRobotText;
	private UIButton 		m_RobotImage;
	private UIButton		m_factionImg;

	/// <summary>
	/// Parsed from the robot's faction string by the last setter that ran. It holds the enum's
	/// default value until then.
	/// </summary>
	private eFactionType	m_factionType;
	
	/// <summary>
	/// The badge is searched for under robot_image when that child exists, and under the root
	/// otherwise. The robot_name, stats/gen, stats/rating and stats/faction_image children must
	/// exist, or the chained GetComponent call throws a NullReferenceException.
	/// </summary>
	public RobotDataFightInfo( Transform robot, bool getEnergyMeter = true )
	{
		m_root = robot;
		m_robotRating = 0;
		Transform robot_image = robot.Find( "robot_image" );
		if( robot_image != null )
		{
			m_RobotImage = robot_image.GetComponent<UIButton>();
			m_proRobotText = robot_image.Find( "pro_robot" ).gameObject;
		}
		else
		{
			m_proRobotText = robot.Find( "pro_robot" ).gameObject;
		}
		
		Transform robot_name = robot.Find( "card_holder/robotname" );
		if(  robot_name != null )
		{
			m_robotName = robot_name.GetComponent<SpriteText>();
		}

		m_robotNameText = robot.Find( "robot_name" ).GetComponent<SpriteText>(); 	
		m_genText = robot.Find( "stats/gen" ).GetComponent<SpriteText>();
		m_rating = robot.Find( "stats/rating" ).GetComponent<SpriteText>();
		m_factionImg = robot.Find( "stats/faction_image" ).GetComponent<UIButton>();		

		if( m_robotName != null )
		{
			m_robotName.gameObject.layer = LayerMask.NameToLayer("HideGUI");
		}
		
		// With getEnergyMeter false the meter stays null. GetEnergyPosition, SetPlayerEnergy,
		// UpdateEnergy and SetPlayerRobotData(PlayerRobot) then cannot be used on this instance.
		if( getEnergyMeter )
		{
			m_EnergyMeter = robot.Find("energy_bg").GetComponent<EnergyMeter>();
		}
		else
		{
			m_EnergyMeter = null;
		}
	}
	
	/// <summary>
	/// This constructor fetches neither the pro badge nor the energy meter. It therefore suits only
	/// the overloads that touch neither, such as the PvP setters.
	/// </summary>
	public RobotDataFightInfo( Transform robot, PvPProfile profile  )
	{
		m_root = robot;
		m_robotRating = 0;
		Transform robot_image = robot.Find( "robot_image" );
		if( robot_image != null )
		{
			m_RobotImage = robot_image.GetComponent<UIButton>();
		}
		
		Transform robot_name = robot.Find( "card_holder/robotname" );
		if(  robot_name != null )
		{
			m_robotName = robot_name.GetComponent<SpriteText>();
		}
		
		m_robotNameText = robot.Find( "robot_name" ).GetComponent<SpriteText>(); 	
		m_genText = robot.Find( "stats/gen" ).GetComponent<SpriteText>();
		m_rating = robot.Find( "stats/rating" ).GetComponent<SpriteText>();
		m_factionImg = robot.Find( "stats/faction_image" ).GetComponent<UIButton>();		
		
		if( m_robotName != null )
		{
			m_robotName.gameObject.layer = LayerMask.NameToLayer("HideGUI");
		}
		
	}
	
	/// <summary>
	/// Exposes the rating label's transform to callers that need its position on screen.
	/// </summary>
	public Transform GetRatingPosition()
	{
		return m_rating.transform;
	}
	
	/// <summary>
	/// Forwards to the meter, so it needs an instance built with getEnergyMeter true.
	/// </summary>
	public Transform GetEnergyPosition()
	{
		return m_EnergyMeter.GetEnergyBarPosition();
	}
	
	/// <summary>
	/// The name label gets the localised text for "robot_name_" + Name in upper case. The card
	/// texture and its "_Alpha" mask are loaded from menu_prefabs/robot_card/&lt;Name&gt;, and a
	/// missing resource gives a null texture through the as-cast. The rating shown is the base stat
	/// with no buffs. Call UpdatePlayerRating afterwards to add the buffs and record the value.
	/// </summary>
	public void SetPlayerRobotData( PlayerRobot robotInfo )
	{
		if( m_robotName != null )
		{
			m_robotName.Text = robotInfo.Name;
		}
		
		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotInfo.Name ).ToUpper();
		if( m_RobotImage != null )
		{
			m_RobotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/robot_card/" + robotInfo.Name ) as Texture2D;
			m_RobotImage.GetComponent<Renderer>().material.SetTexture( "_AlphaTex" , Resources.Load( "menu_prefabs/robot_card/" + robotInfo.Name + "_Alpha" ) as Texture2D ) ;
		}
		
		if( robotInfo.Name.Contains( "_se" ) )
		{
			m_proRobotText.layer = LayerMask.NameToLayer("GUI");	
		}
		else
		{
			m_proRobotText.layer = LayerMask.NameToLayer("HideGUI");
		}
		
		// The meter needs its current energy set before UpdateRobotEnergy redraws it.
		m_EnergyMeter.RobotCurrentEnergy = robotInfo.RobotEnergy.CurrentEnergy;
		m_EnergyMeter.UpdateRobotEnergy(); 
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_rating.Text = "†" + robotInfo.Stats.Rating;
		 
		// Enum.Parse throws an ArgumentException when the faction string names no eFactionType
		// member. The icon path uses the member name in lower case.
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
	}
	
	/// <summary>
	/// This PvP variant shows the profile's display name, loads the image from the collection-items
	/// folder, and writes the player level into player_image/bg/level_number under the root.
	/// </summary>
	public void SetPlayerRobotData( PlayerRobot robotInfo , PvPProfile profile )
	{
		if( m_robotName != null )
		{
			m_robotName.Text = robotInfo.Name;
		}
		
		m_robotNameText.Text = profile.DisplayName ;
		
		if( m_RobotImage != null )
		{
			m_RobotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/MyRobotsCollectionItems/" + robotInfo.Name ) as Texture2D ;
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_rating.Text = "†" + robotInfo.Stats.Rating;
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		((Transform)m_root.Find( "player_image/bg/level_number" )).GetComponent<SpriteText>().Text = profile.PlayerLevel.ToString() ;
	}
	
	/// <summary>
	/// The rating is the base rating plus, for each equipped buff, the matching stat times its
	/// effect value. For example, a base of 500 with health 1000 and a health effect of 0.05 gives
	/// 550. The "######" format rounds away the fraction, so 549.6 shows as 550, and a rating of 0
	/// prints nothing after the dagger.
	/// </summary>
	public void UpdatePlayerRating( PlayerRobot robotInfo )
	{
		float rating = robotInfo.Stats.Rating ;
		
		if( BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped )
		{
			rating += robotInfo.Stats.HealthWithMultiplier * BuffManager.Instance.GetBuffEffectValue( eBuffType.Health );
		}
		
		if( BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped )
		{
			rating += robotInfo.Stats.LightDamageWithMultiplier * BuffManager.Instance.GetBuffEffectValue( eBuffType.LightAttack ) ;
		}
		
		if( BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped )
		{
			rating += robotInfo.Stats.HeavyDamageWithMultiplier * BuffManager.Instance.GetBuffEffectValue( eBuffType.HeavyAttack ) ;
		}
		
		m_robotRating = rating ; 
		m_rating.Text = "†" + rating.ToString("######") ;
	}
	
	/// <summary>
	/// Applies the same buff sum as the PlayerRobot overload, for a RobotInfo.
	/// </summary>
	public void UpdatePlayerRating( RobotInfo robotInfo )
	{
		float rating = robotInfo.Stats.Rating ;
		
		if( BuffManager.Instance.HealthBuffStatus == eBuffStatus.Equipped )
		{
			rating += robotInfo.Stats.HealthWithMultiplier * BuffManager.Instance.GetBuffEffectValue( eBuffType.Health );
		}
		
		if( BuffManager.Instance.LightAttackBuffStatus == eBuffStatus.Equipped )
		{
			rating += robotInfo.Stats.LightDamageWithMultiplier * BuffManager.Instance.GetBuffEffectValue( eBuffType.LightAttack ) ;
		}
		
		if( BuffManager.Instance.HeavyAttackBuffStatus == eBuffStatus.Equipped )
		{
			rating += robotInfo.Stats.HeavyDamageWithMultiplier * BuffManager.Instance.GetBuffEffectValue( eBuffType.HeavyAttack ) ;
		}
		
		m_robotRating = rating ; 
		m_rating.Text = "†" + rating.ToString("######") ;
	}
	
	/// <summary>
	/// This overload returns its argument unchanged, and unlike the opponent overloads it does not
	/// store the rating.
	/// </summary>
	public RobotInfo SetPlayerRobotData( RobotInfo robotInfo )
	{
		if( m_robotName != null )
		{
			m_robotName.Text = robotInfo.Name;
		}
		
		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotInfo.Name ).ToUpper() ;
		
		if( m_RobotImage != null )
		{
			m_RobotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/robot_card/" + robotInfo.Name ) as Texture2D;
			m_RobotImage.GetComponent<Renderer>().material.SetTexture( "_AlphaTex" , Resources.Load( "menu_prefabs/robot_card/" + robotInfo.Name + "_Alpha" ) as Texture2D ) ;
		}
		
		if( robotInfo.Name.Contains( "_se" ) )
		{
			m_proRobotText.SetActive( true );
		}
		else
		{
			m_proRobotText.SetActive( false );
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_rating.Text = "†" + robotInfo.Stats.Rating.ToString();
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		
		return robotInfo;
	}
	
	/// <summary>
	/// The new value must be assigned before UpdateRobotEnergy runs, because the refresh reads
	/// RobotCurrentEnergy.
	/// </summary>
	public void SetPlayerEnergy(int energyValue)
	{
		m_EnergyMeter.RobotCurrentEnergy = energyValue;
		m_EnergyMeter.UpdateRobotEnergy();  
	}

	public void UpdateEnergy()
	{
		m_EnergyMeter.UpdateRobotEnergy();
	}

	/// <summary>
	/// It stores the unbuffed rating in m_robotRating, so GetRobotRating returns the same value
	/// that the label shows.
	/// </summary>
	public RobotInfo SetOpponentRobotData( RobotInfo robotInfo )
	{
		if( m_robotName != null )
		{
			m_robotName.Text = robotInfo.Name;
		}
		
		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotInfo.Name ).ToUpper();
		
		if( m_RobotImage != null )
		{
			m_RobotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/robot_card/" + robotInfo.Name ) as Texture2D;
			m_RobotImage.GetComponent<Renderer>().material.SetTexture( "_AlphaTex" , Resources.Load( "menu_prefabs/robot_card/" + robotInfo.Name + "_Alpha" ) as Texture2D ) ;
		}
		
		if( robotInfo.Name.Contains( "_se" ) )
		{
			m_proRobotText.SetActive( true );
		}
		else
		{
			m_proRobotText.SetActive( false );
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_robotRating = robotInfo.Stats.Rating;
		m_rating.Text = "†" + m_robotRating.ToString() ;
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		
		return robotInfo;
	}
	
	/// <summary>
	/// A new RobotInfo is built from the quick-fight stats, and the generation and faction shown
	/// are read back from it. The robot image is not changed here.
	/// </summary>
	public RobotInfo SetOpponentRobotData( QuickFightData data )
	{
		RobotInfo robotInfo = new RobotInfo( data.RobotName, data.Health, data.LightDamage, data.HeavyDamage, data.CriticalHit, data.Speed, data.RevengeDamage );
		
		if( m_robotName != null )
		{
			m_robotName.Text = robotInfo.Name;
		}
		
		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotInfo.Name ).ToUpper() ;
		
		if( robotInfo.Name.Contains( "_se" ) )
		{
			m_proRobotText.SetActive( true );
		}
		else
		{
			m_proRobotText.SetActive( false );
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_robotRating = robotInfo.Stats.Rating;
		m_rating.Text = "†" + m_robotRating.ToString() ;
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		
		return robotInfo;
	}
	
	/// <summary>
	/// mapIndex must be a valid index into MapScreenManager's MapDataList. The entry's opponent
	/// name and stats become a new RobotInfo, which is returned.
	/// </summary>
	public RobotInfo SetOpponentRobotData( int mapIndex )
	{
		string robotName = MapScreenManager.Instance.MapDataList[ mapIndex ].OpponentRobotName ;
		RobotInfo robotInfo = new RobotInfo( robotName, MapScreenManager.Instance.MapDataList[ mapIndex ].Health , MapScreenManager.Instance.MapDataList[mapIndex].LightDamage , MapScreenManager.Instance.MapDataList[mapIndex ].HeavyDamage , MapScreenManager.Instance.MapDataList[mapIndex ].CriticalHit , MapScreenManager.Instance.MapDataList[mapIndex ].Speed , MapScreenManager.Instance.MapDataList[mapIndex].RevengeDamage );
		
		if( m_robotName != null )
		{
			m_robotName.Text = robotName;
		}
		
		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotName ).ToUpper() ;
		
		if( robotName.Contains( "_se" ) )
		{
			m_proRobotText.SetActive( true );
		}
		else
		{
			m_proRobotText.SetActive( false );
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_robotRating = robotInfo.Stats.Rating;
		m_rating.Text = "†" + m_robotRating.ToString() ;
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		
		return robotInfo;
	}
	
	/// <summary>
	/// The PvP opponent card shows the profile name and level instead of the localised robot name.
	/// Its image comes from the collection-items folder.
	/// </summary>
	public RobotInfo SetOpponentRobotData( RobotInfo robotInfo , PvPProfile profile )
	{
		if( m_robotName != null )
		{
			m_robotName.Text = robotInfo.Name;
		}
		
		m_robotNameText.Text = profile.DisplayName ;
		
		if( m_RobotImage != null )
		{
			m_RobotImage.GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/MyRobotsCollectionItems/" + robotInfo.Name ) as Texture2D ;
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_robotRating = robotInfo.Stats.Rating;
		m_rating.Text = "†" + m_robotRating.ToString() ;
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		((Transform)m_root.Find( "player_image/bg/level_number" )).GetComponent<SpriteText>().Text = profile.PlayerLevel.ToString() ;
		
		return robotInfo;
	}
	
	/// <summary>
	/// This follows the map overload, but it reads entry eventIndex of EventManager's
	/// CurrentEventDataList.
	/// </summary>
	public RobotInfo SetEventOpponentRobotData( int eventIndex  )
	{
		string robotName = EventManager.Instance.CurrentEventDataList[ eventIndex ].OpponentRobotName ;
		RobotInfo robotInfo = new RobotInfo( robotName, EventManager.Instance.CurrentEventDataList[ eventIndex ].Health , EventManager.Instance.CurrentEventDataList[eventIndex].LightDamage , EventManager.Instance.CurrentEventDataList[ eventIndex ].HeavyDamage , EventManager.Instance.CurrentEventDataList[ eventIndex ].CriticalHit , EventManager.Instance.CurrentEventDataList[ eventIndex ].Speed , EventManager.Instance.CurrentEventDataList[eventIndex].RevengeDamage );
		
		if( m_robotName != null )
		{
			m_robotName.Text = robotName;
		}
		
		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotName ).ToUpper() ;
		
		if( robotName.Contains( "_se" ) )
		{
			m_proRobotText.SetActive( true );
		}
		else
		{
			m_proRobotText.SetActive( false );
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_robotRating = robotInfo.Stats.Rating;
		m_rating.Text = "†" + m_robotRating.ToString() ;
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		
		return robotInfo;
	}
	
	/// <summary>
	/// This does the same as the event overload, but the source is SpecialEventManager's
	/// CurrentEventDataList.
	/// </summary>
	public RobotInfo SetSpecialEventOpponentRobotData( int eventIndex  )
	{
		string robotName = SpecialEventManager.Instance.CurrentEventDataList[ eventIndex ].OpponentRobotName ;
		RobotInfo robotInfo = new RobotInfo( robotName, SpecialEventManager.Instance.CurrentEventDataList[ eventIndex ].Health , SpecialEventManager.Instance.CurrentEventDataList[eventIndex].LightDamage , SpecialEventManager.Instance.CurrentEventDataList[ eventIndex ].HeavyDamage , SpecialEventManager.Instance.CurrentEventDataList[ eventIndex ].CriticalHit , SpecialEventManager.Instance.CurrentEventDataList[ eventIndex ].Speed , SpecialEventManager.Instance.CurrentEventDataList[eventIndex].RevengeDamage );
		
		if( m_robotName != null )
		{
			m_robotName.Text = robotName;
		}
		
		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotName ).ToUpper() ;
		
		if( robotName.Contains( "_se" ) )
		{
			m_proRobotText.SetActive( true );
		}
		else
		{
			m_proRobotText.SetActive( false );
		}
		
		m_genText.Text = MenuBaseScreen.GetTextByTextID( robotInfo.Generation );
		m_robotRating = robotInfo.Stats.Rating;
		m_rating.Text = "†" + m_robotRating.ToString() ;
		
		m_factionType = (eFactionType)System.Enum.Parse( typeof(eFactionType) , robotInfo.Faction );
		m_factionImg.SetTexture( Resources.Load( "events_images/" + m_factionType.ToString().ToLower() ) as Texture2D );
		
		return robotInfo;
	}
	
	/// <summary>
	/// This takes the MapData directly instead of looking it up by index, so the caller supplies
	/// the restriction fight's opponent.
	/// </summary>
	public RobotInfo SetRestrictionRobotData( MapData fightDetails )
	{
		string robotName = fightDetails.OpponentRobotName ;
		RobotInfo robotInfo = new RobotInfo( robotName, fightDetails.Health, fightDetails.LightDamage, fightDetails.HeavyDamage, fightDetails.CriticalHit,fightDetails.Speed, fightDetails.RevengeDamage );

		if (m_robotName != null)
		{
			m_robotName.Text = robotName;
		}

		m_robotNameText.Text = MenuBaseScreen.GetTextByTextID("robot_name_" + robotName).ToUpper();

		if (robotName.Contains("_se"))
		{
			m_proRobotText.SetActive(true);
		}
		else
		{
			m_proRobotText.SetActive(false);
		}

		m_genText.Text = MenuBaseScreen.GetTextByTextID(robotInfo.Generation);
		m_robotRating = robotInfo.Stats.Rating;
		m_rating.Text = "†" + m_robotRating.ToString();

		m_factionType = (eFactionType)System.Enum.Parse(typeof(eFactionType), robotInfo.Faction);
		m_factionImg.SetTexture(Resources.Load("events_images/" + m_factionType.ToString().ToLower()) as Texture2D);

		return robotInfo;
	}
	
	/// <summary>
	/// Returns the faction from the most recent setter, or the enum default if no setter has run.
	/// </summary>
	public eFactionType GetFactionType()
	{
		return m_factionType;
	}
	
	/// <summary>
	/// Returns the rating stored by the last opponent setter or UpdatePlayerRating, or 0 if none
	/// has run.
	/// </summary>
	public float GetRobotRating()
	{
		return m_robotRating;
	}
	/// <summary>
	/// If the card has no player_image child, the picture is skipped without error.
	/// </summary>
	public void SetPic( Texture2D image )
	{
		Transform thumb = m_root.Find( "player_image" );
		if( thumb != null )
		{
			thumb.GetComponent<Renderer>().material.mainTexture = image;
		}
	}
}

/// <summary>
/// Wraps a result card transform, and each method searches its children again on every call.
/// </summary>
public class RobotDataFightResult
{
	private Transform m_card;
	
	public RobotDataFightResult( Transform card )
	{
		m_card = card;
	}
	
	/// <summary>
	/// The badge under pro_robot is shown only for names containing "_se". That child and
	/// robot_name must exist on the card.
	/// </summary>
	public void SetPlayerImage( string robotName )
	{
		m_card.Find( "robot_name" ).GetComponent<SpriteText>().Text = MenuBaseScreen.GetTextByTextID( "robot_name_" + robotName ).ToUpper() ;
		if( robotName.Contains( "_se" ) )
		{
			m_card.Find( "pro_robot" ).gameObject.SetActive( true ) ;
		}
		else
		{
			m_card.Find( "pro_robot" ).gameObject.SetActive( false ) ;
		}
	}
	
	/// <summary>
	/// robotName only selects the texture from menu_prefabs/MyRobotsCollectionItems. The label
	/// itself shows the profile's display name and level.
	/// </summary>
	public void SetPvPData( string robotName , PvPProfile profile )
	{
		m_card.Find( "robot_name" ).GetComponent<SpriteText>().Text = profile.DisplayName ;
		m_card.Find( "player_image/bg/level_number" ).GetComponent<SpriteText>().Text = profile.PlayerLevel.ToString() ;
		m_card.Find( "robot_image" ).GetComponent<Renderer>().material.mainTexture = Resources.Load( "menu_prefabs/MyRobotsCollectionItems/" + robotName ) as Texture2D ;
	}

	/// <summary>
	/// This behaves like RobotDataFightInfo.SetPic: it does nothing when the card has no
	/// player_image child.
	/// </summary>
	public void SetPic( Texture2D image )
	{
		Transform thumb = m_card.Find( "player_image" );
		if( thumb != null )
		{
			thumb.GetComponent<Renderer>().material.mainTexture = image;
		}
	}
}
