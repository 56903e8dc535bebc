using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's settings and progress, kept in PlayerPrefs. ScoreMatrix holds one record per map
/// index reached, stored as "type,level,score,badges" entries joined by ';'.
/// </summary>
public class PlayerProfile
{
	private const string SPAWN_UPGRADE = "Spawn";

	private static PlayerProfile instance;

	private bool scoreSubmitted;

	public short Difficulty { get; set; }
	public bool MusicOn { get; set; }
	public bool SfxOn { get; set; }
	public int BombCounter { get; set; }
	public int SurvivalScore { get; private set; }
	public int CurrentLevel { get; set; }
	public List<LevelRecord> ScoreMatrix { get; private set; }
	// keyed by UpgradeInstance.UpgradeCategory, plus "Spawn" once the extra spawn point is reached
	public Hashtable WeaponUpgrades { get; private set; }
	// survival plays with every upgrade on the map
	public Hashtable WeaponUpgradesSurvival { get; private set; }

	private PlayerProfile()
	{
		Difficulty = (short)PlayerPrefs.GetInt("Difficulty", 1);
		MusicOn = PlayerPrefs.GetInt("MusicOn", 1) == 1;
		SfxOn = PlayerPrefs.GetInt("SfxOn", 1) == 1;
		BombCounter = PlayerPrefs.GetInt("BombCounter", 0);
		scoreSubmitted = PlayerPrefs.GetInt("ScoreSubmitted", 0) == 1;
		SurvivalScore = PlayerPrefs.GetInt("SurvivalScore", 0);
		CurrentLevel = PlayerPrefs.GetInt("CurrentLevel", 0);

		ScoreMatrix = new List<LevelRecord>();
		string matrix = PlayerPrefs.GetString("ScoreMatrix", "");
		if(matrix.Length > 0)
		{
			foreach(string entry in matrix.Split(';'))
			{
				string[] f = entry.Split(',');
				AddRecord((LevelRecord.LevelType)int.Parse(f[0]), int.Parse(f[1]), int.Parse(f[2]), int.Parse(f[3]));
			}
		}

		WeaponUpgrades = CollectUpgrades(HighestLevel);
		WeaponUpgradesSurvival = CollectUpgrades(GameMap.GetInstance().GetMaxLevel() + 1);
	}

	public static PlayerProfile GetInstance()
	{
		if(instance == null)
		{
			instance = new PlayerProfile();
		}
		return instance;
	}

	public bool ScoreSubmitted
	{
		get { return scoreSubmitted; }
		set
		{
			scoreSubmitted = value;
			PlayerPrefs.SetInt("ScoreSubmitted", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	public int TotalScore
	{
		get
		{
			int total = 0;
			foreach(LevelRecord r in ScoreMatrix)
			{
				total += r.score;
			}
			return total;
		}
	}

	// completed STANDARD and BOSS levels
	public int Points
	{
		get { return ScoreMatrix.FindAll(r => r.type == LevelRecord.LevelType.STANDARD || r.type == LevelRecord.LevelType.BOSS).Count; }
	}

	// the first map index not yet reached
	public int HighestLevel
	{
		get { return ScoreMatrix.Count; }
	}

	public int MaxSpawnsSurvival
	{
		get { return 5; }
	}

	public int GetMaxSpawns()
	{
		return WeaponUpgrades.ContainsKey(SPAWN_UPGRADE) ? 5 : 4;
	}

	public WordDifficulty GetWordDifficulty()
	{
		return (WordDifficulty)Difficulty;
	}

	public LevelRecord GetPreviousBest()
	{
		return CurrentLevel < ScoreMatrix.Count ? ScoreMatrix[CurrentLevel] : new LevelRecord();
	}

	/// <summary>
	/// Keeps the best score and badges of a level already reached. A newly reached entry is appended
	/// together with the upgrades that follow it on the map: finishing an entry grants them.
	/// </summary>
	public void SaveLevelRecord(LevelRecord.LevelType type, int level, int score, int badges)
	{
		GameMap map = GameMap.GetInstance();
		int index = map.GetIndex(type, level);
		int total = TotalScore;

		if(index < ScoreMatrix.Count)
		{
			LevelRecord record = ScoreMatrix[index];
			record.score = System.Math.Max(record.score, score);
			record.corrections = System.Math.Max(record.corrections, badges);
		}
		else if(index == ScoreMatrix.Count)
		{
			AddRecord(map.GetLevel(index).type, level, score, badges);
			while(HighestLevel <= map.GetMaxLevel() && map.GetLevel(HighestLevel).type == LevelRecord.LevelType.UPGRADE)
			{
				AddRecord(LevelRecord.LevelType.UPGRADE, map.GetLevel(HighestLevel).level, 0, 0);
			}
			WeaponUpgrades = CollectUpgrades(HighestLevel);
		}

		if(TotalScore != total)
		{
			ScoreSubmitted = false;
		}
	}

	public void SaveSurvivalScore(int score)
	{
		SurvivalScore = score;
		PlayerPrefs.SetInt("SurvivalScore", score);
		// a new best has not been reported to the leaderboard yet
		ScoreSubmitted = false;
	}

	public void UpdateFoamBomb()
	{
		PlayerPrefs.SetInt("BombCounter", BombCounter);
		PlayerPrefs.Save();
	}

	public void SavePreferences()
	{
		PlayerPrefs.SetInt("Difficulty", Difficulty);
		PlayerPrefs.SetInt("MusicOn", MusicOn ? 1 : 0);
		PlayerPrefs.SetInt("SfxOn", SfxOn ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void Save()
	{
		PlayerPrefs.SetString("ScoreMatrix", string.Join(";", ScoreMatrix.ConvertAll(r => (int)r.type + "," + r.level + "," + r.score + "," + r.corrections).ToArray()));
		PlayerPrefs.SetInt("CurrentLevel", CurrentLevel);
		PlayerPrefs.SetInt("BombCounter", BombCounter);
		SavePreferences();
	}

	private void AddRecord(LevelRecord.LevelType type, int level, int score, int corrections)
	{
		LevelRecord record = new LevelRecord();
		record.type = type;
		record.level = level;
		record.index = ScoreMatrix.Count;
		record.score = score;
		record.corrections = corrections;
		ScoreMatrix.Add(record);
	}

	// The highest tier per category among the first count map entries: tiers rise along the map.
	private Hashtable CollectUpgrades(int count)
	{
		GameMap map = GameMap.GetInstance();
		Hashtable table = new Hashtable();
		for(int i = 0; i < count; i++)
		{
			string category = map.GetUpgradeCategory(i);
			if(category == SPAWN_UPGRADE)
			{
				table[category] = map.GetUpgrade(i);
			}
			else if(category != null)
			{
				table[System.Enum.Parse(typeof(UpgradeInstance.UpgradeCategory), category)] = map.GetUpgrade(i);
			}
		}
		return table;
	}
}
