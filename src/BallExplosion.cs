/*
 * Mine explosion: spawns the effect and plays a sound. It then pushes every rigidbody within
 * explosionRadius with an impulse that is tilted upward and shrinks with distance. Wheels close by
 * may also break off.
 */
using System;
using UnityEngine;

public class BallExplosion : MonoBehaviour
{
    public GameObject explosionPrefab;
    public float explosionForce;
    public float explosionRadius;

    public void Explode()
    {
        GameObject myObj = Instantiate(explosionPrefab, transform.position, Quaternion.identity);
        SingletonBase<AudioManager>.Instance.FXPlayOneShot("BallExplo", 1f, 1f, 0.0f, false);

        if (SingletonBase<ResourceManagerMono>.Instance.IsVideoRecordingEnabled())
        {
            SingletonBase<GameManager>.Instance.VideoRecordingManager.metadata.minesExploded++;
        }

        Vector3 explosionPos = this.transform.position;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(explosionPos, this.explosionRadius);
        foreach (Collider2D nearbyObject in colliders)
        {
            Rigidbody2D rb2d = nearbyObject.GetComponent<Rigidbody2D>();
            if (rb2d != null)
            {
                Vector2 relative = rb2d.position - (Vector2)this.transform.position;
                var originalMagnitude = relative.magnitude;
                // Adding 40 to y and renormalizing keeps the length but bends the push upward: a
                // body 30 units to the right gets direction (30, 40)/50, still at length 30.
                relative = new Vector2(relative.x, relative.y + 40f);
                relative = relative.normalized * originalMagnitude;

                var distance = relative.magnitude < 50f ? 20f : relative.magnitude;   // Using 20f instead of 50f for bring the "collided" tyres closer when they explode.
                // Force falls as one over distance, with bodies under 50 units treated as 20 away.
                // With fixedDeltaTime equal to GlobalConstants.FixedDeltaTime, force 1000, mass 2
                // and distance 100 give 1000·2/2/100 = 10.
                float force = this.explosionForce * rb2d.mass / ((Time.fixedDeltaTime * 2f) / Utils.GlobalConstants.FixedDeltaTime) / distance;

                Vector2 finalImpulse = relative.normalized * force;

                rb2d.AddForce(finalImpulse, ForceMode2D.Impulse);

                // Only colliders whose names start with Tyre and that are closer than 50 units can
                // break off, each with a 1 in 10 chance.
                if (nearbyObject.name.StartsWith("Tyre") && (UnityEngine.Random.Range(0, 10) == 0) && relative.magnitude < 50f)
                {
                    TyreBehaviour tyre = nearbyObject.GetComponent<TyreBehaviour>();
                    if (tyre != null)
                    {
                        tyre.BreakJoint();
                    }
                }
            }
        }
        Debug.Log("Ball Exploded");
    }
}
