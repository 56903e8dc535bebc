/*
 * A touch in the selection zone is hit-tested against INSELECTION tiles, and the tile it finds is
 * moved into the word. Real touches are first converted from screen to world space. In tutorial
 * levels, LETTER_ANIMATED is also dispatched.
 */
using UnityEngine;

public class SelectionZoneController : BaseZoneController 
{
	public bool tutorialLevel;

	public override void TouchStart(Touch currentTouch)
	{
		Vector3 wp = Camera.main.ScreenToWorldPoint(currentTouch.position);
		wp = new Vector3(wp.x, wp.y, 0.0f);
		GameObject tileGO = this.CheckTouchPoint(wp, TileTouchState.INSELECTION);

		if(tileGO)
		{
			LetterTile currentTile = tileGO.GetComponent<LetterTile>();
			currentTile.MoveToWord();
			
			if(this.tutorialLevel){
				GameEvent downEvent = new GameEvent(MoldicideEvent.LETTER_ANIMATED, 0, 0);
				GameEventManager.DispatchEvent(downEvent);
			}
		}
	}

	public override void FakeTouchStart(Vector2 v)
	{
		// Here v is already a world point, so no camera conversion is done.
		GameObject tileGO = this.CheckTouchPoint(v, TileTouchState.INSELECTION);

		if(tileGO)
		{
			LetterTile currentTile = tileGO.GetComponent<LetterTile>();
			currentTile.MoveToWord();
			
			if(this.tutorialLevel){
				GameEvent downEvent = new GameEvent(MoldicideEvent.LETTER_ANIMATED, 0, 0);
				GameEventManager.DispatchEvent(downEvent);
			}
		}
	}
}
