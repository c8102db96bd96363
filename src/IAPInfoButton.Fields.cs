/*
 * The scales of IAPInfoButton's content images (null: native size).
 */
using UnityEngine;

public partial class IAPInfoButton
{
	public Vector2[] ImageScales;
}
