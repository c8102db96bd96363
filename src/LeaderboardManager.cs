/*
 * The store game service's leaderboards, owned by GameManager; the game posts no scores to them
 * yet.
 */
public class LeaderboardManager
{
}
