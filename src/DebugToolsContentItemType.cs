/*
 * What a debug panel content button stands for: a car, helmet, arena, mission or UI theme.
 */
public enum DebugToolsContentItemType
{
	CAR,
	HELMET,
	LEVEL,
	MISSION,
	THEME
}
