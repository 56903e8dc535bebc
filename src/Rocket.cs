/*
 * Flies one pooled rocket from its launcher to a target and deals area damage on impact. Launch
 * detaches the rocket, turns on physics and enables FixedUpdate. FixedUpdate keeps pushing it
 * forward until its squared speed reaches a cap derived from the squared distance, and arms the
 * detonation collider on its first step. A trigger contact with a Moldie or the Floor stops the
 * rocket and damages Moldies in two rings. After the two-second destruct timer, it calls
 * launcher.ReloadRocket, which reparents and resets it; Arm re-shows the sprite for the next
 * launch.
 */
using UnityEngine;

public class Rocket : PooledObject {

    public WeaponRocket launcher;
    
    public AudioSource sfxPlayer;
    public AudioClip activationClip;
    public AudioClip impactClip;

    public Transform target;
    public Rigidbody2D rocketRB;
    
    public bool targetLocked;
    
    public float velocity = 10f;
    public float torque = 5f;
    public float rotationRate = 0.5f;
    public float step = 0.02f;
    public float maxSpeed = 700f;
    public float minDamage;
    public float maxDamage;
    public float radius;
    public float splashDamage;
    
    public SpriteRenderer rocketSprite;

    public ParticleSystem exhaust;
    public ParticleSystem boom;

    protected Timer destructTimer;
    protected Timer launchTimer;
    protected bool detonated;
    protected bool live;
    protected BoxCollider2D detonationCollider;

    /// <summary>
    /// Local position under the launcher's rotating piece that Reset restores.
    /// </summary>
    private Vector3 origin = new Vector3(0f, -0.4349999f, 0f);

    /// <summary>
    /// Ids of enemies already hit by the current explosion, so no Moldie is damaged by both rings.
    /// </summary>
    private System.Collections.Generic.HashSet<int> targetTrack;

    //================================ INIT ==============================
    void Awake () {
        targetTrack = new System.Collections.Generic.HashSet<int>();
        // Created once and reused for every detonation; it is started at impact.
        destructTimer = TimerFactory.GetInstance().CreateTimer(2.0f);
        detonationCollider = GetComponent<BoxCollider2D>();
        detonationCollider.enabled = false;
        // FixedUpdate stays off until Launch enables it.
        this.enabled = false;
    }

    public override void Reset()
    {
        live = false;
        transform.localPosition = origin;
        detonationCollider.enabled = false;
        this.enabled = false;
    }

    public void Arm()
    {
        targetLocked = false;
        rocketSprite.enabled = true;
    }

    public void StartEngine()
    {
        exhaust.Play();
    }

    public void Launch(){
        float sqrDistance = (transform.position - target.position).sqrMagnitude;
        Debug.Log("distance to target: " + sqrDistance);
        // The cap is the squared distance times 16: a target 2 units away gives 4 / 0.0625 = 64.
        maxSpeed = sqrDistance / 0.0625f;
        Debug.Log("required speed: " + maxSpeed);
	    rocketRB.isKinematic = false;
	    targetLocked = true;
        transform.parent = null;
    	detonated = false;
    	rocketRB.AddForce (transform.right * step);

        this.enabled = true;

        if (AudioDirector.Instance.sfxOn)
        {
            sfxPlayer.clip = activationClip;
            sfxPlayer.Play();
        }
    }

    private void FixedUpdate(){
        if (targetLocked){
            // Both sides are squared, so thrust continues until the speed reaches 8 for the 64 cap
            // above.
            if (rocketRB.velocity.sqrMagnitude < maxSpeed) {
                rocketRB.AddForce(transform.right * step);
            }
        }

        if (detonated){
            // Two seconds after impact the particles stop, the launcher reloads, and FixedUpdate
            // turns itself off.
            if (destructTimer.Update()){
                boom.Stop();
                destructTimer.StopTimer();
                launcher.ReloadRocket();
                this.enabled = false;
            }
        }
        else if (!live){
            detonationCollider.enabled = true;
            live = true;
        }
    }
    
    //============================= EVENT HANDLING ======================
    private void OnTriggerEnter2D(Collider2D col)
    {
        // detonated blocks a second blast from later contacts until the next Launch clears it.
        if (live && !detonated){
            if (col.gameObject.CompareTag("Moldie") || col.gameObject.name.Equals("Floor"))
            {   
                detonated = true;
                boom.Play();
                if (AudioDirector.Instance.sfxOn)
                {
                    sfxPlayer.clip = impactClip;
                    sfxPlayer.Play();
                }
                rocketRB.velocity = Vector2.zero;
                rocketRB.angularVelocity = 0f;
                rocketRB.isKinematic = true;
                targetLocked = false;
                rocketSprite.enabled = false;
                exhaust.Stop ();

                int targetID = -2;
                float damage = Random.Range(minDamage, maxDamage);
                
                // Inner ring of radius/2, which is 1 for a radius of 2: each Moldie here takes the
                // full rolled amount as explosive damage.
                Collider2D[] things = Physics2D.OverlapCircleAll(transform.position, radius/2);
                Debug.Log("Will hit : " + things.Length + " potential targets with primary damage");
                foreach (Collider2D c in things){
                    if (c.gameObject.CompareTag("Moldie")){
                        targetID = c.GetComponent<BaseEnemy>().id;
                        if (!targetTrack.Contains(targetID)){
                            Debug.Log("Primary Moldie taking damage");
                            c.gameObject.GetComponent<BaseEnemy>().TakeExplosiveDamage(damage);
                            targetTrack.Add(targetID);
                        }
                    }
                }

                // Outer ring of the full radius: Moldies not already hit take half the roll as
                // ballistic damage, for example 40 when 80 was rolled.
                things = Physics2D.OverlapCircleAll(transform.position, radius);
                Debug.Log("Will hit : " + things.Length + " potential targets with splash damage");
                foreach (Collider2D c in things){
                    if (c.gameObject.CompareTag("Moldie")){
                        targetID = c.GetComponent<BaseEnemy>().id;
                        if (!targetTrack.Contains(targetID)){
                            Debug.Log("Additional Moldie taking damage");
                            c.gameObject.GetComponent<BaseEnemy>().TakeBallisticDamage(damage/2);
                            targetTrack.Add(targetID);
                        }
                    }
                }

                // Cleared so the next detonation starts with no ids recorded.
                targetTrack.Clear();
                destructTimer.StartTimer();
            }
        }
    }
}
