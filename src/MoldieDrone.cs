/*
 * The basic moldie enemy. AttackSplash registers a hit of its type on the barrier, resets its hit
 * count and switches the hat to an attack sprite. RevertHat and Despawn switch the hat back. Hat
 * sprites come from droneSprites at fixed indexes, with separate burned and unburned pairs. Its
 * special attack removes a random tile from the letter grid.
 */
using UnityEngine;

public class MoldieDrone : BaseEnemy
{
	public SpriteRenderer hat;
	
	public override void Start()
	{
		base.Start();
	}
	
	public void RevertHat()
	{
		if (burned)
		{
			hat.sprite = GUIManager.GetInstance().droneSprites[29];
		}
		else
		{
			hat.sprite = GUIManager.GetInstance().droneSprites[27];
		}
	}
	
	public void AttackSplash()
	{
		GUIManager.GetInstance().Barrier.Hit(type);
		ResetCurrentHits();
		// hat may be unassigned, so hat changes in this method are guarded.
		if (hat != null)
		{
			if (burned)
			{
				hat.sprite = GUIManager.GetInstance().droneSprites[30];
			}
			else
			{
				hat.sprite = GUIManager.GetInstance().droneSprites[28];
			}
		}
		
	}
	
	protected override void DoSpecialAttack()
	{
      
		// Remove random tile
		GameObject.FindGameObjectWithTag("LetterGrid").GetComponent<LetterGrid>().RemoveRandomTile();
	}
	
	public override void Despawn()
	{
		if (hat != null)
		{
			// The hat gets the same sprite RevertHat picks for an unburned drone.
			hat.sprite = GUIManager.GetInstance().droneSprites[27];
		}
		base.Despawn();
	}
	
	protected override  void UpdateBurnedSprites()
	{
		base.UpdateBurnedSprites(GUIManager.GetInstance().droneBurnedSprites);
		if (hat != null)
		{
			hat.sprite = GUIManager.GetInstance().droneSprites[29];
		}
	}
	
	protected override  void RevertSprites()
	{
		base.RevertSprites(GUIManager.GetInstance().droneSprites);
	}
}
