/*
 * The full scale DelayElement grows the element to.
 */
using UnityEngine;

public partial class DelayElement
{
	private Vector3 _scale;
}
