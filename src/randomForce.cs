/*
 * From Start onward, keeps pushing a 2D rigidbody along its local up axis. Every frequence plus 0
 * to 0.25 seconds, it adds a force scaled by the body's mass and chosen at random between half of
 * force and force. With the default values that is 5000 to 10000 times the mass.
 */
using UnityEngine;
using System.Collections;

public class randomForce : MonoBehaviour {
	
	//Declare the RigidBody of the object
	Rigidbody2D _r;
	
	//Declare the transform to work with local axis
	Transform _transform;
	
	//The force-value of the anti-gravity force
	public float force = 10000f;
	
	//The frequence the push works with
	public float frequence = 1f;
	
	void Start () {
		
		//Caches the RigidBody2D
		_r = GetComponent<Rigidbody2D>();
		
		//Caches the transform
		_transform = transform;
		
		//Write StartCoroutine like this to get rid of typo errors
		StartCoroutine(bounce());
	}
	
	IEnumerator bounce()
    {

        while (true)
        {
			
			//The frequence is modified 0 - 0.25 seconds
			yield return new WaitForSeconds(frequence + Random.Range(0f, 0.25f));
			
			//The AddForce-thingy
			_r.AddForce(transform.up * _r.mass * Random.Range(force/2,force));
		}
	}
}
