/*
 * Raises a barrier from below into place and destroys it once damage uses up its strength. Awake
 * puts it at the shared column lastX. Update eases it upward each frame. When it arrives, Update
 * moves lastX one unit right, so the next barrier created stands beside it.
 */
using UnityEngine;

public class DefenceBarrier : Defence 
{
    public static float lastX = -2.85f;
    
    public float currentY;
    public bool inPosition;
    
    private float startY = -2.6f;
    private float targetY = .7f;

	private void Awake () 
	{
        currentY = startY;
        transform.position = new Vector2(lastX, startY);
	}

    private void Start()
    {
    }

    private void Update()
    {
        if (!inPosition)
        {
            // Each frame covers 15% of the remaining gap: from -2.6 toward 0.7, the first step
            // moves 0.495, to about -2.105.
            currentY = Mathf.Lerp(currentY, targetY, .15f);
            transform.position = new Vector2(lastX, currentY);
            
            // Rounding ends the rise once currentY passes 0.5, since 0.7 rounds to 1.
            if (Mathf.Round(currentY) >= Mathf.Round(targetY))
            {
                lastX++;
                inPosition = true;
            }
        }
        
    }

    public override void TakeDamage(float damage, BaseEnemy reflectTarget)
    {
        strength -= damage;

        if (strength <= 0)
        {
            Destroy(gameObject);
        }
    }
}
