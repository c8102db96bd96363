/*
 * Applies the active theme's sprite for elementID each time the element is enabled or asked to
 * refresh. The sprite goes to the Image on the same object, or to a SpriteRenderer when there is
 * no Image.
 */
using Serializer;
using UnityEngine;
using UnityEngine.UI;

public class BasicCalendarUIElement : CalendarUIElement
{
    public CalendarUIElementID elementID;

    protected override void OnEnable()
    {
        this.RefreshSlotTheme();
    }

    public override void RefreshSlotTheme()
    {
        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;

        // Without an active theme nothing changes and the element keeps its current sprite.
        if (themeManager.HasTheme)
        {
            Sprite themedSprite = themeManager.GetThemedSprite(this.elementID);

            // A theme with no sprite for this element also leaves the current sprite in place.
            if (themedSprite == null)
            {
                return;
            }

            Image image = base.GetComponent<Image>();

            if (image != null)
            {
                RectTransform rectTransform = image.gameObject.GetComponent<RectTransform>();
                image.sprite = themedSprite;
            }
            else
            {
                SpriteRenderer spriteRenderer = base.GetComponent<SpriteRenderer>();

                if (spriteRenderer != null)
                {
                    spriteRenderer.sprite = themedSprite;
                }
            }
        }
    }
}
