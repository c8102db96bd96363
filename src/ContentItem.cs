/*
 * Describes one unlockable content item by id, name, rarity, theme and type; LocalizedName looks
 * the stored name up as a key in LocalizationManager.
 */
using UnityEngine;
using Utils;

public class ContentItem : MonoBehaviour
{
    public int id;
    public new string name;
    public UnlockedBy unlockedBy;
    public Rarity rarity;
    public LevelTheme theme;
    public ItemType itemType;
    public DAThemeTemplate exclusiveToThemeTemplate;
    public bool allowedInChina = true;

    public string LocalizedName()
    {
        return SingletonBase<LocalizationManager>.Instance.GetString(this.name);
    }
}
