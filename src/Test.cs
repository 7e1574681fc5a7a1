/*
 * MonoBehaviour holding a GUISkin field, with empty Awake, Start and Update.
 */
using UnityEngine;

public class Test : MonoBehaviour {
	public GUISkin skins;
	
	
	void Awake () {

	
	}
	
	void Start () {
		
	}


 
	void Update () {

		
		
	}
}
