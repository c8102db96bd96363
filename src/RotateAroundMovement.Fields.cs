/*
 * The point RotateAroundMovement orbits.
 */
using UnityEngine;

public partial class RotateAroundMovement
{
	public Vector3 point;
}
