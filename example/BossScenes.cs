/*
 * Builds the phased, boss and survival level scenes in code. Each scene adds a level component to
 * a GameLevel object, attaches phase components and stores them in level.phases in play order.
 * Phase<T> stamps every phase with its BossPhase type. Challenge<T> also copies level.boss, so
 * Fight must run before any Flush, First2 or Wopr call. Fight returns its narration phase through
 * an out parameter so the caller can put it first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;
using Kind = BossPhase.BossPhaseType;

/// <summary>
/// The phased, boss and survival scenes: the level object holds its phases, listed in play order,
/// with the values a scene sets; the challenges' texts and the boss are the objects they find.
/// </summary>
public static partial class Scenes
{
	/// <summary>A moldie wave, then a flush of three words, then three short words from one long word.</summary>
	static void Phased(int n)
	{
		// Phased builds its level by hand rather than through Fight, so it has no boss and none of
		// its phases are BossChallenges.
		GameObject o = Obj("GameLevel");
		PhasedLevel level = o.AddComponent<PhasedLevel>();
		level.level = n;
		level.wordLength = level.variableLengthLimit = 5;
		level.maxEnemies = 8;
		level.sfxPlayer = Audio(o);
		level.successClip = Clip("success");
		level.failClip = Clip("fail");
		GameObject canvas = Obj("Narration", null, 0f, 2f);
		UINarrationPhase intro = Phase<UINarrationPhase>(canvas, Kind.NARRATION);
		intro.narration = new[] { "The vending machine is full of mold. Clear it before it blows!" };
		// Left empty here; Survival sets {0} for its call.
		intro.textOnlyPhases = new int[0];
		intro.narrationContainer = canvas.AddComponent<Canvas>();
		intro.narrationText = Text(canvas, "txt_narration");
		intro.continueButton = Add<CanvasGroup>(canvas, "btn_next");
		MoldiePhase moldies = Phase<MoldiePhase>(o, Kind.ADDS);
		moldies.wordLength = 5;
		moldies.spawnController = Wave(o, "[d,d,d]@1");
		FlushPhase flush = Phase<FlushPhase>(o, Kind.FLUSHCHALLENGE);
		// Word(4, 15) builds WordSetting(4, EASY, 15); the seconds here are longer than the boss
		// flush's 12, 12 and 15.
		flush.wordList = new List<WordSetting> { Word(4, 15), Word(5, 15), Word(6, 20) };
		SubwordPhase words = Phase<SubwordPhase>(o, Kind.FIRSTO5CHALLENGE);
		words.minWordLength = 4;
		words.shotClock = 60f;
		words.numberOfWords = 3;
		words.wordLength = 7;
		// The array order is the play order: narration, adds, flush, sub-words.
		level.phases = new BossPhase[] { intro, moldies, flush, words };
		Hud(level);
		// The continue button ChallengeHud returns is dropped, so this scene's narration never
		// gets it.
		ChallengeHud();
		Add<Animator>(null, "ani_vendingmachine_lights", -7f, 2f);
		Particles(Obj("vendingmachine", null, -7f, 0f), "ps_vendingmachine_fire");
	}

	/// <summary>The story, then MacKenzie's three challenges with a wave of adds after the first two.</summary>
	static void Boss(int n)
	{
		BossLevel level = Fight<BossLevel>(n, "MacKenzie oozes out of the drain. Beat her to the words!", out NarrationPhase story);
		// Replaces the empty list Fight created; each bonus pairs a grade with a float and an int.
		level.bonuses = new List<BossLevelBonus> { new BossLevelBonus(BossLevelBonus.BossBonusGrade.A, 180f, 3000),
			new BossLevelBonus(BossLevelBonus.BossBonusGrade.B, 300f, 1500), new BossLevelBonus(BossLevelBonus.BossBonusGrade.C, 600f, 500) };
		// Both Adds calls add a separate SpawnController to the one level object, so this level
		// carries two, one per add phase.
		level.phases = new List<BossPhase> { story, Flush(level), Adds(level, "[d,d,d]@1"), First2(level), Adds(level, "[d,b,d,s]@1"), Wopr(level) };
		Hud(level);
	}

	/// <summary>Each wave: its call, adds, a flush, more adds, the race for five words; then again.</summary>
	static void Survival()
	{
		// Survival passes -1 as its level number, where boss levels pass n.
		SurvivalLevel level = Fight<SurvivalLevel>(-1, "Here they come!", out NarrationPhase call);
		level.dronePrefab = (GameObject)Resources.Load(GameConstants.ENEMY_DRONE);
		level.beastPrefab = (GameObject)Resources.Load(GameConstants.ENEMY_BEAST);
		level.spitterPrefab = (GameObject)Resources.Load(GameConstants.ENEMY_SPITTER);
		level.twinPrefab = (GameObject)Resources.Load(GameConstants.ENEMY_TWIN);
		level.blobPrefab = (GameObject)Resources.Load(GameConstants.ENEMY_BLOB);
		call.textOnlyPhases = new[] { 0 };
		// Unlike Boss, the survival list has no Wopr phase.
		level.phases = new List<BossPhase> { call, Adds(level, "[d,d]@1"), Flush(level), Adds(level, "[d,b,s]@1"), First2(level) };
		// the run ends on the fail screen, which the level fills before showing it
		Hud(level).failOverlay.SetActive(true);
	}

	// --- the parts ---------------------------------------------------------------------------------

	static WordSetting Word(int length, int seconds) => new WordSetting(length, WordScrambler.ScrambleDifficulty.EASY, seconds);

	static T Phase<T>(GameObject o, Kind kind) where T : BossPhase
	{
		T phase = o.AddComponent<T>();
		phase.type = kind;
		return phase;
	}

	/// <summary>
	/// CalculatePools runs only after waves is assigned, so it works from this one wave string;
	/// phaseDelay is 2 for every wave built here.
	/// </summary>
	static SpawnController Wave(GameObject o, string wave)
	{
		SpawnController waves = o.AddComponent<SpawnController>();
		waves.waves = new[] { wave };
		waves.phaseDelay = 2f;
		waves.CalculatePools();
		return waves;
	}

	/// <summary>The level object with the boss, the puddle, the challenges' texts and the story told.</summary>
	static T Fight<T>(int n, string story, out NarrationPhase narration) where T : BossLevel
	{
		T level = Obj("GameLevel").AddComponent<T>();
		level.level = n;
		// Boss levels use six-letter words, while their add phases drop back to five (see Adds).
		level.wordLength = level.variableLengthLimit = 6;
		level.maxEnemies = 8;
		level.puddle = Add<SpriteRenderer>(null, "puddle", -6f, -4f);
		level.smallPuddle = new Sprite("puddle_small");
		level.largePuddle = new Sprite("puddle_large");
		level.bonuses = new List<BossLevelBonus>();
		GameObject g = Obj("boss", null, -8.6f, 0f);
		level.boss = g.AddComponent<Mackenzie>();
		g.AddComponent<SpriteRenderer>();
		g.AddComponent<Puppet2D_GlobalControl>();
		level.boss.sfxPlayer = Audio(g);
		level.boss.arrive = Clip("arrive");
		level.boss.retreat = Clip("retreat");
		level.boss.solve = Clip("solve");
		Particles(g, "ps_mac_bubbles");
		Particles(g, "ps_spore_body_hit");
		// BossLevelGrid.Activate finds this object by the name tentacle_timers, so the name must
		// not change.
		GameObject tentacles = Obj("tentacle_timers", g);
		tentacles.AddComponent<Animator>();
		tentacles.AddComponent<SpriteRenderer>();
		// the ends of her retreat and return animations
		Animator animator = g.AddComponent<Animator>();
		// triggerDeath and triggerReset match GUIManager's _triggerDeath and _triggerReset
		// parameters.
		animator.AddEvent("triggerDeath", 1f, "Hide");
		animator.AddEvent("triggerReset", 1f, "Show");
		narration = Phase<NarrationPhase>(level.gameObject, Kind.NARRATION);
		narration.narration = new[] { story };
		narration.textOnlyPhases = new int[0];
		// The same button is hidden until ContinueButton.Activate; its Continue dispatches
		// PHASE_COMPLETE to move the level on.
		narration.continueButton = ChallengeHud();
		return level;
	}

	static ContinueButton ChallengeHud()
	{
		GameObject hud = Obj("ChallengeHud", null, 0f, 4f);
		Text(hud, "dtxt_bossCountdown");
		Text(hud, "dtxt_timeBonus").gameObject.AddComponent<ScoreAnimator>();
		Add<GUIText>(hud, "BossNarration");
		// Five rows, with the boss words at x -6 and the player's words at x 6; for example, i = 3
		// puts both rows at y -1.5.
		for(int i = 1; i <= 5; i++)
		{
			Add<GUIText>(hud, "BossWord" + i, -6f, -i * 0.5f);
			Add<GUIText>(hud, "ChaoWord" + i, 6f, -i * 0.5f);
		}
		ContinueButton next = Add<ContinueButton>(hud, "btn_continue");
		next.gameObject.SetActive(false);
		return next;
	}

	static AddPhase Adds(BossLevel level, string wave)
	{
		AddPhase adds = Phase<AddPhase>(level.gameObject, Kind.ADDS);
		adds.wordLength = adds.variableLengthLimit = 5;
		adds.spawnController = Wave(level.gameObject, wave);
		return adds;
	}

	static T Challenge<T>(BossLevel level, Kind kind) where T : BossChallenge
	{
		T challenge = Phase<T>(level.gameObject, kind);
		// The boss is read from the level, so it is null unless Fight has already set it.
		challenge.boss = level.boss;
		return challenge;
	}

	static FlushChallenge Flush(BossLevel level)
	{
		FlushChallenge flush = Challenge<FlushChallenge>(level, Kind.FLUSHCHALLENGE);
		flush.wordList = new List<WordSetting> { Word(4, 12), Word(5, 12), Word(6, 15) };
		return flush;
	}

	static First2Challenge First2(BossLevel level)
	{
		First2Challenge race = Challenge<First2Challenge>(level, Kind.FIRSTO5CHALLENGE);
		// numberOfWords and shotClock keep the component's defaults, unlike Phased's SubwordPhase,
		// which sets 3 and 60.
		race.minWordLength = 4;
		race.wordLength = 7;
		return race;
	}

	/// <summary>Nine tiles the boss turns over one by one; a letter shows on a turned tile.</summary>
	static WOPRChallenge Wopr(BossLevel level)
	{
		WOPRChallenge wopr = Challenge<WOPRChallenge>(level, Kind.WOPRCHALLENGE);
		// The seconds value is 0 here, unlike every other WordSetting in these scenes.
		wopr.wordSetting = Word(6, 0);
		wopr.woprContainer = Obj("wopr", null, 0f, 3f);
		wopr.tileAnimators = new Animator[9];
		wopr.solveAnimators = new Animator[9];
		wopr.tiles = new Text[9];
		wopr.tileBackground = new Image[9];
		for(int i = 0; i < 9; i++)
		{
			// The x offset i - 4 lays the nine tiles from -4 to 4, one unit apart: i = 0 gives -4
			// and i = 8 gives 4.
			wopr.tileAnimators[i] = Add<Animator>(wopr.woprContainer, "wopr_cycle" + i, i - 4f);
			wopr.tileBackground[i] = Add<Image>(wopr.woprContainer, "wopr_tile" + i, i - 4f);
			// The solve animator sits on the tile background's object, while the cycle animator
			// has an object of its own.
			wopr.solveAnimators[i] = wopr.tileBackground[i].gameObject.AddComponent<Animator>();
			wopr.tiles[i] = Text(wopr.tileBackground[i].gameObject, "wopr_letter" + i);
		}
		return wopr;
	}
}
