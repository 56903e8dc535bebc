/*
 * Runs a wave-fighting step of a boss level. StartPhase gives the shared WordManager a new word
 * built from this component's settings and the player profile. It then hands this phase's
 * SpawnController to the BossLevel on the same GameObject, starts its waves, and copies its enemy
 * total into the level and the on-screen counter. Weapon events go to that BossLevel, which spawns
 * the clicked weapon's prefab.
 */
using UnityEngine;
public class AddPhase : BossPhase
{
	public int wordLength;

	public WordScrambler.ScrambleDifficulty difficulty;

	public SpawnController spawnController;

	public GameLevel.LengthVariable wordSequenceType;

	public int variableLengthLimit;

	/// <summary>
	/// Stays false through the first StartPhase; every later start sets ignoreCache and re-runs
	/// Setup before the waves begin.
	/// </summary>
	private bool triggered;

	private BossLevel bossLevel;

	public override void StartPhase()
	{
		base.SetRequireAllLetters(false);
		this.bossLevel = base.GetComponent<BossLevel>();
		WordManager instance = WordManager.GetInstance();
		instance.Difficulty = PlayerProfile.GetInstance().GetWordDifficulty();
		// The sum is clamped to 0..3, e.g. a difficulty of 2 plus an adjustment of 2 gives 3.
		short adjustment = (short)((int)this.difficulty + GameController.scrambleAdjustment);
		if (adjustment > 3)
		{
			adjustment = 3;
		}
		else if (adjustment < 0)
		{
			adjustment = 0;
		}
		instance.ScrambleDifficulty = (WordScrambler.ScrambleDifficulty)adjustment;
		instance.WordLength = this.wordLength;
		instance.WordSequenceType = this.wordSequenceType;
		instance.VariableLengthLimit = this.variableLengthLimit;
		instance.GetNewWord();
		if (instance.GetCurrentWord().Length % 2 == 0)
		{
			GUIManager.GetInstance().GetLetterGrid().ShiftLetters();
		}
		if (!this.triggered)
		{
			this.triggered = true;
		}
		else
		{
			this.spawnController.ignoreCache = true;
			this.spawnController.Setup(this.bossLevel);
		}
		this.bossLevel.SetSpawnController(this.spawnController);
		this.spawnController.StartWaves();
		this.bossLevel.EnemyCounter = this.spawnController.totalEnemies;
		this.bossLevel.TotalEnemies = this.spawnController.totalEnemies;
		GUIManager.GetInstance().ShowMoldieCounter(true);
		GUIManager.GetInstance().RescaleMoldieCounter(this.spawnController.totalEnemies);
	}

	public override void ExecuteWeaponEvent(WeaponClickAction action)
	{
		this.bossLevel.SpawnWeapon(action.weaponPrefab);
	}
}
