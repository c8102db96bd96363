/*
 * Lifts a boss part by pushing its rigidbody every frame while the thruster coroutine runs, and
 * runs the thruster particles and sound alongside. Each frame GiveForce pushes the part up and
 * toward x = 0 until it reaches maxPositionY or maxVelocity. Above maxPositionY it cancels the
 * vertical speed, so the part hovers near that height. Activate and DeActivate add the effects
 * around the base calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RaidBoss;

namespace RaidBoss
{
	[RequireComponent(typeof(BossSounds))]
	public class BossRocketThruster : BossComponent
	{
		[SerializeField]
		private float maxVelocity = 70.0f;
		[SerializeField]
		private float forceY = 130000.0f;
		[SerializeField]
		private float forceX = 40000.0f;
		[SerializeField]
		private float maxPositionY = 230.0f;
		[SerializeField]
		private bool particlesStartStopped = false;
		[SerializeField]
		private GameObject partToGiveForce;
		[SerializeField]
		private GameObject[] partsToGiveForce;
		[SerializeField]
		private ParticleSystem[] thrusters;
		private Rigidbody2D partRigidBody;
		private BossSounds bossSounds;

		private void Awake()
		{
			bossSounds = GetComponent<BossSounds>();

			if ( particlesStartStopped )
			{
				StopRocketParticleEffect();
			}
		}

		public void Activate()
		{
			base.Activate();

			bossSounds.PlaySound( BossSounds.BossSound.RocketThrusters );

			StartRocketParticleEffect();
		}

		public override void Deactivate()
		{
			DeActivate();
		}

		public void DeActivate()
		{
			base.Deactivate();

			StopRocketParticleEffect();
		}

		protected override IEnumerator ComponentsCoroutine( float duration = -1 )
		{
			bossSounds.PlaySound( BossSounds.BossSound.RocketThrusters );

			StartRocketParticleEffect();

			// A negative duration means 9999 seconds, which in practice means until stopped.
			if ( duration < 0 )
			{
				duration = 9999;
			}

			if ( partToGiveForce == null )
			{
				Debug.LogError( "Boss rocket thrusters dont have assigned part to give force!" );

				this.StopRocketParticleEffect();

				yield break;
			}

			if ( partToGiveForce.GetComponent<Rigidbody2D>() == null )
			{
				Debug.LogError( "Boss rocket thrusters assigned part dont have rigidbody!" );

				this.StopRocketParticleEffect();

				yield break;
			}

			partRigidBody = partToGiveForce.GetComponent<Rigidbody2D>();

			// Time is counted with Time.deltaTime, so force is applied once per rendered frame,
			// not once per physics step.
			while ( duration > 0 )
			{
				duration -= Time.deltaTime;

				GiveForce( partRigidBody );

				yield return null;
			}

			StopRocketParticleEffect();
		}

		private void GiveForce( Rigidbody2D part )
		{
			if ( part.position.y < maxPositionY )
			{
				if ( part.velocity.y < maxVelocity )
				{
					// The horizontal force always points toward x = 0, and at exactly 0 it keeps
					// its last sign. The sign is stored in the field, so it carries over between
					// frames and runs.
					if ( partToGiveForce.transform.position.x > 0 )
					{
						forceX = -Mathf.Abs( forceX );
					}
					else if ( partToGiveForce.transform.position.x < 0 )
					{
						forceX = Mathf.Abs( forceX );
					}

					// Force is scaled by mass and deltaTime. For example, mass 2, forceY 130000
					// and deltaTime 0.016 give an upward force of 4160.
					part.AddForce( new Vector2( part.mass * forceX * Time.deltaTime, part.mass * forceY * Time.deltaTime ) );
				}
			}
			else
			{
				Vector2 velocity2 = part.velocity;

				velocity2.y = 0;

				part.velocity = velocity2;
			}
		}

		private void StartRocketParticleEffect()
		{
			foreach ( var item in thrusters )
			{
				if ( item != null )
				{
					var emissionModule1 = item.emission;
					emissionModule1.enabled = true;

					item.Play();
				}
			}
		}

		private void StopRocketParticleEffect()
		{
			foreach ( var item in thrusters )
			{
				if ( item != null )
				{
					var emissionModule1 = item.emission;
					emissionModule1.enabled = false;

					item.Stop();
				}
			}
		}
	}
}
