/*
 * Bounces anything with a Rigidbody2D along the trampoline's up direction; the impulse scales with
 * mass, so every body gains the same speed, power.
 */
using UnityEngine;

public class Trampoline : MonoBehaviour
{
	public ParticleSystem bounceParticles;

	public float power = 100f;

	private void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.GetComponent<Rigidbody2D>() != null)
		{
			Rigidbody2D body = coll.gameObject.GetComponent<Rigidbody2D>();
			body.AddForce(base.transform.up * body.mass * power, ForceMode2D.Impulse);
		}
	}
}
