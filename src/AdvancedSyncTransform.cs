/*
 * Network sync of a moving body (a car or the ball): the server's rigidbody simulates and clients
 * follow it. The spawn data carries the body's starting z rotation and, for cars, the player
 * number. GetVelocity answers the body's current velocity; on the host the server's body is the
 * one its own client sees.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.Networking;

public class AdvancedSyncTransform : NetworkBehaviour
{
	public int playerNumber;

	[SyncVar]
	public float originalRotation;

	private Rigidbody2D _rigidbody;

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
	}

	public Vector2 GetVelocity()
	{
		return _rigidbody != null ? _rigidbody.velocity : Vector2.zero;
	}

	// U_NET - BEGIN FROM HERE
	public float NetworkoriginalRotation
	{
		get { return originalRotation; }
		[param: In]
		set { SetSyncVar(value, ref originalRotation, 1u); }
	}
	// U_NET - END ABOVE
}
