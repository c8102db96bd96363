/*
 * In Awake, makes this object's 2D collider ignore each listed object's collider; null entries are
 * skipped, and a missing collider only logs a warning.
 */
using UnityEngine;

public class IgnoreCollisions : MonoBehaviour 
{
	public GameObject[] ignoreCollisionObjects;
	
	// Use this for initialization
	void Awake () 
	{
		Collider2D collider1 = transform.GetComponent<Collider2D>();
		if(collider1 == null)
		{
			Debug.LogWarning("null collider");
			return;
		}
		

		for(int i = 0; i < ignoreCollisionObjects.Length; i++)
		{
			if(ignoreCollisionObjects[i] != null)
			{
				var collider2 = ignoreCollisionObjects[i].GetComponent<Collider2D>();
				if(collider2 == null)
				{
					Debug.LogWarning("null collider");
					continue;
				}
				Physics2D.IgnoreCollision(collider1, collider2);
			}
		}
	}
}
