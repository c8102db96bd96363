/*
 * Destroys the object delay seconds after Start, in scaled time, so a timeScale of 0 holds it.
 */
using UnityEngine;
using System.Collections;

public class DestroySelfAfterDelay : MonoBehaviour
{
	public float delay;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(DestroySelf());
    }

	IEnumerator DestroySelf()
	{
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}
}
