/*
 * Plays a boss level as an ordered list of BossPhase steps. InitLevel points at the first phase
 * and StartLevel runs it. A phase ends through a PHASE_COMPLETE event, MoldiesCleared or
 * SkipPhase, and each path goes through PhaseComplete. PhaseComplete clears the letter grid and
 * advances the index. After a non-narration phase it hands control to boss.PhaseShift; after
 * narration it calls PhaseShiftComplete at once. PhaseShiftComplete either starts the next phase
 * or finishes the level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class BossLevel : GameLevel
{
	public Mackenzie boss;

	public SpriteRenderer puddle;

	public Sprite smallPuddle;

	public Sprite largePuddle;

	public List<BossLevelBonus> bonuses;

	public List<BossPhase> phases;

	public BossChallenge bossController;

	protected BossPhase currentPhase;

	protected int currentPhaseIndex;

	protected FoamBombController fbController;

	private bool levelStarted;

	private bool lockLevel;

	/// <summary>
	/// False only until the first InitLevel; every later InitLevel, such as a retry, resets all
	/// phases before starting again.
	/// </summary>
	private bool retry;

	protected override void Awake()
	{
		if (this.maxEnemies == 0)
		{
			this.maxEnemies = 15;
		}
		// Needs a scene object named FoamBomb carrying a FoamBombController, or Awake throws.
		this.fbController = GameObject.Find("FoamBomb").GetComponent<FoamBombController>();
		base.Awake();
	}

	public override void StartLevel()
	{
		base.StartLevel();
		this.boss.SetPhaseController(this);
		this.ExecutePhase(this.currentPhase);
		AudioDirector.Instance.PlayBossTrack();
	}

	public override void InitLevel()
	{
		this.currentPhaseIndex = 0;
		WeaponController.GetInstance().InitSpawns(PlayerProfile.GetInstance().GetMaxSpawns());
		this.deathRecorded = new List<int>();
		if (this.retry)
		{
			for (int i = 0; i < this.phases.Count; i++)
			{
				this.phases[i].ResetPhase();
			}
		}
		this.currentPhase = this.phases[this.currentPhaseIndex];
		this.gameOverTriggered = false;
		this.boss.Activate();
		this.retry = true;
		this.totalEnemies = this.enemyCounter;
		GUIManager.GetInstance().FoamBombButton.DontTrack();
	}

	public void SetSpawnController(SpawnController currentController)
	{
		this.spawnController = currentController;
	}

	protected virtual void ExecutePhase(BossPhase phase)
	{
		GUIManager.GetInstance().ShowLetterGrid();
		GUIManager.GetInstance().UnLockGrid(false);
		// ADDS phases track the foam bomb button and hide the remaining count, and challenge
		// phases do the reverse. Narration leaves both as they were.
		if (phase.type == BossPhase.BossPhaseType.ADDS)
		{
			GUIManager.GetInstance().Score.showRemaining = false;
			GUIManager.GetInstance().FoamBombButton.Track();
		}
		else if (phase.type != BossPhase.BossPhaseType.NARRATION)
		{
			GUIManager.GetInstance().FoamBombButton.DontTrack();
			GUIManager.GetInstance().Score.showRemaining = true;
		}
		phase.StartPhase();
		// Narration has no countdown, so level timers start only for other phase types.
		if (phase.type != BossPhase.BossPhaseType.NARRATION)
		{
			base.StartTimers();
		}
	}

	protected virtual void PhaseComplete()
	{
		base.ResetTimers();
		GUIManager instance = GUIManager.GetInstance();
		instance.ResetLetterGrid();
		instance.HideLetterGrid();
		instance.ClearLetterGrid();
		instance.HideTrigger();
		instance.GetLetterGrid().ResetLetterPosition();
		instance.LockGrid();
		this.currentPhaseIndex++;
		// The index has already moved forward, so lastPhaseDone is true once the finished phase was
		// the last one.
		bool lastPhaseDone = this.currentPhaseIndex > this.phases.Count - 1;
		// The flag passed tells the foam bomb whether the phase that just ended was an ADDS phase.
		if (this.currentPhase.type != BossPhase.BossPhaseType.ADDS)
		{
			this.fbController.SwapWord(false);
		}
		else
		{
			this.fbController.SwapWord(true);
		}
		if (this.currentPhase.type != BossPhase.BossPhaseType.NARRATION)
		{
			// The puddle grows at two fixed points, checked after the increment: index 2 is
			// reached once the second phase ends and index 6 once the sixth ends.
			if (this.currentPhaseIndex == 2)
			{
				this.puddle.sprite = this.smallPuddle;
			}
			else if (this.currentPhaseIndex == 6)
			{
				this.puddle.sprite = this.largePuddle;
			}
			this.boss.PhaseShift(lastPhaseDone);
		}
		else
		{
			// Narration skips the boss shift and moves straight to the next phase.
			this.PhaseShiftComplete();
		}
	}

	public void PhaseShiftComplete()
	{
		if (this.currentPhaseIndex > this.phases.Count - 1)
		{
			this.LevelComplete();
		}
		else
		{
			this.currentPhase = this.phases[this.currentPhaseIndex];
			this.ExecutePhase(this.currentPhase);
		}
	}

	public void SkipPhase()
	{
		// Only ADDS phases own live waves, so those are stopped and their enemies killed before
		// the normal completion path runs.
		if (this.currentPhase.type == BossPhase.BossPhaseType.ADDS)
		{
			this.spawnController.StopAll();
			this.spawnController.KillAllMoldies();
		}
		this.currentPhase.ResetPhase();
		this.PhaseComplete();
	}

	protected override void LevelComplete()
	{
		base.StartCoroutine(base.LevelComplete(LevelRecord.LevelType.BOSS));
	}

	protected override void MoldiesCleared()
	{
		GUIManager.GetInstance().ShowMoldieCounter(false);
		// Cleared so the next phase starts with an empty death record.
		this.deathRecorded.Clear();
		this.ClearWeapons();
		this.PhaseComplete();
	}

	public override void ExecuteGameEvent(GameEvent gameEvent)
	{
		if (gameEvent.GetName() == MoldicideEvent.PHASE_COMPLETE)
		{
			this.PhaseComplete();
		}
		else
		{
			base.ExecuteGameEvent(gameEvent);
		}
	}

	protected override void ResetGUI()
	{
		this.currentPhase.ResetGUI();
	}

	protected override void ExecuteGUIEvent(GameEvent gameEvent)
	{
		if (gameEvent.GetName() == MoldicideEvent.WEAPON_SPAWN)
		{
			this.currentPhase.ExecuteWeaponEvent((WeaponClickAction)gameEvent.GetAction());
		}
	}

	protected override int ApplyBonuses(Score tracker, int baseScore)
	{
		int score = base.ApplyBonuses(tracker, baseScore);
		for (int i = 0; i < this.bonuses.Count; i++)
		{
			BossLevelBonus bossLevelBonus = this.bonuses[i];
			// At most one bonus is added: the first in list order whose timeRequired is above -1
			// and above the time taken. For example, with A at 60 and B at 90 and 75 seconds
			// taken, A is skipped and B is applied, so the list order decides which grade wins.
			if (bossLevelBonus.timeRequired > -1f && tracker.TimeTaken < bossLevelBonus.timeRequired)
			{
				score += bossLevelBonus.bonusScore;
				GameObject.Find("dtxt_bossGrade").GetComponent<Text>().text = bossLevelBonus.grade.ToString();
				GameObject.Find("dtxt_bossScore").GetComponent<Text>().text = bossLevelBonus.bonusScore.ToString();
				break;
			}
		}
		return score;
	}

	protected override IEnumerator GameOver(BaseEnemy killer)
	{
		AudioDirector.Instance.SetTrackGameOver();
		this.boss.GetComponent<Animator>().enabled = false;
		GUIManager.GetInstance().ShowFail();
		// Phases are reported in pairs. An index of 5 with eight phases shows (5-1)/2 = 2 of 8/2 =
		// 4.
		int pairsCleared = (this.currentPhaseIndex - 1) / 2;
		GameObject.Find("dtxt_phases").GetComponent<Text>().text = string.Format("{0}/{1}", pairsCleared, this.phases.Count / 2);
		return base.GameOver(killer);
	}

	public override int GetWordsRemaining()
	{
		// Base phases return -1 here; only phases with a word list override it.
		return this.currentPhase.WordsRemaining();
	}
}
