/// <summary>
/// One upgrade: the active value from its constructor plus six stat fields set afterwards.
/// </summary>
public class PlayerUpgrade
{
	// -1 means no upgrade
	public int active;
	public int ammo;
	public int power;
	public int speed;
	public int targeting;
	public int reflection;
	public int strength;

	public PlayerUpgrade(int active)
	{
		this.active = active;
	}
}
