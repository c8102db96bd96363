/*
 * The normal reward coffin's anchors, restored after ChooseMissionReward moves it.
 */
using UnityEngine;

public partial class ChooseMissionReward
{
	private Vector2 _normalCoffinAnchorMin;
	private Vector2 _normalCoffinAnchorMax;
}
