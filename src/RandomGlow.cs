/*
 * Makes a UI Image pulse by cycling its alpha between glowMinTarget and glowMaxTarget. A coroutine
 * started in OnEnable and stopped in OnDisable computes _glow, and Update writes it into the image
 * as white with that alpha. Each cycle waits a delay, ramps up over maxTime, ramps down over the
 * same maxTime, then picks the next delay at random or from the max fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RandomGlow : MonoBehaviour
{
    public float glowMinTarget;
    public float speedMultiplier = 1f;
    public bool random = true;
    public float minTimeToNextGlow = 0.1f;
    public float maxTimeToNextGlow = 1f;
    public float minGlowTime = 0.3f;
    public float maxGlowTime = 0.7f;
    public float glowMaxTarget = 1f;
    protected Image _image;
    private float _glow;
    private float _timer = 0.3f;
    private bool _dirty = true;

    private void Start()
    {
        _image = GetComponent<Image>();
    }

    private void OnEnable()
    {
        StartCoroutine (Tick());
    }

    private void Update()
    {
        if (_dirty)
            _image.color = new Color(1f,1f,1f, _glow);
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator Tick()
    {
        while ( true )
        {
            _timer -= Time.deltaTime * speedMultiplier;
            if ( _timer <= 0f )
            {
                // Allotted time relative to range
                float maxTime;
                if ( random )
                {
                    // Random durations are halved because the rise and the fall each take maxTime,
                    // so with 0.3 and 0.7 a whole pulse lasts 0.3 to 0.7 seconds at
                    // speedMultiplier 1.
                    maxTime = UnityEngine.Random.Range(minGlowTime, maxGlowTime) / 2f;
                }
                else
                {
                    maxTime = maxGlowTime;
                }
                _timer = maxTime;

                // Glow until timer runs out
                while ( _timer > 0f )
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    // The ramp is linear: halfway through, with min 0 and max 1, glow is 0.5, and
                    // the result is capped at 1.
                    _glow = Mathf.Min(glowMinTarget + (1f - _timer/maxTime) * (glowMaxTarget - glowMinTarget), 1f);
                    _dirty = true;
                    yield return null;
                }

                _timer = maxTime;
                // Unglow until timer runs out
                while ( _timer > 0f )
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    _glow = Mathf.Max(glowMinTarget + (_timer/maxTime) * (glowMaxTarget - glowMinTarget), glowMinTarget);
                    _dirty = true;

                    yield return null;
                }

                if ( random )
                {
                    _timer = UnityEngine.Random.Range(minTimeToNextGlow, maxTimeToNextGlow);
                }
                else
                {
                    _timer = maxTimeToNextGlow;
                }
            }
            yield return null;
        }
    }
}
