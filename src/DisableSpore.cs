/*
 * Spit projectile that stops on a Barrier and damages it as a SPITTER hit. If the weapon button is
 * visible, the spore disables it and starts disableTimer. Update re-enables the button and returns
 * the spore to SpitPool when that timer fires. If the button is hidden, the spore is hidden and
 * pooled at once.
 */
using UnityEngine;

public class DisableSpore : MoldieSpore 
{
	protected void Update()
	{
		if(sporeActive && disableTimer.HasStarted() && disableTimer.Update())
		{
			GUIManager.GetInstance().GetWeaponButton().Enable();
			disableTimer.StopTimer();
			SpitPool.GetInstance().CheckIn(this);
		}
	}
	
	protected override void OnTriggerEnter2D(Collider2D hit)
	{
		if(hit.gameObject.CompareTag("Barrier"))
		{			
			rb.velocity = Vector2.zero;
			
			Barrier barrier = hit.gameObject.GetComponent<Barrier>();
			
			if(barrier != null)
			{
				barrier.Hit(MoldieType.SPITTER);	
				
				WeaponClickAction weaponButton = GUIManager.GetInstance().GetWeaponButton();
				
				if(weaponButton.IsVisible())
				{
					weaponButton.Disable();
					disableTimer.StartTimer();
				}
				else
				{
					spitRenderer.enabled = false;
					SpitPool.GetInstance().CheckIn(this);
				}				
			}
		}
	}
}
