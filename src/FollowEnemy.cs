/*
 * Each frame, places this object at the assigned enemy's position plus offset, and does nothing
 * while no enemy is set.
 */
using UnityEngine;

public class FollowEnemy : MonoBehaviour 
{
	public Vector3 offset;	
	public Transform enemy;
	
	public void SetEnemy(Transform enemy)
	{
		this.enemy = enemy;
	}
	
	void Awake()
	{
		
	}
	
	void Update()
	{
		if(enemy != null)
		{
			transform.position = enemy.position + offset;
		}
	}
}
