/*
 * Small shared helpers: the localized name of a rarity, a country code read from its two-letter
 * text, a countdown text, and calendar-day comparisons of a date with the current time (a date is
 * in the past, now or in the future by its day alone, whatever the time of day).
 */
using System;

public static class HelperMethods
{
	// The same rarity texts as the item dialogs (BoughtItemDialog, ItemRewardDialog).
	public static string GetRarityString(Rarity rarity)
	{
		string key;
		switch (rarity)
		{
			case Rarity.Rare:
				key = "rare_rarity";
				break;
			case Rarity.Legendary:
				key = "legendary_rarity";
				break;
			case Rarity.IAP:
				key = "premium_rarity";
				break;
			case Rarity.Achievement:
			case Rarity.Boss:
				key = "achievement_rarity";
				break;
			default:
				key = "common_rarity";
				break;
		}
		return SingletonBase<LocalizationManager>.Instance.GetString(key);
	}

	public static CountryCodes StringToCountryCode(string countryCode)
	{
		CountryCodes code;
		if (string.IsNullOrEmpty(countryCode) || !Enum.TryParse(countryCode.Trim().ToUpperInvariant(), out code) || !Enum.IsDefined(typeof(CountryCodes), code))
		{
			return CountryCodes.None;
		}
		return code;
	}

	// Time left until endTime as "hh:mm:ss", with the days in front ("2d 03:04:05") when there
	// are any; "00:00:00" once endTime has passed.
	public static string GetTimer(DateTime currentTime, DateTime endTime)
	{
		TimeSpan left = endTime - currentTime;
		if (left < TimeSpan.Zero)
		{
			left = TimeSpan.Zero;
		}
		string time = string.Format("{0:00}:{1:00}:{2:00}", left.Hours, left.Minutes, left.Seconds);
		return left.Days > 0 ? left.Days + "d " + time : time;
	}

	public static bool IsInThePast(DateTime currentTime, DateTime date)
	{
		return date.Date < currentTime.Date;
	}

	public static bool IsNow(DateTime currentTime, DateTime date)
	{
		return date.Date == currentTime.Date;
	}

	public static bool IsInTheFuture(DateTime currentTime, DateTime date)
	{
		return date.Date > currentTime.Date;
	}

	public static int DaysInTheFuture(DateTime currentTime, DateTime date)
	{
		return (date.Date - currentTime.Date).Days;
	}
}
