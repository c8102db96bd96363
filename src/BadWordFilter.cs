/*
 * Refuses nicknames that contain a word of its list, whatever the letter case and wherever the
 * word stands in the name.
 */
using System;

public class BadWordFilter
{
	private static readonly string[] _badWords =
	{
		"fuck", "shit", "cunt", "bitch", "asshole", "bastard", "dick", "pussy", "whore", "slut"
	};

	public bool IsBadWord(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return false;
		}
		foreach (string word in _badWords)
		{
			if (text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return true;
			}
		}
		return false;
	}
}
