/*
 * Tracks a defensive barrier's strength, grows a health overlay as damage builds up, plays
 * per-enemy hit effects and sounds, and fires a single game-over event when strength reaches zero.
 * Start sets strength to 100 and finds the four hit particle systems. In the tutorial, Start also
 * finishes setup. Otherwise Ready must run after Start, because it adds the profile upgrade on top
 * of that 100 and derives the overlay scale, the sprite factor and startStrength. TakeDamage
 * relies on those derived values, and Reset restores startStrength and the initial overlay scale.
 */
using UnityEngine;

public class Barrier : Defence
{
	public bool tutorial;

	public AudioSource barrierSfx;
	public AudioClip[] hitSfx;
	public AudioClip breakSfx;
	public AudioClip warnSfx;
	
	public Animator gameOverAnimator;

	public Animator warningIndicator;

	public SpriteRenderer barrierIcon;
	public SpriteRenderer healthOverlay;
	public SpriteRenderer visibleDamage;
	public Sprite reflectIcon;

	public ParticleSystem electrified;
	
	/// <summary>
	/// Strength right after setup; Reset restores it, and TakeDamage divides by it to get the
	/// percentage sent to the warning indicator.
	/// </summary>
	protected float startStrength;
	/// <summary>
	/// One tenth of the starting strength; strength divided by it gives the damage-sprite step,
	/// from 10 at full health down to 0.
	/// </summary>
	protected float factor;
	protected bool reflect;
	protected ParticleSystem[] moldieHit;

	/// <summary>
	/// Overlay height at full strength; damage raises it toward 1.
	/// </summary>
	private float initialScale;
	/// <summary>
	/// Overlay growth per point of damage, chosen so that losing all strength lifts initialScale to
	/// exactly 1. With no upgrade, (1 - 0.52) / 100 = 0.0048, so 50 damage takes the overlay from
	/// 0.52 to 0.76.
	/// </summary>
	private float damageIncrementScale;
	/// <summary>
	/// Latches after the first break so the break sound and the GAME_OVER event fire only once.
	/// </summary>
	private bool gameOverTrigger;
	/// <summary>
	/// Latches so that urgency is raised only once.
	/// </summary>
	private bool halfWayDone;

	private float noUpgradeScale = 0.52f;
	private float upgradeScale = 0.28f;
	private float fullUpgradeScale = 0.05f;

	void Start () 
	{
		strength = 100;
		// Slots 0 to 3 match the DRONE, BEAST, SPITTER and TWIN cases in Hit.
		moldieHit = new ParticleSystem[4];
		moldieHit[0] = transform.Find("ps_drone_hit").GetComponent<ParticleSystem>();
		moldieHit[1] = transform.Find("ps_beast_hit").GetComponent<ParticleSystem>();
		moldieHit[2] = transform.Find("ps_spitter_hit").GetComponent<ParticleSystem>();
		moldieHit[3] = transform.Find("ps_twin_hit").GetComponent<ParticleSystem>();

		//setup hardcoded data for tutorial since not dependent on PlayerProfile
		if(tutorial)
		{
			initialScale = noUpgradeScale;
			factor = strength/10;
			healthOverlay.transform.localScale = new Vector2(1, initialScale);
			damageIncrementScale = (1 - initialScale)/strength;
			startStrength = strength;
		}
	}

	public void Ready()
	{
		PlayerUpgrade upgrade = new PlayerUpgrade(-1);
		GameLevel gameLevel = GUIManager.GetInstance().GameLevel;
		int level = -1;
		
		if(gameLevel != null)
		{
			level = gameLevel.level;
		}

		// A positive level reads story upgrades. A negative level, including the -1 kept when no
		// GameLevel exists, reads survival upgrades. Level 0 keeps the default upgrade.
		if(level > 0 && PlayerProfile.GetInstance().WeaponUpgrades[UpgradeInstance.UpgradeCategory.Barrier] != null)
		{
			upgrade = (PlayerUpgrade)PlayerProfile.GetInstance().WeaponUpgrades[UpgradeInstance.UpgradeCategory.Barrier];
		}
		else if(level < 0 && PlayerProfile.GetInstance().WeaponUpgradesSurvival[UpgradeInstance.UpgradeCategory.Barrier] != null)
		{
			upgrade = (PlayerUpgrade)PlayerProfile.GetInstance().WeaponUpgradesSurvival[UpgradeInstance.UpgradeCategory.Barrier];
		}

		// Each upgrade step adds 50 points. Tier 1 gives 150 points with scale 0.28, and tier 2
		// gives 200 points with scale 0.05. Any other value falls back to 0.52.
		strength += 50 * upgrade.strength;
		if(upgrade.strength == 1)
		{
			initialScale = upgradeScale;
		}
		else if(upgrade.strength == 2)
		{
			initialScale = fullUpgradeScale;
		}
		else
		{
			initialScale = noUpgradeScale;
		}
		healthOverlay.transform.localScale = new Vector2(1, initialScale);

		// With reflection, the barrier shows the electrified effect and the alternate icon, and
		// TakeDamage returns half of each surviving hit to the attacker.
		reflect = upgrade.reflection == 1;
		damageIncrementScale = (1 - initialScale)/strength;
		factor = strength/10;
		startStrength = strength;

		if(reflect)
		{
			electrified.Play();
			barrierIcon.sprite = reflectIcon;
		}
	}

