/*
 * Rights a tipping 2D body. Past ±flippingAngle degrees, Update picks a torque direction back
 * toward upright, and FixedUpdate applies it scaled by mass; inside that range no torque is
 * applied.
 */
using UnityEngine;

public class CrabBalance : MonoBehaviour 
{
	Rigidbody2D myBody;
	public float flippingAngle = 90.0f;
	public float balanceForce = 100.0f;
	float forceDir;

	// Use this for initialization
	void Start () 
	{
		myBody = GetComponent<Rigidbody2D>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		forceDir = 0.0f;

		if (myBody.rotation >= flippingAngle)
		{
			forceDir = -1.0f;
		}
		else if (myBody.rotation < -flippingAngle)
		{
			forceDir = 1.0f;
		}
	}

	void FixedUpdate()
	{
		myBody.AddTorque(myBody.mass * Time.deltaTime * forceDir * balanceForce);
	}
}
