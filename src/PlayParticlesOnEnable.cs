/*
 * Spawns a copy of the assigned particle effect here each time the object is enabled.
 */
using UnityEngine;

public class PlayParticlesOnEnable : MonoBehaviour {

    public ParticleSystem particleEffect;
	
	void OnEnable ()
	{
		if (particleEffect != null)
		{
            Instantiate(particleEffect, transform.position, Quaternion.identity);
        }
	}
}
