/*
 * Gives the game's texts in the player's language. A language's table is the text resource
 * "Localization/<language>" with one "key=text" line per string ("\n" stands for a line break);
 * a key the table lacks answers with the key itself, so a missing text stays visible. Formatted
 * strings put their arguments into {0}, {1} ... or, when the text has no such place, after it.
 * LoadLanguage switches tables, remembers the choice and raises LanguageChanged so labels
 * redraw. Timers count down from now to a target time in days, hours, minutes and seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager : SingletonBase<LocalizationManager>
{
	public enum Languages
	{
		None,
		English,
		German,
		French,
		Spanish,
		Italian,
		Portuguese,
		Russian,
		Japanese,
		Korean,
		ChineseSimplified,
		ChineseTraditional
	}

	public static event Action LanguageChanged;

	public Font defaultFont;
	public Font alternativeFont;
	public Languages language = Languages.English;

	readonly Dictionary<string, string> _strings = new Dictionary<string, string>();

	protected override void OnAwake()
	{
		LoadLanguage(PlayerPrefs.GetString("language", Languages.English.ToString()));
	}

	public void LoadLanguage(string languageName)
	{
		Languages parsed;
		language = Enum.TryParse(languageName, out parsed) && parsed != Languages.None ? parsed : Languages.English;
		PlayerPrefs.SetString("language", language.ToString());
		_strings.Clear();
		TextAsset table = Resources.Load<TextAsset>("Localization/" + language);
		if (table != null)
		{
			foreach (string line in table.text.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					_strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).TrimEnd('\r').Replace("\\n", "\n");
				}
			}
		}
		if (LanguageChanged != null)
		{
			LanguageChanged();
		}
	}

	public Languages GetNextLanguage()
	{
		Languages next = (Languages)(((int)language + 1) % Enum.GetValues(typeof(Languages)).Length);
		return next == Languages.None ? Languages.English : next;
	}

	public void AddStringForCurrentLanguage(string key, string text)
	{
		_strings[key] = text;
	}

	public string GetString(string key)
	{
		string text;
		return key != null && _strings.TryGetValue(key, out text) ? text : key;
	}

	public string GetFormattedString(string key, params string[] args)
	{
		string text = GetString(key);
		return text != null && text.Contains("{0}") ? string.Format(text, args) : text + " " + string.Join(" ", args);
	}

	public string GetStringAndReplaceOccurences(string key, string oldValue, string newValue)
	{
		return GetString(key).Replace(oldValue, newValue);
	}

	public Font GetCurrentFontFamily()
	{
		return defaultFont;
	}

	public Font GetAlternativeFont()
	{
		return alternativeFont != null ? alternativeFont : defaultFont;
	}

	/// <summary>
	/// The two largest units left, e.g. "2d 5h", "3h 12m", "4m 30s"; "0s" once the target has passed.
	/// </summary>
	public string GetLocalizedTimer(DateTime now, DateTime target)
	{
		TimeSpan left = Left(now, target);
		if (left.Days > 0) return left.Days + GetString("d") + " " + left.Hours + GetString("h");
		if (left.Hours > 0) return left.Hours + GetString("h") + " " + left.Minutes + GetString("m");
		return left.Minutes > 0 ? left.Minutes + GetString("m") + " " + left.Seconds + GetString("s") : left.Seconds + GetString("s");
	}

	public string GetFullLocalizedTimer(DateTime now, DateTime target)
	{
		TimeSpan left = Left(now, target);
		return (left.Days > 0 ? left.Days + GetString("d") + " " : string.Empty) + left.ToString("hh\\:mm\\:ss");
	}

	public string GetLocalizedTimerShort(DateTime now, DateTime target)
	{
		TimeSpan left = Left(now, target);
		return left.TotalHours >= 1 ? (int)left.TotalHours + ":" + left.ToString("mm") : left.ToString("mm\\:ss");
	}

	static TimeSpan Left(DateTime now, DateTime target)
	{
		return target > now ? target - now : TimeSpan.Zero;
	}
}
