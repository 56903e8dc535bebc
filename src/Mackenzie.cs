/*
 * Controls a boss whose tentacle creeps along x toward the barrier. Activate measures the gap and
 * derives the creep step. MoveTentaclesStart or MoveTentaclesFixed then set a target, and Update
 * moves the tentacle until it gets there and notifies the BossChallenge callback. ShowHit pushes
 * the tentacle back. Show and Hide report phase shifts to the BossLevel, which must be set
 * beforehand; Activate must run before any tentacle call.
 */
using UnityEngine;

public class Mackenzie : MonoBehaviour 
{
	public AudioSource sfxPlayer;
	public AudioClip arrive;
	public AudioClip retreat;
	public AudioClip solve;
	public bool move;	
	public float maxSpeed;
	public float acceleration;
	public float moveFactor;
	/// <summary>
	/// creepScale divides the gap into steps. creepIncrement is one step, used both as the speed
	/// per second and as the length of a fixed move.
	/// </summary>
	protected float creepIncrement;
	protected float creepScale;
	protected float distance;
	private Transform tentacle;
	private float targetPosition;
	private BossChallenge callback;
	private BossLevel phaseController;
	private Animator tentacleAnimator;
	private Animator bossAnimator;
	private ParticleSystem hit;
	private Vector3 tentacleOrigin;
	private float currentSpeed;	
	private float originalScale;
	private bool animateTentacles;
	private float remainingDistance;
	private Vector3 barrierPos;
	private ParticleSystem bubbles;
	
	private Puppet2D_GlobalControl[] animatorControllers;
	
	private SpriteRenderer[] renderers;
	private SkinnedMeshRenderer[] skinnedRenderers;	
	private bool hidden;
	
	void Awake ()
	{
		bubbles = transform.FindChild("ps_mac_bubbles").GetComponent<ParticleSystem>();
				
		SpriteRenderer[] allRenderers = GetComponentsInChildren<SpriteRenderer>();
		System.Collections.Generic.List<SpriteRenderer> visibleRenderers = new System.Collections.Generic.List<SpriteRenderer>();
						
		// Keeps renderers without a sprite and leaves out bone and control sprites, so TurnOn
		// shows only visible parts.
		for(int i = 0; i < allRenderers.Length; i++)
		{
			if(allRenderers[i].sprite == null)
			{
				visibleRenderers.Add(allRenderers[i]);
				continue;
			}
			else if(!allRenderers[i].sprite.name.Contains("Bone") &&
			   !allRenderers[i].sprite.name.Contains("Control"))
			{
				visibleRenderers.Add(allRenderers[i]);
			}
		}
		
		renderers = visibleRenderers.ToArray();
		skinnedRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();		
	}
	
	public void Activate()
	{		
		barrierPos = GUIManager.GetInstance().Barrier.transform.position;
		distance = barrierPos.x - transform.position.x - .85f;
		// For example, a barrier at x 4 and a boss at x -6 give distance 9.15; with creepScale 10
		// the step is 0.915.
		creepIncrement = distance/creepScale;
		// Stored so that Reset can undo later changes made through CreepScale.
		originalScale = creepScale;
		
		tentacle = transform.FindChild("tentacle_timers");
		
		remainingDistance = distance;
		tentacleOrigin = tentacle.localPosition;
				
		tentacleAnimator = tentacle.GetComponent<Animator>();
		bossAnimator = GetComponent<Animator>();
		
		tentacleAnimator.SetTrigger(GUIManager.GetInstance()._triggerActivate);
		
		hit = transform.FindChild("ps_spore_body_hit").GetComponent<ParticleSystem>();
		
		animatorControllers = GetComponentsInChildren<Puppet2D_GlobalControl>();
		
		for(int i = 0; i < animatorControllers.Length; i++)
		{
			animatorControllers[i].StartAnimation();
		}
	}
	
	public void Show()
	{
		if(AudioDirector.Instance.sfxOn)
		{
			sfxPlayer.clip = arrive;
			sfxPlayer.Play();
		}
		phaseController.PhaseShiftComplete();
	}
	
	/// <summary>
	/// Reports the shift, hides everything and snaps the tentacle back to its starting local
	/// position.
	/// </summary>
	public void Hide()
	{
		if(AudioDirector.Instance.sfxOn)
		{
			sfxPlayer.clip = retreat;
			sfxPlayer.Play();
		}
		phaseController.PhaseShiftComplete();
		TurnOff();
		tentacle.localPosition = tentacleOrigin;
	}
	
