/*
 * The velocity StaticMover moves by per second.
 */
using UnityEngine;

public partial class StaticMover
{
	public Vector3 velocity;
}
