/*
 * The range (x to y) RandomTorque draws its torque from.
 */
using UnityEngine;

public partial class RandomTorque
{
	public Vector2 forceRange;
}
