/*
 * Fades its sprite in toward maxAlpha while its car's input is past the 0.1 dead zone, and out
 * toward minAlpha otherwise. Alpha changes by speed per second, and the sprite keeps its starting
 * RGB.
 */
using UnityEngine;

public class ToggleRendererAlpha : MonoBehaviour
{
	public float maxAlpha = 1f;
	public float minAlpha;
	public float speed = 1f;
	public bool toggleOnlyForward;
	
	private float _alpha = 0;
	private CarBehavior _car;
	private UnityEngine.SpriteRenderer _spriteRenderer;
	private UnityEngine.Color _origColor;
	
	void Awake ()
	{
		_car = GetComponentInParent<CarBehavior>();
		_spriteRenderer = GetComponent<SpriteRenderer>();
		_origColor = _spriteRenderer.color;
	}
	
	void Update ()
	{
		float input = _car.Input;
		
		if(toggleOnlyForward)
		{
			// Under toggleOnlyForward, forward is input below -0.1 for player 1 and above 0.1 for
			// any other player.
			if(_car.GetPlayer() == 1)
			{
				if (input < -0.1)
				{
					LerpAlpha(1);
				}
				else
				{
					LerpAlpha(-1);
				}
			}
			else
			{
				if (input > 0.1)
				{
					LerpAlpha(1);
				}
				else
				{
					LerpAlpha(-1);
				}
			}	
		}
		else
		{
			if (input < -0.1 || input > 0.1)
			{
				LerpAlpha(1);
			}
			else
			{
				LerpAlpha(-1);
			}
		}
		
	}
	
	private void LerpAlpha(int dir)
	{
		if (dir == 1)
		{
			_alpha += Time.deltaTime * speed;
			// At speed 2, alpha goes from 0 to 1 in 0.5 s.
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		else
		{
			_alpha -= Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}

        _spriteRenderer.color = new UnityEngine.Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
	}
}
