/*
 * Plays a scripted sequence of steps from the effects array on a notification object: each step
 * fades all child sprites and texts, scales the object, moves it toward a point or waits. Activate
 * resets the object to the scale and position captured in Awake, sets step to zero and prepares
 * the fade value, idle timer or fly target for the first step. Update then runs the current step
 * every frame. When a step reaches its goal, Update increments step and prepares the next step in
 * the same way. After the last step, Complete stops updating, optionally deactivates the object
 * and invokes the callback passed to Activate.
 */
using UnityEngine;
public class GameNotificationEffect : TorriMexBehaviour
{
	/// <summary>
	/// Invoked by Complete after the last step; set by either Activate overload and may be null.
	/// </summary>
	private System.Action m_callback;
	/// <summary>
	/// Update does nothing until _activate sets this, and Complete clears it, so the object stays
	/// still between runs.
	/// </summary>
	private bool m_bEnabled;
	/// <summary>
	/// Index into effects of the running step; once it reaches effects.Length the sequence is over
	/// and Update returns early.
	/// </summary>
	public int step;		
    /// <summary>
    /// Must hold at least one entry, because Start, _activate and Reset all read effects[0] without
    /// a length check.
    /// </summary>
    public EffectTransition[] effects;
    
    /// <summary>
    /// All SpriteRoot and SpriteText children, inactive ones included, collected once in Start;
    /// every fade writes the same alpha to all of them.
    /// </summary>
    private SpriteRoot[] srNodes;
    private SpriteText[] stNodes;
    private int ctr;
    /// <summary>
    /// Start time of a StayIdle step; the step ends once Time.time reaches this plus idleTime.
    /// </summary>
    private float tempTime;	

	/// <summary>
	/// Destination of Translate and Fly steps. For Translate it is computed once in Start; each Fly
	/// step sets it relative to where the object is when that step begins.
	/// </summary>
	private Vector3 tpos;
	/// <summary>
	/// Captured in Awake and restored by _activate and Reset, so every run starts from the same
	/// scale and place.
	/// </summary>
	private Vector3 baseScale;
	private Vector3 basePos;

    public SpriteText STText;
    
    [System.Serializable]
    public class EffectTransition
    {
        public enum eTransitionState
        {
            FadeIn,
            FadeOut,
			Scale,
			StayIdle,
			Translate,
			Fly
        }
        
        /// <summary>
        /// Only the fields matching state are read: scaleTarget and scaleSpeed for Scale, the three
        /// fade values for FadeIn and FadeOut, idleTime for StayIdle, translateTarget and
        /// translateSpeed for Translate, flyTarget and flySpeed for Fly.
        /// </summary>
        public eTransitionState state;
        public Vector3 scaleTarget;
        public float scaleSpeed;
        public float fadeFrom;
        public float fadeTo;
        public float fadeSpeed;
        public float idleTime;
		public Transform translateTarget;
		public float translateSpeed;
		/// <summary>
		/// An offset added to the current position, not an absolute point.
		/// </summary>
		public Vector3 flyTarget;
		public float flySpeed;
    }   
    
	/// <summary>
	/// Current alpha. FadeIn adds fadeSpeed per second until it reaches fadeTo, and FadeOut
	/// subtracts until it drops to fadeTo; fadeFrom 0, fadeTo 1 and fadeSpeed 2 take half a second.
	/// </summary>
	private float m_fade = 1f;
	private bool m_disableOnComplete = true;	
	private Vector3 m_velocity = Vector3.zero;
	
	protected override void Awake()
	{
		base.Awake();
		baseScale = transform.localScale;
		basePos = transform.position;
	}
	
