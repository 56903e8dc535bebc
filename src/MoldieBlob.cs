/*
 * A blob that never attacks directly. Once it is visible, its attack timer pulses heal other
 * Moldie-tagged enemies nearby. StartOvertake starts a takeover countdown whose length depends on
 * difficulty. When the countdown ends, the blob deals boomDamage to currentTarget once and stops
 * both timers. Death or despawn cancels the takeover and clears its particles. An elite blob also
 * dispatches drone spawn events when it dies.
 */
using UnityEngine;

public class MoldieBlob : BaseEnemy
{
	public ParticleSystem takeOver;
	public int[] takeOverTimes;
	public int eliteSpawns = 5;
	public float boomDamage = 500;
	
	private SpriteRenderer[] liveBlob;
	private Timer takeOverTimer;
	private ParticleSystem geyserDeath;
	
	public override void Start ()
	{
		base.Start ();
		PlayerProfile profile = PlayerProfile.GetInstance();
		if (profile.Difficulty == 0)
		{
			// Difficulty 0 gives the heal timer a duration of 10.
			attackTimer.UseNewTime(10);
		}

		geyserDeath = transform.Find("ps_geyser_death").GetComponent<ParticleSystem>();	
		
		// Integer Random.Range excludes its upper bound, so part 0 gets blob sprite 0–2 and part 1
		// gets sprite 3–5.
		int blobVariant = Random.Range(0, 3);
		Sprite[] blobs = GUIManager.GetInstance().blobSprites;
		variableParts[0].sprite = blobs[blobVariant];
		
		blobVariant = Random.Range(3, 6);
		variableParts[1].sprite = blobs[blobVariant];
		
		// takeOverTimes is indexed by difficulty and needs an entry for each level. The particle
		// lifetime is set to the same duration as the timer.
		takeOverTimer = TimerFactory.GetInstance().CreateTimer(takeOverTimes[profile.Difficulty]);
		takeOver.startLifetime = takeOverTimes[profile.Difficulty];



	}
	
	protected override void TriggerVisible()
	{
		base.TriggerVisible();
		// Heal pulses start only once the blob becomes visible.
		attackTimer.StartTimer();
	}

	public override void FixedUpdate()
	{
		base.FixedUpdate();
		// A paused or dying blob neither heals nor finishes a takeover.
		if (currentState != EnemyState.PAUSED && currentState != EnemyState.DIE)
		{
			if (attackTimer.HasStarted() && attackTimer.Update())
			{
				HealMoldies();				
			}
			
			// takeOverTimer runs only after StartOvertake. On expiry the target takes boomDamage
			// once, and both timers stop, so healing ends too.
			if (takeOverTimer.HasStarted() && takeOverTimer.Update() )
			{
				currentTarget.TakeDamage(boomDamage, this);
				takeOver.Stop();
				takeOverTimer.StopTimer();
				attackTimer.StopTimer();
			}			
		}
	}
	
	public void ClearOvertake()
	{
		takeOver.Clear();
	}
	
	protected override void DoAttack()
	{
	}
	
	
	public override void Die()
	{
		// The state check keeps a second Die call from repeating the spawns and effects.
		if (currentState != EnemyState.DIE)
		{
			// An elite blob dispatches eliteSpawns drone spawn events, five by default, before the
			// base death runs.
			if(elite)
			{
				for (int i = 0; i < eliteSpawns; i++)
				{
					GameEvent droneSpawnEvent = new GameEvent(
						MoldicideEvent.MOLDIE_SPAWN, 
						0, 
						0, 
						GameConstants.ENEMY_DRONE);
					GameEventManager.DispatchEvent( droneSpawnEvent);
				}
			}
			base.Die();
			// A takeover still counting down is cancelled, so a dead blob never deals boomDamage.
			if (takeOverTimer.HasStarted())
			{
				takeOverTimer.StopTimer();
				takeOver.Stop();
			}
			geyserDeath.Play ();
		}
	}
	
	public void TriggerDespawn()
	{
		Despawn();
	}
	
	/// <summary>
	/// Both particle effects are stopped and cleared, so the blob leaves no lingering particles
	/// when it despawns.
	/// </summary>
	public override void Despawn()
	{
		geyserDeath.Stop();
		if (takeOver.isPlaying)
		{
			takeOver.Stop();
		}
		takeOver.Clear();	
		base.Despawn();	
	}
	

	public void StartOvertake()
	{
		if (!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn) {
			sfxPlayer.clip = attackClip;
			sfxPlayer.Play();
		}

		takeOverTimer.StartTimer();
		takeOver.Play();
	}

	private void HealMoldies()
	{
		// Every collider within radius specialModifier that is tagged Moldie gets its own random
		// heal between minDamage and maxDamage. The blob's own Heal does nothing, so it cannot
		// heal itself.
		Collider2D[] healTargets = Physics2D.OverlapCircleAll(transform.position, specialModifier);
		foreach ( Collider2D hit in healTargets ) 
		{
			if ( hit.gameObject.CompareTag( "Moldie" ))
			{
				float healAmt = Random.Range(minDamage, maxDamage);
				hit.gameObject.GetComponent<BaseEnemy>().Heal(healAmt);
			}
		}
	}

	public override void Heal(float amt)
	{
		//do nothing
	}

	protected override void UpdateBurnedSprites()
	{
		variableParts[2].sprite = GUIManager.GetInstance().blobBurnedSprites[0];

	}

	protected override void RevertSprites()
	{
		variableParts[2].sprite = null;
	}


	protected override void StopAnimator ()
	{
		//do nothing
	}

	protected override void StartAnimator ()
	{
		//do nothing
	}

	protected override void SetAttackParams ()
	{
		// Base parameters are applied first, then these two values override them.
		base.SetAttackParams ();
		showHitAnimation = false;
		maxHits = 1000;
	}

	public override void TakeExplosiveDamage(float amount)
	{
		
		if (!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn) {
			sfxPlayer.clip = hitClip;
			sfxPlayer.Play();
		}

		// Damage lands before the state check, so a blob that this hit kills skips the hit and
		// burn effects.
		TakeDamage(amount);
		if (currentState == EnemyState.DIE || currentState == EnemyState.PAUSED)
		{
			return;
		}
		
		// The hit flash and hit animation are skipped while the blob is attacking.
		if (currentState != EnemyState.ATTACK)
		{
			impact.Play();
			anim.SetBool(GUIManager.GetInstance()._boolHit, true);
		}
		
		
		// burned limits the burned sprite swap to the first explosive hit.
		if (!burned )
		{
			UpdateBurnedSprites();
			burned = true;
		}

		if( !fire.isPlaying )
		{
			fire.Play();
		}
	}
}
