/*
 * Plays this object's animation after a random 1.2 to 3.3 second delay, then keeps replaying it at
 * random intervals between min and max seconds.
 */
using UnityEngine;

public class Garage_RailHammerControl : MonoBehaviour
{
	private Animation anim;
	public ParticleSystem collisionParticles;

	public float min = 1.5f;
	public float max = 9f;

	private void Start ()
	{
		collisionParticles = GameObject.Find ("RailHammer_CollisionParticles").GetComponent<ParticleSystem> ();
		anim = GetComponent<Animation> ();

		Invoke ("PlayAnimation", Random.Range (1.2f, 3.3f));
	}

	void PlayAnimation ()
	{
		anim.Play ();

		Invoke ("PlayAnimation", Random.Range (min, max));
	}

	void Emitparticles ()
	{
		collisionParticles.Play ();
	}
}
