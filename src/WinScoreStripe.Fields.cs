/*
 * The position WinScoreStripe returns to.
 */
using UnityEngine;

public partial class WinScoreStripe
{
	private Vector3 _startPosition;
}
