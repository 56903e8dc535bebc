using UnityEngine;

/// <summary>
/// Handles tiles already in the word area, where a quick tap sends the tile back and a drag places
/// it.
/// </summary>
public class WordZoneController : BaseZoneController 
{
	/// <summary>
	/// In seconds: a release sooner than this with no movement counts as a tap.
	/// </summary>
	private const float TAP_THRESHOLD = 0.75f;
	private float touchStartTime;
	private LetterTile currentTile;
	private int startZone;
	private bool dragged;
	private float offsetY;
	private float offsetX;
	private Vector3 screenPoint;
	private Vector2 lastPosition;

	public override void TouchStart(Touch currentTouch)
	{
		Vector3 wp = Camera.main.ScreenToWorldPoint(currentTouch.position);
		wp = new Vector3(wp.x, wp.y, 0.0f);
		GameObject tileGO = this.CheckTouchPoint(wp, TileTouchState.INWORD);

		if(tileGO)
		{
			this.currentTile = tileGO.GetComponent<LetterTile>();
			this.currentTile.ShowActive();
			
			this.touchStartTime = Time.time;
			this.dragged = false;

			Vector2 curPosition = currentTouch.position;
			// The finger's screen offset from the tile centre is kept so dragging does not make
			// the tile jump under the finger.
			this.screenPoint = Camera.main.WorldToScreenPoint(tileGO.transform.position);
			this.offsetY = curPosition.y - screenPoint.y;
			this.offsetX = curPosition.x - screenPoint.x;

			// The starting drop zone is compared on release to tell whether the guess changed.
			this.startZone = this.currentTile.dropZoneId;
		}
	}

	public override void TouchEnd(Touch t)
	{
		if(this.currentTile)
		{
			//drop it like it's hot
			float touchTime = Time.time - this.touchStartTime;
			
			//if we registered as a tap move the tile to selection
			if((touchTime < TAP_THRESHOLD) && !this.dragged) {
				this.currentTile.MoveToSelection();
				GameEvent eventCorrection = new GameEvent(MoldicideEvent.GUESS_CORRECTION);
				GUIEventManager.DispatchEvent(eventCorrection);

			} else { //otherwise check if it was in a drop area
				//zone check
				if(this.grid.InSelectionZone(this.currentTile.transform.position)){
					this.currentTile.MoveToSelection();
				} else {
					this.currentTile.StopActive();
					// Dropped outside the selection area, the tile eases back to whatever snapTo
					// holds, which HitOccupiedZone may have changed during the drag.
					this.currentTile.animating = true;
				}

				if(this.currentTile.dropZoneId != this.startZone)
				{
					//reset the tooltip to default because the user has
					//choosen an alternative letter
					GameEvent eventCorrection = new GameEvent(MoldicideEvent.GUESS_CORRECTION);
					GUIEventManager.DispatchEvent(eventCorrection);
				}
			}

			// Cleared so later move or end calls without a fresh start do nothing.
			this.currentTile = null;
		}
	}

	public override void TouchMoved(Touch t)
	{
		if(this.currentTile)
		{
			this.dragged = true;

			Vector2 curPosition = t.position;
			Vector3 targetScreenPoint = new Vector3(curPosition.x - this.offsetX, curPosition.y - this.offsetY, this.screenPoint.z);
			this.currentTile.gameObject.transform.position = Camera.main.ScreenToWorldPoint(targetScreenPoint);
			
			this.grid.HitOccupiedZone(this.currentTile);
		}
	}

	public override void FakeTouchStart(Vector2 v)
	{
		GameObject tileGO = this.CheckTouchPoint(v, TileTouchState.INWORD);

		if(tileGO)
		{
			this.lastPosition = v;

			this.currentTile = tileGO.GetComponent<LetterTile>();
			this.currentTile.ShowActive();

			this.touchStartTime = Time.time;
			this.dragged = false;
			
			// The scripted point arrives in world space and is converted to screen space so the
			// same offset maths as real touches applies.
			Vector2 curPosition = Camera.main.WorldToScreenPoint(v);
			this.screenPoint = Camera.main.WorldToScreenPoint(tileGO.transform.position);
			this.offsetY = curPosition.y - screenPoint.y;
			this.offsetX = curPosition.x - screenPoint.x;

			this.startZone = this.currentTile.dropZoneId;
		}
	}

	public override void FakeTouchEnd(Vector2 v)
	{
		if(this.currentTile)
		{
			//drop it like it's hot
			float touchTime = Time.time - this.touchStartTime;
			
			//if we registered as a tap move the tile to selection
			if((touchTime < TAP_THRESHOLD) && !this.dragged) {
				this.currentTile.MoveToSelection();
				GameEvent eventCorrection = new GameEvent(MoldicideEvent.GUESS_CORRECTION);
				GUIEventManager.DispatchEvent(eventCorrection);
			} else { //otherwise check if it was in a drop area
				//zone check
				if(this.grid.InSelectionZone(this.currentTile.transform.position)){
					this.currentTile.MoveToSelection();
				} else {
					this.currentTile.StopActive();
					this.currentTile.animating = true;
				}

				if(this.currentTile.dropZoneId != this.startZone)
				{
					//reset the tooltip to default because the user has
					//choosen an alternative letter
					GameEvent eventCorrection = new GameEvent(MoldicideEvent.GUESS_CORRECTION);
					GUIEventManager.DispatchEvent(eventCorrection);
				}
			}

			this.currentTile = null;
		}
	}

	public override void FakeTouchMoved(Vector2 v)
	{
		// Counts as a drag when x or y has changed since the start point.
		if(this.currentTile && (!Mathf.Approximately(lastPosition.x, v.x) || !Mathf.Approximately(lastPosition.y, v.y)))
		{
			this.dragged = true;
			// lastPosition is set to zero after the first move, so later moves compare against the
			// origin instead.
			this.lastPosition = Vector2.zero;

			Vector2 curPosition = Camera.main.WorldToScreenPoint(v);
			Vector3 targetScreenPoint = new Vector3(curPosition.x - this.offsetX, curPosition.y - this.offsetY, this.screenPoint.z);
			this.currentTile.gameObject.transform.position = Camera.main.ScreenToWorldPoint(targetScreenPoint);
			
			this.grid.HitOccupiedZone(this.currentTile);
		}
	}
}
