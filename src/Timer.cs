/*
 * Countdown timer driven by frame time. Update subtracts Time.deltaTime and reports true on the
 * frame the count reaches zero or below, then restarts from countDownFrom.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Timer {
	
	private float countDownFrom;
	private float currentCounter;	
	private bool timerStarted;

	
	public Timer(float countDownFrom) {
		this.countDownFrom = countDownFrom;
	}
	
	/// <summary>
	/// Takes effect only at the next start or restart.
	/// </summary>
	public void UseNewTime(float newTime){
		countDownFrom = newTime;
	}
	
	public bool HasStarted() {
		return timerStarted;
	}
	
	public void StartTimer(bool triggerImmediately){
		if( triggerImmediately ) {
			// A count of zero fires on the next Update.
			currentCounter = 0;
		} else {
			currentCounter = countDownFrom;
		}

		timerStarted = true;
	}
	
	public void StartTimer() {
		currentCounter = countDownFrom;
		timerStarted = true;
	}
	
	public void StopTimer(){
		timerStarted = false;
	}
	
	public float GetCurrent() {
		return currentCounter;
	}
	
	/// <summary>
	/// Subtracts from the remaining time, so a positive amount fires sooner and a negative one
	/// later; the timer is left running.
	/// </summary>
	public void ModifyTimer(float amt) {
		timerStarted = false;
		currentCounter -= amt;
		timerStarted = true;
	}
	
	public bool Update() {
		bool exec = false;
		if( timerStarted){
			currentCounter -= Time.deltaTime;
			if (currentCounter <= 0) {
				exec = true;
				StartTimer();
			}
		}
		
		return exec;
	}
}
