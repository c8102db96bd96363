/*
 * State of one day cell in a mission calendar.
 */
public enum DailyMissionStatus
{
	None,
	Open,
	Locked,
	Completed,
	Disabled,
	Chest
}
