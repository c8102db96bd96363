/*
 * A MonoBehaviour whose Start and Update do nothing, so adding it has no effect at runtime.
 */
using UnityEngine;
using Level.Mechanics;

public class ExplosiveBulletBehaviour : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}
}
