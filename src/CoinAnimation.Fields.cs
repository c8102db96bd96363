/*
 * The resting and animated positions and the original size of CoinAnimation.
 */
using UnityEngine;

public partial class CoinAnimation
{
	private Vector3 _defaultPosition;
	private Vector3 _animationPosition;
	private Vector2 _origSize;
}
