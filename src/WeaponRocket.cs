/*
 * Drives a launcher that fires its single Rocket rather than firing at once. Activate arms the
 * rocket, and Fire hands over the damage values but launches only when readyToFire is set. The
 * rocket calls ReloadRocket after its explosion. Reloading then waits on the fire timer and picks
 * despawn, no target or reacquire. Aim rotates weaponPos toward the current target and locks once
 * it is within one degree.
 */
using UnityEngine;

public class WeaponRocket : BaseWeapon {

    public Rocket rocket;
    public Transform rotatablePiece;

    private bool readyToFire;

    public override void Awake()
    {
        base.Awake();
        fireImmediately = false;
    }

    public override void Activate()
    {
        base.Activate();
        rocket.Arm();
        readyToFire = true;
    }

   	public void ReloadRocket(){
   		// Reparents the rocket under the rotating piece before Reset restores its local position
   		// there.
   		rocket.transform.parent = rotatablePiece;
        rocket.Reset();

        readyToFire = true;

   		// With attacks left the rocket is re-armed; with none, the fire timer stops and the weapon
   		// despawns.
   		if (attackCounter > 0){
            rocket.Arm();
        }
        else{
            fireTimer.StopTimer();
            currentState = WeaponState.DESPAWN;
        }
   	}

    protected override void Reloading()
    {
        // The fire timer does not advance until the rocket is back.
        if (readyToFire){
            if (fireTimer.Update()){
                if (attackCounter <= 0){
                    currentState = WeaponState.DESPAWN;
                }
                else if (currentTarget==null || (smart && currentTarget.GetComponent<BaseEnemy>().hitPoints <= 0)){
                    currentState = WeaponState.NO_TARGET;
                }
                else {
                    currentState = WeaponState.ACQUIRE_TARGET;
                }
            }
        }
    }

    public override void Fire(Transform target)
    {
        rocket.target = target;
        rocket.minDamage = minDamage;
        rocket.maxDamage = maxDamage;
        rocket.splashDamage = splashDamage;
        
        if (readyToFire){
            rocket.StartEngine();
            rocket.Launch();
            readyToFire = false;
        }
    }

    public override void Aim()
    {
        targetLine = currentTarget.transform.position - weaponPos.position;
        float direction = AngleDir(transform.forward, targetLine, transform.up);

        if (direction < 0){
            destinationAngle = Vector2.Angle(Vector3.up, targetLine);
            destinationAngle += 180;
        }
        else{
            destinationAngle = Vector2.Angle(Vector3.down, targetLine);
        }	//angle of direction of line to target relative to y axis

        float angleDiff = float.PositiveInfinity;
        // Negative current angles are shifted into 0 to 360 before comparing. For example, -30
        // becomes 330, so a destination of 328 gives a difference of 2 and the launcher keeps
        // turning.
        if (currentAngle < 0){
            angleDiff = Mathf.Abs(destinationAngle - (360.0F + currentAngle));
        }
        else{
            angleDiff = Mathf.Abs(destinationAngle - currentAngle);  
        }

        if (angleDiff > 1.0F){
            // Turns by at most rotationSpeed degrees per second, taking the shorter way around.
            float newAngle = Mathf.MoveTowardsAngle(currentAngle, destinationAngle, rotationSpeed*Time.deltaTime);
            currentAngle = newAngle;
            weaponPos.eulerAngles = new Vector3(0, 0, newAngle);
        }
        else {
            currentState = WeaponState.TARGET_LOCKED;
        }
    }
}
