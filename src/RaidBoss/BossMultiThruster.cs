/*
 * Lifts boss parts with rocket force as a boss action, with thruster particles and sound. The
 * coroutine collects the Rigidbody2D of each listed part and pushes each one every frame until the
 * duration runs out, then stops the particles. GiveForce stops adding force once upward speed
 * reaches maxVelocity, and holds parts at maxPositionY by zeroing their vertical speed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RaidBoss {

[RequireComponent(typeof(BossSounds))]
public class BossMultiThruster : BossComponent {

	[SerializeField]
	private bool particlesStartStopped;
	// We are going to give force for payload, which is the big boss part that goes up, or if you use it somewhere else something
	[SerializeField]
	private GameObject[] partsToGiveForce;
	// How much force we give to rigidbody
	[SerializeField]
	private float forceY = 130000;
	[SerializeField]
	private float forceX = 40000;
	// How high we want to go
	[SerializeField]
	private float maxPositionY = 230;
	[SerializeField]
	private float maxVelocity = 70;
	[SerializeField]
	private float multiplier = 1000f;

	[SerializeField]
	private ParticleSystem[] thrusters;

	private Rigidbody2D partRigidBody;

	private BossSounds bossSounds;

	void Awake() {
		bossSounds = GetComponent<BossSounds> ();

		// When set, the thrusters start silent until an action starts them.
		if(particlesStartStopped) {
			StopRocketParticleEffect();
		}
	}

	public void Activate() {
		base.Activate ();
		bossSounds.PlaySound (BossSounds.BossSound.RocketThrusters);
		StartRocketParticleEffect ();
	}

	public override void Deactivate() {
		DeActivate ();
	}

	public void DeActivate() {
		base.Deactivate ();
		StopRocketParticleEffect ();
	}

	protected override IEnumerator ComponentsCoroutine (float duration = -1) {
		bossSounds.PlaySound (BossSounds.BossSound.RocketThrusters);
		StartRocketParticleEffect();
		// Run practically forever if it is not set
		if (duration < 0) {
			duration = 9999f;
		}
		// With no parts the particles are stopped again and the coroutine ends at once, after the
		// sound has already played.
		if (partsToGiveForce.Length < 1) {
			Debug.LogError("Boss rocket thrusters dont have assigned part to give force!");
			StopRocketParticleEffect();
			yield break;
		}

		List<Rigidbody2D> rigidBodies = new List<Rigidbody2D>();

		foreach (var part in partsToGiveForce) {
			// Parts without a Rigidbody2D are skipped without a message.
			if (part.GetComponent<Rigidbody2D>()) {
				rigidBodies.Add(part.GetComponent<Rigidbody2D>());
			}
		}

		// Continue until we reach the time limit
		while (duration > 0) {
			foreach (var rigidBody in rigidBodies) {
				GiveForce (rigidBody);
			}
			duration -= Time.deltaTime;
			yield return null;
		}
		StopRocketParticleEffect ();
	}

	void GiveForce(Rigidbody2D rigidBody) {
		if (rigidBody.position.y < maxPositionY) {
			if (rigidBody.velocity.y < maxVelocity) {
				// Force scales with mass and deltaTime: mass 2, forceY 130000, deltaTime 0.02 and
				// multiplier 1000 give 5,200,000 upward, while forceX pushes sideways at the same
				// time.
				rigidBody.AddForce(new Vector2(rigidBody.mass*forceX*Time.deltaTime*multiplier, rigidBody.mass*forceY*Time.deltaTime*multiplier));
			}
		} else {
			// Stop at the clouds
			Vector2 velocity = rigidBody.velocity;
			velocity.y = 0;
			rigidBody.velocity = velocity;
		}
	}
		
	// Start visual effects
	private void StartRocketParticleEffect() {
		foreach (var thruster in thrusters) {
			if (thruster != null) {
				// Emission is re-enabled as well as Play called, because the stop path disables
				// it.
				ParticleSystem.EmissionModule emission = thruster.emission;
				emission.enabled = true;
				thruster.Play ();
			}
		}
	}

	// Stop visual effects
	private void StopRocketParticleEffect() {
		foreach (var thruster in thrusters) {
			if (thruster != null) {
				ParticleSystem.EmissionModule emission = thruster.emission;
				emission.enabled = false;
				thruster.Stop ();
			}
		}
	}
}
}
