/*
 * Hands out weapon spawn points in first-in-first-out order: InitSpawns fills a queue from scene
 * objects, GetAvailableSpawn takes one off, and CheckIn puts a spawn back at the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponController : PoolManager
{
	#region Fields

	/* Singleton method implemented by subclassing PoolManager*/
	private static WeaponController instance;
	
	Queue<WeaponSpawn> weaponSpawnPoints;
	#endregion

	#region Methods
	private WeaponController() {
	}


	public static WeaponController GetInstance()
	{
		if( instance == null )
		{
			instance = new WeaponController();
		}
		return instance;
	}

	public void InitSpawns(int maxSpawns)
	{
		// This must run before GetAvailableSpawn or CheckIn, because those use the queue built
		// here.
		weaponSpawnPoints = new Queue<WeaponSpawn>(maxSpawns);
		for( int i = 0; i < maxSpawns; i++ )
		{
			WeaponSpawn weaponSpawn = GameObject.Find("WeaponSpawn_" + i).GetComponent<WeaponSpawn>();
			weaponSpawn.isOccupied = false;
			weaponSpawnPoints.Enqueue(weaponSpawn);
		}
	}

	public void CheckIn( PooledObject prefab, WeaponSpawn spawnPoint )
	{	
		base.CheckIn (prefab);

		if( spawnPoint != null )
		{
			spawnPoint.isOccupied = false;
			weaponSpawnPoints.Enqueue(spawnPoint);
		}
	}

	public void InitSpawns()
    {
        // With six spawns, the scene needs objects named WeaponSpawn_0 to WeaponSpawn_5.
        InitSpawns(6);
    }


	public WeaponSpawn GetAvailableSpawn()
    {
		if( weaponSpawnPoints.Count > 0 )
		    return weaponSpawnPoints.Dequeue();
		// When every spawn is taken, callers get null.
		return null;
    }
	#endregion
}
