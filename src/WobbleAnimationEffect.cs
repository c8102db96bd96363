/*
 * Rocks the object about z between minRotation and maxRotation, following rotationEasing evaluated
 * at Time.time × rotationSpeed.
 */
using UnityEngine;
using System.Collections;

public class WobbleAnimationEffect : MonoBehaviour {


    public AnimationCurve rotationEasing;
    public float minRotation = -10;
    public float maxRotation = 10;
    public float rotationSpeed = 0.15f;

	// Use this for initialization
	void Start () {
	
	}

    public IEnumerator GetWobbleAnimation()
    {
        // Returns a fresh routine that has not been started; the caller must start it, and it
        // never ends on its own.
        return WobbleAnimationRoutine();
    }

    IEnumerator WobbleAnimationRoutine()
    {
        var trans = GetComponent<Transform>();
        var temp = 0f;
        while (true)
        {
            // A curve value of 0.5 with a range of -10..10 gives 0°.
            temp = rotationEasing.Evaluate(Time.time*rotationSpeed)*(maxRotation - minRotation) + minRotation;
            trans.rotation = Quaternion.Euler(new Vector3(0, 0, temp));

            yield return new WaitForEndOfFrame();
        }
    }
	
	
}
