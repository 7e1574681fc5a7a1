/*
 * Flashes its object by toggling between the "HideGUI" and "GUI" layers on a one-second cycle
 * while the object is active.
 */
using UnityEngine;

public class Blinking : MonoBehaviour {

	private GameObject 	m_gameObject;
	private float 		m_fElapsedTime;
	
	void Awake()
	{
		m_gameObject = this.gameObject;
		m_fElapsedTime = 0;
	}
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(m_gameObject.activeSelf)
		{
			m_fElapsedTime += Time.deltaTime;

			// From 0 to 0.5 s the object is hidden and from 0.5 to 1 s it is shown. The frame that
			// passes 1 s only resets the timer, so the last layer stays for that frame.
			if(m_fElapsedTime < 0.5f)
			{
				gameObject.layer = LayerMask.NameToLayer("HideGUI");
			}
			else if(m_fElapsedTime < 1.0f)
			{
				gameObject.layer = LayerMask.NameToLayer("GUI");
			}
			else
			{
				m_fElapsedTime = 0f;
			}
		}
	}
}
