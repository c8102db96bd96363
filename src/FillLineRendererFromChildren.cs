/*
 * Each frame in play mode, sets the LineRenderer's points to the world positions of this object's
 * direct children in hierarchy order, so adding or reordering children reshapes the line.
 */
using System.Collections.Generic;
using UnityEngine;

public class FillLineRendererFromChildren : MonoBehaviour
{
	private LineRenderer _renderer;
	private Transform _transform;

	// Use this for initialization
	void Start () {
		_renderer = GetComponent<LineRenderer>();

		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		List<Vector3> positions = new List<Vector3>();

		foreach (Transform child in _transform)
		{
			positions.Add(child.position);
		}

		_renderer.positionCount = positions.Count;
		_renderer.SetPositions(positions.ToArray());
	}
}
