/*
 * Base defence: holds a strength value, and its TakeDamage ignores hits unless a subclass
 * overrides it.
 */
using UnityEngine;

public class Defence : MonoBehaviour
{
	public float strength;
	
    public virtual void TakeDamage(float damage, BaseEnemy reflectTarget)
    {
		//do nothing
    }
}
