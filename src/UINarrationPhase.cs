using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Narration phase for boss battles.  Presents the player with narration, that when dismissed
/// will proceed to the next phase of the boss battle (example: start the cantina battle).
/// </summary>
public class UINarrationPhase : BossPhase{
    public string[] narration;
    public int[] textOnlyPhases;
    public Canvas narrationContainer;
    public Text narrationText;
    public CanvasGroup continueButton;

    private int currentIndex;

    protected override void Awake() {
	
    }

    /// <summary>
    /// Lets outside code dismiss the narration.
    /// </summary>
    public void ForcePhaseComplete() {
        PhaseComplete();
    }

    protected override void PhaseComplete() {
        // Hides the narration before sending PHASE_COMPLETE, which moves the level on.
        narrationContainer.enabled = false;
        GameEvent gameEvent = new GameEvent(MoldicideEvent.PHASE_COMPLETE);
        GameEventManager.DispatchEvent(gameEvent);
    }

    public override void StartPhase() {
        narrationText.text = narration[currentIndex];
        // Entries listed in textOnlyPhases hide the continue button and leave the container's
        // enabled state as it is.
        bool textOnly = System.Array.IndexOf(textOnlyPhases, currentIndex) > -1;
        if(textOnly) {
            continueButton.interactable = false;
            continueButton.alpha = 0;
        } else {
            narrationContainer.enabled = true;
            continueButton.interactable = true;
            continueButton.alpha = 1;
        }
        // Each start shows the next narration entry; ResetPhase goes back to the first.
        currentIndex++;
    }

    public override void ResetPhase() {
        currentIndex = 0;
    }

    public override void ExecuteWeaponEvent(WeaponClickAction action) {

    }
}
