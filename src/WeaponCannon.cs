using UnityEngine;

public class WeaponCannon : BaseWeapon {
    
    private WeaponFireController fireController;

    public override void Awake(){
        fireController = this.GetComponentInChildren<WeaponFireController>();
        base.Awake();
    }

    //============================ STATE CONTROLS =========================
    public override void Fire(Transform target){
        base.Fire(target);
        fireController.PlayAnimation();
        float damage = Random.Range(minDamage, maxDamage);
        target.GetComponent<BaseEnemy>().TakeBallisticDamage(damage);
    }

    public override void TargetLocked(){

        base.TargetLocked();

        // On the last attack the state switches to reloading with a half-second timer, after which
        // the base Reloading reaches DESPAWN.
        if (attackCounter == 0){
            fireTimer.StopTimer();
            fireTimer.UseNewTime(0.5f);
            currentState = WeaponState.RELOADING;
            fireTimer.StartTimer();
        }
    }
}
