/// This is a complete AUDIO MANAGER (AM) including all types of audio in the game. 
/// You may use this instead of AmazingAudio because of its simplicity and ease of use.
/// It has direct access to all audio features in the game. 
/// To use this in your writing code do:  AudioManager.Instance.(function) , Extra Features:
/// <list type="bullet">
/// <item>Can play multiple audio at the same time (e.g using PlayClip() function)</item> 
/// <item>Can keep track of all audio clips running and stop/loop/pause them when needed (e.g. using StopAllInstances() etc functions).</item> 
/// <item>Exploits Pooling Techniques by recycling Audio GaemObject instances</item>
/// </list>

using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled player: each sound runs on a recycled prefab instance whose tag is the clip tag, and
/// stopping, looping and volume changes all act by that tag or by clip name.
/// </summary>
public class AudioManager : TorriMexBehaviour
{
	/// <summary>
	/// Replaced in Awake by the scene object, so static calls that use Instance are only valid
	/// after Awake has run.
	/// </summary>
	public static AudioManager Instance = new AudioManager ();
	public GameObject goAudioPrefab;  // Audio prefab to be recycled to host audio clip object...
    public static AudioClip acBGMusic; // MUSIC to be played
	public const string AMTag_SFX = "amtag_SFX"; // Sound Effect Tag (Use in [e.g. used with PlayClip()] ) for most GENERAL SFX in the game...
	public const string AMTag_MUSIC = "amtag_music"; // Music Tag (Use in [e.g. used with PlayClip()] )for most GENERAL MUSIC in the game...
	public const string AMTag_ABILITY_SFX = "amtag_ability_sfx"; // use for abilities sfx that may last throughouta fight sequence...
	
	public static bool showClipDebug = false;
	private static int debugedClipsCount = 1;
    private static string debugString;
	private GUIText DebugText;
	private static System.Collections.Generic.List<string> debugList = new System.Collections.Generic.List<string> () ;
	public static ObjectRecycler recycler;  //Note: Recycler is an instance of a class named 'ObjectRecycler' which implements Recycler/Pool Techinque.
	
	/// <summary>
	/// Zero keeps every pooled source fully 2D, so volume does not depend on where the listener is.
	/// </summary>
	private static float spatialBlendVal = 0f; // Flat BG Musics...
	
	/// <summary>
	/// Initialisations
	/// </summary>
	private void Awake ()
	{
		base.Awake();
		
		DontDestroyOnLoad (gameObject);
		Instance = this;
        // The pool starts with one instance of the prefab, parented to this object so it survives
        // scene loads too.
        recycler = new ObjectRecycler(goAudioPrefab, 1, transform); // create a brand new recycler object with the first 1 element being the goAudioClipObjectPrefab. Then parent it to AMGameobject.
		if	(DebugText!=null)
		{
            recycler.onObjectRecylerChanged += delegate(int available, int total)
			{
			};
		}
	}
	
	private void Start() {

		base.Start();
			
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		base.Update();

		if(recycler==null) 
			return;
		
		// Runs every frame so pooled instances can be released back to the pool once they finish.
		recycler.AutoReleaseAll();
	}


    private void OnApplicationPause(bool paused)
    {
		// On pause, music is stopped outright while ability sounds are only muted, so they can be
		// brought back on resume.
		if(paused)
		{
            DebugMusicDetails.append_str = " ";

			// Stop the BGMusic --stop-it
			StopAllInstancesWithTag(AMTag_MUSIC);			
			
			// Stop all AbilitySFX --stop-it
            if(Globals.SFXVol != 0.0f)
	        {
	            UpdateVolumeForTag(AMTag_ABILITY_SFX, 0.0f);
	        }
			
		}
		else
		{
			// Music resumes only after the player NPC display is done, to keep the theme from
			// clashing with NPC ability sounds.
			if(NPCManager.doneShowingPlayerNPC) // this var is needed to avoid clash while playing background theme with NPC abilities
			{
                DebugMusicDetails.append_str = " ";

				// Play Back the BGMusic
				if(acBGMusic!=null)
				{
					// checkDuplicate is true, so a music clip that is still playing is not started
					// a second time.
					StartCoroutine(PlayClipFadeInLoopInfinte(acBGMusic, 4f, Globals.MusicVol, true, AMTag_MUSIC));
				}
				
				// Resume All AbilitySFX there could have been an ability sfx playing before app pausing causing a clash and white screen
				// So delay for 0.8 sec...
				StartCoroutine("ResumeAbilitySFXOnAppResume");
				
				// Extra Check... Come around 2.5secs later and see if the BGM is running as it should.. Any chance Retailmenu's
				// Audio player prefab is trying to clash while cross-scened the game app at the same time resuming Music for whatever case;					
				Invoke("CrossCheckMusicPlaybackOnResumingTheApp", 2.5f);
			}
		}
    }
	
