using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Level version of FlushChallenge: the same word sequence and time carry-over, but with no boss or
/// grid pool.
/// </summary>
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
			// The first word's time, adjusted by difficulty (+2 s on easy, -1 s on hard), must be
			// set before base.Awake() creates the timer.
			this.challengeTime = (float)(this.wordList[0].timeToGuess + 2);
		}
		else if (instance.Difficulty == 2)
		{
			this.challengeTime = (float)(this.wordList[0].timeToGuess - 1);
		}
		else
		{
			this.challengeTime = (float)this.wordList[0].timeToGuess;
		}
		base.Awake();
		this.firstWord = true;
	}

	protected override void ChallengeFailed()
	{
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
			float num = (float)word.timeToGuess;
			PlayerProfile instance = PlayerProfile.GetInstance();
			if (instance.Difficulty == 0)
			{
				num += 2f;
			}
			else if (instance.Difficulty == 2)
			{
				num -= 1f;
			}
			// Time left over is added to the next word's adjusted allowance.
			float time = this.challengeTimer.GetCurrent() + num;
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
		short num = (short)((int)word.difficulty + GameController.scrambleAdjustment);
		if (num > 3)
		{
			num = 3;
		}
		else if (num < 0)
		{
			num = 0;
		}
		instance.ScrambleDifficulty = (WordScrambler.ScrambleDifficulty)num;
		instance.WordLength = word.wordLength;
		instance.GetNewWord();
		int num2 = instance.GetCurrentWord().Length;
		// Keeps the tile offset matching the word's parity: an even-length word is shifted, an odd
		// one is not.
		if (this.firstWord)
		{
			if (num2 % 2 == 0)
			{
				this.touchGrid.ShiftLetters();
			}
			this.firstWord = false;
			this.lastWordSize = num2;
		}
		else
		{
			if (num2 % 2 == 0 && this.lastWordSize % 2 > 0)
			{
				this.touchGrid.ShiftLetters();
			}
			else if (num2 % 2 > 0 && this.lastWordSize % 2 == 0)
			{
				this.touchGrid.ResetLetterPosition();
			}
			else if (num2 % 2 == 0 && num2 != this.lastWordSize)
			{
				this.touchGrid.ResetLetterPosition();
				this.touchGrid.ShiftLetters();
			}
			this.lastWordSize = num2;
		}
	}

	public override int WordsRemaining()
	{
		return this.wordList.Count - this.wordIndex;
	}
}
