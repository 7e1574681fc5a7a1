/*
 * Moves this object every frame along its local axes at the per-second speeds held in its three
 * fields.
 */
using UnityEngine;

public class MovementScript : MonoBehaviour {
	
	public float xSpeed;
	public float ySpeed;
	public float zSpeed;
	private Transform myTrans;
	
	void Start () {
		myTrans = transform;
	}
	
	void Update () {
		myTrans.Translate (new Vector3(xSpeed, ySpeed, zSpeed) * Time.deltaTime);
	}
}
