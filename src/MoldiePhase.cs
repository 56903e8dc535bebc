/*
 * Starts a wave step. It sets the shared WordManager from this component and from the
 * word-sequence settings of the GameLevel on the same GameObject, then starts the spawn waves and
 * sets the counter to that level's maximum enemies. Unlike AddPhase, the scramble difficulty is
 * used as set, with no adjustment or clamp.
 */
using UnityEngine;
using UnityEngine.UI;
public class MoldiePhase : BossPhase
{
	public int wordLength;

	public WordScrambler.ScrambleDifficulty difficulty;

	public SpawnController spawnController;

	private GameLevel gameLevel;

	public override void StartPhase()
	{
		base.SetRequireAllLetters(false);
		this.gameLevel = base.GetComponent<GameLevel>();
		WordManager instance = WordManager.GetInstance();
		instance.Difficulty = PlayerProfile.GetInstance().GetWordDifficulty();
		instance.ScrambleDifficulty = this.difficulty;
		instance.WordLength = this.wordLength;
		instance.WordSequenceType = this.gameLevel.wordSequenceType;
		instance.VariableLengthLimit = this.gameLevel.variableLengthLimit;
		instance.GetNewWord();
		// An even-length word needs the letters shifted.
		if (instance.GetCurrentWord().Length % 2 == 0)
		{
			GUIManager.GetInstance().GetLetterGrid().ShiftLetters();
		}
		this.spawnController.StartWaves();
		GUIManager.GetInstance().UpdateMoldieCounter(this.gameLevel.GetMaxEnemies());
	}

	public override void ExecuteWeaponEvent(WeaponClickAction action)
	{
		this.gameLevel.SpawnWeapon(action.weaponPrefab);
	}
}
