/*
 * The position PrizePanelAutoScroller scrolls from.
 */
using UnityEngine;

public partial class PrizePanelAutoScroller
{
	private Vector3 _originalPosition;
}
