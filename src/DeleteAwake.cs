/*
 * Destroys its own GameObject as soon as this component awakes.
 */
using UnityEngine;

public class DeleteAwake : MonoBehaviour 
{
	// Use this for initialization
	void Awake() 
	{
		Destroy(gameObject);
	}
}
