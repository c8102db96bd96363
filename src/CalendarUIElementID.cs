/*
 * The calendar's themable sprites: slot buttons, empty slots, mission theme icons, reward boxes
 * and trophies of the superstar and event calendars.
 */
public enum CalendarUIElementID
{
	CalendarDefaultSlotUp,
	CalendarDefaultSlotDown,
	CalendarDefaultSlotIcon,
	CalendarSlotEmpty,
	EventCalendarDefaultSlotUp,
	EventCalendarDefaultSlotDown,
	EventCalendarDefaultSlotIcon,
	EventCalendarSlotEmpty,
	CommonCarBox,
	CommonHelmetBox,
	CommonLevelBox,
	RareCarBox,
	RareHelmetBox,
	RareLevelBox,
	LegendaryCarBox,
	LegandaryHelmetBox,
	LegandaryLevelBox,
	TrophyDefault,
	TrophyDefaultWeekly,
	TrophyGold,
	TrophyGoldWeekly
}
