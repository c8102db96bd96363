/*
 * Orbits the object about point on the z axis at speed degrees per second, after an initial offset
 * of startingRotation degrees. The direction is randomised in Awake only when no network client is
 * active.
 */
using UnityEngine;
using UnityEngine.Networking;

public partial class RotateAroundMovement : MonoBehaviour
{
	public bool randomizeDirection;
	public float speed = 5f;
	public float startingRotation;
	private Transform _transform;


	private void Awake()
	{
		if ( !NetworkClient.active && randomizeDirection && Random.Range(0, 2) == 0 )
		{
			speed = - speed;
		}
		_transform = GetComponent<Transform>();
		_transform.RotateAround(point, Vector3.forward, startingRotation);
	}

	private void Update ()
	{
		_transform.RotateAround(point, Vector3.forward, speed * Time.deltaTime);
	}
}
