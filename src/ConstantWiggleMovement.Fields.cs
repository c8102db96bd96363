/*
 * The position ConstantWiggleMovement wiggles around.
 */
using UnityEngine;

public partial class ConstantWiggleMovement
{
	private Vector3 _startPosition;
}
