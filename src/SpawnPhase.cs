/*
 * Plain data for one phase of a wave. Decode fills PhasePattern with the chosen code and Spawn
 * with its prefab path or null. SpawnWave.Update sets Triggered the first frame the phase is
 * active, so its spawn event is dispatched once. MultiSpawn and PercentChance are set only through
 * the three-argument constructor and are read only by ToString.
 */
using UnityEngine;
using System.Text;

[System.Serializable]
public class SpawnPhase {
	
	private string spawn;
	private string phasePattern;
	private bool multiSpawn;
	private float percentChance;
	private bool triggered;

	public SpawnPhase () {
	}
	
	public SpawnPhase(string pattern, bool multiSpawn, float percentChance ){
		phasePattern = pattern;
		this.multiSpawn = multiSpawn;
		this.percentChance = percentChance;
	}

	public string Spawn{
		get {
			return spawn;
		}
		
		set {
			spawn = value;
		}
	}
	
	public string PhasePattern{
		get{
			return phasePattern;
		}		
		set {
			phasePattern = value;
		}
	}
	
	public bool MultiSpawn{
		get{
			return multiSpawn;
		}		
		set {
			multiSpawn = value;
		}
	}
	
	public float PercentChance{
		get {
			return percentChance;
		}
		
		set {
			percentChance = value;			
		}
	}
	
	public bool Triggered{
		get {
			return triggered;
		} 
		set {
			triggered = value;
		}
	}
	
	public override string ToString () {
		StringBuilder sb = new StringBuilder("Phase pattern: " + phasePattern)
			.Append(" multiSpawn: " + multiSpawn)
			.Append(" percentChance: " + percentChance);
		return sb.ToString();		
	}
}
