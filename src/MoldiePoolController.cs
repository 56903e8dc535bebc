/*
 * A singleton pool for moldies. GetInstance creates one instance named "MoldiePool" on first call.
 * The private constructors stop other code from creating another. Check-in passes straight to
 * PoolManager.
 */
using UnityEngine;


public class MoldiePoolController : PoolManager {

	private static MoldiePoolController instance;
	
	private MoldiePoolController()
	{
		
	}
	
	private MoldiePoolController(string name) : base(name){}
	
	public static MoldiePoolController GetInstance ()
	{
		if (instance == null) 
		{
			instance = new MoldiePoolController("MoldiePool");
		}
		
		return instance;
	}
	
	public override void CheckIn (PooledObject pooledObject)
	{
		base.CheckIn (pooledObject);
	}
}
