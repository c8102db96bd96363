/*
 * Sets frame time to 100 / (|angularVelocity| × speed), clamped to minTime..1, and uses 999 above
 * 0.9; for example, 500 at speed 1 gives 0.2.
 */
using UnityEngine;

public class ToggleAnimationFromTyre : MonoBehaviour
{
	public Transform tyre;
    private Rigidbody2D _tyre;
	private SimpleFrameAnimation _animator;
    public float minTime;
	
	private float _alpha;
	public float speed = 1f;
	
	void Awake ()
	{
		_animator = GetComponent<SimpleFrameAnimation>();
		_tyre = tyre.GetComponent<Rigidbody2D>();
	}
	
	void Update ()
	{
		float input = _tyre.angularVelocity/100*speed;
		if (input < 0)
			input = -input;
		
		_alpha = 1f/input;			
		_alpha = Mathf.Clamp(_alpha, minTime, 1f);
        
		if(_alpha > 0.9f)
			_alpha = 999;     
		
		_animator.timeBetweenFrames = _alpha;
	}
}
