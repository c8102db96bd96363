/*
 * Makes a coin image bob vertically around the position recorded in Awake whenever isAnimating is
 * set. StartShaking runs the motion for shakeTime seconds, and StopShaking or SetShaking(false)
 * returns the coin to its home position.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class CoinAnimation : MonoBehaviour
{
    public float shakeSpeed = 10;
    public float jumpSize = 50f;
    public float shakeTime = 2.5f;
    public bool isAnimating = true;
	public AnimationCurve scaleEasing;


    private RectTransform _transform;
    private Image _image;

    void Awake()
    {
        _transform = GetComponent<RectTransform>();
		_defaultPosition = _transform.localPosition;
        _image = GetComponent<Image>();
		_origSize = _transform.rect.size;
    }

    public void SetShaking(bool toggle)
    {
        isAnimating = toggle;
        if (!isAnimating)
        {
            _transform.localPosition = _defaultPosition;
        }
    }

    public void StartShaking()
    {
        isAnimating = true;
        Invoke("StopShaking", shakeTime);
    }

    public void StopShaking()
    {
        isAnimating = false;
		_transform.localPosition = _defaultPosition;

    }

    void Update()
    {
		if (isAnimating) {
			// The curve is sampled at Time.time × shakeSpeed, and the coin sits jumpSize × (1 −
			// value) below home. A value of 1 is the rest point; 0.5 drops it by 25 when jumpSize
			// is 50.
			float lerpFactor = scaleEasing.Evaluate(Time.time*shakeSpeed);
            _animationPosition = _defaultPosition;
			_animationPosition.y += (lerpFactor - 1f) * jumpSize;
            _transform.localPosition = _animationPosition;
		}
    }
}
