/*
 * Slides this transform left one step at a time on an eased curve, pausing between steps, so the
 * prize strip loops. After a set number of steps it jumps back to the stored start position. The
 * loop is a coroutine started on every enable, and it resets the position first, so a re-enabled
 * panel always starts from the beginning.
 */
using System.Collections;
using UnityEngine;

public partial class PrizePanelAutoScroller : MonoBehaviour
{
    public AnimationCurve move;
    public float horizontalMovement = 119;
    public int elementAmount = 4;
    public float transitionTime = .5f;
    public float waitTime = 1.5f;
    Coroutine animation;
    Transform _transform;

    void Awake()
    {
        _transform = transform;
        _originalPosition = _transform.position;
    }

    void OnEnable()
    {
        animation = StartCoroutine(MovementLoop());
    }

    IEnumerator MovementLoop()
    {
        int autoScrollCounter = 1;
        _transform.position = _originalPosition;

        while (true)
        {
            float startTime = Time.time;
            Vector3 startPosition = _transform.position;
            Vector3 position = Vector3.zero;
            float percentage = 0;
            // The curve turns the elapsed fraction 0..1 into how much of the step is covered. The
            // last frame usually stops short of 1, so the exact end position is set after the
            // loop.
            while (Time.time < startTime + transitionTime)
            {
                position = _transform.position;
                percentage = (Time.time - startTime) / transitionTime;
                percentage = move.Evaluate(percentage);
                position.x = startPosition.x - horizontalMovement * percentage;
                _transform.position = position;
                yield return null;
            }

            position.x = startPosition.x - horizontalMovement;
            _transform.position = position; 

            // The counter starts at 1 and counts finished slides. With elementAmount 4 the strip
            // slides three times (counter 2, 3, 4) and snaps back right after the third slide,
            // before the wait.
            autoScrollCounter++;
            if (autoScrollCounter >= elementAmount)
            {
                _transform.position = _originalPosition;
                autoScrollCounter = 1;
            }

            yield return new WaitForSeconds(waitTime);
        }
    }
}
