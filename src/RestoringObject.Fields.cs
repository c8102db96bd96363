/*
 * The position RestoringObject is restored to.
 */
using UnityEngine;

public partial class RestoringObject
{
	private Vector3 startPos;
}
