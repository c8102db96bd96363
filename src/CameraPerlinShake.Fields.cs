/*
 * The camera position a CameraPerlinShake shake starts from and returns to.
 */
using UnityEngine;

public partial class CameraPerlinShake
{
	private Vector3 _originalPos;
}
