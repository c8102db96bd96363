/*
 * A ScriptableObject asset describing one seasonal look of the game: the arena, cars and helmets
 * of the menu's background battle, the content the season offers, whether themed reward boxes
 * may replace random ones, and the calendar sprites it overrides.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "Theme", menuName = "Theme")]
public class DAThemeTemplate : ScriptableObject
{
	[Serializable]
	public class ThemedSprite
	{
		public CalendarUIElementID elementID;
		public Sprite sprite;
	}

	public string themeName = string.Empty;
	public int bgArena;
	public CarID[] bgCars;
	public HelmetID[] bgHelmets;
	public CarID[] contentCars;
	public HelmetID[] contentHelmets;
	public LevelID[] contentArenas;
	public bool useWeightedTheme;
	public ThemedSprite[] themedSprites;
}
