/*
 * Drives one pooled enemy through a state machine. FixedUpdate runs Move, DoThink or DoAttack
 * according to currentState, then ticks a damage-over-time timer separately. Trigger contacts
 * start attacks. Ballistic, explosive and burn hits all pass through TakeDamage, which updates the
 * health pips and calls Die at zero. Start and Activate share the ready flag: whichever runs first
 * only sets it, and the later call switches the object on. Reset returns the enemy to a hidden,
 * PAUSED state until the next Activate sets THINK.
 */
using UnityEngine;

public class BaseEnemy : PooledObject
{
	public AudioSource sfxPlayer;
	public AudioClip spawnClip;
	public AudioClip spawnAltClip;
	public AudioClip hitClip;
	public AudioClip attackClip;
	public AudioClip dieClip;
	public AudioClip dieAltClip;
	public MoldieType type;
	public bool upgradeApplied = false;
	/// <summary>
	/// Hit-point levels below which pips 0 to n-2 go inactive. SetPipThresholds builds them from
	/// hitPoints, so there is one entry fewer than healthPips.
	/// </summary>
	protected float[] pipThresholds;
	public float thinkTime = .5f;
	public float hitPoints;
	public float minDamage;
	public float maxDamage;
	public float attackSpeed;
	public float maxSpeed = 2f;
	public float acceleration = .1f;
	public float specialAttackFrequency = 20f;
	public SpriteRenderer[] variableParts;
	public SpriteRenderer head;
	/// <summary>
	/// These offsets are added to variant (1 to 3) to index spriteCache for the head sprite in each
	/// pose.
	/// </summary>
	public int baseOffset;
	public int hitOffset;
	public int deathOffset;
	public int attackOffset;
	/// <summary>
	/// First spriteCache index of this variant's body sprites. It is set while randomizing and
	/// reused when burned sprites are applied or reverted.
	/// </summary>
	protected int offset;	
	/// <summary>
	/// Start indexes this by PlayerProfile difficulty, so it needs an entry for every difficulty
	/// value in use.
	/// </summary>
	public float[] thinkByDifficulty;	
	protected int totalHealth;
	public int id;
	public bool elite = false;
	public EnemyState currentState;
	public float specialModifier;
	protected float currentSpeed;
	protected Defence currentTarget;
	protected Animator anim;	
	protected Timer thinkTimer;	
	protected Timer attackTimer;
	protected bool becameVisible = false;
	protected bool showHitAnimation = true;
	/// <summary>
	/// Stun hits counted since the last Think from MOVE. Reaching maxHits turns showHitAnimation
	/// off.
	/// </summary>
	public int maxHits;
	protected int currentHits;
	/// <summary>
	/// dotDamage is applied each time dotTimer fires, and dotTicks counts down the applications
	/// that remain.
	/// </summary>
	private float dotDamage;
	private Timer dotTimer;
	private int dotTicks;
	protected bool burned;
	protected ParticleSystem fire;
	protected ParticleSystem smoke;
	protected ParticleSystem impact;
	protected ParticleSystem heal;
	public SpriteRenderer eliteFlag;
	public Sprite flagSprite;
	public SpriteRenderer[] healthPips;
	public Sprite activePip, inactivePip;
	/// <summary>
	/// resetHp is what Reset restores hitPoints to. maxHp caps Heal and is set only by SetScale.
	/// </summary>
	private float resetHp, maxHp;
	protected Sprite[] spriteCache;
	/// <summary>
	/// The child renderers that Hide and Show toggle.
	/// </summary>
	protected SpriteRenderer[] renderers;
	protected int variant;
	private bool ready = false;
	private Puppet2D_GlobalControl animationController;
	
	void Awake()
	{
		animationController = GetComponent<Puppet2D_GlobalControl>();
	}
	
