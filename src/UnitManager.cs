/*
 * Turns this object every frame to face LookAtPoint, which must be assigned before Update runs.
 */
using UnityEngine;

public class UnitManager : TorriMexBehaviour
{
		public Transform LookAtPoint;

	protected override void Awake ()
	{
		base.Awake ();
	}

	protected override void Start ()
	{

		base.Start ();
	}

	// Update is called once per frame
	protected override void Update ()
	{
		base.Update (); 


		transform.LookAt(LookAtPoint.position);
	}
}
