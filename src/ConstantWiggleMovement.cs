/*
 * Makes a UI element drift and sway around where it started: the x and y positions each ease
 * between random targets inside a rectSize square, and the z rotation swings back and forth around
 * its starting angle.
 */
using UnityEngine;

public partial class ConstantWiggleMovement : MonoBehaviour 
{
	public AnimationCurve curve;
	public float rectSize = 10f;
	public float maxRotation = 3f;
	public float movementTime = 3f;
	public float rotationTime = 3.5f;

	private float _startRotation;
	
	private float _timer1 = 0;
	private float _timer2 = 0;
	private float _rotationTimer = 0;
	private float _move1Target;
	private float _move2Target;
	private float _previous1Target;
	private float _previous2Target;

	private RectTransform _rt;

	void Start () 
	{
		Reset();
	}
	
	/// <summary>
	/// Captures the current position and angle as the centre, so call it again after moving the
	/// element; the y timer starts half a cycle ahead so the two axes change targets at different
	/// times.
	/// </summary>
	public void Reset()
	{
		_timer1 = 0;
		_timer2 = movementTime/2;
		_rotationTimer = rotationTime/2;

		_rt = GetComponent<RectTransform> ();
		_startRotation = _rt.localEulerAngles.z;
		_startPosition = _rt.localPosition;
		_move1Target = _startPosition.x;
		_move2Target = _startPosition.y;

		NewMovementTarget ( 1 );
		NewMovementTarget ( 2 );
	}
	
	void Update () 
	{
		float dT = Time.deltaTime;

		_timer1 += dT;
		_timer2 += dT;
		_rotationTimer += dT;

		if( _timer1 > movementTime ) {
			_timer1 -= movementTime;
			NewMovementTarget( 1 );
		}
		if( _timer2 > movementTime ) {
			_timer2 -= movementTime;
			NewMovementTarget( 2 );
		}

		float target1 = _previous1Target + (_move1Target - _previous1Target) * curve.Evaluate(_timer1/movementTime);
		float target2 = _previous2Target + (_move2Target - _previous2Target) * curve.Evaluate(_timer2/movementTime);
		
		_rt.localPosition = new Vector2 ( target1, target2 );
		// PingPong gives one full swing every 2 × rotationTime; with a curve running 0 to 1 the
		// angle spans start ± maxRotation.
		_rt.localEulerAngles = new Vector3 ( 0, 0, _startRotation - maxRotation + maxRotation * 2 * curve.Evaluate(Mathf.PingPong(_rotationTimer/rotationTime, 1)) );
	}

	private void NewMovementTarget( int direction ) {
		if( direction == 1 ) {
			_previous1Target = _move1Target;
			// With rectSize 10 the target falls within 5 units either side of the start.
			_move1Target = _startPosition.x - rectSize/2 + rectSize * Random.Range ( 0f, 1f );
		}
		if( direction == 2 ) {
			_previous2Target = _move2Target;
			_move2Target = _startPosition.y - rectSize/2 + rectSize * Random.Range ( 0f, 1f );
		}
	}
}
