/*
 * Draws the live particles of this object's particle system toward target at speed units per
 * second (unscaled time), and lets a particle that reaches the target die.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleAttraction : MonoBehaviour
{
	public Transform target;
	public float speed = 10f;

	ParticleSystem _particleSystem;
	ParticleSystem.Particle[] _particles;

	void Awake()
	{
		_particleSystem = GetComponent<ParticleSystem>();
	}

	void LateUpdate()
	{
		if (target == null)
		{
			return;
		}
		_particles = new ParticleSystem.Particle[_particleSystem.particleCount];
		int count = _particleSystem.GetParticles(_particles);
		float step = speed * Time.unscaledDeltaTime;
		for (int i = 0; i < count; i++)
		{
			_particles[i].position = Vector3.MoveTowards(_particles[i].position, target.position, step);
			if (_particles[i].position == target.position)
			{
				_particles[i].remainingLifetime = 0f;
			}
		}
		_particleSystem.SetParticles(_particles, count);
	}
}
