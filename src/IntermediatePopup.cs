/*
 * Drives a map overview popup of twelve boss nodes laid out as four chunks of three. On Start the
 * nodes are collected, colored or grayed and given boss textures from the player's progression,
 * and each chunk's completion tick is set. ShowScreen refreshes each chunk's star total and may
 * start a first-time tutorial that asks for a player name and then animates the nodes. Tapping a
 * node opens the matching map page. ActivateScreenWithEffect locks input, marks the boss for the
 * current progress as defeated and calls back; the close button stays locked until the coroutine
 * started by ActivateBoss unlocks the next node and restores input.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;

public class IntermediatePopup : PopupBase,IMenuScreen
{
	#region private object region
	private UIButton m_closeButton;
	private UIButton m_transButton;
	private UIButton m_transBGButton;
	private Transition m_transition;	
	/// <summary>
	/// Twelve boss node transforms in t1/1 to t4/3 order, filled by LoadNodes; list index k is tied
	/// to progression level 5*(k+1) in LoadBosses, so index 0 is level 5 and index 11 is level 60.
	/// </summary>
	private List<Transform> nodes;
	/// <summary>
	/// Set by ActivateScreenWithEffect and invoked at the end of DeactivateOldBoss; it may stay
	/// null, which the null check there allows.
	/// </summary>
	private System.Action m_callback;
	/// <summary>
	/// Hidden on every ShowScreen and shown only at the end of the boss-fight tutorial messages in
	/// ActivateNewBoss.
	/// </summary>
	private GameObject m_bossArrow;
		#endregion

	#region default function
	protected override void Awake()
	{
		base.Awake();
		GetAllHandler();
		// The list is created here but filled only in Start by LoadNodes, so nothing that indexes
		// nodes may run before Start.
		nodes = new List<Transform> ();
	
	}

	protected override void Start()
	{
		base.Start();
		LoadNodes();

		// When the selected level is a boss fight the bosses are drawn at once; otherwise Invoke
		// with zero delay defers LoadBosses until after Start returns. Either way LoadNodes must
		// already have run, because LoadBosses walks nodes.
		if (MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.SelectedProgressionLevel].FightType == eFightType.BOSS) {
			LoadBosses ();	
		} else {
			Invoke("LoadBosses",0f);
		}
		LoadRewardStatus();
	}
	
	protected override void Update()
	{
		base.Update();
	}
	#endregion

	#region public function
	
	public void GetAllHandler()
	{
		base.GetAllHandler();
        // These are fixed hierarchy paths; if a child is missing, Find returns null and the
        // chained GetComponent call throws.
        m_closeButton = transform.Find("BC/intermediate/bg/title_base/close_button").GetComponent<UIButton>();
        m_transButton = transform.Find("CC/trans").GetComponent<UIButton>();
        m_transBGButton = transform.Find("BC/intermediate/bg/bg").GetComponent<UIButton>();
        m_bossArrow = transform.Find("BC/intermediate/t1/2/arrow").gameObject;
        m_transition = transform.Find("BC/intermediate").GetComponent<Transition>();
		
		// Only the close button gets a handler here; the node buttons get theirs in LoadNodes.
		m_closeButton.SetValueChangedDelegate(CloseButtonDelegate);
	}	
	/// <summary>
	/// Opens IntermediatePopup
	/// </summary>
	/// <param name='immidiate'>If set to <c>true</c> shows immediately.</param>
	public void ShowScreen(bool immidiate = false)
	{
		base.ShowScreen(immidiate);
		// The panel slides in, then the per-chunk star totals are rebuilt and the tutorial arrow
		// is hidden before the tutorial check runs.
		m_transition.TransitToOnScreen (null);
        LoadStar();
		m_bossArrow.SetActive (false);
		CallFTUE ();
	}

	/// <summary>
	/// Closes IntermediatePopup
	/// </summary>
    public bool HideScreen(bool immidiate = false)
	{
		base.HideScreen(immidiate);
		m_transition.TransitToOffScreen (null);
		// Always reports success to the caller.
		return true;
	}
	public void UpdateScreen()
	{
		base.UpdateScreen();
	}

	/// <summary>
	/// Handles all backs related to IntermediatePopup
	/// </summary>
	/// <returns>The screen name.</returns>
	public string BackScreenName()
	{
		base.BackScreenName();
		return string.Empty;
	}
	#endregion
	#region private function

	void CallFTUE()
	{
		// Acts only in the INTRO_HIT_LIST tutorial stage: it locks the close button and node 0,
		// hides every node, then chains two support-character messages, the second of which opens
		// the name-entry popup with SetPlayerProfileName as its result callback.
		if (!FTUE.Instance.IsFTUEComplete)
		{	
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST)
			{	
				ButtonControl(false);
				(nodes[0].GetComponent<UIButton>()).controlIsEnabled = false;
				foreach (Transform t in nodes) {
					t.gameObject.SetActive (false);
				}
				NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_1"),InfoBubble.eCallOfAction.None,()=>
				                                      {
					NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("profile_name_ftue"),InfoBubble.eCallOfAction.None,()=>
					                                      {
						string playerName=CustomAuthentication.Instance.PlayerName; 
						EditTagLinePopup.ShowEnterTextPopup(SetPlayerProfileName,EditTagLinePopup.E_PopupType.EditPlayerName,playerName,GetTextById("profile_name_title"),GetTextById("profile_name_msg"),20);
					});
				});
			}
		}

	}
	/// <summary>
	/// Name-entry callback. A null or empty result reopens the same popup with itself as callback,
	/// so the tutorial cannot go on until a non-empty name is given; a non-empty name becomes the
	/// profile display name and starts the boss reveal sequence.
	/// </summary>
	public void SetPlayerProfileName(string name)
	{
		if(string.IsNullOrEmpty(name))
		{
			string playerName=CustomAuthentication.Instance.PlayerName; 
			EditTagLinePopup.ShowEnterTextPopup(SetPlayerProfileName,EditTagLinePopup.E_PopupType.EditPlayerName,playerName,GetTextById("profile_name_title"),GetTextById("profile_name_msg"),20);
		}
		else
		{
			ServerCodeWrapper.Instance.MyPvPProfile.DisplayName=name;
			StartCoroutine (StartBossTansition());
		}
	}

	void CallMapFTUE()
	{
		MenuControllerObject.MapScreenObject.CallFTUE();	
	}

	/// <summary>
	/// Waits until every node has been revealed one by one, then shows two messages from the t4_3
	/// character; closing the second starts EndBossTansition.
	/// </summary>
	IEnumerator StartBossTansition()
	{
		yield return StartCoroutine (EnableBossTimely ());
		
				NPCManager.ShowNPCSupportCharacter(GetTextById("npc_t4_3_name"),GetTextById("ftue_npc_2"),"t4_3",()=>
				                                   {
					NPCManager.ShowNPCSupportCharacter(GetTextById("npc_t4_3_name"),GetTextById("ftue_npc_3"),"t4_3",()=>
					                                   {
						StartCoroutine(EndBossTansition());
					});
				});
	}

	/// <summary>
	/// After the nodes are grayed back, one more message follows; closing it re-enables node 0,
	/// moves the tutorial to BUY_ROBOT_STAGE, saves that stage and opens RobotCardsScreen.
	/// </summary>
	IEnumerator EndBossTansition()
	{
		yield return StartCoroutine (DisableBossTimely ());
				NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_4"),InfoBubble.eCallOfAction.None,()=>
				                                      {
					(nodes[0].GetComponent<UIButton>()).controlIsEnabled = true;
					FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.BUY_ROBOT_STAGE;
					FTUE.Instance.SaveCurrentFTUEStage();
					MenuControllerObject.ShowMenuScreen("RobotCardsScreen");
				});
	}

	/// <summary>
	/// Shows each node in list order at full color, 0.1 s apart, so twelve nodes take about 1.2 s.
	/// </summary>
	IEnumerator EnableBossTimely()
	{
		foreach (Transform t in nodes) {
			t.gameObject.SetActive (true);
			t.GetComponent<GrayScale>().ChangeGrayScale(0f);
			yield return new WaitForSeconds (0.1f);
		}
	}

	IEnumerator DisableBossTimely()
	{
		// Walks from the last node down to index 1, graying each at 0.1 s intervals; with the
		// condition i > 0, node 0 keeps its color.
		for (int i=nodes.Count-1;i>0;i--)
		{
			nodes [i].GetComponent<GrayScale>().ChangeGrayScale(1f);
			yield return new WaitForSeconds (0.1f);
		}
	}

	void ButtonControl(bool enable)
	{
		m_closeButton.controlIsEnabled = enable;
	}
	void CloseButtonDelegate(IUIObject obj)
	{
		// The count check skips the sound while the effect table is empty; once it has entries,
		// this key must be present or the lookup throws.
		if (UISFXHelper.uiSfxDict.Count > 0)
		{ 
			AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_HOME_EXIT"], Globals.SFXVol, false, "amtag_SFX");
		}

        MenuControllerObject.HideDrawerScreen();
		// In the INTRODUCE_EXHIBITION_FIGHT tutorial stage the map's tutorial step runs 0.2 s
		// after the drawer is hidden.
		if (!FTUE.Instance.IsFTUEComplete) {
			if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT) {
				Invoke ("CallMapFTUE", 0.2f);
			}
		}
	}

	void LoadNodes()
	{
		// Builds the paths t1/1 to t4/3 row by row, so the list index is (i-1)*3 + (j-1); for
		// example t2/3 lands at index 5. Each node's button is wired to OpenMapDelegate.
		for (int i=1; i<=4; i++)
		{
			for(int j=1; j<=3; j++)
			{
				StringBuilder sb=new StringBuilder("BC/intermediate/t");
				sb.Append(i);
				sb.Append("/");
				sb.Append(j);
				
				Transform t = transform.Find(sb.ToString());
				t.GetComponent<UIButton>().SetValueChangedDelegate(OpenMapDelegate);
				nodes.Add(t);
			}
		}
	}
	void OpenMapDelegate(IUIObject obj)
	{
		// Tutorial handling runs before the page change: in INTRO_HIT_LIST any node tap advances
		// the stage to INTRODUCE_FIRST_FIGHT_STAGE, saves it, unlocks the close button and starts
		// the map tutorial.
		if (!FTUE.Instance.IsFTUEComplete) {
			if(FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO_HIT_LIST)
			{
				FTUE.Instance.CurrentStageFTUE=eFTUE_STAGE.INTRODUCE_FIRST_FIGHT_STAGE;
				FTUE.Instance.SaveCurrentFTUEStage();
				ButtonControl(true);
				MenuControllerObject.MapScreenObject.CallFTUE();
			} else if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT) {
				Invoke ("CallMapFTUE", 0.2f);
			}
		}
		// The map page is the tapped node's list index plus one, so t1/1 opens page 1 and t4/3
		// opens page 12; a sender that is not in nodes gives index -1 and page 0.
		int index=nodes.FindIndex(a=>a==obj.transform);
		MenuControllerObject.MapScreenObject.SetMapPage(index+1);
		
		MenuControllerObject.HideDrawerScreen();
	}
	void LoadBosses()
	{
		string bossName="";
		// level steps through 5, 10, ... 60 alongside the twelve nodes. A node is grayed and made
		// untappable while CurrentProgressionLevel <= level - 5; at progress 12 the nodes for
		// levels 5, 10 and 15 are in color, and the nodes from level 20 on are gray.
		int level=5;
		foreach (Transform t in nodes) {
			bossName=MapScreenManager.Instance.MapDataList[level].BossName;
			if(PlayerProgression.Instance.CurrentProgressionLevel <= (level-5))
			{
				t.GetComponent<UIButton>().controlIsEnabled = false;
				t.GetComponent<GrayScale>().ChangeGrayScale(1f);	
			}
			else
			{
				t.GetComponent<GrayScale>().ChangeGrayScale(0f);
			}
			// The defeated mark is hidden while progress has not gone beyond this boss level and
			// the level has no stars; otherwise the mark keeps its current active state.
			if(PlayerProgression.Instance.CurrentProgressionLevel <= level && PlayerProgression.Instance.GetStarCount(level) <= 0)
			{
				t.Find("defeated").gameObject.SetActive(false);
			}
			
			// The texture is loaded by boss name from Resources/boss/map; when no asset matches,
			// Resources.Load returns null and the as cast keeps it null.
			t.GetComponent<Renderer>().material.mainTexture =Resources.Load("boss/map/"+bossName)as Texture;
			
			level+=5;
		}
	}
	void LoadRewardStatus()
	{
		for(int i=1; i<=4; i++)
		{
			StringBuilder sb=new StringBuilder("BC/intermediate/t");
			sb.Append(i);
			sb.Append("/tick_image");
			
			// Chunk i ends at level i*15, and its tick shows once progress is past that bound; at
			// progress 31 the ticks of t1 and t2 are on and those of t3 and t4 are off.
			int level=i*15;
			if(PlayerProgression.Instance.CurrentProgressionLevel <= level)
			{
				transform.Find(sb.ToString()).gameObject.SetActive(false); 
			}
			else
			{
				transform.Find(sb.ToString()).gameObject.SetActive(true); 
			}
		}
		//add extra chunk with level 60
		string extra="BC/intermediate/t4/tick_image";
		// At progress exactly 60 the loop has just hidden t4's tick (60 <= 60); this block turns
		// it back on when level 60 has at least one star.
		if(PlayerProgression.Instance.CurrentProgressionLevel == 60)
		{
			int starCountAt60=PlayerProgression.Instance.GetStarCount(60);
			if(starCountAt60 >0)
			{
				transform.Find(extra).gameObject.SetActive(true); 	
			}
			else
			{
				transform.Find(extra).gameObject.SetActive(false); 	
			}
		}
		
	}
	
	void LoadStar()
	{
		int totalStar=0;
		int maxStars = 0;

		for (int i=1; i<=4; i++)
		{
			StringBuilder sb=new StringBuilder("BC/intermediate/t");
			sb.Append(i);
			sb.Append("/stars_count");
			
			int level=i*15;
			// maxStars holds the level offset where the chunk starts, so chunk i sums the star
			// counts of levels (i-1)*15+1 through i*15; chunk 2 sums levels 16 to 30. The sum is
			// clamped to 0..45 and shown as n/45, then both running values move on to the next
			// chunk.
			for(int j=maxStars;j<level; j++)
			{
				totalStar+=PlayerProgression.Instance.GetStarCount(j+1);
			}
			totalStar=Mathf.Clamp(totalStar,0,45);
			transform.Find(sb.ToString()).GetComponent<SpriteText>().Text=totalStar+"/45";
			maxStars+=15;
			totalStar=0;
		}
	}
	
	IEnumerator DeactivateOldBoss()
	{
		// index is progress / 5, so nodes[index-1] is the node LoadBosses tied to level 5*index;
		// at progress 15 that is nodes[2], the level 15 node. This needs progress of at least 5.
		// After a 1 s pause the defeated mark shows, the ticks are refreshed and the stored
		// callback runs last.
		int index=PlayerProgression.Instance.CurrentProgressionLevel/5;
		yield return new WaitForSeconds(1f);
		nodes[index-1].Find("defeated").gameObject.SetActive(true); 
		yield return new WaitForSeconds(0.5f);
		LoadRewardStatus();
		yield return new WaitForSeconds(0.5f);
		if (m_callback != null) {
			m_callback();		
		}
	}
	IEnumerator ActivateNewBoss()
	{
		// The next node, nodes[progress / 5], is unlocked and colored after 0.5 s; at progress 15
		// that is nodes[3], the level 20 node. At progress 60 the index is 12 and no node is
		// revealed.
		int index=PlayerProgression.Instance.CurrentProgressionLevel/5;
		if (index < nodes.Count)
		{
			yield return new WaitForSeconds(0.5f);
			string bossName="";
			bossName=MapScreenManager.Instance.MapDataList[PlayerProgression.Instance.CurrentProgressionLevel].BossName;
			
			nodes[index].GetComponent<UIButton>().controlIsEnabled = true;
			nodes[index].GetComponent<GrayScale>().ChangeGrayScale(0f);
			
			// In the PLAY_BOSS_FIGHT_STAGE tutorial stage two messages follow; closing the second
			// shows the arrow and saves the stage INTRODUCE_EXHIBITION_FIGHT, which the close and
			// node handlers then check.
			if(!FTUE.Instance.IsFTUEComplete && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.PLAY_BOSS_FIGHT_STAGE )
			{
				NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_19"),InfoBubble.eCallOfAction.None,()=>
				                                      {
					NPCManager.ShowPlayerSupportCharacter(GetTextById("npc_support_name"),GetTextById("ftue_npc_20"),InfoBubble.eCallOfAction.None,()=>
					                                      {
						m_bossArrow.SetActive(true);
						FTUE.Instance.CurrentStageFTUE=eFTUE_STAGE.INTRODUCE_EXHIBITION_FIGHT;
						FTUE.Instance.SaveCurrentFTUEStage();
					}
					);
				}
				);
			}
		}
		m_closeButton.controlIsEnabled = true;
		// Unlocks the nodes up to and including the next one, so progress 15 enables the first
		// four; ActivateNodes clamps the count to the list size.
		int count = PlayerProgression.Instance.CurrentProgressionLevel / 5;
		ActivateNodes (count + 1, true);
	}
	#endregion
	#region public funtion
	public void ActivateScreenWithEffect(System.Action callback)
	{
		// Shows the popup as a drawer with the close button and every node locked, then runs
		// DeactivateOldBoss, which ends by calling the callback; the close button stays locked
		// until ActivateNewBoss re-enables it.
		m_callback = callback;
        MenuControllerObject.ShowDrawerScreen("IntermediatePopUp");
		
		m_closeButton.controlIsEnabled = false;
		ActivateNodes (nodes.Count, false);
		StartCoroutine (DeactivateOldBoss());
	}
	void ActivateNodes(int count, bool enable)
	{
		// Clamping keeps count within the list, so a negative count changes nothing and an
		// oversized one covers every node; only the first count nodes change, and the rest keep
		// their state.
		count = Mathf.Clamp (count, 0, nodes.Count);
		for (int i = 0; i < count; i++) {
			nodes[i].GetComponent<UIButton>().controlIsEnabled = enable;
		}
	}
	public void ActivateBoss()
	{
		StartCoroutine (ActivateNewBoss ());
	}
	
	public void DeactivateScreen()
	{
        MenuControllerObject.HideDrawerScreen();
	}
	
	#endregion
}
