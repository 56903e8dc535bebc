/*
 * A pooled spit projectile. On first Activate, Init caches its components. Each Activate shifts it
 * 0.3 right, records that spot for Reset, shows it and pushes it along its right axis. On reaching
 * a barrier, it stops, registers a spitter hit and tries to disable a random letter, damaging the
 * barrier only if no letter was disabled. It then returns itself to SpitPool, and Reset hides it
 * and puts it back at the recorded spot.
 */
using UnityEngine;

public class MoldieSpore : PooledObject
{

	public float disableDuration = 1;
	public float step;
	public float damage;
    protected Timer disableTimer;
	protected SpriteRenderer spitRenderer;
	protected Animator animator;
	protected bool sporeActive;
	protected bool init;
	protected BoxCollider2D boxCollider;
    protected Vector3 resetPosition;
    protected Sprite resetSprite;
    protected Rigidbody2D rb;
    private LetterTile disabledTile;
	public BaseEnemy spitter;
	
	
	protected virtual void Init ()
	{
		rb = GetComponent<Rigidbody2D>();
		
		boxCollider = GetComponent<BoxCollider2D>();
		boxCollider.enabled = false;
		disableTimer = TimerFactory.GetInstance().CreateTimer(disableDuration);
		
		spitRenderer = GetComponent<SpriteRenderer>();
		resetSprite = spitRenderer.sprite;
		spitRenderer.enabled = false;

		init = true;
	}
	
	protected virtual void Start()
	{
	}
	
	
	public virtual void Activate()
	{
		// Init runs only on the first activation, and Reset depends on the components it caches.
		if (!init)
		{
			Init();
		}
		
		transform.position = new Vector2(transform.position.x + .3f, transform.position.y);
        // resetPosition records the shifted spot, so Reset returns the spore there rather than to
        // its spawn point.
        resetPosition = transform.position;
		spitRenderer.enabled = true;
		boxCollider.enabled = true;
		sporeActive = true;
		
		// A single force along the spore's right axis, scaled by step, sets it moving; a step of 0
		// leaves it in place.
		rb.AddForce(transform.right * step);
	}
	
	protected virtual void OnTriggerEnter2D(Collider2D hit)
	{

		if (hit.gameObject.CompareTag("Barrier"))
		{
			rb.velocity = Vector2.zero;
			Barrier barrier = hit.gameObject.GetComponent<Barrier>();
			if (barrier != null)
			{
				barrier.Hit (MoldieType.SPITTER);
				// Integer Random.Range excludes 5, so letter index 0–4 is chosen.
				int index = Random.Range(0,5);
				LetterGrid grid = GUIManager.GetInstance().GetLetterGrid();
				disabledTile = grid.DisableLetter( index, disableDuration );
				// If no tile was disabled, the barrier takes the spore's damage instead, with
				// spitter passed as the reflect target.
				if (disabledTile == null)
				{
					barrier.TakeDamage(damage, spitter);
				}
				
				// Only a hit on an object with a Barrier component returns the spore to the pool;
				// a Barrier-tagged object without one just stops it.
				SpitPool.GetInstance().CheckIn(this);
			}
		}


	}


	public void SetDisabledTile (LetterTile disabledTile)
	{
		this.disabledTile = disabledTile;
	}

    public override void Reset()
    {
        sporeActive = false;
        transform.position = resetPosition;
        spitRenderer.sprite = resetSprite;
		boxCollider.enabled = false;
		spitRenderer.enabled = false;
    }
}
