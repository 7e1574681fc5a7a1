/*
 * Builds the fight on Awake. It creates a player squad and an opponent squad from the global squad
 * lists and points each squad, and each starting active member, at its counterpart. It gives the
 * player's active member to the input manager and both active members to the main camera, and
 * shares one special camera among all members. Every member's health and other managers receive
 * the scene's UI bars inside the squad builders, before their own Start runs. Start then snaps the
 * camera onto the two fighters.
 */
using UnityEngine;

//-----------------------------------------------------------------------------
/// <summary>
/// This function is to initialize all fighters in the game
/// </summary>
public class InitGame : TorriMexBehaviour
{
    private SquadManager m_playerSquadManager;
    private SquadManager m_opponentSquadManager;

    private GameCamera m_gameCamera;

    private bool m_bIsSwitchCharacterCommandInQueue = false;

    Animation m_Animation;

    protected override void Awake()
	{
        base.Awake();
        m_gameCamera = GameObject.Find("Main Camera").GetComponent<GameCamera>();

        Transform playerPos = GameObject.Find("player_pos").transform;
        Transform opponentPos = GameObject.Find("opponent_pos").transform;

        // Cleared before the squads are created and load their animations.
        StateManager.isAnimEventLoaded = false;

        // Both squads must exist before the cross-links below. The builders also guarantee each
        // global list has at least one entry, which CreateSpecialCamera relies on.
        m_playerSquadManager = CreatePlayerSquad(playerPos);
        m_opponentSquadManager = CreateOpponentSquad(opponentPos);
        
        // Each squad manager keeps a reference to the other side's manager, set both ways.
        m_playerSquadManager.opponentSquadMgr = m_opponentSquadManager;
        m_opponentSquadManager.opponentSquadMgr = m_playerSquadManager;        
        
        m_playerSquadManager.LoadSpecialMoveAnimation();
        m_opponentSquadManager.LoadSpecialMoveAnimation();

        // Only the starting active members are linked to each other, the input and the cameras.
        // SquadManager.SwitchMember links a member switched in later.
        m_playerSquadManager.ActiveSquadMember.OpponentSM = m_opponentSquadManager.ActiveSquadMember;
        m_opponentSquadManager.ActiveSquadMember.OpponentSM = m_playerSquadManager.ActiveSquadMember;

        InputManager inputManager = GameObject.Find("InputManager").GetComponent<InputManager>();
        inputManager.ActivePlayerSM = m_playerSquadManager.ActiveSquadMember;
        m_playerSquadManager.inputManager = inputManager;

        m_gameCamera.Point1 = m_playerSquadManager.ActiveSquadMember.transform;
        m_gameCamera.Point2 = m_opponentSquadManager.ActiveSquadMember.transform;

        // Created after the squads so that Globals.PlayerSquad[0] and Globals.OpponentSquad[0]
        // exist for the clip lookups.
        SpecialCameraNew specialCam = CreateSpecialCamera();
        specialCam.gameCamera = m_gameCamera;
        // Every squad member gets it: a switched-in member plays its moves with it.
        foreach (SquadManager.Squad member in m_playerSquadManager.SquadMemebers)
            member.sm.SpecialCam = specialCam;
        foreach (SquadManager.Squad member in m_opponentSquadManager.SquadMemebers)
            member.sm.SpecialCam = specialCam;
    }

    protected override void Start()
    {
        base.Start();

        // Runs after Awake has set Point1 and Point2, so the camera can jump straight to the two
        // starting fighters.
        m_gameCamera.Snap();
    }

	protected override void Update()
    {
        base.Update();
    }
    
    void OnDestroy()
    {
        // need to stop this coroutine else there will be a missing reference error
        if (m_bIsSwitchCharacterCommandInQueue)
        {
            StopCoroutine("SwitchSquadMember");
        }
    }

    //---------------------------  

    private SquadManager CreatePlayerSquad(Transform characterPos)
    {
        GameObject playerSquad = new GameObject("PlayerSquad");

        // An empty list gets a default robot. This changes the global list itself, so the entry
        // persists after this scene.
        if (Globals.PlayerSquad.Count == 0)
        {
            Globals.PlayerSquad.Add(new RobotInfo("sumoistnoodle"));            
        }

        SquadManager playerSquadManager = (SquadManager)playerSquad.AddComponent<SquadManager>();
        playerSquadManager.Init(Globals.PlayerSquad, eUnitType.Player);

        // UnitType and both bars must be set before HealthManager.Start, which reads them. Every
        // member gets them: a member switched in later runs its Start then.
        foreach (SquadManager.Squad member in playerSquadManager.SquadMemebers)
        {
            member.sm.HealthMgr.UnitType = eUnitType.Player;

            member.sm.HealthMgr.HealthBar = GameObject.Find("HealthBar/player/player").GetComponent<UIProgressBar>();
            member.sm.HealthMgr.LowHealthBar = GameObject.Find("HealthBar/player/player_low").GetComponent<UIProgressBar>();
            member.sm.AbilityMgr.AbilityBar = GameObject.Find("HUD/TC/Transition/SpecialBar/player").GetComponent<UIProgressBar>();
            member.sm.RevengeMgr.RevengeBar = GameObject.Find("RevengeBar/player").GetComponent<UIProgressBar>();
        }

        // The squad object takes the marker's position and rotation.
        playerSquad.transform.position = characterPos.position;
        playerSquad.transform.rotation = characterPos.rotation;
        
        // The QTE prefab path is built from the active member's faction and generation in lower
        // case: faction A and generation B load "menu_prefabs/qte/qte_a_b". Only the starting
        // active member receives SPQTE.
        Object myQteAssetBundle = UnityEngine.Resources.Load("menu_prefabs/qte/qte_" + playerSquadManager.ActiveSquadMember.MyInfo.Faction.ToLower() + "_" + playerSquadManager.ActiveSquadMember.MyInfo.Generation.ToLower(), typeof(GameObject));
        GameObject overlayQTE = (GameObject)Instantiate(myQteAssetBundle);
        playerSquadManager.ActiveSquadMember.SPQTE = overlayQTE.GetComponent<SpecialQTE>();

        return playerSquadManager;
    }

