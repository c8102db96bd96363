/*
 * Turns a tyre's flame particles on only while the tyre is grounded and the car's input points in
 * the direction this trail is set for.
 */
using UnityEngine;

public partial class FlameTrailTyre : MonoBehaviour {

	public ParticleSystem particles;
	public TyreBehaviour tyre;
	public CarBehavior car;
	public bool forward = true;
	public bool backward;

	// Use this for initialization
	void Start () {
	    // For player 2 the two direction flags are swapped, so the same setup reacts to the
	    // opposite input sign.
	    if (car.GetPlayer() == 2)
	    {
	        var tmp = backward;
	        backward = forward;
	        forward = tmp;
	    }

	    _offset = tyre.transform.position - particles.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	    if (tyre.isGrounded())
	    {
	        // A forward trail emits below -0.1 and a backward trail above 0.1; input between them,
	        // such as 0.05, never emits.
	        if ((forward && car.Input < -.1f) || (backward && car.Input > .1f))
	        {
	            particles.enableEmission = true;
	        }
	        else
	        {
	            particles.enableEmission = false;
	        }
	    }
	    else
	    {
	        particles.enableEmission = false;
	    }
	}
}
