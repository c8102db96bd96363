using UnityEngine;

/// <summary>
/// Spins the object about Z at speed degrees per second.
/// </summary>
public class StaticRotator : MonoBehaviour {
  public bool randomDirection = false;
  public float speed = 50.0f;
  
  private Transform _transform;

  void Start () {
    _transform = transform;
    // Random.Range(0, 100) returns 0 to 99, so under 50 gives an even chance of reversing the
    // spin.
    if (randomDirection && Random.Range(0, 100) < 50) {
      speed = -speed;
    }
	}
	
	void Update () {
    var rot = Vector3.zero;
    rot.z = speed * Time.deltaTime;
    _transform.Rotate(rot);
	}	
}
