/*
 * The root component of an arena background prefab: its id and the point where the background
 * screen (BgScreen) is placed.
 */
using UnityEngine;

public class ArenaBackground : MonoBehaviour
{
	public ArenaBackgroundID ArenaBackgroundID;
	public Transform screenPosition;

	public Vector3 GetScreenPosition()
	{
		return screenPosition != null ? screenPosition.position : transform.position;
	}
}
