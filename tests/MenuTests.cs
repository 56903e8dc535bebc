/*
 * Tests the level select, the chapter story screen, the survival unlock and the in-level settings
 * and quit dialogs. Reach fakes progress by saving a record for whatever map entry sits at
 * HighestLevel, until a condition holds, so each scene opens on a known map. Entry picks one list
 * item by map index and exact type, because the item classes share LevelSelectItem. Buttons are
 * pressed through Play.Do, and the assertions read texts, badges, PlayerPrefs and the active
 * scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>Plays the map in order until done holds: score 100 + level, badges level % 4.</summary>
	static void Reach(PlayerProfile p, Func<bool> done)
	{
		// The loop has no limit, so the condition must become true. The chapter test shows
		// HighestLevel moving from 8 to 9 after one more entry is recorded.
		while(!done())
		{
			LevelRecord r = GameMap.GetInstance().GetLevel(p.HighestLevel);
			// Story entries score 0; the others score 100 + level, so standard level 5 scores 105.
			// Badges are level % 4, giving a value from 0 to 3.
			p.SaveLevelRecord(r.type, r.level, r.type == LevelRecord.LevelType.STORY ? 0 : 100 + r.level, r.level % 4);
		}
	}

	static T Entry<T>(int index) where T : LevelSelectItem =>
		UnityEngine.Object.FindObjectsOfType<T>().Single(i => i.level == index && i.GetType() == typeof(T));

	[Fact]
	public void LevelSelectShowsTheRecordAndLoadsTheChosenEntry()
	{
		Play.Scene("LevelSelect", p => Reach(p, () => p.HighestLevel == 20));
		EngineHost.Step();
		// level 2 has badges 2 (insane), 3 both, 4 none, 5 flawless
		Assert.Equal(new[] { "102 True False", "103 True True", "104 False False", "105 False True" }, new[] { 2, 4, 5, 6 }
			.Select(Entry<CompletedItem>).Select(c => c.score.text + " " + c.insaneBadge.enabled + " " + c.flawlessBadge.enabled));
		Assert.Equal("timer", Entry<CompletedItem>(19).specialBadge.sprite.name);
		// The timer entry at index 19 shows no level number.
		Assert.Equal("", Entry<CompletedItem>(19).levelText.text);
		Assert.Equal("boss", Entry<CompletedItem>(14).specialBadge.sprite.name);
		Assert.Equal("CHAPTER 3", Entry<StoryItem>(15).chapterNo.text);
		UpgradeItem upgrade = Entry<UpgradeItem>(17);
		Assert.Equal("weapon0 tier2 Fluff 4", upgrade.weaponIcon.sprite.name + " " + upgrade.upgradeLevel.sprite.name + " " + upgrade.fluff.text);
		Entry<LevelSelectItem>(1);
		// Map index 20 is the current entry, yet it is labelled level 14, because story and other
		// entries also take map indices.
		Assert.Equal("14", Entry<CurrentLevelItem>(20).levelText.text);
		// A profile whose highest level is 20 shows 21 items in all.
		Assert.Equal(21, UnityEngine.Object.FindObjectsOfType<LevelSelectItem>().Length);
		// The "#,##" format groups thousands with commas, as in "4,321".
		Assert.Equal(PlayerProfile.GetInstance().TotalScore.ToString("#,##"), Play.Text("txt_story_score"));

		Entry<CurrentLevelItem>(20).SelectLevel();
		Assert.Equal("Level14", EngineHost.ActiveScene);
		// CurrentLevel stores the map index 20, not the level number 14.
		Assert.Equal(20, PlayerProfile.GetInstance().CurrentLevel);
	}

	[Fact]
	public void SurvivalOpensAtThirtyNinePoints()
	{
		// Each count gets a fresh scene: 38 points stays locked and 39 unlocks.
		foreach(int points in new[] { 38, 39 })
		{
			Play.Scene("LevelSelect", p => { Reach(p, () => p.Points == points); p.SaveSurvivalScore(4321); });
			EngineHost.Step();
			Assert.Equal(points == 39 ? "4,321" : "Locked", Play.Text("txt_survival_score"));
			Assert.Equal(points == 39, Play.Find<LevelSelectController>().survivalButton.interactable);
			// The press is also made while locked, to show the scene then stays on LevelSelect.
			Play.Do("press btn_survival LoadSurvival");
			Assert.Equal(points == 39 ? "Survival" : "LevelSelect", EngineHost.ActiveScene);
		}
	}

	[Fact]
	public void ChapterShowsItsStoryAndIsRecordedOnlyOnce()
	{
		Play.Scene("LevelSelect", p => Reach(p, () => p.HighestLevel == 8));
		EngineHost.Step();
		Entry<StoryItem>(8).SelectLevel();
		EngineHost.Step();
		PlayerProfile profile = PlayerProfile.GetInstance();
		Assert.Equal("Chapter 2|Story text.", Play.Text("txt_title") + "|" + Play.Text("txt_story"));
		// Opening the chapter records it as a story entry at map index 8 and moves HighestLevel to
		// 9.
		Assert.Equal(LevelRecord.LevelType.STORY, profile.ScoreMatrix[8].type);
		Assert.Equal(9, profile.HighestLevel);
		Assert.EndsWith(";2,2,0,0", PlayerPrefs.GetString("ScoreMatrix"));

		GameController.GetInstance().LoadMapLevel(0);
		EngineHost.Step();
		Assert.Equal("Chapter 1", Play.Text("txt_title"));
		// Replaying chapter 1 at index 0 shows its story but leaves HighestLevel at 9.
		Assert.Equal(9, profile.HighestLevel);
		Play.Do("press btn_confirm LoadLevelSelect");
		Assert.Equal("LevelSelect", EngineHost.ActiveScene);
	}

	[Fact]
	public void SettingsPreviewAtOnceCancelRestoresConfirmSavesAndRestarts()
	{
		// Music starts off, so the preview turning it on can be observed.
		Play.Scene("Level2", p => p.MusicOn = false);
		EngineHost.Run(0.2f);
		GameLevel level = Play.Find<GameLevel>();
		PlayerProfile profile = PlayerProfile.GetInstance();
		// Both toggles are pressed and music must play at once, before any save. The half second
		// afterwards lets the selector animation finish.
		Action toggle = () =>
		{
			Play.Do("press MusicToggle Toggle");
			Play.Do("press DifficultyToggle ToggleDifficulty");
			Assert.True(AudioDirector.Instance.musicPlayer.isPlaying);
			EngineHost.Run(0.5f);
		};
		toggle();
		Play.Do("press btn_settings_cancel CancelSettings");
		Assert.False(AudioDirector.Instance.musicPlayer.isPlaying);
		Assert.Equal(1, Play.Find<DifficultyToggle>().difficulty);
		Assert.Equal(new Vector3(-0.5f, 0f, 0f), GameObject.Find("selector").transform.localPosition);
		// Cancel writes nothing: MusicOn stays false and no Difficulty key exists.
		Assert.False(profile.MusicOn || PlayerPrefs.GetInt("Difficulty", -1) != -1);
		// Unity's bool conversion of the GameLevel is still true, so cancelling left the running
		// level in place.
		Assert.True(level);

		toggle();
		Play.Do("press btn_settings_confirm SaveSettings");
		// Confirm saves music on and difficulty 2, and sets maxEnemyAdjustment to 2.
		Assert.Equal("True 2 2", profile.MusicOn + " " + PlayerPrefs.GetInt("Difficulty") + " " + GameController.maxEnemyAdjustment);
		// The old GameLevel is destroyed and a new one exists, so confirming restarted the level.
		Assert.False(level);
		Assert.True(Play.Find<GameLevel>());
	}

	[Fact]
	public void OpeningTheSettingsPausesTheLevelUntilTheyClose()
	{
		Play.Scene("Level2");
		// After 14 seconds enemies are on the field, so barrier strength and positions have moved.
		EngineHost.Run(14f);
		// Barrier strength followed by every enemy position, as one string that is easy to
		// compare.
		Func<string> field = () => Play.Find<Barrier>().strength + " " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<BaseEnemy>().Select(e => e.transform.position));
		Play.Do("press GUIManager OpenSettings");
		string paused = field();
		Play.Do("wait 5");
		Assert.Equal(paused, field());
		Assert.Equal(GameConstants.CAMERA_SETTINGS_POSITION, Camera.main.transform.position);
		Play.Do("press btn_settings_cancel CancelSettings");
		Play.Do("wait 5");
		// Only the strength, the first word, is compared: it must change once the level runs
		// again.
		Assert.NotEqual(paused.Split(' ')[0], field().Split(' ')[0]);
		Assert.Equal(GameConstants.CAMERA_GAME_POSITION, Camera.main.transform.position);
	}

	[Fact]
	public void QuitDialogOpensClosesAndLeavesForTheLevelSelect()
	{
		Play.Scene("Level2");
		EngineHost.Step();
		Play.Do("press GUIManager OpenSettings");
		Play.Do("press btn_reset ShowConfirm");
		// MusicToggle cannot be found while the quit confirmation is showing.
		Assert.Null(GameObject.Find("MusicToggle"));
		Play.Do("press btn_reset Cancel");
		Assert.NotNull(GameObject.Find("MusicToggle"));
		Play.Do("press btn_reset ShowConfirm");
		Play.Do("press btn_quit DoQuitLevel");
		Assert.Equal("LevelSelect", EngineHost.ActiveScene);
		// After leaving, the time scale is back to 1.
		Assert.Equal(1f, Time.timeScale);
	}
}
