/*
 * Flashes a UI image once. AnimateFlash activates the object and restarts the routine. Alpha then
 * follows the curve scaled by _maxAlpha over _animationDuration, and the object deactivates itself
 * when done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WinFlash : MonoBehaviour
{
    [SerializeField] private float _maxAlpha = 0.4f;

    [SerializeField] private float _animationDuration;
    [SerializeField] private AnimationCurve _flashEasing;

    IEnumerator _animationRoutine;

    private void OnDisable()
    {
        if (_animationRoutine != null) StopCoroutine(_animationRoutine);
    }

    public void AnimateFlash()
    {
        // Unity cannot start a coroutine on an inactive object, so activation must come first.
        if (!gameObject.activeInHierarchy) gameObject.SetActive(true);
        if (_animationRoutine != null) StopCoroutine(_animationRoutine);
        _animationRoutine = AnimationRoutine();
        StartCoroutine(_animationRoutine);
    }

    private IEnumerator AnimationRoutine()
    {
        var image = GetComponent<Image>();
        var time = 0f;
        var progress = 0f;
        var origColor = image.color;

        while (true)
        {
            time += Time.deltaTime;
            progress = Mathf.Clamp01(time / _animationDuration);

            // A curve value of 0.5 with _maxAlpha 0.4 gives alpha 0.2.
            image.color = new Color(
                origColor.r,
                origColor.g,
                origColor.b,
                _flashEasing.Evaluate(progress) * _maxAlpha);

            if (progress >= 1) break;

            yield return null;
        }

        // Deactivating at the end leaves the object hidden until the next AnimateFlash.
        gameObject.SetActive(false);
    }
}