	public void TurnOff()
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = false;
		}
		
		for(int i = 0; i < skinnedRenderers.Length; i++)
		{
			skinnedRenderers[i].enabled = false;
		}
		
		for(int i = 0; i < animatorControllers.Length; i++)
		{
			animatorControllers[i].StopAnimation();
		}
		
		bubbles.renderer.enabled = false;
		
		hidden = true;
	}
	
	public void TurnOn()
	{
		for(int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = true;
		}
		
		for(int i = 0; i < skinnedRenderers.Length; i++)
		{
			skinnedRenderers[i].enabled = true;
		}
		
		for(int i = 0; i < animatorControllers.Length; i++)
		{
			animatorControllers[i].StartAnimation();
		}
		
		bubbles.renderer.enabled = true;
		
		hidden = false;
	}
	
	/// <summary>
	/// remainingDistance counts down the gap that is still left.
	/// </summary>
	public void MoveTentacles()
	{		
		// Moves at creepIncrement units per second, so a target two steps ahead takes about two
		// seconds.
		tentacle.position = new Vector3(tentacle.position.x+(creepIncrement * Time.deltaTime), tentacle.position.y, tentacle.position.z);
		remainingDistance -= creepIncrement * Time.deltaTime;
	}
	
	public void ResetTentacles()
	{
		tentacle.localPosition = tentacleOrigin;		
	}
	
	/// <summary>
	/// Restores the step and remaining gap from the distance measured at activation. Moving the
	/// tentacle is left to ResetTentacles.
	/// </summary>
	public void Reset()
	{
		creepScale = originalScale;
		creepIncrement = distance/creepScale;
		remainingDistance = distance;
	}
	
	void Update()
	{
		if(animateTentacles)
		{
			MoveTentacles();
			// Stops at or past the target, so the tentacle can overshoot by up to one frame's
			// movement.
			if(tentacle.position.x >= targetPosition)
			{
				animateTentacles = false;
				callback.TentaclesInPosition();
			}
		}
	}
	
	/// <summary>
	/// Gives back half the ground covered and recomputes the step from what remains. With distance
	/// 10 and 6 covered, s is 3, the remaining gap becomes 7, the tentacle moves 3 units left, and
	/// with creepScale 10 the step becomes 0.7.
	/// </summary>
	public void ShowHit()
	{
		float s = (distance-remainingDistance)/2f;
		remainingDistance += s;
		float newPosition = tentacle.position.x - s;
		creepIncrement = remainingDistance/creepScale;
		tentacle.position = new Vector2(newPosition, tentacle.position.y);
		
		bossAnimator.SetTrigger(GUIManager.GetInstance()._triggerHit);
		tentacleAnimator.SetTrigger(GUIManager.GetInstance()._triggerHit);
		hit.Play();
	}
	
	public void PhaseShift(bool levelComplete)
	{
		// A hidden boss is turned on at a fixed x with its animator reset. A visible one gets the
		// death trigger.
		if(hidden)
		{
			TurnOn();
			transform.position = new Vector2(-8.6f, transform.position.y);
			bossAnimator.SetTrigger(GUIManager.GetInstance()._triggerReset);
		}
		else
		{
			bossAnimator.SetTrigger(GUIManager.GetInstance()._triggerDeath);
		}		
	}
	
	public void SolveFX()
	{
		if(AudioDirector.Instance.sfxOn)
		{
			sfxPlayer.clip = solve;
			sfxPlayer.Play();
		}
	}
	
	public void MoveTentaclesStart(BossChallenge callback)
	{
		this.callback = callback;
		Debug.Log("moving tentacles "+(creepIncrement*2));
		// Targets two steps ahead of the tentacle's current x.
		targetPosition = tentacle.position.x + (creepIncrement*2f);
		animateTentacles = true;
	}
	
	public void MoveTentaclesFixed(BossChallenge callback)
	{
		this.callback = callback;
		Debug.Log("moving tentacles "+(creepIncrement));
		// Targets one step ahead of the tentacle's current x.
		targetPosition = tentacle.position.x + (creepIncrement);
		animateTentacles = true;
	}
	
	public void MoveTentaclesFixed(BossChallenge callback, bool levelComplete)
	{
		this.callback = callback;
		targetPosition = tentacle.position.x + (creepIncrement);
		animateTentacles = true;
	}
	
	public void SetCallback(BossChallenge callback)
	{
		this.callback = callback;
	}
	
	public void SetPhaseController(BossLevel phaseController)
	{
		this.phaseController = phaseController;
	}
	
	public float CreepScale
	{
		get { return creepScale; }
		set { creepScale = value; }
	}
	
	public bool AnimateTentacles
	{
		get { return animateTentacles; }
		set { animateTentacles = value; }
	}
	
	public float TargetPosition
	{
		get { return targetPosition; }
		set { targetPosition = value; }
	}
}
