/*
 * Blows the boss apart as a boss action. The coroutine spawns small explosions at a steady rate
 * for the given duration, then spawns the giant explosion and stops them. After the warm-up time
 * it disables joints so parts come loose, then pushes every rigidbody in range away from the blast
 * point. Inspector fields choose which parts come loose, whether every child is freed, and whether
 * descendants move to another layer and gravity scale.
 */
using UnityEngine;
using System.Collections;

namespace RaidBoss {
	
	[RequireComponent(typeof(BossSounds))]
	public class BossExplosion : BossComponent {
		[SerializeField]
		private GameObject smallExplosion;
		[SerializeField]
		private GameObject giantExplosion;
		[SerializeField]
		private Transform sourceOfExplosionEffects;

		// How fast the small explosions spawn
		[SerializeField]
		private float explosionSpawnRate = 0.25f;
		[SerializeField]
		private Vector2 explosionSpawnArea;

		// Detach these parts to fly, cool! :)
		[SerializeField]
		[Header("List of parts you want to detach with final explosion")]
		private GameObject[] detachParts;

		[Header("Just detach every child part from this object")]
		[SerializeField]
		private bool DetachEverything;

		// Remove all boss collisions so we are able to crush enemy cars :P
		[SerializeField]
		private bool RemoveBossCollisionsAfterExplosion;
		[SerializeField]
		private GameObject sourceOfExplosionForce;
		[SerializeField]
		private Vector2 explosionSourceOffSet;
		// Detach helmet works like detach parts but not remove hingejoints to avoid decapitations
		[Header("Detach helmet works like detach parts but not remove hingejoints to avoid decapitations")]
		[SerializeField]
		private GameObject detachHelmet;

		// How much extra time we will wait for the effects to blow up the car
		[Header("Time from starting giant explosion to actually blowing up car")]
		[SerializeField]
		private float giantExplosionWarmUpTime = 0.1f;
		// Gravity scale for the pieces after explosion
		[SerializeField]
		private float gravityScaleAfterExplosion = 1f;

		[Header("EXPLOSION")]
		// How much force we give to detached parts
		[SerializeField]
		private float explosionPower = 1000;
		// How fun the explosion will be, maybe not to use
		[SerializeField]
		private float explosionPowerRandom = 0.25f;
		// Radius of explosion, parts outside this dont get the explosion power
		[SerializeField]
		private float explosionRadius = 100;
		// Does this explosion affect on non boss pieces
		[SerializeField]
		private bool explosionAffectsNonBossPieces = true;

		/// <summary>
		/// Each pushed body gets a random torque between -randomTorque and randomTorque, times its
		/// mass.
		/// </summary>
		[SerializeField]
		private float randomTorque;

		// Screen shake variables
		[Header("Giant explosion Screen shake")]
		[SerializeField]private float ShakeLength = 1.5f;
		[SerializeField]private float ShakeSpeed = 44f;
		[SerializeField]private float ShakeStrength = 10;

		private BossSounds bossSounds;

		void Awake() {
			bossSounds = GetComponent<BossSounds> ();
		}

		public void DeActivate() {

		}

		protected override IEnumerator ComponentsCoroutine (float duration = -1) {
			// A negative duration becomes 0, so the giant explosion follows almost at once, after
			// about one small explosion.
			if (duration < 0)
				duration = 0;
			// This runs until GiantExplosion is going to start
			Coroutine explosions = StartCoroutine (SmallExplosions());
			// Wait until giant explosion
			yield return new WaitForSeconds (duration);
			// Start giant explosion visuals
			SpawnGiantExplosion();
			// Stopping here ends the otherwise endless small-explosion loop.
			StopCoroutine(explosions);
			// We have to wait some time until the visual effects wipe out the car
			yield return new WaitForSeconds(giantExplosionWarmUpTime);
			// Lets detach the car/iss in to pieces
			DetachJoints ();
			// The helmet is loosened after the other parts but before the force, so it is thrown
			// along with them.
			CarefullyDetachHelmet ();
			// Add force to boss pieces
			AddExplosionForce ();
		}

		/// <summary>
		/// Each tick plays the small explosion sound, even when no prefab is set.
		/// </summary>
		IEnumerator SmallExplosions() {
			while (true) {
				if (smallExplosion != null) {
					Vector3 explosionSpawnArea = (sourceOfExplosionEffects == null) ? transform.position : sourceOfExplosionEffects.position;
					// The spawn point moves by up to half of explosionSpawnArea each way; an x of
					// 4 gives an offset between -2 and 2.
					explosionSpawnArea.x += UnityEngine.Random.Range (-this.explosionSpawnArea.x, this.explosionSpawnArea.x) / 2f;
					explosionSpawnArea.y += UnityEngine.Random.Range (-this.explosionSpawnArea.y, this.explosionSpawnArea.y) / 2f;
					Instantiate (smallExplosion, explosionSpawnArea, Quaternion.identity);
				}
				bossSounds.PlaySound (BossSounds.BossSound.SmallExplosion);
				yield return new WaitForSeconds(explosionSpawnRate);
			}
		}

