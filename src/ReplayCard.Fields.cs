/*
 * The hidden and shown positions ReplayCard moves between.
 */
using UnityEngine;

public partial class ReplayCard
{
	public Vector3 startPos;
	public Vector3 endPos;
}
