/*
 * Plays Level2 to check weapons, scoring and damage. ReachLevel2 saves chapter one and level one
 * and points the profile at level two's map index. WinLevel2 keeps typing the current unscrambled
 * word and firing until the success screen reads LEVEL 2. Other tests set up single pieces by
 * hand: the bonus through a private method called by reflection, the weapon queue, the targeting
 * range, and rocket and laser damage on drones checked out from the pool.
 */
using System.Linq;
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;

public class WeaponTests
{
	static void ReachLevel2(PlayerProfile p)
	{
		p.SaveLevelRecord(LevelRecord.LevelType.STORY, 1, 0, 0);
		p.SaveLevelRecord(LevelRecord.LevelType.STANDARD, 1, 0, 0);
		// CurrentLevel takes a map index, so GetIndex maps standard level 2 to its entry.
		p.CurrentLevel = GameMap.GetInstance().GetIndex(LevelRecord.LevelType.STANDARD, 2);
	}

	/// <summary>Spells every word as it comes and fires it, until the success screen is filled.</summary>
	static void WinLevel2()
	{
		Play.Scene("Level2", ReachLevel2);
		EngineHost.Run(0.5f);
		Play.Until(() =>
		{
			// Types only while a weapon button and letter grid exist and the success screen is not
			// yet up.
			if(Play.Find<WeaponClickAction>() != null && Play.Find<LetterGrid>() != null && Play.Text("dtxt_level") == null)
			{
				Play.Do("type " + WordManager.GetInstance().GetUnscrambled());
				Play.Do("press WeaponButton Click");
			}
			EngineHost.Run(1f);
			return Play.Text("dtxt_level") == "LEVEL 2";
		}, 120f);
	}

	[Fact]
	public void WinningALevelScoresAndSavesIt()
	{
		WinLevel2();
		PlayerProfile profile = PlayerProfile.GetInstance();
		LevelRecord record = profile.ScoreMatrix[profile.CurrentLevel];
		Assert.Equal(2, record.level);
		Assert.Equal(1, record.corrections);
		Assert.True(record.score > 0);
		Assert.Equal(record.score.ToString(), Play.Text("dtxt_score"));
		Assert.Equal("flawless!", Play.Text("dtxt_flawless"));
		Assert.Equal("0", Play.Text("dtxt_corrections"));
		Assert.Equal("new best!", Play.Text("dtxt_newbest"));
		string[] diagnostics = System.IO.File.ReadAllLines(System.IO.Directory.GetFiles(Application.persistentDataPath, "diagnostics*.log").Single());
		Assert.Equal("Level Completed : 2", diagnostics[0]);
		// every dealt word but the last was typed, in order
		System.Func<string, string[]> words = line => line.Split('|', System.StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(": ")[1]).ToArray();
		Assert.Equal(words(diagnostics[4]).SkipLast(1), words(diagnostics[6]));

		// The next play of the level shows that record as the best so far.
		int best = record.score;
		// The scene is reloaded without Play.Scene, so the profile keeping the saved record
		// survives.
		EngineHost.LoadScene("Level2");
		EngineHost.Run(0.5f);
		// Types and fires each step until any level text appears, then waits up to 5 seconds for
		// it to read LEVEL 2.
		Play.Until(() => { Play.Do("type " + WordManager.GetInstance().GetUnscrambled()); Play.Do("press WeaponButton Click"); return Play.Text("dtxt_level") != null; }, 120f);
		Play.Until(() => Play.Text("dtxt_level") == "LEVEL 2", 5f);
		Assert.Equal(best.ToString(), Play.Text("dtxt_bestscore"));
		Assert.Equal("flawless", Play.Text("txt_previousflawless"));
	}

	[Fact]
	public void InsaneDifficultyGivesItsBonusAndBadges()
	{
		Play.Scene("Level2", p => { ReachLevel2(p); p.Difficulty = 3; });
		EngineHost.Run(0.5f);
		Play.Do("type " + WordManager.GetInstance().GetCurrentWord().Substring(0, 1));
		// Typing the first letter and then untapping it makes the correction that this test
		// expects.
		Play.Do("untap " + WordManager.GetInstance().GetCurrentWord().Substring(0, 1));
		// Ends the level at once, skipping the play.
		Play.Find<GameLevel>().LevelCompleteCheat();
		Play.Until(() => Play.Text("dtxt_level") == "LEVEL 2", 5f);
		Assert.Equal("1000", Play.Text("dtxt_insanebonus"));
		Assert.Equal(2, PlayerProfile.GetInstance().ScoreMatrix[PlayerProfile.GetInstance().CurrentLevel].corrections);
	}

