/// <summary>
/// Four game difficulty levels, declared from EASY through NORMAL and HARD to INSANE.
/// </summary>
public enum GameDifficulty
{
	EASY,
	NORMAL,
	HARD,
	INSANE
}
