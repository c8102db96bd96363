/*
 * Snaps the object to the target's position every frame, leaving its rotation and scale untouched.
 */
using UnityEngine;

public class followRobotHead : MonoBehaviour {

	public Transform target;

	private Transform _transform;

	// Use this for initialization
	void Start () {
		_transform = transform;
	}
	
	// Update is called once per frame
	void Update () {
		_transform.position = target.position;
	}
}
