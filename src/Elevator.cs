/*
 * Pushes its rigidbody along forceDirection and wraps it vertically: passing above limits.y moves
 * it just inside -limits.y, and passing below -limits.y moves it just inside limits.y. FixedUpdate
 * adds force only while the squared velocity is below speed, so speed 10 allows about 3.16 units
 * per second.
 */
using UnityEngine;

public partial class Elevator : MonoBehaviour
{
    private Rigidbody2D _rigidbody;
    private Transform _transform;

    public float ascensionForce = 10000f;
    public float speed = 10f;

    private void Awake()
    {
        this._rigidbody = GetComponent<Rigidbody2D>();
        this._transform = GetComponent<Transform>();
    }

    private void Update()
    {
        if (this._transform.position.y > this.limits.y)
        {
            this.TeleportToPosition(new Vector3(this._transform.position.x, -this.limits.y + 0.1f, 0f));
        }
        else if (this._transform.position.y < -this.limits.y)
        {
            this.TeleportToPosition(new Vector3(this._transform.position.x, this.limits.y - 0.1f, 0f));
        }
    }

    private void TeleportToPosition(Vector3 newPosition)
    {
        // The body is made kinematic during the move, so its position is set directly rather than
        // simulated.
        this._rigidbody.isKinematic = true;
        this._transform.position = newPosition;
        this._rigidbody.isKinematic = false;
    }

    private void FixedUpdate()
    {
        if (this._rigidbody.velocity.sqrMagnitude < this.speed)
        {
            this._rigidbody.AddForce(this.forceDirection * ascensionForce);
        }
    }
}
