/*
 * Holds one set of enemy stats, such as think time, speed, hit points, damage range and elite
 * flag, tagged with the moldie type they apply to.
 */
using UnityEngine;

public class MoldieFilter : MonoBehaviour {
	
	public float thinkTime = .5f;
	public float maxSpeed = 2.0f;
	
	public float hitPoints;
	public float minDamage;
	public float maxDamage;
	public float attackSpeed;
	public float specialAttackFrequency = 20;
	public bool elite;
	public float specialModifier;
	public MoldieType appliesTo;
	

	
}
