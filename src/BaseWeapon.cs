using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pooled weapon on a spawn point: acquires a Moldie from the TargetingComputer, aims, fires
/// totalAttacks times rateOfFire apart, then goes back to the WeaponController.
/// </summary>
public class BaseWeapon : PooledObject {

	public UpgradeInstance.UpgradeCategory type;
	public float minDamage;
	public float maxDamage;
	public float rateOfFire;	//seconds between attacks
	public float radius;	//splash radius
	public float splashDamage;
	public int dotDuration;	//ticks
	public float dotDamage;
	public int totalAttacks;
	public bool smart;	//goes for the highest threat instead of the nearest Moldie
	public bool upgradeApplied;
	public bool instant;
	public Sprite queueSprite;
	public WeaponSpawn currentSpawnPoint;
	public bool postionOnSpawn = true;
	public AudioSource sfxPlayer;
	public AudioClip fireClip;
	public Transform weaponPos;	//the rotating piece, if any
	public float rotationSpeed = 360f;

	protected Timer fireTimer;
	protected int attackCounter;
	// Initialised here, not in Awake, so a subclass that skips base.Awake still starts idle.
	protected WeaponState currentState = WeaponState.INACTIVE;
	protected Transform currentTarget;
	protected bool fireImmediately = true;
	protected Vector3 targetLine;
	protected float destinationAngle;
	protected float currentAngle;
	protected TargetingComputer targetingComputer;

	private const float NO_TARGET_TIMEOUT = 10f;
	private float noTargetTime;
	private bool primed;	//false until the first shot's wait is over
	private bool deployed;	//checked out and activated, until despawned

	//============================= INIT ====================
	public virtual void Awake() {
		targetingComputer = GameObject.FindGameObjectWithTag("TargetingComputer").GetComponent<TargetingComputer>();
		ShowRenderers(false);
	}

	public virtual void Activate() {
		attackCounter = totalAttacks;
		fireTimer = TimerFactory.GetInstance().CreateTimer(rateOfFire);
		fireTimer.StartTimer();
		primed = fireImmediately;
		deployed = true;
		noTargetTime = 0f;
		currentState = WeaponState.ACQUIRE_TARGET;
		ShowRenderers(true);
		enabled = true;
	}

	public bool IsActive() {
		return currentState != WeaponState.INACTIVE;
	}

	public void ForceDespawn() {
		currentState = WeaponState.DESPAWN;
	}

	//=========================== RUNTIME ==============================
	public virtual void Update() {
		// WeaponFlamer's despawn delay and a late ReloadRocket can still ask for DESPAWN after
		// the weapon went back to the pool; it must not be checked in twice.
		if(!deployed) {
			currentState = WeaponState.INACTIVE;
			return;
		}
		switch(currentState) {
			case WeaponState.ACQUIRE_TARGET: AcquireTarget(); break;
			case WeaponState.AIM: Aim(); break;
			case WeaponState.TARGET_LOCKED: TargetLocked(); break;
			case WeaponState.RELOADING: Reloading(); break;
			case WeaponState.NO_TARGET:
				noTargetTime += Time.deltaTime;
				if(noTargetTime >= NO_TARGET_TIMEOUT)
					currentState = WeaponState.DESPAWN;
				else
					AcquireTarget();
				break;
			case WeaponState.DESPAWN:
				PreDespawn();
				deployed = false;
				currentState = WeaponState.INACTIVE;
				WeaponController.GetInstance().CheckIn(this, currentSpawnPoint);
				currentSpawnPoint = null;
				break;
		}
	}

	//============================ STATE CONTROLS =========================
	private void AcquireTarget() {
		GameObject target = smart ? targetingComputer.GetThreatTarget() : targetingComputer.GetCurrentTarget();
		if(target == null) {
			currentState = WeaponState.NO_TARGET;
			return;
		}
		noTargetTime = 0f;
		currentTarget = target.transform;
		currentState = WeaponState.AIM;
	}

	/// <summary>
	/// A weapon that needs no turning locks at once; the rocket launcher turns toward its target.
	/// </summary>
	public virtual void Aim() {
		currentState = WeaponState.TARGET_LOCKED;
	}

	/// <summary>
	/// Only the first shot waits for the fire timer (unless fireImmediately); later shots were
	/// already spaced by Reloading.
	/// </summary>
	public virtual void TargetLocked() {
		if(!primed) {
			if(!fireTimer.Update())
				return;
			primed = true;
		}
		if(TargetGone()) {
			currentState = WeaponState.ACQUIRE_TARGET;
			return;
		}
		Fire(currentTarget);
		attackCounter--;
		currentState = WeaponState.RELOADING;
		fireTimer.StartTimer();
	}

	protected virtual void Reloading() {
		if(fireTimer.Update()) {
			if(attackCounter <= 0)
				currentState = WeaponState.DESPAWN;
			else if(TargetGone())
				currentState = WeaponState.ACQUIRE_TARGET;
			else
				currentState = WeaponState.TARGET_LOCKED;
		}
	}

	public virtual void Fire(Transform target) {
		if(AudioDirector.Instance.sfxOn) {
			sfxPlayer.clip = fireClip;
			sfxPlayer.Play();
		}
	}

	protected virtual void PreDespawn() {
	}

	// A pooled (PAUSED) Moldie counts as gone too.
	private bool TargetGone() {
		if(currentTarget == null)
			return true;
		BaseEnemy enemy = currentTarget.GetComponent<BaseEnemy>();
		return enemy.currentState == EnemyState.DIE || enemy.currentState == EnemyState.PAUSED || enemy.hitPoints <= 0f;
	}

	// 1 when targetDir lies on the up side of fwd, -1 on the other side, 0 when in line.
	protected float AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up) {
		float dir = Vector3.Dot(Vector3.Cross(fwd, targetDir), up);
		return dir > 0f ? 1f : (dir < 0f ? -1f : 0f);
	}

	protected void DoSplashDamage(Vector3 pos, float radius, float damage, int excludeId) {
		// Seeded with the excluded id; also stops a Moldie with several colliders being hit twice.
		HashSet<int> hit = new HashSet<int>();
		hit.Add(excludeId);
		foreach(Collider2D c in Physics2D.OverlapCircleAll(pos, radius)) {
			if(c.gameObject.CompareTag("Moldie")) {
				BaseEnemy enemy = c.GetComponent<BaseEnemy>();
				if(hit.Add(enemy.id))
					enemy.TakeDamage(damage);
			}
		}
	}

	private void ShowRenderers(bool show) {
		foreach(Renderer r in GetComponentsInChildren<Renderer>())
			r.enabled = show;
	}

	//============================= CLEANUP =============================
	public override void Reset() {
		deployed = false;
		currentState = WeaponState.INACTIVE;
		currentTarget = null;
		ShowRenderers(false);
	}
}
