/*
 * Fades every SpriteRoot and SpriteText under this object out with Disappear or in with Appear
 * over effectTime seconds, and calls the given callback when the fade ends. Update moves fadeVal
 * by 1/effectTime per second, clamps it at 0 or 1 and writes it as the alpha of all collected
 * nodes. DisappearImmidate makes everything transparent at once, with no callback.
 */
using UnityEngine;

public class ReappearEffect : TorriMexBehaviour 
{

	private SpriteRoot[] srNodes;
    private SpriteText[] stNodes;
	
	private float fadeVal = 1.0f;
	
    public float effectTime = 1.0f;
	
	System.Action m_callback;	
	
	private bool m_fadeOut;
	private bool m_fadeIn;
	
	private float m_speed = 1.0f;

	int ctr;

	void Start ()
	{
		base.Start();
		srNodes = GetComponentsInChildren<SpriteRoot>(true);
        stNodes = GetComponentsInChildren<SpriteText>(true);
		// A full fade takes effectTime seconds; effectTime 0.5 gives 2 alpha per second.
		m_speed = 1/effectTime;
	}

	void Update ()
	{
		base.Update();
		
		if (m_fadeOut)
		{
			fadeVal -= m_speed * Time.deltaTime;
	        if (fadeVal <= 0.0f)
	        {
	            // The clamped value is still written below, so the last frame lands exactly on 0;
	            // the callback runs before that write.
	            fadeVal = 0.0f;
	            m_fadeOut = false;
				if (m_callback!= null)
				{
					m_callback();
				}
	        }
			
	        for (ctr = 0; ctr < srNodes.Length; ctr++)
	        {
	            Color t = srNodes[ctr].Color;
	            t.a = fadeVal;
	            srNodes[ctr].Color = t;
	        }
            
            for (ctr = 0; ctr < stNodes.Length; ctr++)
	        {
	            Color t = stNodes[ctr].Color;
	            t.a = fadeVal;
	            stNodes[ctr].Color = t;
	        }
		}
		
		if (m_fadeIn)
		{
			fadeVal += m_speed * Time.deltaTime;
	        if (fadeVal >= 1.0f)
	        {
	            // Clamped to exactly 1, and the flag is cleared so the callback fires only once.
	            fadeVal = 1.0f;
	            m_fadeIn = false;
				if (m_callback!= null)
				{
					m_callback();
				}
	        }
	        for (ctr = 0; ctr < srNodes.Length; ctr++)
	        {
	            Color t = srNodes[ctr].Color;
	            t.a = fadeVal;
	            srNodes[ctr].Color = t;
	        }
            
            for (ctr = 0; ctr < stNodes.Length; ctr++)
	        {
	            Color t = stNodes[ctr].Color;
	            t.a = fadeVal;
	            stNodes[ctr].Color = t;
	        }
		}
	}

	public void Disappear(System.Action callback)
	{
		this.m_callback = callback;
		fadeVal = 1.0f;
		m_fadeOut = true;
	}
	
	public void Appear(System.Action callback)
	{
		this.m_callback = callback;
		fadeVal = 0.0f;
		m_fadeIn = true;
	}

	public void DisappearImmidate()
	{
		// Collects the nodes itself, so it works even if called before Start has run.
		srNodes = GetComponentsInChildren<SpriteRoot>(true);
        stNodes = GetComponentsInChildren<SpriteText>(true);
		fadeVal = 0.0f;
		for (ctr = 0; ctr < srNodes.Length; ctr++)
        {
            Color t = srNodes[ctr].Color;
            t.a = fadeVal;
            srNodes[ctr].Color = t;
        }
        
        for (ctr = 0; ctr < stNodes.Length; ctr++)
        {
            Color t = stNodes[ctr].Color;
            t.a = fadeVal;
            stNodes[ctr].Color = t;
        }
	}
}
