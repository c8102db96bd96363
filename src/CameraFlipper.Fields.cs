/*
 * The scale that CameraFlipper multiplies the projection by.
 */
using UnityEngine;

public partial class CameraFlipper
{
	private Vector3 flipVector;
}
