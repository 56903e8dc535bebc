/*
 * Builds the tutorial scene in code: a GameLevel object carrying xpTutorialLevel is wired to the
 * HUD that Hud returns. Each panel the tutorial shows and hides then gets a SimpleAnimator from
 * Slide, whose callback is that level. The narration box receives the tutorial lines, and thirteen
 * arrow anchors are placed from ArrowAt for the level's arrow overlay. Tutorial and Slide share no
 * state beyond the two static tables.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The tutorial scene: the fighting HUD with the level script's intro, narration, arrow and difficulty choice.</summary>
public static partial class Scenes
{
	static readonly string[] TutorialLines = {
		"The moldies are coming for the lab! Spell words to raise weapons and stop them.",
		"Here comes a drone. It waits where you can see it... for now.",
		"These are your letters. Tap them to spell a word.",
		"Tap the letters as they light up to spell WON.",
		"A word raises a weapon. Tap the weapon button to send it out.",
		"Drone down! Every word you play sends out a weapon.",
		"Longer words raise stronger weapons.",
		"Letters come back after a word. Tap R to start ROW.",
		"Good. Now finish the word.",
		"Each weapon you raise also charges the foam bomb.",
		"When the foam loader is full, tap it to foam every moldie on the field.",
		"Made a mistake? Tap a letter in your word to send it back.",
		"Or drag the letters to rearrange them.",
		"Corrections cost you the flawless badge.",
		"Moldies that reach the barrier damage it. If it breaks, the level is lost.",
		"That's it! Choose how hard the moldies fight back."
	};

	// where the arrow points in each step: intro continue, narration continue, drone, score, counter, queue, tiles, button, foam, barrier
	static readonly float[] ArrowAt = { 0f, -1f, 3f, 1f, -6f, -1f, 0f, 0f, 0f, 4f, -7f, 4f, 7.5f, 3f, 0f, -3.6f, 0f, 0f, 6f, -3.6f, 0f, 2f, 0f, -1f, 4f, 0f };

	static void Tutorial()
	{
		xpTutorialLevel level = Obj("GameLevel").AddComponent<xpTutorialLevel>();
		level.level = -1;
		GUIManager gui = Hud(level, true);
		level.barrier = gui.barrier;
		// Marking the barrier as tutorial makes GUIManager.Start skip Barrier.Ready, so the
		// barrier is not readied when the scene starts.
		gui.barrier.tutorial = true;
		level.barrierHealthSR = gui.barrier.healthOverlay;
		level.score = gui.scoreText;
		level.foamLoad = gui.foamBombButton.bloomAnimator;
		level.foamFireButton = gui.foamBombButton.gameObject.AddComponent<Image>();
		level.dndAnimator = Add<Animator>(null, "DragAndDrop", 0f, -2.5f);

		// Each Slide call moves the object to its entry height at once; here the intro sits at y
		// 12, rests at y 0 and leaves to y -12.
		level.introPhase = Slide(level, Obj("IntroPhase"), 0f, 12f, -12f);
		Text(level.introPhase.gameObject, "txt_intro").text = "Welcome to the lab, recruit!";
		// Only the skip button's GameObject is kept, not its animator, though that animator still
		// reports to the level.
		level.skipButton = Slide(level, Obj("Skip"), 7.5f, 12f, 12f).gameObject;
		level.difficultySelect = Slide(level, Obj("DifficultySelect"), 0f, -12f, -12f);
		Text(level.difficultySelect.gameObject, "btn_easy").text = "EASY";
		Text(level.difficultySelect.gameObject, "btn_normal").text = "NORMAL";
		// The HUD's letter grid is moved to y -3 here and gets an animator resting at y 0.
		level.letterTiles = Slide(level, gui.letterGrid.gameObject, 0f, -3f, -3f);

		// The narration box is a child of this container at (0, 2.5), so the Slide call below
		// positions the box relative to it, starting 12 above the container.
		GameObject container = Obj("NarrationContainer", null, 0f, 2.5f);
		level.narrationContainer = container.AddComponent<RectTransform>();
		GameObject box = Obj("Narration", container);
		UINarrationPhase narration = box.AddComponent<UINarrationPhase>();
		narration.narration = TutorialLines;
		narration.textOnlyPhases = new[] { 3, 4, 7 };
		narration.narrationContainer = box.AddComponent<Canvas>();
		narration.narrationText = Text(box, "txt_narration");
		narration.continueButton = Add<CanvasGroup>(box, "btn_continue");
		level.narration = narration;
		// The animator is not stored; it still calls back to the level through the callback Slide
		// sets.
		Slide(level, box, 0f, 12f, 12f);

		level.arrowOverlay = Add<SpriteRenderer>(null, "Arrow");
		// Thirteen sprites match the thirteen anchors, one for each pair in ArrowAt.
		level.overlaySprites = Blank(13, "arrow");
		level.overlayPositions = new Transform[13];
		// Anchor i takes x from ArrowAt[2i] and y from ArrowAt[2i+1]; for i = 6 that is (0, -3.6),
		// so ArrowAt must hold 26 values.
		for(int i = 0; i < 13; i++) level.overlayPositions[i] = Obj("arrow_" + i, null, ArrowAt[2 * i], ArrowAt[2 * i + 1]).transform;
	}

	/// <summary>A mover for a part the tutorial brings on and off: from y0 up or down to its place, and out to y1.</summary>
	static SimpleAnimator Slide(xpTutorialLevel level, GameObject g, float x, float y0, float y1)
	{
		SimpleAnimator a = g.AddComponent<SimpleAnimator>();
		a.target = g.transform;
		a.callback = level;
		a.activePosition = new Vector3(x, 0f, 0f);
		// The chained assignment moves the object to its entry point and makes the same vector the
		// start, so it begins away from activePosition's y of 0.
		a.start = g.transform.localPosition = new Vector3(x, y0, 0f);
		a.finish = new Vector3(x, y1, 0f);
		a.speed = 30f;
		return a;
	}
}
