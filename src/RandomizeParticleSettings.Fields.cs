/*
 * The ranges (x to y) RandomizeParticleSettings draws the duration and start speed from.
 */
using UnityEngine;

public partial class RandomizeParticleSettings
{
	public Vector2 duration = Vector2.one;
	public Vector2 startSpeed = Vector2.one;
}
