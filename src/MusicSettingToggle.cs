/*
 * Mirrors the profile's music flag. Each toggle switches the animator and turns AudioDirector
 * music on or off at once. The animator's active state stands for music off. Reset returns to the
 * last committed value, and UpdateReset commits the current one.
 */
using UnityEngine;

public class MusicSettingToggle : MonoBehaviour
{
	public SimpleAnimator animator;
	public bool toggle;
	
	private bool reset;

	void Awake()
	{
		reset = toggle = PlayerProfile.GetInstance().MusicOn;
		if(!toggle)
		{
			animator.SetToActive();
		}
	}
	
	public void Toggle()
	{
		toggle = !toggle;
		if(!toggle)
		{
			animator.MoveToActive();
		}
		else
		{
			animator.MoveToEnd();
		}

		// Skipped when no AudioDirector exists, so only the stored flag and the animation change.
		if(!toggle && AudioDirector.Instance != null)
		{
			AudioDirector.Instance.Off();
		}
		else if(AudioDirector.Instance != null)
		{
			AudioDirector.Instance.On();
		}
	}

	public void Reset()
	{
		toggle = reset;
		if(!toggle)
		{
			animator.SetToActive();
		}
		else
		{
			animator.Reset();
		}
		
		if(!toggle && AudioDirector.Instance != null)
		{
			AudioDirector.Instance.Off();
		}
		else if(AudioDirector.Instance != null)
		{
			AudioDirector.Instance.On();
		}
	}

	public void UpdateReset()
	{
		reset = toggle;
	}
}
