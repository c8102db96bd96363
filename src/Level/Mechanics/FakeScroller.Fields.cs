/*
 * The scroll velocity per second and the start position of FakeScroller.
 */
using UnityEngine;

namespace Level.Mechanics
{
	public partial class FakeScroller
	{
		public Vector3 speed;
		private Vector3 _startPosition;
	}
}
