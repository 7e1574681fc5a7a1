/*
 * Plays an ordered list of transitions on this object: fly by an offset, slide toward a target's
 * x, scale, wait, and fade in or out. Each entry in effects is one step, and the step advances
 * when its goal is reached. Activate resets scale and position, prepares step 0, sets every child
 * node's alpha to full and enables the object. Update then runs the current step each frame.
 * Whenever step advances, the same block prepares the shared state for the new entry: tpos, m_fade
 * and tempTime. The step checks run in a fixed order within one Update, so a step that finishes
 * can start a later-checked step in the same frame. After the last entry, Complete stops updates
 * and invokes the callback.
 */
using UnityEngine;

public class AchievementNotificationEffect : PlayMotionBehaviour {

	/// <summary>
	/// Start and Activate index this array directly, so it needs at least one entry.
	/// </summary>
	public EffectTransition[] effects;

	private System.Action m_callback;
	private bool m_bEnabled;
	/// <summary>
	/// Index of the running entry. Update does nothing once it reaches effects.Length.
	/// </summary>
	public int step;

	#region Control parameters

	private Vector3 m_velocity = Vector3.zero;

	#endregion //Control parameters

	private SpriteRoot[] srNodes;
	private SpriteText[] stNodes;
	private int ctr;
	/// <summary>
	/// Real-time start of the current StayIdle step, taken from Time.realtimeSinceStartup.
	/// </summary>
	private float tempTime;
	/// <summary>
	/// Alpha written to all child sprites and texts during fade steps. It is reset to fadeFrom when
	/// a fade step begins.
	/// </summary>
	private float m_fade;

	/// <summary>
	/// Destination for Fly and Translate. For Translate it takes the target's x but keeps this
	/// object's y and z. For Fly it is the position at step start plus flyTarget.
	/// </summary>
	private Vector3 tpos;
	
	private Vector3 baseScale;
	/// <summary>
	/// Each Activate restarts from 50 units left of the Awake position, e.g. Awake at (10,0,0)
	/// gives (-40,0,0).
	/// </summary>
	private Vector3 basePos;

	[System.Serializable]
	public class EffectTransition {
		public enum eTransitionState {
			FadeIn,
			FadeOut,
			Scale,
			StayIdle,
			Translate,
			Fly,
		}

		public eTransitionState state;
		public Vector3 scaleTarget;
		public float scaleSpeed;
		public float fadeFrom;
		public float fadeTo;
		public float fadeSpeed;
		public float idleTime;
		public Transform translateTarget;
		public float translateSpeed;
		public Vector3 flyTarget;
		public float flySpeed;
	}

