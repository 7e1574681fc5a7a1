/*
 * Loads a list of animation names from the text resource data/state_manager/animationspeed, once,
 * on first access to Instance, and exposes it through Animations.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AnimationSpeedManager
{
    private static AnimationSpeedManager m_instance;

    //String of my animations with normalized speed.
    private List<string> animations = new List<string>();
    
    private AnimationSpeedManager()
    {
        ReadData();        
    }

    private void ReadData()
	{
        TextAsset data = Resources.Load("data/state_manager/animationspeed") as TextAsset;

        string[] datarow = data.text.Split('\n');

        foreach (string row in datarow)
        {
			// Lines containing '#' anywhere are skipped, not just those starting with it, as are
			// blank lines. The rest are trimmed.
			if (row.Contains("#") || string.IsNullOrEmpty(row.Trim()))
                continue;

            animations.Add(row.Trim());
		}

	}   
    
    
    public static AnimationSpeedManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new AnimationSpeedManager();
            }
            
            return m_instance;
        }
    }
    
    public List<string> Animations
    {
        get 
        {
            // Returns the stored list itself, so a caller's changes are seen by every user.
            return animations;
        }
    }
}
