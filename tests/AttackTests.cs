/*
 * Tests moldie attacks and the combat rules around them by loading a level, advancing simulated
 * time with EngineHost.Run and Step, and then acting on components directly or through Play
 * commands before asserting on their state. Enemies come out of MoldiePoolController, so several
 * tests check one out and Activate it, then step a frame so its setup runs before they use it. A
 * test that adds a GameEventManager handler removes it in a finally block, so the handler cannot
 * count events in later tests.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class AttackTests
{
	[Fact]
	public void EliteMoldiesUseTheirSpecialAttacks()
	{
		Play.Scene("Level40");
		int drones = 0;
		// Adds one only for a moldie-spawn event whose action is the drone type, so other spawns
		// and events leave the count unchanged.
		GameEventManager.EventFired watch = e => drones += e.GetName() == MoldicideEvent.MOLDIE_SPAWN && (string)e.GetAction() == GameConstants.ENEMY_DRONE ? 1 : 0;
		GameEventManager.OnEvent += watch;
		try
		{
			// One second of play lets the level's first moldies come out before the barrier and
			// grid are looked up.
			EngineHost.Run(1f);
			Barrier barrier = Play.Find<Barrier>();
			LetterGrid grid = Play.Find<LetterGrid>();
			// Baseline letter count; a tile whose currentLetter is empty counts as emptied, which
			// the removed check below compares against.
			int letters = grid.GetTiles().Count(t => t.currentLetter != "");
			bool removed = false, disabled = false, glitched = false;
			Play.Until(() =>
			{
				// Refilling the barrier on every check keeps the moldies from ending the level
				// before all three effects have been seen within the 30 seconds.
				barrier.strength = 100f;
				LetterTile[] tiles = grid.GetTiles();
				// The flags latch with |= because disabled tiles and letters come back later, so
				// an effect seen once must stay counted.
				removed |= tiles.Count(t => t.currentLetter != "") < letters;
				disabled |= tiles.Any(t => t.disabled);
				glitched |= GameObject.Find("TwinStatic(Clone)") != null;
				return removed && disabled && glitched;
			}, 30f);
			MoldieBlob blob = Object.FindObjectsOfType<MoldieBlob>().First(b => b.elite && b.isActiveAndEnabled);
			// Reset after the wait, so only spawns caused by killing the elite blob count; the
			// test expects exactly 5 drones from that death.
			drones = 0;
			blob.TakeDamage(1000f);
			Assert.Equal(5, drones);
		}
		finally { GameEventManager.OnEvent -= watch; }
	}

	[Fact]
	public void DisabledTileComesBackAfterItsTime()
	{
		Play.Scene("Level2");
		EngineHost.Run(0.5f);
		// Disables tile 0 for 1 second; the checks at 0.8 and 1.2 seconds bracket that duration
		// from both sides.
		LetterTile tile = Play.Find<LetterGrid>().DisableLetter(0, 1f);
		Assert.True(tile.disabled);
		EngineHost.Run(0.8f);
		Assert.True(tile.disabled);
		EngineHost.Run(0.4f);
		Assert.False(tile.disabled);
	}

	/// <summary>
	/// Sets elite before Activate so activation sees it, then steps one frame so the twin is
	/// running when returned.
	/// </summary>
	static MoldieTwin Twin(bool elite)
	{
		MoldieTwin twin = MoldiePoolController.GetInstance().CheckOut(GameConstants.ENEMY_TWIN).GetComponent<MoldieTwin>();
		twin.elite = elite;
		twin.Activate();
		EngineHost.Step();
		return twin;
	}

	[Fact]
	public void TwinGlitchesComeInTurnAndTheEliteOneFlipsTheView()
	{
		Play.Scene("Level40");
		EngineHost.Run(0.5f);
		MoldieTwin twin = Twin(false);
		// A non-elite twin goes through its glitches in turn: the first disables a tile, the
		// second spawns the TwinStatic clone, the third and fourth leave the camera upright and
		// the fifth turns it to 180 degrees about z.
		twin.ExecuteGlitch();
		Assert.Contains(Play.Find<LetterGrid>().GetTiles(), t => t.disabled);
		Assert.Null(GameObject.Find("TwinStatic(Clone)"));
		twin.ExecuteGlitch();
		Assert.NotNull(GameObject.Find("TwinStatic(Clone)"));
		twin.ExecuteGlitch();
		twin.ExecuteGlitch();
		Assert.Equal(0f, Camera.main.transform.eulerAngles.z);
		twin.ExecuteGlitch();
		Assert.Equal(180f, Camera.main.transform.eulerAngles.z);
	}

	[Fact]
	public void EliteTwinPicksOnlyGlitchesItsLevelAllows()
	{
		Play.Scene("Level25");
		EngineHost.Run(0.5f);
		MoldieTwin twin = Twin(true);
		var counter = typeof(MoldieTwin).GetField("glitchCounter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
		// Reads the private glitchCounter by reflection after each of 30 glitches; over that many
		// picks an elite twin in Level25 should show exactly the glitches 0, 1 and 2.
		int[] picks = Enumerable.Range(0, 30).Select(i => { twin.ExecuteGlitch(); return (int)counter.GetValue(twin); }).ToArray();
		Assert.Equal(new[] { 0, 1, 2 }, picks.Distinct().OrderBy(p => p));
	}

	[Fact]
	public void HealStopsAtTheMoldiesMaximum()
	{
		Play.Scene("Level2");
		EngineHost.Run(0.5f);
		BaseEnemy drone = MoldiePoolController.GetInstance().CheckOut(GameConstants.ENEMY_DRONE).GetComponent<BaseEnemy>();
		drone.Activate();
		EngineHost.Step();
		// SetScale runs before Heal; a heal of 1000 on a Level2 drone is expected to stop at 60
		// hit points.
		drone.SetScale();
		drone.Heal(1000f);
		Assert.Equal(60f, drone.hitPoints);
	}

	[Fact]
	public void ADyingMoldieStaysDeadThroughAPause()
	{
		Play.Scene("Level2");
		EngineHost.Run(0.5f);
		BaseEnemy drone = MoldiePoolController.GetInstance().CheckOut(GameConstants.ENEMY_DRONE).GetComponent<BaseEnemy>();
		drone.Activate();
		EngineHost.Step();
		drone.TakeDamage(1000f);
		drone.Pause();
		drone.Resume();
		// Position after resuming; an unchanged x half a second later shows the drone neither
		// moved nor left the DIE state.
		float x = drone.transform.position.x;
		EngineHost.Run(0.5f);
		Assert.Equal(EnemyState.DIE, drone.currentState);
		Assert.Equal(x, drone.transform.position.x);
	}

	[Fact]
	public void FilterUpgradesAMoldieOnlyOnce()
	{
		Play.Scene("Level12");
		EngineHost.Run(0.5f);
		MoldiePoolController pool = MoldiePoolController.GetInstance();
		// Clearing the pool and priming one drone makes that drone the one the dispatched spawn
		// event acts on.
		pool.Clear();
		BaseEnemy drone = pool.Prime(GameConstants.ENEMY_DRONE).GetComponent<BaseEnemy>();
		EngineHost.Step();
		GameEventManager.DispatchEvent(new GameEvent(MoldicideEvent.MOLDIE_SPAWN, 0, 0, GameConstants.ENEMY_DRONE));
		// In Level12 the spawn gives the drone 25 hit points; after it dies and 1.5 seconds pass,
		// the same drone spawns again and is expected to still have 25 and be elite, not a second
		// upgrade.
		Assert.Equal(25f, drone.hitPoints);
		drone.TakeDamage(1000f);
		EngineHost.Run(1.5f);
		GameEventManager.DispatchEvent(new GameEvent(MoldicideEvent.MOLDIE_SPAWN, 0, 0, GameConstants.ENEMY_DRONE));
		Assert.Equal(EnemyState.THINK, drone.currentState);
		Assert.Equal(25f, drone.hitPoints);
		Assert.True(drone.elite);
	}

	[Theory]
	[InlineData("Level14", 25)]
	public void FoamBombFillsOneStepPerWeaponUpToItsLevelsNeedAndEmptiesWhenFired(string scene, int need)
	{
		// Starting two short of the need means two weapon spawns are needed: with need 25 the
		// counter goes 23, then 24 with the button still off, then 25 with it on.
		Play.Scene(scene, p => p.BombCounter = need - 2);
		EngineHost.Run(0.5f);
		FoamBombFire bomb = Play.Find<FoamBombFire>();
		GameLevel level = Play.Find<GameLevel>();
		WeaponClickAction button = Play.Find<WeaponClickAction>();
		button.SetWord("CAT");
		GUIEventManager.DispatchEvent(new GameEvent(MoldicideEvent.WEAPON_SPAWN, 0, 0, button));
		Assert.False(bomb.foamBombButton.interactable);
		System.IO.StringWriter said = new System.IO.StringWriter();
		// Program.Execute reports the refusal on the given writer, which the next line checks.
		Program.Execute("press FoamBombButton Fire", said);
		Assert.Equal("FoamBombButton is not interactable", said.ToString().Trim());
		Assert.Equal(need - 1, PlayerProfile.GetInstance().BombCounter);
		GUIEventManager.DispatchEvent(new GameEvent(MoldicideEvent.WEAPON_SPAWN, 0, 0, button));
		Assert.True(bomb.foamBombButton.interactable);
		// Eight seconds give enemies time to become visible, so one can be picked as the bomb's
		// target.
		EngineHost.Run(8f);
		BaseEnemy target = Object.FindObjectsOfType<BaseEnemy>().First(e => e.BecameVisible);
		float hp = target.hitPoints;
		Play.Do("press FoamBombButton Fire");
		// Firing hits the target for 50 and empties the counter, which disables the button again.
		Assert.Equal(hp - 50f, target.hitPoints);
		Assert.Equal(0, PlayerProfile.GetInstance().BombCounter);
		Assert.False(bomb.foamBombButton.interactable);
	}
}
