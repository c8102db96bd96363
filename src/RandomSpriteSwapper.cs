/*
 * Each time the object is enabled, gives its SpriteRenderer a random sprite. If themeSwap is set
 * and the active theme uses weighting, a 30 in 100 roll instead picks one of nine themed box
 * sprites with equal chance: common, rare and legendary boxes for cars, helmets and levels.
 * Otherwise one of sprites is chosen, and an empty array keeps the current sprite.
 */
using UnityEngine;

public class RandomSpriteSwapper : MonoBehaviour
{

    public Sprite[] sprites;
    public bool themeSwap;

    void OnEnable()
    {
        ThemeManager themeManager = SingletonBase<GameManager>.Instance.ThemeManager;

        if (themeManager.HasTheme && themeManager.Theme.useWeightedTheme && Random.Range(0, 100) < 30 && themeSwap)
        {
            Sprite[] boxes = new Sprite[] {
                themeManager.GetThemedSprite(CalendarUIElementID.CommonCarBox),
                themeManager.GetThemedSprite(CalendarUIElementID.CommonHelmetBox),
                themeManager.GetThemedSprite(CalendarUIElementID.CommonLevelBox),
                themeManager.GetThemedSprite(CalendarUIElementID.RareCarBox),
                themeManager.GetThemedSprite(CalendarUIElementID.RareHelmetBox),
                themeManager.GetThemedSprite(CalendarUIElementID.RareLevelBox),
                themeManager.GetThemedSprite(CalendarUIElementID.LegendaryCarBox),
                themeManager.GetThemedSprite(CalendarUIElementID.LegandaryHelmetBox),
                themeManager.GetThemedSprite(CalendarUIElementID.LegandaryLevelBox)
            };
            GetComponent<SpriteRenderer>().sprite = boxes[Random.Range(0, boxes.Length)];
            return;
        }

        if (sprites.Length > 0)
        {
            GetComponent<SpriteRenderer>().sprite = sprites[Random.Range(0, sprites.Length)];
        }
    }
}
