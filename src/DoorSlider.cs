/*
 * A persistent singleton that plays door close and open animations with sound and particle
 * effects. Its screen-interface methods do nothing. Awake keeps the first instance across scene
 * loads and destroys later copies. CloseTheDoor and OpenTheDoor start timed sub-steps through
 * Invoke and return a duration callers can wait on.
 */
using UnityEngine;

public class DoorSlider : MenuBaseScreen, IMenuScreen
{
    private Animation doorAnimation;
    private Animation bottomDoorAnimation;
    private ParticleSystem doorHitSparks;
    private ParticleSystem doorOpenSmoke;

    public static DoorSlider Instance;

    protected override void Awake()
    {
        base.Awake();

        // This lookup runs before the duplicate check, so a copy about to be destroyed still
        // searches its children.
        GetAllHandler();

        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
        }
        else if (Instance != null)
        {
            Destroy(gameObject);
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
    }

    void OnGUI()
    {
	    
    }

    public void GetAllHandler()
    {
        doorAnimation = gameObject.GetComponent<Animation>();
        // Requires a child at door_lower_mid with an Animation, plus the two particle children
        // below it; a missing path throws here.
        bottomDoorAnimation = transform.Find("door_lower_mid").GetComponent<Animation>();
        doorHitSparks = transform.Find("door_lower_mid/DoorHitSparks").GetComponent<ParticleSystem>();
        doorOpenSmoke = transform.Find("door_lower_mid/DoorOpenSmoke").GetComponent<ParticleSystem>();

        // Raises particle playback speed: sparks to 3 and both smoke sub-systems to 2. The smoke
        // object needs at least two children.
        doorHitSparks.playbackSpeed = 3;
        doorOpenSmoke.transform.GetChild(0).GetComponent<ParticleSystem>().playbackSpeed = 2;
        doorOpenSmoke.transform.GetChild(1).GetComponent<ParticleSystem>().playbackSpeed = 2;
    }

    public void ShowScreen(bool immidiate = false)
    {

    }

    public bool HideScreen(bool immidiate = false)
    {
        return true;
    }

    public void UpdateScreen()
    {

    }

    public string BackScreenName()
    {
        return string.Empty;
    }

    #region Close and Open Door

    public float CloseTheDoor()
    {
        // Sound plays only once the UI sound dictionary has entries, and the key must then be
        // present.
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_DOOR_CLOSE"], Globals.SFXVol, false, "amtag_SFX");
        }
            
        float topDoorAnimLength = doorAnimation["doorclose"].length;
        float bottomDoorAnimLength = bottomDoorAnimation["bottomdoorcloseanimation"].length;

        doorAnimation.Play("doorclose");
        // The bottom door starts 0.5 s and the sparks 0.6 s before the top animation ends. Invoke
        // finds these methods by name string.
        Invoke("PlayBottomDoorAnimation", topDoorAnimLength - 0.5f);
        Invoke("PlayDoorHitSparksVFX", topDoorAnimLength - 0.6f);

        // Returns the sum of both lengths, not the overlapping end time. A 1.5 s top and 1.0 s
        // bottom return 2.5, while the bottom finishes at 2.0.
        return (topDoorAnimLength + bottomDoorAnimLength);
    }

    private void PlayBottomDoorAnimation()
    {
        bottomDoorAnimation.Play("bottomdoorcloseanimation");
    }

    private void PlayDoorHitSparksVFX()
    {
        doorHitSparks.Play();
    }

    public float OpenTheDoor()
    {
        if (UISFXHelper.uiSfxDict.Count > 0)
        {
            AudioManager.PlayClip(UISFXHelper.uiSfxDict["_UI_DOOR_OPEN"], Globals.SFXVol, false, "amtag_SFX");
        }
            
        float topDoorAnimLength = doorAnimation["dooropen"].length;
        doorAnimation.Play("dooropen");
        PlayDoorOpenSmokeVFX();
        // The bottom lights animation starts when the top finishes, and only the top length is
        // returned.
        Invoke("PlayBottomDoorLightsOffAnimation", topDoorAnimLength);

        return topDoorAnimLength;
    }

    private void PlayBottomDoorLightsOffAnimation()
    {
        bottomDoorAnimation.Play("bottomdoorlightsanimation");
    }

    private void PlayDoorOpenSmokeVFX()
    {
        doorOpenSmoke.Play();
    }
    #endregion

    void CloseButtonDelegate(IUIObject obj)
    {
    }




}
