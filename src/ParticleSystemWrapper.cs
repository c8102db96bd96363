/*
 * Owns one instantiated particle system and adds per-particle behaviour: killing particles below a
 * height and turning each particle along its velocity. Init must run before Emit. Emit moves the
 * emitter and starts it, and Update then edits particles until the system has stopped with none
 * left, which clears IsPlaying.
 */
using UnityEngine;

public class ParticleSystemWrapper : MonoBehaviour
{
	private ParticleSystem _particleSystem;
	private int _maxParticles;
	private ParticleSystem.Particle[] _particles;
	private float _targetRotation;
	private bool _rotate;
	private bool _dieBelowSpecifiedHeight;
	private float _dieBelowHeight;
	private float _baseRateMax;
	private float _baseStartSpeed;

	public bool IsPlaying {get; private set;}


	private void Update()
	{
		if ( IsPlaying )
		{
			int livingParticles = _particleSystem.GetParticles(_particles);
			for ( int i = 0; i < livingParticles; i ++ )
			{
				if ( _dieBelowSpecifiedHeight )
				{
					if ( _particles[i].position.y < _dieBelowHeight )
					{
						// A negative remaining lifetime makes the system drop the particle once
						// the array is written back.
						_particles[i].remainingLifetime = -1f;
					}
				}
				if ( _rotate )
				{
					// Atan2 gives the heading in radians, which is negated, turned into degrees
					// and offset by _targetRotation, so a particle moving straight right with
					// _targetRotation 90 gets rotation -90.
					float rot = Mathf.Atan2(_particles[i].velocity.y, _particles[i].velocity.x);
					_particles[i].rotation = -rot*Mathf.Rad2Deg-_targetRotation;
				}
				_particleSystem.SetParticles(_particles, livingParticles);
			}

			if ( !_particleSystem.isPlaying && livingParticles == 0 )
			{
				IsPlaying = false;
			}
		}
	}

	public void Init(GameObject particleSystemPrefab, bool rotate, float targetRotation, bool dieBelowSpecifiedHeight, float dieBelowHeight, float intensity)
	{
		// The prefab is instantiated only on the first Init, and later calls reuse it.
		if ( _particleSystem == null )
		{
			_particleSystem = Instantiate(particleSystemPrefab).GetComponent<ParticleSystem>();
			_particleSystem.transform.parent = transform;
			_baseRateMax = _particleSystem.emission.rate.constantMax;
			_baseStartSpeed = _particleSystem.startSpeed;
		}

		// Adjust the particle stream for the given intensity.
		_particleSystem.enableEmission = true;
		ParticleSystem.EmissionModule emission = _particleSystem.emission;
		ParticleSystem.MinMaxCurve curve = emission.rate;
		curve.constantMax = _baseRateMax * intensity;
		emission.rate = curve;
		_particleSystem.startSpeed = _baseStartSpeed * intensity;
		// Initialize _particles, its array used in tandem with ParticleSystem.GetParticles and
		// ParticleSystem.SetParticles.
		_particles = new ParticleSystem.Particle[_particleSystem.maxParticles];
		_targetRotation = targetRotation;
		_rotate = rotate;
		_dieBelowSpecifiedHeight = dieBelowSpecifiedHeight;
		_dieBelowHeight = dieBelowHeight;
	}

	public void Emit(Vector3 position)
	{
		// Set the emitter transform's position where the particles will be released from.
		_particleSystem.transform.position = position;
		IsPlaying = true;
		_particleSystem.Play();
	}
}
