/*
 * Turns a contact into a timed blast. OnCollisionEnter2D arms the mine on any touch except objects
 * tagged Ground or DriveableSurface. On the server it also tells every client player to arm the
 * mine by its network id. Once armed, Update counts down the beep and fuse timers that Awake set.
 * When the fuse runs out, Explode spawns the effect, destroys the mine and pushes every
 * Rigidbody2D within explosionRadius.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using Utils;

public class Mine : MonoBehaviour
{

    public GameObject blinkerObj;

    public GameObject explosionPrefab;

    public float explosionForce;
    public float explosionRadius;

    public float beepInterval;

    public float fuseLength;

    /// <summary>
    /// When true, the upward bias is 15 instead of 40, and each body's vertical velocity is zeroed
    /// before the impulse.
    /// </summary>
    public bool staticUpwardVelocity;

    Transform _transform;

    bool _triggered;

    bool _exploded;

    float _beepTimer;

    float _fuseTimer;

    void Awake() {
        _transform = transform;

        _beepTimer = beepInterval;

        _fuseTimer = fuseLength;
    }


    void Update() {
        // Both timers start together when the mine is armed. With fuseLength 3 and beepInterval
        // 0.5 the mine beeps about six times. The last beep comes in the blast frame, because the
        // beep check runs first.
        if (_triggered == true && _exploded == false) {
            _beepTimer -= Time.deltaTime;

            _fuseTimer -= Time.deltaTime;

            if (_beepTimer <= 0) {
                AudioManager.Instance.FXPlayOneShot("mine_beep", 0.7f);

                _beepTimer = beepInterval;
            }

            if (_fuseTimer <= 0) {
                Explode();
            }
        }
    }

    

    void OnCollisionEnter2D(Collision2D collision) {
        if (_triggered == false)
        {
            var otherObject = collision.gameObject;
            if (otherObject.tag.Equals("Ground"))
            {
                return;
            }

            if (otherObject.tag.Equals("DriveableSurface"))
            {
                return;
            }

            if (NetworkServer.active)
            {
                var netID = gameObject.GetComponent<NetworkIdentity>();
                if (netID != null)
                {
                    MyNetworkManager.ClientPlayers.ForEach(x => {
                        x.CallRpcTriggerMine(netID.netId);
                    });
                }

                Trigger();
            }
            else
            {
                Trigger();
            }
        }
    }

    public bool IsTriggered
    {
        get
        {
            return _triggered;
        }
    }

    /// <summary>
    /// There is no check of _triggered here, so calling this again only re-shows the blinker and
    /// leaves the timers as they are.
    /// </summary>
    public void Trigger() {
        blinkerObj.SetActive(true);
        _triggered = true;
        Debug.Log($"Mine Triggered");
    }

    void Explode() {
        Camera.main.transform.GetComponent<CameraPerlinShake>().shakeScreen();

        var explosion = Instantiate(explosionPrefab, _transform.position, Quaternion.identity);
        // The effect is parented to the mine's parent, not the mine, so it outlives the mine's
        // Destroy.
        explosion.transform.parent = _transform.parent;

        AudioManager.Instance.FXPlayOneShot("mine_explosion3", 1, UnityEngine.Random.Range(0.7f, 1f), 0f);

        // Destroy takes effect at the end of the frame, so the code below still runs with a valid
        // _transform.
        Destroy(gameObject);

        _exploded = true;

        if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
        {
            GameManager.Instance.VideoRecordingManager.metadata.minesExploded++;
        }

        Vector3 explosionPos = _transform.position;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, explosionRadius);

        foreach (Collider2D hit in colliders) {
            Rigidbody2D rb = hit.GetComponent<Rigidbody2D>();

            if (rb != null) {
                Vector2 direction = (rb.position - (Vector2)_transform.position);
                float magnitude = direction.magnitude;
                // Only y gets the bias, and the rescale restores the original distance, so
                // direction tilts upward without changing length.
                direction.y += staticUpwardVelocity ? 15f : 40f;

                direction = direction.normalized * magnitude;
                // Example: bodies 0, 30 or 49 units away all get divisor 20, while a body 80 units
                // away gets 80. Force therefore falls as 1/distance only beyond 50.
                float affectedDistance = direction.magnitude < 50f? 20f : direction.magnitude;
                // Multiplying by mass gives every body the same velocity change for a given
                // distance. Dividing by the ratio of the current fixed step to
                // GlobalConstants.FixedDeltaTime rescales the force when the physics step differs.
                float force = explosionForce * rb.mass / (Time.fixedDeltaTime / GlobalConstants.FixedDeltaTime) / affectedDistance;

                Vector2 explosionVector = direction.normalized * force;

                if (staticUpwardVelocity)
                {
                    rb.velocity = new Vector2(rb.velocity.x, 0);
                }
                
                rb.AddForce(explosionVector, ForceMode2D.Impulse);

                // Integer Random.Range excludes 10, so this is a one-in-ten roll, made only within
                // 50 units.
                if (rb.name.StartsWith("Tyre")
                   && UnityEngine.Random.Range(0, 10) == 0
                   && direction.magnitude < 50f) {

                    TyreBehaviour _tyreScript = rb.GetComponent<TyreBehaviour>();

                    if (_tyreScript != null) {
                        _tyreScript.BreakJoint();
                    }
                }

                if (rb.tag == "Breakable"
                    && UnityEngine.Random.Range(0, 10) == 0
                    && direction.magnitude < 50f) {

                    HingeJoint2D _bridgeJoint = rb.GetComponent<HingeJoint2D>();

                    if (_bridgeJoint != null) {
                        _bridgeJoint.enabled = false;
                    }
                }
            }
        }
    }
}
