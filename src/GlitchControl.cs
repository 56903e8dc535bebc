/*
 * Destroys its own game object when StopStatic is called.
 */
using UnityEngine;

public class GlitchControl : MonoBehaviour 
{
	public void StopStatic()
	{
		Destroy(gameObject);
	}
}
