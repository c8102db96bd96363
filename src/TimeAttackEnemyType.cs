/*
 * The kinds of enemy car a time attack phase spawns, each with its own kill score.
 */
public enum TimeAttackEnemyType
{
	Normal,
	Minion,
	Boss,
	SpecialPhaseBlocker
}
