/*
 * The position UIAutoroller rolls from.
 */
using UnityEngine;

public partial class UIAutoroller
{
	private Vector3 _originalPosition;
}
