/*
 * Plays the blue star splash for player 1 and the red one for any other player, after _delay
 * seconds. A new request cancels a pending one, and disabling the object stops it too.
 */
using System.Collections;
using UnityEngine;

public class ScoreParticleSplash : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem _blueStarSplash;
	[SerializeField]
	private ParticleSystem _redStarSplash;
	private IEnumerator _animationRoutine;
	[SerializeField]
	private float _delay = 0.5f;
	
	private void OnDisable()
	{
		if ( _animationRoutine != null )
		{
			StopCoroutine(_animationRoutine);
		}
	}

	public void PlayParticleSplash(int player)
	{
		if ( _animationRoutine != null )
		{
			StopCoroutine(_animationRoutine);
		}

		_animationRoutine = AnimationRoutine(player);
		StartCoroutine(_animationRoutine);
	}

	private IEnumerator AnimationRoutine(int player)
	{
		if ( _delay > 0f )
		{
			yield return new WaitForSeconds(_delay);
		}
		
		if ( player == 1 )
		{
			_blueStarSplash.Play();
		}
		else
		{
			_redStarSplash.Play();
		}
	}
}
