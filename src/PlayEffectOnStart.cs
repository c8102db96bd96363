/*
 * Plays the attached particle system on Start and, with destroyWhenFinished set, destroys the
 * object once the effect has died.
 */
using UnityEngine;

public class PlayEffectOnStart : MonoBehaviour
{
	public bool destroyWhenFinished;
	
	private ParticleSystem _effect;

	private void Start()
	{
		_effect = GetComponent<ParticleSystem>();
		_effect.Play();
	}

	private void Update ()
	{
		if ( destroyWhenFinished && !_effect.IsAlive() )
		{
			Destroy(gameObject);
		}
	}
}
