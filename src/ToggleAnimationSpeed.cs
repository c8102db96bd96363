/*
 * Eases a frame animation's time between frames toward minTime while its car's input is past the
 * 0.1 dead zone, and back toward maxTime otherwise, at speed units per second.
 */
using UnityEngine;

public class ToggleAnimationSpeed : MonoBehaviour
{
	public float maxTime = 1f;
	public float minTime;
	public float speed = 1f;
	public bool toggleOnlyForward;
	
	private float _alpha = 0;
	private CarBehavior _car;
	private UnityEngine.SpriteRenderer _spriteRenderer;
	private UnityEngine.Color _origColor;
	private SimpleFrameAnimation _animator;
	
	void Awake ()
	{
		_car = GetComponentInParent<CarBehavior>();
		_animator = GetComponent<SimpleFrameAnimation>();
	}
	
	void Update ()
	{
		float input = _car.Input;
		
		if(toggleOnlyForward)
		{
            // Under toggleOnlyForward, player 1 counts as forward with input below -0.1, and other
            // players with input above 0.1.
            if (_car.GetPlayer() == 1)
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
			// Active input lowers the time, so frames change faster; at speed 1, going from 1 down
			// to 0.2 takes 0.8 s.
			_alpha -= Time.deltaTime * speed;			
			_alpha = Mathf.Clamp(_alpha, minTime, maxTime);
		}
		else
		{
			_alpha += Time.deltaTime * speed;
			_alpha = Mathf.Clamp(_alpha, minTime, maxTime);
		}
       
		_animator.timeBetweenFrames = _alpha;
	}
}
