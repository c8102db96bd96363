/*
 * Defines serializable value types that pair a country code with a replacement id for an arena
 * element, an arena, a prop, a car or a helmet, or with a list of level themes. The promotion item
 * entry holds the country code alone. Fields are private but marked SerializeField so Unity can
 * fill them from data, while read-only properties expose them to code.
 */
using System;
using UnityEngine;

/// <summary>
/// Like every struct here, a default value holds enum value 0 in each field, because a struct
/// cannot declare field defaults.
/// </summary>
[Serializable]
public struct RestrictedArenaElementEntry
{
    [SerializeField]
    private CountryCodes _region;
    [SerializeField]
    private ArenaElementID _replacingArenaElement;

    /// <summary>
    /// Region enum
    /// </summary>
    public CountryCodes Region => _region;

    /// <summary>
    /// Actual replacing element entry.
    /// </summary>
    public ArenaElementID ReplacingArenaElement => _replacingArenaElement;
}

[Serializable]
public struct RestrictedArenaEntry
{
    [SerializeField]
    private CountryCodes _countryCode;

    [SerializeField]
    private LevelID _replacingArenaID;

    
    /// <summary>
    /// Only the arena, car, helmet and promotion item entries have constructors. The other entries
    /// get values only through serialized data or keep their defaults.
    /// </summary>
    public RestrictedArenaEntry(CountryCodes countryCode, LevelID levelID)
    {
        _countryCode = countryCode;
        _replacingArenaID = levelID;
    }

    //**getter methods for values */
    public CountryCodes CountryCode => _countryCode;
    public LevelID ReplacingArenaID => _replacingArenaID;
}

[Serializable]
public struct RestrictedArenaPropEntry
{
    [SerializeField]
    private CountryCodes _region;
    [SerializeField]
    private ArenaPropID _replacingArenaProp;

    /// <summary>
    /// Region enum
    /// </summary>
    public CountryCodes Region => _region;

    /// <summary>
    /// Actual replacing element entry.
    /// </summary>
    public ArenaPropID ReplacingArenaProp => _replacingArenaProp;
}

/// <summary>
/// Pairs a country code with the car id named as its replacement.
/// </summary>
[Serializable]
public struct RestrictedCarEntry
{
    [SerializeField]
    private CountryCodes _countryCode;
    [SerializeField]
    private CarID _replacingCar;

    public RestrictedCarEntry(CountryCodes countryCode, CarID carID)
    {
        _countryCode = countryCode;
        _replacingCar = carID;
    }

    //**getter methods for values */
    public CountryCodes CountryCode => _countryCode;
    public CarID ReplacingCarID => _replacingCar;
}

/// <summary>
/// Pairs a country code with the helmet id named as its replacement.
/// </summary>
[Serializable]
public struct RestrictedHelmetEntry
{
    [SerializeField]
    private CountryCodes _countryCode;
    [SerializeField]
    private HelmetID _replacingHelmetID;

    public RestrictedHelmetEntry(CountryCodes countryCode, HelmetID helmetID)
    {
        _countryCode = countryCode;
        _replacingHelmetID = helmetID;
    }

    //**getter methods for values */
    public CountryCodes CountryCode => _countryCode;
    public HelmetID ReplacingHelmetID => _replacingHelmetID;
}
/// <summary>
/// Carries only a country code, with no replacement value.
/// </summary>
[Serializable]
public struct RestrictedPromotionItemEntry
{
    [SerializeField]
    private CountryCodes _countryCode;
    public RestrictedPromotionItemEntry (CountryCodes countryCode)
    {
        _countryCode = countryCode;
    }
    // ** getter methods for values **//
    public CountryCodes CountryCode => _countryCode;

}

/// <summary>
/// Themes returns the stored array itself, so changes to its elements show up in this entry. A
/// default-constructed entry returns null.
/// </summary>
[Serializable]
public struct RestrictedThemeEntry
{
    [SerializeField]
    private CountryCodes _region;
    [SerializeField]
    private Utils.LevelTheme[] _themes;

    /// <summary>
    /// Region enum
    /// </summary>
    public CountryCodes Region => _region;

    /// <summary>
    /// Actual replacing element entry.
    /// </summary>
    public Utils.LevelTheme[] Themes => _themes;
}
