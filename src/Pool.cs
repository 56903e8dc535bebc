/*
 * Holds instances of one prefab in two lists, available and in use. GetObject takes the first
 * available instance or instantiates a new one from Resources, and marks it in use. ReleaseObject
 * resets an instance and moves it back to available. Reset forgets both lists without destroying
 * anything.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pool {
	
	private string prefabPath;
	private List<PooledObject> _available = new List<PooledObject>();
	private List<PooledObject> _inUse = new List<PooledObject>();
	
	public Pool(string prefabPath) {
		this.prefabPath = prefabPath;
	}
	
	/// <summary>
	/// True only while an instance is waiting in available; GetObject still works when this is
	/// false, by instantiating.
	/// </summary>
	public bool HasCapacity() {
		return _available.Count != 0;
	}
	
	public void Reset(){
		_available.Clear();
		_inUse.Clear();
	}
	
	public PooledObject GetObject(){
		lock(_available) {
			if (_available.Count != 0) {
				PooledObject holder = _available[0];
				_inUse.Add(holder);
				_available.RemoveAt(0);
				return holder;
			}
			
			PooledObject obj = ((GameObject)GameObject.Instantiate(Resources.Load(prefabPath))).GetComponent<PooledObject>();
	        _inUse.Add(obj);
			
			return obj;
		}
	}
	
	/// <summary>
	/// Registers an existing object, named after its GameObject, directly as available.
	/// </summary>
	public void AddPrefab(GameObject prefab){
		PooledObject po = prefab.GetComponent<PooledObject>();
		po.identifier = prefab.name;
		_available.Add(po);
	}
	
	/// <summary>
	/// Instantiates ahead of time and leaves the instance available, so a later GetObject reuses
	/// it.
	/// </summary>
	public PooledObject AddNew(string prefabPath){
		PooledObject po = ((GameObject)GameObject.Instantiate(Resources.Load(prefabPath))).GetComponent<PooledObject>();
	    po.identifier = prefabPath;
		_available.Add(( po ));
		return po;
	}
    
    /// <summary>
    /// PooledObject.Reset runs before the object goes back to available, and ResetComplete runs
    /// after.
    /// </summary>
    public void ReleaseObject(PooledObject po) {
		CleanUp(po);
		lock( _available ) {
			_available.Add(po);
        	_inUse.Remove(po);
		}
		po.ResetComplete();
    }

	private void CleanUp(PooledObject po) {
        po.Reset();
    }
}
