/*
 * The position VelocityMover's distance is measured from.
 */
using UnityEngine;

public partial class VelocityMover
{
	private Vector3 startPosition;
}
