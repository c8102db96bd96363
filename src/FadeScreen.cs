/*
 * Fades this object's Image alpha in or out along an easing curve, as coroutines that the caller
 * starts. Fading in activates the object first and moves progress from 0 to 1; fading out moves it
 * from 1 to 0 and then deactivates the object. Both use unscaled time, so they keep running while
 * the game's time scale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour
{
    public AnimationCurve fadeEasingCurve;
    /// <summary>
    /// Progress units per second, so 2 finishes a fade in about half a second; at 0 progress never
    /// reaches its end and the fade never finishes.
    /// </summary>
    public float fadeEasingSpeed;
    Image _background;

    public bool IsActive
    {
        get { return gameObject.activeInHierarchy; }
        set { gameObject.SetActive(value); }
    }

    public IEnumerator GetFadeInAnimation()
    {
        return FadeBackgroundRoutine(1);
    }

    public IEnumerator GetFadeOutAnimation()
    {
        return FadeBackgroundRoutine(-1);
    }

    private IEnumerator FadeBackgroundRoutine(int direction)
    {
        if (_background == null)
        {
            _background = GetComponent<Image>();
        }

        bool process = true;
        // Only alpha changes; the RGB values are taken from the color at the start of the fade.
        Color origColor = _background.color;
        if (direction < 0)
        {
            float progress = 1;
            while (process)
            {
                progress -= Time.unscaledDeltaTime * fadeEasingSpeed;
                float alpha = fadeEasingCurve.Evaluate(progress);
                _background.color = new Color(origColor.r, origColor.g, origColor.b, alpha);
                // The end check comes after the color update, so the last frame evaluates the
                // curve at or below 0, and the object is deactivated only after one more
                // end-of-frame wait.
                if (progress <= 0)
                {
                    process = false;
                }
                yield return new WaitForEndOfFrame();
            }
            _background.gameObject.SetActive(false);
        }
        else
        {
            _background.gameObject.SetActive(true);
            float progress = 0;
            while (process)
            {
                progress += Time.unscaledDeltaTime * fadeEasingSpeed;
                float alpha = fadeEasingCurve.Evaluate(progress);
                _background.color = new Color(origColor.r, origColor.g, origColor.b, alpha);
                if (progress >= 1)
                {
                    process = false;
                }
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
