/*
 * A letter tile moves between a selection area and the word being built in the LetterGrid.
 * MoveToWord adds the tile to the grid and marks it INWORD. MoveToSelection removes it from the
 * grid and sets snapTo to its selection origin, and Update then eases it there frame by frame.
 * Disable starts a timer that Update later clears, and it plays an interference animation. Sorting
 * orders lift the active tile above the others. Awake must run first, since it finds the grid and
 * creates the timer.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class LetterTile : MonoBehaviour
{

	public Animator interferenceAnimator;
	public float xMin;
	public float xMax;

	public bool tutorialLevel;
	[HideInInspector()]
	public string currentLetter;
	public bool used = false;
	public int posInCurrentWord;
	public bool disabled;
	public TileTouchState touchState;
	public Vector2 snapTo;
	public bool animating;
	public int dropZoneId;
	public float animationRate = 0.4f;
	public SpriteRenderer background;
	public SpriteRenderer ticked;
	public TextMesh display;
	private Vector2 selectionOrigin;
	private Vector2 resetPosition;
	private TileTouchState lastState;
	private TileTouchState targetState;
	private Timer disableTimer;
	private Vector3 screenPoint;
	private float offsetX;
	private float offsetY;
	private float startTouchTime;
	private LetterGrid grid;

	public Vector2 SelectionOrigin
	{
		get{ return this.selectionOrigin; }
		set{ this.selectionOrigin = value; }
	}

	void Awake()
	{
		// This needs a scene object tagged LetterGrid that carries a LetterGrid component.
		this.grid = GameObject.FindGameObjectWithTag("LetterGrid").GetComponent<LetterGrid>();
		this.interferenceAnimator = this.GetComponentInChildren<Animator>();

		this.background.sprite = null;
		this.ticked.enabled = false;

		this.selectionOrigin = this.transform.position;
		this.resetPosition = this.transform.position;
		// The one-second value is only a starting value, because Disable sets the duration before
		// each start.
		this.disableTimer = TimerFactory.GetInstance().CreateTimer(1.0f);
		this.animating = false;
	}

	// Use this for initialization
	void Start ()
	{
		// Nothing at the moment
	}

	void CalculateBounds()
	{
		Bounds bounds = this.renderer.bounds;

		this.xMin = bounds.min.x;
		this.xMax = bounds.max.x;
	}
	
	public bool IsPlayable()
	{
		// An empty currentLetter marks a blank tile, which can never be played.
		return (this.currentLetter.Length > 0) && !this.disabled;
	}

	public void MoveToWord()
	{
		// if we have no letter or if disabled then do nothing
		if(this.currentLetter.Length == 0){ return; }
		if(this.disabled){ return; }

		// The Contains check keeps a tile from entering the grid twice.
		if(!this.grid.Contains(this)){ this.grid.AddLetter(this, true); }

		this.touchState = TileTouchState.INWORD;
		this.background.sortingOrder = 3;
	}

	public void MoveToSelection()
	{
		// if we have no letter or if disabled then do nothing
		if(this.currentLetter.Length == 0){ return; }
		if(this.disabled){ return; }
		
		this.snapTo = this.selectionOrigin;
		this.animating = true;
		this.grid.RemoveLetter(this);

		// A tile that was already used keeps its tick when it goes back to selection.
		if(this.used){
			this.ticked.enabled = true;
			this.ticked.sprite = SpriteCache.GetInstance().LetterTiles[8];
		}
		
		this.display.color = GameConstants.COLOR_SELECTION;
		this.background.sprite = SpriteCache.GetInstance().LetterTiles[0];

		this.touchState = TileTouchState.INSELECTION;
		this.background.sortingOrder = 1;
		this.display.renderer.sortingOrder = 3;
	}

	public void ShowActive()
	{
		// Orders 5 and 6 draw the dragged tile above resting tiles, which use 1 and 3.
		this.background.sortingOrder = 5;
		this.display.renderer.sortingOrder = 6;
	}

	public void StopActive()
	{
		this.background.sortingOrder = 1;
		this.display.renderer.sortingOrder = 3;
	}

	public void SetSelectionOrigin()
	{
		this.selectionOrigin = this.transform.position;
	}

	void Update () 
	{
		if(this.disabled)
		{
			// While disabled, the tile is re-enabled on the frame disableTimer.Update returns
			// true.
			if(this.disableTimer.Update()){
				this.disabled = false;
			}
		}
		
		if(this.animating)
		{
			// Each frame covers 40% of the remaining distance. For example, 10 units shrinks to 6,
			// then 3.6, and so on, until Vector2's approximate equality ends the animation.
			this.transform.position = Vector2.Lerp(this.transform.position, this.snapTo, this.animationRate);
			if((Vector2)this.transform.position == this.snapTo)
			{
				this.animating = false;
				this.snapTo = this.transform.position;
			}
		}
	}

	//reset the tile back to selection
	public void Reset()
	{
		this.transform.position = this.selectionOrigin;
		this.touchState = TileTouchState.INSELECTION;
		this.display.color = GameConstants.COLOR_SELECTION;
		// A value of -1 means the tile sits in no drop zone.
		this.dropZoneId = -1;
		
		if(!string.IsNullOrEmpty(this.currentLetter))
		{
			if(this.used){
				this.ticked.enabled = true;
				this.ticked.sprite = SpriteCache.GetInstance().LetterTiles[8];
			}

			this.background.sprite = SpriteCache.GetInstance().LetterTiles[0];
		}

		this.animating = false;
		this.background.sortingOrder = 1;
	}

	public bool Disable(int spitType, float duration)
	{
		// A tile that is already disabled returns false and keeps its running timer, so a second
		// hit does not extend it.
		if(this.disabled){ return false; }

		this.disabled = true;
		this.disableTimer.UseNewTime(duration);
		this.disableTimer.StartTimer();

		// spitType is passed on as the animator's float parameter.
		this.SpitterInterference(spitType);

		return true;
	}

	public void SpitterInterference(float type)
	{
		if(this.interferenceAnimator)
		{
			this.interferenceAnimator.SetFloat(GUIManager.GetInstance()._floatSpitType, type);
			this.interferenceAnimator.SetTrigger(GUIManager.GetInstance()._triggerSpitterInt);
		}
	}

	public void TwinInterference(float duration)
	{
		if(this.interferenceAnimator)
		{
			this.interferenceAnimator.SetTrigger(GUIManager.GetInstance()._triggerTwinInt);
		}
	}

	public void ResetPosition()
	{
		// This restores the position recorded in Awake, for both the tile and its selection
		// origin.
		this.selectionOrigin = this.resetPosition;
		this.transform.position = this.resetPosition;
	}
}
