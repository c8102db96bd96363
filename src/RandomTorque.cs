/*
 * Each frame adds a torque drawn between forceRange.x and forceRange.y to the Rigidbody2D.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public partial class RandomTorque : MonoBehaviour {

    Rigidbody2D _rb;

    void Awake() {
        _rb = GetComponent<Rigidbody2D>();
    }

    void Update() {
        _rb.AddTorque(Random.Range(forceRange.x, forceRange.y));
    }
}
