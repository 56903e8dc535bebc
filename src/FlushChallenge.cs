/*
 * Makes the player solve every word in wordList, in order, against one running countdown while the
 * boss's tentacles advance on each tick. Each solved word adds that word's time to whatever is
 * left, draws a BossLevelGrid from a pool, and loads the next word. The last word completes the
 * phase. A timeout resets the pool and fails the challenge. Grids return to the pool through
 * CheckInGrid, which they call once the callback is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class FlushChallenge : BossChallenge
{
	public List<WordSetting> wordList;

	private int wordIndex;

	private ScoreAnimator sa;

	private int lastWordSize;

	private bool firstWord;

	private Pool gridPool;

	protected override void Awake()
	{
		PlayerProfile instance = PlayerProfile.GetInstance();
		if (instance.Difficulty == 0)
		{
			// The first word's time is adjusted by difficulty: +2 on 0 and -1 on 2. A timeToGuess
			// of 8 gives 10, 7 or 8.
			this.challengeTime = this.wordList[0].timeToGuess + 2;
		}
		else if (instance.Difficulty == 2)
		{
			this.challengeTime = this.wordList[0].timeToGuess - 1;
		}
		else
		{
			this.challengeTime = this.wordList[0].timeToGuess;
		}
		base.Awake();
		this.sa = GameObject.Find("dtxt_timeBonus").GetComponent<ScoreAnimator>();
		this.firstWord = true;
		this.gridPool = new Pool("Prefabs/Alpha2/Weapon/bosslevelgrid");
		// CreepScale is given the full starting time, and each solved word raises it to the new
		// total.
		this.boss.CreepScale = this.challengeTime;
		this.boss.SetCallback(this);
		base.SetRequireAllLetters(true);
	}

	protected override void UpdateDisplay(float timeleft)
	{
		base.UpdateDisplay(timeleft);
		// Tentacles advance on every displayed tick, and HitTentacles pulls them back.
		this.boss.MoveTentacles();
	}

	private void FixedUpdate()
	{
		if (this.challengeTimer.HasStarted())
		{
			this.UpdateDisplay(this.challengeTimer.GetCurrent());
			if (this.challengeTimer.Update())
			{
				this.gridPool.Reset();
				this.ChallengeFailed();
			}
		}
	}

	public override void StartPhase()
	{
		this.boss.CreepScale = this.challengeTime;
		base.SetRequireAllLetters(true);
		if (this.bossCountdown)
		{
			this.bossCountdown.text = this.challengeTime.ToString();
		}
		this.challengeTimer.StartTimer();
		this.wordIndex = 0;
		this.firstWord = true;
		this.GetWord(this.wordList[this.wordIndex]);
	}

	public override void ExecuteWeaponEvent(WeaponClickAction action)
	{
		this.wordIndex++;
		// Solving the last word completes the phase, and the index wraps to 0 for a later restart.
		if (this.wordIndex >= this.wordList.Count)
		{
			this.wordIndex = 0;
			BossLevelGrid grid = (BossLevelGrid)this.gridPool.GetObject();
			grid.SetCallback(this);
			grid.Activate();
			this.ResetChallenge();
			this.PhaseComplete();
		}
		else
		{
			this.challengeTimer.StopTimer();
			this.sa.SetText("+" + this.challengeTimer.GetCurrent().ToString("0"));
			this.sa.Show();
			WordSetting word = this.wordList[this.wordIndex];
			float wordTime = word.timeToGuess;
			PlayerProfile instance = PlayerProfile.GetInstance();
			if (instance.Difficulty == 0)
			{
				wordTime += 2f;
			}
			else if (instance.Difficulty == 2)
			{
				wordTime -= 1f;
			}
			// Leftover time carries over. With 3 seconds left and a next timeToGuess of 6 on
			// difficulty 0, the new time is 3 + 8 = 11.
			float time = this.challengeTimer.GetCurrent() + wordTime;
			this.challengeTimer.UseNewTime(time);
			if (this.bossCountdown)
			{
				this.bossCountdown.color = this.baseTimerColor;
			}
			BossLevelGrid grid = (BossLevelGrid)this.gridPool.GetObject();
			grid.SetCallback(this);
			grid.Activate();
			this.boss.CreepScale = time;
			this.GetWord(word);
			this.challengeTimer.StartTimer();
		}
	}

	public void CheckInGrid(BossLevelGrid grid)
	{
		this.gridPool.ReleaseObject(grid);
	}

	public void HitTentacles()
	{
		this.ResetTentacles();
	}

	private void GetWord(WordSetting word)
	{
		WordManager instance = WordManager.GetInstance();
		instance.Difficulty = PlayerProfile.GetInstance().GetWordDifficulty();
		short adjustment = (short)((int)word.difficulty + GameController.scrambleAdjustment);
		if (adjustment > 3)
		{
			adjustment = 3;
		}
		else if (adjustment < 0)
		{
			adjustment = 0;
		}
		instance.ScrambleDifficulty = (WordScrambler.ScrambleDifficulty)adjustment;
		instance.WordLength = word.wordLength;
		instance.GetNewWord();
		int wordSize = instance.GetCurrentWord().Length;
		if (this.firstWord)
		{
			if (wordSize % 2 == 0)
			{
				this.touchGrid.ShiftLetters();
			}
			this.firstWord = false;
			this.lastWordSize = wordSize;
		}
		else
		{
			// Only a change of layout moves the letters. From 5 to 6 shifts, from 6 to 7 resets,
			// and from 6 to 8 resets then shifts again. From 5 to 7 or 6 to 6 nothing changes.
			if (wordSize % 2 == 0 && this.lastWordSize % 2 > 0)
			{
				this.touchGrid.ShiftLetters();
			}
			else if (wordSize % 2 > 0 && this.lastWordSize % 2 == 0)
			{
				this.touchGrid.ResetLetterPosition();
			}
			else if (wordSize % 2 == 0 && wordSize != this.lastWordSize)
			{
				this.touchGrid.ResetLetterPosition();
				this.touchGrid.ShiftLetters();
			}
			this.lastWordSize = wordSize;
		}
	}

	public override int WordsRemaining()
	{
		// For example, 4 words at index 1 leaves 3.
		return this.wordList.Count - this.wordIndex;
	}
}
