/// <summary>
/// Lazily created singleton that builds a new Timer counting down from the given value on every
/// call.
/// </summary>
public class TimerFactory
{
	private static TimerFactory instance;

	private TimerFactory()
	{
	}

	public static TimerFactory GetInstance()
	{
		if(instance == null)
		{
			instance = new TimerFactory();
		}
		return instance;
	}

	public Timer CreateTimer(float countDownFrom)
	{
		return new Timer(countDownFrom);
	}
}
