/*
 * Plays a pop-in animation on a thumbnail. The caller starts the coroutine from GetThumbAnimation,
 * which drives the object's scale and a child background's alpha from two curves. When it ends,
 * the background is left fully transparent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ThumbBehaviour : MonoBehaviour
{
	public AnimationCurve scaleCurve;

	public AnimationCurve fadeCurve;

	/// <summary>
	/// Curve progress units per second. For example, a value of 2 finishes the 0 to 1 range in
	/// about half a second.
	/// </summary>
	public float animationSpeed;

	private Image fadeBackground;

	public Sprite ThumbImage
	{
		get
		{
			return base.GetComponent<Image>().sprite;
		}
		set
		{
			Image component = base.GetComponent<Image>();
			component.sprite = value;
			component.SetNativeSize();
		}
	}

	private void InitThumb()
	{
		// Index 1 skips the first match, which is this object's own Image when it has one. The
		// object must have at least two Images in its hierarchy.
		this.fadeBackground = base.GetComponentsInChildren<Image>()[1];
	}

	public IEnumerator GetThumbAnimation()
	{
		return this.ThumbAnimatorRoutine();
	}

	public void SetThumbImageSize(Vector2 size)
	{
		RectTransform component = base.GetComponent<RectTransform>();
		Sprite sprite = base.GetComponent<Image>().sprite;
		component.sizeDelta = new Vector2(size.x * sprite.rect.width, size.y * sprite.rect.height);
	}

	private IEnumerator ThumbAnimatorRoutine()
	{
		// The background is looked up lazily, on the first run only.
		if (this.fadeBackground == null)
		{
			this.InitThumb();
		}
		Transform thumbTransfrom = base.transform;
		// Only the alpha is animated. The background's original RGB is kept for every frame.
		Color baseColor = this.fadeBackground.color;
		float animationStage = 0f;
		// Progress grows before it is evaluated, so the final frame samples the curves just past
		// 1.
		while (animationStage <= 1f)
		{
			animationStage += Time.deltaTime * this.animationSpeed;
			float scaleValue = this.scaleCurve.Evaluate(animationStage);
			float fadeValue = this.fadeCurve.Evaluate(animationStage);
			thumbTransfrom.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
			this.fadeBackground.color = new Color(baseColor.r, baseColor.g, baseColor.b, fadeValue);
			yield return new WaitForEndOfFrame();
		}
		// The end state is forced to transparent, whatever the fade curve's last sampled value
		// was.
		this.fadeBackground.color = new Color(baseColor.r, baseColor.g, baseColor.b, 0f);
		yield break;
	}
}
