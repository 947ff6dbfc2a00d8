/// <summary>
/// Three game states: Idle, Animating and GameOver, numbered 0, 1 and 2.
/// </summary>
public enum EGameStatus
{
	Idle,
	Animating,
	GameOver,
}
