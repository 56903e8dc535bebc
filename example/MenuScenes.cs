using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

/// <summary>The story and level select scenes, and the settings objects of the level scenes.</summary>
public static partial class Scenes
{
	/// <summary>A chapter page: title view at the game camera, the text at the success camera; btn_confirm leads to the level select.</summary>
	static void Story()
	{
		Menu();
		StoryTemplateController s = Add<StoryTemplateController>(null, "Story");
		GameObject g = s.gameObject;
		g.AddComponent<StoryNav>();
		s.mainImage = Add<Image>(g, "background");
		s.addedTile = Add<Image>(g, "addedTile");
		s.tile = Text(g, "tile");
		s.chapterTitle = Text(g, "txt_title");
		s.chapterSubTitle = Text(g, "txt_subtitle");
		s.newUpgrade = Text(g, "txt_upgrade");
		s.newUpgradeDesc = Text(g, "txt_upgrade_desc");
		s.chapterText = Text(Add<ScrollRect>(g, "Scrollview", 20f, 0f).gameObject, "txt_story");
		s.backgrounds = Blank(12, "story");
		s.addtiles = Enumerable.Range(0, 12).Select(i => i < 6).ToArray();
		Add<Button>(g, "btn_confirm").gameObject.AddComponent<LevelSelect>();
	}

	/// <summary>The strip of map entries, the survival panel, the story total and the settings.</summary>
	static void LevelSelect()
	{
		GameObject hub = Menu();
		LevelSelectController c = Add<LevelSelectController>(null, "LevelSelectController");
		c.scrollController = Add<ScrollRect>(null, "Scrollview");
		c.scrollContents = Add<HorizontalLayoutGroup>(c.scrollController.gameObject, "Contents");
		c.chapter = Entry<StoryItem>("Chapter", i => { i.chapterImage = Add<Image>(i.gameObject, "image"); i.chapterNo = Text(i.gameObject, "chapterNo"); i.chapterText = Text(i.gameObject, "chapterText"); });
		c.tutorial = Entry<LevelSelectItem>("Tutorial", i => { });
		c.current = Entry<CurrentLevelItem>("Current", Numbered);
		c.completed = Entry<CompletedItem>("Completed", i =>
		{
			Numbered(i);
			i.score = Text(i.gameObject, "score");
			i.flawlessBadge = Add<SpriteRenderer>(i.gameObject, "flawless");
			i.insaneBadge = Add<SpriteRenderer>(i.gameObject, "insane");
		});
		c.upgrade = Entry<UpgradeItem>("Upgrade", i =>
		{
			i.weaponIcon = Add<Image>(i.gameObject, "weaponIcon");
			i.upgradeLevel = Add<Image>(i.gameObject, "tier");
			i.fluff = Text(i.gameObject, "fluff");
			i.description = Text(i.gameObject, "description");
		});
		c.bossSprite = new Sprite("boss");
		c.timerSprite = new Sprite("timer");
		c.lockImage = new Sprite("lock");
		c.chapters = Blank(12, "chapter");
		c.weaponIcons = Blank(5, "weapon");
		c.weaponLevels = Blank(4, "tier");
		c.chapterTexts = Lines(12, "Chapter text");
		c.weaponFluffs = Lines(16, "Fluff");
		c.weaponDescriptions = Lines(16, "Upgrade");
		GameObject survival = Obj("SurvivalPanel", null, 0f, -3f);
		survival.AddComponent<SurvivalUIControl>();
		c.survivalIcon = Add<Image>(survival, "img_survival");
		c.survivalButton = Add<Button>(survival, "btn_survival");
		c.survivalButton.gameObject.AddComponent<SurvivalSelect>();
		(c.survivalText = Text(survival, "txt_survival")).text = "SURVIVAL";
		(c.survivalMode = Text(survival, "txt_survival_mode")).text = "MODE";
		c.survivalScore = Text(survival, "txt_survival_score");
		c.storyScore = Text(null, "txt_story_score", 0f, 4f);
		Settings(hub);
	}

