/*
 * Shared names, codes and positions with no behaviour. The enemy prefab paths already include
 * ENEMY_PREFAB_PATH, while the weapon prefab names are bare and sit beside WEAPON_PREFAB_PATH.
 * Screens are laid out at separate points in the world: the camera moves along x for success and
 * fail and up for settings, keeping z at -10.
 */
using UnityEngine;

public static class GameConstants
{
	public const string WEAPON_PREFAB_PATH = "Prefabs/Weapon/";
	public const string WEAPON_PREFAB_CANNON = "WeaponCannon";
	public const string WEAPON_PREFAB_CANNON_2 = "WeaponCannon2";
	public const string WEAPON_PREFAB_FLAME = "WeaponFlame";
	public const string WEAPON_PREFAB_FLAME_2 = "WeaponFlame2";
	public const string WEAPON_PREFAB_ROCKET = "WeaponRocket";
	public const string WEAPON_PREFAB_ROCKET_2 = "WeaponRocket2";
	public const string WEAPON_PREFAB_LASER = "WeaponLaser";

	public const string ENEMY_PREFAB_PATH = "Prefabs/Enemy/";
	public const string ENEMY_DRONE = ENEMY_PREFAB_PATH + "MoldieDrone";
	public const string ENEMY_BEAST = ENEMY_PREFAB_PATH + "MoldieBeast";
	public const string ENEMY_SPITTER = ENEMY_PREFAB_PATH + "MoldieSpitter";
	public const string ENEMY_TWIN = ENEMY_PREFAB_PATH + "MoldieTwin";
	public const string ENEMY_BLOB = ENEMY_PREFAB_PATH + "MoldieBlob";

	// one character each: spawn patterns are read a character at a time
	public const string ENEMY_CODE_DRONE = "d";
	public const string ENEMY_CODE_BEAST = "b";
	public const string ENEMY_CODE_SPITTER = "s";
	public const string ENEMY_CODE_TWIN = "t";
	public const string ENEMY_CODE_BLOB = "o";

	public const float PHASE_DELAY_DEFAULT = 3f;

	public static readonly Vector3 CAMERA_GAME_POSITION = new Vector3(0, 0, -10);
	public static readonly Vector3 CAMERA_SUCCESS_POSITION = new Vector3(20, 0, -10);
	public static readonly Vector3 CAMERA_FAIL_POSITION = new Vector3(40, 0, -10);
	public static readonly Vector3 CAMERA_SETTINGS_POSITION = new Vector3(0, 20, -10);
	/// <summary>
	/// The success and fail overlays share x with their camera positions at z 0, so
	/// GUIManager.MoveTransition with one of these puts the overlay in front of that camera.
	/// </summary>
	public static readonly Vector3 OVERLAY_SUCCESS_POSITION = new Vector3(20, 0, 0);
	public static readonly Vector3 OVERLAY_FAIL_POSITION = new Vector3(40, 0, 0);
	public static readonly Vector3 OVERLAY_RESET_POSITION = new Vector3(0, 0, 0);
	public static readonly Vector3 OVERLAY_SETTING_POSITION = new Vector3(60, 0, 0);

	public static readonly Color COLOR_SELECTION = Color.white;

	// index into SpriteCache.Triggers
	public const int SPRITE_WEAPON_GUI_CANCEL = 1;
}
