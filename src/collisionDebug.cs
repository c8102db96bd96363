/*
 * Logs the name of any object tagged "Enemy" that collides with this 2D body.
 */
using UnityEngine;

public class collisionDebug : MonoBehaviour {
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Enemy") {
			print(coll.gameObject.name);
		}
	}
}
