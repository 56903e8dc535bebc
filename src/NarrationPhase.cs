/*
 * Shows one narration line each time StartPhase runs, stepping through narration in order. Lines
 * whose index appears in textOnlyPhases complete the phase at once through PHASE_COMPLETE. Other
 * lines activate the continue button and pass it this phase.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class NarrationPhase : BossPhase
{
	public string[] narration;

	public int[] textOnlyPhases;

	public ContinueButton continueButton;

	private int currentIndex;

	private GUIText narrationView;

	private bool init;

	/// <summary>
	/// Left empty so the base LetterGrid lookup is skipped. The narration text is found on the
	/// first StartPhase instead.
	/// </summary>
	protected override void Awake()
	{
	}

	private void Init()
	{
		this.narrationView = GameObject.Find("BossNarration").GetComponent<GUIText>();
		this.currentIndex = 0;
	}

	public void ForcePhaseComplete()
	{
		this.PhaseComplete();
	}

	protected override void PhaseComplete()
	{
		// Only clears the text; unlike the base method, this dispatches no event.
		this.narrationView.text = string.Empty;
	}

	public override void StartPhase()
	{
		if (!this.init)
		{
			this.Init();
			this.init = true;
		}
		this.narrationView.text = this.narration[this.currentIndex];
		if (Array.IndexOf<int>(this.textOnlyPhases, this.currentIndex) > -1)
		{
			GameEvent e = new GameEvent(MoldicideEvent.PHASE_COMPLETE);
			GameEventManager.DispatchEvent(e);
		}
		else
		{
			this.continueButton.Activate(this);
		}
		this.currentIndex++;
	}

	public override void ResetPhase()
	{
		// Rewinds to the first line for a restart.
		this.currentIndex = 0;
		// a skip ends the phase without the button, which must not outlive it
		this.continueButton.gameObject.SetActive(false);
	}

	public override void ExecuteWeaponEvent(WeaponClickAction action)
	{
	}
}
