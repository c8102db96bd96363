/*
 * Restarts rounds through the base scene and ignores helmet hits.
 */
using UnityEngine;
using Utils;

public class DemoScene : BaseScene
{
	protected override void RestartRound()
	{
		base.RestartRound();
	}

	protected override void HandleHits()
	{
		
	}
}
