/*
 * The original anchored position and the region art's offset of ButtonChinaSprites.
 */
using UnityEngine;

public partial class ButtonChinaSprites
{
	public Vector2 offset;
	private Vector2 _origPos;
}
