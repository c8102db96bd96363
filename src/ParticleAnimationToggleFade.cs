/*
 * Brightens a car's particle trail while its player gives input and dims it otherwise, by swapping
 * the start colour between white at maxAlpha and white at minAlpha. Update reads the parent
 * CarBehavior's Input each frame, and the _alpha checks mean startColor is rewritten only when the
 * state changes.
 */
using UnityEngine;

public class ParticleAnimationToggleFade : MonoBehaviour
{
	[Range(0f,1f)]
	public float minAlpha = 0.2f;
	[Range(0f,1f)]
	public float maxAlpha = 1f;
	public bool toggleOnlyForward;
	
	private ParticleSystem _particleSystem;
	private float _alpha;
	private CarBehavior _car;

	private void Start ()
	{
		_car = GetComponentInParent<CarBehavior>();
		_particleSystem = GetComponent<ParticleSystem>();
		_particleSystem.startColor = new Color(1f,1f,1f, minAlpha);
	}

	private void Update ()
	{
		float input = _car.Input;
		if ( toggleOnlyForward )
		{
			if ( _car.GetPlayer() == 1 )
			{
				// Player 1 counts as forward only on input below -0.1, every other player only
				// above 0.1, and the band within 0.1 of zero is idle.
				if ( input < -0.1f )
				{
					if ( _alpha < maxAlpha )
					{
						_alpha = maxAlpha;
						_particleSystem.startColor = new Color(1f,1f,1f, _alpha);
					}
				}
				else if ( _alpha > minAlpha )
				{
					_alpha = minAlpha;
					_particleSystem.startColor = new Color(1f,1f,1f, _alpha);
				}
			}
			else
			{
				if ( input > 0.1f )
				{
					if ( _alpha < maxAlpha )
					{
						_alpha = maxAlpha;
						_particleSystem.startColor = new Color(1f,1f,1f, _alpha);
					}
				}
				else if ( _alpha > minAlpha )
				{
					_alpha = minAlpha;
					_particleSystem.startColor = new Color(1f,1f,1f, _alpha);
				}
			}
		}
		else
		{
			if ( input < -0.1f || input > 0.1f )
			{
				if ( _alpha < maxAlpha )
				{
					_alpha = maxAlpha;
					_particleSystem.startColor = new Color(1f,1f,1f, _alpha);
				}
			}
			else if ( _alpha > minAlpha )
			{
				_alpha = minAlpha;
				_particleSystem.startColor = new Color(1f,1f,1f, _alpha);
			}
		}
	}
}
