using UnityEngine;

/// <summary>
/// The button that ends a narration phase; hidden until a narration waits for it.
/// </summary>
public class ContinueButton : MonoBehaviour
{
	private NarrationPhase phase;

	public void Activate(NarrationPhase phase)
	{
		this.phase = phase;
		gameObject.SetActive(true);
	}

	public void Continue()
	{
		gameObject.SetActive(false);
		phase.ForcePhaseComplete();
		// NarrationPhase's own PhaseComplete only clears its text, so the level is told here.
		GameEventManager.DispatchEvent(new GameEvent(MoldicideEvent.PHASE_COMPLETE));
	}
}