	static int Bonus(int words, int corrections, int baseScore)
	{
		Play.Scene("Level2");
		EngineHost.Run(0.1f);
		Play.Find<GUIManager>().successOverlay.SetActive(true);
		// Each GUESS_CORRECTION event counts one correction on the Score.
		for(int i = 0; i < corrections; i++) GUIEventManager.DispatchEvent(new GameEvent(MoldicideEvent.GUESS_CORRECTION));
		WeaponClickAction button = Play.Find<WeaponClickAction>();
		button.currentWord = "WORD";
		button.weaponPrefab = GameConstants.WEAPON_PREFAB_CANNON;
		// Each WEAPON_SPAWN event with the armed button counts one fired word.
		for(int i = 0; i < words; i++) GUIEventManager.DispatchEvent(new GameEvent(MoldicideEvent.WEAPON_SPAWN, 0, 0, button));
		// ApplyBonuses is private; given the Score and a base score, it returns the bonus as an
		// int.
		var apply = typeof(GameLevel).GetMethod("ApplyBonuses", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		return (int)apply.Invoke(Play.Find<GameLevel>(), new object[] { Play.Find<Score>(), baseScore });
	}

	[Fact]
	public void BonusFollowsCorrectionsAndChain()
	{
		Assert.Equal(300, Bonus(12, 0, 1000));	// two chain steps, no correction: 30%
		Assert.Equal(200, Bonus(12, 1, 1000));	// one correction: 5 * (2 + 2) = 20%
		Assert.Equal(0, Bonus(12, 4, 1000));	// past three corrections: none
		Assert.Equal(2, Bonus(1, 2, 5));	// a percentage that rounds to nothing gives 4 - corrections
	}

	[Fact]
	public void QueuedWeaponsTakeFreedSpawnsInOrder()
	{
		Play.Scene("Level2");
		EngineHost.Run(0.1f);
		GameLevel level = Play.Find<GameLevel>();
		string[] kinds = { GameConstants.WEAPON_PREFAB_CANNON, GameConstants.WEAPON_PREFAB_CANNON, GameConstants.WEAPON_PREFAB_CANNON,
			GameConstants.WEAPON_PREFAB_CANNON, GameConstants.WEAPON_PREFAB_FLAME, GameConstants.WEAPON_PREFAB_ROCKET };
		// Six weapons are spawned: four cannons, then a flamer and a rocket.
		foreach(string kind in kinds) level.SpawnWeapon(kind);
		string[] Queue() => Enumerable.Range(0, 3).Select(i => GameObject.Find("weaponQueue_" + i).GetComponent<SpriteRenderer>().sprite?.name).ToArray();
		// The flamer and rocket wait in queue slots 0 and 1, behind the four cannons, and slot 2
		// is empty.
		Assert.Equal(new[] { "WeaponFlame_icon", "WeaponRocket_icon", null }, Queue());
		// Despawning one active weapon frees a spawn. After 0.1 seconds the flamer leaves the
		// queue and is active, and the rocket moves up to slot 0.
		Object.FindObjectsOfType<BaseWeapon>().First(w => w.IsActive()).ForceDespawn();
		EngineHost.Run(0.1f);
		Assert.Equal(new[] { "WeaponRocket_icon", null, null }, Queue());
		Assert.True(Object.FindObjectsOfType<WeaponFlamer>().Single().IsActive());
	}

	/// <summary>
	/// Static, so each drone gets a new id for as long as the test process runs.
	/// </summary>
	static int ids;
	static BaseEnemy Drone(float x)
	{
		// Checked out from the pool, placed at y = -1 with 100 hit points, activated, given an id,
		// then one frame runs.
		BaseEnemy d = MoldiePoolController.GetInstance().CheckOut(GameConstants.ENEMY_DRONE).GetComponent<BaseEnemy>();
		d.transform.position = new Vector3(x, -1f, 0f);
		d.hitPoints = 100f;
		d.Activate();
		d.id = ++ids;
		EngineHost.Step();
		return d;
	}

	[Fact]
	public void NarrowedVisibilityLeavesMoldiesBeyondItUntargeted()
	{
		Play.Scene("Level2");
		EngineHost.Step();
		BaseEnemy drone = Drone(-3f);
		TargetingComputer computer = Play.Find<TargetingComputer>();
		computer.SetCurrentTarget(drone);
		Assert.Equal(drone.gameObject, computer.GetCurrentTarget());
		// After narrowing visibility to 4, the drone at x = -3 is no longer the target.
		computer.ReduceVisibility(4f);
		Assert.Null(computer.GetCurrentTarget());
	}

	[Fact]
	public void RocketHitsFullInsideHalfItsRadiusAndHalfBeyond()
	{
		Play.Scene("Level2");
		EngineHost.Step();
		BaseEnemy inner = Drone(0.5f), outer = Drone(3f), far = Drone(7f);
		Rocket rocket = ((GameObject)Object.Instantiate(Resources.Load(GameConstants.WEAPON_PREFAB_PATH + GameConstants.WEAPON_PREFAB_ROCKET))).GetComponentInChildren<Rocket>();
		rocket.transform.position = new Vector3(0f, -1f, 0f);
		// Damage is fixed at 10 and the radius at 4. The private live flag is set by reflection
		// before the trigger is called.
		rocket.minDamage = rocket.maxDamage = 10f;
		rocket.radius = 4f;
		typeof(Rocket).GetField("live", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(rocket, true);
		typeof(Rocket).GetMethod("OnTriggerEnter2D", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
			.Invoke(rocket, new object[] { inner.GetComponent<Collider2D>() });
		// The inner drone at 0.5 is inside half the radius, 2, and takes the full 10. The outer
		// drone at 3 lies between 2 and 4 and takes half, 5. The drone at 7 is outside the radius
		// and is untouched.
		Assert.Equal(new[] { 90f, 95f, 100f }, new[] { inner.hitPoints, outer.hitPoints, far.hitPoints });
	}

	[Fact]
	public void LaserSpendsOneBudgetAcrossTheMoldiesItPasses()
	{
		Play.Scene("Level2");
		EngineHost.Step();
		BaseEnemy first = Drone(1f), second = Drone(-1f), third = Drone(-3f);
		first.hitPoints = 100f; second.hitPoints = 250f;
		PooledObject laser = WeaponController.GetInstance().CheckOut(GameConstants.WEAPON_PREFAB_PATH + GameConstants.WEAPON_PREFAB_LASER);
		EngineHost.Step();
		laser.GetComponent<LaserGrid>().Activate();
		EngineHost.Run(0.9f);
		// The first drone loses 100 and the second 200, 300 in total, and the third drone takes
		// nothing.
		Assert.Equal(new[] { 0f, 50f, 100f }, new[] { first.hitPoints, second.hitPoints, third.hitPoints });
	}
}
