/*
 * Base for timed phases outside a boss fight. Awake builds a countdown timer from challengeTime
 * and finds the dtxt_timeBonus animator and, if present, the dtxt_bossCountdown text. FixedUpdate
 * updates the text while the timer runs. When the timer expires, ChallengeFailed dispatches
 * GAME_OVER and resets the countdown.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameLevelChallenge : BossPhase
{
	protected float challengeTime = 10f;

	protected Timer challengeTimer;

	protected Color baseTimerColor;

	protected Text bossCountdown;

	protected ScoreAnimator sa;

	/// <summary>
	/// Subclasses set challengeTime before calling this, since the timer takes its length here.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		this.sa = GameObject.Find("dtxt_timeBonus").GetComponent<ScoreAnimator>();
		this.challengeTimer = TimerFactory.GetInstance().CreateTimer(this.challengeTime);
		GameObject countdownObject = GameObject.Find("dtxt_bossCountdown");
		if (countdownObject)
		{
			this.bossCountdown = countdownObject.GetComponent<Text>();
			this.baseTimerColor = this.bossCountdown.color;
		}
	}

	protected void ResetChallenge()
	{
		this.challengeTimer.StopTimer();
		if (this.bossCountdown)
		{
			this.bossCountdown.text = string.Empty;
			this.bossCountdown.color = this.baseTimerColor;
		}
		this.challengeTimer.UseNewTime(this.challengeTime);
	}

	protected void UpdateDisplay(float timeleft)
	{
		if (!this.bossCountdown)
		{
			return;
		}
		// Below 1.5 seconds the text turns white; ResetChallenge puts back the colour saved in
		// Awake.
		if (timeleft < 1.5f)
		{
			this.bossCountdown.color = Color.white;
		}
		this.bossCountdown.text = timeleft.ToString("0");
	}

	private void FixedUpdate()
	{
		if (this.challengeTimer.HasStarted())
		{
			this.UpdateDisplay(this.challengeTimer.GetCurrent());
			// Update reports expiry, which ends the challenge.
			if (this.challengeTimer.Update())
			{
				this.ChallengeFailed();
			}
		}
	}

	protected virtual void ChallengeFailed()
	{
		GameEvent e = new GameEvent(MoldicideEvent.GAME_OVER, 6, 0, null);
		GameEventManager.DispatchEvent(e);
		this.ResetChallenge();
	}

	public override void ExecuteWeaponEvent(WeaponClickAction action)
	{
	}

	public override int WordsRemaining()
	{
		return -1;
	}
}
