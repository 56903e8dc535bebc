/*
 * Sweeps a laser grid leftward while spending a pool of damage. Activate shows the grid and scales
 * totalDamage by totalAttacks once. Update gives it one strong push, then a small push every
 * frame. Each Moldie it touches takes up to the remaining pool. When the pool is used up or the
 * grid reaches MoldieVisiblePoint, ResetLaser stops it, returns it to its Awake position, refills
 * the pool and checks it back into WeaponController.
 */
using UnityEngine;

public class LaserGrid : BaseWeapon {

    public Animator animator;
    public Rigidbody2D gridRB;

    public float velocity = 10f;
    public float step = 0.02f;

    public float totalDamage = 500f;
    protected bool fired;
    protected bool moving;
    private Vector3 origin;
    private float resetDamage;
    /// <summary>
    /// Keeps the totalAttacks multiplier from being applied again on later activations.
    /// </summary>
    private bool damageSet;

    //============================ OVERRIDES =============================

    public override void Awake()
    {
        postionOnSpawn = false;
        origin = transform.position;
    }
    public void Start()
    {
        gridRB = transform.rigidbody2D;
        moving = false;
    }

    public override void Activate()
    {
        if (!damageSet){
            totalDamage *= totalAttacks;
            damageSet = true;
        }
        // Stores the scaled pool so ResetLaser can refill to this amount.
        resetDamage = totalDamage;
        renderer.enabled = true;
        fired = true;
        animator.SetBool(GUIManager.GetInstance()._boolLaserFire, true);
        collider2D.enabled = true;
        if (AudioDirector.Instance.sfxOn)
        {
            sfxPlayer.clip = fireClip;
            sfxPlayer.Play();
        }
    }
    
    public override void Update()
    {
        if (fired)
        {
            // fired is cleared at once, so the large push lands on a single frame and the small
            // per-frame push follows.
            gridRB.AddForce(new Vector2 (-velocity, 0f));
            fired = false;
            moving = true;
        }
        else if (moving)
        {
            gridRB.AddForce(new Vector2(-step, 0f));
        }
    }

    //============================= EVENT HANDLING ======================  
    private void OnCollisionEnter2D(Collision2D col){
    
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.CompareTag("Moldie")){
            BaseEnemy enemy = col.gameObject.GetComponent<BaseEnemy>();
            // Deals the enemy's hit points if the pool covers them, otherwise whatever is left.
            // With 300 remaining, an enemy at 120 takes 120 and 180 remains; an enemy at 400 takes
            // 300.
            float damage = (totalDamage - enemy.hitPoints) < 0 ? totalDamage : enemy.hitPoints;
            enemy.TakeDamage(damage);
            totalDamage -= damage;

            if (totalDamage <= 0){
                ResetLaser();
            }
        }
        else if (col.gameObject.name.Equals("MoldieVisiblePoint")){
            ResetLaser();
        }
    }

    //============================= CLEANUP =============================
    private void ResetLaser(){
        animator.SetBool(GUIManager.GetInstance()._boolLaserFire, false);
        gridRB.velocity = Vector2.zero;
        renderer.enabled = false;
        collider2D.enabled = false;
        fired = false;
        moving = false;
        transform.position = origin;
        totalDamage = resetDamage;
        WeaponController.GetInstance().CheckIn(gameObject.GetComponent<PooledObject>());
    }

}
