/*
 * Passes the end of the death sequence to blobController's Despawn.
 */
using UnityEngine;

public class BlobDeathTrigger : MonoBehaviour 
{
	public MoldieBlob blobController;
	
	public void DeathComplete()
	{
		blobController.Despawn();
	}
}
