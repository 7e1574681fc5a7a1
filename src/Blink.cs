/*
 * Pulses the alpha of every child sprite and text between MinFadeValue and MaxFadeValue at
 * fadeSpeed per second, reversing at each bound. Deactivate makes the next fade-out ignore
 * MinFadeValue, run to 0 and then deactivate the object. Activate re-enables a hidden object
 * starting from alpha 0.
 */
using UnityEngine;

public class Blink : PlayMotionBehaviour {
	public float MaxFadeValue = 1;
	public float MinFadeValue;
	public float fadeSpeed = 1;
	private float fadeValue = 1;
	private bool m_fadeout = true;
	
	private SpriteRoot[] srNodes;
	private SpriteText[] stNodes;
	private int ctr;
	private bool m_deactivate;

	private bool m_bIsGamePaused;


	protected override void Awake() {
		base.Awake();
		
	}
	
	// Use this for initialization
	protected override void Start () {
		base.Start ();
		
		// fadeValue starts at 1 unless Activate has already set it, so the usual first direction
		// is fade-out.
		if(fadeValue >= 0.9f)
			m_fadeout = true;
		if(fadeValue <= 0.1f)
			m_fadeout = false;

		srNodes = GetComponentsInChildren<SpriteRoot>(true);
		stNodes = GetComponentsInChildren<SpriteText>(true);
	}

	// Update is called once per frame
	protected override void Update () {
		base.Update();

		if(m_fadeout) {
			fadeValue -= fadeSpeed * Time.deltaTime;

			// While deactivating, a pulse that is rising still climbs to MaxFadeValue first, then
			// falls to 0 before the object hides.
			if(m_deactivate) {
				if(fadeValue <= 0) {
					fadeValue = 0;
					gameObject.SetActive(false);
				}
			}
			else
			if(fadeValue <= this.MinFadeValue)
				m_fadeout = false;
		}
		else {
			fadeValue += fadeSpeed * Time.deltaTime;
			if(fadeValue >= this.MaxFadeValue)
				m_fadeout = true;
		}

		ctr = 0;
		while(ctr < srNodes.Length) {
			Color col = srNodes[ctr].Color;
			col.a = fadeValue;
			srNodes[ctr].Color = col;
			ctr++;
		}
		ctr = 0;
		while(ctr < stNodes.Length) {
			Color col = stNodes[ctr].Color;
			col.a = fadeValue;
			stNodes[ctr].Color = col;
			ctr++;
		}
	}

	public void Activate() {
		m_deactivate = false;
		if(!gameObject.activeSelf) {
			gameObject.SetActive(true);
			// With the default MinFadeValue of 0, the first Update drops just below zero and flips
			// straight to fading in.
			fadeValue = 0;
			m_fadeout = true;
			m_deactivate = false;
		}
	}

	public void Deactivate() {
		m_deactivate = true;
	}   
}
