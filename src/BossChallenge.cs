/*
 * Base for timed boss challenges. Awake builds a countdown timer from challengeTime and, if a
 * scene object named dtxt_bossCountdown exists, keeps its Text and starting colour. Subclasses
 * drive the timer and call UpdateDisplay each tick. On timeout they call ChallengeFailed, which
 * dispatches GAME_OVER and then resets the timer, the countdown text and the boss.
 */
using UnityEngine;
using UnityEngine.UI;
public abstract class BossChallenge : BossPhase
{
	public Mackenzie boss;

	protected float challengeTime = 10f;

	protected Vector3 destination;

	protected Timer challengeTimer;

	protected Color baseTimerColor;

	protected Text bossCountdown;

	/// <summary>
	/// Subclasses set challengeTime before calling this, because the timer takes its length from
	/// challengeTime here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.challengeTimer = TimerFactory.GetInstance().CreateTimer(this.challengeTime);
		GameObject countdownObject = GameObject.Find("dtxt_bossCountdown");
		if (countdownObject)
		{
			this.bossCountdown = countdownObject.GetComponent<Text>();
			this.baseTimerColor = this.bossCountdown.color;
		}
	}

	protected virtual void MoveTentacles()
	{
		this.boss.MoveTentacles();
	}

	protected virtual void ResetTentacles()
	{
		this.boss.ResetTentacles();
	}

	public virtual void TentaclesInPosition()
	{
	}

	protected virtual void UpdateDisplay(float timeleft)
	{
		if (!this.bossCountdown)
		{
			return;
		}
		// Under 1.5 seconds the text turns white; ResetChallenge restores the saved colour.
		if (timeleft < 1.5f)
		{
			this.bossCountdown.color = Color.white;
		}
		this.bossCountdown.text = timeleft.ToString("0");
	}

	protected virtual void ChallengeFailed()
	{
		GameEvent e = new GameEvent(MoldicideEvent.GAME_OVER, 5, 0, null);
		GameEventManager.DispatchEvent(e);
		this.ResetChallenge();
	}

	public override void ResetPhase()
	{
		this.ResetChallenge();
	}

	public override void ResetGUI()
	{
		base.ResetGUI();
		this.ResetTentacles();
	}

	protected void ResetChallenge()
	{
		this.challengeTimer.StopTimer();
		if (this.bossCountdown)
		{
			this.bossCountdown.text = string.Empty;
			this.bossCountdown.color = this.baseTimerColor;
		}
		// The timer is re-armed with the base length so the next start runs the full time again.
		this.challengeTimer.UseNewTime(this.challengeTime);
		this.boss.Reset();
	}
}
