/*
 * Each physics step, pushes a hinged body back toward its hinge limits with a torque that grows
 * with the square of the overshoot.
 */
using UnityEngine;

public class JointSpring : MonoBehaviour
{
	private HingeJoint2D 				_joint;
	private Rigidbody2D 				_body;
	private CarBehavior				_car;

	// Use this for initialization
	void Start ()
	{
		_joint = GetComponent<HingeJoint2D>();
		_body = GetComponent<Rigidbody2D>();
		_car = GetComponentInParent<CarBehavior>();
	}

	void FixedUpdate() {
		float jointDistance = 0.0f;

		// minimum value is really variable, this is just a hack to get the correct value
		var min = Mathf.Min( _joint.limits.max, _joint.limits.min );

		// maximum value is really variable, this is just a hack to get the correct value
		var max = Mathf.Max( _joint.limits.max, _joint.limits.min );

		if ( _joint.jointAngle > max ) {
			jointDistance = _joint.jointAngle - max;
		} else if ( _joint.jointAngle < min ) {
			jointDistance = _joint.jointAngle - min;
		}

		if ( jointDistance != 0 ) {
			if ( _car.GetPlayer() == 2 ) {
				// flip direction for player 2
				jointDistance = -jointDistance;
			}
			// increases with distance the joint is beyond its limits (this is exponential rather than linear)
			var force = Mathf.Sign( jointDistance ) * jointDistance * jointDistance * 2500f;
			// cap maximum force
			force = Mathf.Sign( force ) * Mathf.Min( Mathf.Abs( force ), 400000f );
			_body.AddTorque( force );
			if ( force > 1000 ) {
				Debug.Log ( "Distance: " + jointDistance + " Force: " + force );
			}
		}
	}
}
