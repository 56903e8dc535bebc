/*
 * Base for one step of a boss level. BossLevel starts, resets and routes weapon events to it, and
 * a finished phase dispatches PHASE_COMPLETE for the level to act on.
 */
using System;
using UnityEngine;
[Serializable]
public abstract class BossPhase : MonoBehaviour
{
	public enum BossPhaseType
	{
		NARRATION,
		/// <summary>
		/// BRIDGE shares NARRATION's value, so every narration check in BossLevel also covers it.
		/// </summary>
		BRIDGE = NARRATION,
		FLUSHCHALLENGE,
		FIRSTO5CHALLENGE,
		WOPRCHALLENGE,
		ADDS
	}

	public BossPhase.BossPhaseType type;

	protected LetterGrid touchGrid;

	public string id;

	protected virtual void Awake()
	{
		this.touchGrid = GameObject.Find("LetterGrid").GetComponent<LetterGrid>();
	}

	public virtual void StartPhase()
	{
	}

	public virtual void ResetGUI()
	{
	}

	public virtual void ResetPhase()
	{
	}

	protected virtual void PhaseComplete()
	{
		GameEvent e = new GameEvent(MoldicideEvent.PHASE_COMPLETE, 0, 0, null);
		GameEventManager.DispatchEvent(e);
	}

	protected virtual void SetRequireAllLetters(bool set)
	{
		this.touchGrid.bossLevel = set;
	}

	public virtual int WordsRemaining()
	{
		return -1;
	}

	public abstract void ExecuteWeaponEvent(WeaponClickAction action);
}
