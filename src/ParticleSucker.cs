/*
 * Pulls every live particle toward a target point each frame and can kill particles that reach it.
 * The point is computed in Start and again only when SetTarget or UpdatePosition is called, so a
 * moving target is not followed between those calls. Update copies the particles out, moves them
 * and writes them back.
 */
using UnityEngine;

/// <summary>
/// Sucks particles to a target transform position
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
[ExecuteInEditMode]
public partial class ParticleSucker : MonoBehaviour
{
	[Header("Target properties")]
	[SerializeField] private Transform _targetTransform;
	[SerializeField] private bool _targetToCoordinates = false;
	float _particleTotalLifetime;
	private ParticleSystem _particleSystem;
	private ParticleSystem.Particle[] _particles;

	[Header("Deleting")]
	[SerializeField]
	private bool _deleteParticlesWhenReachingTarget = true;
	[SerializeField] private float particleRemoveDistance = 5f;

	[Header("Animation")]
	[SerializeField]
	private AnimationCurve _suctionOverLifetime = new AnimationCurve(
		new Keyframe[]{ new Keyframe(0f, 0f), new Keyframe(1f, 1f)});

	[SerializeField]
	private float _speed = 222f;


	private void Start()
	{
		Init();
		CalculateTargetPosition();
	}

	private void Init()
	{
		_transformPosition = this.transform.position;
		_particleSystem = GetComponent<ParticleSystem>();
		_particles = new ParticleSystem.Particle[_particleSystem.main.maxParticles];
	}

	public void SetTarget(Transform target)
	{
		_targetTransform = target;
		CalculateTargetPosition();
	}

	/// <summary>
	/// For a RectTransform, the rect centre is taken in local space and turned into a world point
	/// with z forced to 0, while fixed coordinates keep this object's own z.
	/// </summary>
	private void CalculateTargetPosition()
	{
		if ( _targetToCoordinates )
		{
			_targetPosition = new Vector3(_targetCoordinates.x, _targetCoordinates.y, this.transform.position.z);
		}
		else if ( _targetTransform.GetComponent<RectTransform>() != null )
		{
			Vector3 targetPosition = _targetTransform.GetComponent<RectTransform>().rect.center;
			_targetPosition = _targetTransform.GetComponent<RectTransform>().TransformPoint(targetPosition);
			_targetPosition.z = 0f;
		}
		else
		{
			_targetPosition = _targetTransform.position;
		}
	}

	public void UpdatePosition(Vector3 position)
	{
		this.transform.position = position;
		CalculateTargetPosition();
	}

	private void Update()
	{
		_particles = new ParticleSystem.Particle[_particleSystem.particleCount];
		int livingParticles = _particleSystem.GetParticles(_particles);

		for ( int i = 0; i < livingParticles; i++ )
		{
			ParticleSystem.Particle particle = _particles[i];
			Vector3 direction = (_targetPosition - particle.position).normalized;

			// The age fraction runs from 0 at birth to 1 at death, so with the default linear
			// curve a particle halfway through its life moves at half of _speed, 111 units per
			// second.
			float lifetimeFactor = _suctionOverLifetime.Evaluate((particle.startLifetime - particle.remainingLifetime)/particle.startLifetime);
			float magnitude = Mathf.Max(lifetimeFactor * _speed, 0f);

			// Unscaled time keeps suction going while Time.timeScale is 0.
			Vector3 distance = direction * Time.unscaledDeltaTime * magnitude;
			float particleTargetSqrDistance = Vector3.Distance(_targetPosition, particle.position);
			// A particle is removed if this frame's step would carry it past the target or if it
			// is already within particleRemoveDistance of it.
			if (_deleteParticlesWhenReachingTarget)
			{
				if (distance.magnitude > particleTargetSqrDistance)
				{
					Remove(ref particle);
				}
				if (particleTargetSqrDistance < particleRemoveDistance)
				{
					Remove(ref particle);
				}
			}

			particle.position += distance;

			_particles[i] = particle;
		}

		_particleSystem.SetParticles(_particles, livingParticles);
	}

	/// <summary>
	/// Snaps the particle onto the target and zeroes its remaining lifetime, so the system drops it
	/// when the array is written back.
	/// </summary>
	private void Remove(ref ParticleSystem.Particle particle)
	{
		particle.position = _targetPosition;
		particle.velocity = Vector3.zero;
		particle.remainingLifetime -= particle.remainingLifetime;
	}
}
