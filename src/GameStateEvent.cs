/*
 * The game state changes that BaseScene.GameStateChanged announces to the UI and effects.
 */
public enum GameStateEvent
{
	GameStarted,
	RoundStarted,
	RoundEnded,
	GameEnded,
	Error
}
