/*
 * Registers each scene builder by name and maps command-line words to scene names. It builds the
 * level scene: a GameLevel with its word length, spawn waves and elite filters, wrapped in the
 * shared hud. The hud lays out the field, barrier, letter grid, weapon button, foam bomb, result
 * overlays and settings around a GUIManager. Common adds the camera, audio director and sprite
 * cache, and the menu and leaderboard builders of the same partial class call it too.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>
/// The scenes: the objects the scripts find by name and tag, each with the components asked of
/// it, and the level objects with the values a scene sets. Art is blank.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		Prefabs.Register();
		EngineHost.RegisterScene("Story", Story);
		EngineHost.RegisterScene("LevelSelect", LevelSelect);
		EngineHost.RegisterScene("Tutorial", Tutorial);
		// Levels 2 to 50 each get a Level, Boss and Phased scene. Copying n into level gives each
		// lambda its own value instead of the shared loop variable.
		for(int n = 2; n <= 50; n++)
		{
			int level = n;
			EngineHost.RegisterScene("Level" + n, () => Level(level));
			EngineHost.RegisterScene("Boss" + n, () => Boss(level));
			EngineHost.RegisterScene("Phased" + n, () => Phased(level));
		}
		EngineHost.RegisterScene("Survival", Survival);
		EngineHost.RegisterScene("Leaderboard", Leaderboard);
		EngineHost.RegisterScene("AndroidLeaderboard", AndroidLeaderboard);
	}

	/// <summary>The scene the command line asks for, e.g. "level 2" -> Level2.</summary>
	public static string SceneFor(string[] args)
	{
		if(args.Length == 0) return null;
		string kind = args[0].ToLowerInvariant();
		string n = args.Length > 1 ? args[1] : "";
		switch(kind)
		{
			// Only "level 1" maps to Tutorial. Other number text is appended unchecked, so "level
			// 7" gives Level7 and "boss" alone gives Boss.
			case "level": return n == "1" ? "Tutorial" : "Level" + n;
			case "boss": return "Boss" + n;
			case "phased": return "Phased" + n;
			case "tutorial": return "Tutorial";
			case "survival": return "Survival";
			case "levelselect": return "LevelSelect";
			case "story": return "Story";
			case "leaderboard": return "Leaderboard";
			case "androidleaderboard": return "AndroidLeaderboard";
		}
		return null;
	}

	// --- the level scene -----------------------------------------------------------------------

	static readonly string[] Kinds = { "d", "b", "s", "t", "o" };

	/// <summary>Waves by level: drones first, then beasts, spitters, twins and blobs join in.</summary>
	public static string[] Waves(int level)
	{
		// The number of kinds grows by one every 8 levels, up to 5, and the wave count grows by
		// one every 10 levels, from 2. Wave w has 3+w entries, every third one a non-drone picked
		// by rotating over the unlocked kinds, and is stamped @1+12w. For example, level 10 gives
		// [d,d,b]@1, [d,d,b,d]@13 and [d,d,b,d,d]@25.
		int kinds = Math.Min(5, 1 + level / 8);
		return Enumerable.Range(0, 2 + level / 10).Select(w => "[" + string.Join(",", Enumerable.Range(0, 3 + w)
			.Select(i => i % 3 == 2 && kinds > 1 ? Kinds[1 + (w + i) % (kinds - 1)] : "d")) + "]@" + (1 + w * 12)).ToArray();
	}

	static void Level(int n)
	{
		GameObject levelObject = Obj("GameLevel");
		GameLevel level = levelObject.AddComponent<GameLevel>();
		level.level = n;
		// Word length starts at 4 and grows by one every 8 levels, capped at 9, the grid's count
		// of tiles and slots. For example, level 10 gives 5 and levels 42 to 50 give 9.
		level.wordLength = Math.Min(9, 4 + (n - 2) / 8);
		level.variableLengthLimit = level.wordLength;
		level.maxEnemies = 8;
		SpawnController waves = levelObject.AddComponent<SpawnController>();
		waves.waves = Waves(n);
		waves.phaseDelay = 2f;
		// From level 12 the drones come elite, and from level 30 every kind does.
		for(int k = 0; k < 5 && n >= 12; k++)
		{
			// Below level 12 no filter is added. From 12 to 29 the loop stops after k 0, and from
			// 30 it adds five filters, for MoldieType casts 0 to 4.
			if(k > 0 && n < 30) break;
			MoldieFilter elite = levelObject.AddComponent<MoldieFilter>();
			elite.appliesTo = (MoldieType)k;
			elite.elite = true;
			elite.hitPoints = 5f;
			elite.specialAttackFrequency = 40f;
			elite.specialModifier = 3f;
		}
		// Pools are calculated only after the waves and all filters are attached.
		waves.CalculatePools();
		Hud(level);
	}

	/// <summary>What every fighting scene holds around its level object: the hub and its parts.</summary>
	public static GUIManager Hud(GameLevel level, bool tutorial = false)
	{
		Common();
		GameObject hub = Obj("GUIManager");
		GUIManager gui = hub.AddComponent<GUIManager>();
		gui.gameLevel = level;
		foreach(string kind in new[] { "drone", "beast", "spitter", "twin", "blob" })
		{
			// GUIManager fields such as droneSprites and droneBurnedSprites are set by reflection.
			// Renaming one makes GetField return null and the SetValue call throw.
			typeof(GUIManager).GetField(kind + "Sprites").SetValue(gui, Blank(40, kind));
			typeof(GUIManager).GetField(kind + "BurnedSprites").SetValue(gui, Blank(40, kind + "_burned"));
		}
		gui.barrierSprites = Blank(11, "barrier");
		// Loads the path under which Prefabs.Register, called first by Register, registered the
		// TwinStatic builder.
		gui.twinStaticPrefab = (GameObject)Resources.Load("Prefabs/GUI/TwinStatic");
		gui.mascot = Add<Animator>(hub, "Ernesto");
		gui.score = Add<Score>(hub, "Score");
		gui.scoreText = Text(hub, "txt_score");
		gui.moldieCountText = Text(hub, "txt_moldies");
		gui.moldieCounter = Add<MoldieCounter>(hub, "MoldieCounter");
		gui.moldieCounter.counterOverlay = Add<SpriteRenderer>(gui.moldieCounter.gameObject, "counterOverlay");
		Add<TextMesh>(hub, "LevelNumber");
		Add<CheatLevel>(hub, "Cheat");

		// the field
		Add<SpriteRenderer>(null, "SpawnPoint", -9f, -1f, "SpawnPoint");
		Box(Obj("MoldieVisiblePoint", null, -6f, 0f), 0.2f, 10f);
		Box(Obj("Floor", null, 0f, -4.6f), 30f, 0.2f);
		Add<TargetingComputer>(null, "TargetingComputer", 0f, 0f, "TargetingComputer");
		gui.barrier = Barrier();
		// Six spawns form two columns, at x 5 and 6.5, in rows at y 2, 0.5 and -1. For example,
		// index 3 sits at 6.5, 0.5.
		for(int i = 0; i < 6; i++) Add<WeaponSpawn>(null, "WeaponSpawn_" + i, 5f + (i % 2) * 1.5f, 2f - (i / 2) * 1.5f);
		// Five queue slots step down 0.6 from y 3. Program.Show reads them by these exact names.
		for(int i = 0; i < 5; i++) Add<SpriteRenderer>(hub, "weaponQueue_" + i, 7.5f, 3f - i * 0.6f);

		// the word game
		gui.letterGrid = Grid();
		// The tutorial flag only changes the button's component type; both types get the same
		// display and sprites.
		gui.weaponButton = tutorial ? WeaponButton<TutorialWeaponButton>() : WeaponButton<WeaponClickAction>();
		gui.weaponGUI = gui.weaponButton.gameObject;

		// the foam bomb
		FoamBombController foam = Add<FoamBombController>(null, "FoamBomb");
		GameObject holder = Obj("FoamBombHolder", hub);
		FoamBombFire fire = Add<FoamBombFire>(holder, "FoamBombButton", 0f, 0f, "ComboIndicator");
		fire.controller = foam;
		fire.sfxPlayer = Audio(fire.gameObject);
		fire.fireClip = Clip("foam");
		fire.bloomAnimator = fire.gameObject.AddComponent<Animator>();
		fire.foamBombButton = fire.gameObject.AddComponent<Button>();
		fire.foamBombButton.interactable = false;
		fire.activeImage = Add<Image>(fire.gameObject, "active");
		fire.increment = Add<Image>(fire.gameObject, "increment");
		gui.foamBombButton = fire;

		// Settings also adds a Button to the hub and hangs the settings panel under it.
		Overlays(gui);
		Settings(hub);
		return gui;
	}

	/// <summary>Camera, audio and sprites every scene has.</summary>
	static void Common()
	{
		GameObject camera = Obj("Main Camera", null, 0f, 0f, "MainCamera");
		// The game camera position replaces the zero position Obj set.
		camera.transform.position = GameConstants.CAMERA_GAME_POSITION;
		camera.AddComponent<Camera>();
		AudioDirector audio = Obj("AudioDirector").AddComponent<AudioDirector>();
		audio.musicPlayer = Audio(audio.gameObject);
		audio.guiPlayer = Audio(audio.gameObject);
		audio.tracks = new[] { Clip("track0"), Clip("track1"), Clip("track2") };
		audio.bossTrack = Clip("boss"); audio.gameOverTrack = Clip("gameover"); audio.successTrack = Clip("success"); audio.mainTrack = Clip("main");
		audio.guiClips = new[] { Clip("confirm"), Clip("cancel") };
		SpriteCache sprites = Obj("SpriteCache").AddComponent<SpriteCache>();
		sprites.LetterTiles = Blank(10, "tile");
		sprites.Triggers = Blank(4, "trigger");
	}

	static Barrier Barrier()
	{
		GameObject g = Obj("barrier", null, 4f, 0f, "Barrier");
		Box(g, 0.5f, 10f);
		Barrier b = g.AddComponent<Barrier>();
		foreach(string ps in new[] { "ps_drone_hit", "ps_beast_hit", "ps_spitter_hit", "ps_twin_hit" }) Particles(g, ps);
		b.barrierSfx = Audio(g);
		b.hitSfx = new[] { Clip("hit0"), Clip("hit1"), Clip("hit2"), Clip("hit3") };
		b.breakSfx = Clip("break"); b.warnSfx = Clip("warn");
		b.gameOverAnimator = Add<Animator>(g, "barrierBreak");
		b.warningIndicator = Add<Animator>(g, "warning");
		b.barrierIcon = Add<SpriteRenderer>(g, "icon");
		b.healthOverlay = Add<SpriteRenderer>(g, "healthOverlay");
		b.visibleDamage = Add<SpriteRenderer>(g, "damage");
		b.reflectIcon = new Sprite("reflect");
		b.electrified = Particles(g, "electrified");
		return b;
	}

	/// <summary>The letter grid: nine tiles in the selection row, nine slots in the word area above.</summary>
	static LetterGrid Grid()
	{
		GameObject g = Obj("LetterGrid", null, 0f, 0f, "LetterGrid");
		LetterGrid grid = g.AddComponent<LetterGrid>();
		g.AddComponent<SelectionZoneController>();
		g.AddComponent<WordZoneController>();
		grid.tileSpacing = 1f;
		// Slots sit at y -2.2 and tiles at y -3.6, both at x -4 to 4 in steps of 1, so tile i lies
		// directly below slot i.
		grid.wordSlots = new Transform[9];
		for(int i = 0; i < 9; i++)
		{
			grid.wordSlots[i] = Obj("slot" + i, g, (i - 4) * 1f, -2.2f).transform;
			LetterTile tile = Add<LetterTile>(g, "tile" + i, (i - 4) * 1f, -3.6f);
			tile.background = tile.gameObject.AddComponent<SpriteRenderer>();
			tile.background.size = new Vector2(0.9f, 0.9f);
			tile.ticked = Add<SpriteRenderer>(tile.gameObject, "ticked");
			tile.display = Add<TextMesh>(tile.gameObject, "tileLetter");
			tile.display.gameObject.AddComponent<Renderer>();
			Add<Animator>(tile.gameObject, "interference");
		}
		return grid;
	}

	static T WeaponButton<T>() where T : WeaponClickAction
	{
		GameObject g = Obj("WeaponButton", null, 6f, -3.6f, "weaponStrength");
		T button = g.AddComponent<T>();
		button.display = g.AddComponent<SpriteRenderer>();
		button.display.enabled = false;
		button.weaponSprites = Blank(7, "weapon");
		button.wordSprite = new Sprite("word");
		button.disabledSprite = new Sprite("disabled");
		return button;
	}

	/// <summary>The success and fail screens, off until shown, under the overlay the levels move.</summary>
	static void Overlays(GUIManager gui)
	{
		// This is a second object named Overlays with the GameController tag; Menu creates the
		// same pair for the menu scenes.
		GameObject overlay = Obj("Overlays", null, 0f, 0f, "GameController");
		// Success sits at x 20 and fail at x 40 within the overlay. Both start inactive, so their
		// texts stay out of Program.Show until activated.
		GameObject success = Obj("LevSuc_game", overlay, 20f, 0f);
		success.AddComponent<Animator>();
		foreach(string t in new[] { "dtxt_dictionarybonus", "dtxt_score", "dtxt_chain", "dtxt_corrections", "dtxt_ernesto", "dtxt_protip", "dtxt_time",
			"dtxt_insanebonus", "dtxt_flawless", "txt_previousflawless", "dtxt_newbest", "dtxt_level", "dtxt_chainbonus", "dtxt_bossGrade", "dtxt_bossScore" })
			Text(success, t);
		// dtxt_bestscore and txt_bonusearned start fully transparent, with a CanvasGroup alpha of
		// 0.
		Text(success, "dtxt_bestscore").gameObject.AddComponent<CanvasGroup>().alpha = 0f;
		Add<CanvasGroup>(success, "txt_bonusearned").alpha = 0f;
		success.SetActive(false);
		gui.successOverlay = success;

		GameObject fail = Obj("LevFail_game", overlay, 40f, 0f);
		fail.AddComponent<Animator>();
		foreach(string t in new[] { "dtxt_killerword", "dtxt_level_fail", "dtxt_words", "dtxt_moldies", "dtxt_protip_fail", "dtxt_time_fail", "txt_killer",
			"txt_moldiesremaining", "txt_wordsplayed", "dtxt_phases", "txt_previousbest", "dtxt_best", "dtxt_score", "dtxt_chain", "dtxt_time", "dtxt_wave",
			"dtxt_drone", "dtxt_beast", "dtxt_spitter", "dtxt_glitch", "dtxt_blob", "dtxt_killedtotal", "dtxt_newbest" })
			Text(fail, t);
		string[] spots = { "drone", "beast", "spitter", "twin", "blob", "mac", "txt_drone", "txt_beast", "txt_spitter", "txt_glitch", "txt_blob", "txt_mac" };
		// Twelve spots form two rows of six, at x -5 to 5 in steps of 2. The first six sit at y 1
		// and their txt_ labels at y 2.
		for(int i = 0; i < spots.Length; i++) Obj(spots[i], fail, (i % 6) * 2f - 5f, i < 6 ? 1f : 2f);
		fail.SetActive(false);
		gui.failOverlay = fail;
	}
}
