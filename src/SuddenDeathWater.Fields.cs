/*
 * The liquid's steps per second and its lowest and highest positions of SuddenDeathWater.
 */
using UnityEngine;

public partial class SuddenDeathWater
{
	private Vector3 _downStep;
	private Vector3 _upStep;
	private Vector3 _fastRetractStep;
	private Vector3 _lowestPosition;
	private Vector3 _highestPosition;
}
