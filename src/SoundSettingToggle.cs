/*
 * Mirrors the profile's sound-effects flag. Each toggle switches the animator and turns
 * AudioDirector effects on or off at once. The animator's active state stands for sound effects
 * off. Reset returns to the last committed value, and UpdateReset commits the current one.
 */
using UnityEngine;

public class SoundSettingToggle : MonoBehaviour
{
	public SimpleAnimator animator;
	public bool toggle;

	private bool reset;
	
	void Awake()
	{
		reset = toggle = PlayerProfile.GetInstance().SfxOn;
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
			AudioDirector.Instance.SfxOff();
		}
		else if(AudioDirector.Instance != null)
		{
			AudioDirector.Instance.SfxOn();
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
			AudioDirector.Instance.SfxOff();
		}
		else if(AudioDirector.Instance != null)
		{
			AudioDirector.Instance.SfxOn();
		}
	}

	public void UpdateReset()
	{
		reset = toggle;
	}
}
