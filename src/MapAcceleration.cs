/*
 * Slides this object sideways by device tilt: each frame the negated x acceleration becomes a
 * horizontal move of up to 6 units per second, and a position beyond ±m_maxReachX is eased back
 * toward that edge.
 */
using UnityEngine;

public class MapAcceleration : TorriMexBehaviour
{
	
	private Transform thisTransform;

	private float scrollSpeedX = 6.0f;
	private float scrollSpeedY = 2.0f;

	private float m_maxReachX = 0.3f;
	
	protected override void Awake()
	{
		base.Awake();
		thisTransform = transform;
	}
	
	protected override void Start()
    {
        base.Start();
		// 0.3 * 2/3 gives a reach of 0.2 on each side.
		m_maxReachX = m_maxReachX * 0.6666667f;
	}
	
	protected override void Update()
	{
		base.Update();
		Vector3 dir = Vector3.zero;
		dir.x = -Input.acceleration.x;
		// Tilt above about 0.32 (squared above 0.1) is normalized to full speed ±1; weaker tilt
		// keeps its raw, proportional value.
		if (dir.sqrMagnitude > 0.1f)
		{
			dir.Normalize();
		}
		dir *= DeltaTime;

		if (thisTransform.position.x > m_maxReachX)
		{
			thisTransform.position = new Vector3(Mathf.Lerp(thisTransform.position.x,m_maxReachX,DeltaTime * 10.0f),thisTransform.position.y,thisTransform.position.z);
		}
		else if (thisTransform.position.x < -m_maxReachX)
		{
			thisTransform.position = new Vector3(Mathf.Lerp(thisTransform.position.x,-m_maxReachX,DeltaTime * 10.0f),thisTransform.position.y,thisTransform.position.z);
		}		
		
		thisTransform.Translate(dir.x * scrollSpeedX, dir.y * scrollSpeedY, 0);
	}
}
