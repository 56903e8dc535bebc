/*
 * Runs a race in which the boss and the player each try to fill five word slots from one challenge
 * word. Each time the timer expires, SolveWord lets the boss claim a random matching solution that
 * nobody has used yet, and the boss then moves its tentacles. Each player weapon event fills the
 * next player slot. Both sides add to blockedWords, so a word counts only once. The phase
 * completes when the player reaches five words and fails when the boss does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class First2Challenge : BossChallenge
{
	public int minWordLength;

	public int wordLength = 9;

	public WordScrambler.ScrambleDifficulty difficulty;

	private int[] matches;

	private int currentIndex;

	private int currentPlayerIndex;

	private List<string> blockedWords;

	private GUIText[] bossWords;

	private GUIText[] chaoWords;

	private float targetPosition;

	protected override void Awake()
	{
		// Slots are found by name as BossWord1..5 and ChaoWord1..5, which maps to indexes 0..4.
		this.bossWords = new GUIText[5];
		this.chaoWords = new GUIText[5];
		for (int i = 1; i <= 5; i++)
		{
			this.bossWords[i - 1] = GameObject.Find("BossWord" + i).GetComponent<GUIText>();
			this.chaoWords[i - 1] = GameObject.Find("ChaoWord" + i).GetComponent<GUIText>();
		}
		PlayerProfile instance = PlayerProfile.GetInstance();
		// Difficulty 0 allows 6 seconds per boss attempt, 2 allows 4, and any other value allows
		// 5. This is set before base.Awake builds the timer.
		if (instance.Difficulty == 0)
		{
			this.challengeTime = 6f;
		}
		else if (instance.Difficulty == 2)
		{
			this.challengeTime = 4f;
		}
		else
		{
			this.challengeTime = 5f;
		}
		this.boss.CreepScale = 5f;
		base.Awake();
	}

	public override void StartPhase()
	{
		base.SetRequireAllLetters(false);
		this.touchGrid.minLength = this.minWordLength;
		WordManager instance = WordManager.GetInstance();
		// Clamped to 0..3, the same rule the other phases use.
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
		ChallengeBundle challengeWord = instance.GetChallengeWord(instance.ScrambleDifficulty);
		this.matches = challengeWord.matches;
		this.currentIndex = 0;
		this.currentPlayerIndex = 0;
		this.challengeTimer.StartTimer();
		this.blockedWords = new List<string>();
		// Letter tracking on the weapon is switched off for this phase, and ResetGUI turns it back
		// on.
		GameObject.FindGameObjectWithTag("weaponStrength").GetComponent<WeaponClickAction>().trackLetters = false;
	}

	public override void ResetGUI()
	{
		this.blockedWords.Clear();
		for (int i = 1; i <= 5; i++)
		{
			this.bossWords[i - 1].text = string.Empty;
			this.chaoWords[i - 1].text = string.Empty;
		}
		this.boss.AnimateTentacles = false;
		GameObject.FindGameObjectWithTag("weaponStrength").GetComponent<WeaponClickAction>().trackLetters = true;
		base.ResetGUI();
	}

	protected override void PhaseComplete()
	{
		// A value of -1 lifts the minimum word length this phase set on the grid.
		this.touchGrid.minLength = -1;
		this.ResetChallenge();
		this.ResetGUI();
		base.PhaseComplete();
	}

	public bool IsWordBlocked(string word)
	{
		return this.blockedWords.Contains(word);
	}

	public void AddWord(string word)
	{
		this.blockedWords.Add(word);
	}

	public override void ExecuteWeaponEvent(WeaponClickAction action)
	{
		string currentWord = action.currentWord;
		this.AddWord(currentWord);
		this.chaoWords[this.currentPlayerIndex].text = currentWord;
		this.currentPlayerIndex++;
		// The fifth player word ends the phase.
		if (this.currentPlayerIndex == 5)
		{
			this.PhaseComplete();
		}
	}

	private void FixedUpdate()
	{
		if (this.challengeTimer.HasStarted())
		{
			this.UpdateDisplay(this.challengeTimer.GetCurrent());
			if (this.challengeTimer.Update())
			{
				// The timer stops while the boss solves. It restarts here and again from
				// TentaclesInPosition once the tentacles arrive.
				this.challengeTimer.StopTimer();
				this.SolveWord();
				this.challengeTimer.StartTimer();
			}
		}
	}

	public override void TentaclesInPosition()
	{
		// The boss has filled all five slots, so the player has lost the race.
		if (this.currentIndex == 5)
		{
			this.ChallengeFailed();
		}
		else
		{
			this.challengeTimer.StartTimer();
		}
	}

	private void SolveWord()
	{
		string solution = this.GetSolution();
		// A solution shorter than the minimum is skipped, and the boss tries again on the next
		// expiry.
		if (solution.Length < this.minWordLength)
		{
			return;
		}
		if (!this.blockedWords.Contains(solution))
		{
			this.blockedWords.Add(solution);
			this.bossWords[this.currentIndex].text = solution;
			this.currentIndex++;
			this.boss.MoveTentaclesFixed(this);
			WordManager.GetInstance().ForceUsed(solution);
			GUIManager.GetInstance().GetLetterGrid().CheckGuess();
			this.boss.SolveFX();
		}
		else if (this.bossCountdown)
		{
			this.bossCountdown.text = "Word Used";
		}
	}

	private string GetSolution()
	{
		// Picks a random entry of matches; the exclusive upper bound keeps the index inside the
		// array.
		int word = this.matches[UnityEngine.Random.Range(0, this.matches.Length)];
		return WordManager.GetInstance().GetSolutionFor(word);
	}
}
