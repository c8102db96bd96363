/*
 * Fades the sprites of this object and its children in a loop: visible at maxAlpha for
 * waitAsVisible seconds, fading over fadeOutTime to minAlpha, hidden for waitAsHidden seconds,
 * then fading back over fadeInTime. startVisible chooses whether the loop starts shown or hidden.
 * The loop starts in Start, so values set right after AddComponent apply.
 */
using System.Collections;
using UnityEngine;

public class AdvancedAlphaFade : MonoBehaviour
{
	public float fadeInTime = 1f;
	public float fadeOutTime = 1f;
	public float waitAsVisible = 1f;
	public float waitAsHidden = 1f;
	public float maxAlpha = 1f;
	public float minAlpha;
	public bool startVisible = true;

	SpriteRenderer[] _renderers;

	void Start()
	{
		_renderers = GetComponentsInChildren<SpriteRenderer>();
		StartCoroutine(FadeLoop());
	}

	IEnumerator FadeLoop()
	{
		bool visible = startVisible;
		SetAlpha(visible ? maxAlpha : minAlpha);
		while (true)
		{
			yield return new WaitForSeconds(visible ? waitAsVisible : waitAsHidden);
			float from = visible ? maxAlpha : minAlpha;
			float to = visible ? minAlpha : maxAlpha;
			float time = visible ? fadeOutTime : fadeInTime;
			for (float t = 0f; t < time; t += Time.deltaTime)
			{
				SetAlpha(Mathf.Lerp(from, to, t / time));
				yield return null;
			}
			SetAlpha(to);
			visible = !visible;
		}
	}

	void SetAlpha(float alpha)
	{
		foreach (var spriteRenderer in _renderers)
		{
			var color = spriteRenderer.color;
			color.a = alpha;
			spriteRenderer.color = color;
		}
	}
}
