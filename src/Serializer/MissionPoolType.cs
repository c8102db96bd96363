/*
 * The mission pools (stadiums) a player progresses through, in the order they open; the saved
 * MissionPool records and the stadium layouts are keyed by it.
 */
namespace Serializer
{
	public enum MissionPoolType
	{
		ClassicStadium,
		AliensStadium,
		MotordromeStadium,
		HalloweenStadium,
		ChristmasStadium,
		DinosaursStadium,
		RobotsStadium,
		SummerStadium,
		Tutorial
	}
}
