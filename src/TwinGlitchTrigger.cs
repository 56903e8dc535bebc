/*
 * Relays calls to a twin: TriggerGlitch registers a twin hit on the barrier, then runs the glitch,
 * and Reset readies the next attack.
 */
using UnityEngine;

public class TwinGlitchTrigger : MonoBehaviour {

	public MoldieTwin twin;	
	
	public void TriggerGlitch()
	{
        GUIManager.GetInstance().Barrier.Hit(MoldieType.TWIN);

		if (twin != null)
		{
			twin.ExecuteGlitch();
		}
		
	}

	public void Reset()
	{
		if (twin != null)
		{
			twin.ResetAttack();
		}
	}
}
