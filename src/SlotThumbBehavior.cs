/*
 * Wraps the required Image so callers can swap a thumbnail sprite at native size, scale it
 * relative to the sprite's pixel size, and read or set its tint.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SlotThumbBehavior : MonoBehaviour
{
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

	/// <summary>
	/// size is a multiplier on the sprite's pixel rect, not a size in units. For example, (0.5,
	/// 0.5) on a 200×100 sprite gives a 100×50 rect. The Image must already have a sprite.
	/// </summary>
	public void SetThumbImageSize(Vector2 size)
	{
		RectTransform component = base.GetComponent<RectTransform>();
		Sprite sprite = base.GetComponent<Image>().sprite;
		component.sizeDelta = new Vector2(size.x * sprite.rect.width, size.y * sprite.rect.height);
	}

	public void SetThumbImageColor(Color color)
	{
		base.GetComponent<Image>().color = color;
	}

	public Color GetThumbColor()
	{
		return base.GetComponent<Image>().color;
	}
}
