/*
 * Drives a rocket. StartRocketThrust runs a per-frame coroutine that pushes partToGiveForce's
 * rigidbody upward and toward x = 0, and it turns the thruster particles on; StopRocketThrust
 * stops the coroutine and turns them off. Below maxPositionY, force is applied only while upward
 * velocity is under maxVelocity. At or above that height, vertical velocity is set to zero, and
 * when comeBack is true the thrust stops so the rocket falls again.
 */
using System.Collections;
using UnityEngine;

public class RocketThrust : MonoBehaviour
{
    public GameObject partToGiveForce;
    public ParticleSystem[] thrusters;
    private Rigidbody2D rb2d;
    private float maxVelocity = 70f;
    private float forceY = 130000f;
    private float forceX = 40000f;

    private float maxPositionY = 230f;

    private Coroutine thrust;

    void Start()
    {
        rb2d = partToGiveForce.GetComponent<Rigidbody2D>();
        StopRocketParticleEffect();
    }

    public void StartRocketThrust(bool comeBack = true)
    {
        // A coroutine from an earlier call is stopped first, so only one runs at a time and
        // StopRocketThrust can stop it.
        if (thrust != null)
        {
            StopCoroutine(thrust);
        }
        thrust = StartCoroutine(GiveForceToPart(comeBack));
        StartRocketParticleEffect();
    }

    public void StopRocketThrust()
    {
        if(thrust != null)
        {
            StopCoroutine(thrust);
        }
        StopRocketParticleEffect();
    }

    void StartRocketParticleEffect()
    {
        foreach (ParticleSystem ps in thrusters)
        {
            var emission = ps.emission;
            emission.enabled = true;
        }
    }

    void StopRocketParticleEffect()
    {
        foreach (ParticleSystem ps in thrusters)
        {
            var emission = ps.emission;
            emission.enabled = false;
        }
    }

    IEnumerator GiveForceToPart(bool comeBack)
    {
        while (true)
        {
            if(rb2d.position.y < maxPositionY)
            {
                //Prevents it from gaining too high velocity
                if (rb2d.velocity.y < maxVelocity)
                {
                    //Sets direction to force the rocket 
                    if (partToGiveForce.transform.position.x > 0)
                    {
                        // The sign is set to point toward x = 0; at exactly 0 the previous
                        // direction is kept.
                        forceX = -Mathf.Abs(forceX);
                    }
                    else if (partToGiveForce.transform.position.x < 0)
                    {
                        forceX = Mathf.Abs(forceX);
                    }
                    //Add force to move rocket
                    rb2d.AddForce(new Vector2(rb2d.mass * forceX * Time.deltaTime, rb2d.mass * forceY * Time.deltaTime));
                }
            }
            else
            {
                Vector2 velo = rb2d.velocity;
                velo.y = 0f;
                rb2d.velocity = velo;

                if(comeBack)
                {
                    // Because thrust holds this coroutine's handle, this call stops the coroutine
                    // that is running it.
                    StopRocketThrust();
                }
            }

            yield return null;
        }
    }
}
