/// <summary>
/// States of a Moldie; BaseWeapon treats DIE and PAUSED as a lost target.
/// </summary>
public enum EnemyState
{
	THINK,
	MOVE,
	ATTACK,
	DIE,
	PAUSED
}
