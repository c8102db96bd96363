/*
 * From Start onward, keeps applying a torque of _wiggleForce times the body's mass in a random
 * direction, waiting 0.5 to 0.5 plus frequence seconds between kicks.
 */
using System.Collections;
using UnityEngine;

public class RandomWiggle : MonoBehaviour
{
    private Rigidbody2D _rb;
    public float _wiggleForce = 70000;
    public float frequence = 2f;

    // Use this for initialization
    void Start()
    {
        _rb = GetComponent<Rigidbody2D>();
        // The field is scaled in place, so after Start it holds the mass-scaled value.
        _wiggleForce *= _rb.mass;
        StartCoroutine(Wiggle());
    }

    IEnumerator Wiggle()
    {

        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.5f, 0.5f + frequence));
            float force = Random.Range(0, 2) == 0 ? -_wiggleForce : _wiggleForce;
            _rb.AddTorque(force);
        }
    }
}