	private void CrossCheckMusicPlaybackOnResumingTheApp()
	{
		// Any music still tagged as playing is stopped first, so the forced restart leaves only
		// one copy running.
		if(acBGMusic!=null && !isClipPlaying(acBGMusic.name))
		{
            DebugMusicDetails.append_str = "++ ";

			// Stop all tag_MUSIC playing...
			StopAllInstancesWithTag(AMTag_MUSIC);
			
			// Forcefully play musics...
			if(acBGMusic!=null) { StartCoroutine(PlayClipFadeInLoopInfinte(acBGMusic, 3f, Globals.MusicVol, true, AMTag_MUSIC)); }
		}
		else
		{
            DebugMusicDetails.append_str = "## ";
		}
	}
	
	/// <summary>
	/// Wait 0.8secs so that during this 0.8 secs any abiltiy sfx... may clash the white screen ability causing this delay...
	/// </summary>
	IEnumerator ResumeAbilitySFXOnAppResume()
	{
		yield return new WaitForSeconds(0.8f);
			
		if(Globals.SFXVol != 0.0f)
	    {
	            UpdateVolumeForTag(AMTag_ABILITY_SFX, Globals.SFXVol);
	    }
	}
	
	private void OnLevelWasLoaded(int level)
	{
        // Cleared first so a scene that is neither a fight nor a menu has no music, instead of the
        // previous scene's track.
        acBGMusic = null; // so that previous one is not accidentaly played...
		
		// The scene type is found by looking for a controller object by name, so renaming those
		// objects changes which music is chosen.
		if(GameObject.Find("IGMController")) // Fight Level...
		{
            if (Globals.FightCategory == eFightCategory.TUTORIAL_FIGHT)
			{
				acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
			}
            else if (Globals.FightCategory == eFightCategory.EVENT_FIGHT) // Event fight...
			{
				acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_SPECIAL_ST") as AudioClip;
			}
            else if (Globals.FightCategory == eFightCategory.QUICK_FIGHT) // Quick fight (normal fights that are fighted from fight menu as fairplay vs...)
			{
				acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
			}
            else if (Globals.FightCategory == eFightCategory.RESTRICTION_FIGHT) // hard fights ... (unchangeable squad limit robos...)
			{
				acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
			}
            else if (Globals.FightCategory == eFightCategory.SPECIAL_EVENT_FIGHT) // Halloween fight... and any other special fights...
			{
				acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
			}
            else if (Globals.FightCategory == eFightCategory.LEAGUE_FIGHT)
			{   
				// League Matches; for All the fight types...
                if (Globals.FightType == eFightType.None)
				{
					acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
				}
                else if (Globals.FightType == eFightType.ROUND)
				{
					acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
				}
                else if (Globals.FightType == eFightType.SURVIVE)
				{
					acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_SURVIVAL_ST") as AudioClip;
				}
                else if (Globals.FightType == eFightType.TIME)
				{
					acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_SURVIVAL_ST") as AudioClip;
				}
                else if (Globals.FightType == eFightType.BOSS)
				{
					acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
				}
                else if (Globals.FightType == eFightType.TUTORIAL)
				{
					acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
				}
			}		
			else
			{
				acBGMusic = Resources.Load("music/background_music_fight/MUSIC_IRON_KILL_FIGHT_NORMAL_ST") as AudioClip;
			}
			
		}
		else if(GameObject.Find("MenuController")) // Menu Level...
		{
            acBGMusic = Resources.Load("music/background_music_garage/MUSIC_IRON_KILL_MAIN_THEME") as AudioClip;
		}
	}

