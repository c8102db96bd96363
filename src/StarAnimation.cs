/*
 * Plays a scoring star. AnimateStar picks the player's sprite, stops any run still going and
 * starts three coroutines together: one scales the star, one slides it from the parent's centre to
 * that player's target and one fades its alpha. Each routine adds deltaTime to its own clock and
 * clamps progress to 0–1 by its duration. It evaluates its curve and stops after applying the
 * value at progress 1, so the curves' end values set the star's final state.
 */
using System.Collections;
using UnityEngine;

public class StarAnimation : MonoBehaviour
{

    [Header("Graphics")]
    [SerializeField] private Sprite _blueSprite;
    [SerializeField] private Sprite _redSprite;

    [Header("Scale Animation Variables")]
    [SerializeField] private float _scaleAnimationDuration;
    [SerializeField] private AnimationCurve _scaleEasing;

    [Header("Move Animation Variables")]
    [SerializeField] private float _moveAnimationDuration;
    [SerializeField] private AnimationCurve _moveEasing;
    [SerializeField] private RectTransform _blueTarget;
    [SerializeField] private RectTransform _redTarget;

    [Header("Alpha Variables")]
    [SerializeField] private float _alphaAnimationDuration;
    [SerializeField] private AnimationCurve _alphaEasing;

    /// <summary>
    /// Kept so a later AnimateStar or OnDisable can stop exactly the runs it started.
    /// </summary>
    IEnumerator _scaleAnimationRoutine;
    IEnumerator _moveAnimationRoutine;
    IEnumerator _alphaAnimationRoutine;

    private void OnDisable()
    {
        if (_scaleAnimationRoutine != null) StopCoroutine(_scaleAnimationRoutine);
        if (_moveAnimationRoutine != null) StopCoroutine(_moveAnimationRoutine);
        if (_alphaAnimationRoutine != null) StopCoroutine(_alphaAnimationRoutine);
    }

    public void AnimateStar(int player)
    {
        // Player 1 gets the blue sprite and target; any other number gets red.
        GetComponent<UnityEngine.UI.Image>().sprite = (player == 1) ? _blueSprite : _redSprite;
        if (_scaleAnimationRoutine != null) StopCoroutine(_scaleAnimationRoutine);
        if (_moveAnimationRoutine != null) StopCoroutine(_moveAnimationRoutine);
        if (_alphaAnimationRoutine != null) StopCoroutine(_alphaAnimationRoutine);

        _scaleAnimationRoutine = ScaleAnimationRoutine();
        _moveAnimationRoutine = MoveAnimationRoutine((player == 1) ? _blueTarget : _redTarget);
        _alphaAnimationRoutine = AlphaRoutine();

        StartCoroutine(_scaleAnimationRoutine);
        StartCoroutine(_moveAnimationRoutine);
        StartCoroutine(_alphaAnimationRoutine);
    }

    private IEnumerator AlphaRoutine()
    {
        var image = GetComponent<UnityEngine.UI.Image>();
        // The RGB is taken when the routine starts; only alpha follows the curve, clamped to 0–1.
        var origColor = image.color;

        var time = 0f;
        var progress = 0f;

        while (true)
        {
            time += Time.deltaTime;
            progress = Mathf.Clamp01(time / _alphaAnimationDuration);

            image.color = new Color(
                origColor.r, 
                origColor.g,
                origColor.b,
                Mathf.Clamp01(_alphaEasing.Evaluate(progress)));

            if (progress >= 1) break;

            yield return null;
        }


    }

    private IEnumerator ScaleAnimationRoutine()
    {
        var time = 0f;
        var progress = 0f;
        var trans = transform;

        while (true)
        {
            time += Time.deltaTime;
            progress = Mathf.Clamp01(time / _scaleAnimationDuration);

            // The curve value is used directly as uniform scale, so a curve ending at 1 leaves the
            // star at its natural size.
            trans.localScale = new Vector3(
                _scaleEasing.Evaluate(progress),
                _scaleEasing.Evaluate(progress), 
                _scaleEasing.Evaluate(progress));

            if(progress >= 1) break;

            yield return null;
        }
    }

    private IEnumerator MoveAnimationRoutine(RectTransform target)
    {
        var rt = GetComponent<RectTransform>();
        Vector2 middle = new Vector2(0.5f, 0.5f);
        // Offsets of the target's anchors from the centre; the anchors move as centre plus curve
        // value times offset, so 0 is centred and 1 matches the target.
        Vector2 distMax = target.anchorMax - middle;
        Vector2 distMin = target.anchorMin - middle;

        var time = 0f;
        var progress = 0f;

        while (true)
        {
            time += Time.deltaTime;
            progress = Mathf.Clamp01(time / _moveAnimationDuration);

            rt.anchorMax = middle + (_moveEasing.Evaluate(progress) * distMax);
            // With target anchorMin (0.1, 0.8) and curve value 0.5, the anchor is (0.5, 0.5) + 0.5
            // × (-0.4, 0.3) = (0.3, 0.65).
            rt.anchorMin = middle + (_moveEasing.Evaluate(progress) * distMin);
            // Zeroing the offset pins the star to its anchors.
            rt.anchoredPosition = Vector2.zero;

            if (progress >= 1) break;

            yield return null;
        }
    }

}
