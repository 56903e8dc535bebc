using UnityEngine;

public class WeaponFlamer : BaseWeapon {
	//state members
    public float flameDuration; //how long the thrower will stay out 
    private Timer flameTimer;	//keeps track of that time
    private Timer delayDespawn;
    private float delayTime = 1.0f;

	private ParticleSystem flameControl;	//the particle system to stop and start the flame

    //============================= STATE CONTROL =======================
    public override void Fire(Transform target)
    {
        base.Fire(target);
        flameControl.Play();	//flame on
        flameTimer.StartTimer();	//start the timer to shut off the flamethrower

        //calculate damage
        float damage = Random.Range(minDamage, maxDamage);

        //damage the target
        target.GetComponent<BaseEnemy>().TakeDotDamage(damage, dotDamage, 0.5f, dotDuration);

        // Splash uses half the primary hit, and the target's id is passed to the splash call.
        DoSplashDamage (target.transform.position, radius, damage / 2, target.GetComponent<BaseEnemy> ().id);
    }

    protected override void PreDespawn(){
        flameControl.Stop();
        flameTimer.StopTimer();
        base.PreDespawn();
    }

    //=========================== RUNTIME ==============================
    public override void Update()
    {
        if (flameTimer.HasStarted()){
        	if (flameTimer.Update()){
        		flameControl.Stop();
                // The despawn delay starts only after the last attack's flame stops, giving the
                // particles time to fade out.
                if (attackCounter <= 0){
                    delayDespawn.StartTimer();
                }
        	}	//when the timer is up, stop the flame
        }
        
        if (delayDespawn.HasStarted()){
            if (delayDespawn.Update()){
                delayDespawn.StopTimer();
                flameControl.Clear();
                currentState = WeaponState.DESPAWN; 
            }
        }
        base.Update();
    }
    //============================= INIT ====================
    public override void Awake()
    {
        base.Awake();
        // The timers are created in Awake from Inspector values, so changing flameDuration later
        // has no effect.
        flameTimer = TimerFactory.GetInstance().CreateTimer(flameDuration);
        delayDespawn = TimerFactory.GetInstance().CreateTimer(delayTime);
        flameControl = transform.Find("Rotatable/WeaponFire_long").GetComponent<ParticleSystem>();
    }
}
