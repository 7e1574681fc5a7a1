/*
 * On Awake, gives the renderer a new additive particle material with shieldTex as its main
 * texture.
 */
using UnityEngine;

public class ShieldRuntimeMaterial : MonoBehaviour
{
	public Texture2D shieldTex;	
	
	void Awake ()
	{
		gameObject.GetComponent<Renderer>().material = new Material(Shader.Find("Mobile/Particles/Additive Culled"));
		gameObject.GetComponent<Renderer>().material.mainTexture = shieldTex;
	}
	
	void Update ()
	{
		
	}
}
