/*
 * During slow motion below 0.95 time scale, adds the time the particles missed each frame: the
 * real frame time minus the scaled one. At scale 0.5 with 0.02 s real, that adds 0.01 s.
 */
using UnityEngine;

public class UnscaledParticleTime : MonoBehaviour {
	ParticleSystem _particleSystem;
	ParticleSystem.Particle[] _particles = new ParticleSystem.Particle[1000];
	
	// Use this for initialization
	void Start () {
		_particleSystem = GetComponent<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () {
		_particles = new ParticleSystem.Particle[_particleSystem.particleCount];
		var count = _particleSystem.GetParticles (_particles);
		
		if (Time.timeScale < 0.95f && count > 0) {
			_particleSystem.Simulate(Time.unscaledDeltaTime - Time.deltaTime, true, false);
			_particleSystem.Play(true);
		}
	}
}