    protected override void Start()
    {
        base.Start();
        
        srNodes = GetComponentsInChildren<SpriteRoot>(true);
        stNodes = GetComponentsInChildren<SpriteText>(true);
        tempTime = Time.realtimeSinceStartup;
        
        // Prepares the fade for the step chosen in the inspector, which is 0 unless step was set
        // there.
        m_fade = effects[step].fadeFrom;

		if (effects[step].translateTarget != null)
		{
			// Takes the target's x scaled by 0.9 but keeps this object's own y and z, so a
			// Translate step only slides horizontally.
			tpos = effects[step].translateTarget.position * 0.9f;
			tpos.y = transform.position.y;
			tpos.z = transform.position.z;
		}
		
		// STText is filled automatically only when exactly one SpriteText child exists; otherwise
		// any inspector value is kept.
		if(stNodes.Length == 1)
		{
			STText = stNodes[0];
		}
    }
    
    /// <summary>
    /// The step blocks below run in a fixed order (Fly, Translate, Scale, StayIdle, FadeIn,
    /// FadeOut) and each re-reads effects[step], so when one step finishes, the next step's block
    /// can already run in the same frame if it comes later in this order.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
        if (!m_bEnabled)
            return;
        
		if (step >= effects.Length)
			return;
		
		if(effects[step].state == EffectTransition.eTransitionState.Fly)
		{
			// Lerp with t = deltaTime * flySpeed covers that share of the remaining distance each
			// frame, so motion eases out; at 60 fps and flySpeed 6 about 10% is covered per frame.
			// It never lands exactly, hence the 0.1 tolerance.
			transform.position = Vector3.Lerp(transform.position, tpos, Time.deltaTime * effects[step].flySpeed);
			if (Mathf.Abs((transform.position - tpos).magnitude) <= 0.1f)
			{
				// Every finishing block repeats this advance: end the sequence after the last
				// step, otherwise prepare the idle timer, starting alpha or fly target of the new
				// step.
				step ++;				
				if (step >= effects.Length)				
				{					
					Complete();					
					return;									
				}
				
                if(effects[step].state == (EffectTransition.eTransitionState.StayIdle)) 
                {                    
                    tempTime = Time.time;                
                }
                
                if(effects[step].state == (EffectTransition.eTransitionState.FadeIn) ||  	
                    effects[step].state == (EffectTransition.eTransitionState.FadeOut)) 
                {                    
                    m_fade = effects[step].fadeFrom;                
                }
                
                if(effects[step].state == EffectTransition.eTransitionState.Fly)
			    {
				    // The next Fly step moves by flyTarget from wherever this step left the
				    // object.
				    tpos = transform.position + effects[step].flyTarget;
			    }
			}
		}
		
		if(effects[step].state == (EffectTransition.eTransitionState.Translate)) 
        {
			transform.position = Vector3.Lerp(transform.position, tpos, Time.deltaTime * effects[step].translateSpeed);
			// Translate settles within 0.01 of tpos, closer than Fly's 0.1.
			if (Mathf.Abs((transform.position - tpos).magnitude) <= 0.01f)
			{
				step ++;				
				if (step >= effects.Length)				
				{					
					Complete();					
					return;									
				}
				
                if(effects[step].state == (EffectTransition.eTransitionState.StayIdle)) 
                {                    
                    tempTime = Time.time;                
                }
                
                if(effects[step].state == (EffectTransition.eTransitionState.FadeIn) ||  	
                    effects[step].state == (EffectTransition.eTransitionState.FadeOut)) 
                {                    
                    m_fade = effects[step].fadeFrom;                
                }
                
                if(effects[step].state == EffectTransition.eTransitionState.Fly)
			    {
				    tpos = transform.position + effects[step].flyTarget;
			    }
			}
		}

