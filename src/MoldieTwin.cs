/*
 * A spitter variant that attacks with lightning glitches instead of spores. Activate sets
 * maxGlitch from the level number. When the think timer expires with an attack triggered, DoThink
 * sets the animator's glitch value and attaches the lightning to the pod node for glitchCounter.
 * BuildUp, Strike and ExecuteGlitch then show the charge, size the bolt and apply the effect.
 * ExecuteGlitch advances glitchCounter, and ResetAttack re-aims at the next pod. glitchCounter
 * indexes the five nodes, scalingFactor and the TwinGlitch values alike.
 */
using UnityEngine;

public class MoldieTwin : MoldieSpitter
{
	private const int eliteIndex = 5;
	public float visibilityReduction = .5f;
	/// <summary>
	/// maxGlitch caps glitchCounter, which indexes five-entry arrays and TwinGlitch, so it has to
	/// stay within 0–4.
	/// </summary>
	private int maxGlitch = 4;
	private int glitchCounter;
	private ParticleSystem buildUp;
	private ParticleSystem strike;
	private Animator lightning;
	private Transform lightningPosition;
	private SpriteRenderer lightningMask;
	private Transform[] nodes;
	private float[] scalingFactor;
	private Transform attackTarget;
	private int minGlitch;
	private Puppet2D_GlobalControl[] animators;
	
	
	public enum TwinGlitch {BLANK_LETTER, STATIC, DESPAWN_WEAPON, SCRAMBLE, ELITE_GLITCH}
	
	private void Awake()
	{
		animators = GetComponentsInChildren<Puppet2D_GlobalControl>();
        glitchCounter = 0;
	}
	
	
	public override void Activate()
	{
		
		GameLevel level = GUIManager.GetInstance().GameLevel;
		if (level != null)
		{
			// Level -1 allows all five glitches. Level 20 gives 20/5-3 = 1, so only glitches 0 and
			// 1. Levels 35 and 40 up keep the current value.
			if (level.level == -1)
			{
				maxGlitch = 4;
			}
			else if (level.level < 35)
			{
				maxGlitch = (level.level/5) - 3;
			}
			else if (level.level > 35 && level.level < 40)
			{
				maxGlitch = 3;
			}
		}
		
		base.Activate();
	}
	
	protected override void StartAnimator()
	{
		// At least two Puppet2D_GlobalControl children, found in Awake, are needed.
		animators[0].StartAnimation();
		animators[1].StartAnimation();
	}
	
	protected override void StopAnimator()
	{
		animators[0].StopAnimation();
		animators[1].StopAnimation();
	}
	
	public override void Start()
	{
		smoke = transform.Find ("ps_fire/ps_smoke").GetComponent<ParticleSystem>();
		buildUp = transform.Find ("ps_lightning_buildup").GetComponent<ParticleSystem>();
		lightningPosition = transform.Find ("ani_lightningbolt_attack_2");
		lightning = lightningPosition.GetComponent<Animator>();
		
		nodes = new Transform[5];
		scalingFactor = new float[5];
		
		for (int i = 0; i < nodes.Length; i++) 
		{
			nodes[i] = transform.Find ("leech/b_mold_tail/b_mold_mid/s_pod"+(i+1)).transform;
			// Pod i gets factor 4.329 + 0.2i, so pod 0 uses 4.329 and pod 4 uses 5.129.
			scalingFactor[i] = 4.329f + i*.2f;
		}
		
		base.Start();
	}


	
	//Animation Callback
	public void AttackSplash()
	{
	}
	
	protected override void SetAttackParams ()
	{
		base.SetAttackParams ();
	}
	
	protected override void DoAttack ()
	{
		
	}
	
	public void TriggerThink()
	{
		Think();
	}
	
	public override void Think()
	{
		if (currentState == EnemyState.MOVE)
		{
			// A moving twin is halted and its animator speed set to 0 before it thinks.
			currentSpeed = 0;
			anim.SetFloat(GUIManager.GetInstance()._floatSpeed, currentSpeed);
		}
		
		
		anim.SetBool(GUIManager.GetInstance()._boolAttack, false);
		ChangeState( EnemyState.THINK);
		thinkTimer.StartTimer();
	}
	
