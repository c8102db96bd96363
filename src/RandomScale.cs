/*
 * Pulses this object's x and y scale between scaleMinTarget and scaleMaxTarget, keeping z at 1. A
 * coroutine started in OnEnable and stopped in OnDisable computes _scale, and Update applies it.
 * Each cycle waits a delay, grows over maxTime, shrinks over the same maxTime, then picks the next
 * delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RandomScale : MonoBehaviour
{
    public AnimationCurve curve;
    public float scaleMinTarget;
    public float speedMultiplier = 1f;
    public bool random = true;
    public float minTimeToNextScale = 0.1f;
    public float maxTimeToNextScale = 1f;
    public float minScaleTime = 0.3f;
    public float maxScaleTime = 0.7f;
    public float scaleMaxTarget = 1f;
    private float _scale;
    private float _timer = 0.3f;
    private bool _dirty = true;

    private void Start()
    {
    }

    private void OnEnable()
    {
        StartCoroutine (Tick());
    }

    private void Update()
    {
        if (_dirty)
            transform.localScale = new Vector3(_scale, _scale, 1f);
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
                    // Halved because the grow and shrink phases each take maxTime, so a whole
                    // pulse fits the min to max range.
                    maxTime = UnityEngine.Random.Range(minScaleTime, maxScaleTime) / 2f;
                }
                else
                {
                    maxTime = maxScaleTime;
                }
                _timer = maxTime;

                // Scale until timer runs out
                while ( _timer > 0f )
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    // The curve maps progress into a blend factor: with a linear curve, min 0.8
                    // and max 1.2, halfway gives 0.8 + 0.5 × 0.4 = 1.0, capped at scaleMaxTarget.
                    _scale = Mathf.Min(scaleMinTarget + curve.Evaluate(1f - _timer/maxTime) * (scaleMaxTarget - scaleMinTarget), scaleMaxTarget);
                    _dirty = true;
                    yield return null;
                }

                _timer = maxTime;
                // Unscale until timer runs out
                while ( _timer > 0f )
                {
                    _timer -= Time.deltaTime * speedMultiplier;
                    // Progress runs backwards here, so the curve is read from 1 down to 0 and the
                    // result is held at or above scaleMinTarget.
                    _scale = Mathf.Max(scaleMinTarget + curve.Evaluate(_timer/maxTime) * (scaleMaxTarget - scaleMinTarget), scaleMinTarget);
                    _dirty = true;

                    yield return null;
                }

                if ( random )
                {
                    _timer = UnityEngine.Random.Range(minTimeToNextScale, maxTimeToNextScale);
                }
                else
                {
                    _timer = maxTimeToNextScale;
                }
            }
            yield return null;
        }
    }
}
