/*
 * What the daily reward popup hands out on a given day.
 */
public enum DailyRewardType
{
	Coins,
	Tickets,
	HotTickets,
	Item
}
