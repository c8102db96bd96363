/*
 * Describes one unlockable item: its type, ID, keys, theme, rarity, thumbnail and prefab, all set
 * in the Inspector. It also answers live questions through the game's singletons: whether the
 * player owns the item, whether their level is high enough, whether the active theme allows it,
 * and what it costs.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ContentInfo.asset", menuName = "Drive Ahead Assets/Content Info")]
public class ContentInfoScriptable : ScriptableObject
{
    [SerializeField] protected Utils.ItemType _itemType;
    [SerializeField] protected int _id;
    [SerializeField] protected string _nameKey;
    [SerializeField] protected string _localizationKey;
    [SerializeField] protected Utils.LevelTheme _theme;
    [SerializeField] protected Utils.UnlockedBy _gameAvailibility;
    [SerializeField] protected Rarity _rarity;
    [SerializeField] protected Sprite _thumb;
    [SerializeField] protected GameObject _prefab;
    /// <summary>
    /// When this is left empty, the item is allowed under any theme. Once it is set,
    /// IsAllowedInCurrentThemeTemplate passes only while a theme with the same themeName is active.
    /// </summary>
    public DAThemeTemplate exclusiveToThemeTemplate;
    
    [SerializeField, Tooltip("Player level requirement to unlock this item")] protected int _unlockLevel;

    #region

    public Utils.ItemType ItemType
    {
        get => _itemType;
        private set => _itemType = value;
    }

    public int ID
    {
        get => _id;
        private set => _id = value;
    }

    public string NameKey
    {
        get => _nameKey;
        private set => _nameKey = value;
    }

    public string LocalizationKey
    {
        get => _localizationKey;
        private set => _localizationKey = value;
    }

    public Utils.LevelTheme Theme
    {
        get => _theme;
        private set => _theme = value;
    }

    public Rarity Rarity
    {
        get => _rarity;
        private set => _rarity = value;
    }

    public Utils.UnlockedBy GameAvailibility
    {
        get => _gameAvailibility;
        private set => _gameAvailibility = value;
    }

    public Sprite Thumb
    {
        get => _thumb;
        private set => _thumb = value;
    }

    public Sprite Icon => _thumb;

    public GameObject Prefab
    {
        get => _prefab;
        private set => _prefab = value;
    }

    /// <summary>
    /// Ownership is looked up by the pair of type and ID on each read, so two assets that share
    /// both values count as one item.
    /// </summary>
    public bool IsOwned => SingletonBase<PlayerDataManager>.Instance.PlayerHasContentItem(ItemType, ID);

    /// <summary>
    /// The check is inclusive: with an unlock level of 5, a level 5 player passes and a level 4
    /// player does not.
    /// </summary>
    public bool CanBeUnlocked => _unlockLevel <= SingletonBase<GameManager>.Instance.PlayerLevel;
    public int UnlockLevel => _unlockLevel;

    #endregion
    public bool IsAllowedInCurrentThemeTemplate()
    {
        if (exclusiveToThemeTemplate == null)
        {
            return true;
        }

        // Matching is by themeName and not by template reference, and with no active theme an
        // exclusive item is always refused.
        if (SingletonBase<GameManager>.Instance.ThemeManager.HasTheme == true &&
            exclusiveToThemeTemplate.themeName == SingletonBase<GameManager>.Instance.ThemeManager.Theme.themeName)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Prices are computed on each call from rarity and theme alone, so two items with the same
    /// rarity and theme always cost the same.
    /// </summary>
    public int GetBoltPrice() => RewardValues.GetRarityBoltPrice(_rarity, _theme);
    public int GetHotBoltPrice() => RewardValues.GetRarityHotBoltPrice(_rarity, _theme);

}
