/*
 * Where the current drag of a CancelableTrigger began.
 */
using UnityEngine;

public partial class CancelableTrigger
{
	private Vector2 _dragStartPosition;
}
