/*
 * Runs a timed word list outside a boss fight. The player solves the words of wordList in order,
 * and each solve adds that word's adjusted time to what remains on the shared countdown. Solving
 * the last word completes the phase. GameLevelChallenge's FixedUpdate ticks the timer and calls
 * ChallengeFailed on timeout.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class FlushPhase : GameLevelChallenge
{
	public List<WordSetting> wordList;

	private int wordIndex;

	private int lastWordSize;

	private bool firstWord;

	protected override void Awake()
	{
		PlayerProfile instance = PlayerProfile.GetInstance();
		if (instance.Difficulty == 0)
		{
			// Difficulty 0 adds 2 seconds to the first word's time and 2 takes 1 away; other
			// values keep it unchanged.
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
		this.firstWord = true;
	}

	protected override void ChallengeFailed()
	{
		// This raises GAME_OVER through the single-argument constructor, unlike the base version,
		// which also passes 6, 0 and null.
		GameEvent e = new GameEvent(MoldicideEvent.GAME_OVER);
		GameEventManager.DispatchEvent(e);
		this.ResetChallenge();
	}

	public override void StartPhase()
	{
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
		// The final word completes the phase, and the index returns to 0 for a later restart.
		if (this.wordIndex >= this.wordList.Count)
		{
			this.wordIndex = 0;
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
			// Unused time carries into the next word. With 2 seconds left and a timeToGuess of 5
			// on difficulty 2, the new time is 2 + 4 = 6.
			float time = this.challengeTimer.GetCurrent() + wordTime;
			this.challengeTimer.UseNewTime(time);
			if (this.bossCountdown)
			{
				this.bossCountdown.color = this.baseTimerColor;
			}
			this.GetWord(word);
			this.challengeTimer.StartTimer();
		}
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
		// The first word is measured only for parity: an even length shifts the letters.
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
			// Later words move the letters only when the layout changes. Odd to even shifts, even
			// to odd resets, and even to a different even length resets then shifts again.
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
		// Counts words not yet solved, e.g. 5 words at index 2 gives 3.
		return this.wordList.Count - this.wordIndex;
	}
}