		/// <summary>
		/// Screen shake happens only when a giant prefab is set; the big explosion sound always
		/// plays.
		/// </summary>
		void SpawnGiantExplosion() {
			if (giantExplosion != null) {
				Instantiate(giantExplosion, sourceOfExplosionEffects == null ? transform.position : sourceOfExplosionEffects.position, Quaternion.identity);
				// Make some screen shake
				Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreenWithCustomStrength(ShakeLength, ShakeSpeed, ShakeStrength);
			}
			bossSounds.PlaySound (BossSounds.BossSound.BigExplosion);
		}

		void DetachJoints() {
			// Joints are disabled, not destroyed. DetachEverything walks every descendant;
			// otherwise only the listed parts are freed, and their children keep their joints.
			if (DetachEverything) {
				RecursiveJointRemoval(transform);
			} else {
				foreach(GameObject part in detachParts) {
					RemoveJoints(part);
				}
			}

			if (RemoveBossCollisionsAfterExplosion) {
				RecursiveCollisionChange (transform);
			}
		}

		void RecursiveJointRemoval(Transform childTransform) {
			foreach(Transform child in childTransform) {
				RemoveJoints(child.gameObject);
				RecursiveJointRemoval(child);
			}
		}

		/// <summary>
		/// Every descendant goes to layer 21, and any with a Rigidbody2D gets
		/// gravityScaleAfterExplosion.
		/// </summary>
		void RecursiveCollisionChange(Transform childTransform) {
			foreach(Transform child in childTransform) {
				child.gameObject.layer = 21;
				Rigidbody2D rigidBody = child.GetComponent<Rigidbody2D> ();
				if (rigidBody != null) {
					rigidBody.gravityScale = gravityScaleAfterExplosion;
				}
				RecursiveCollisionChange (child);
			}
		}

		/// <summary>
		/// Only joints on the part itself are disabled, not those on its children.
		/// </summary>
		void RemoveJoints(GameObject part) {
			Joint2D[] joints = part.GetComponents<Joint2D>();
			foreach (Joint2D joint in joints) {
				joint.enabled = false;
			}
		}

		// Remove other joints than hinge for not to decapitate characters
		void CarefullyDetachHelmet() {
			// HingeJoint2D stays enabled, so the helmet keeps its hinge while its other joints let
			// go.
			if (detachHelmet == null)
				return;
			Joint2D[] joints = detachHelmet.GetComponents<Joint2D> ();
			foreach (Joint2D joint in joints) {
				if (!(joint is HingeJoint2D))
					joint.enabled = false;
			}
		}

		// Give force for exploded boss parts
		void AddExplosionForce() {
			// The blast point is sourceOfExplosionForce when set, else this object, shifted by
			// explosionSourceOffSet.
			Vector2 location = (sourceOfExplosionForce != null) ? (Vector2)sourceOfExplosionForce.transform.position : (Vector2)transform.position;
			// 2d Exp
			location += explosionSourceOffSet;
			// Only colliders within explosionRadius count. A collider whose own object has no
			// Rigidbody2D gets nothing, and a body with several colliders in range is pushed once
			// per collider.
			Collider2D[] cols = Physics2D.OverlapCircleAll(location, explosionRadius);
			foreach (Collider2D col in cols) {
				Rigidbody2D rb = col.gameObject.GetComponent<Rigidbody2D>();
				bool shouldAddForce = false;
				// With explosionAffectsNonBossPieces off, only colliders under a BossController
				// are pushed.
				if (explosionAffectsNonBossPieces) {
					shouldAddForce = true;
				} else if(col.gameObject.GetComponentInParent<BossController>()) {
					// This is how we say if it is bosscomponent, ugly but works (I know it's not ugly beacause it checks it, it's safe way to do it)
					shouldAddForce = true;
				}
				if (rb != null && shouldAddForce) {
					Vector2 direction = col.transform.position;
					direction -= location;
					// Force points from the blast to the collider; with power 1000 and random 0.25
					// its size falls between 750 and 1250. The mass factor gives every body the
					// same acceleration, and a collider exactly at the blast point gets zero
					// force.
					direction = direction.normalized * explosionPower * Random.Range(1-explosionPowerRandom,1+explosionPowerRandom);
					rb.AddForce(direction*rb.mass);
					rb.AddTorque(UnityEngine.Random.Range(-randomTorque, randomTorque)*rb.mass);
				}
			}
		}
	}
}