		if(effects[step].state == (EffectTransition.eTransitionState.Scale)) 
        {
			// Scale eases toward scaleTarget the same way and ends when the scale vector is within
			// 0.01 of it.
			transform.localScale = Vector3.Lerp(transform.localScale, effects[step].scaleTarget, Time.deltaTime * effects[step].scaleSpeed);
			if (Mathf.Abs((transform.localScale - effects[step].scaleTarget).magnitude) <= 0.01f)
			{
				step ++;				
				if (step >= effects.Length)				
				{					
					Complete();					
					return;									
				}
				
                if(effects[step].state == (EffectTransition.eTransitionState.StayIdle)) 
                {                    
                    tempTime = Time.time;                
                }
                
                if(effects[step].state == (EffectTransition.eTransitionState.FadeIn) ||  	
                    effects[step].state == (EffectTransition.eTransitionState.FadeOut)) 
                {                    
                    m_fade = effects[step].fadeFrom;                
                }
                
                if(effects[step].state == EffectTransition.eTransitionState.Fly)
			    {
				    tpos = transform.position + effects[step].flyTarget;
			    }
			}
		}
		
        // The idle timer is set when a step advances into StayIdle, and by Activate when the
        // sequence starts with StayIdle.
        if (effects[step].state == (EffectTransition.eTransitionState.StayIdle) && Time.time >= (tempTime + effects[step].idleTime))
        {
			step ++;	
			
			if (step >= effects.Length)			
			{				
				Complete();				
				return;							
			}
            
            if(effects[step].state == (EffectTransition.eTransitionState.StayIdle)) 
            {                    
                tempTime = Time.time;                
            }
            
            if (effects[step].state == (EffectTransition.eTransitionState.FadeIn) 
                || effects[step].state == (EffectTransition.eTransitionState.FadeOut))
			{   
                m_fade = effects[step].fadeFrom;             
            }
            
            if(effects[step].state == EffectTransition.eTransitionState.Fly)
            {
                tpos = transform.position + effects[step].flyTarget;
            }
        }
        
        if (effects[step].state == (EffectTransition.eTransitionState.FadeIn))
        {
            // The alpha is written to every node before the threshold check, so the last frame can
            // pass fadeTo by up to one frame's increment.
            m_fade += Time.deltaTime * effects[step].fadeSpeed;
            for (ctr = 0; ctr < srNodes.Length; ctr++)
            {
                Color t = srNodes[ctr].Color;
                t.a = m_fade;
                srNodes[ctr].Color = t;
            }
            
            for (ctr = 0; ctr < stNodes.Length; ctr++)
            {
                Color t = stNodes[ctr].Color;
                t.a = m_fade;
                stNodes[ctr].Color = t;
            }
            
            if (m_fade >= effects[step].fadeTo)
			{
				step ++;	
				
				if (step >= effects.Length)
				{
					Complete();	
					return;						
				}
                if(effects[step].state == (EffectTransition.eTransitionState.StayIdle)) 
                {                    
                    tempTime = Time.time;                
                }
                
                if (effects[step].state == (EffectTransition.eTransitionState.FadeIn)  
                    || effects[step].state == (EffectTransition.eTransitionState.FadeOut))
			    {   
				    m_fade = effects[step].fadeFrom;   
				}
                
                if(effects[step].state == EffectTransition.eTransitionState.Fly)
			    {
				    tpos = transform.position + effects[step].flyTarget;
			    }
			}
		}
		
