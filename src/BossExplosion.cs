/*
 * Plays the boss's destruction as a coroutine started by StartExplosion. It first shields player
 * 1's helmet and stops the boss from driving. It then spawns a three-second chain of small blasts
 * around the body, followed by one final blast, and finally frees and flings every child part
 * outward. Separately, Update spawns the final blast on the body whenever E is pressed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossExplosion : MonoBehaviour
{
	public GameObject carBody;
	public GameObject explosionPrefab;
	public GameObject finalExplosionPrefab;

	public CarBehavior carBehaviour;
	public GameObject carGameObject;

	public void StartExplosion()
	{
		StartCoroutine(Explode());
	}

	void Update () 
	{
		if (Input.GetKeyDown (KeyCode.E)) {
			Vector3 spawnPos = carBody.transform.position;
			GameObject explosion = Instantiate (finalExplosionPrefab, spawnPos, Quaternion.identity) as GameObject;
			explosion.transform.parent = carBody.transform;
		}
	}

	IEnumerator Explode()
	{
		// The scene manager is looked up by name on each run. Only the first car reporting player
		// 1 gets an immune helmet, and the loop stops there.
		var scene = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();
		foreach (CarBehavior car in scene.cars)
		{
			if (car.GetPlayer() == 1)
			{
				car.Helmet.GetComponent<HelmetBehavior>()._immuneHelmet = true;
				if (car.Helmet.GetComponent<TentaKrampusHelmetBehaviour>() != null)
				{car.Helmet.GetComponent<TentaKrampusHelmetBehaviour>()._immuneHelmet = true;}
				break;
			}
		}
		// With tyre spin and body torque at zero, the boss can no longer drive or turn itself
		// while it blows apart.
		carBehaviour.tyreAngularVelocity = 0;
		carBehaviour.bodyTorqueFactorAir = 0;
		carBehaviour.bodyTorqueFactorGround = 0;
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("robotboss_RoBossShutDown", 1, 1);
		int x = 20;
		// Twenty blasts 0.15 s apart take 3 s. Each lands within ±30 units sideways, and between
		// 10 below and 30 above the body. They are parented to the body's parent, so they do not
		// ride along with the body.
		while (x > 0) {
			x--;
			Vector3 spawnPos = carBody.transform.position + new Vector3 (Random.Range (-30f, 30f), Random.Range (-10f, 30f), 0);
			GameObject explosion = Instantiate (explosionPrefab, spawnPos, Quaternion.identity) as GameObject;
			explosion.transform.parent = carBody.transform.parent;
			SingletonBase<AudioManager>.Instance.FXPlayOneShot("mine_explosion3", 1, Random.Range(0.7f, 1f));
			yield return new WaitForSeconds (.15f);
		}
		SingletonBase<AudioManager>.Instance.FXPlayOneShot("Explo_Medium_Vehicle4", 2, Random.Range(0.7f, 1f));
		Vector3 spawnPos2 = carBody.transform.position;
		GameObject finalExplosion = Instantiate (finalExplosionPrefab, spawnPos2, Quaternion.identity) as GameObject;
		finalExplosion.transform.parent = carBody.transform;

		// Only direct children are visited, and the part named Helmet keeps its hinge. Each part
		// with a Rigidbody2D gets an impulse of mass × 1000 pointing away from the final blast's
		// spawn point; for example, a part of mass 2 left of that point is pushed left with 2000.
		foreach (Transform o in carGameObject.transform) {
			GameObject go = o.gameObject;
			if (go.GetComponent<HingeJoint2D> () && go.name != "Helmet") {
				go.GetComponent<HingeJoint2D> ().enabled = false;
			}
			if (go.GetComponent<SpringJoint2D> ()) {
				go.GetComponent<SpringJoint2D> ().enabled = false;
			}
			if (go.GetComponent<WheelJoint2D> ()) {
				go.GetComponent<WheelJoint2D> ().enabled = false;
			}
			if (go.GetComponent<Rigidbody2D> () != null) {
				Rigidbody2D goRigidbody2d = go.GetComponent<Rigidbody2D> ();
				Vector2 forceDirection = spawnPos2 - go.transform.position;
				forceDirection = forceDirection.normalized;
				goRigidbody2d.AddForce (-forceDirection * goRigidbody2d.mass * 1000, ForceMode2D.Impulse);
			}
		}
	}
}
