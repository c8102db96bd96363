/*
 * Each frame, including in edit mode because of ExecuteInEditMode, copies the world positions of
 * the listed transforms, in array order, into the LineRenderer on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class FillLineRenderer : MonoBehaviour
{

	[SerializeField] private Transform[] positionTransforms;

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

		foreach (var t in positionTransforms)
		{
			positions.Add(t.position);
		}

		// Setting positionCount first lets the line grow or shrink with the array; every slot in
		// the array must be assigned.
		_renderer.positionCount = positions.Count;
		_renderer.SetPositions(positions.ToArray());
	}
}
