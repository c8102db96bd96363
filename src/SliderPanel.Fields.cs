/*
 * The bar positions SliderPanel computes, and the position a SlideAction places its bar at.
 */
using UnityEngine;

public partial class SliderPanel
{
	public Vector3 position0, position1, position2, position3, position4, position5;

	public partial class SlideAction
	{
		private Vector3 position;
	}
}
