/*
 * Checks word play in Level2. Spelling the unscrambled word arms the weapon button; pressing it
 * raises one WEAPON_SPAWN click and deals a new word; tapping a letter back counts a correction.
 * Other tests force a known word and grid to check the minimum length and the boss-grid rule, then
 * the length sequences and the no-repeat rule of the word dealer.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WordTests
{
	static WordManager Words => WordManager.GetInstance();
	static WeaponClickAction Button => Play.Find<WeaponClickAction>();

	[Fact]
	public void SpellingTheWordRaisesItsWeaponAndBringsTheNext()
	{
		Play.Scene("Level2");
		EngineHost.Run(0.5f);
		string answer = Words.GetUnscrambled();
		Play.Do("type " + answer);
		// The full word arms the upgraded cannon.
		Assert.Equal(GameConstants.WEAPON_PREFAB_CANNON_2, Button.weaponPrefab);
		var clicks = new List<GameEvent>();
		string raised = null;
		// Keeps every click event, and the weapon prefab of the first one only.
		GUIEventManager.ClickAction watch = e => { clicks.Add(e); raised = raised ?? ((WeaponClickAction)e.GetAction()).weaponPrefab; };
		GUIEventManager.OnClicked += watch;
		try
		{
			Play.Do("press WeaponButton Click");
			Assert.Equal(MoldicideEvent.WEAPON_SPAWN, clicks.Single().GetName());
			Assert.Equal(GameConstants.WEAPON_PREFAB_CANNON_2, raised);
			Assert.Equal(1, Play.Find<Score>().NumWords);
			Assert.NotEqual(answer, Words.GetUnscrambled());

			// Two letters are no word: nothing to raise. Tapping one back is a correction.
			string letters = Words.GetCurrentWord();
			Play.Do("type " + letters.Substring(0, 2));
			Assert.Null(Button.weaponPrefab);
			Play.Do("untap " + letters.Substring(1, 1));
			Assert.Equal(MoldicideEvent.GUESS_CORRECTION, clicks.Last().GetName());
			Assert.Equal(1, Play.Find<Score>().Corrections);
		}
		finally { GUIEventManager.OnClicked -= watch; }
	}

	[Fact]
	public void GuessNeedsMinimumLengthAndEveryLetterOnABossGrid()
	{
		Play.Scene("Level2");
		EngineHost.Run(0.5f);
		// The word and the grid are both forced to RONW, so the test knows exactly which letters
		// are available.
		Words.SetCurrentWord("RONW");
		Words.SetLetterGrid("RONW");
		LetterGrid grid = Play.Find<LetterGrid>();
		Play.Do("type won");
		// Three letters, WON, arm the plain cannon.
		Assert.Equal(GameConstants.WEAPON_PREFAB_CANNON, Button.weaponPrefab);
		grid.minLength = 4;
		grid.CheckGuess();
		// With the minimum raised to 4, the recheck rejects the three-letter guess.
		Assert.Null(Button.weaponPrefab);
		grid.minLength = -1;
		grid.bossLevel = true;
		grid.CheckGuess();
		// With no minimum, a boss grid still rejects WON because it leaves R unused.
		Assert.Null(Button.weaponPrefab);
		Play.Do("untap n");
		Play.Do("untap o");
		Play.Do("untap w");
		Play.Do("type worn");
		// All four letters are accepted as WORN.
		Assert.Equal("WORN", Button.currentWord);
	}

	[Fact]
	public void LengthsFollowTheSequenceAndNoWordComesTwiceBeforeReset()
	{
		Play.Scene("Level2");
		EngineHost.Run(0.1f);
		Words.WordLength = 4;
		Words.VariableLengthLimit = 6;
		Words.WordSequenceType = GameLevel.LengthVariable.ASCENDING;
		// Ascending runs from 4 up to the limit of 6, then wraps to 4; descending starts at 6.
		Assert.Equal(new[] { 4, 5, 6, 4 }, Enumerable.Range(0, 4).Select(i => Words.GetNewWord().Length));
		Words.Reset();
		Words.WordSequenceType = GameLevel.LengthVariable.DESCENDING;
		Assert.Equal(new[] { 6, 5, 4, 6 }, Enumerable.Range(0, 4).Select(i => Words.GetNewWord().Length));
		Words.WordSequenceType = GameLevel.LengthVariable.RANDOM;
		// Random lengths stay between 4 and 6.
		Assert.All(Enumerable.Range(0, 20).Select(i => Words.GetNewWord().Length), n => Assert.InRange(n, 4, 6));

		Words.Reset();
		Words.WordSequenceType = GameLevel.LengthVariable.STANDARD;
		// After a reset, 25 standard words are all distinct and all four letters long.
		List<string> dealt = Enumerable.Range(0, 25).Select(i => { Words.GetNewWord(); return Words.GetUnscrambled(); }).ToList();
		Assert.Equal(dealt.Count, dealt.Distinct().Count());
		Assert.All(dealt, w => Assert.Equal(4, w.Length));
	}
}
