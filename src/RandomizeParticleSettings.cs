/*
 * On Awake, sets the particle system's duration and a constant start speed to random values
 * between the x and y of each range.
 */
using UnityEngine;

public partial class RandomizeParticleSettings : MonoBehaviour
{

    void Awake()
    {
        ParticleSystem ps = GetComponent<ParticleSystem>();
        var main = ps.main;
        main.duration = Random.Range(duration.x, duration.y);
        main.startSpeed = new ParticleSystem.MinMaxCurve(Random.Range(startSpeed.x, startSpeed.y));
    }
}
