// Stand-in for Unity's uGUI (UnityEngine.UI) graphics: Graphic, MaskableGraphic, Image, RawImage, Text hold the
// colour, sprite, texture, fill and text the game sets; nothing is drawn (the host's `show` prints them).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get => m_Color; set => m_Color = value; }
		public RectTransform rectTransform => GetComponent<RectTransform>();
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;
		[System.NonSerialized] Sprite m_OverrideSprite;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
		public Sprite overrideSprite { get => m_OverrideSprite == null ? m_Sprite : m_OverrideSprite; set => m_OverrideSprite = value; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }

		public void SetNativeSize()
		{
			Sprite active = overrideSprite;
			if (active == null) return;
			// The reference is fixed at 100 pixels per unit here, while Unity divides by the
			// parent Canvas's referencePixelsPerUnit.
			float pixelsPerUnit = active.pixelsPerUnit / 100f;
			rectTransform.anchorMax = rectTransform.anchorMin;
			rectTransform.sizeDelta = new Vector2(active.rect.width / pixelsPerUnit, active.rect.height / pixelsPerUnit);
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;

		public Texture texture { get => m_Texture; set => m_Texture = value; }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] Font m_Font;
		[SerializeField] string m_Text = "";

		public Font font { get => m_Font; set => m_Font = value; }
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
	}
}
