/*
 * Builds a scroll row of content elements, one per sprite, using either the single-row or the
 * double-row prefab and holder. It then sizes the content holder from the element count, disables
 * scrolling for short lists, resets the scroll to the start and sets the description.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoScrollDialog : DADialog
{
	public override void Open()
	{
		base.Open();
	}

	public void SetUp(Sprite[] contentSprites, string[] contentNames, Vector2[] pictureScales, string[] replacementStrings, string description, bool useInfoSymbol = true, bool useDoubleRows = false, string[] descriptionReplacements = null)
	{
		// contentNames and replacementStrings, and pictureScales when given, must have at least as
		// many entries as contentSprites.
		for (int i = 0; i < contentSprites.Length; i++)
		{
			GameObject prefab;
			if (useDoubleRows)
			{
				prefab = this.ScrollElementPrefabDoubleRow;
			}
			else
			{
				prefab = this.ScrollElementPrefab;
			}
			GameObject element = Object.Instantiate<GameObject>(prefab);
			element.GetComponentInChildren<Image>().sprite = contentSprites[i];
			Transform image;
			if (useDoubleRows)
			{
				// The image is found by child name, so the prefabs must keep the
				// "ImageParent/Image" or "Image" hierarchy.
				image = element.gameObject.transform.Find("ImageParent").Find("Image");
			}
			else
			{
				image = element.gameObject.transform.Find("Image");
			}
			if (pictureScales != null)
			{
				image.localScale = pictureScales[i];
			}
			// Each image gets a dark, partly transparent shadow offset one unit down and to the
			// left.
			image.gameObject.AddComponent<Shadow>();
			Shadow shadow = image.gameObject.GetComponent<Shadow>();
			shadow.effectColor = new Color32(0, 0, 0, 100);
			shadow.effectDistance = new Vector2(-1f, -1f);
			if (string.IsNullOrEmpty(replacementStrings[i]))
			{
				element.GetComponentInChildren<Text>().text = SingletonBase<LocalizationManager>.Instance.GetString(contentNames[i]);
			}
			else
			{
				element.GetComponentInChildren<Text>().text = SingletonBase<LocalizationManager>.Instance.GetFormattedString(contentNames[i], new string[]
				{
					replacementStrings[i]
				});
			}
			if (useDoubleRows)
			{
				element.transform.SetParent(this.ContentHolderDoubleRow.transform, false);
			}
			else
			{
				element.transform.SetParent(this.ContentHolder.transform, false);
				// In single-row mode the double-row holder is hidden.
				this.ContentHolderDoubleRow.SetActive(false);
			}
		}
		if (!useInfoSymbol)
		{
			this.InfoButton.SetActive(false);
		}
		HorizontalLayoutGroup layoutGroup = this.ContentHolder.GetComponent<HorizontalLayoutGroup>();
		// Example: with left and right padding of 10 each, spacing 5, ElementWidth 100 and 5
		// elements, spacingWidth = 20 + 5 × 4 = 40 and contentWidth = 500 + 40 = 540.
		float spacingWidth = (float)(layoutGroup.padding.left + layoutGroup.padding.right) + layoutGroup.spacing * (float)(contentSprites.Length - 1);
		float contentWidth = this.ElementWidth * (float)contentSprites.Length + spacingWidth;
		if (useDoubleRows)
		{
			// Double rows replace that width with half the elements times the prefab's preferred
			// width, plus 800.
			contentWidth = this.ScrollElementPrefabDoubleRow.GetComponent<LayoutElement>().preferredWidth * (float)contentSprites.Length / 2f + 800f;
		}
		// Four or fewer elements get left padding of 40 and no horizontal scrolling.
		if (contentSprites.Length <= 4)
		{
			this.ContentHolder.GetComponent<HorizontalLayoutGroup>().padding.left = 40;
			base.GetComponentInChildren<ScrollRect>().horizontal = false;
		}
		RectTransform rectTransform = this.ContentHolder.GetComponent<RectTransform>();
		// The holder's width is contentWidth minus twice the double-row preferred width, and its
		// height is fixed at 195.
		rectTransform.sizeDelta = new Vector2(contentWidth - 2f * this.ScrollElementPrefabDoubleRow.GetComponent<LayoutElement>().preferredWidth, 195f);
		rectTransform.localScale = new Vector3(1f, 1f, 1f);
		this.ContentHolder.transform.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
		if (!string.IsNullOrEmpty(description))
		{
			// Formatting is used only when replacements are given; otherwise the description is a
			// plain lookup.
			if (descriptionReplacements != null)
			{
				this.Description.text = SingletonBase<LocalizationManager>.Instance.GetFormattedString(description, descriptionReplacements);
				return;
			}
			this.Description.text = SingletonBase<LocalizationManager>.Instance.GetString(description);
		}
	}

	public GameObject ContentHolder;

	public GameObject ContentHolderDoubleRow;

	public GameObject ScrollElementPrefab;

	public GameObject ScrollElementPrefabDoubleRow;

	public GameObject InfoButton;

	public Text Description;

	public float ElementWidth = 100f;
}
