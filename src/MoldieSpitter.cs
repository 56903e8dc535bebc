/*
 * A ranged enemy that walks toward the barrier until it is within a random share of its starting
 * squared distance. It then switches to attack parameters for good, until Reset. Spit fires a
 * pooled spore carrying a rolled damage value and a letter-disable duration, and an elite may also
 * fire goop. The head mesh is shown only between Activate and Die.
 */
using UnityEngine;


public class MoldieSpitter : BaseEnemy {


	protected float attackDistance;
	protected bool attackTriggered;
	protected SkinnedMeshRenderer moldHead;
	protected Vector3 barrierPosition;

	
	public float screenDistanceMin = .35f;
	public float screenDistanceMax = .45f;
	
	
	public override void Start()
	{
		base.Start();
		// Without a barrier, barrierPosition stays at the origin and distances are measured from
		// there.
		if (GUIManager.GetInstance().Barrier)
		{
			barrierPosition =  GUIManager.GetInstance().Barrier.transform.position;
		}
		
		// Distances are squared. Starting 4 units away gives 16, so the default trigger falls
		// between 5.6 and 7.2, about 2.4 to 2.7 units from the barrier.
		float distance = Vector2.SqrMagnitude((Vector2)(transform.position - barrierPosition));
		float distanceMin = distance * screenDistanceMin;
		float distanceMax = distance * screenDistanceMax;
		
		moldHead = GetComponentInChildren<SkinnedMeshRenderer>();
		
		if (moldHead != null)
			
      {
			moldHead.enabled = false;
		}
		
		
		attackDistance = Random.Range(distanceMin, distanceMax);
	}
	
	public override void Die()
	{
		base.Die ();
		if (moldHead != null)
      {
			moldHead.enabled = false;
		}
	}
	
	public override void Activate ()
	{
		base.Activate();
		if (moldHead != null)
      {
			moldHead.enabled = true;
		}
	}
	
	public override void FixedUpdate()
	{
		
		// Once set, attackTriggered stays set until Reset, so the distance check runs only while
		// approaching.
		if (!attackTriggered)
		{
			float distance = Vector2.SqrMagnitude((Vector2)(transform.position - barrierPosition));
			
			if (distance <  attackDistance)
			{
				attackTriggered = true;
				// The switch is made before base.FixedUpdate runs, so the base update already sees
				// the attack parameters.
				SetAttackParams();
			}
		}
		
		base.FixedUpdate();
	}
	
	protected override void DoThink()
	{
		
		// thinkTimer.Update runs first, so the timer advances on every think. Only an expired
		// timer with an attack triggered re-applies the attack parameters; every other case falls
		// to the base think.
		if (thinkTimer.Update() && attackTriggered)
		{
			SetAttackParams();
		}
		else
		{
			base.DoThink();
		}
	}


	protected override void DoAttack ()
	{
		
	}
	
	public void Spit()
	{

		if (!sfxPlayer.isPlaying  && AudioDirector.Instance.sfxOn) {
			sfxPlayer.clip = attackClip;
			sfxPlayer.Play();
		}


		// variant+attackOffset selects the attack face from spriteCache, and ResetEyes switches
		// back using baseOffset.
		head.sprite = spriteCache[variant+attackOffset];
		ResetCurrentHits();
		
		// The spore comes from SpitPool and is placed at the spitter's x while keeping its own y.
		// Its damage is rolled now, between minDamage and maxDamage.
		MoldieSpore sporeBall = (MoldieSpore) SpitPool.GetInstance().CheckOut(GameConstants.ENEMY_PREFAB_PATH + "moldSpore");
		sporeBall.spitter = this;
		sporeBall.transform.position = new Vector2(transform.position.x,sporeBall.transform.position.y);
		sporeBall.damage = Random.Range(minDamage, maxDamage);
		sporeBall.disableDuration = specialModifier;
		sporeBall.Activate();
		
		if (elite)
		{
			// Elite only: specialAttackFrequency is a percent chance per spit, 20 by default.
			if (Random.Range(0, 100) < specialAttackFrequency )
			{
				
				DisableSpore goop = (DisableSpore) SpitPool.GetInstance().CheckOut(GameConstants.ENEMY_PREFAB_PATH + "goop");
				goop.transform.position = new Vector2(transform.position.x, goop.transform.position.y);
				goop.Activate();
			}
		}
	}
	
	protected override void UpdateBurnedSprites()
	{
		base.UpdateBurnedSprites(GUIManager.GetInstance().spitterBurnedSprites);
	}
	
	protected override void RevertSprites()
	{
		base.RevertSprites(GUIManager.GetInstance().spitterSprites);
	}

	public override void OnTriggerEnter2D( Collider2D hit ) 
	{
		// Only contact with the object named MoldieVisiblePoint counts, and only while
		// becameVisible is still false.
		if (hit.gameObject.name.Equals("MoldieVisiblePoint"))
		{
			if ( !becameVisible )	
			{
				TriggerVisible();
			}
		}		
	}
	public override void Reset()
	{
		base.Reset(); 
		// Clearing the flag lets a pooled spitter walk in and trigger its attack again.
		attackTriggered = false;
	}
	
	public override void Think()
	{
		base.Think ();
	}

	public void ResetEyes()
	{
		head.sprite = spriteCache[variant+baseOffset];
	}
}
