/*
 * Plays a one-shot tween on its own object over easingtime seconds of unscaled time, so it also
 * runs while the game is paused. Each frame, a progress from 0 to 1 (or 1 to 0 when reversed)
 * samples the curves. These set CanvasGroup alpha, uniform scale, z rotation and a RectTransform
 * offset. The tween starts from Start when runAtStart is set, from RunAnimation, or from a caller
 * that runs GetAnimation's enumerator itself.
 */
using UnityEngine;
using System.Collections;

public class CoroutineAnimation : MonoBehaviour {
	private Transform _transform;
	public bool runAtStart = false;
	public bool destroyWhenFinished = false;
	public bool hiddenAtBeginning = false;
	public bool playAttachedParticleSystems = false;

	public float easingtime = 0.5f;

	public bool useAlphaCurve;
	public AnimationCurve alphaCurve;
	public bool useScaleCurve;
    public AnimationCurve scaleCurve;
	public float rotationMultiplier;
	public AnimationCurve rotationCurve;
	public float horizontalMovement;
	public float verticalMovement;
	public AnimationCurve movementCurve;

	void Awake()
	{
		// Once hidden here, the object's Start, and so runAtStart, waits until something activates
		// it.
		if (hiddenAtBeginning) {
    		gameObject.SetActive(false);
    	}
	}

	// Use this for initialization
	void Start ()
	{
        if (runAtStart) {
    		StartCoroutine(animation());
    	}
	}

	/// <summary>
	/// Returns a forward run that has not started; the caller must run it as a coroutine.
	/// </summary>
	public IEnumerator GetAnimation() {
		return animation();
	}

	public void RunAnimation(bool reversed = false)
	{
		StartCoroutine(animation(reversed));
	}

	IEnumerator animation(bool reversed = false) {
		_transform = transform;
		RectTransform rectTransform = gameObject.GetComponent<RectTransform> ();
		if (playAttachedParticleSystems) {
			gameObject.GetComponent<ParticleSystem>().Play();
		}
        Vector3 origPosition = Vector3.zero;
        Vector3 origUIPosition = Vector3.zero;
        // The current position is taken as the end point. With local x 0 and horizontalMovement
        // 100, a curve value of 0 places the element at -100 and a value of 1 returns it to 0.
        if (horizontalMovement != 0.0f || verticalMovement != 0.0f) {
            origUIPosition = rectTransform.localPosition - new Vector3(horizontalMovement, verticalMovement, 0);
            origPosition = new Vector3(horizontalMovement, verticalMovement, 0);
        }
		CanvasGroup group = null;
		float startAlpha = 1.0f;
		if (GetComponent<CanvasGroup>() != null) {
			group = GetComponent<CanvasGroup>();
			startAlpha = group.alpha;
		}

		float animationStatus = 1.0f;

		while(animationStatus > 0.0f) {
			// Status falls from 1 by frame time over easingtime, so 0.5 seconds at 60 frames per
			// second takes about 30 frames. The overshoot on the last frame is clamped below.
			animationStatus -= Time.unscaledDeltaTime / easingtime;

			float progress = 0.0f;
			if (reversed) {
				progress = animationStatus;
			} else {
				progress = 1 - animationStatus;
			}
			if (progress < 0.0f) {
				progress = 0.0f;
			}
			if (progress > 1.0f) {
				progress = 1.0f;
			}

			if(group != null && useAlphaCurve) {
				float alpha = alphaCurve.Evaluate(progress);
				group.alpha = alpha;
			}

			if (useScaleCurve) {
				float scale = scaleCurve.Evaluate(progress);
				_transform.localScale = new Vector3(scale, scale, scale);
			}

			if (rotationMultiplier != 0.0f) {
				Vector3 angles = _transform.rotation.eulerAngles;
				angles.z = rotationCurve.Evaluate(progress) * rotationMultiplier;
				_transform.rotation = Quaternion.Euler(angles);
			}

			if (horizontalMovement != 0.0f || verticalMovement != 0.0f) {
				
				Vector3 movementAmount = origPosition * movementCurve.Evaluate(progress);
				Vector3 movementAmountUI = origUIPosition + movementAmount;
				
				rectTransform.localPosition = movementAmountUI;
				
			}

			yield return new WaitForEndOfFrame();
		}
		
		if (destroyWhenFinished) {
			Destroy(gameObject);
		}
	}
}
