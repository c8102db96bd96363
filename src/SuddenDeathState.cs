/*
 * What a sudden death liquid is doing: resting at the bottom, rising, held, draining or draining fast.
 */
public enum SuddenDeathState
{
	Inactive,
	Ascending,
	Stationary,
	Descending,
	FastRetracting
}
