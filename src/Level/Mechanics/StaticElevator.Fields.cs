/*
 * The start position of StaticElevator's cycle.
 */
using UnityEngine;

namespace Level.Mechanics
{
	public partial class StaticElevator
	{
		private Vector3 _startPosition;
	}
}
