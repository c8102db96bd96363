/*
 * Pushes a car body along its forward axis with propulsionForce while the car is steered forward,
 * or in the steered direction either way when UsePropulsionToBothDirections is set.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PropulsionForceBehaviour : MonoBehaviour
{
	public float propulsionForce;
	public bool UsePropulsionToBothDirections;

	private Rigidbody2D _rigidbody;
	private CarBehavior _car;

	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		_car = GetComponentInParent<CarBehavior>();
	}

	private void FixedUpdate()
	{
		if (_car == null || _car.Input == 0f || Time.timeScale == 0f) {
			return;
		}
		// A negative input drives the car toward its forward axis, as the tyres turn clockwise.
		Vector2 forward = transform.right * Mathf.Sign(transform.localScale.x);
		if (_car.Input < 0f) {
			_rigidbody.AddForce(forward * propulsionForce);
		}
		else if (UsePropulsionToBothDirections) {
			_rigidbody.AddForce(-forward * propulsionForce);
		}
	}
}
