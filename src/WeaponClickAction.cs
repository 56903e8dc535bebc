using UnityEngine;

/// <summary>
/// The weapon button: shows the weapon the current guess raises, and on a press sends it
/// (WEAPON_SPAWN) and moves the letter grid on.
/// </summary>
public class WeaponClickAction : MonoBehaviour
{
	// weapon prefab names by guess length, from three letters up
	private static readonly string[] WEAPONS = {
		GameConstants.WEAPON_PREFAB_CANNON,
		GameConstants.WEAPON_PREFAB_CANNON_2,
		GameConstants.WEAPON_PREFAB_FLAME,
		GameConstants.WEAPON_PREFAB_FLAME_2,
		GameConstants.WEAPON_PREFAB_ROCKET,
		GameConstants.WEAPON_PREFAB_ROCKET_2,
		GameConstants.WEAPON_PREFAB_LASER
	};

	public string weaponPrefab;
	public string currentWord;
	// the icon follows the guess; off while a challenge counts words instead of weapons
	public bool trackLetters = true;
	public bool acceptInput = true;
	public SpriteRenderer display;
	// icons by guess length - 3
	public Sprite[] weaponSprites;
	// icon while trackLetters is off
	public Sprite wordSprite;
	public Sprite disabledSprite;

	protected bool disabled;

	public void SetWord(string guess)
	{
		currentWord = guess;
		weaponPrefab = WEAPONS[guess.Length - 3];
		display.enabled = true;
		display.sprite = disabled ? disabledSprite : trackLetters ? weaponSprites[guess.Length - 3] : wordSprite;
	}

	public void Clear()
	{
		weaponPrefab = null;
		currentWord = null;
		display.enabled = false;
	}

	public void Enable()
	{
		disabled = false;
		if(!string.IsNullOrEmpty(weaponPrefab)) {
			SetWord(currentWord);
		}
	}

	public void Disable()
	{
		disabled = true;
		display.sprite = disabledSprite;
	}

	public bool IsVisible()
	{
		return !string.IsNullOrEmpty(weaponPrefab) && !disabled;
	}

	public virtual void Click()
	{
		if(acceptInput && !disabled && !string.IsNullOrEmpty(weaponPrefab)) {
			Fire(trackLetters);
		}
	}

	/// <summary>
	/// Sends the weapon. Unless a listener already changed the grid (a phase that deals its own
	/// word or ends), either deals the next word or, in a challenge that keeps its one word,
	/// returns the tiles ticked as used and blocks the fired word.
	/// </summary>
	protected void Fire(bool dealNext)
	{
		string fired = currentWord;
		GUIEventManager.DispatchEvent(new GameEvent(MoldicideEvent.WEAPON_SPAWN, 0, 0, this));

		LetterGrid grid = GUIManager.GetInstance().GetLetterGrid();
		if(grid.GetGuess() == fired) {
			if(dealNext) {
				string word = WordManager.GetInstance().GetNewWord();
				grid.ResetLetterPosition();
				if(word.Length % 2 == 0) {
					grid.ShiftLetters();
				}
			} else {
				grid.ResetTiles(true);
				WordManager.GetInstance().ForceUsed(fired);
			}
		}
		Clear();
	}
}
