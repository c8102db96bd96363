/*
 * Keeps the game's current look (DAThemeTemplate). It starts on the default theme; once startup
 * has waited for the save file, StopPollingTheme applies the theme saved from the last session,
 * and SetTheme switches to the theme resource ("Themes/") of that name, or back to the default
 * for an unknown name, remembering the choice in the save data. HasTheme tells whether a special
 * theme is on. Themed calendar sprites come from the current theme's table.
 */
using System;
using UnityEngine;

public class ThemeManager
{
	readonly DAThemeTemplate _defaultTheme;
	bool _polling = true;

	public ThemeManager(DAThemeTemplate defaultTheme)
	{
		_defaultTheme = defaultTheme;
		Theme = defaultTheme;
	}

	public DAThemeTemplate Theme { get; private set; }

	public bool HasTheme
	{
		get { return Theme != null && Theme != _defaultTheme; }
	}

	public void StopPollingTheme()
	{
		if (!_polling)
		{
			return;
		}
		_polling = false;
		Serializer.PlayerDataObject data = SingletonBase<PlayerDataManager>.Instance.PlayerData;
		if (data != null && !string.IsNullOrEmpty(data.gameTheme))
		{
			SetTheme(data.gameTheme);
		}
	}

	public void SetTheme(string themeName)
	{
		DAThemeTemplate theme = Array.Find(Resources.LoadAll<DAThemeTemplate>("Themes"), t => t.themeName == themeName);
		Theme = theme != null ? theme : _defaultTheme;
		Serializer.PlayerDataObject data = SingletonBase<PlayerDataManager>.Instance.PlayerData;
		if (data != null)
		{
			data.gameTheme = theme != null ? themeName : string.Empty;
		}
	}

	public Sprite GetThemedSprite(CalendarUIElementID elementID)
	{
		if (Theme == null || Theme.themedSprites == null)
		{
			return null;
		}
		DAThemeTemplate.ThemedSprite entry = Array.Find(Theme.themedSprites, s => s.elementID == elementID);
		return entry != null ? entry.sprite : null;
	}
}
