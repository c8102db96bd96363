/*
 * A serializable, read-only pairing of a level theme with an integer priority, edited in the
 * Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public struct ThemePriority
{
	[SerializeField]
	private Utils.LevelTheme _theme;

	[SerializeField]
	private int _priority;

	public Utils.LevelTheme Theme
	{
		get
		{
			return this._theme;
		}
	}

	public int Priority
	{
		get
		{
			return this._priority;
		}
	}
}
