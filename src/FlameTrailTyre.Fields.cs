/*
 * The particles' offset from the tyre of FlameTrailTyre.
 */
using UnityEngine;

public partial class FlameTrailTyre
{
	private Vector3 _offset;
}
