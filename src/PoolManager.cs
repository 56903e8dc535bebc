/*
 * Keeps one Pool per prefab name and creates each pool lazily on first CheckOut or Prime. CheckOut
 * stamps the prefab name on the object as its identifier, and CheckIn uses that identifier to find
 * the pool again. Clear drops every pool, and objects checked in after that are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager  {
	
	public string poolName;
	
	private  Dictionary<string,Pool> pools;
	
	public PoolManager() {
		pools = new Dictionary<string, Pool>();
		poolName = "undefined";
	}
	
	public PoolManager(string poolName) {
		this.poolName = poolName;
		pools = new Dictionary<string, Pool>();
	}

	public virtual bool HasCapacity(string prefabName) {
		// a pool cleared mid-level (a skipped wave) is made again by CheckOut
		if( !pools.ContainsKey(prefabName) ){
			return true;
		}
		Pool pool = pools[prefabName];
		return pool.HasCapacity();
	}
	
	public virtual PooledObject CheckOut(string prefabName) {
		Pool pool = null;
		if( !pools.ContainsKey(prefabName) ){
			pool = new Pool(prefabName);
			pools.Add(prefabName, pool);
		} else {
			pool = pools[prefabName];
		}
		PooledObject op = pool.GetObject();
		// The identifier must equal the dictionary key, or CheckIn will not find the pool.
		op.identifier = prefabName;
		return op;
	}
	
	public virtual void CheckIn(PooledObject pooledObject) {
		// Objects whose pool is gone, for example after Clear, are left untouched rather than
		// returned.
		if( !pools.ContainsKey(pooledObject.identifier) ){
			return;
		}
		
		Pool pool = pools[pooledObject.identifier];
		pool.ReleaseObject(pooledObject);
	}
	
	/// <summary>
	/// Adds one ready instance to the named pool's available list and returns it.
	/// </summary>
	public virtual PooledObject Prime(string prefabName) {
		Pool pool = null;
		if( !pools.ContainsKey(prefabName) ){
			pool = new Pool(prefabName);
			pools.Add(prefabName, pool);
		} else {
			pool = pools[prefabName];
		}
		return pool.AddNew(prefabName);
	}
	
	public virtual void Clear() {
		pools.Clear();
	}
}
