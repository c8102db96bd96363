/*
 * Cycles this object's Image sprite through timed frames while the object is enabled, starting
 * again from the first frame on each enable.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CollectionAnimatedSlot : MonoBehaviour
{
    public TimedFrame[] animationFrames;

    private IEnumerator _animationRoutine;
    
    private void OnEnable()
    {
        // Any earlier routine is stopped first so that only one loop drives the sprite.
        if(_animationRoutine != null)
            StopCoroutine(_animationRoutine);
        _animationRoutine = AnimationRoutine();
        StartCoroutine(_animationRoutine);
    }

    private void OnDisable()
    {
        if(_animationRoutine != null)
        {
            StopCoroutine(_animationRoutine);
            _animationRoutine = null;
        }
    }

    private IEnumerator AnimationRoutine()
    {
        var imageComponent = GetComponent<Image>();

        var currentFrame = 0;
        
        while (true)
        {
            imageComponent.sprite = animationFrames[currentFrame].frame;
            
            // Each frame's time is how many seconds it stays shown; with three frames the order
            // runs 0, 1, 2, 0, 1 and so on.
            yield return new WaitForSeconds(animationFrames[currentFrame].time);

            currentFrame++;

            if (currentFrame >= animationFrames.Length)
            {
                currentFrame = 0;
            }
        }
    }
}
