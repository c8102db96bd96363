/*
 * The anchor points of DistanceMover and its target, and the line it moves along.
 */
using UnityEngine;

public partial class DistanceMover
{
	public Vector2 anchor;
	public Vector2 targetAnchor;
	private Vector2 _anchorLocalPosition;
	private Vector2 _targetAnchorLocalPosition;
	private Vector2 _unit;
}
