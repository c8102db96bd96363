/*
 * The sudden death timer's original scale of HudUI.
 */
using UnityEngine;

public partial class HudUI
{
	private Vector3 suddenDeathTimerOriginalScale;
}
