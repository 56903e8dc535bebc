/*
 * Spawns the WEAPON_PREFAB_ROCKET_2 prefab into the game level that GUIManager holds.
 */
using UnityEngine;

public class CheatLevel : MonoBehaviour {

    public void Cheat(){
        GUIManager.GetInstance().GameLevel.SpawnWeapon(GameConstants.WEAPON_PREFAB_ROCKET_2);
    }
}
