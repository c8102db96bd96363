/*
 * The gray stars' original anchored positions of FootballModeUI.
 */
using UnityEngine;

public partial class FootballModeUI
{
	private Vector2 blueStarOrigAnchors;
	private Vector2 redStarOrigAnchors;
}
