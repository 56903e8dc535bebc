/// <summary>
/// The tutorial's weapon button: a press works only while the tutorial has it active, and never
/// deals a word, as the tutorial sets its own letters.
/// </summary>
public class TutorialWeaponButton : WeaponClickAction
{
	public bool buttonActive;

	public override void Click()
	{
		if(buttonActive && !string.IsNullOrEmpty(weaponPrefab)) {
			// turned off first, so a step the press starts can turn it back on
			buttonActive = false;
			Fire(false);
		}
	}
}
