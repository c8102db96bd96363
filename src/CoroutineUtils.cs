/*
 * Coroutine helpers. WaitForUnscaledSeconds gives a wait that StartCoroutine runs in real time,
 * so it goes on while the game is paused or slowed down (Time.timeScale).
 */
public static class CoroutineUtils
{
	public static Utils.WaitForUnscaledSeconds WaitForUnscaledSeconds(float seconds)
	{
		return new Utils.WaitForUnscaledSeconds(seconds);
	}
}
