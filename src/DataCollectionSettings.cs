/*
 * The player's privacy choices, kept in PlayerPrefs so they survive restarts: whether consent to
 * data collection was given, whether the player said they are 16 or older, and whether an erasure
 * of their data is pending. Each is false until set. IsUserEUCitizen checks the saved country code
 * against the EU member states; with no country code known the player is treated as in the EU,
 * so consent is asked rather than assumed.
 */
using UnityEngine;

public static class DataCollectionSettings
{
	static readonly string[] EUCountryCodes = {
		"AT", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU",
		"MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE"
	};

	public static bool IsConsentGivenForDataCollection
	{
		get { return GetFlag("DataCollectionConsentGiven"); }
		set { SetFlag("DataCollectionConsentGiven", value); }
	}

	public static bool IsUser16OrOlder
	{
		get { return GetFlag("DataCollectionUser16OrOlder"); }
		set { SetFlag("DataCollectionUser16OrOlder", value); }
	}

	public static bool IsDataRemovalRequested
	{
		get { return GetFlag("DataCollectionRemovalRequested"); }
		set { SetFlag("DataCollectionRemovalRequested", value); }
	}

	public static bool IsUserEUCitizen()
	{
		string countryCode = SingletonBase<PlayerDataManager>.Instance.PlayerData.countryCode;
		return string.IsNullOrEmpty(countryCode) || System.Array.IndexOf(EUCountryCodes, countryCode.ToUpperInvariant()) >= 0;
	}

	static bool GetFlag(string key)
	{
		return PlayerPrefs.GetInt(key, 0) == 1;
	}

	static void SetFlag(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
		PlayerPrefs.Save();
	}
}
