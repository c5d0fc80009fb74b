/// <summary>
/// The four phases a run goes through, from the countdown (ready) to over.
/// </summary>
public enum GameState
{
	GameReady,
	GameRunning,
	GamePaused,
	GameOver
}
