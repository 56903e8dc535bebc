/*
 * Plays phased, boss and survival levels through Play.Do commands and checks the phase order, the
 * boss's challenges, grading, scoring and the survival best. Fire clears the word area by
 * untapping each guessed letter, types a word and presses the weapon button; Solve fires the
 * current unscrambled word, and Within finds other words from the Words list that the current
 * letters can spell. Current reads BossLevel's private currentPhase by reflection, and the loops
 * over phases are capped at 40 or 60 rounds, so a phase that never ends fails an assertion instead
 * of hanging the run.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BossTests
{
	// takes back the letters in the word area, spells the word and presses the button
	static void Fire(string word)
	{
		// Each letter already in the guess is untapped, so the typed word starts from an empty
		// word area.
		foreach(char c in Play.Find<LetterGrid>().GetGuess()) Play.Do("untap " + c);
		Play.Do("type " + word);
		Play.Do("press WeaponButton Click");
	}

	static void Solve() => Fire(WordManager.GetInstance().GetUnscrambled());

	// the list's words of min letters or more spelled from the current word's letters
	static string[] Within(int min)
	{
		string letters = WordManager.GetInstance().GetUnscrambled();
		// Takes the first space-separated field of each line; a word is kept if it is at least min
		// letters long, is not the current word, and uses no letter more often than the current
		// letters hold it, so letters PLANET allow PLAN but not APPLE with its two Ps.
		return ((TextAsset)Resources.Load("Words")).text.Split('\n').Select(l => l.Split(' ')[0].Trim())
			.Where(w => w.Length >= min && w != letters && w.All(c => w.Count(x => x == c) <= letters.Count(x => x == c))).ToArray();
	}

	static BossPhase Current() => (BossPhase)typeof(BossLevel).GetField("currentPhase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Play.Find<BossLevel>());

	// the phase is on and its letters are out
	static bool In<T>() => Current() is T && Play.Find<LetterGrid>() != null;

	static void While<T>(System.Action act) { for(int i = 0; i < 40 && In<T>(); i++) act(); }

	/// <summary>
	/// Finds the five texts named with suffixes 1 through 5, in that order.
	/// </summary>
	static GUIText[] Words(string name) => Enumerable.Range(1, 5).Select(i => GameObject.Find(name + i).GetComponent<GUIText>()).ToArray();

	static void Skip() => Play.Do("press GameLevel SkipPhase");

	static bool BossShown => Play.Find<Mackenzie>().GetComponent<SpriteRenderer>().enabled;

	/// <summary>
	/// Counts objects tagged Moldie whose state is not PAUSED.
	/// </summary>
	static int Moldies => GameObject.FindGameObjectsWithTag("Moldie").Count(g => g.GetComponent<BaseEnemy>().currentState != EnemyState.PAUSED);

	/// <summary>The challenges' clocks also run in a scene that has no countdown text.</summary>
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void PhasedLevelRunsItsPhasesInOrderToTheSuccessScreen(bool countdownShown)
	{
		// For the variant, the setup callback registers a scene that builds Phased level 5 through
		// the private Scenes.Phased and renames dtxt_bossCountdown, so the level finds no
		// countdown text.
		Play.Scene(countdownShown ? "Phased5" : "Phased5WithoutCountdown", p => EngineHost.RegisterScene("Phased5WithoutCountdown", () =>
		{
			typeof(Scenes).GetMethod("Phased", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { 5 });
			GameObject.Find("dtxt_bossCountdown").name = "unnamed";
		}));
		PhasedLevel level = Play.Find<PhasedLevel>();
		System.IO.StringWriter log = new System.IO.StringWriter();
		// Log lines go to a buffer so the test can check no exception was logged; the finally
		// block restores standard error.
		Debug.Out = log;
		try
		{
			Play.Do("wait 1");
			Play.Do("press Narration ForcePhaseComplete");
			for(int i = 0; i < 40 && level.currentPhase is MoldiePhase; i++) Solve();
			Assert.IsType<FlushPhase>(level.currentPhase);
			Play.Do("wait 1");
			for(int i = 0; i < 3; i++) Solve();
			Assert.IsType<SubwordPhase>(level.currentPhase);
			foreach(string word in Within(4).Take(3)) Fire(word);
			Play.Until(() => Play.Text("dtxt_level") == "LEVEL 5", 5f);
		}
		finally { Debug.Out = System.Console.Error; }
		Assert.DoesNotContain("Exception", log.ToString());
		// Exactly one diagnostics log must exist, and its first line records the completed level.
		Assert.Equal("Level Completed : 5", System.IO.File.ReadLines(System.IO.Directory.GetFiles(Application.persistentDataPath, "diagnostics*.log").Single()).First());
	}

	[Fact]
	public void BossLevelIsWonThroughHerChallengesAndGradedByTime()
	{
		Play.Scene("Boss10");
		Play.Do("wait 1");
		Play.Do("press btn_continue Continue");
		// The boss level goes flush challenge, moldie phase with the boss hidden, First2 challenge
		// with her shown, another moldie phase, then WOPR, ending graded A with 3000.
		While<FlushChallenge>(Solve);
		Play.Until(() => Current() is AddPhase && !BossShown, 2f);
		While<AddPhase>(Solve);
		Play.Until(() => Current() is First2Challenge && BossShown, 2f);
		// LINQ's Where is lazy, so the phase check runs before each word and firing stops once the
		// challenge ends.
		foreach(string word in Within(4).Where(w => In<First2Challenge>())) Fire(word);
		Play.Until(() => Current() is AddPhase, 2f);
		While<AddPhase>(Solve);
		Play.Until(() => Current() is WOPRChallenge, 2f);
		Solve();
		Play.Until(() => Play.Text("dtxt_bossGrade") == "A", 5f);
		Assert.Equal("3000", Play.Text("dtxt_bossScore"));
	}

	[Fact]
	public void SurvivalStartsAgainAfterItsLastPhaseAndSavesABetterScore()
	{
		Play.Scene("Survival", p => p.SaveSurvivalScore(5000));
		SurvivalLevel level = Play.Find<SurvivalLevel>();
		Play.Do("wait 1");
		// Rounds stop once the wave count leaves 1; in the First2 challenge the first word not yet
		// blocked is fired instead of the solution.
		for(int i = 0; i < 60 && level.waves == 1; i++)
			if(Current() is First2Challenge) Fire(Within(4).First(w => !WordManager.GetInstance().IsBlocked(w)));
			else Solve();
		Assert.IsType<AddPhase>(Current());
		Assert.Equal("Here they come!", GameObject.Find("BossNarration").GetComponent<GUIText>().text);
		While<AddPhase>(Solve);
		Play.Until(() => Play.Text("dtxt_wave") == "2", 20f);
		Assert.Equal("5000", Play.Text("dtxt_best"));
		// The shown score is 10000 for the finished wave plus the points in Score.score, and the
		// saved survival score matches it.
		Assert.Equal((10000 + Score.score).ToString(), Play.Text("dtxt_score"));
		Assert.Equal(new[] { "5", "1", "1", "7" }, new[] { "drone", "beast", "spitter", "killedtotal" }.Select(k => Play.Text("dtxt_" + k)));
		Assert.Equal(10000 + Score.score, PlayerProfile.GetInstance().SurvivalScore);
	}

	[Fact]
	public void FlushTimeLeftCarriesOverAndTheGridPushesTheTentaclesBack()
	{
		Play.Scene("Boss10", p => p.Difficulty = 2);
		Transform tentacles = GameObject.Find("tentacle_timers").transform;
		float origin = tentacles.position.x;
		Play.Do("wait 1");
		Play.Do("press btn_continue Continue");
		// With difficulty 2 the flush countdown starts at 11; solving after three seconds adds the
		// time left, shown as the bonus, to the next countdown.
		Assert.Equal("11", Play.Text("dtxt_bossCountdown"));
		Play.Do("wait 3");
		Solve();
		int left = int.Parse(Play.Text("dtxt_timeBonus").TrimStart('+'));
		Assert.Equal(left + 11, int.Parse(Play.Text("dtxt_bossCountdown")));
		// Solving pushes the tentacles more than 3 units right, and they return to within half a
		// unit of their start within 1.5 seconds.
		Assert.True(tentacles.position.x > origin + 3f);
		Play.Until(() => tentacles.position.x < origin + 0.5f, 1.5f);
	}

	[Fact]
	public void RaceWordsAreUsedOnceAndTheBossWinsWithFive()
	{
		Play.Scene("Boss10");
		Play.Do("wait 1");
		Play.Do("press btn_continue Continue");
		Skip();
		Play.Until(() => Current() is AddPhase, 2f);
		Skip();
		Play.Until(() => In<First2Challenge>(), 2f);
		GUIText[] boss = Words("BossWord"), player = Words("ChaoWord");
		// Fires unblocked words until the player's fourth slot is filled; the lazy Where rechecks
		// the slot before each word.
		foreach(string word in Within(4).Where(w => player[3].text == "" && !WordManager.GetInstance().IsBlocked(w))) Fire(word);
		string[] mine = player.Take(4).Select(t => t.text).ToArray();
		// Typing a word already used hides the weapon button.
		Play.Do("type " + mine[0]);
		Assert.False(Play.Find<WeaponClickAction>().IsVisible());
		Play.Until(() => boss[0].text != "", 10f);
		Fire(boss[0].text);
		// Firing the boss's word must not fill the player's fifth slot, so a used word is refused.
		Assert.Equal("", player[4].text);
		Play.Until(() => boss[4].text != "", 90f);
		// The boss's five words are distinct and none are the player's; with five she wins the
		// race, ending at phase 1 of 3.
		Assert.Equal(5, boss.Select(b => b.text).Except(mine).Distinct().Count());
		Play.Until(() => Play.Text("txt_killer") == "MacKenzie", 5f);
		Assert.Equal("1/3", Play.Text("dtxt_phases"));
	}

	[Fact]
	public void ASkippedPhaseClearsItsMoldiesAndTheNextFollowsTheBossShift()
	{
		Play.Scene("Boss10");
		Play.Do("wait 1");
		Skip();
		Assert.IsType<FlushChallenge>(Current());
		// The first skip also dismisses the intro, so the continue button is gone while the flush
		// challenge stays current.
		Assert.Null(GameObject.Find("btn_continue"));
		Skip();
		Assert.True(Current() is FlushChallenge && BossShown);
		Play.Until(() => Current() is AddPhase && !BossShown && Moldies > 1, 5f);
		Skip();
		// Skipping the moldie phase clears every unpaused moldie while that phase stays current
		// until the boss moves on.
		Assert.Equal(0, Moldies);
		Assert.IsType<AddPhase>(Current());
		Play.Until(() => Current() is First2Challenge && BossShown, 1.5f);
		Skip();
		Play.Until(() => Current() is AddPhase && Moldies > 1, 5f);
	}

	[Fact]
	public void SurvivalScoresTenThousandAWaveAndKeepsTheBetterBest()
	{
		Play.Scene("Survival", p => p.SaveSurvivalScore(30000));
		SurvivalLevel level = Play.Find<SurvivalLevel>();
		Play.Do("wait 1");
		// Nine skips reach wave 3 with its flush challenge current.
		for(int i = 0; i < 9; i++) Skip();
		Assert.Equal(3, level.waves);
		Assert.IsType<FlushChallenge>(Current());
		Play.Until(() => Play.Text("dtxt_wave") == "3", 20f);
		// Two finished waves give 20000, below the saved 30000, so no new best is shown and the
		// saved score stays 30000.
		Assert.Equal("20000", Play.Text("dtxt_score"));
		Assert.Equal("", Play.Text("dtxt_newbest"));
		Assert.Equal(30000, PlayerProfile.GetInstance().SurvivalScore);
	}
}
