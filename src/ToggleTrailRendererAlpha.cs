/*
 * Fades its trail's material alpha up toward maxAlpha while its car's input is past the 0.1 dead
 * zone, and down toward minAlpha otherwise, at speed per second.
 */
using UnityEngine;

public class ToggleTrailRendererAlpha : MonoBehaviour
{
	public float maxAlpha = 1f;
	public float minAlpha;
	public float speed = 1f;
	public bool toggleOnlyForward;
	
	private float _alpha = 0;
	private CarBehavior _car;
	private TrailRenderer _trailRenderer;
	private UnityEngine.Color _origColor;
	
	void Awake ()
	{
		_car = GetComponentInParent<CarBehavior>();
		_trailRenderer = GetComponent<TrailRenderer>();
		// Reading material gives this trail its own material instance, so the fade leaves other
		// renderers alone; the RGB captured here is kept.
		_origColor = _trailRenderer.material.color;
	}
	
	void Update ()
	{
		float input = _car.Input;
		
		if(toggleOnlyForward)
		{
			// Forward means input below -0.1 for player 1 and above 0.1 for any other player.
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
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		else
		{
			_alpha -= Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minAlpha, maxAlpha);
		}
		
		_trailRenderer.material.color = new UnityEngine.Color(_origColor.r, _origColor.g, _origColor.b, _alpha);
	}
}
