public class AudioClips
{
	// indices into AudioDirector.guiClips
	public enum GUI
	{
		CONFIRM
	}
}
