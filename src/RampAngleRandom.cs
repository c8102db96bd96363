/*
 * Tilts the object once at Start by an extra random z rotation between minAngle and maxAngle
 * degrees.
 */
using UnityEngine;

public class RampAngleRandom : MonoBehaviour {

    public float minAngle;
    public float maxAngle;

	void Start ()
    {
        Vector3 eulerAngles = transform.rotation.eulerAngles;
        eulerAngles.z += Random.Range(minAngle, maxAngle);
        transform.rotation = Quaternion.Euler(eulerAngles);
    }
}
