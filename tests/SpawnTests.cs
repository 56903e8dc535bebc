/*
 * Checks how wave strings decode into spawn phases and how enemy pools are sized. Level registers
 * a prefab holding a GameLevel with an enemy cap, a SpawnController with the given waves and, if
 * asked, a filter that makes blobs elite. Loading it through Resources gives those components
 * without starting a scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SpawnTests
{
	/// <summary>A level object as a scene holds it, built as an inert prefab so no level starts.</summary>
	static SpawnController Level(int maxEnemies, bool eliteBlobs, params string[] waves)
	{
		EngineHost.Reset();
		EngineHost.RegisterPrefab("level", () =>
		{
			GameObject g = new GameObject("GameLevel");
			g.AddComponent<GameLevel>().maxEnemies = maxEnemies;
			SpawnController s = g.AddComponent<SpawnController>();
			s.waves = waves;
			if(eliteBlobs)
			{
				MoldieFilter f = g.AddComponent<MoldieFilter>();
				f.appliesTo = MoldieType.BLOB;
				f.elite = true;
			}
			return g;
		});
		return ((GameObject)Resources.Load("level")).GetComponent<SpawnController>();
	}

	[Fact]
	public void WavePatternsDecodeIntoTimedPhases()
	{
		UnityEngine.Random.InitState(1);
		SpawnController level = Level(10, false);
		MoldieSpawnControl decoder = new MoldieSpawnControl();
		// Phases sit in brackets separated by commas, and "@12.5" gives the trigger time. The
		// third phase "s|t" may yield a spitter or a twin, so both are accepted even with the seed
		// fixed at 1.
		SpawnWave wave = decoder.Decode(level.GetComponent<GameLevel>(), "[d,b,s|t,o(99|d(01]@12.5", 2f);
		Assert.Equal(12.5f, wave.triggerAt);
		Assert.Equal(2f, wave.phaseDelay);
		Assert.Equal(GameConstants.ENEMY_DRONE, wave.Phases[0].Spawn);
		Assert.Equal(GameConstants.ENEMY_BEAST, wave.Phases[1].Spawn);
		Assert.Contains(wave.Phases[2].Spawn, new[] { GameConstants.ENEMY_SPITTER, GameConstants.ENEMY_TWIN });
		Assert.Equal(GameConstants.ENEMY_BLOB, wave.Phases[3].Spawn);
	}

	[Fact]
	public void PoolsAreSizedFromTheWavesAndTheLevelsMaximum()
	{
		SpawnController level = Level(2, false, "[d,d,d,b]@1", "[b,b,s,t,t,t]@5");
		level.CalculatePools();
		// The two waves hold 4 + 6 = 10 enemies.
		Assert.Equal(10, level.totalEnemies);
		Assert.Equal(new[] { 2, 3, 3 }, level.dronePool);
		Assert.Equal(new[] { 2, 2, 2 }, level.beastPool);
		Assert.Equal(1, level.spitterPool);
		Assert.Equal(2, level.twinPool);

		// An elite blob's death sends five drones, so they are counted and pooled too.
		level = Level(10, true, "[d,o]@1");
		level.CalculatePools();
		// One drone, one blob and the elite blob's five drones make 7.
		Assert.Equal(7, level.totalEnemies);
		Assert.Equal(new[] { 6, 6, 6 }, level.dronePool);
		Assert.Equal(1, level.blobPool);
	}
}