	public virtual void Start()
	{
		anim = GetComponent<Animator> ();
		anim.enabled = false;
		// Captures the configured hit points before any damage so that Reset can restore them.
		resetHp = hitPoints;
	
		// The named particle children must exist, because GetComponent is called on each lookup
		// result directly.
		if(!smoke)
			smoke = transform.Find ("ps_smoke").GetComponent<ParticleSystem>();
		fire = transform.Find ("ps_fire").GetComponent<ParticleSystem>();		
		impact = transform.Find ("ps_spore_body_hit").GetComponent<ParticleSystem>();		
		
		// BLOB enemies skip this lookup, which leaves heal null for them.
		if(type != MoldieType.BLOB)
			heal = transform.Find ("ps_heal").GetComponent<ParticleSystem>();
		
		attackTimer = TimerFactory.GetInstance ().CreateTimer (attackSpeed);		
		
		// Replaces the inspector thinkTime before Activate builds thinkTimer from it.
		thinkTime = thinkByDifficulty[PlayerProfile.GetInstance().Difficulty];
		
		// Types with no case here leave spriteCache and variant unset.
		switch(type)
		{
			case MoldieType.DRONE:
				spriteCache = GUIManager.GetInstance().droneSprites;
				RandomizeModel(spriteCache);
				break;
			case MoldieType.BEAST:
				spriteCache = GUIManager.GetInstance().beastSprites;
				RandomizeTorso(spriteCache);
				break;
			case MoldieType.SPITTER:
				spriteCache = GUIManager.GetInstance().spitterSprites;
				RandomizeModel(spriteCache);
				break;
			case MoldieType.TWIN:
				spriteCache = GUIManager.GetInstance().twinSprites;
				RandomizeModel(spriteCache);
				break;
		}				
		
		SpriteRenderer[] orderRenderers = GetComponentsInChildren<SpriteRenderer>();
		
		// Successive enemies alternate sort orders. Starting from 0, the first takes 0 and bumps
		// the counter to 1; the next takes 1, and the counter then wraps from 2 back to 0.
		int order = GameLevel.globalSpriteOrder;
		GameLevel.globalSpriteOrder++;
		
		foreach(SpriteRenderer r in orderRenderers)
		{
			r.sortingOrder = order;
		}
		foreach(LayerControl lc in GetComponentsInChildren<LayerControl>())
		{
			lc.orderInLayer = order;
		}
		
		if(GameLevel.globalSpriteOrder == 2)
			GameLevel.globalSpriteOrder = 0;		
		
		// Renderers without a sprite are kept. Those whose sprite name contains Bone or Control
		// are dropped, so Show never reveals rig helpers.
		SpriteRenderer[] tmpRenderers = GetComponentsInChildren<SpriteRenderer>();
		System.Collections.Generic.List<SpriteRenderer> list = new System.Collections.Generic.List<SpriteRenderer>();
						
		for(int i = 0; i < tmpRenderers.Length; i++)
		{
			if(tmpRenderers[i].sprite == null)
			{
				list.Add(tmpRenderers[i]);
				continue;
			}
			else if(!tmpRenderers[i].sprite.name.Contains("Bone") &&
			   !tmpRenderers[i].sprite.name.Contains("Control"))
			{
				list.Add(tmpRenderers[i]);
			}
		}
		
		renderers = list.ToArray();
				
		// The first pass hides the object and marks it ready. If Activate already set ready, Start
		// shows the object instead.
		if(!ready)
		{
			TurnOff ();
			ready = true;
		}
		else
		{
			TurnOn();
		}
		
	}
	
	protected virtual void StopAnimator()
	{
		animationController.StopAnimation();	
	}
	
	protected virtual void StartAnimator()
	{
		animationController.StartAnimation();	
	}
	
	public void Hide()
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
		
		anim.enabled = false;
		
