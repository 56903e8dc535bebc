/// <summary>
/// One entry of the game map, or the player's record of it. corrections holds the badges:
/// odd = flawless, above 1 = insane.
/// </summary>
[System.Serializable]
public class LevelRecord
{
	public LevelType type;
	public int level;
	public int index;
	public int score;
	public int corrections;

	public enum LevelType
	{
		STANDARD,
		BOSS,
		STORY,
		UPGRADE
	}
}
