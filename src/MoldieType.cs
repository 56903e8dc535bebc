/// <summary>
/// The int value indexes Score.EnemiesKilled and is the threat rating in TargetingComputer.
/// </summary>
public enum MoldieType
{
	DRONE = 0,
	BEAST = 1,
	BLOB = 2,
	TWIN = 3,
	SPITTER = 4,
	CHALLENGE = 5
}
