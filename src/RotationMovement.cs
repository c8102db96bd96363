/*
 * Spins the object about its own forward axis at speed times multiplier degrees per second. If
 * parentMovement is set, Start copies that orbit's speed, sign included, over any direction chosen
 * in Awake.
 */
using UnityEngine;

/// <summary>
/// Rotates a world object
/// </summary>
public class RotationMovement : MonoBehaviour
{
	[HideInInspector]
	public Transform _transform;
	public float speed;
	public bool randomizeDirection;
	public RotateAroundMovement parentMovement;
	public float multiplier = 1f;


	private void Awake()
	{
		_transform = GetComponent<Transform>();
		if ( randomizeDirection && Random.Range(0, 2) == 0 )
		{
			speed = - speed;
		}
	}

	private void Start()
	{
		if ( parentMovement != null )
		{
			speed = parentMovement.speed;
		}
	}

	private void Update()
	{
		_transform.Rotate(_transform.forward * speed * multiplier * Time.deltaTime);
	}
};
