/*
 * Turns animation events on a robot into visual effects, sounds, slow motion, camera zoom and
 * camera shake. Most handlers take one event string, often of the form name~bone~duration. They
 * look the effect up in the EffectManager found in Awake, resolve a bone under this robot and
 * instantiate the effect's prefab there. Effects from On are tracked in m_activeEffects for Off
 * and SwitchOffTrails, while ability effects go to m_activeAbilityEffects (and abilitySteps for
 * step effects) for the kill and step-off methods. Slow motion and zoom only set targets and
 * flags, and Update eases Time.timeScale and the camera field of view toward them each frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using Thinksquirrel.Utilities;

/// <summary>
///  Obtains effect name from the animation event and plays the corresponding
///  visual effect attached to the robot.
/// </summary>
public class AnimEventListner : PlayMotionBehaviour
{
    #region CLASS/INSTANCES
    /// <summary>
    /// Set from the GameObject name in Start. It is the prefix of every sound key and the bone name
    /// used by EffectOnRobotName and SwitchOnLight.
    /// </summary>
    private string roboName;

    /// <summary>
    /// Found by name in Awake. When it is missing, most spawn handlers return at once.
    /// </summary>
    private EffectManager m_effectManager;
    /// <summary>
    /// Only On adds here. Off removes entries by name, and SwitchOffTrails empties it, calling
    /// turnOff on each one.
    /// </summary>
    private List<EffectType> m_activeEffects = new List<EffectType>();
    /// <summary>
    /// Filled by AbilityTrigger, AbilityTriggerStepOn and AbilityTriggerDeleteble, and destroyed
    /// from by KillAllAbilityEffects and KillSpecificAbilityVFX.
    /// </summary>
    public List<GameObject> m_activeAbilityEffects = new List<GameObject>();
    /// <summary>
    /// Step effects waiting for AbilityTriggerStepOff. The list is emptied after each call.
    /// </summary>
    public List<GameObject> abilitySteps = new List<GameObject>();
    /// <summary>
    /// While it holds a live object, SwitchOnLight does nothing.
    /// </summary>
    public GameObject specialMoveSpotlight;
    public StateManager m_sm;

    #endregion

    #region SLOWMOTION_VARIABLES

    /// <summary>
    /// Target for both directions: StartSlowMotion sets the slow scale, and StopSlowMotion replaces
    /// it with m_originalTimeScale.
    /// </summary>
    private float m_targetTimeScale = 0.1f;
    /// <summary>
    /// Scale saved by StartSlowMotion. StopSlowMotion and SwitchOffTrails return to it.
    /// </summary>
    private float m_originalTimeScale = 1.0f;
    /// <summary>
    /// Set by the start and stop methods and cleared by Update once the target is reached.
    /// </summary>
    private bool m_normalToSlowMotion = false;
    private bool m_slowToNormalMotion = false;
    /// <summary>
    /// Static, so it is shared by every listener: while one robot is in slow motion, the other's
    /// StartSlowMotion returns early. The easing back to normal, or SwitchOffTrails, clears it.
    /// </summary>
    private static bool m_isSlowMotionActive = false;

    /// <summary>
    /// Used as a divisor, giving a rate of 1/0.05 = 20 per unit of DeltaTime. The zoom easing uses
    /// this same value.
    /// </summary>
    private float m_slowMotionTransitTime = 0.05f;

    #endregion

    #region ZOOM_VARIABLES

    /// <summary>
    /// Static, so all listeners share one camera, and each Awake that finds it assigns it again.
    /// </summary>
    private static Camera m_gameCamera = null;
    private float m_targetFOV;
    private float m_originalFOV;
    /// <summary>
    /// Distance between the start and target FOV. It is multiplied into the per-frame step, so
    /// every zoom takes the same time whatever its size.
    /// </summary>
    private float m_zoomFactor;
    private bool m_zoomIn = false;
    private bool m_zoomOut = false;
    private float m_zoomTransitTime = 0.05f;

    #endregion

    #region CAMERASHAKE

    private CameraShake m_cameraShake;

    #endregion

    #region MISSILE

    /// <summary>
    /// Only the most recent MissileOn spawn is kept, so MissileOff affects only that one.
    /// </summary>
    private GameObject missile;

    #endregion

    #region LIFECYCLE

    protected override void Awake()
    {
        base.Awake();
        //Grab	refs
        GameObject managerGO = GameObject.Find("EffectManager");

        if (managerGO != null)
        {
            m_effectManager = managerGO.GetComponent<EffectManager>();
        }

        GameObject cameraGO = GameObject.Find("Main Camera");

        if (cameraGO != null)
        {
            m_gameCamera = cameraGO.GetComponent<Camera>();
            m_cameraShake = cameraGO.GetComponent<CameraShake>();
            // Starting FOV that CameraZoomReset and SwitchOffTrails return to, until CameraZoom
            // records a newer one.
            m_originalFOV = m_gameCamera.fieldOfView;
        }
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        roboName = gameObject.name;
        m_sm = GetComponent<StateManager>();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        float temp;
        //////////////////NORMAL TO SLOW MOTION//////////////////////
        if (m_normalToSlowMotion && Time.timeScale > 0)
        {
            // Every block is skipped while Time.timeScale is 0, so a paused game stays paused.
            // Example: scale 1, target 0.1 and DeltaTime 0.016 give steps of 0.32, so 1 → 0.68 →
            // 0.36 → 0.04. That last value is clamped to 0.1, ending the transition on the third
            // frame.
            temp = Time.timeScale - (DeltaTime * (1f / m_slowMotionTransitTime));
            if (temp <= m_targetTimeScale)
            {
                temp = m_targetTimeScale;
                m_normalToSlowMotion = false;
            }
            Time.timeScale = temp;
        }

        /////////////////SlOW TO NORMAL MOTION///////////////////////
        if (m_slowToNormalMotion && Time.timeScale > 0)
        {
            // Rises by 20 × DeltaTime until it reaches the target set by StopSlowMotion. Clearing
            // the static flag then lets any listener start slow motion again.
            Time.timeScale += DeltaTime * (1f / m_slowMotionTransitTime);
            if (Time.timeScale >= m_targetTimeScale)
            {
                Time.timeScale = m_targetTimeScale;
                m_slowToNormalMotion = false;

                m_isSlowMotionActive = false;
            }
        }
        
        /////////////////CameraZoomIn///////////////////////
        if (m_zoomIn && Time.timeScale > 0)
        {
            // Each step is 20 × DeltaTime × m_zoomFactor, so the whole change takes 0.05 units of
            // DeltaTime. Example: 60 to 40 gives a factor of 20 and, with DeltaTime 0.016, a step
            // of 6.4. The FOV goes 53.6, 47.2, 40.8, then clamps to 40 on the fourth frame.
            m_gameCamera.fieldOfView -= DeltaTime * (1f / m_slowMotionTransitTime) * m_zoomFactor;
            if (m_gameCamera.fieldOfView <= m_targetFOV)
            {
                m_gameCamera.fieldOfView = m_targetFOV;
                m_zoomIn = false;
            }
        }

        /////////////////CameraZoomOut///////////////////////
        if (m_zoomOut && Time.timeScale > 0)
        {
            // Mirror of the zoom in: it widens until the target FOV is met or passed, then clamps
            // to it.
            m_gameCamera.fieldOfView += DeltaTime * (1f / m_slowMotionTransitTime) * m_zoomFactor;
            if (m_gameCamera.fieldOfView >= m_targetFOV)
            {
                m_gameCamera.fieldOfView = m_targetFOV;
                m_zoomOut = false;
            }   
        }
    }
    #endregion

    #region PLAY_CLIP_AND_FADE_METHODS

    /// <summary>
    /// The clip is looked up under roboName + clip_id; for example, roboName RoboA and clip_id hit
    /// give the key RoboAhit. An empty id, or an empty sound table, plays nothing.
    /// </summary>
    private void PlayClip(string clip_id)
    {
        if (clip_id == string.Empty)
            return;

        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            AudioManager.PlayClip(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    /// <summary>
    /// Same lookup as PlayClip. The only difference is that true is passed as the third argument of
    /// AudioManager.PlayClip.
    /// </summary>
    private void PlayClipCheckDuplicate(string clip_id)
    {
        if (clip_id == string.Empty)
            return;

        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            AudioManager.PlayClip(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, true, "amtag_SFX");
        }
    }

    /// <summary>
    /// Loops the clip through PlayClipLoopInfinite, passing false for the flag that
    /// PlayClipLoopCheckDuplicate passes as true.
    /// </summary>
    private void PlayClipLoop(string clip_id)
    {
        if (clip_id == string.Empty)
            return;

        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            AudioManager.PlayClipLoopInfinite(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, false, "amtag_SFX");
        }
    }

    private void PlayClipLoopCheckDuplicate(string clip_id)
    {
        if (clip_id == string.Empty)
            return;

        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            AudioManager.PlayClipLoopInfinite(FightSFXHelper.roboFightSfxDict[roboName + clip_id], Globals.SFXVol, true, "amtag_SFX");
        }
    }

    /// <summary>
    /// Hands AudioManager.StopAllInstancesWithClip the clip's name rather than the clip itself.
    /// </summary>
    private void StopAllInstancesForClip(string clip_id)
    {
        if (clip_id == string.Empty)
            return;

        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            AudioManager.StopAllInstancesWithClip(FightSFXHelper.roboFightSfxDict[roboName + clip_id].name);
        }
    }

    /// <summary>
    /// PlayClipFadeStop runs as a coroutine on this component, so it stops if this GameObject is
    /// deactivated or destroyed.
    /// </summary>
    private void FadeClipTillEnd(string clip_id)
    {
        if (clip_id == string.Empty)
            return;

        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            StartCoroutine(AudioManager.PlayClipFadeStop(FightSFXHelper.roboFightSfxDict[roboName + clip_id], 0, Globals.SFXVol, false, "amtag_SFX"));
        }
    }

    /// <summary>
    /// Same as FadeClipTillEnd, except true is passed as the fourth argument.
    /// </summary>
    private void FadeClipTillEndCheckDuplicate(string clip_id)
    {
        if (clip_id == string.Empty)
            return;

        if (FightSFXHelper.roboFightSfxDict.Count > 0)
        {
            StartCoroutine(AudioManager.PlayClipFadeStop(FightSFXHelper.roboFightSfxDict[roboName + clip_id], 0, Globals.SFXVol, true, "amtag_SFX"));
        }
    }

    #endregion //END PLAY_CLIP_AND_FADE_METHODS

    #region EFFECT_SPAWN_METHODS
    // Turn on Effect
    // Example away_idle_aura~lowerTrunk
    private void On(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        string	boneReference = string.Empty;
        // Text after '~' overrides the effect's default bone. For example,
        // away_idle_aura~lowerTrunk looks up away_idle_aura and uses the bone lowerTrunk. Only the
        // first two '~' parts are read.
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = splitStrings[1];
        }

        // An unknown effect name, a bone that can't be found, or an effect with no prefab spawns
        // nothing.
        EffectType	reference = m_effectManager.getEffect(effectName);
        EffectType	effectToPlay = new EffectType();
        if (reference != null)
        {
            if(string.IsNullOrEmpty(boneReference))
                boneReference = reference.boneReference;

            Transform bone = EffectManagerHelper.getBone(transform, boneReference);
            if (bone == null)
                return;

            if (reference.assetBundleReference != null)
            {
                effectToPlay.effectName = reference.effectName;

                // Spawned at the bone position with no rotation. The local reset below lines it up
                // with the bone when attach is set; otherwise it stays at the bone position.
                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, Quaternion.identity);
                effectToPlay.reference_LOD0 = effectRef;
                if (reference.attach)
                {
                    effectRef.transform.parent = bone;
                    effectRef.transform.localRotation = Quaternion.identity;
                    effectRef.transform.localPosition = Vector3.zero;
                }
                // Recording it lets Off and SwitchOffTrails find it by name later.
                m_activeEffects.Add(effectToPlay);
            }
        }
    }

    // Turn off Effect
    // Example away_idle_aura~lowerTrunk
    private void Off(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        if (m_activeEffects.Count > 0)
        {
            // Every entry whose stored effect name matches exactly is turned off. The index steps
            // back after RemoveAt so that the entry sliding into that slot is checked too.
            for (int i = 0; i < m_activeEffects.Count; ++i)
            {
                if (m_activeEffects[i].effectName == effectName)
                {
                    m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
                    m_activeEffects.RemoveAt(i);
                    --i;
                }
            }
        }
    }

    // Trigger
    // Example effect_name~attach_point
    private void Trigger(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        string	boneReference = string.Empty;
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = splitStrings[1];
        }

        // Unlike On, the spawned object is not recorded, so Off and SwitchOffTrails never reach
        // it.
        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();

        // With no '~' the effect's default bone is used.
        if (string.IsNullOrEmpty(boneReference) && reference != null)
            boneReference = reference.boneReference;
        Transform bone = EffectManagerHelper.getBone(transform, boneReference);
        if (bone == null)
            return;

        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                effectToPlay.effectName = reference.effectName;

                // Spawned with the bone's rotation. When attach is set, the local resets place it
                // exactly on the bone at unit scale.
                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, bone.transform.rotation);

                effectToPlay.reference_LOD0 = effectRef;
                if(reference.attach)
                    effectRef.transform.parent = bone;
                effectRef.transform.localRotation = Quaternion.identity;
                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localScale = Vector3.one;
            }
        }
    }

    // Trigger On Robot
    // Example effect_name~RobotName_Bone
    private void EffectOnRobotName(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        string	boneReference = string.Empty;
        // Whatever follows '~' is ignored. Its presence only switches the bone lookup to a
        // transform named like this GameObject; without '~', the effect's default bone is used.
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = roboName;
        }

        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();

        if (string.IsNullOrEmpty(boneReference) && reference != null)
            boneReference = reference.boneReference;
        Transform bone = EffectManagerHelper.getBone(transform, boneReference);
        if (bone == null)
            return;

        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                effectToPlay.effectName = reference.effectName;

                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, bone.transform.rotation);

                effectToPlay.reference_LOD0 = effectRef;
                if (reference.attach)
                    effectRef.transform.parent = bone;
                effectRef.transform.localRotation = Quaternion.identity;
                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localScale = Vector3.one;
            }
        }
    }

    // Turn on missile Effect
    // Example effect_name
    private void MissileOn(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        string boneReference = string.Empty;

        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = splitStrings[1];
        }

        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();
        if (reference != null)
        {
            if (string.IsNullOrEmpty(boneReference))
                boneReference = reference.boneReference;

            Transform bone = EffectManagerHelper.getBone(transform, boneReference);

            if (reference.assetBundleReference != null)
            {
                effectToPlay.effectName = reference.effectName;

                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, Quaternion.identity);
                effectToPlay.reference_LOD0 = effectRef;
                if(reference.attach)
                    effectRef.transform.parent = bone;
                effectRef.transform.localRotation = Quaternion.identity;
                effectRef.transform.localPosition = Vector3.zero;

                // Replaces any earlier reference. MissileOff calls turnOff on the MissileEffect of
                // this object only.
                missile = effectRef;
            }
        }
    }

    // Turn off Effect
    // Example missile_effect
    private void MissileOff()
    {
        if (m_effectManager == null)
        {
            return;
        }
        // Unity's bool test is false for a destroyed object, so a missile that was already
        // destroyed is skipped. The reference is then cleared.
        if (missile)
        {
            missile.GetComponent<MissileEffect>().turnOff();
            missile = null;
        }
    }

    #region ABILITIES_VFX
    // Example action_name~attach_point~Duration
    public void AbilityActivationTrigger(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        string	boneReference = string.Empty;
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = splitStrings[1];
        }

        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();


        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                if (string.IsNullOrEmpty(boneReference))
                    boneReference = reference.boneReference;

                Transform bone = EffectManagerHelper.getBone(transform, boneReference);

                effectToPlay.effectName = reference.effectName;

                // Spawned 2.5 units above the bone in world space. Positions are not reset, so
                // when attached it keeps that offset while following the bone. It is added to no
                // list, so the kill methods don't remove it.
                GameObject effectRef = (GameObject)Instantiate(
                                                reference.assetBundleReference,
                                                bone.transform.position + new Vector3(0f, 2.5f, 0f),
                                                bone.transform.rotation);

                effectToPlay.reference_LOD0 = effectRef;
                if (reference.attach)
                    effectRef.transform.parent = bone;
                effectRef.transform.localScale = Vector3.one;
            }
        }
    }

    // Spawn effect
    // Example action_name~attach_point~Duration
    public void AbilityTrigger(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }


        string boneReference = string.Empty;
        float effectDuration = 0;
        // With '~', all three parts must be present. The duration is parsed with the invariant
        // culture, so it needs a dot: action~hand~1.5 gives 1.5. Without '~', the duration stays 0
        // and the effect's default bone is used.
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = splitStrings[1];
            effectDuration = float.Parse(splitStrings[2], CultureInfo.InvariantCulture);
        }

        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();


        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                if (string.IsNullOrEmpty(boneReference))
                    boneReference = reference.boneReference;

                Transform bone = EffectManagerHelper.getBone(transform, boneReference);

                effectToPlay.effectName = reference.effectName;

                // Position and scale are reset after parenting, so an attached effect sits on the
                // bone and keeps the bone's rotation from the spawn.
                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, bone.transform.rotation);

                effectToPlay.reference_LOD0 = effectRef;

                //Added to remove the vfx at the end of effect since abilities are once in
                //a battle cant use the generic remove vfx function
                m_activeAbilityEffects.Add(effectRef);

                //Sets the effect time
                effectRef.GetComponent<EffectAbilities>().AbilityEffectDuration(effectDuration);

                if (reference.attach)
                    effectRef.transform.parent = bone;
                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localScale = Vector3.one;
            }
        }
    }

    //Spawns a vfx without an effect duration
    //It gets switched off by AbilityTriggerStepOff at the end of its animation state
    public void AbilityTriggerStepOn(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        string boneReference = string.Empty;
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = splitStrings[1];
        }

        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();


        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                if (string.IsNullOrEmpty(boneReference))
                    boneReference = reference.boneReference;

                Transform bone = EffectManagerHelper.getBone(transform, boneReference);

                effectToPlay.effectName = reference.effectName;

                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, bone.transform.rotation);

                effectToPlay.reference_LOD0 = effectRef;

                //Added to remove the vfx at the end of effect since abilities are once in
                //a battle cant use the generic remove vfx function
                m_activeAbilityEffects.Add(effectRef);

                if (reference.attach)
                    effectRef.transform.parent = bone;
                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localScale = Vector3.one;
                // Also listed in abilitySteps so that AbilityTriggerStepOff can end it when its
                // animation state finishes. No duration is set.
                abilitySteps.Add(effectRef);
            }
        }
    }

    //This effect will be removed at the end of its animation state
    // Thats why the state machine event is triggered
    public void AbilityTriggerStepOff()
    {
        for (int i = 0; i < abilitySteps.Count; ++i)
        {
            // Entries already destroyed test false and are skipped. Off is called on the
            // EffectAbilitiesSteps component of each remaining entry.
            if (abilitySteps[i])
            {
                abilitySteps[i].GetComponent<EffectAbilitiesSteps>().Off();
            }
        }
        //Clear list after one time use.
        abilitySteps.Clear();
    }

    // Spawn effect with effect destroyer script attached
    // Example action_name~attach_point~Duration
    public void AbilityTriggerDeleteble(string effectName)
    {
        if (m_effectManager == null)
        {
            return;
        }

        string boneReference = string.Empty;
        float effectDuration = 0;
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
            boneReference = splitStrings[1];
            effectDuration = float.Parse(splitStrings[2], CultureInfo.InvariantCulture);
        }

        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();


        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                if (string.IsNullOrEmpty(boneReference))
                    boneReference = reference.boneReference;

                Transform bone = EffectManagerHelper.getBone(transform, boneReference);

                effectToPlay.effectName = reference.effectName;

                // Parses, spawns and tracks like AbilityTrigger. The fixed names given below are
                // what KillSpecificAbilityVFX matches, so these two abilities can be removed
                // without touching others.
                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, bone.transform.rotation);

                //changing the names to easily modify/removed the effects in the debug panel
                //changes are required here because some abilities use this spawner for the
                //abilities with more than one effect simultaneously i.e. HocusPocus
                if(effectName == "ability_hocuspocus")
                    effectRef.name = "hocuspocus";
                else if(effectName == "ability_shockshield")
                    effectRef.name = "shockshield";
                
                effectToPlay.reference_LOD0 = effectRef;

                //Added to remove the vfx at the end of effect since abilities are once in
                //a battle cant use the generic remove vfx function
                m_activeAbilityEffects.Add(effectRef);

                //Sets the effect time
                effectRef.GetComponent<EffectAbilities>().AbilityEffectDuration(effectDuration);

                if (reference.attach)
                    effectRef.transform.parent = bone;
                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localScale = Vector3.one;
            }
        }
    }

    //Kills all the abilties effects being on the scene
    public void KillAllAbilityEffects()
    {
        //Stops Abilities Sfx for ability
        AudioManager.StopAllInstancesWithTag("amtag_ability_sfx");

        if (m_activeAbilityEffects.Count > 0)
        {
            int i = 0;

            while (i < m_activeAbilityEffects.Count)
            {
                // Destroyed objects compare equal to null and are removed without advancing i.
                // Live ones are destroyed but stay in the list, because Destroy takes effect at
                // the end of the frame; a later call then finds them null and prunes them.
                if (m_activeAbilityEffects[i] == null)
                {
                    m_activeAbilityEffects.RemoveAt(i);
                    continue;
                }

                Destroy(m_activeAbilityEffects[i]);
                ++i;
            }
        }
    }

    //Kills spefic abilties effects being on the scene
    public void KillSpecificAbilityVFX()
    {
        if (m_activeAbilityEffects.Count > 0)
        {
            int i = 0;

            while (i < m_activeAbilityEffects.Count)
            {
                if (m_activeAbilityEffects[i] == null)
                {
                    m_activeAbilityEffects.RemoveAt(i);
                    continue;
                }

                // Matches the names set in AbilityTriggerDeleteble and leaves every other entry
                // alive. Null entries are pruned the same way as in KillAllAbilityEffects.
                if (m_activeAbilityEffects[i].name == "hocuspocus" || m_activeAbilityEffects[i].name == "shockshield")
                {
                    Destroy(m_activeAbilityEffects[i]);
                    ++i;
                }
                else
                {
                    ++i;
                }
            }
        }
    }
    #endregion //ABILITIES_VFX

    //Powerdrain End mesh spawn trigger
    public void PowerDrainAbilityTriggerRedMesh(string effectName)
    {
        float effectDuration = 0;

        GameObject effectParent = new GameObject();

        // Chooses the parent by name: Powerdrainplayer for ability_powerdrainredmeshplayer, and
        // Powerdrainopponent for any other name.
        if (effectName == "ability_powerdrainredmeshplayer")
        {
            effectParent = GameObject.Find("Powerdrainplayer");
        }
        else
        {
            effectParent = GameObject.Find("Powerdrainopponent");
        }
        
        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();


        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                effectToPlay.effectName = reference.effectName;

                // Created at the world origin, then parented under the chosen object. Local
                // position and rotation are reset and scale set to 1, so it follows that object
                // rather than a bone of this robot. Its duration is always 0.
                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, Vector3.zero, Quaternion.Euler(0f, 0f, 0f));
                effectRef.transform.parent = effectParent.transform; 
                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localEulerAngles = Vector3.zero;

                effectToPlay.reference_LOD0 = effectRef;

                //Sets the effect time
                effectRef.GetComponent<EffectAbilities>().AbilityEffectDuration(effectDuration);

                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localScale = Vector3.one;

            }
        }
    }

    //Spawns the white circle between the robots at the end of the special
    private void SwitchOnLight(string effectName)
    {
        if(specialMoveSpotlight != null){
            return;
        }
        
        if (m_effectManager == null)
        {
            return;
        }

        // Only the name before '~' is used. The bone is always the transform named like this
        // robot.
        if (effectName.Contains("~"))
        {
            string[] splitStrings = effectName.Split(new char[] { '~' });
            effectName = splitStrings[0];
        }

        EffectType reference = m_effectManager.getEffect(effectName);
        EffectType effectToPlay = new EffectType();

        Transform bone = EffectManagerHelper.getBone(transform, roboName);
        if (bone == null)
            return;

        if (reference != null)
        {
            if (reference.assetBundleReference != null)
            {
                if (string.IsNullOrEmpty(roboName))
                    roboName = reference.boneReference;

                effectToPlay.effectName = reference.effectName;

                GameObject effectRef = (GameObject)Instantiate(reference.assetBundleReference, bone.transform.position, bone.transform.rotation);

                effectToPlay.reference_LOD0 = effectRef;
                if (reference.attach)
                    effectRef.transform.parent = bone;

                // Stored so that repeat calls return early and SwitchOffLight can fade it.
                specialMoveSpotlight = effectRef;

                effectRef.transform.localRotation = Quaternion.identity;
                effectRef.transform.localPosition = Vector3.zero;
                effectRef.transform.localScale = Vector3.one;
            }
        }
    }

    //Kills the white circle between the robots at the end of the special
    private void SwitchOffLight()
    {
        if (specialMoveSpotlight != null)
        {
            // Fades by enabling the LightFadeOut on the child named Spotlight. The reference is
            // not cleared, so SwitchOnLight stays blocked while the object exists.
            LightFadeOut	lightFader = specialMoveSpotlight.transform.FindChild("Spotlight").GetComponent<LightFadeOut>();
            lightFader.enabled = true;
        }
    }

    #endregion //END EFFECT_SPAWN_METHODS

    #region SLOWMOTION_AND_ZOOM_METHODS

    /// <summary>
    /// Saves the current scale so StopSlowMotion can go back to it. Time.timeScale of 0 counts as
    /// paused and is left alone. The argument is parsed with Convert.ToSingle under the invariant
    /// culture.
    /// </summary>
    private void StartSlowMotion(string timeScale)
    {
        if (m_isSlowMotionActive)
            return;
        
        if (Time.timeScale == 0)
            return;
        
        m_originalTimeScale = Time.timeScale;
        // "0.1" gives 0.1. A malformed string throws before either flag is set.
        m_targetTimeScale = Convert.ToSingle(timeScale, CultureInfo.InvariantCulture);
        m_isSlowMotionActive = true;
        m_normalToSlowMotion = true;      
    }

    private void StopSlowMotion()
    {
        // Only retargets. Update climbs back to the saved scale at the same rate as the slowdown,
        // then clears the shared flag. Called without a prior StartSlowMotion, the target is the
        // last saved scale, 1 at first.
        m_targetTimeScale = m_originalTimeScale;
        m_slowToNormalMotion = true;
    }

    private void CameraZoom(string fov)
    {
        if (m_gameCamera == null)
        {
            return;
        }

        // Records the current FOV as the point CameraZoomReset returns to. After two zooms, a
        // reset goes back to the FOV from before the second one.
        m_originalFOV = m_gameCamera.fieldOfView;
        m_targetFOV = Convert.ToSingle(fov, CultureInfo.InvariantCulture);

        // Equal values take the zoom-in branch with a factor of 0. Update then meets the target on
        // its first check and clears the flag.
        if (m_targetFOV > m_originalFOV)
        {
            m_zoomFactor = m_targetFOV - m_originalFOV;
            m_zoomOut = true;
        }
        else
        {
            m_zoomFactor = m_originalFOV - m_targetFOV;
            m_zoomIn = true;
        }
    }

    private void CameraZoomReset()
    {
        if (m_gameCamera == null)
        {
            return;
        }

        m_targetFOV = m_originalFOV;

        // Distance is measured from the current FOV, which may still be mid-transition.
        if (m_targetFOV > m_gameCamera.fieldOfView)
        {
            m_zoomFactor = m_targetFOV - m_gameCamera.fieldOfView;
            m_zoomOut = true;
        }
        else
        {
            m_zoomFactor = m_gameCamera.fieldOfView - m_targetFOV;
            m_zoomIn = true;
        }
    }

    #endregion //END SLOWMOTION_AND_ZOOM_METHODS

    #region CAMERASHAKE_METHOD

    private void CameraShakeEffect(string shakeIntensity)
    {
        if (m_cameraShake == null)
        {
            return;
        }
        // Only "1" and "2" are recognised, and any other string leaves the camera still. Level 2
        // uses a larger rotation vector and magnitude.
        if (shakeIntensity == "1")
        {
            m_cameraShake.Shake(CameraShake.ShakeType.CameraMatrix,
                                1,
                                new Vector3(1.0f, 1.0f, 1.0f),//rotation 
                                new Vector3(1.0f, 1.0f, 1.0f),//translation
                                0.075f,//magnitude, 75mm
                                50,//numShakes, from current position to peak, then back to original, so 1 shake = 2 bounces
                                0.2f,//time to reach peak
                                0.1f,//time to go back to origin from peak
                                true);//Enable EaseOut
        }
        else if (shakeIntensity == "2")
        {
            m_cameraShake.Shake(CameraShake.ShakeType.CameraMatrix,
                                2, 
                                new Vector3(1.5f, 1.5f, 1.5f),//rotation 
                                new Vector3(1.0f, 1.0f, 1.0f),//translation
                                0.1f,//magnitude, 100mm
                                50,//numShakes, from current position to peak, then back to original, so 1 shake = 2 bounces
                                0.2f,//time to reach peak
                                0.1f,//time to go back to origin from peak
                                true);
        }
    }

    #endregion

    #region OTHER_METHODS
    //Reset time scale and field of view when anim ends
    //Stop all trails
    public void SwitchOffTrails()
    {
        // Skipped while paused so a pause isn't undone. Otherwise, time scale and FOV snap back at
        // once and both slow-motion flags are cleared, including the shared one.
        if (Time.timeScale != 0)
        {
            Time.timeScale = m_originalTimeScale;
            m_normalToSlowMotion = false;
            m_slowToNormalMotion = false;
            m_isSlowMotionActive = false;
            m_gameCamera.fieldOfView = m_originalFOV;
        }
        if (m_effectManager == null)
        {
            return;
        }

        if (m_activeEffects.Count > 0)
        {
            // RemoveAt(i) followed by --i keeps i at 0, so each pass turns off and removes the
            // first entry until the list is empty.
            for (int i = 0; i < m_activeEffects.Count; ++i)
            {
                m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
                m_activeEffects.RemoveAt(i);
                --i;
            }
        }

    }
    #endregion //END OTHER_METHODS

    #region DEPRECATED_METHODS

    public void PauseEffects()
    {
        if (m_effectManager == null)
        {
            return;
        }
    }

    public void ResumeEffects()
    {
        if (m_effectManager == null)
        {
            return;
        }
    }

    //To disable gameobject
    public void DisableObject(string name)
    {
        Utility.DisableObjectWithName(transform, name);
    }

    //To enable gameobject
    public void EnableObject(string name)
    {
        Utility.EnableObjectWithName(transform, name);
    }

    #endregion //END DEPRECATED_METHODS
}