	public void Hit(MoldieType type)
	{
		switch(type)
		{
		case MoldieType.DRONE:
			if(!moldieHit[0].isPlaying)
			{
				moldieHit[0].Play();
			}
			// A sound starts only when the source is idle and sound effects are on, so a clip that
			// is already playing is never cut off.
			if(!barrierSfx.isPlaying && AudioDirector.Instance.sfxOn)
			{
				barrierSfx.clip = hitSfx[0];
				barrierSfx.Play();
			}
			break;
		case MoldieType.BEAST:
			if(!moldieHit[1].isPlaying)
			{
				moldieHit[1].Play();
			}
			if(!barrierSfx.isPlaying && AudioDirector.Instance.sfxOn)
			{
				barrierSfx.clip = hitSfx[1];
				barrierSfx.Play();
			}
			break;
		case MoldieType.SPITTER:
			if(!moldieHit[2].isPlaying)
			{
				moldieHit[2].Play();
			}
			if(!barrierSfx.isPlaying && AudioDirector.Instance.sfxOn)
			{
				barrierSfx.clip = hitSfx[2];
				barrierSfx.Play();
			}
			break;
		case MoldieType.TWIN:
			if(!moldieHit[3].isPlaying)
			{
				moldieHit[3].Play();
			}
			if(!barrierSfx.isPlaying && AudioDirector.Instance.sfxOn)
			{
				barrierSfx.clip = hitSfx[3];
				barrierSfx.Play();
			}
			break;
		}
	}
	
	public void Reset()
	{
		// Sets the indicator back to 100 percent and clears the damage sprite along with the
		// overlay and strength.
		warningIndicator.SetFloat(GUIManager.GetInstance()._floatPercent, 100);
		healthOverlay.transform.localScale = new Vector2(1, initialScale);
		strength = startStrength;
		visibleDamage.sprite = null;
	}
	
	public override void TakeDamage(float damage, BaseEnemy whoHitMe)
	{
		strength -= damage;
		DiagnosticManager.GetInstance().AddBarrierEvent(Time.time, (int)damage, (int)strength, whoHitMe.type);
		// At zero or below, the overlay fills to 1 and no reflection or sprite update happens.
		if(strength <= 0)
		{
			if(!gameOverTrigger)
			{
				if(AudioDirector.Instance.sfxOn)
				{
					barrierSfx.clip = breakSfx;
					barrierSfx.Play();
				}
				AudioDirector.Instance.SetTrackGameOver();

				gameOverAnimator.SetTrigger(GUIManager.GetInstance()._triggerBarrierBreak);
				healthOverlay.transform.localScale = new Vector2(1, 1);
				
				GameEvent evt = new GameEvent(MoldicideEvent.GAME_OVER, 0, 0, whoHitMe);
				GameEventManager.DispatchEvent(evt);
				gameOverTrigger = true;
			}
		}
		else
		{
			// Sprite step for the remaining strength. For example, 35 strength with factor 10
			// gives step 3, which selects barrierSprites[2]. Steps 0 and 1 leave the current
			// sprite unchanged.
			int vis = (int)(strength/factor);
			
			healthOverlay.transform.localScale = new Vector2(1, (healthOverlay.transform.localScale.y + (damage * damageIncrementScale)));
			float percent = (strength/startStrength) * 100;
			// Urgency rises once, at or below 55 percent, and never in the tutorial.
			if(percent <= 55 && !halfWayDone && !tutorial)
			{
				halfWayDone = true;
				AudioDirector.Instance.IncreaseUrgency();
			}
			
			warningIndicator.SetFloat(GUIManager.GetInstance()._floatPercent, percent);
			// These mood thresholds use absolute strength, not the percentage, so with upgrades
			// they trigger later in the barrier's life.
			if(strength <= 45)
			{
				GUIManager.GetInstance().GetScared();
			}
			else if(strength <= 75)
			{
				GUIManager.GetInstance().Worried();
			}

			if(vis > 1)
			{
				visibleDamage.sprite = GUIManager.GetInstance().barrierSprites[vis - 1];
			}
			if(reflect)
			{
				whoHitMe.TakeDamage(damage/2);
			}
		}
	}
}
