/*
 * Inspector tables of the calendar's look: a day slot's sprites per mission rarity, a slot's icon
 * per mission theme, and the mission card's backgrounds per mission theme.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;

[Serializable]
public class DACalendarSlotSprites
{
	public Rarity rarity;
	public Sprite defaultSprite;
	public SpriteState defaultSpriteState;
	public Sprite selectedSprite;
	public SpriteState selectedSpriteState;
}

[Serializable]
public class DaCalendarSlotMissionThemeSprites
{
	public MissionTheme missionTheme;
	public Sprite missionThemeIcon;
}

[Serializable]
public class DailyMissionCardTheme
{
	public MissionTheme missionTheme;
	public Sprite cardBackground;
	public Sprite epicCardBackground;
}
