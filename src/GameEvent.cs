/// <summary>
/// An event with a name, two ints and an optional payload. The first int is a value (CONFIRM_KILL
/// carries the enemy type), the second an id (MOLDIE_DEATH carries the enemy id).
/// </summary>
public class GameEvent
{
	private MoldicideEvent name;
	private int value;
	private int id;
	private object action;

	public GameEvent(MoldicideEvent name)
	{
		this.name = name;
	}

	public GameEvent(MoldicideEvent name, int value, int id) : this(name)
	{
		this.value = value;
		this.id = id;
	}

	public GameEvent(MoldicideEvent name, int value, int id, object action) : this(name, value, id)
	{
		this.action = action;
	}

	public MoldicideEvent GetName()
	{
		return name;
	}

	public int GetValue()
	{
		return value;
	}

	public int GetID()
	{
		return id;
	}

	public object GetAction()
	{
		return action;
	}
}
