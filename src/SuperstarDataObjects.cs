/*
 * The superstar calendar's data, owned by GameManager: Initialize loads the calendar layouts of
 * this month and the last (with their chests) at startup, so the calendar opens without delay.
 */
public class SuperstarDataObjects
{
	public void Initialize()
	{
		SingletonBase<MissionManager>.Instance.GetCalendar(Utils.CalendarType.SuperStar).Initialize();
	}
}
