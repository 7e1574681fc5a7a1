/*
 * Holds a transition time and default, target and on-screen offset scales; the class defines no
 * behaviour of its own.
 */
using UnityEngine;

public class ScalingEffect : TorriMexBehaviour
{
    public float TransitionTime = 1.0f;    

    private bool m_bIsTransition = false;

    private Vector3 defaultScale;
    private Vector3 targetScale;
    
    private Transform m_myTransform;
    public Vector3 scaleOnScreenOffset = Vector3.one;
}