	protected override void Awake() {
		base.Awake();

		baseScale = transform.localScale;
		basePos = transform.position + new Vector3(-50, 0,0);
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();

		// Passing true also collects inactive children, so nodes shown later still get the faded
		// alpha.
		srNodes = GetComponentsInChildren<SpriteRoot>(true);
		stNodes = GetComponentsInChildren<SpriteText>(true);

		tempTime = Time.realtimeSinceStartup;

		// Primes the fade value and translate target for whatever step holds when Start runs.
		m_fade = effects[step].fadeFrom;

		if(effects[step].translateTarget != null) {
			tpos = effects[step].translateTarget.position;
			// Keeping y and z means a Translate step moves only along x.
			tpos.y = transform.position.y;
			tpos.z = transform.position.z;
		}
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update ();

		// Nothing runs until Activate sets this flag, and Complete clears it again.
		if(!m_bEnabled)
			return;

		if(step >= effects.Length)
			return;

		if(effects[step].state == EffectTransition.eTransitionState.Fly) {
			// Lerp covers a fixed fraction of the remaining gap each frame, so motion eases out
			// and never lands exactly. That is why a 0.1 tolerance ends the step. With flySpeed 5
			// and DeltaTime 0.02, 10% of the gap closes per frame.
			transform.position = Vector3.Lerp(transform.position, tpos, DeltaTime * effects[step].flySpeed);
			
			if(Mathf.Abs((transform.position - tpos).magnitude) <= 0.1f) {
				// Advance and prepare the next entry: restart the idle clock, reset the fade
				// start, rebase the fly offset on the current position, or recompute the translate
				// target. Finishing the last entry calls Complete and leaves the method.
				step++;
				if(step >= effects.Length) {
					Complete();
					return;
				}
				
				if(effects[step].state == EffectTransition.eTransitionState.StayIdle) {
					tempTime = Time.realtimeSinceStartup;
				}
				if(effects[step].state == EffectTransition.eTransitionState.FadeIn ||
				   effects[step].state == EffectTransition.eTransitionState.FadeOut) {
					m_fade = effects[step].fadeFrom;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Fly) {
					tpos = transform.position + effects[step].flyTarget;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Translate &&
				   effects[step].translateTarget != null) {
					tpos = effects[step].translateTarget.position;
					tpos.y = transform.position.y;
					tpos.z = transform.position.z;
				}
			}
		}

		if(effects[step].state == EffectTransition.eTransitionState.Translate) {
			transform.position = Vector3.Lerp(transform.position, tpos, DeltaTime * effects[step].translateSpeed);
			
			// Translate uses a tighter 0.01 tolerance than Fly, so its last stretch takes more
			// frames.
			if(Mathf.Abs((transform.position - tpos).magnitude) <= 0.01f) {
				step++;
				if(step >= effects.Length) {
					Complete();
					return;
				}

				if(effects[step].state == EffectTransition.eTransitionState.StayIdle) {
					tempTime = Time.realtimeSinceStartup;
				}
				if(effects[step].state == EffectTransition.eTransitionState.FadeIn ||
				   effects[step].state == EffectTransition.eTransitionState.FadeOut) {
					m_fade = effects[step].fadeFrom;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Fly) {
					tpos = transform.position + effects[step].flyTarget;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Translate &&
				   effects[step].translateTarget != null) {
					tpos = effects[step].translateTarget.position;
					tpos.y = transform.position.y;
					tpos.z = transform.position.z;
				}
			}
		}

		if(effects[step].state == EffectTransition.eTransitionState.Scale) {
			// Scale eases localScale toward scaleTarget with the same fraction-per-frame lerp and
			// finishes within 0.01.
			transform.localScale = Vector3.Lerp(transform.localScale, effects[step].scaleTarget, DeltaTime * effects[step].scaleSpeed);
			
			if(Mathf.Abs((transform.localScale - effects[step].scaleTarget).magnitude) <= 0.01f) {
				step++;
				if(step >= effects.Length) {
					Complete();
					return;
				}
				
				if(effects[step].state == EffectTransition.eTransitionState.StayIdle) {
					tempTime = Time.realtimeSinceStartup;
				}
				if(effects[step].state == EffectTransition.eTransitionState.FadeIn ||
				   effects[step].state == EffectTransition.eTransitionState.FadeOut) {
					m_fade = effects[step].fadeFrom;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Fly) {
					tpos = transform.position + effects[step].flyTarget;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Translate &&
				   effects[step].translateTarget != null) {
					tpos = effects[step].translateTarget.position;
					tpos.y = transform.position.y;
					tpos.z = transform.position.z;
				}
			}
		}
		
		// Idle time is measured in real time, so it keeps running while game time is scaled or
		// paused.
		if(effects[step].state == EffectTransition.eTransitionState.StayIdle) {
			if(Time.realtimeSinceStartup >= (tempTime + (effects[step].idleTime))) {
				step++;
				if(step >= effects.Length) {
					Complete();
					return;
				}
				
				if(effects[step].state == EffectTransition.eTransitionState.StayIdle) {
					tempTime = Time.realtimeSinceStartup;
				}
				if(effects[step].state == EffectTransition.eTransitionState.FadeIn ||
				   effects[step].state == EffectTransition.eTransitionState.FadeOut) {
					m_fade = effects[step].fadeFrom;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Fly) {
					tpos = transform.position + effects[step].flyTarget;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Translate &&
				   effects[step].translateTarget != null) {
					tpos = effects[step].translateTarget.position;
					tpos.y = transform.position.y;
					tpos.z = transform.position.z;
				}
			}
		}

		if(effects[step].state == EffectTransition.eTransitionState.FadeIn) {
			// Alpha climbs at fadeSpeed per second and is not clamped, so the last frame may write
			// a value above fadeTo. For example, fadeFrom 0, fadeTo 1 and fadeSpeed 2 finishes in
			// about 0.5 seconds.
			m_fade += DeltaTime * effects[step].fadeSpeed;
			
			ctr = 0;
			while(ctr < srNodes.Length) {
				Color col = srNodes[ctr].Color;
				col.a = m_fade;
				srNodes[ctr].Color = col;
				ctr++;
			}
			ctr = 0;
			while(ctr < stNodes.Length) {
				Color col = stNodes[ctr].Color;
				col.a = m_fade;
				stNodes[ctr].Color = col;
				ctr++;
			}
			
			if(m_fade >= effects[step].fadeTo) {
				step++;
				if(step >= effects.Length) {
					Complete();
					return;
				}
				
				if(effects[step].state == EffectTransition.eTransitionState.StayIdle) {
					tempTime = Time.realtimeSinceStartup;
				}
				if(effects[step].state == EffectTransition.eTransitionState.FadeIn ||
				   effects[step].state == EffectTransition.eTransitionState.FadeOut) {
					m_fade = effects[step].fadeFrom;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Fly) {
					tpos = transform.position + effects[step].flyTarget;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Translate &&
				   effects[step].translateTarget != null) {
					tpos = effects[step].translateTarget.position;
					tpos.y = transform.position.y;
					tpos.z = transform.position.z;
				}
			}
		}
		
		if(effects[step].state == EffectTransition.eTransitionState.FadeOut) {
			// Mirror of FadeIn: alpha falls until it is at or below fadeTo.
			m_fade -= DeltaTime * effects[step].fadeSpeed;
			
			ctr = 0;
			while(ctr < srNodes.Length) {
				Color col = srNodes[ctr].Color;
				col.a = m_fade;
				srNodes[ctr].Color = col;
				ctr++;
			}
			ctr = 0;
			while(ctr < stNodes.Length) {
				Color col = stNodes[ctr].Color;
				col.a = m_fade;
				stNodes[ctr].Color = col;
				ctr++;
			}
			
			if(m_fade <= effects[step].fadeTo) {
				step++;
				if(step >= effects.Length) {
					Complete();
					return;
				}
				
				if(effects[step].state == EffectTransition.eTransitionState.StayIdle) {
					tempTime = Time.realtimeSinceStartup;
				}
				if(effects[step].state == EffectTransition.eTransitionState.FadeIn ||
				   effects[step].state == EffectTransition.eTransitionState.FadeOut) {
					m_fade = effects[step].fadeFrom;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Fly) {
					tpos = transform.position + effects[step].flyTarget;
				}
				if(effects[step].state == EffectTransition.eTransitionState.Translate &&
				   effects[step].translateTarget != null) {
					tpos = effects[step].translateTarget.position;
					tpos.y = transform.position.y;
					tpos.z = transform.position.z;
				}
			}
		}
	}

