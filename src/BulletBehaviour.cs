/*
 * A pooled turret bullet. SetBulletVelocity launches it and turns it along its flight; it is
 * put back in the pool (deactivated) when it hits something, playing its impact smoke there, or
 * when its life time runs out. owner tells the target which car fired it. On the server the
 * launch state is synchronised (dirty bits 1-3) so that clients start the bullet the same way.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(Rigidbody2D))]
public class BulletBehaviour : NetworkBehaviour
{
	public CarBehavior owner;
	public float lifeTime = 3f;

	[SyncVar] Vector3 originalPosition;
	[SyncVar] float originalRotation;
	[SyncVar] Vector3 originalVelocity;

	private ImpactSmokeBehaviour _impactSmoke;

	public void AssignImpactSmokeReference(ImpactSmokeBehaviour impactSmoke)
	{
		_impactSmoke = impactSmoke;
	}

	public void SetBulletVelocity(Vector3 velocity)
	{
		GetComponent<Rigidbody2D>().velocity = velocity;
		transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg, Vector3.forward);
		CancelInvoke("ReturnToPool");
		Invoke("ReturnToPool", lifeTime);
	}

	public override void OnStartClient()
	{
		if (!NetworkServer.active) {
			transform.position = originalPosition;
			transform.rotation = new Quaternion(0f, 0f, originalRotation, Mathf.Sqrt(1f - originalRotation * originalRotation));
			SetBulletVelocity(originalVelocity);
		}
	}

	private void OnCollisionEnter2D(Collision2D collision)
	{
		if (_impactSmoke != null) {
			_impactSmoke.transform.position = collision.contacts.Length > 0 ? (Vector3)collision.contacts[0].point : transform.position;
			_impactSmoke.PlayImpactSmokeAnimation();
		}
		ReturnToPool();
	}

	private void ReturnToPool()
	{
		CancelInvoke("ReturnToPool");
		gameObject.SetActive(false);
	}

	public Vector3 NetworkoriginalPosition
	{
		get { return originalPosition; }
		[param: In]
		set { SetSyncVar(value, ref originalPosition, 1u); }
	}

	public float NetworkoriginalRotation
	{
		get { return originalRotation; }
		[param: In]
		set { SetSyncVar(value, ref originalRotation, 2u); }
	}

	public Vector3 NetworkoriginalVelocity
	{
		get { return originalVelocity; }
		[param: In]
		set { SetSyncVar(value, ref originalVelocity, 4u); }
	}
}
