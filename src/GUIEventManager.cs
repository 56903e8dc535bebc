/// <summary>
/// A static click event; DispatchEvent calls every subscriber and does nothing when there are none.
/// </summary>
public class GUIEventManager
{
	public delegate void ClickAction(GameEvent e);
	public static event ClickAction OnClicked;

	public static void DispatchEvent(GameEvent e)
	{
		if(OnClicked != null)
		{
			OnClicked(e);
		}
	}
}
