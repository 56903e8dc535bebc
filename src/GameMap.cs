using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The story's level map, loaded from Resources/GameMap: one entry per line in map-index order,
/// "TYPE level", and for upgrades "UPGRADE n Category active ammo power speed targeting reflection
/// strength" (Category is an UpgradeCategory name or Spawn).
/// </summary>
public class GameMap
{
	private static GameMap instance;

	private List<LevelRecord> levels = new List<LevelRecord>();
	private List<string> upgradeCategories = new List<string>();
	private List<PlayerUpgrade> upgrades = new List<PlayerUpgrade>();

	private GameMap()
	{
		TextAsset map = Resources.Load("GameMap") as TextAsset;
		foreach(string line in map.text.Split(new char[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			string[] f = line.Split(' ');
			LevelRecord record = new LevelRecord();
			record.type = (LevelRecord.LevelType)System.Enum.Parse(typeof(LevelRecord.LevelType), f[0]);
			record.level = int.Parse(f[1]);
			record.index = levels.Count;
			levels.Add(record);

			PlayerUpgrade upgrade = null;
			if(record.type == LevelRecord.LevelType.UPGRADE)
			{
				upgrade = new PlayerUpgrade(int.Parse(f[3]));
				upgrade.ammo = int.Parse(f[4]);
				upgrade.power = int.Parse(f[5]);
				upgrade.speed = int.Parse(f[6]);
				upgrade.targeting = int.Parse(f[7]);
				upgrade.reflection = int.Parse(f[8]);
				upgrade.strength = int.Parse(f[9]);
			}
			upgradeCategories.Add(upgrade == null ? null : f[2]);
			upgrades.Add(upgrade);
		}
	}

	public static GameMap GetInstance()
	{
		if(instance == null)
		{
			instance = new GameMap();
		}
		return instance;
	}

	public LevelRecord GetLevel(int index)
	{
		return levels[index];
	}

	public int GetMaxLevel()
	{
		return levels.Count - 1;
	}

	public LevelRecord GetThisLevel()
	{
		return levels[PlayerProfile.GetInstance().CurrentLevel];
	}

	/// <summary>
	/// Map index of an entry, or -1. STANDARD and BOSS share one numbering (BOSS n takes the place
	/// of STANDARD n), so either type finds the level; phased boss fights save as STANDARD.
	/// </summary>
	public int GetIndex(LevelRecord.LevelType type, int level)
	{
		return levels.FindIndex(r => r.level == level && Kind(r.type) == Kind(type));
	}

	private static LevelRecord.LevelType Kind(LevelRecord.LevelType type)
	{
		return type == LevelRecord.LevelType.BOSS ? LevelRecord.LevelType.STANDARD : type;
	}

	public string GetSceneName(int index)
	{
		LevelRecord r = levels[index];
		switch(r.type)
		{
		case LevelRecord.LevelType.STORY:
			return "Story";
		case LevelRecord.LevelType.BOSS:
			return "Boss" + r.level;
		case LevelRecord.LevelType.UPGRADE:
			// an upgrade is granted, not played: its entry leads back to the level select
			return "LevelSelect";
		default:
			return r.level == 1 ? "Tutorial" : "Level" + r.level;
		}
	}

	/// <summary>
	/// The upgrade's category name (an UpgradeCategory name or "Spawn"), null if the entry is not an
	/// upgrade.
	/// </summary>
	public string GetUpgradeCategory(int index)
	{
		return upgradeCategories[index];
	}

	public PlayerUpgrade GetUpgrade(int index)
	{
		return upgrades[index];
	}
}