	/// <summary>Music, sound and difficulty toggles, cancel and confirm, and the quit dialog ConfirmReset opens.</summary>
	static void Settings(GameObject hub)
	{
		// the hub's settings button opens the panel (GUIManager.OpenSettings)
		hub.AddComponent<Button>();
		GameObject panel = Obj("Settings", hub, 0f, GameConstants.CAMERA_SETTINGS_POSITION.y);
		GameObject toggles = Obj("SettingsToggles", panel);
		MusicSettingToggle music = Add<MusicSettingToggle>(toggles, "MusicToggle", 0f, 2f);
		music.animator = Knob(music.gameObject);
		SoundSettingToggle sound = Add<SoundSettingToggle>(toggles, "SoundToggle", 0f, 1f);
		sound.animator = Knob(sound.gameObject);
		DifficultyToggle difficulty = Add<DifficultyToggle>(toggles, "DifficultyToggle");
		FlexibleAnimator selector = Add<FlexibleAnimator>(difficulty.gameObject, "selector");
		selector.target = selector.transform;
		selector.speed = 4f;
		// one stop per difficulty, and the first again so the carousel wraps to it
		selector.path = new[] { -1.5f, -0.5f, 0.5f, 1.5f, -1.5f }.Select(x => new Vector3(x, 0f, 0f)).ToArray();
		difficulty.animator = selector;
		foreach(SettingsCancelButton b in new[] { Add<SettingsCancelButton>(panel, "btn_settings_cancel", -1f, -2f), Add<SettingsConfirmButton>(panel, "btn_settings_confirm", 1f, -2f) })
		{
			b.music = music;
			b.sound = sound;
			b.difficulty = difficulty;
		}
		ConfirmReset reset = Add<ConfirmReset>(panel, "btn_reset", 0f, -3f);
		reset.carousel = toggles;
		reset.confirmDialog = Slide(Obj("ConfirmDialog", panel, 0f, -10f), new Vector3(0f, -10f, 0f), Vector3.zero, 20f);
		Add<Button>(reset.confirmDialog.gameObject, "btn_quit").gameObject.AddComponent<QuitLevel>();
	}

	/// <summary>What the menu scenes share: camera and audio, the overlay holder and an empty hub.</summary>
	static GameObject Menu()
	{
		Common();
		Obj("Overlays", null, 0f, 0f, "GameController");
		GameObject hub = Obj("GUIManager");
		hub.AddComponent<GUIManager>();
		return hub;
	}

	/// <summary>A level select entry prefab: the item on the root, its parts as children.</summary>
	static GameObject Entry<T>(string name, Action<T> parts) where T : LevelSelectItem
	{
		string path = "Prefabs/LevelSelect/" + name;
		EngineHost.RegisterPrefab(path, () =>
		{
			T item = new GameObject(name).AddComponent<T>();
			parts(item);
			return item.gameObject;
		});
		return (GameObject)Resources.Load(path);
	}

	static void Numbered(CurrentLevelItem i)
	{
		i.levelText = Text(i.gameObject, "levelText");
		i.specialBadge = Add<Image>(i.gameObject, "badge");
	}

	static string[] Lines(int n, string text) => Enumerable.Range(1, n).Select(i => text + " " + i).ToArray();

	// a switch knob: at start when on, at the active position when off
	static SimpleAnimator Knob(GameObject toggle) =>
		Slide(Obj("knob", toggle, 0.5f, 0f), new Vector3(0.5f, 0f, 0f), new Vector3(-0.5f, 0f, 0f), 4f);

	static SimpleAnimator Slide(GameObject g, Vector3 start, Vector3 active, float speed)
	{
		SimpleAnimator a = g.AddComponent<SimpleAnimator>();
		a.target = g.transform;
		a.start = a.finish = start;
		a.activePosition = active;
		a.speed = speed;
		return a;
	}
}
