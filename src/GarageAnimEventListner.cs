/*
 * Spawns effect prefabs on bones of this object in response to string commands such as "name" or
 * "name~bone", and plays UI sounds by id. Effect templates are looked up by name in the
 * EffectManager found in Awake; if none is found, every effect method returns at once. On records
 * its instances in m_activeEffects so that Off (by name) or SwitchOffTrails (all) can turn them
 * off later. Trigger, EffectOnRobotName and AbilityActivationTrigger spawn without recording
 * anything. MissileOn keeps a single instance in missile for MissileOff.
 */
using UnityEngine;
using System.Collections.Generic;

public class GarageAnimEventListner : PlayMotionBehaviour
{
	/// <summary>
	/// Set from the GameObject name in Start; EffectOnRobotName uses it as the bone name.
	/// </summary>
	private string roboName;
	/// <summary>
	/// Holds only what On spawns; each entry pairs the template's effectName with the spawned
	/// object in reference_LOD0.
	/// </summary>
	public List<EffectType> m_activeEffects = new List<EffectType>();
	
	private EffectManager m_effectManager;
	/// <summary>
	/// Last instance from MissileOn; cleared by MissileOff.
	/// </summary>
	private GameObject missile;
	
	private float m_tempVar;

	protected override void Awake()
	{
		base.Awake();
		
		// Looked up once; if it is absent, m_effectManager stays null and every effect method does
		// nothing.
		GameObject go = GameObject.Find("EffectManager");
		if(go != null)
		{
			m_effectManager = go.GetComponent<EffectManager>() as EffectManager;	
		}
	}

	// Use this for initialization
	protected override void Start () {
        base.Start();
        roboName = gameObject.name;
	}
	
	// Update is called once per frame
	protected override void Update () {
        base.Update();
	}

	void PlayClip(string clip_id)
	{
		if(clip_id == string.Empty)
			return;

		// While the sound dictionary is still empty, the sound is silently skipped.
		if(UISFXHelper.uiSfxDict.Count > 0)
			AudioManager.PlayClip(UISFXHelper.uiSfxDict[clip_id], Globals.SFXVol, false, "amtag_SFX");
	}
	
	void On(string effectName)
	{
		if (m_effectManager == null)
			return;

		string bone = string.Empty;
		
		// A "~" splits the argument into effect and bone, e.g. "Spark~Hand_L" gives effect "Spark"
		// and bone "Hand_L"; with more than one "~", only the first two pieces are used.
		if(effectName.Contains("~"))
		{
			string[] arr = effectName.Split('~');
			effectName = arr[0];
			bone = arr[1];
		}
		
		// A null template means the name is unknown, so nothing is spawned or recorded.
		EffectType tempType = m_effectManager.getEffect(effectName);
		EffectType type = new EffectType();
		
		if(tempType != null)
		{               
			// A bone given after "~" wins; the template's default boneReference is used only when
			// there was none.
			if( bone == string.Empty) bone = tempType.boneReference;
				
			// If no socket is found, nothing is spawned.
			Transform socket = EffectManagerHelper.getBone(this.transform, bone);
			if(socket != null)
			{
				if(tempType.assetBundleReference != null)
				{
					type.effectName = tempType.effectName;
					
					// Spawned at the socket's world position with identity rotation.
					GameObject g = Instantiate(tempType.assetBundleReference, 
					                           socket.transform.position,
					                           Quaternion.identity) as GameObject;		
					
					type.reference_LOD0 = g;
					                        
					if(tempType.attach)    			                                                        
						g.transform.parent = socket;

					// Local reset runs only when the effect was parented; unparented, it stays at
					// the socket position.
					if(tempType.attach)
					{
						g.transform.localRotation = Quaternion.identity;
						g.transform.localPosition = Vector3.zero;
					}
						                        
					// Off matches this entry by the template's effectName against its raw
					// argument, which it does not split on "~", so callers of Off must pass the
					// bare effect name.
					m_activeEffects.Add(type);
				}
			}
		}
	}

	void Off(string effectName)
	{
		if (m_effectManager == null)
			return;

		if(m_activeEffects.Count > 0)
		{
			// RemoveAt shifts later entries down, so i-- revisits the same index; every matching
			// entry is handled, e.g. "Spark" entries at 0 and 1 are both removed.
			for (int i=0; i<m_activeEffects.Count; i++)
			{
				if(m_activeEffects[i].effectName == effectName)
				{
					m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
					m_activeEffects.RemoveAt(i);
					i--;
				}
			}
		}
	}

	void Trigger(string effectName)
	{
		if (m_effectManager == null)
			return;

		string bone = string.Empty;

		if(effectName.Contains("~"))
		{
			string[] arr = effectName.Split('~');
			effectName = arr[0];
			bone = arr[1];
		}
	
		EffectType tempType = m_effectManager.getEffect(effectName);
		EffectType type = new EffectType();
		
		// The default boneReference is applied before the bone is looked up, so without a "~"
		// override the effect's default bone is used for the socket.
		if (bone == string.Empty && tempType != null)
			bone = tempType.boneReference;
		// The socket is looked up even when the template is unknown; a missing socket ends the
		// call before anything is spawned.
		Transform socket = EffectManagerHelper.getBone(this.transform, bone);
		if(socket == null)
			return;

		if(tempType != null)
		{
			if(tempType.assetBundleReference != null)
			{
				type.effectName = tempType.effectName;
				
				GameObject g = Instantiate( tempType.assetBundleReference, 
				                            socket.transform.position, socket.transform.rotation) as GameObject;		
				
				// The instance is not added to m_activeEffects, so Off and SwitchOffTrails cannot
				// reach it.
				type.reference_LOD0 = g;
				
				if(tempType.attach)
					g.transform.parent = socket;
				
				g.transform.localRotation = Quaternion.identity;
				g.transform.localPosition = Vector3.zero;
				g.transform.localScale = Vector3.one;
			}
		}
	}

