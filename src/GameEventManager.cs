/// <summary>
/// Relays each dispatched GameEvent to all OnEvent subscribers; with none subscribed, dispatching
/// does nothing.
/// </summary>
public class GameEventManager
{
	public delegate void EventFired(GameEvent e);
	public static event EventFired OnEvent;

	public static void DispatchEvent(GameEvent e)
	{
		if(OnEvent != null)
		{
			OnEvent(e);
		}
	}
}
