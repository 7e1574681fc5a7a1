/*
 * Spins the first child in 30-degree steps about the back axis, one step every tenth of a second.
 */
using UnityEngine;

public class LoadingEffects : TorriMexBehaviour 
{

	Transform loaderTrans;
	float m_tempTime;
	
	void Start () 
	{
		loaderTrans = transform.GetChild(0);
		
		m_tempTime = Time.time + 0.1f;
	}
	
	void Update () 
	{
		if (Time.time > m_tempTime)
		{	
			loaderTrans.Rotate(Vector3.back,30);			
			m_tempTime = Time.time + 0.1f;
		}
	}
}
