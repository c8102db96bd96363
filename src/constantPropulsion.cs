/*
 * Each physics step pushes the body along its up axis, scaled by mass so acceleration ignores
 * mass.
 */
using UnityEngine;

public class constantPropulsion : MonoBehaviour {
	private Rigidbody2D _r;
	private Transform _t;

	public float force = 100.0f;

	void Awake () {
		_r = GetComponent<Rigidbody2D>();
		_t = transform;
	}

	void FixedUpdate () {
		_r.AddForce(_t.up * force * Time.deltaTime * _r.mass);
	}
}
