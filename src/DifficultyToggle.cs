/*
 * Keeps a difficulty index that cycles 0 to 3 in step with a FlexibleAnimator. A stored reset
 * value lets settings be cancelled with Reset or committed with UpdateReset.
 */
using UnityEngine;

public class DifficultyToggle : MonoBehaviour 
{
	public FlexibleAnimator animator;
	public int difficulty;

	private int reset;

	void Start()
	{
		difficulty = reset = animator.startOn = PlayerProfile.GetInstance().Difficulty;
		animator.Init();
	}

	public void ToggleDifficulty()
	{
		animator.MoveNext();
		difficulty++;
		if(difficulty > 3)
		{
			difficulty = 0;
		}
	}

	public void Reset()
	{
		animator.startOn = difficulty = reset;
		animator.Reset();
	}

	public bool Changed()
	{
		// True when the value differs from the last committed one.
		return (difficulty != reset);
	}

	public void UpdateReset()
	{
		animator.startOn = reset = difficulty;
	}
}
