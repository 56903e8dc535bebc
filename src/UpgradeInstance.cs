/// <summary>
/// Holds the four weapon categories that upgrade tables are keyed by.
/// </summary>
public class UpgradeInstance
{
	public enum UpgradeCategory
	{
		Cannon,
		Flamer,
		Rocket,
		Barrier
	}
}