		if (effects[step].state == (EffectTransition.eTransitionState.FadeOut))
        {
            // Mirror of FadeIn: alpha falls, and the step ends once it is at or below fadeTo.
            m_fade -= Time.deltaTime * effects[step].fadeSpeed;
            for (ctr = 0; ctr < srNodes.Length; ctr++)
            {
                Color t = srNodes[ctr].Color;
                t.a = m_fade;
                srNodes[ctr].Color = t;
            }
            
            for (ctr = 0; ctr < stNodes.Length; ctr++)
            {
                Color t = stNodes[ctr].Color;
                t.a = m_fade;
                stNodes[ctr].Color = t;
            }
            
            if (m_fade <= effects[step].fadeTo)
            {
				step ++;
				if (step >= effects.Length)
				{
					Complete();					
					return;						
				}
                if(effects[step].state == (EffectTransition.eTransitionState.StayIdle)) 
                {                    
                    tempTime = Time.time;                
                }
                if (effects[step].state == (EffectTransition.eTransitionState.FadeIn)  
                    || effects[step].state == (EffectTransition.eTransitionState.FadeOut))
			    {   
				    m_fade = effects[step].fadeFrom;   
				}
                if(effects[step].state == EffectTransition.eTransitionState.Fly)
			    {
				    tpos = transform.position + effects[step].flyTarget;
			    }
            }
        }
    }	
	
	/// <summary>
	/// m_bEnabled is cleared first so Update stops advancing; when m_disableOnComplete is true the
	/// object is already inactive by the time the callback runs.
	/// </summary>
	public void Complete()
	{
		m_bEnabled = false;
		if (m_disableOnComplete)
		{
			gameObject.SetActive(false);
		}
		if (m_callback != null)
		{
			m_callback();
		}
	}

	/// <summary>
	/// Shared body of both Activate overloads. The fly target is built from basePos rather than the
	/// current position, because the transform is only reset to basePos a few lines later.
	/// </summary>
	private void _activate()
	{
        step = 0;		
		// Alpha 1 is used unless the first step is a fade, in which case fadeFrom replaces it
		// below.
		m_fade = 1f;
		m_bEnabled = true;
		gameObject.SetActive(true);

		if (effects[step].state == EffectTransition.eTransitionState.StayIdle)
		{
			tempTime = Time.time;
		}
		if (effects[step].state == EffectTransition.eTransitionState.Fly)
		{
			tpos = basePos + effects[step].flyTarget;
		}

		transform.localScale = baseScale;
		transform.position = basePos;

        if (effects[step].state == (EffectTransition.eTransitionState.FadeIn) 
            || effects[step].state == (EffectTransition.eTransitionState.FadeOut))
        {   
            m_fade = effects[step].fadeFrom;   
        }
        
        // The node arrays are null if this runs before Start has collected them; no alpha is
        // applied then, and Start sets m_fade itself.
        if (srNodes != null)
        {
            for (ctr = 0; ctr < srNodes.Length; ctr++)
            {
                Color t = srNodes[ctr].Color;
                t.a = m_fade;
                srNodes[ctr].Color = t;
            }
        }
        
        if (stNodes != null)
        {
            for (ctr = 0; ctr < stNodes.Length; ctr++)
            {
                Color t = stNodes[ctr].Color;
                t.a = m_fade;
                stNodes[ctr].Color = t;
            }
        }
	}

	/// <summary>
	/// This overload always deactivates the object when the sequence ends.
	/// </summary>
	public void Activate(System.Action callback = null)
    {
		m_callback = callback;		
		m_disableOnComplete = true;
		_activate();
	}

	public void Activate(bool disableOnComplete, System.Action callback)
    {
		m_callback = callback;
		m_disableOnComplete = disableOnComplete;
		_activate();
	}

	/// <summary>
	/// Restores scale, position and first-step alpha and reactivates the object, but leaves
	/// m_bEnabled, the callback, the idle timer and the fly target as they are; if a run is in
	/// progress it carries on from step 0.
	/// </summary>
	public void Reset()
	{
        step = 0;		
		m_fade = 1f;
		gameObject.SetActive(true);

		transform.localScale = baseScale;
		transform.position = basePos;

        if (effects[step].state == (EffectTransition.eTransitionState.FadeIn) 
            || effects[step].state == (EffectTransition.eTransitionState.FadeOut))
        {   
            m_fade = effects[step].fadeFrom;   
        }
        
        if (srNodes != null)
        {
            for (ctr = 0; ctr < srNodes.Length; ctr++)
            {
                Color t = srNodes[ctr].Color;
                t.a = m_fade;
                srNodes[ctr].Color = t;
            }
        }
        
        if (stNodes != null) 
        {
            for (ctr = 0; ctr < stNodes.Length; ctr++)
            {
                Color t = stNodes[ctr].Color;
                t.a = m_fade;
                stNodes[ctr].Color = t;
            }
        }
	}
}
