/*
 * Moves a rigidbody back and forth along x between its start and distance to the right.
 * FixedUpdate sets the velocity, and Update flips the direction past either end.
 */
using UnityEngine;

public partial class VelocityMover : MonoBehaviour {
	[SerializeField] private float speed = 20f;
	[SerializeField] private float distance = 600f;
	[SerializeField] private bool randomDirection = false;
	[SerializeField] private bool startRight = false;
	private float direction = 1f;
	
	private Rigidbody2D rigidBody;
	
	// Use this for initialization
	void Start () {
		rigidBody = GetComponent<Rigidbody2D> ();

		startPosition = transform.position;


		// The start position is recorded before this shift, so a right start keeps the same range.
		// It overshoots the right end once, then turns.
		if ((randomDirection && Random.Range (0, 100) < 50) || startRight) {
			transform.position += new Vector3 (distance, 0, 0);
		}
	}
	
	void Update ()
	{
		if (direction > 0) {
			if (transform.position.x > startPosition.x + distance) {
				direction = -1f;
			}
		}
		
		if (direction < 0) {
			if (transform.position.x < startPosition.x) {
				direction = 1f;
			}
		}
	}

	void FixedUpdate ()
	{
		rigidBody.velocity = new Vector2 (speed * direction, 0);
	}
}