		StopAnimator();
	}
	
	public void Show()
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = true;
		}
		
		anim.enabled = true;
		
		StartAnimator();
	}
	
	protected void TurnOff()
	{
		enabled = false;
		Hide();
	}
	
	protected void TurnOn()
	{
		enabled = true;
		Show();
	}
	
	/// <summary>
	/// Splits hitPoints evenly across the pips. For example, 100 hit points and 4 pips give s = 25
	/// and thresholds [75, 50, 25]. The last pip has no threshold. healthPips needs at least one
	/// entry.
	/// </summary>
	protected void SetPipThresholds()
	{
		pipThresholds = new float[healthPips.Length-1];
		float s = hitPoints/healthPips.Length;
		for(int i = 0; i < pipThresholds.Length; i++)		
		{
			pipThresholds[i] = s*(pipThresholds.Length-i);
		}
	}
	
	public virtual void Activate()
	{		
		if(ready)
		{
			TurnOn();
		}
		else
		{
			ready = true;
		}
		
		SetPipThresholds();
		
		thinkTimer = TimerFactory.GetInstance().CreateTimer(thinkTime);
		showHitAnimation = true;
		currentState = EnemyState.THINK;
		
		if(thinkTimer != null && !thinkTimer.HasStarted())
		{
			thinkTimer.StartTimer();
		}
		if(anim != null)
			anim.enabled = true;
		
		StartAnimator();
	}
	
	/// <summary>
	/// Sets the Heal cap from the current hitPoints by difficulty: 2x at 0, 5x at 2 or 3, and 3x
	/// otherwise. For example, 40 hit points at difficulty 1 caps healing at 120. It also rebases
	/// resetHp on the current value.
	/// </summary>
	public void SetScale()
	{
		PlayerProfile profile = PlayerProfile.GetInstance();
		
		if(profile.Difficulty == 0)
			maxHp = hitPoints * 2f;
		else if(profile.Difficulty == 2 || profile.Difficulty == 3)
			maxHp = hitPoints * 5f;
		else
			maxHp = hitPoints * 3f;
		
		resetHp = hitPoints;
	}
	
	protected void RandomizeModel(Sprite[] cache)
	{
		// The int Random.Range excludes its upper bound, so variant is 1, 2 or 3 and offset is 0,
		// 5 or 10, one block of five body sprites per variant.
		variant = Random.Range (1, 4); 
		offset = (variant-1)*5;
		// The last variable part is skipped. UpdateBurnedSprites and RevertSprites fill that slot
		// separately.
		for(int i = 0; i < variableParts.Length-1; i++)
		{
			variableParts[i].sprite = cache[i+offset];
		}
		if(head != null)
		{
			head.sprite = cache[variant+baseOffset];
		}
	}
	
	/// <summary>
	/// Torso sprites sit one per variant at cache[0] to cache[2], so only variableParts[0] changes.
	/// </summary>
	protected void RandomizeTorso(Sprite[] cache)
	{
		variant = Random.Range (1, 4); 
		offset = variant-1;
		variableParts[0].sprite = cache[offset];
		if(head != null)
		{
			head.sprite = cache[variant+baseOffset];
		}
	}
	
	/// <summary>
	/// DIE is final, and PAUSED can't be set this way; only Pause and Reset write PAUSED directly,
	/// and Pause leaves DIE as it is.
	/// </summary>
	protected void ChangeState(EnemyState state)
	{
		if(currentState != EnemyState.DIE && state != EnemyState.PAUSED)
		currentState = state;		
	}
	
	/// <summary>
	/// Disabling the component stops FixedUpdate, so movement, thinking, attacks and burn ticks all
	/// freeze. TakeDamage and Heal also ignore a paused enemy.
	/// </summary>
	public virtual void  Pause ()
	{
		enabled = false;
		if(currentState != EnemyState.DIE)
			currentState = EnemyState.PAUSED;		
		currentSpeed = 0f;
		anim.SetBool(GUIManager.GetInstance()._boolAttack, false);
        anim.SetFloat(GUIManager.GetInstance()._floatSpeed, currentSpeed);
	}
	
	public virtual void  Resume ()
	{
		// ChangeState keeps a dead enemy in DIE, so only a living one returns to MOVE.
		ChangeState(EnemyState.MOVE);
		enabled = true;		
	}
	
	/// <summary>
	/// Acts only from MOVE. It halts the enemy, clears the stun count and restarts the think
	/// countdown. DoThink returns the enemy to MOVE when that countdown fires.
	/// </summary>
	public virtual void Think()
	{		
		if(currentState == EnemyState.MOVE)
		{
			ResetCurrentHits();
			currentSpeed = 0f;			
			anim.SetFloat(GUIManager.GetInstance()._floatSpeed, currentSpeed);
			ChangeState(EnemyState.THINK);
			thinkTimer.StartTimer();
		}
		
	}
	
	protected virtual void DoThink()
	{
		if(thinkTimer.Update())
		{
			ChangeState(EnemyState.MOVE);
		}		
	}
	
	/// <summary>
	/// SmoothStep with the fixed acceleration as t eases speed toward maxSpeed each physics step.
	/// From 0 with maxSpeed 2 and t 0.1, speed becomes about 0.056. Movement is along x only.
	/// </summary>
	protected virtual void Move()
	{		
		currentSpeed = Mathf.SmoothStep(currentSpeed, maxSpeed, acceleration);		
		anim.SetFloat(GUIManager.GetInstance()._floatSpeed, currentSpeed);		
		transform.position = new Vector3(transform.position.x+(currentSpeed * Time.deltaTime), transform.position.y, transform.position.z);
	}
	
	/// <summary>
	/// Hit points can fall below zero. Die checks for DIE itself, so later hits do not rerun the
	/// death sequence.
	/// </summary>
	public virtual void TakeDamage(float amount)
	{		
		if(currentState == EnemyState.PAUSED)
		{			
			return;
		}
		
		hitPoints-=amount;
		DiagnosticManager.GetInstance().AddDamage((int)amount);
		
		SetHealthPips();
		if(hitPoints <= 0f)
		{
			Die ();
		}		
	}
	
	/// <summary>
	/// The burn tick in FixedUpdate calls this overload.
	/// </summary>
	public virtual void TakeDamage(float amount, bool forceAnimation)
	{
		if(currentState != EnemyState.PAUSED)
			TakeDamage(amount);
	}

	/// <summary>
	/// This only turns pips off. The last pip has no threshold and goes inactive only at zero or
	/// below.
	/// </summary>
	protected virtual void SetHealthPips()
	{
		for(int i = 0; i < pipThresholds.Length; i++)
		{			
			if(hitPoints < pipThresholds[i] && healthPips[i].sprite != inactivePip)
			{				
				healthPips[i].sprite = inactivePip;
			}
		}
		
		if(hitPoints <= 0f)
		{
			healthPips[pipThresholds.Length].sprite = inactivePip;
		}		
	}

	protected virtual void UpdateBurnedSprites()
	{
	}
	
	/// <summary>
	/// Body parts reuse the variant offset, and the last variable part takes the cache's final
	/// sprite. The base class calls the parameterless overloads.
	/// </summary>
	protected virtual void UpdateBurnedSprites(Sprite[] cache)
	{
		for(int i = 0; i < variableParts.Length-1; i++)
		{
			variableParts[i].sprite = cache[i+offset];
		}
		variableParts[variableParts.Length-1].sprite = cache[cache.Length-1];
	}
	
	protected virtual void RevertSprites()
	{
	}
	
	/// <summary>
	/// Restores the variant's body sprites and clears the last slot back to no sprite.
	/// </summary>
	protected virtual void RevertSprites(Sprite[] cache)
	{
		for(int i = 0; i < variableParts.Length-1; i++)
		{
			variableParts[i].sprite = cache[i+offset];
		}
		variableParts[variableParts.Length-1].sprite = null;
	}
	
	/// <summary>
	/// The hit sound plays only when nothing else is playing, and burned sprites are applied once
	/// per life. If the initial hit kills the enemy, or it is paused, no burn is set up.
	/// </summary>
	public virtual void TakeDotDamage(float initial, float dot, float duration, int ticks)
	{
		if(!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn)
		{
			sfxPlayer.clip = hitClip;
			sfxPlayer.Play();
		}
		
		if(!burned)
		{
			UpdateBurnedSprites();
			burned = true;
		}
		
		TakeDamage(initial);
			
		if(currentState == EnemyState.DIE || currentState == EnemyState.PAUSED) return;
		
		// A new burn replaces the per-tick damage and tick count and restarts the timer with the
		// new duration, so overlapping burns do not stack.
		dotDamage = dot;
		dotTicks = ticks;
		
		if(dotTimer == null)
		{
			dotTimer = TimerFactory.GetInstance().CreateTimer(duration);
		}
		if(dotTimer.HasStarted())		
		{
			dotTimer.StopTimer();
			dotTimer.UseNewTime(duration);
			dotTimer.StartTimer();
		}
		else
		{
			dotTimer.UseNewTime(duration);
			dotTimer.StartTimer();
		}
		
		if(!fire.isPlaying) fire.Play();
	}
	
	public void ResetCurrentHits()
	{
		currentHits = 0;
		showHitAnimation = true;
	}

	/// <summary>
	/// Each stun swaps in the hit head, plays the impact effect and calls Think. Think resets the
	/// count only when the enemy was moving, so hits add up only during a think pause or an attack.
	/// With maxHits 3, the third such hit turns stunning off.
	/// </summary>
	private void GetStunned()
	{
		if(head != null)
		{
			head.sprite = spriteCache[variant+hitOffset];
		}
		impact.Play();
		anim.SetBool(GUIManager.GetInstance()._boolHit, true);
		anim.SetFloat(GUIManager.GetInstance()._floatSpeed, 0f);
		
		currentHits++;
		if(currentHits >= maxHits)
		{
			showHitAnimation = false;
		}
		
		Think();
	}
	
	public virtual void TakeBallisticDamage(float amount)
	{
		if(!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn)
		{
			sfxPlayer.clip = hitClip;
			sfxPlayer.Play();
		}
		
		TakeDamage(amount);
		
		if(currentState == EnemyState.DIE || currentState == EnemyState.PAUSED) return;
		
		if(showHitAnimation)
		{
			GetStunned();
		}
	}
	
	/// <summary>
	/// Puts the head back in the attack or base pose to match the current state.
	/// </summary>
	public virtual void StopHitAnimation()
	{
		if(head != null)
		{
			if(currentState == EnemyState.ATTACK)
				head.sprite = spriteCache[variant+attackOffset];
			else
				head.sprite = spriteCache[variant+baseOffset];
		}
		anim.SetBool(GUIManager.GetInstance()._boolHit, false);
	}
	
	/// <summary>
	/// Explosions never halt the enemy or count toward maxHits. They set the hit flag, apply burned
	/// sprites once and start the fire effect without any burn ticks.
	/// </summary>
	public virtual void TakeExplosiveDamage(float amount)
	{
		if(!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn)
		{
			sfxPlayer.clip = hitClip;
			sfxPlayer.Play();
		}
		TakeDamage(amount);
		
		if(currentState == EnemyState.DIE || currentState == EnemyState.PAUSED) return;
		
		impact.Play();
		anim.SetBool(GUIManager.GetInstance()._boolHit, true);
		if(!burned)
		{
			UpdateBurnedSprites();
			burned = true;
		}
		if(!fire.isPlaying) fire.Play();
	}
	
	/// <summary>
	/// Enters ATTACK and starts attackTimer, so damage waits for that timer. It then broadcasts
	/// MOLDIE_ATTACK with this enemy's id.
	/// </summary>
	protected virtual void SetAttackParams()
	{		
		ChangeState(EnemyState.ATTACK);
		anim.SetFloat(GUIManager.GetInstance()._floatSpeed, 0f);
		anim.SetBool(GUIManager.GetInstance()._boolAttack, true);
		attackTimer.StartTimer();
		
		if(head != null)
		{
			head.sprite = spriteCache[variant+attackOffset];
		}
		
		GameEvent e = new GameEvent(MoldicideEvent.MOLDIE_ATTACK, id, 0, this);
		GameEventManager.DispatchEvent(e);		
	}
	
	protected virtual void DoAttack()
	{		
		// Each firing of attackTimer deals a random amount from minDamage to maxDamage to the
		// target.
		if(attackTimer.Update())
		{		
			if(currentTarget == null)
			{
				anim.SetBool(GUIManager.GetInstance()._boolAttack, false);
				// State is set to MOVE directly first, because Think only acts from MOVE. The
				// enemy then pauses before walking on.
				currentState = EnemyState.MOVE;
				Think();
				return;
			}
			float amount = Random.Range(minDamage, maxDamage);
			currentTarget.TakeDamage(amount, this);
			
			if(!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn)
			{
				sfxPlayer.clip = attackClip;
				sfxPlayer.Play();
			}
			
			if(elite)
			{
				// With the int overload of Random.Range, roll runs 0 to 99, so specialAttackFrequency
				// works as a percentage chance.
				int roll = Random.Range(0, 100);
				if(roll < specialAttackFrequency)
				{
					DoSpecialAttack();
				}
			}

			if(currentTarget.strength <= 0f)
			{				
				anim.SetBool(GUIManager.GetInstance()._boolAttack, false);
				currentState = EnemyState.MOVE;
				Think();
				return;
			}				
		}
	}
	
	protected virtual void DoSpecialAttack()
	{
	}

	/// <summary>
	/// Runs the current state's handler, then ticks the burn independently. Each firing of dotTimer
	/// applies one dotDamage. When dotTicks reaches 0, smoke replaces fire and the timer stops.
	/// </summary>
	public virtual void FixedUpdate()
	{
		if(currentState == EnemyState.MOVE)
		{			
			Move();
		}
		else if(currentState == EnemyState.THINK)
		{
			DoThink();
		}
		else if(currentState == EnemyState.ATTACK)
		{			
			DoAttack();
		}
		if(currentState != EnemyState.PAUSED || currentState != EnemyState.DIE)
		{
			if(dotTimer != null && dotTimer.HasStarted())
			{
				if(dotTimer.Update())
				{					
					TakeDamage(dotDamage, false);
					dotTicks--;					
					if(dotTicks == 0)
					{
						smoke.Play();
						fire.Stop();
						dotTimer.StopTimer();
					}
				}
			}
		}
	}
	
	public virtual void Die()
	{
		// Runs once per life. A random choice between the two death clips is made only when
		// dieAltClip exists.
		if(currentState != EnemyState.DIE)
		{
			if(head != null)
			{
				head.sprite = spriteCache[variant+deathOffset];
			}
			Show ();
			if(!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn)
			{
				if(dieAltClip != null)
				{
					int n = Random.Range(0, 2);
					if(n == 0)
						sfxPlayer.clip = dieClip;
					else
						sfxPlayer.clip = dieAltClip;
				}
				else
				{
					sfxPlayer.clip = dieClip;
				}
				sfxPlayer.Play();
			}
			ChangeState(EnemyState.DIE);
			// Disabling every Collider2D stops further triggers and hits. Despawn turns them back
			// on.
			Collider2D[] colls = GetComponents<Collider2D>();
			for(int i = 0; i < colls.Length; i++)
			{
				colls[i].enabled = false;
			}
			
			GameEvent e = new GameEvent(MoldicideEvent.MOLDIE_DEATH, 0, id, this);
			GameEventManager.DispatchEvent(e);
			
			showHitAnimation = false;
			currentHits = 0;
			
			thinkTimer.StopTimer();
			attackTimer.StopTimer();
			if(dotTimer != null && dotTimer.HasStarted())
			{
				dotTimer.StopTimer();
			}
			currentSpeed = 0f;			
			
			fire.Stop();			
			smoke.Stop ();
			impact.Stop();
			
			anim.SetFloat(GUIManager.GetInstance()._floatSpeed, 0f);
			anim.SetBool(GUIManager.GetInstance()._boolAttack, false);
			anim.SetBool(GUIManager.GetInstance()._boolHit, false);
			anim.SetTrigger(GUIManager.GetInstance()._triggerDeath);
		}
	}
	
	/// <summary>
	/// Ignored while PAUSED. It needs an object tagged SpawnPoint and keeps the current y while
	/// moving back to that object's x.
	/// </summary>
	public virtual void Despawn()
	{		
		if(currentState == EnemyState.PAUSED)
		{
			return;
		}
		transform.position = new Vector2(GameObject.FindGameObjectWithTag("SpawnPoint").transform.position.x, transform.position.y);
		Collider2D[] colls = GetComponents<Collider2D>();
		for(int i = 0; i < colls.Length; i++)
		{
			colls[i].enabled = true;
		}
		anim.SetTrigger(GUIManager.GetInstance()._triggerReset);
		MoldiePoolController.GetInstance().CheckIn(gameObject.GetComponent<PooledObject>());
		
		StopAnimator();
	}
	
	public virtual void OnTriggerEnter2D(Collider2D hit)
	{
		// The first contact with MoldieVisiblePoint announces the enemy. Other contacts named
		// barrier or tagged Defence start an attack unless the enemy is already attacking or dead.
		if(hit.gameObject.name.Equals("MoldieVisiblePoint") && !becameVisible)
		{			
			TriggerVisible();
		}
		else if(currentState != EnemyState.ATTACK && currentState != EnemyState.DIE)
		{
			if(hit.gameObject.name.Equals("barrier") || hit.gameObject.CompareTag("Defence"))
			{				
				currentSpeed = 0f;
				thinkTimer.StopTimer();
				// This can be null for an object matched only by name. DoAttack treats a null
				// target as no target and walks on.
				currentTarget = hit.gameObject.GetComponent<Defence>();
				SetAttackParams();
			}
		}
	}
	
	/// <summary>
	/// Adds amt up to maxHp, then sets every thresholded pip on or off again, because SetHealthPips
	/// only turns pips off. With thresholds [75, 50, 25], healing from 20 to 60 relights pips 1 and
	/// 2. The last pip is not touched.
	/// </summary>
	public virtual void Heal(float amt)
	{
		if(currentState != EnemyState.DIE && currentState != EnemyState.PAUSED)
		{
			hitPoints += amt;
			
			if(hitPoints >= maxHp) 
			{
				hitPoints = maxHp;
			}
			
			SetHealthPips();
			
			for(int i = 0; i < pipThresholds.Length; i++)
			{			
				if(hitPoints < pipThresholds[i])
				{				
					healthPips[i].sprite = inactivePip;
				}
				else
				{				
					healthPips[i].sprite = activePip;
				}				
			}
			
			heal.Play ();
		}
	}
	
	/// <summary>
	/// Broadcasts MOLDIE_TARGET with the game object and plays a spawn clip, choosing evenly when
	/// an alternate exists. becameVisible limits this to once until Reset.
	/// </summary>
	protected virtual void TriggerVisible()
	{
		GameEvent e = new GameEvent(MoldicideEvent.MOLDIE_TARGET, 0, id, gameObject);
		
		GameEventManager.DispatchEvent(e);
		
		if(!sfxPlayer.isPlaying && AudioDirector.Instance.sfxOn)
		{
			if(spawnAltClip != null)
			{
				int n = Random.Range(0, 2);
				if(n == 0)
					sfxPlayer.clip = spawnClip;
				else
					sfxPlayer.clip = spawnAltClip;
			}
			else
			{
				sfxPlayer.clip = spawnClip;
			}
				sfxPlayer.Play();
		}
				
		becameVisible = true;
	}
	
	protected void ResetHealthPips()
	{
		for(int i = 0; i < healthPips.Length; i++)
		{			
			healthPips[i].sprite = activePip;				
		}
	}
	
	/// <summary>
	/// Prepares a pooled enemy for reuse: base head, hit points from resetHp, unburned sprites, all
	/// pips lit, id -1, hidden.
	/// </summary>
	public override void Reset ()
	{		
		if(head != null)
		{
			head.sprite = spriteCache[variant+baseOffset];
		}
		
		becameVisible = false;
		
		ResetCurrentHits();
		
		hitPoints = resetHp;
		
		if(burned)
		{
			RevertSprites();
			burned = false;
		}
		ResetHealthPips();
		
		thinkTimer.StopTimer();
		
		// This overwrites DIE as well, so the next Activate can move the enemy into THINK.
		currentState = EnemyState.PAUSED;
		
		anim.SetFloat(GUIManager.GetInstance()._floatSpeed, 0f);
		anim.SetBool(GUIManager.GetInstance()._boolAttack, false);
		anim.SetBool(GUIManager.GetInstance()._boolHit, false);
		
		currentSpeed = 0f;
		
		id = -1;
		
		TurnOff();
	}
	
	public override void ResetComplete ()
	{		
		GameEvent e = new GameEvent(MoldicideEvent.MOLDIE_RESET);
		GameEventManager.DispatchEvent(e);
	}
	
	public bool BecameVisible 
	{
		get { return becameVisible; }
	} 
}
