/*
 * Checks each frame and destroys the object once its particle system has no emission or live
 * particles left.
 */
using UnityEngine;

public class DestroyFinishedParticleSystem : MonoBehaviour {
	private ParticleSystem _particles;
	// Use this for initialization
	void Start () {
		_particles = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!_particles.IsAlive()) {
			Destroy(gameObject);
		}
	}
}
