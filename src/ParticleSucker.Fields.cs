/*
 * The target coordinates and positions of ParticleSucker.
 */
using UnityEngine;

public partial class ParticleSucker
{
	[SerializeField] private Vector2 _targetCoordinates;
	private Vector3 _targetPosition;
	private Vector3 _transformPosition;
}
