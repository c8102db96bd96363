/*
 * Asset mapping themes, rarities and named filter entries to their sprites: a theme's frame, frame
 * decoration and icon, a rarity's border, and a named icon with its highlighted look. Lookups of
 * an unmapped key give null.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "IconMap.asset", menuName = "Collection/Icon Map")]
public class IconMap : ScriptableObject
{
	[Serializable]
	public class ThemeEntry
	{
		public Utils.LevelTheme theme;
		public Sprite frame;
		public Sprite frameDecoration;
		public Sprite icon;
	}

	[Serializable]
	public class RarityEntry
	{
		public Rarity rarity;
		public Sprite border;
	}

	[Serializable]
	public class NamedIcon
	{
		public string name;
		public Sprite icon;
		public Sprite highlightIcon;
	}

	[SerializeField] private ThemeEntry[] _themes = new ThemeEntry[0];
	[SerializeField] private RarityEntry[] _rarities = new RarityEntry[0];
	[SerializeField] private NamedIcon[] _icons = new NamedIcon[0];

	public Sprite GetFrame(Utils.LevelTheme theme)
	{
		ThemeEntry entry = Array.Find(_themes, e => e.theme == theme);
		return entry != null ? entry.frame : null;
	}

	public Sprite GetFrameDecoration(Utils.LevelTheme theme)
	{
		ThemeEntry entry = Array.Find(_themes, e => e.theme == theme);
		return entry != null ? entry.frameDecoration : null;
	}

	public Sprite GetThemeIcon(Utils.LevelTheme theme)
	{
		ThemeEntry entry = Array.Find(_themes, e => e.theme == theme);
		return entry != null ? entry.icon : null;
	}

	public Sprite GetRarityBorder(Rarity rarity)
	{
		RarityEntry entry = Array.Find(_rarities, e => e.rarity == rarity);
		return entry != null ? entry.border : null;
	}

	public Sprite GetIcon(string name)
	{
		NamedIcon entry = Array.Find(_icons, e => e.name == name);
		return entry != null ? entry.icon : null;
	}

	public Sprite GetHighlightIcon(string name)
	{
		NamedIcon entry = Array.Find(_icons, e => e.name == name);
		return entry != null ? entry.highlightIcon : null;
	}
}