	protected override void DoThink()
	{
		
		// On expiry an attack goes to the pod for the current glitchCounter; otherwise the twin
		// walks again. The base DoThink is not called.
		if (thinkTimer.Update())
		{
			if (attackTriggered)
			{

				ChangeState(EnemyState.ATTACK);
				anim.SetFloat(GUIManager.GetInstance()._floatGlitchAttack, glitchCounter);
				lightningPosition.parent = nodes[glitchCounter];
				lightningPosition.position = nodes[glitchCounter].position;
				anim.SetBool(GUIManager.GetInstance()._boolAttack, true);
				
			}
			else
			{
				ChangeState(EnemyState.MOVE);
			}
		}
	}
	
	public void BuildUp()
	{
		
		head.sprite = spriteCache[variant+attackOffset];
		buildUp.Play();
	}
	
	public void Strike()
	{

		if (!sfxPlayer.isPlaying  && AudioDirector.Instance.sfxOn) {
			sfxPlayer.clip = attackClip;
			sfxPlayer.Play();
		}
		
		attackTarget = GUIManager.GetInstance().Barrier.transform;
		float distance = (attackTarget.transform.position.x - transform.position.x);
		// The bolt's width is the horizontal distance to the barrier over the pod's factor: 10
		// units at pod 0 gives 10/4.329, about 2.31.
		float scale = distance/scalingFactor[glitchCounter];
		
		lightning.transform.localScale = new Vector2(scale, lightning.transform.localScale.y);
		lightning.SetTrigger(GUIManager.GetInstance()._triggerStrike);
	}
	
	
	public override void Reset()
	{
		base.Reset();
		// minGlitch, the low end of an elite's random pick, goes back to 0, while glitchCounter
		// keeps its value.
		minGlitch = 0;
	}
	
	//Animation Callback
	public void ExecuteGlitch()
	{
		
		// Every glitch first damages the barrier by a random amount in the damage range, then
		// applies the effect chosen by glitchCounter.
		float damage = Random.Range(minDamage, maxDamage);
		GUIManager.GetInstance().Barrier.TakeDamage(damage, this);
        TwinGlitch glitch = (TwinGlitch)glitchCounter;
		
		switch (glitch) 
		{
			case TwinGlitch.BLANK_LETTER: 
				GUIManager.GetInstance().GetLetterGrid().TriggerInterference();
				break;			
			case TwinGlitch.STATIC: 
				GUIManager.GetInstance().TriggerTwinStatic();
				break;			
			case TwinGlitch.DESPAWN_WEAPON: 
				// Only the first active weapon found is despawned. The inner break ends the loop,
				// and the outer one ends the case.
				GameObject[] weapons = GameObject.FindGameObjectsWithTag("Weapon");
				foreach ( GameObject w in weapons ) 
				{
					BaseWeapon weapon = w.GetComponent<BaseWeapon>();
                
					if (weapon != null && weapon.IsActive()) 
					{
						weapon.ForceDespawn();
					    break;
					}
				}
				break;			
			case TwinGlitch.SCRAMBLE: 
				GUIManager.GetInstance().GetLetterGrid().ScrambleWord();
				break;			
			case TwinGlitch.ELITE_GLITCH: 	
				// The elite glitch turns the main camera 180 degrees around its z axis.
				Camera.main.transform.Rotate(new Vector3(0,0,180));
				GUIManager.GetInstance().TriggerTwinElite();
				
				break;
			default:
				break;			
		}	
		
		if (elite)
		{
			// Elites pick the next glitch at random from minGlitch to maxGlitch inclusive, since
			// integer Random.Range excludes its upper bound.
			glitchCounter = Random.Range(minGlitch, maxGlitch + 1);			
		}
		else
		{
			// Others cycle through the glitches: with maxGlitch 2 the order is 0, 1, 2, 0.
			glitchCounter++;
			if (glitchCounter > maxGlitch)
			{
				glitchCounter = 0;
			}
		}
	}

	public void ResetAttack()
	{
        ResetCurrentHits();
		// Repeats DoThink's setup so the next strike uses the glitch ExecuteGlitch just chose.
		anim.SetFloat(GUIManager.GetInstance()._floatGlitchAttack, glitchCounter);
		lightningPosition.parent = nodes[glitchCounter];
		lightningPosition.position = nodes[glitchCounter].position;
	}

	protected override void UpdateBurnedSprites()
	{
		base.UpdateBurnedSprites(GUIManager.GetInstance().twinBurnedSprites);
	}
	
	protected override  void RevertSprites()
	{
		base.RevertSprites(GUIManager.GetInstance().twinSprites);
	}
}
