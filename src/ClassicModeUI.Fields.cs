/*
 * The gray stars' original anchored positions of ClassicModeUI.
 */
using UnityEngine;

public partial class ClassicModeUI
{
	private Vector2 blueStarOrigAnchors;
	private Vector2 redStarOrigAnchors;
}
