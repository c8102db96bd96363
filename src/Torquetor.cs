/*
 * Spins its Rigidbody2D at a set angular velocity, optionally after a delay, and reapplies that
 * velocity every physics step so other forces are overwritten.
 */
using UnityEngine;

public class Torquetor : MonoBehaviour {
    public float angularVelocity = 100;
    public bool randomDirection = true;
    public float minAngularVelocity;
    public float maxAngularVelocity;

    private Rigidbody2D _rigidbody2D;
    public float startDelay;
    public float minStartDelay;
    public float maxStartDelay;
    private float _startTime;
	
	void Awake ()
	{
		_rigidbody2D = GetComponent<Rigidbody2D>();
        // A coin flip makes about half of these objects spin the other way.
        if (randomDirection && Random.Range(0f, 1f) > 0.5)
        {
            angularVelocity *= -1;        
        }
	}

    void Start()
    {
        if (minStartDelay > 0 || maxStartDelay > 0)
        {
            startDelay = Random.Range(minStartDelay, maxStartDelay);
        }

        // A non-zero range replaces angularVelocity outright, sign included.
        if (minAngularVelocity > 0 || maxAngularVelocity > 0)
        {
            angularVelocity = Random.Range(minAngularVelocity, maxAngularVelocity);
        }

        _startTime = Time.time;
        if (startDelay == 0)
            _rigidbody2D.angularVelocity = angularVelocity;
    }

    void FixedUpdate()
    {
        // Until the delay passes the body turns freely; after that its velocity is forced on every
        // step.
        if (Time.time > _startTime + startDelay)
        {
            _rigidbody2D.angularVelocity = angularVelocity;
        }
    }
}
