/*
 * Coroutine helpers. WaitForUnscaledSeconds waits in real time, so it keeps running while the
 * game is paused or slowed down (Time.timeScale).
 */
using System.Collections;
using UnityEngine;

public static class CoroutineUtils
{
	public static IEnumerator WaitForUnscaledSeconds(float seconds)
	{
		float end = Time.unscaledTime + seconds;
		while (Time.unscaledTime < end)
		{
			yield return null;
		}
	}
}