	void EffectOnRobotName(string effectName)
	{
		if (m_effectManager == null)
			return;

		string bone = string.Empty;

		// Text after "~" is ignored; the bone is the object's own name, e.g. "Spark~x" on an
		// object named "RoboA" looks up bone "RoboA".
		if(effectName.Contains("~"))
		{
			string[] arr = effectName.Split('~');
			effectName = arr[0];
			bone = roboName;
		}

		EffectType tempType = m_effectManager.getEffect(effectName);
		EffectType type = new EffectType();

		if (bone == string.Empty && tempType != null)
			bone = tempType.boneReference;
		Transform socket = EffectManagerHelper.getBone(this.transform, bone);
		if(socket == null)
			return;
		
		if(tempType != null)
		{
			if(tempType.assetBundleReference != null)
			{
				type.effectName = tempType.effectName;
				
				GameObject g = Instantiate( tempType.assetBundleReference, 
				                           socket.transform.position, socket.transform.rotation) as GameObject;		
				
				type.reference_LOD0 = g;
				
				if(tempType.attach)
					g.transform.parent = socket;
				
				g.transform.localRotation = Quaternion.identity;
				g.transform.localPosition = Vector3.zero;
				g.transform.localScale = Vector3.one;
			}
		}
	}
	
	void MissileOn (string effectName)
	{
		if (m_effectManager == null)
			return;

		string bone = string.Empty;

		if(effectName.Contains("~"))
		{
			string[] arr = effectName.Split('~');
			effectName = arr[0];
			bone = arr[1];
		}
		
		EffectType tempType = m_effectManager.getEffect(effectName);
		EffectType type = new EffectType();
		
		if(tempType != null)
		{               
			if( bone == string.Empty) bone = tempType.boneReference;
			
			// The spawn position is read from this socket.
			Transform socket = EffectManagerHelper.getBone(this.transform, bone);
			if(tempType.assetBundleReference != null)
			{
				type.effectName = tempType.effectName;
				
				GameObject g = Instantiate(tempType.assetBundleReference, 
				                           socket.transform.position,
				                           Quaternion.identity) as GameObject;		
				
				type.reference_LOD0 = g;
				
				if(tempType.attach)    			                                                        
					g.transform.parent = socket;
				
				g.transform.localRotation = Quaternion.identity;
				g.transform.localPosition = Vector3.zero;
				
				// Each call replaces the reference, so an earlier missile instance is no longer
				// reachable by MissileOff.
				missile = g;
			}
		}
	}
	
	void MissileOff()
	{
		if (m_effectManager == null)
			return;
		
		// Unity's bool conversion is false both for null and for a destroyed object.
		if (missile)
		{	
			missile.GetComponent<MissileEffect>().turnOff();
			// Cleared so that a repeated MissileOff does nothing.
			missile = null;	
		}
	}

	public void AbilityActivationTrigger(string effectName)
	{
		if (m_effectManager == null)
			return;

		string bone = string.Empty;

		if(effectName.Contains("~"))
		{
			string[] arr = effectName.Split('~');
			effectName = arr[0];
			bone = arr[1];
		}
		
		EffectType tempType = m_effectManager.getEffect(effectName);
		EffectType type = new EffectType();
		
		if(tempType != null)
		{
			if(tempType.assetBundleReference != null)
			{
				// The default bone is applied only once the template is known to have a prefab.
				if (bone == string.Empty)
					bone = tempType.boneReference;

				Transform socket = EffectManagerHelper.getBone(this.transform, bone);
				
				type.effectName = tempType.effectName;
				
				// Spawned 2.5 units above the socket in world space; because there is no local
				// reset afterwards and parenting keeps the world pose, an attached instance keeps
				// that offset.
				GameObject g = Instantiate( tempType.assetBundleReference, 
				                           socket.transform.position + new Vector3(0f,2.5f,0f),
				                           socket.transform.rotation) as GameObject;		
				
				type.reference_LOD0 = g;
				
				if(tempType.attach)
					g.transform.parent = socket;
				
				g.transform.localScale = Vector3.one;
			}
		}
	}
	
	public void SwitchOffTrails()
	{
		if (m_effectManager == null)
			return;

		if (m_activeEffects.Count > 0)
		{
			// With RemoveAt and i-- the loop keeps taking index 0, so every tracked entry is
			// turned off and the list ends empty.
			for (int i=0; i<m_activeEffects.Count; i++)
			{
				m_activeEffects[i].reference_LOD0.GetComponent<Effect>().turnOff();
				m_activeEffects.RemoveAt(i);
				i--;
			}
		}
	}
}
