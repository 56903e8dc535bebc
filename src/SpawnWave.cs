/*
 * One wave: a start time, an ordered phase list, and a randomized delay between phases.
 * SpawnController sets the state to READY when triggerAt passes. StartWave then makes the timer
 * and takes the first phase, and Update spawns each phase and advances after each delay until
 * FINISHED.
 */
using UnityEngine;
using System;

[System.Serializable]
public class SpawnWave {
	
	public float triggerAt;
	public float phaseDelay;
	public int totalEnemies;

    public float noiseLow = 0.8f;
    public float noiseHigh = 1.2f;

	public SpawnPhase[] phases;
	public int minMoldies;
	public int totalWaveTime;
	
	private Timer waveTimer;
	private int currentPhase;
	private SpawnPhase activePhase;
    public WaveState currentState;
	
	public enum WaveState {
		QUEUED,
		READY,
		STARTED,
		FINISHED,
	}
	
	public SpawnWave () {
		currentState = WaveState.QUEUED;
		currentPhase = 0;
	}
	
	/// <summary>
	/// Counts phases, one spawn each.
	/// </summary>
	public int GetTotalEnemies(){
		return phases.Length;
	}
	
	public void StartWave(){
		// A zero field falls back to a default, and the zero-noise fallbacks are 0.9 and 1.1. The
		// field defaults are 0.8 and 1.2.
		if( phaseDelay == 0) {
			phaseDelay = GameConstants.PHASE_DELAY_DEFAULT;
		}
        if( noiseLow == 0 ) {
            noiseLow = 0.9f;
        }
        if( noiseHigh == 0) {
            noiseHigh = 1.1f;
        }
        
		// With phaseDelay 2 and the field defaults, the delay is random between 1.6 and 2.4.
		float delay = UnityEngine.Random.Range((phaseDelay * noiseLow ), (phaseDelay * noiseHigh) );
		waveTimer = TimerFactory.GetInstance().CreateTimer(delay);
		currentState = WaveState.STARTED;
		activePhase = phases[currentPhase++];
	}
	
	public WaveState GetState(){
		return currentState;
	}

	public SpawnPhase[] Phases{
		get{
			return phases;
		}
		set{
			phases = value;
		}
	}
	
	/// <summary>
	/// The first frame of a phase dispatches its spawn and starts the timer. When the timer
	/// expires, the next phase is taken with a fresh delay, and its spawn follows on the next
	/// frame. The wave finishes one delay after the last phase spawns.
	/// </summary>
	public void Update(){
		if( !activePhase.Triggered ){
			activePhase.Triggered = true;
			GameEvent gameEvent = new GameEvent(MoldicideEvent.MOLDIE_SPAWN, 0,0, activePhase.Spawn);
			GameEventManager.DispatchEvent(gameEvent);
			waveTimer.StartTimer();
		} else {
			if( waveTimer.HasStarted()) {
			if( waveTimer.Update()){
				if( currentPhase < phases.Length ){
					activePhase = phases[currentPhase++]; 	
					// Stopped so the next frame sees the new phase untriggered; StartTimer there
					// picks up the new delay.
					waveTimer.StopTimer();
                    float delay = UnityEngine.Random.Range((phaseDelay * noiseLow ), (phaseDelay * noiseHigh) );
					waveTimer.UseNewTime(delay);
				} else {
					currentState = WaveState.FINISHED;
					waveTimer.StopTimer();
				}
				}
			}
		}
	}
}
