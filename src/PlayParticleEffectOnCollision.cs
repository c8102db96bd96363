/*
 * Emits one particle from the first child particle system whenever a 2D collision or trigger
 * involves an object whose tag is in collidingTags.
 */
using UnityEngine;

public class PlayParticleEffectOnCollision : MonoBehaviour
{
	public string[] collidingTags;
	public bool playOnCollisionPosition;
	private ParticleSystem _particleSystem;


	private void Awake()
	{
		_particleSystem = GetComponentInChildren<ParticleSystem>();
	}

	private void OnCollisionEnter2D (Collision2D col)
	{
		// A tag listed twice emits twice, and only collisions, not triggers, can move the emitter
		// to the first contact point.
		for ( int j = 0; j < collidingTags.Length; ++j )
		{
			if ( col.gameObject.CompareTag(collidingTags[j]) )
			{
				if ( playOnCollisionPosition )
				{
					_particleSystem.transform.position = col.contacts[0].point;
				}
				_particleSystem.Emit(1);
			}
		}
	}
	
	private void OnTriggerEnter2D (Collider2D col)
	{
		for ( int j = 0; j < collidingTags.Length; ++j )
		{
			if ( col.gameObject.CompareTag(collidingTags[j]) )
			{
				_particleSystem.Emit(1);
			}
		}
	}
}
