/*
 * Walks the tutorial from a profile that has finished chapter one. Start opens the scene and
 * passes its intro. ToTheWord continues through the drone's pause up to the dealt word, and
 * Continue presses the continue button with a tenth of a second between presses. The tests spell
 * the words, check that only the pointed tile answers a touch, and check that the difficulty
 * choice leads into Level2.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>The tutorial as reached from the level select after the first chapter, past its intro.</summary>
	static void Start()
	{
		Play.Scene("Tutorial", p => { p.SaveLevelRecord(LevelRecord.LevelType.STORY, 1, 0, 0); p.CurrentLevel = 1; });
		EngineHost.Run(0.5f);
		Play.Do("press GameLevel IntroPhaseContinue");
	}

	/// <summary>Continues through the drone's arrival and the dealt word, up to the first pointed tile.</summary>
	static void ToTheWord()
	{
		Start();
		Play.Do("press GameLevel Continue");
		// Waits up to 5 seconds for the drone to reach PAUSED before the next continue presses.
		Play.Until(() => Play.Find<MoldieDrone>()?.currentState == EnemyState.PAUSED, 5f);
		Play.Do("press GameLevel Continue");
		Play.Do("press GameLevel Continue");
	}

	static void Continue(int times)
	{
		for(int i = 0; i < times; i++) { Play.Do("press GameLevel Continue"); EngineHost.Run(0.1f); }
	}

	[Fact]
	public void TutorialStepsLeadToTheDifficultyChoice()
	{
		ToTheWord();
		MoldieDrone drone = Play.Find<MoldieDrone>();
		Play.Do("type WON");
		Play.Do("press WeaponButton Click");
		// Spelling WON and firing must kill the drone within 8 seconds.
		Play.Until(() => drone.currentState == EnemyState.DIE, 8f);
		Continue(2);
		Play.Do("type R");
		Continue(1);
		// R, then OW, spells ROW, which is fired as the second word.
		Play.Do("type OW");
		Play.Do("press WeaponButton Click");
		Continue(7);
		Transform choice = GameObject.Find("DifficultySelect").transform;
		// The difficulty panel slides in; wait until it reaches the origin.
		Play.Until(() => choice.localPosition == Vector3.zero, 2f);

		Play.Do("press GameLevel SetDifficultyNormal");
		Assert.Equal("Level2", EngineHost.ActiveScene);
		Assert.Equal(1, PlayerPrefs.GetInt("Difficulty", -1));
		LevelRecord record = PlayerProfile.GetInstance().ScoreMatrix[1];
		// Choosing Normal stores difficulty 1 and records level 1 as a standard entry at map index
		// 1.
		Assert.Equal((LevelRecord.LevelType.STANDARD, 1), (record.type, record.level));
	}

	[Fact]
	public void OnlyThePointedTileIsPlayable()
	{
		ToTheWord();
		LetterGrid grid = Play.Find<LetterGrid>();
		// Concatenates the letters of tiles that are both playable and in selection, which is the
		// tile that may be touched next.
		string Playable() => string.Concat(grid.GetTiles().Where(t => t.IsPlayable() && t.touchState == TileTouchState.INSELECTION).Select(t => t.currentLetter));
		void Touch(string letter)
		{
			// Screen point of the first tile carrying that letter. Press, one frame, release, then
			// half a second.
			Vector2 at = Camera.main.WorldToScreenPoint(grid.GetTiles().First(t => t.currentLetter == letter).transform.position);
			EngineHost.Touch(at, TouchPhase.Began);
			EngineHost.Step();
			EngineHost.Touch(at, TouchPhase.Ended);
			EngineHost.Run(0.5f);
		}
		Assert.Equal("W", Playable());
		Touch("O");
		// Touching O while W is the pointed tile leaves the guess empty.
		Assert.Equal("", grid.GetGuess());
		Touch("W");
		Touch("W");
		// Touching W twice still leaves a guess of just W, and O becomes the pointed tile.
		Assert.Equal(("W", "O"), (grid.GetGuess(), Playable()));
		Touch("N");
		Touch("O");
		// N touched out of turn is not taken; after O, N is pointed.
		Assert.Equal("N", Playable());
		Touch("N");
		Assert.Equal(("WON", ""), (grid.GetGuess(), Playable()));
	}

	[Fact]
	public void SkipGoesStraightToTheDifficultyChoice()
	{
		Start();
		Play.Do("press GameLevel Skip");
		Transform choice = GameObject.Find("DifficultySelect").transform;
		Play.Until(() => choice.localPosition == Vector3.zero, 2f);
		Assert.Null(GameObject.Find("IntroPhase"));

		Play.Do("press GameLevel SetDifficultyEasy");
		Assert.Equal("Level2", EngineHost.ActiveScene);
		// Easy stores difficulty 0 and sets the enemy adjustment to -2.
		Assert.Equal((0, -2), (PlayerPrefs.GetInt("Difficulty", -1), GameController.maxEnemyAdjustment));
	}
}
