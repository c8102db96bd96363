/*
 * Start and Update are both empty, so the component does nothing at run time.
 */
using UnityEngine;

public class StartUp : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
		
	}
}
