/*
 * Helpers for the two-device match, where a client sees the arena mirrored (its goals swapped):
 * FlipBackground mirrors a background horizontally about its own origin.
 */
using UnityEngine;

public static class MultiplayerUtilities
{
	public static ArenaBackground FlipBackground(ArenaBackground background)
	{
		Vector3 scale = background.transform.localScale;
		background.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
		return background;
	}
}
