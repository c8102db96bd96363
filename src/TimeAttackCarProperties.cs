/*
 * What a time attack enemy car is and the score its kill gives.
 */
public class TimeAttackCarProperties
{
	public TimeAttackEnemyType type;
	public int score;
}
