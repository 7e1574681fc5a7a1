/*
 * Shows zero to three earned stars in one of two modes, chosen by spriteBased before Awake. In
 * sprite mode each of three star objects has a first child that marks it filled, and the newest
 * star plays its Animation. Otherwise four prebuilt star groups exist, and exactly one is put on
 * the "GUI" layer while the rest go to "HideGUI". FillStars shows a fresh change, while
 * AlreadyFilledStars sets the filled markers without animation.
 */
using UnityEngine;

public class AchievementStars : PlayMotionBehaviour {

	#region private_members
	private GameObject star1;
	private GameObject star2;
	private GameObject star3;
	
	private GameObject m_emptyStars;
	private GameObject m_oneStars; 
	private GameObject m_twoStars;
	private GameObject m_threeStars;
	
	#endregion
	/// <summary>
	/// Read in Awake to decide which children to look up, so changing it later leaves the other
	/// mode's references unset.
	/// </summary>
	public bool spriteBased = true;
	
	protected override void Awake ()
	{
		base.Awake();
		GetAllHandler();
	}
	
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void Update ()
	{
		base.Update ();
	}
	
	
	private void GetAllHandler ()
	{
		if( spriteBased )
		{
			star1 = transform.Find("star1").gameObject;
			star2 = transform.Find("star2").gameObject;
			star3 = transform.Find("star3").gameObject;
		}
		else
		{
			m_emptyStars 	= transform.Find("star_empty").gameObject;
			m_oneStars 		= transform.Find("star_one").gameObject;
			m_twoStars 		= transform.Find("star_two").gameObject;
			m_threeStars 	= transform.Find("star_three").gameObject;
		}
	}

	/// <summary>
	/// Counts outside 0 to 3 change nothing. In sprite mode the star being earned plays its
	/// animation instead of having its marker set. For example, a count of 2 turns star1's marker
	/// on, plays star2 and turns star3's marker off.
	/// </summary>
	public void FillStars( int starCount )
	{
		if( spriteBased )
		{
			switch( starCount )
			{
				case 0:
					star1.transform.GetChild(0).gameObject.SetActive(false);
					star2.transform.GetChild(0).gameObject.SetActive(false);
					star3.transform.GetChild(0).gameObject.SetActive(false);
					break;
				case 1:
					star1.GetComponent<Animation>().Play();
					star2.transform.GetChild(0).gameObject.SetActive(false);
					star3.transform.GetChild(0).gameObject.SetActive(false);
					break;
				case 2:
					star1.transform.GetChild(0).gameObject.SetActive(true);
					star2.GetComponent<Animation>().Play();
					star3.transform.GetChild(0).gameObject.SetActive(false);
					break;
				case 3:
					star1.transform.GetChild(0).gameObject.SetActive(true);
					star2.transform.GetChild(0).gameObject.SetActive(true);
					star3.GetComponent<Animation>().Play();
					break;
			}


		}
		else
		{
			// Only the group objects' own layers change, not their children's.
			switch( starCount )
			{
			case 0:
				m_emptyStars.layer	= LayerMask.NameToLayer("GUI");
				m_oneStars.layer 	= LayerMask.NameToLayer("HideGUI");
				m_twoStars.layer 	= LayerMask.NameToLayer("HideGUI"); 
				m_threeStars.layer 	= LayerMask.NameToLayer("HideGUI"); 
				break;
			case 1:
				m_emptyStars.layer	= LayerMask.NameToLayer("HideGUI");
				m_oneStars.layer 	= LayerMask.NameToLayer("GUI");
				m_twoStars.layer 	= LayerMask.NameToLayer("HideGUI"); 
				m_threeStars.layer 	= LayerMask.NameToLayer("HideGUI");
				break;
			case 2:
				m_emptyStars.layer	= LayerMask.NameToLayer("HideGUI");
				m_oneStars.layer 	= LayerMask.NameToLayer("HideGUI");
				m_twoStars.layer 	= LayerMask.NameToLayer("GUI"); 
				m_threeStars.layer 	= LayerMask.NameToLayer("HideGUI");
				break;
			case 3:
				m_emptyStars.layer	= LayerMask.NameToLayer("HideGUI");
				m_oneStars.layer 	= LayerMask.NameToLayer("HideGUI");
				m_twoStars.layer 	= LayerMask.NameToLayer("HideGUI"); 
				m_threeStars.layer 	= LayerMask.NameToLayer("GUI");
				break;
			}
		}
	}

	/// <summary>
	/// Needs the sprite-mode references, which GetAllHandler assigns only when spriteBased is true;
	/// no animation plays.
	/// </summary>
	public void AlreadyFilledStars( int starCount )
	{
		switch( starCount )
		{
		case 0:
			star1.transform.GetChild(0).gameObject.SetActive(false);
			star2.transform.GetChild(0).gameObject.SetActive(false);
			star3.transform.GetChild(0).gameObject.SetActive(false);
			break;
		case 1:
			star1.transform.GetChild(0).gameObject.SetActive(true);
			star2.transform.GetChild(0).gameObject.SetActive(false);
			star3.transform.GetChild(0).gameObject.SetActive(false);
			break;
		case 2:
			star1.transform.GetChild(0).gameObject.SetActive(true);
			star2.transform.GetChild(0).gameObject.SetActive(true);
			star3.transform.GetChild(0).gameObject.SetActive(false);
			break;
		case 3:
			star1.transform.GetChild(0).gameObject.SetActive(true);
			star2.transform.GetChild(0).gameObject.SetActive(true);
			star3.transform.GetChild(0).gameObject.SetActive(true);
			break;
		}
	}
}
