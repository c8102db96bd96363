/*
 * Locks the stabiliser's rotation while the car touches the ground and frees it in the air;
 * _grounded holds the previous state, so each landing or takeoff acts only once.
 */
using UnityEngine;

public class TurnOffStabilator : MonoBehaviour
{
	public CarBehavior _carBehaviour;

	private bool _grounded;

	public Rigidbody2D _stabilator;

	private void Start()
	{
		_grounded = _carBehaviour.IsOnGround();
		print(_grounded);
	}

	private void Update()
	{
		if (!_grounded && _carBehaviour.IsOnGround())
		{
			// Rotation is reset before freezing, so the locked angle is level.
			_stabilator.transform.rotation = Quaternion.identity;
			_stabilator.constraints = RigidbodyConstraints2D.FreezeRotation;
			_grounded = true;
		}
		if (_grounded && !_carBehaviour.IsOnGround())
		{
			_stabilator.constraints = RigidbodyConstraints2D.None;
			_grounded = false;
		}
	}
}