    private SquadManager CreateOpponentSquad(Transform characterPos)
    {
        GameObject opponentSquad = new GameObject("OpponentSqaud");

        if (Globals.OpponentSquad.Count == 0)
        {            
            Globals.OpponentSquad.Add(new RobotInfo("sumoistnoodle"));
        }

        SquadManager opponentSquadManager = (SquadManager)opponentSquad.AddComponent<SquadManager>();
        opponentSquadManager.Init(Globals.OpponentSquad, eUnitType.Opponent);

        foreach (SquadManager.Squad member in opponentSquadManager.SquadMemebers)
        {
            member.sm.HealthMgr.UnitType = eUnitType.Opponent;

            member.sm.HealthMgr.HealthBar = GameObject.Find("HealthBar/opponent/opponent").GetComponent<UIProgressBar>();
            member.sm.HealthMgr.LowHealthBar = GameObject.Find("HealthBar/opponent/opponent_low").GetComponent<UIProgressBar>();
            member.sm.AbilityMgr.AbilityBar = GameObject.Find("HUD/TC/Transition/SpecialBar/opponent").GetComponent<UIProgressBar>();
            member.sm.RevengeMgr.RevengeBar = GameObject.Find("RevengeBar/opponent").GetComponent<UIProgressBar>();
        }

        // The tag-team AI is added only for a multi-robot opponent squad. It uses m_gameCamera,
        // which Awake assigns before calling this method.
        if (Globals.OpponentSquad.Count > 1)
        {
            opponentSquad.AddComponent<TagTeamAI>().gameCamera = m_gameCamera;            
        }

        opponentSquad.transform.position = characterPos.position;
        opponentSquad.transform.rotation = characterPos.rotation;

        return opponentSquadManager;
    }

    private SpecialCameraNew CreateSpecialCamera()
    {
        GameObject specialCam = Instantiate((GameObject)CustomResources.Load("robots/camera/specialcamera_prefabs", TorriMexAB.mainBundle));
        m_Animation = specialCam.GetComponent<Animation>();        
        // Win clips are registered for the first robot of each squad only, and a missing clip is
        // skipped.
        AnimationClip clip = (AnimationClip)CustomResources.Load("robots/camera/specialcamera@" + Globals.PlayerSquad[0].StateManagerDataName + "_win", typeof(AnimationClip), TorriMexAB.mainBundle);
        if (clip != null)
        {
            m_Animation.AddClip(clip, clip.name);
        }

        clip = (AnimationClip)CustomResources.Load("robots/camera/specialcamera@" + Globals.OpponentSquad[0].StateManagerDataName + "_win", typeof(AnimationClip), TorriMexAB.mainBundle);
        if (clip != null)
        {
            m_Animation.AddClip(clip, clip.name);
        }

        int counter = 1;

        // Special-move clips are numbered from 1 upward and loaded until one is missing. If _1 and
        // _2 exist and _3 does not, two clips are added, and a gap in the numbering ends the scan.
        // The same scan then runs for the opponent.
        clip = (AnimationClip)CustomResources.Load("robots/camera/specialcamera@" + Globals.PlayerSquad[0].StateManagerDataName + "_specialmove1_" + counter.ToString(), typeof(AnimationClip), TorriMexAB.mainBundle);
        while (clip != null)
        {
            m_Animation.AddClip(clip, clip.name);
            counter++;
            clip = (AnimationClip)CustomResources.Load("robots/camera/specialcamera@" + Globals.PlayerSquad[0].StateManagerDataName + "_specialmove1_" + counter.ToString(), typeof(AnimationClip), TorriMexAB.mainBundle);
        }

        counter = 1;
        clip = (AnimationClip)CustomResources.Load("robots/camera/specialcamera@" + Globals.OpponentSquad[0].StateManagerDataName + "_specialmove1_" + counter.ToString(), typeof(AnimationClip), TorriMexAB.mainBundle);
        while (clip != null)
        {
            m_Animation.AddClip(clip, clip.name);
            counter++;
            clip = (AnimationClip)CustomResources.Load("robots/camera/specialcamera@" + Globals.OpponentSquad[0].StateManagerDataName + "_specialmove1_" + counter.ToString(), typeof(AnimationClip), TorriMexAB.mainBundle);
        }

        return (SpecialCameraNew)specialCam.GetComponent<SpecialCameraNew>();
    }
}