	/// <summary>
	/// Doesn't exploit recycling Techinque... But 'StopAllInstancesWithTag()' method may be used in the same scene (if needed) in
    /// CPU and temperature (heat) friendly solutions...
	/// </summary>
	/// <param name="fade_duration">Fade_duration.</param>
	/// <param name="delay">Delay.</param>
	public IEnumerator PlayBgMusic(float fade_duration = 6f, float delay = 0f)
	{
		// Old music is stopped before waiting, so the new track never overlaps the previous one.
		StopAllInstancesWithTag(AudioManager.AMTag_MUSIC);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		if(delay==0)
		{
			// With no delay it still waits one frame, giving the unload and collection above time
			// before playback starts.
			yield return new WaitForEndOfFrame();
		}
		else
		{
			yield return new WaitForSeconds(delay);
		}
		
		if(acBGMusic!=null)
        {
			// Started through a coroutine on this instance, so a later StopAllCoroutines also ends
			// the fade.
			StartCoroutine(PlayClipFadeInLoopInfinte(acBGMusic, fade_duration, Globals.MusicVol, true, AudioManager.AMTag_MUSIC));
		}
	}
	
		
	
	//-------------------------- PROGRAM : ( DON'T MODIFY ) --- From START...
	
	/// <summary>
	/// Plays any Audio clip on the game once (kind of SFX)...
	/// </summary>
	/// <param name="clip">Clip.</param>
    /// <param name="vol">Vol.</param>
    /// <param name="checkDuplicate">If set to <c>true</c> check duplicate.</param>
    /// <param name="cliptag">Cliptag.</param>
	public static void PlayClip(AudioClip clip, float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
	{
		if(recycler==null) 
			return;

        if (clip == null) 
			return;
		
        // With checkDuplicate, a clip whose name is already playing in the pool is not started
        // again.
        if (checkDuplicate)
        {
            if (!isClipPlaying(clip.name)) 
            {
                // Every property is set again because the pooled object may still carry the loop,
                // volume and tag of its last use.
                GameObject go = recycler.nextFree;
                go.tag = cliptag;
                go.GetComponent<AudioSource>().volume = vol;
                go.GetComponent<AudioSource>().clip = clip;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
                go.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            GameObject go = recycler.nextFree;
            go.tag = cliptag;
            go.GetComponent<AudioSource>().volume = vol;
            go.GetComponent<AudioSource>().clip = clip;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
            go.GetComponent<AudioSource>().Play();
        }
	}

    /// <summary>
    /// Sets loop to true, so the sound keeps playing until it is stopped by tag or by clip name.
    /// </summary>
    public static void PlayClipLoopInfinite(AudioClip clip, float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
    {
		if(recycler==null) 
			return;
		if (clip == null) 
			return;
		
        if (checkDuplicate)
        {
            if (!isClipPlaying(clip.name)) 
            {
                GameObject go = recycler.nextFree;
                go.tag = cliptag;
                go.GetComponent<AudioSource>().volume = vol;
                go.GetComponent<AudioSource>().clip = clip;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
                go.GetComponent<AudioSource>().loop = true;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
                go.GetComponent<AudioSource>().Play();
            }
        }
        else
        {
            GameObject go = recycler.nextFree;
            go.tag = cliptag;
            go.GetComponent<AudioSource>().volume = vol;
            go.GetComponent<AudioSource>().clip = clip;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
			go.GetComponent<AudioSource>().loop = true;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
            go.GetComponent<AudioSource>().Play();
        }
    }
	
	/// <summary>
	/// Plays a clip after 'delay' seconds (kind of SFX).
	/// </summary>
	public static void PlayClipDelayed(AudioClip clip, float delay, float vol= 1f, string cliptag=AMTag_SFX)
	{
		// 2. use Aplayer's recycler object only...
		if(recycler==null) return;
		// Unlike PlayClip there is no null-clip check, and a pooled object's loop flag is not
		// reset here.
		GameObject go = recycler.nextFree;
		go.tag = cliptag;  
		go.GetComponent<AudioSource>().volume = vol;
		go.GetComponent<AudioSource>().clip = clip;
		go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
		go.GetComponent<AudioSource>().PlayDelayed(delay);
	}
	
	/// <summary>
	/// Plays a random clip of the given ones after 'delay' seconds (kind of SFX).
	/// </summary>
	public static void PlayRandomClip(AudioClip[] clips, float delay = 0f, float vol= 1f, string cliptag = AMTag_SFX)
	{
		if(recycler==null)  return;
		
		// Random.Range with ints excludes the upper bound, so the index always stays in range; an
		// empty array throws on the line below.
		int randomIndex = UnityEngine.Random.Range(0, clips.Length);
		
		GameObject go = recycler.nextFree;
		go.tag = cliptag;  
		go.GetComponent<AudioSource>().volume = vol;
		go.GetComponent<AudioSource>().clip = clips[randomIndex];
		go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
		go.GetComponent<AudioSource>().PlayDelayed(delay);
	}
	/// <summary>
	/// Checks if a clip is paying in the Game.
	/// </summary>
	public static bool isClipPlaying(string clipName)
	{
		// Recycler Technique to keep AudioClip Playing tab...
		if(recycler==null) 
			return false;
		return recycler.isObjectInUse(clipName);
	}
	
	/// <summary>
	/// Stops all instances of clips (exploit of  ObjectRecylers class) 
	/// </summary>
	public static void StopAllInstancesWithClip(string clipName)
	{
		if (recycler==null) 
			return;

		recycler.freeSimilarInstances(clipName);
	}
	
	/// <summary>
	/// Stops all instances with tag.
	/// </summary>
	/// <param name="tag">Tag.</param>
	public static void StopAllInstancesWithTag(string tag)
	{
		if (recycler==null) 
			return;
		
		// Only the three known tags are freed; any other tag is only logged and nothing is
		// stopped.
		if(tag==AudioManager.AMTag_SFX)
		{
			recycler.freeWithTag (AudioManager.AMTag_SFX);
		}
		else if(tag==AudioManager.AMTag_MUSIC)
		{
			recycler.freeWithTag(AudioManager.AMTag_MUSIC);
		}
		else if(tag==AudioManager.AMTag_ABILITY_SFX)
		{
			recycler.freeWithTag(AudioManager.AMTag_ABILITY_SFX);
		}
        else
        {
            Debug.Log(" StopAllInstancesWithTag() > Given SFX Tag not found!");
        }
		
	}
	
	/// <summary>
	/// Stops all for this Player (used very rarely)
	/// </summary>
	public static void StopAll()
	{
		if (recycler==null) 
			return;
		recycler.freeAll();
	}
	
	/// <summary>
	/// Plays the clip repeat for given count times...
	/// </summary>
	/// <param name="clip">Clip.</param>
    /// <param name="count">Count.</param>
    /// <param name="vol">Vol.</param>
    /// <param name="checkDuplicate">If set to <c>true</c> check duplicate.</param>
    /// <param name="cliptag">Cliptag.</param>
	public static void PlayClipRepeatForCount(AudioClip clip, int count, float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
	{
		// The repeat count turns into a looping time span; for example, a 1.5 second clip with
		// count 4 loops for 6 seconds.
		float duration = clip.length*count;
		Instance.StartCoroutine(PlayClipRepeatForDuration(clip, duration, vol, checkDuplicate, cliptag));
	}
	
	/// <summary>
	/// Update Volume for all clips with a specific Tag.
	/// </summary>
	/// <param name="tag">Tag.</param>
	/// <param name="newVolume">New volume.</param>
	public static void UpdateVolumeForTag(string tag, float newVolume)
	{
		if (tag == AudioManager.AMTag_SFX || tag == AudioManager.AMTag_MUSIC || tag == AudioManager.AMTag_ABILITY_SFX)
		{
			// Setting music volume to 0 stops every coroutine on this instance, including fades
			// and repeat timers for all tags, not only music.
			if(tag==AudioManager.AMTag_MUSIC && newVolume==0)
			{
				Instance.StopAllCoroutines(); // this is special case... It stops for eg: the bg music coroutines,  if there are so many that are yielding an eternal loop...
			}
			
			if (recycler!=null)
			{
				recycler.ChangeVolumeForRunningInstancesWithTag(tag, newVolume);
			}
		}
	}
	
//--------------------------- IMPLEMENT YIELD RETURN STATEMENT WITH AUDIO ACTION ---------------
	
	/// <summary>
    /// The UI Clash wierd problem related audio clip Playing coroutine wait for execution type...
	/// </summary>
	/// <param name="clip">Clip.</param>
    /// <param name="OnComplete">On Complete.</param>
    /// <param name="vol">Vol.</param>
    /// <param name="checkDuplicate">If set to <c>true</c> check duplicate.</param>
    /// <param name="cliptag">Cliptag.</param>
	public static IEnumerator PlayClipWithAction(AudioClip clip,  Action OnComplete,  float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
	{
		// Yield return null only waits one frame and does not end the coroutine, so the code below
		// still runs afterward.
		if(recycler==null) 
			yield return null;
		if (clip == null) 
			yield return null;
		
        if (checkDuplicate)
        {
            if (!isClipPlaying(clip.name))
            {
                GameObject go = recycler.nextFree;
                go.tag = cliptag;
                go.GetComponent<AudioSource>().volume = vol;
                go.GetComponent<AudioSource>().clip = clip;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
                go.GetComponent<AudioSource>().Play();
				// Waits until the source stops, then calls OnComplete; a looping source never ends
				// this wait.
				while(go.GetComponent<AudioSource>().isPlaying){ yield return null; }
				OnComplete();
            }
        }
        else
        {
            GameObject go = recycler.nextFree;
            go.tag = cliptag;
            go.GetComponent<AudioSource>().volume = vol;
            go.GetComponent<AudioSource>().clip = clip;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
            go.GetComponent<AudioSource>().Play();
            while(go.GetComponent<AudioSource>().isPlaying){ yield return null; }
            OnComplete();
        }
	}
	
	//-----------------------------------------------------------------------------
	public static IEnumerator PlayClipFadeStop(AudioClip clip, float fadeDuration = 0f, float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
    {
		if (recycler==null)
			yield return null;

	    // A zero fade means fading across the whole clip; longer fades are capped at the clip's
	    // length.
	    if(fadeDuration == 0f)
	    {
            fadeDuration = clip.length;
	    }
	    else
	    {
	            if(fadeDuration > clip.length)
	                fadeDuration = clip.length;
	    }
		
		
        if (checkDuplicate)
        {
            if (!isClipPlaying(clip.name))
            {
                GameObject go = recycler.nextFree;
                go.tag = cliptag;
                go.GetComponent<AudioSource>().volume = vol;
                go.GetComponent<AudioSource>().clip = clip;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
                go.GetComponent<AudioSource>().Play();
				
				float startVolume = go.GetComponent<AudioSource>().volume;
	            
	            
	            while (go.GetComponent<AudioSource>().volume > 0) {
	                        // Fades by equal steps each frame; for example, volume 1 over 2
	                        // seconds falls by 0.5 per second.
	                        go.GetComponent<AudioSource>().volume -= Time.deltaTime * startVolume/fadeDuration;
	                        yield return null;
	            }
				
				// Stopped only when the fade ended before the clip did; volume then returns to 1
				// for the next use of the pooled object.
				if(fadeDuration < clip.length)
					go.GetComponent<AudioSource>().Stop();
				
				go.GetComponent<AudioSource>().volume = 1f;
				
            }
        }
        else
        {
            GameObject go = recycler.nextFree;
            go.tag = cliptag;
            go.GetComponent<AudioSource>().volume = vol;
            go.GetComponent<AudioSource>().clip = clip;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
            go.GetComponent<AudioSource>().Play();
            
			float startVolume = go.GetComponent<AudioSource>().volume;
			
			
			while (go.GetComponent<AudioSource>().volume > 0) {
                        go.GetComponent<AudioSource>().volume -= Time.deltaTime * startVolume/fadeDuration;
                        yield return null;
            }
			
			if(fadeDuration < clip.length)
					go.GetComponent<AudioSource>().Stop();
			
			go.GetComponent<AudioSource>().volume = 1f;
			
        }
	}
	
	
	public static IEnumerator PlayClipFadeIn(AudioClip clip, float fadeDuration = 0f, float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
    {
		if (recycler==null)
			yield return null;

	    if(fadeDuration == 0f)
	    {
            fadeDuration = clip.length;
	    }
	    else
	    {
	            if(fadeDuration > clip.length)
	                fadeDuration = clip.length;
	    }
		
		
		
        if (checkDuplicate)
        {
            if (!isClipPlaying(clip.name))
            {
                GameObject go = recycler.nextFree;
                go.tag = cliptag;
                // Starts silent and rises by vol divided by fadeDuration each second until it
                // reaches vol.
                go.GetComponent<AudioSource>().volume = 0;
                go.GetComponent<AudioSource>().clip = clip;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
                go.GetComponent<AudioSource>().Play();
				
				while(go.GetComponent<AudioSource>().volume < vol)
				{
					go.GetComponent<AudioSource>().volume += Time.deltaTime * vol/fadeDuration;
					yield return null;
				}
				
            }
        }
        else
        {
            GameObject go = recycler.nextFree;
            go.tag = cliptag;
            go.GetComponent<AudioSource>().volume = 0;
            go.GetComponent<AudioSource>().clip = clip;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
            go.GetComponent<AudioSource>().Play();
			
			while(go.GetComponent<AudioSource>().volume < vol)
			{
				go.GetComponent<AudioSource>().volume += Time.deltaTime * vol/fadeDuration;
				yield return null;
			}
        }
	}
	
	/// <summary>
	/// Plays the clip and smoothly increases the audio to given volume.
	/// </summary>
	/// <param name="clip">Clip.</param>
    /// <param name="fadeDuration">Fade duration.</param>
    /// <param name="vol">Vol.</param>
    /// <param name="checkDuplicate">If set to <c>true</c> check duplicate.</param>
    /// <param name="cliptag">Cliptag.</param>
	public static IEnumerator PlayClipFadeInLoopInfinte(AudioClip clip, float fadeDuration = 0f, float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
    {
		if (recycler==null)
			yield return null;

	    if(fadeDuration == 0f)
	    {
            fadeDuration = clip.length;
	    }
	    else
	    {
	            if(fadeDuration > clip.length)
	                fadeDuration = clip.length;
	    }
		
		
        if (checkDuplicate)
        {
            if (!isClipPlaying(clip.name))
            {
                GameObject go = recycler.nextFree;
                go.tag = cliptag;
                go.GetComponent<AudioSource>().volume = 0;
                go.GetComponent<AudioSource>().loop = true;
				go.GetComponent<AudioSource>().clip = clip;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
                go.GetComponent<AudioSource>().Play();
				
				while(go.GetComponent<AudioSource>().volume < vol)
				{
					go.GetComponent<AudioSource>().volume += Time.deltaTime * vol/fadeDuration;
					yield return null;
				}
				
				// After the fade, volume is set to the global music level whatever vol was passed,
				// so a non-music tag also ends at music volume.
				go.GetComponent<AudioSource>().volume = Globals.MusicVol;
				
            }
        }
        else
        {
            GameObject go = recycler.nextFree;
            go.tag = cliptag;
            go.GetComponent<AudioSource>().volume = 0;
            go.GetComponent<AudioSource>().loop = true;
			go.GetComponent<AudioSource>().clip = clip;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
            go.GetComponent<AudioSource>().Play();
			
			while(go.GetComponent<AudioSource>().volume < vol)
			{
				go.GetComponent<AudioSource>().volume += Time.deltaTime * vol/fadeDuration;
				yield return null;
			}
			
			go.GetComponent<AudioSource>().volume = Globals.MusicVol;
			
        }
	}
	
	
	
	public static IEnumerator PlayClipRepeatForDuration(AudioClip clip, float duration, float vol = 1f, bool checkDuplicate = false, string cliptag = AMTag_SFX)
    {
		if(recycler==null) 
			yield return null;
		
        if (checkDuplicate)
        {
            if (!isClipPlaying(clip.name))
            {
                GameObject go = recycler.nextFree;
                go.tag = cliptag;
                go.GetComponent<AudioSource>().volume = vol;
                go.GetComponent<AudioSource>().clip = clip;
				go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
				go.GetComponent<AudioSource>().loop = true;
                go.GetComponent<AudioSource>().Play();
				// The clip loops for the whole wait and is then stopped, even if it is partway
				// through.
				yield return new WaitForSeconds(duration); //fix maximum repeat duration...
				go.GetComponent<AudioSource>().Stop(); //duration repeat complete... so stop music...
            }
        }
        else
        {
            GameObject go = recycler.nextFree;
            go.tag = cliptag;
            go.GetComponent<AudioSource>().volume = vol;
            go.GetComponent<AudioSource>().clip = clip;
			go.GetComponent<AudioSource>().spatialBlend = spatialBlendVal;
			go.GetComponent<AudioSource>().loop = true;
            go.GetComponent<AudioSource>().Play();
            yield return new WaitForSeconds(duration); //fix maximum repeat duration...
			go.GetComponent<AudioSource>().Stop(); //duration repeat complete... so stop music...
        }
	}
	
	
	public static IEnumerator StopByFaddingOut(string clipName, float fade_duration_seconds)
	{
		if (recycler==null)
			yield return null;
		
		GameObject go = recycler.getRunningInstanceByClipName(clipName);
		if(go==null)
		{
			yield break;
		}
		
		// Turning off loop lets the clip end on its own if it runs out before the fade does.
		go.GetComponent<AudioSource>().loop = false; // force the audio to stop if it has been set to loop..
		float vol_before_fadeout = go.GetComponent<AudioSource>().volume;
		
		float volNow = vol_before_fadeout;
		while(volNow > 0)
		{
			// Equal steps per frame; for example, volume 0.8 faded over 4 seconds drops by 0.2 per
			// second and is clamped at 0.
			volNow -= Time.deltaTime * vol_before_fadeout/fade_duration_seconds;
			if(volNow<=0) 
			{
				volNow = 0;
			}
			go.GetComponent<AudioSource>().volume = volNow;
			yield return null;
		}

		go.GetComponent<AudioSource>().Stop();
	}
	
	
	/// <summary>
	/// Purely smooth sound volume up or down...
	/// </summary>
	/// <param name="clipName">Clip name.</param>
    /// <param name="newVolume">New volume.</param>
    /// <param name="fade_duration_seconds">Fade_duration_seconds.</param>
	public static IEnumerator UpdateVolumeSmoothlyForClip(string clipName, float newVolume, float fade_duration_seconds)
	{
		if (recycler==null)
			yield return null;
		
		GameObject go = recycler.getRunningInstanceByClipName(clipName);
		if(go==null)
		{
			yield break;
		}
		
		float vol_before = go.GetComponent<AudioSource>().volume;
		float volNow = vol_before;
		// When lowering, the step uses the starting volume; when raising, it uses the target
		// volume, so both directions take roughly fade_duration_seconds.
		if(volNow > newVolume)
		{
			// decrease the volume smoothly...
			while(volNow > newVolume)
			{
				volNow -= Time.deltaTime * vol_before/fade_duration_seconds;
				if(volNow<=0) 
				{
					volNow = 0;
				}
				go.GetComponent<AudioSource>().volume = volNow;
				yield return null;
			}
			
		}else if(volNow < newVolume)
		{
			while(volNow < newVolume)
			{
				volNow += Time.deltaTime * newVolume/fade_duration_seconds;
				go.GetComponent<AudioSource>().volume = volNow;
				yield return null;
			}
		}
		
		// just in case, rounding error may cause this if statement...
		go.GetComponent<AudioSource>().volume = newVolume;
	}
		
	//------------------------------- UTILITIES --End----------- #AM
	
	/// <summary>
	/// Standard Unity Debug Screen for Audio Player Functions... for testing...
	/// </summary>
	private void m_OnGUI() 
	{
		float btn_w = 300f;
		float btn_h = 30f;
		float top_gap = 50f;
		
		// This debug panel is named m_OnGUI, so Unity does not call it on its own.
		if(GameObject.Find("Audio(Clone)") != null)
		{
				float vol = GameObject.Find("Audio(Clone)").GetComponent<AudioSource>().volume;
				GUILayout.Label("vol= " + vol);
		}
		
		if(GUI.Button(new Rect(10,top_gap - 10,btn_w -40, btn_h), "StopRunningclip"))
		{
				// acBGMusic is null outside fight and menu scenes, and this line then throws.
				StartCoroutine(StopByFaddingOut(acBGMusic.name, 3f));
		}
		
		if(GUI.Button(new Rect(10,(2*top_gap) - 10,btn_w - 40,btn_h), "PlayBGMusic"))
		{
				if(acBGMusic!=null) { StartCoroutine(PlayClipFadeInLoopInfinte(acBGMusic, 4f, Globals.MusicVol, false, AMTag_MUSIC)); }
		}
		
		if(GUI.Button(new Rect(10,(3*top_gap) - 10,btn_w - 40,btn_h), "Stop All()"))
		{
				StopAll();
		}
		
		if(GUI.Button(new Rect(10,(4*top_gap) - 10,btn_w - 40,btn_h), "Change Vol Music"))
		{
				UpdateVolumeForTag(AMTag_MUSIC, 0.5f);
		}
		
		if(GUI.Button(new Rect(10,(5*top_gap) - 10,btn_w-40,btn_h), " Play BG of this level"))
		{
			PlayClip(acBGMusic,Globals.MusicVol, true, AudioManager.AMTag_MUSIC);
		}
		
		if(GUI.Button(new Rect(10,(6*top_gap) - 10,btn_w-40,btn_h), "Load Next Level"))
		{
		}

	}
}

/// <summary>
/// Debug music details.
/// </summary>
public class DebugMusicDetails : MonoBehaviour
{
    private static string str = " ";
    public static string append_str = " ";
}
