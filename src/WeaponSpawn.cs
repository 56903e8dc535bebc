/*
 * Carries a single public flag, isOccupied, which starts false.
 */
using UnityEngine;

public class WeaponSpawn : MonoBehaviour {

  public bool isOccupied = false;
	
}