	/// <summary>
	/// Leaves step at effects.Length and calls the callback only if one was given.
	/// </summary>
	public void Complete() {
		m_bEnabled = false;
		if(m_callback != null)
			m_callback();
	}

	/// <summary>
	/// Restarts the sequence from step 0, replacing any earlier callback. It needs Awake to have
	/// stored the base scale and position.
	/// </summary>
	public void Activate(System.Action callback) {
		m_callback = callback;
		step = 0;
		m_bEnabled = true;

		transform.localScale = baseScale;
		transform.position = basePos;
		
		// The translate target is computed for step 0 whatever its state, the same way Start does
		// it.
		if(effects[step].translateTarget != null) {
			tpos = effects[step].translateTarget.position;
			tpos.y = transform.position.y;
			tpos.z = transform.position.z;
		}
		tempTime = Time.realtimeSinceStartup;
		m_fade = effects[step].fadeFrom;
		if(effects[step].state == EffectTransition.eTransitionState.Fly) {
			tpos = transform.position + effects[step].flyTarget;
		}
		
			// The node arrays are filled in Start, so they can still be null if Activate runs
			// first. Alpha is reset to 1 here, not fadeFrom. A first FadeIn step writes m_fade on
			// its first frame.
			if(srNodes != null) {
				ctr = 0;
				while(ctr < srNodes.Length) {
					Color col = srNodes[ctr].Color;
					col.a = 1;
					srNodes[ctr].Color = col;
					ctr++;
				}
			}
			if(stNodes != null) {
				ctr = 0;
				while(ctr < stNodes.Length) {
					Color col = stNodes[ctr].Color;
					col.a = 1;
					stNodes[ctr].Color = col;
					ctr++;
				}
			}
	}
}
