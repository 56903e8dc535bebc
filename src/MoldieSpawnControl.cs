/*
 * Parses wave pattern strings of the form "[phase,phase,...]@time". The first Decode builds a
 * SpawnWave whose phases each resolve to one enemy code and its prefab path, rolling a random pick
 * where a phase lists alternatives. The second Decode only tallies enemy codes into a
 * caller-supplied dictionary, and SpawnController uses that tally to size its pools.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class MoldieSpawnControl {
	
	public MoldieSpawnControl () {}
	
	public SpawnWave Decode(GameLevel levelController, string pattern, float phaseDelay){
		char start = '[';
		char end = ']';
		char trigger = '@';
		char phaseDel = '|';
		char chanceDel = '(';
		char commaDel = ',';
		
		
		SpawnWave newWave = new SpawnWave();
		newWave.phaseDelay = phaseDelay;
		
		// Only the text between the first '[' and the first ']' is kept, and then the brackets
		// themselves are removed.
		string realPattern = pattern.Substring(pattern.IndexOf(start), pattern.IndexOf(end) - pattern.IndexOf(start) + 1);
		realPattern = realPattern.Substring(1, realPattern.Length - 2);
		// The trigger time is everything after the first '@' up to the end of the string, so
		// nothing but the number may follow it or float.Parse throws.
		int triggerStart = pattern.IndexOf(trigger) + 1;
		int triggerLength = pattern.Length - triggerStart;
		string triggerStr = pattern.Substring(triggerStart, triggerLength);
		
		newWave.triggerAt = float.Parse(triggerStr, CultureInfo.InvariantCulture);
		
		string[] phases = realPattern.Split(commaDel);
		
		List<SpawnPhase> spawnPhases = new List<SpawnPhase>();
		// Declared outside the loop, so a phase where no option wins the roll keeps the previous
		// phase's code, or the empty string for the first phase.
		string phasePattern = string.Empty;
		foreach(string phase in phases){
			SpawnPhase newPhase = new SpawnPhase();
			string[] phaseToSpawn = phase.Split(phaseDel);
			
			if ( phaseToSpawn.Length == 1) {
				phasePattern = phaseToSpawn[0];
			} else {
				
				// An integer roll from 0 to 99.
				int randMoldiePick = UnityEngine.Random.Range(0, 100);
				float percentChance = 0;
				float chance = 0;
				float runningPercentChance = 0;
				
				foreach(string phaseSpawn in phaseToSpawn) {
					bool percentPicked = false;
					if( phaseSpawn.IndexOf(chanceDel) > -1 ) {
						string chanceString = phaseSpawn.Substring(phaseSpawn.IndexOf(chanceDel) + 1).TrimEnd(')');
						percentChance = float.Parse(chanceString, CultureInfo.InvariantCulture);
						percentPicked = true; 
					} else {
						// An option without "(n)" gets an equal share, 100 divided by the option
						// count: "X|Y|Z" gives 33.3 each.
						percentChance = 100f / phaseToSpawn.Length;   
					}
					
					chance = percentChance;
					
					// Chances accumulate. For "X(30)|Y(70)" a roll of 40 fails X (40 > 30), then
					// Y's chance becomes 70 + 30 = 100 and Y is picked.
					if( runningPercentChance > 0 ) {
						chance += runningPercentChance;
					}
					
					if( randMoldiePick <= chance ) {
						phasePattern = phaseSpawn;
						if( percentPicked ) {
							// A picked option carrying "(n)" is cut to its first character, so
							// codes that carry a chance must be one character long.
							phasePattern = phasePattern.Substring(0, 1);
						}
						break;
					}
					
					runningPercentChance = chance;
				}
			}
			
			newPhase.PhasePattern = phasePattern;
			string prefabPath = null;
			// A code matching none of the five constants leaves Spawn null.
			if( phasePattern.Equals(GameConstants.ENEMY_CODE_DRONE)){
				prefabPath = GameConstants.ENEMY_DRONE;
			} else if( phasePattern.Equals(GameConstants.ENEMY_CODE_BEAST)) {
				prefabPath = GameConstants.ENEMY_BEAST;
			} else if( phasePattern.Equals(GameConstants.ENEMY_CODE_SPITTER)) {
				prefabPath = GameConstants.ENEMY_SPITTER;
			} else if( phasePattern.Equals(GameConstants.ENEMY_CODE_TWIN)) {
				prefabPath = GameConstants.ENEMY_TWIN;
			} else if( phasePattern.Equals(GameConstants.ENEMY_CODE_BLOB)) {
				prefabPath = GameConstants.ENEMY_BLOB;
			} 
			
			newPhase.Spawn = prefabPath;
			spawnPhases.Add(newPhase);
		}
		
		newWave.Phases = spawnPhases.ToArray();
		return newWave;
	}
	
	
	/// <summary>
	/// Counts every code in every phase, all '|' alternatives included, into enemyCounts. Each key
	/// must already exist or the ++ throws KeyNotFoundException. An option written with "(n)" does
	/// not equal a bare code and is not counted.
	/// </summary>
	public void Decode(string pattern, float phaseDelay, Dictionary<MoldieType, int> enemyCounts){
		char start = '[';
		char end = ']';
		char trigger = '@';
		char phaseDel = '|';
		char commaDel = ',';
		
		SpawnWave newWave = new SpawnWave();
		newWave.phaseDelay = phaseDelay;
		
		string realPattern = pattern.Substring(pattern.IndexOf(start), pattern.IndexOf(end) - pattern.IndexOf(start) + 1);
		realPattern = realPattern.Substring(1, realPattern.Length - 2);
		int triggerStart = pattern.IndexOf(trigger) + 1;
		int triggerLength = pattern.Length - triggerStart;
		string triggerStr = pattern.Substring(triggerStart, triggerLength);
		
		newWave.triggerAt = float.Parse(triggerStr, CultureInfo.InvariantCulture);
		
		string[] phases = realPattern.Split(commaDel);
		
		foreach(string phase in phases){
			string[] phaseToSpawn = phase.Split(phaseDel);
	        foreach(string pat in phaseToSpawn ) {
				if( pat.Equals(GameConstants.ENEMY_CODE_DRONE)){
					enemyCounts[MoldieType.DRONE]++;
				} else if( pat.Equals(GameConstants.ENEMY_CODE_BEAST)) {
					enemyCounts[MoldieType.BEAST]++;
				} else if( pat.Equals(GameConstants.ENEMY_CODE_SPITTER)) {
					enemyCounts[MoldieType.SPITTER]++;
				} else if( pat.Equals(GameConstants.ENEMY_CODE_TWIN)) {
					enemyCounts[MoldieType.TWIN]++;
				} else if( pat.Equals(GameConstants.ENEMY_CODE_BLOB)) {
					enemyCounts[MoldieType.BLOB]++;
				} 
			}
		}
	}	
}
