/*
 * Supplies coroutines that scale the object in and out along easing curves, and nothing runs until
 * a caller passes one to StartCoroutine. Scale-in activates the object first, and scale-out can
 * deactivate it at the end. The Vector3 overloads multiply the eased value into a given base
 * scale. All use unscaled time, so they run while the game is paused, and all shrink by 0.8 on
 * extra-wide screens once Start has run.
 */
using System.Collections;
using UnityEngine;

public class ScaleAnimationEffect : MonoBehaviour
{
	public float scaleInSpeed = 1f;
	public float scaleOutSpeed = 1f;
	public AnimationCurve scaleInEasing;
	public AnimationCurve scaleOutEasing;

	// Special case for iPhoneX - needs to be 80% scale for everything.
	float iPhoneXScale = 1f;
	bool _forceDeviceModel;


	private void Start()
	{
		if ( SingletonBase<GameManager>.Instance.IsExtraWideScreen() )
		{
			iPhoneXScale = 0.8f;
		}
	}

	public IEnumerator GetScaleInAnimation()
	{
		return ScaleInAnimationRoutine();
	}

	public IEnumerator GetScaleInAnimation(Vector3 origScale)
	{
		return ScaleInAnimationRoutine(origScale);
	}

	public IEnumerator GetScaleOutAnimation(bool deactivateOnceDone = false)
	{
		return ScaleOutAnimationRoutine(deactivateOnceDone);
	}

	public IEnumerator GetScaleOutAnimation(Vector3 origScale, bool deactivateOnceDone = false)
	{
		return ScaleOutAnimationRoutine(origScale, deactivateOnceDone);
	}

	private IEnumerator ScaleInAnimationRoutine()
	{
		gameObject.SetActive(true);

		Transform myTransform = transform;
		float progress = 0f;
		float scale;
		// Progress grows by unscaledDeltaTime × scaleInSpeed, so at speed 2 the animation lasts
		// about half a second, and the last step can overshoot 1.
		while ( progress <= 1f )
		{
			progress = progress + Time.unscaledDeltaTime * scaleInSpeed;
			scale = scaleInEasing.Evaluate(progress) * iPhoneXScale;
			myTransform.localScale = new Vector3(scale, scale, scale);
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator ScaleInAnimationRoutine(Vector3 origScale)
	{
		gameObject.SetActive(true);

		Transform myTransform = transform;
		float progress = 0f;
		float scale;
		while ( progress <= 1f )
		{
			progress = progress + Time.unscaledDeltaTime * scaleInSpeed;
			scale = scaleInEasing.Evaluate(progress) * iPhoneXScale;
			myTransform.localScale = new Vector3(origScale.x * scale, origScale.y * scale, origScale.z * scale);
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator ScaleOutAnimationRoutine(bool deactivateOnceDone)
	{
		Transform myTransform = transform;
		float progress = 1f;
		float scale;
		while ( progress >= 0f )
		{
			// Progress falls from 1 to just below 0, so scaleOutEasing is read backwards from its
			// end to its start.
			progress = progress - Time.unscaledDeltaTime * scaleOutSpeed;
			scale = scaleOutEasing.Evaluate(progress) * iPhoneXScale;
			myTransform.localScale = new Vector3(scale, scale, scale);
			yield return new WaitForEndOfFrame();
		}

		if ( deactivateOnceDone )
		{
			gameObject.SetActive(false);
		}
	}

	private IEnumerator ScaleOutAnimationRoutine(Vector3 origScale, bool deactivateOnceDone)
	{
		Transform myTransform = transform;
		float progress = 1f;
		float scale;
		while ( progress >= 0f )
		{
			progress = progress - Time.unscaledDeltaTime * scaleOutSpeed;
			scale = scaleOutEasing.Evaluate(progress) * iPhoneXScale;
			myTransform.localScale = new Vector3(origScale.x * scale, origScale.y * scale, origScale.z * scale);
			yield return new WaitForEndOfFrame();
		}

		if ( deactivateOnceDone )
		{
			gameObject.SetActive(false);
		}
	}
}
