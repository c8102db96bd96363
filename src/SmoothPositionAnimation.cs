/*
 * Slides this object's local position from startPosition to endPosition over duration seconds,
 * easing in and out, when Play is called; ResetAnimation stops it back at startPosition.
 */
using System.Collections;
using UnityEngine;

public class SmoothPositionAnimation : MonoBehaviour
{
	public Vector3 startPosition;
	public Vector3 endPosition;
	public float duration = 0.5f;

	public void Play()
	{
		StopAllCoroutines();
		StartCoroutine(Animate());
	}

	public void ResetAnimation()
	{
		StopAllCoroutines();
		transform.localPosition = startPosition;
	}

	IEnumerator Animate()
	{
		// Unscaled time, so the slide also plays while the game is paused.
		for (float t = 0f; t < duration; t += Time.unscaledDeltaTime)
		{
			float f = t / duration;
			transform.localPosition = Vector3.Lerp(startPosition, endPosition, f * f * (3f - 2f * f));
			yield return null;
		}
		transform.localPosition = endPosition;
	}
}
