/*
 * Keeps the player's anonymous user key (UKAI) for the marketing service: made once from a new
 * GUID and kept in PlayerPrefs, so data requests can name the player without personal data.
 */
using System;
using UnityEngine;

public class CleverTapController : SingletonBase<CleverTapController>
{
	public string GetUKAI()
	{
		if (!PlayerPrefs.HasKey("CleverTap.UKAI"))
		{
			PlayerPrefs.SetString("CleverTap.UKAI", Guid.NewGuid().ToString("N"));
			PlayerPrefs.Save();
		}
		return PlayerPrefs.GetString("CleverTap.UKAI");
	}
}
