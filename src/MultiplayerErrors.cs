/*
 * Why an online match ended: the opponent left before or during a round, or the network failed.
 */
public enum MultiplayerErrors
{
	NetworkProblem,
	OpponentLeft,
	OpponentLeftMidGame
}
