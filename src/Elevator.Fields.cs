/*
 * The push direction of Elevator and the heights it wraps at.
 */
using UnityEngine;

public partial class Elevator
{
	public Vector2 forceDirection = Vector2.up;
	public Vector2 limits;
}
