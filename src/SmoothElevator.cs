/*
 * Drives a Rigidbody2D up and down toward a target height. The target comes from movementCurve,
 * sampled over cycleTime and scaled by range. Update works out the target, and FixedUpdate pushes
 * up or down with force times mass. It adds double that force against vertical speeds beyond 40.
 */
using UnityEngine;

public class SmoothElevator : MonoBehaviour {

  public float range = 130.0f;
  public float cycleTime = 4.0f;
  public float force = 10000.0f;
  public AnimationCurve movementCurve;

  private float _targetPosition;
  private Rigidbody2D _rigidbody;
  private Transform _transform;
  private float _startTime;
  private float _startPosition;

  void Awake () {
    _rigidbody = GetComponent<Rigidbody2D>();
    _transform = GetComponent<Transform>();
    _startTime = Time.time;
    _startPosition = _transform.position.y;
  }

  void Update () {
    // Curve time is elapsed seconds over cycleTime, so 2 s into a 4 s cycle samples 0.5. Values
    // past 1 follow the curve's wrap mode.
    var diff = movementCurve.Evaluate((Time.time - _startTime) / cycleTime) * range;
    _targetPosition = _startPosition + diff;
  }

  void FixedUpdate () {
    // This braking force is added on top of the tracking force below rather than replacing it.
    if (_rigidbody.velocity.y > 40.0f) {
      _rigidbody.AddForce(Vector2.down * force * _rigidbody.mass * 2.0f);
    }
    if (_rigidbody.velocity.y < -40.0f) {
      _rigidbody.AddForce(Vector2.up * force * _rigidbody.mass * 2.0f);
    }
    if (_transform.position.y > _targetPosition) {
      _rigidbody.AddForce(Vector2.down * force * _rigidbody.mass);
    } else {
      _rigidbody.AddForce(Vector2.up * force * _rigidbody.mass);
    }
  }

}
