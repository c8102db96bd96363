/*
 * Fires pooled rockets from spawnPoint in an endless loop started on enable. Each rocket flies
 * along the turret's right axis, scaled by its x scale and bulletVelocity, and lives for lifeTime.
 * One of two sounds plays with each shot.
 */
using UnityEngine;
using System.Collections;
using Level.Mechanics;
using Utils;

public class fireworkTurret : MonoBehaviour {

	public float rotationSpeed = 10f;
	public GameObject bullet;
	public GameObject explosion;
	public Transform spawnPoint;
	public float bulletVelocity=7000f;
	public float timeBetweenShots = 1.5f;
	public float lifeTime = 1.5f;
	public float initialDelay = 1f;
	private Utils.DynamicGameObjectPool _bulletPool;
	private Transform _transform;
	private CarBehavior _carBehavior;



	void OnEnable () {
		this._transform = transform;
		// The pool is built on the first enable and reused afterwards.
		if (_bulletPool == null)
			_bulletPool = new Utils.DynamicGameObjectPool(this.bullet, 10, 1, _transform);

		StartCoroutine(FireBullet());
	}

	private IEnumerator FireBullet()
	{
		while(true)
		{
			// With the defaults, the wait is 1 to 2 seconds before a shot and 1.5 to 2.5 seconds
			// after it, so shots come 2.5 to 4.5 seconds apart.
			yield return new WaitForSeconds(initialDelay + Random.Range(0f, 1f));

			var bulletObj = this._bulletPool.AcquireObject();
			var rocket = bulletObj.GetComponent<chineseRocket>();
			bulletObj.transform.position = spawnPoint.position;
			// A negative x scale flips the direction, so a mirrored turret fires the other way.
			var velocity = this._transform.localScale.x *
			               this._transform.right * bulletVelocity;
			rocket.SetBulletVelocity(velocity, lifeTime);
			
			var randomFx = new [] {"robotboss_RocketThrust_2", "robotboss_RocketThrust_3"};
			SingletonBase<AudioManager>.Instance.PlayRandomFXOneShot(randomFx, 0.3f);

			yield return new WaitForSeconds(timeBetweenShots + Random.Range(0f, 1f));
		}
	}
}
