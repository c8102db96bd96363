/*
 * Waits the fuse time after each enable, then spawns an explosion effect, plays a sound and pushes
 * every nearby 2D rigidbody away, sometimes breaking a close tyre's joint, before disabling its
 * own object.
 */
using System.Collections;
using UnityEngine;

public class TimedExplosion : MonoBehaviour
{
	public GameObject explosionPrefab;

	public float explosionForce;

	public float explosionRadius;

	public float fuseLenght;

	private Transform _transform;

	private void Awake()
	{
		_transform = base.transform;
	}

	private void OnEnable()
	{
		StartCoroutine(StartExplosion());
	}

	private IEnumerator StartExplosion()
	{
		yield return new WaitForSeconds(fuseLenght);
		Explode();
		base.gameObject.SetActive(false);
	}

	private void Explode()
	{
		GameObject explosion = Object.Instantiate(explosionPrefab, _transform.position, Quaternion.identity);
		explosion.transform.parent = _transform.parent;
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1f, Random.Range(0.7f, 1f), 0f, false);
		Vector3 position = _transform.position;
		Collider2D[] hits = Physics2D.OverlapCircleAll(position, explosionRadius);
		foreach (Collider2D hit in hits)
		{
			Rigidbody2D body = hit.GetComponent<Rigidbody2D>();
			if (body != null)
			{
				// The offset is tilted upward by adding 40 to y, then scaled back to the true
				// distance, so pushes lean upward. Example: a body 30 units to the right gives
				// (30,40), which is rescaled to (18,24).
				Vector2 offset = body.position - (Vector2)_transform.position;
				float distance = offset.magnitude;
				offset = new Vector2(offset.x, offset.y + 40f);
				offset = offset.normalized * distance;
				// Inside 50 units the divisor is fixed at 20, so a body 30 away is pushed as hard
				// as one 5 away; a body 60 away gets a divisor of 60.
				float falloff = ((offset.magnitude < 50f) ? 20f : offset.magnitude);
				float forceAmount = explosionForce * body.mass / (Time.fixedDeltaTime / Utils.GlobalConstants.FixedDeltaTime) / falloff;
				Vector2 force = offset.normalized * forceAmount;
				body.AddForce(force, ForceMode2D.Impulse);
				// Random.Range(0, 10) returns 0 to 9, so each tyre within 50 units has a
				// one-in-ten chance to lose its joint.
				if (body.name.StartsWith("Tyre") && Random.Range(0, 10) == 0 && offset.magnitude < 50f)
				{
					TyreBehaviour tyre = body.GetComponent<TyreBehaviour>();
					if (tyre != null)
					{
						tyre.BreakJoint();
					}
				}
			}
		}
	}
}
