using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Game-wide state: difficulty adjustments read by the levels, the done flag, pause and scene
/// loading.
/// </summary>
public class GameController
{
	public static int maxEnemyAdjustment;
	public static int scrambleAdjustment;
	public static float noiseLow;
	public static float noiseHigh;
	public static float thinkAdjustLow;
	public static float thinkAdjustHigh;

	// Created on first use of the class, so the static settings above are set from the profile
	// before any level reads them.
	private static GameController instance = new GameController();

	private bool done;

	private GameController()
	{
		UpdateDifficultySettings((GameDifficulty)PlayerProfile.GetInstance().Difficulty);
	}

	public static GameController GetInstance()
	{
		return instance;
	}

	public void UpdateDifficultySettings(GameDifficulty difficulty)
	{
		switch(difficulty)
		{
		case GameDifficulty.EASY:
			Apply(-2, -1, 0.9f, 1.1f, 1.2f, 1.4f);
			break;
		case GameDifficulty.HARD:
			Apply(2, 1, 1f, 1.2f, 0.8f, 0.9f);
			break;
		case GameDifficulty.INSANE:
			Apply(4, 2, 1.1f, 1.3f, 0.6f, 0.8f);
			break;
		default:
			Apply(0, 0, 0.9f, 1.1f, 1f, 1f);
			break;
		}
	}

	private void Apply(int enemies, int scramble, float low, float high, float thinkLow, float thinkHigh)
	{
		maxEnemyAdjustment = enemies;
		scrambleAdjustment = scramble;
		noiseLow = low;
		noiseHigh = high;
		thinkAdjustLow = thinkLow;
		thinkAdjustHigh = thinkHigh;
	}

	public void SetDone()
	{
		done = true;
	}

	public bool IsDone()
	{
		return done;
	}

	public void ResetDone()
	{
		done = false;
	}

	public void ResumeGame()
	{
		Time.timeScale = 1;
	}

	public void LoadLevel(string scene)
	{
		SceneManager.LoadScene(scene);
	}

	public void LoadNextStoryLevel()
	{
		// the tutorial sets the profile's difficulty without the settings screen, so it is applied here
		UpdateDifficultySettings((GameDifficulty)PlayerProfile.GetInstance().Difficulty);
		LoadMapLevel(PlayerProfile.GetInstance().CurrentLevel + 1);
	}

	public void LoadMapLevel(int index)
	{
		PlayerProfile.GetInstance().CurrentLevel = index;
		LoadLevel(GameMap.GetInstance().GetSceneName(index));
	}
}
