/*
 * A drone whose special attack enlarges and reddens the head and doubles its damage range until a
 * timer runs out. Start creates the timer with length specialModifier. DoSpecialAttack starts the
 * timer. FixedUpdate polls it and, on expiry, calls ReturnToNormal, which halves the damage back
 * and restores the head. The beast also swaps its body sprites from the beast sprite arrays when
 * burned or reverted.
 */
using UnityEngine;

public class MoldieBeast : MoldieDrone {

	private Timer boostTimer;
	private float boostTime;
	private bool specialAttackTrigger;

	Vector3 large = new Vector3( 2f, 2f, 1f );
	Vector3 normal = new Vector3( 1.64316130f, 1.64316130f, 1.0f );
	


	bool specialExecuted = false;


	public override void Start () {
		base.Start();

		// boostTimer is created here, so DoSpecialAttack must not run before Start.
		boostTime = specialModifier;
		boostTimer = TimerFactory.GetInstance().CreateTimer( boostTime );
	}
	protected override void DoSpecialAttack()
	{

		// The flag stops a second special attack from doubling the damage again while a boost is
		// active.
		if( !specialAttackTrigger )
		{

			specialAttackTrigger = true;
			Transform t = transform.Find ("b_spine_base/b_spine_mid/b_spine_top/b_neck/s_head_walk");
			t.localScale = large;
			t.GetComponent<SpriteRenderer>().color = Color.red;

			// Doubling here and halving in ReturnToNormal restores the range: 3–5 becomes 6–10,
			// then 3–5 again.
			minDamage *= 2;
			maxDamage *= 2;

			boostTimer.StartTimer();
		}
	}

	public override void FixedUpdate () 
	{
		base.FixedUpdate ();

		if( specialAttackTrigger && boostTimer.Update() )
		{
			ReturnToNormal();
			boostTimer.StopTimer();
		}
	}

	protected override void UpdateBurnedSprites()
	{

		Sprite[] burnedSprites = GUIManager.GetInstance().beastBurnedSprites;
		// Part 0 takes the sprite at offset. Each later part i takes index i+2, so part 1 uses
		// sprite 3.
		variableParts[0].sprite = burnedSprites[offset];
		for( int i = 1; i < variableParts.Length; i++ )
		{

			variableParts[i].sprite = burnedSprites[i+2];
		}
	}

	protected override void RevertSprites()
	{

		Sprite[] beastSprites = GUIManager.GetInstance().beastSprites;
		variableParts[0].sprite = beastSprites[offset];
		// This loop stops one part short, and the last part's sprite is cleared instead of
		// replaced.
		for( int i = 1; i < variableParts.Length-1; i++ )
		{
			variableParts[i].sprite = beastSprites[i+2];
		}


		variableParts[variableParts.Length-1].sprite = null;
	}


	private void ReturnToNormal()
	{
		if( specialAttackTrigger )
		{
			Transform t = transform.Find ("b_spine_base/b_spine_mid/b_spine_top/b_neck/s_head_walk");			
			t.localScale = normal;
			t.GetComponent<SpriteRenderer>().color = Color.white;

			minDamage *= .5f;
			maxDamage *= .5f;
			
			specialAttackTrigger = false;
		}
	}
}
