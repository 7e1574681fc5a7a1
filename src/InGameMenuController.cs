/*
 * Runs one fight scene from the door opening until the scene is left. Start looks up the HUD,
 * squads and cameras. It fills in the names, buff icons, fight-type title, timer and ability
 * slots, then starts a chain of coroutines. That chain waits for the door, may play the intro
 * shots, switches to the main camera, shows the HUD and calls StartFight, which shows the start
 * popup and marks both fighters ready. Results come back through Knockout, DeclareResult,
 * FightOver and TimeUpEvent, which count rounds and then either start the next round or end in
 * ShowGameOver and LoadNextLevel. Update handles skipping the intro, the back key, a queued
 * time-up popup and any time scale left changed outside a pause.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameMenuController : PlayMotionBehaviour
{
    private GameCamera m_gameCamera;
    private Transform m_hud;
    private Transform m_ingameMenu;
    private GameObject m_goStunBar;
    /// <summary>
    /// Container for the round progress bars; SetFightTypeInfo shows it only for ROUND fights.
    /// </summary>
    private GameObject m_goRounds;

    private GameObject m_playerThumbnail;
    private GameObject m_opponentThumbnail;

    /// <summary>
    /// Created only for SURVIVE and TIME fights in SetFightTypeInfo, so it stays null in other
    /// modes and every use checks for null first.
    /// </summary>
    private Timer m_timer;
    private Transform m_buffs;
    private NotificationManager m_notiMgr;
	private PauseScreen m_pauseScreen;
	/// <summary>
	/// The HUD timer node is also the pause button: its value-changed delegate opens the pause
	/// screen, and the Timer component is added to the same GameObject.
	/// </summary>
	private UIButton m_pauseTimer;

    //Squad managers
    private SquadManager m_playerSM;
    private SquadManager m_opponentSM;

    private SpriteText m_stPlayerTxt;
    private SpriteText m_stOpponentTxt;

    /// <summary>
    /// Ability slots built by CreateAbilities and activated by _startFight each time a fight or
    /// round begins.
    /// </summary>
    private AbilityUIController m_playerCommonAbility;
    private AbilityUIController m_playerUniqueAbility;

    private AbilityUIController m_opponentCommonAbility;
    private AbilityUIController m_opponentUniqueAbility;

    /// <summary>
    /// Rounds won by each side; FightOver raises them and compares them with MAX_ROUND.
    /// </summary>
    private int m_playerWonRounds = 0;
    private int m_opponentWonRounds = 0;

    /// <summary>
    /// Wins needed to take a ROUND fight; with 2, each win fills half of a progress bar and the
    /// fight ends at 2-0 or 2-1.
    /// </summary>
    private int MAX_ROUND = 2;
    /// <summary>
    /// Time scale saved by OnApplicationPause before it freezes time during a special move;
    /// ShowGameOver puts it back if time is still frozen.
    /// </summary>
    private float m_tempTimeScale;

    private Transition m_controllerPanel;
    private Transition m_tapSwipePanel_1;
    private Transition m_tapSwipePanel_2;

    private Transition m_infoPanel;
    
    private RobotIntroLogo m_playerLogo;
    private RobotIntroLogo m_opponentLogo;

    private SpecialCamera m_SpecialCamera;
    
    /// <summary>
    /// True only while a tap may skip the intro shots; Update and the fade-in callbacks both check
    /// it, so clearing it stops the intro chain from going on.
    /// </summary>
    private bool m_IsIntroSkippable = false;

    /// <summary>
    /// Half of the door-open time reported by DoorSlider; the coroutines wait this long before the
    /// fight camera comes on. Stays 0 when the door is not opened.
    /// </summary>
    private float m_doorOpenDuration = 0.0f;
    /// <summary>
    /// Static gate read by ProcessBackButton and OnApplicationPause: pausing is ignored until a
    /// coroutine sets it after the door wait, and ShowGameOver clears it again.
    /// </summary>
    public static bool DoorOpened = false;
    /// <summary>
    /// Set by TimeUpEvent when a special move is running, so Update can show the time-up popup once
    /// both fighters have left their special moves.
    /// </summary>
    private bool m_queueTimeUpPopup = false;
    /// <summary>
    /// Mirrors the app's pause state from OnApplicationPause; Update leaves the time scale alone
    /// while it is true.
    /// </summary>
    private bool m_isGamePause;


    /// <summary>
    /// Runs before Start, so the pause screen reference exists when Start hides it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // Copies the global music volume into the value used whenever the background loop is
        // replayed here.
        Globals.MusicVol = Globals.Global_MusicVolume;

        // Moves the parent to its local origin; the intro logos found under this parent are later
        // placed relative to the squads.
        transform.parent.localPosition = Vector3.zero;
        m_ingameMenu = GameObject.Find("InGameMenu").transform;

        
        m_pauseScreen = m_ingameMenu.Find("PauseScreen").GetComponent<PauseScreen>();
		m_isGamePause = false;

    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        // Reset on each scene load because the flag is static and keeps its value from the
        // previous fight.
        DoorOpened = false;


        //Check if first time FTUE is set, as we don't want to stop the intro door otherwise.
        if (DoorSlider.Instance != null)
        {
            // The door opens when FTUE is complete, or when it is incomplete but past the INTRO
            // stage. During the INTRO stage the door stays shut and m_doorOpenDuration stays 0, so
            // the coroutines below start without waiting.
            if (FTUE.Instance.IsFTUEComplete == false)
            {
                if (FTUE.Instance.CurrentStageFTUE != eFTUE_STAGE.INTRO)
                {
                    m_doorOpenDuration = DoorSlider.Instance.OpenTheDoor();
                    // Only half of the door's opening time is waited on; if OpenTheDoor returns 2,
                    // the camera coroutines wait 1 second.
                    m_doorOpenDuration = m_doorOpenDuration / 2f;
                    GameObject.Find("first_fight_prepare_txt").GetComponent<SpriteText>().Text = string.Empty;
                }
            }
            else
            {
                m_doorOpenDuration =  DoorSlider.Instance.OpenTheDoor();
                m_doorOpenDuration = m_doorOpenDuration / 2f;
                GameObject.Find("first_fight_prepare_txt").GetComponent<SpriteText>().Text = string.Empty;
            }
            
        }

        // Restarts the background music from scratch: old music instances are stopped, unused
        // assets are released and a collection is forced before the looped track plays.
        AudioManager.StopAllInstancesWithTag("amtag_music");
        Resources.UnloadUnusedAssets();
        GC.Collect();
      
          AudioManager.PlayClipLoopInfinite(AudioManager.acBGMusic, Globals.MusicVol, true, "amtag_music");


		// Round counts start at zero on every scene load; only FightOver raises them.
		m_playerWonRounds = 0;
        m_opponentWonRounds = 0;

        m_IsIntroSkippable = false;

        // Scene objects are found by name, so if any of these names is missing from the scene,
        // GetComponent is called on null and throws here.
        m_gameCamera = GameObject.Find("Main Camera").GetComponent<GameCamera>();
        m_playerSM = GameObject.Find("PlayerSquad").GetComponent<SquadManager>();
        m_opponentSM = GameObject.Find("OpponentSqaud").GetComponent<SquadManager>();

        m_hud = GameObject.Find("HUD").transform;
        // UI Containers
        m_buffs = m_hud.Find("TC/Transition/buffs");
        m_notiMgr = GameObject.Find("NotificationManager").GetComponent<NotificationManager>();

        

        // Hides the pause screen found in Awake; Update's pause handling depends on whether it is
        // active.
        m_pauseScreen.HideScreen(false);

        m_goRounds = m_hud.Find("TC/Transition/Rounds").gameObject;

        m_pauseTimer = m_hud.Find("TC/Transition/Timer").GetComponent<UIButton>();


        m_SpecialCamera = GameObject.Find("SpecialCamera").GetComponent<SpecialCamera>();

        // HUD panels that ShowHUD and HideHUD slide on and off; Globals.FightControlType decides
        // which control panels are used.
        m_controllerPanel = m_hud.transform.Find("BC/InputManager").GetComponent<Transition>();
        m_tapSwipePanel_1 = m_hud.transform.Find("BL/abilities").GetComponent<Transition>();
        m_tapSwipePanel_2 = m_hud.transform.Find("BR/special_move").GetComponent<Transition>();

        m_infoPanel = m_hud.transform.Find("TC/Transition").GetComponent<Transition>();

		//Init player and opponent squad intro skillballoon
        m_playerLogo = transform.parent.Find("logos/player_logo_infight").GetComponent<RobotIntroLogo>();
        m_opponentLogo = transform.parent.Find("logos/opponent_logo_infight").GetComponent<RobotIntroLogo>();
        // Logos sit at fixed offsets from each squad (x of -0.6 for the player, 0.4 for the
        // opponent) and stay hidden until the intro shots enable them.
        m_playerLogo.transform.position = m_playerSM.transform.position + new Vector3(-0.6f, 2.2f, 3f);
        m_playerLogo.SetPlayerStats(Globals.PlayerSquad[0]);
        m_opponentLogo.transform.position = m_opponentSM.transform.position + new Vector3(0.4f, 2.2f, 3f);
        // The opponent logo gets a RobotInfo built from the opponent's name plus its stats rating,
        // while the player logo takes the squad entry directly.
        RobotInfo robo = new RobotInfo(Globals.OpponentSquad[0].Name);
        m_opponentLogo.SetOpponentStats(robo, Globals.OpponentSquad[0].Stats.Rating);

        //Thumbnail Images
        m_stPlayerTxt = m_hud.Find("TC/Transition/RobotNames/player").GetComponent<SpriteText>();
        m_stOpponentTxt = m_hud.Find("TC/Transition/RobotNames/opponent").GetComponent<SpriteText>();

        // Writes into m_stPlayerTxt and m_stOpponentTxt, so those two lookups must come first.
        LoadThumbnails();

        m_pauseTimer.SetValueChangedDelegate(PauseTimerDelegate);

        // Must run before any fight start, since it creates the m_timer that _startFight enables.
        SetFightTypeInfo();

        // Reads each squad's ActiveSquadMember, so both squad managers must already be found.
        CreateAbilities();

        // Each buff icon that is not equipped is dimmed to 25% alpha; equipped ones keep their
        // colour.
        if (BuffManager.Instance.HealthBuffStatus != eBuffStatus.Equipped)
        {
            m_buffs.Find("health").GetComponent<UIButton>().SetColor(new Color(1, 1, 1, .25F));
        }
        if (BuffManager.Instance.LightAttackBuffStatus != eBuffStatus.Equipped)
        {
            m_buffs.Find("light").GetComponent<UIButton>().SetColor(new Color(1, 1, 1, .25F));
        }
        if (BuffManager.Instance.HeavyAttackBuffStatus != eBuffStatus.Equipped)
        {
            m_buffs.Find("heavy").GetComponent<UIButton>().SetColor(new Color(1, 1, 1, .25F));
        }
        if (BuffManager.Instance.AbilityBuffStatus != eBuffStatus.Equipped)
        {
            m_buffs.Find("ability").GetComponent<UIButton>().SetColor(new Color(1, 1, 1, .25F));
        }
        if (BuffManager.Instance.RevengeBuffStatus != eBuffStatus.Equipped)
        {
            m_buffs.Find("revenge").GetComponent<UIButton>().SetColor(new Color(1, 1, 1, .25F));
        }

        m_playerLogo.gameObject.SetActive(false);
        m_opponentLogo.gameObject.SetActive(false);

        // PvP fights go to the name banner and other fights go to MainGameCamera; neither branch
        // plays the intro shots, which begin at StartPlayerIntro.
        if (Globals.FightCategory == eFightCategory.PvP_FIGHT)
        {
            StartCoroutine(ShowPvPPlayersNames());
        }
        else
        {
            StartCoroutine(MainGameCamera());
        }
    }

    /// <summary>
    /// Intro chain: marks the intro as skippable, waits for the door, plays the player shot, then
    /// on fade-in starts StartOpponentIntro only if no tap has cleared m_IsIntroSkippable in the
    /// meantime.
    /// </summary>
    IEnumerator StartPlayerIntro()
    {
        m_IsIntroSkippable = true;
        yield return new WaitForSeconds(m_doorOpenDuration);

        DoorOpened = true;
       
        //Fade Gui Semi Transparent
        m_notiMgr.FadeOut(true);
       
        //Play player animation
        yield return StartCoroutine(PlayerIntro());
        
        //Gui again
        m_notiMgr.FadeIn(true, () =>
        {
            // Checked inside the callback because a tap during the shot clears the flag and has
            // already started MainGameCamera; going on would play the opponent shot over it.
            if (m_IsIntroSkippable)
            {
                StartCoroutine(StartOpponentIntro());
            }
        });
    }

    IEnumerator PlayerIntro()
    {
        yield return new WaitForEndOfFrame();

        // Only the player squad and logo are shown for this shot; the opponent squad stays hidden
        // until OpponentIntro or SwitchToMainCamera.
        m_playerSM.gameObject.SetActive(true);
        m_playerLogo.gameObject.SetActive(true);
        m_opponentSM.gameObject.SetActive(false);

		m_playerSM.ActiveSquadMember.SetState ("intro", 0.1f);

        // The special camera returns the length of its shot, which is waited out so the caller
        // resumes when the shot ends.
        float time = m_SpecialCamera.ActivatePlayerIntroCam(m_playerSM.transform.position,m_playerSM.transform.localEulerAngles.y);

		yield return new WaitForSeconds (time);
    }

	//Skip the coroutine and camera to opponent
    IEnumerator StartOpponentIntro()
    {
        //Fade Gui Semi Transparent
        m_notiMgr.FadeOut(true);

        //Play opponent animation
        yield return StartCoroutine(OpponentIntro());
        
        //Gui again
        m_notiMgr.FadeIn(true, () =>
        {
            // Same guard as in StartPlayerIntro, so a tap that already jumped to MainGameCamera is
            // not followed by a second run of it.
            if (m_IsIntroSkippable)
            {
                StartCoroutine(MainGameCamera());
            }
        });
    }

    IEnumerator OpponentIntro()
    {
        // Hides the player side before the frame wait, so only the opponent is visible in its
        // shot.
        m_playerSM.gameObject.SetActive(false);
        m_playerLogo.gameObject.SetActive(false);
        m_opponentSM.gameObject.SetActive(true);
        m_opponentLogo.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();

        m_opponentSM.ActiveSquadMember.SetState ("intro", 0.1f);

        float time = m_SpecialCamera.ActivateOpponentIntroCam(m_opponentSM.transform.position, m_opponentSM.transform.localEulerAngles.y);

		yield return new WaitForSeconds (time);
        
    }

    /// <summary>
    /// Common way into the fight from the door, the end of the intro or a skip tap: waits the door
    /// time, sets DoorOpened so pausing works, ends skippability and fades the GUI before
    /// GameCameraOn.
    /// </summary>
    IEnumerator MainGameCamera()
    {
        yield return new WaitForSeconds(m_doorOpenDuration);

        DoorOpened = true;
        
        m_IsIntroSkippable = false;

        m_notiMgr.FadeOut(true);
        yield return new WaitForEndOfFrame();


        StartCoroutine(GameCameraOn());
    }

    /// <summary>
    /// Brings both squads back, resets them to their start positions and facing, hides the intro
    /// logos and turns off the special camera before the HUD appears.
    /// </summary>
    void SwitchToMainCamera()
    {
        m_playerSM.gameObject.SetActive(true);
        m_opponentSM.gameObject.SetActive(true);

        m_playerSM.Reset();
        m_opponentSM.Reset();

        m_playerSM.ActiveSquadMember.ReAlign();
        m_opponentSM.ActiveSquadMember.ReAlign();

        m_playerLogo.gameObject.SetActive(false);
        m_opponentLogo.gameObject.SetActive(false);
        m_SpecialCamera.DisableSpecialCamera();
    }

    /// <summary>
    /// Shows the HUD and gives its transitions 0.3 seconds before GameCameraOn goes on.
    /// </summary>
    IEnumerator ShowController()
    {
        ShowHUD();
		yield return new WaitForSeconds (0.3f);
    }

    /// <summary>
    /// PvP counterpart of MainGameCamera: after the same door wait it shows both display names, and
    /// GameCameraOn starts only from the banner's completion callback.
    /// </summary>
    IEnumerator ShowPvPPlayersNames()
    {
        yield return new WaitForSeconds(m_doorOpenDuration);

        DoorOpened = true;

        m_IsIntroSkippable = false;

        m_notiMgr.FadeOut(true);
        yield return new WaitForEndOfFrame();

        //wait until the names animation are over
        m_notiMgr.ShowPvPPlayersName(ServerCodeWrapper.Instance.MyPvPProfile.DisplayName, ServerCodeWrapper.Instance.OpponentProfile.DisplayName, () =>
        {
            StartCoroutine(GameCameraOn());
        });
    }

    /// <summary>
    /// Total delay from here to StartFight is the 0.3 seconds inside ShowController plus the 0.5
    /// second Invoke.
    /// </summary>
    IEnumerator GameCameraOn()
    {
        //Activate main Camera.
        SwitchToMainCamera();

        //Start Fight
        yield return StartCoroutine(ShowController());
        // Invoke looks the method up by name, so renaming StartFight stops the fight from starting
        // without a compile error.
        Invoke("StartFight", 0.5f);
        
    }

    void Update()
    {
        base.Update();

        #region ISKIPPABLE INTRO HANDLING
        // A tap during the intro stops every coroutine on this behaviour, including the intro
        // chain and its waits, and restarts from MainGameCamera; clearing the flag first stops any
        // pending fade-in callback from going on.
        if (m_IsIntroSkippable && Input.GetMouseButtonDown(0))
        {
            m_IsIntroSkippable = false;
            StopAllCoroutines();
            StartCoroutine(MainGameCamera());
        }
        #endregion

        //Handle hardware back key
        if (Input.GetKeyDown(KeyCode.Escape))
            ProcessBackButton();

        #region DISPLAY TIME UP
        // A queued time-up popup is held until neither fighter is in a special move, then shown
        // once.
        if(m_queueTimeUpPopup && !m_playerSM.ActiveSquadMember.IsInSpecialMove && !m_opponentSM.ActiveSquadMember.IsInSpecialMove)
        {
            m_notiMgr.ShowTimeUp(() =>
            {
            });
        
            m_queueTimeUpPopup = false;
        }
        #endregion

        #region PAUSE HANDLING
        // When the app is not paused and the pause screen is closed, any other time scale returns
        // to 1. Once the app resumes, this also ends the freeze that OnApplicationPause sets
        // during a special move.
        if (!m_isGamePause && !m_pauseScreen.gameObject.activeSelf && Time.timeScale != 1.0f)
        {
            Time.timeScale = 1.0f;
        }
        
        #endregion
    }

	private void OnApplicationPause(bool pauseStatus)
	{
		// Stored first so Update leaves the time scale alone while the app is in the background.
		m_isGamePause = pauseStatus;
        // Ignored before the door opens. Outside special moves the pause screen opens; during one,
        // time is frozen instead and the old scale is saved in m_tempTimeScale.
        if(pauseStatus && DoorOpened == true)
        {
            if (!m_playerSM.ActiveSquadMember.IsInSpecialMove && !m_opponentSM.ActiveSquadMember.IsInSpecialMove)
            {
                m_pauseScreen.ShowScreen(false);
            }
            else
            {
                m_tempTimeScale = Time.timeScale;
                Time.timeScale = 0;
            }
        }
		
	}

    /// <summary>
    /// Sets the named layer on the transform and then on every descendant, depth first.
    /// </summary>
    void ChangeLayersRecursively(Transform trans, string layerName)
    {
        trans.gameObject.layer = LayerMask.NameToLayer(layerName);

        foreach (Transform child in trans)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    /// <summary>
    /// Stops both fighters from acting and shows the knockout popup. It then plays the player's win
    /// sequence clip if its health is above zero, otherwise the lose clip.
    /// </summary>
    public void Knockout()
    {
        m_playerSM.ActiveSquadMember.IsReadyToFight = false;
        m_opponentSM.ActiveSquadMember.IsReadyToFight = false;
        
        m_notiMgr.ShowKnockout(() =>
        {
        });
        
        if (m_playerSM.ActiveSquadMember.HealthMgr.Health > 0)
        {
            if (FightSFXHelper.roboFightSfxDict.Count > 0)
            {
                // The clip key is the active member's name plus a suffix; a member named X gives
                // X_CHR_WIN_SEQ.
                AudioManager.PlayClip(FightSFXHelper.roboFightSfxDict[m_playerSM.ActiveSquadMember.name + "_CHR_WIN_SEQ"], Globals.SFXVol, false, "amtag_SFX");
            }
        }
        else
        {
            if (FightSFXHelper.roboFightSfxDict.Count > 0)
            {
                AudioManager.PlayClip(FightSFXHelper.roboFightSfxDict[m_playerSM.ActiveSquadMember.name + "_CHR_LOSE_SEQ"], Globals.SFXVol, false, "amtag_SFX");
            }
        }
    }
    /// <summary>
    /// The loser is decided by the player's health alone: above zero means the opponent lost, and
    /// zero or below means the player lost.
    /// </summary>
    public void DeclareResult()
    {
        if (m_playerSM.ActiveSquadMember.HealthMgr.Health > 0)
        {
            FightOver(eUnitType.Opponent);
        }
        else
        {
            FightOver(eUnitType.Player);
        }
    }

    /// <summary>
    /// Credits the round to the winner, records FightResult and shows the matching popup; the
    /// popup's callback either sets up the next round or ends the fight.
    /// </summary>
    public void FightOver(eUnitType whoLost)
    {

        // Ability sounds are stopped before either result popup.
        AudioManager.StopAllInstancesWithTag("amtag_ability_sfx");

        //If Player is loser
        if (whoLost == eUnitType.Player)
        {
            m_opponentWonRounds++;
            Globals.FightResult = eFightResult.LOSE;
            m_notiMgr.ShowLose(() =>
            {
                if (Globals.FightType == eFightType.ROUND)
                {
                    // Bars show wins as a fraction of MAX_ROUND: with 1 win and MAX_ROUND at 2, a
                    // bar reads 0.5.
                    m_hud.Find("TC/Transition/Rounds/player").GetComponent<UIProgressBar>().Value = m_playerWonRounds * (1.0f / MAX_ROUND);
                    m_hud.Find("TC/Transition/Rounds/opponent").GetComponent<UIProgressBar>().Value = m_opponentWonRounds * (1.0f / MAX_ROUND);

                    // Another round is played only while both sides are below MAX_ROUND, so 1-1
                    // goes on while 2-0 or 2-1 ends the fight. Fight types other than ROUND end
                    // after a single result.
                    if (m_playerWonRounds < MAX_ROUND && m_opponentWonRounds < MAX_ROUND)
                    {
                        ShowHUD();

                        //Reset Player and Holder position
                        m_playerSM.Reset();
                        m_opponentSM.Reset();

                        //Realign to centre
                        m_playerSM.ActiveSquadMember.ReAlign();
                        m_opponentSM.ActiveSquadMember.ReAlign();

                        // GetComponent here expects the opponent's active member to carry an
                        // AIGenericSL2, whose parameters are reset for the new round.
                        m_opponentSM.ActiveSquadMember.GetComponent<AIGenericSL2>().ResetParameters();

                        GameObject.Find("InputManager").GetComponent<InputManager>().ResetAbility();

                        //Find Completed round number
                        int cRoundNumber = m_playerWonRounds + m_opponentWonRounds;

                        AudioManager.StopAllInstancesWithTag("amtag_music");
                        Resources.UnloadUnusedAssets();
                        GC.Collect();

                        AudioManager.PlayClipLoopInfinite(AudioManager.acBGMusic, Globals.MusicVol, true, "amtag_music");

                        // The next round starts straight from the popup callback through
                        // _startFight, skipping StartFight's fight-start popup and input enabling.
                        m_notiMgr.ShowNextRound(cRoundNumber, () =>
                        {
                            _startFight();
                        });
                        
                        m_gameCamera.Snap();
                    }
                    else
                    {
                        ShowGameOver();
                    }
                }
                else
                {
                    ShowGameOver();
                }
            });
        }
        else
        {
            // Mirrors the losing branch, with the player credited instead.
            m_playerWonRounds++;
            Globals.FightResult = eFightResult.WIN;
            //We are showing the win popup for the optimal performance FTUE tutorial fight on the first stage
            if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT && FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO)
            {
                // The tutorial stage moves from INTRO to INTRO_HIT_LIST and is saved as soon as
                // the tutorial fight is won, before the win popup.
                FTUE.Instance.CurrentStageFTUE = eFTUE_STAGE.INTRO_HIT_LIST;
                FTUE.Instance.SaveCurrentFTUEStage();
            }
            m_notiMgr.ShowWin(() =>
            {
                if (Globals.FightType == eFightType.ROUND)
                {

                    m_hud.Find("TC/Transition/Rounds/player").GetComponent<UIProgressBar>().Value = m_playerWonRounds * (1.0f / MAX_ROUND);
                    m_hud.Find("TC/Transition/Rounds/opponent").GetComponent<UIProgressBar>().Value = m_opponentWonRounds * (1.0f / MAX_ROUND);

                    if (m_playerWonRounds < MAX_ROUND && m_opponentWonRounds < MAX_ROUND)
                    {
                        ShowHUD();

                        //Reset Player and Holder position
                        m_playerSM.Reset();
                        m_opponentSM.Reset();

                        //Realign to centre
                        m_playerSM.ActiveSquadMember.ReAlign();
                        m_opponentSM.ActiveSquadMember.ReAlign();

                        m_opponentSM.ActiveSquadMember.GetComponent<AIGenericSL2>().ResetParameters();

                        GameObject.Find("InputManager").GetComponent<InputManager>().ResetAbility();

                        //Find Completed round number
                        int cRoundNumber = m_playerWonRounds + m_opponentWonRounds;

                        AudioManager.StopAllInstancesWithTag("amtag_music");
                        Resources.UnloadUnusedAssets();
                        GC.Collect();

                        AudioManager.PlayClipLoopInfinite(AudioManager.acBGMusic, Globals.MusicVol, true, "amtag_music");

                        m_notiMgr.ShowNextRound(cRoundNumber, () =>
                        {
                            _startFight();
                        });

                        m_gameCamera.Snap();
                    }
                    else
                    {
                        ShowGameOver();
                    }
                }
                else
                {
                    ShowGameOver();
                }
            });
        }
    }

    /// <summary>
    /// Stores a signed star count: the player's count on a win, or the opponent's count negated on
    /// a loss, so 3 opponent stars saves -3.
    /// </summary>
    public void SaveStarCount()
    {
        int starcount = 0;
        if(Globals.FightResult == eFightResult.WIN)
        {
            starcount = m_playerSM.ActiveSquadMember.HealthMgr.StarCount;
        }
        else
        {
            starcount = m_opponentSM.ActiveSquadMember.HealthMgr.StarCount *-1;
        }
        Globals.WinStarCount = starcount;  
    }
    
    /// <summary>
    /// Ends the scene. It frees fight sounds and assets, resets buffs, saves stars for league and
    /// PvP fights and undoes a time freeze. It then closes the door and loads the next level after
    /// the door's close time.
    /// </summary>
    public void ShowGameOver()
    {
        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            FightSFXHelper.roboFightSfxDict.Clear();
        }

        Resources.UnloadUnusedAssets();
        GC.Collect();

        BuffManager.Instance.ResetAllBuffs();
        if (Globals.FightCategory == eFightCategory.LEAGUE_FIGHT || Globals.FightCategory == eFightCategory.PvP_FIGHT)
        {
            SaveStarCount();
        }
        // Time is 0 only if OnApplicationPause froze it during a special move; the saved scale is
        // restored so the scaled-time Invoke below can fire.
        if(Time.timeScale == 0)
        {
            Time.timeScale = m_tempTimeScale;
        }
        float closeDoorTime = 0;
        // Clearing DoorOpened here stops the back key and app pause from opening the pause screen
        // while the door closes.
        DoorOpened = false;
        if (DoorSlider.Instance != null)
        {
            closeDoorTime = DoorSlider.Instance.CloseTheDoor();
        }
       
        m_notiMgr.FadeIn(false);
     
        // Without a DoorSlider the close time stays 0 and the level loads almost at once.
        Invoke("LoadNextLevel", closeDoorTime);
    }

    public void LoadNextLevel()
    {
        // The same target scene is set whatever the result.
        LoadLevel.NextLevel = "grade1_garage";
        Application.LoadLevel("Loading");
    }

    /// <summary>
    /// Slides on the info panel plus either the joystick panel or both tap-swipe panels, chosen by
    /// FightControlType; HideHUD reverses the same choice.
    /// </summary>
    public void ShowHUD()
    {
        this.m_infoPanel.TransitToOnScreen();

        if (Globals.FightControlType == eFightControlType.Joystick)
            this.m_controllerPanel.TransitToOnScreen();
        else
        {
            this.m_tapSwipePanel_1.TransitToOnScreen();
            this.m_tapSwipePanel_2.TransitToOnScreen();
        }
    }

    public void HideHUD()
    {
        this.m_infoPanel.TransitToOffScreen();

        if (Globals.FightControlType == eFightControlType.Joystick)
            this.m_controllerPanel.TransitToOffScreen();
        else
        {
            this.m_tapSwipePanel_1.TransitToOffScreen();
            this.m_tapSwipePanel_2.TransitToOffScreen();
        }
    }

    /// <summary>
    /// Stops the countdown, drops any queued time-up popup and clears both fighters' isTimeUp
    /// flags; m_timer is null outside the timed modes.
    /// </summary>
    public void DisableTime()
    {
        if(m_timer != null)
        {
            m_timer.TimerEnabled = false;
        }
        m_queueTimeUpPopup = false;
        m_playerSM.ActiveSquadMember.isTimeUp = false;
        m_opponentSM.ActiveSquadMember.isTimeUp = false;
    }

    /// <summary>
    /// Unlike the next-round path in FightOver, this goes through StartFight, so the fight-start
    /// popup and input enabling run again.
    /// </summary>
    public void RestartFight()
    {
        // The knockout's win state hid the HUD; the next bout shows it, as the next round does.
        ShowHUD();

        //Reset Player and Holder position
        m_playerSM.Reset();
        m_opponentSM.Reset();

        //Realign to centre
        m_playerSM.ActiveSquadMember.ReAlign();
        m_opponentSM.ActiveSquadMember.ReAlign();

        GameObject.Find("InputManager").GetComponent<InputManager>().ResetAbility();
       
        m_gameCamera.Snap();

        StartFight();
    }

	/// <summary>
	/// The back key pauses only when the pause screen is not already showing and the door is open;
	/// it reuses the timer button's handler with a null sender.
	/// </summary>
	private void ProcessBackButton()
	{
        if (!m_pauseScreen.gameObject.activeSelf && DoorOpened == true)
        {
            PauseTimerDelegate(null);
        }
	}

    /// <summary>
    /// On progression level 1 of a league fight, a three-star help bubble is shown for 4 seconds
    /// and hidden again by an Invoke after 10. The fight-start popup's callback then loads the
    /// tutorial prefab for tutorial fights, or enables all input otherwise, before calling
    /// _startFight.
    /// </summary>
    private void StartFight()
    {
        if (PlayerProgression.Instance.SelectedProgressionLevel == 1 && Globals.FightCategory == eFightCategory.LEAGUE_FIGHT)
        {
            HelpBubble.ShowBubbleFTUE(m_playerSM.ActiveSquadMember.HealthMgr.ThreeStarPos, InfoBubble.eBubbleAlignement.TopLeft, string.Empty, MenuBaseScreen.GetTextByTextID("three_star_info"), 4f);
            Invoke("HideThreeStarHelpBubble", 10f);
        }

        m_notiMgr.ShowFightStart(() =>
        {
            if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
            {
                // Tutorial fights do not enable InputManager here; the spawned prefab is renamed
                // to FightTutorial instead of keeping Unity's clone name.
                Instantiate(Resources.Load("menu_prefabs/FightTutorial")).name = "FightTutorial";

                if (FTUE.Instance.CurrentStageFTUE == eFTUE_STAGE.INTRO)
                {
                    CustomAnalytics.PostCustomEvent_ST1_ST2_N_V("first_time_user_experience_v2", "current_stage", "first_time_tutorial_fight_loaded", 0);
                }
            }
            else
            {
                GameObject.Find("InputManager").GetComponent<InputManager>().EnableAll();
            }

            _startFight();
        });


    }

    /// <summary>
    /// Marks both fighters ready, starts the timer if one exists and activates the ability slots;
    /// used both for the first round and for each next round.
    /// </summary>
    private void _startFight()
    {
        m_playerSM.ActiveSquadMember.IsReadyToFight = true;
        m_opponentSM.ActiveSquadMember.IsReadyToFight = true;
        //Enable Timer 

        if (m_timer != null)
        {
            m_timer.TimerEnabled = true;
        }

        if (m_playerCommonAbility != null)
        {
            m_playerCommonAbility.Activate();
        }
        if (m_playerUniqueAbility != null)
        {
            m_playerUniqueAbility.Activate();
        }

        if (m_opponentCommonAbility != null)
        {
            m_opponentCommonAbility.Activate();
        }
        if (m_opponentUniqueAbility != null)
        {
            m_opponentUniqueAbility.Activate();
        }
    }

    private void HideThreeStarHelpBubble()
    {
        HelpBubble.HideBubble();
    }

    /// <summary>
    /// In PvP the player text puts the trophy count after the name and the opponent text puts it
    /// before. Other fights show localized names from text IDs such as robot_name_ followed by the
    /// first squad entry's name.
    /// </summary>
    private void LoadThumbnails()
    {
        if (Globals.FightCategory == eFightCategory.PvP_FIGHT)
        {
            m_stPlayerTxt.Text = ServerCodeWrapper.Instance.MyPvPProfile.DisplayName + "    ‡" + ServerCodeWrapper.Instance.MyPvPProfile.PvPTrophies;
            m_stOpponentTxt.Text = "‡" + ServerCodeWrapper.Instance.OpponentProfile.PvPTrophies + "    " + ServerCodeWrapper.Instance.OpponentProfile.DisplayName;
        }
        else
        {
            m_stPlayerTxt.Text = MenuBaseScreen.GetTextByTextID("robot_name_"+Globals.PlayerSquad[0].Name);
            m_stOpponentTxt.Text = MenuBaseScreen.GetTextByTextID("robot_name_" + Globals.OpponentSquad[0].Name);
        }
    }

    /// <summary>
    /// Sets the fight-type title and shows the round bars only for ROUND. For SURVIVE and TIME it
    /// adds a Timer to the timer node that counts Globals.FightTime and calls TimeUpEvent when it
    /// ends. Other types leave m_timer null, and a type not listed leaves the title empty.
    /// </summary>
    private void SetFightTypeInfo()
    {
        string fightTypeTxt = string.Empty;

        // Blanked so that modes without a timer show no value on the timer node.
        m_pauseTimer.gameObject.GetComponentInChildren<SpriteText>().Text = string.Empty;

        m_goRounds.SetActive(false);

        switch (Globals.FightType)
        {
            case eFightType.ROUND:
                m_goRounds.SetActive(true);
                fightTypeTxt = MenuBaseScreen.GetTextByTextID("roundmode_title");
                break;

            case eFightType.SURVIVE:
                m_timer = m_pauseTimer.gameObject.AddComponent<Timer>();
                m_timer.TimerVal = Globals.FightTime;
                m_timer.TimeUpEvent += TimeUpEvent;
                fightTypeTxt = MenuBaseScreen.GetTextByTextID("survivalmode_title");
                break;

            case eFightType.TIME:
                m_timer = m_pauseTimer.gameObject.AddComponent<Timer>();
                m_timer.TimerVal = Globals.FightTime;
                m_timer.TimeUpEvent += TimeUpEvent;
                fightTypeTxt = MenuBaseScreen.GetTextByTextID("timemode_title");
                break;
            case eFightType.KO:
                fightTypeTxt = MenuBaseScreen.GetTextByTextID("komode_title");
                break;
            case eFightType.TUTORIAL:
                fightTypeTxt = MenuBaseScreen.GetTextByTextID("komode_title");
                break;
            case eFightType.BOSS:
                fightTypeTxt = MenuBaseScreen.GetTextByTextID("roundmode_title");
                break;
        }

        m_hud.Find("TC/Transition/fight_type_holder/fight_type").GetComponent<SpriteText>().Text = fightTypeTxt;
    }


    /// <summary>
    /// Builds four ability slots: common and unique, for the player and the opponent. Each adds an
    /// AbilityUIController to a HUD node, links it to the active squad member and its ability, and
    /// parents a button prefab named after the ability type in lower case, so a type X loads
    /// menu_prefabs/abilities/x_button.
    /// </summary>
    private void CreateAbilities()
    {
        // player 

        //Common 
        m_playerCommonAbility = m_hud.Find("TC/Transition/Abilities/player/common").gameObject.AddComponent<AbilityUIController>();
        m_playerCommonAbility.RobotSM = m_playerSM.ActiveSquadMember;
        m_playerCommonAbility.Ability = m_playerSM.ActiveSquadMember.MyInfo.CommonAbility;
        string abilityName = m_playerSM.ActiveSquadMember.MyInfo.CommonAbility.AbilityType.ToString().ToLower();
        // Resources.Load returns null for a missing prefab and Instantiate then throws, so each
        // ability type needs a matching _button prefab.
        GameObject buttonUI = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + abilityName + "_button"));
        // Parented and set to local zero so the button sits exactly on its slot.
        buttonUI.transform.parent = m_playerCommonAbility.transform;
        buttonUI.transform.localPosition = Vector3.zero;

        //Unique
        m_playerUniqueAbility = m_hud.Find("TC/Transition/Abilities/player/unique").gameObject.AddComponent<AbilityUIController>();
        m_playerUniqueAbility.RobotSM = m_playerSM.ActiveSquadMember;
        m_playerUniqueAbility.Ability = m_playerSM.ActiveSquadMember.MyInfo.UniqueAbility;
        abilityName = m_playerSM.ActiveSquadMember.MyInfo.UniqueAbility.AbilityType.ToString().ToLower();
        buttonUI = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + abilityName + "_button"));
        buttonUI.transform.parent = m_playerUniqueAbility.transform;
        buttonUI.transform.localPosition = Vector3.zero;

        //Opponent
        //Common 
        m_opponentCommonAbility = m_hud.Find("TC/Transition/Abilities/opponent/common").gameObject.AddComponent<AbilityUIController>();
        m_opponentCommonAbility.RobotSM = m_opponentSM.ActiveSquadMember;
        m_opponentCommonAbility.Ability = m_opponentSM.ActiveSquadMember.MyInfo.CommonAbility;
        abilityName = m_opponentSM.ActiveSquadMember.MyInfo.CommonAbility.AbilityType.ToString().ToLower();
        buttonUI = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + abilityName + "_button"));
        buttonUI.transform.parent = m_opponentCommonAbility.transform;
        buttonUI.transform.localPosition = Vector3.zero;

        //Unique
        m_opponentUniqueAbility = m_hud.Find("TC/Transition/Abilities/opponent/unique").gameObject.AddComponent<AbilityUIController>();
        m_opponentUniqueAbility.RobotSM = m_opponentSM.ActiveSquadMember;
        m_opponentUniqueAbility.Ability = m_opponentSM.ActiveSquadMember.MyInfo.UniqueAbility;
        abilityName = m_opponentSM.ActiveSquadMember.MyInfo.UniqueAbility.AbilityType.ToString().ToLower();
        buttonUI = (GameObject)Instantiate(Resources.Load("menu_prefabs/abilities/" + abilityName + "_button"));
        buttonUI.transform.parent = m_opponentUniqueAbility.transform;
        buttonUI.transform.localPosition = Vector3.zero;
    }

	/// <summary>
	/// Plays the tap sound, mutes the ability SFX tag while SFX is audible, then opens the pause
	/// screen; obj is never read, which lets ProcessBackButton pass null.
	/// </summary>
	private void PauseTimerDelegate(IUIObject obj)
	{
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_BUTTON_TAP_QUICK"], Globals.SFXVol, false, "amtag_SFX");
        }

        if(Globals.SFXVol != 0)
        {
            AudioManager.UpdateVolumeForTag("amtag_ability_sfx", 0);
        }

		m_pauseScreen.ShowScreen(false);
	}

	/// <summary>
	/// Raised by the Timer when the countdown ends. Both fighters stop, and the timed-out side is
	/// flagged: the player in TIME, the opponent in SURVIVE. That side plays disappointment if it
	/// is idle or blocking. The time-up popup shows now, or is queued for Update while a special
	/// move runs.
	/// </summary>
	private void TimeUpEvent()
	{
		m_playerSM.ActiveSquadMember.IsReadyToFight = false;
		m_opponentSM.ActiveSquadMember.IsReadyToFight = false;
		
		if (Globals.FightType == eFightType.TIME)
		{
            m_playerSM.ActiveSquadMember.isTimeUp = true;
            if (m_playerSM.ActiveSquadMember.IsIdle|| m_playerSM.ActiveSquadMember.IsInBlock)
            {
                m_playerSM.ActiveSquadMember.SetState("disappointment", 0.1f);
            }
		}
		if (Globals.FightType == eFightType.SURVIVE)
		{
            m_opponentSM.ActiveSquadMember.isTimeUp = true;
            if (m_opponentSM.ActiveSquadMember.IsIdle || m_opponentSM.ActiveSquadMember.IsInBlock)
            {
                m_opponentSM.ActiveSquadMember.SetState("disappointment", 0.1f);
            }
		}

        if(m_playerSM.ActiveSquadMember.IsInSpecialMove || m_opponentSM.ActiveSquadMember.IsInSpecialMove)
        {
            m_queueTimeUpPopup = true;
        }
        else
        {
            m_notiMgr.ShowTimeUp(() =>
            {
            });
        }
	}
}
