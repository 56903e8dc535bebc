using UnityEngine;

/// <summary>
/// Base of the letter grid's touch zones: reads the screen touches each frame and hands them to
/// the zone's handlers. Disabling the component locks the zone.
/// </summary>
public class BaseZoneController : MonoBehaviour
{
	public LetterGrid grid;

	void Awake()
	{
		grid = GetComponent<LetterGrid>();
	}

	void Update()
	{
		for(int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);
			if(touch.phase == TouchPhase.Began) {
				TouchStart(touch);
			} else if(touch.phase == TouchPhase.Moved) {
				TouchMoved(touch);
			} else if(touch.phase == TouchPhase.Ended) {
				TouchEnd(touch);
			}
		}
	}

	public virtual void TouchStart(Touch touch)
	{
	}

	public virtual void TouchMoved(Touch touch)
	{
	}

	public virtual void TouchEnd(Touch touch)
	{
	}

	public virtual void FakeTouchStart(Vector2 point)
	{
	}

	public virtual void FakeTouchMoved(Vector2 point)
	{
	}

	public virtual void FakeTouchEnd(Vector2 point)
	{
	}

	/// <summary>
	/// The tile in the given state under the point, or null. A tile still moving can't be taken,
	/// so a tile just sent to the word area isn't grabbed by the word zone in the same frame.
	/// </summary>
	public GameObject CheckTouchPoint(Vector3 point, TileTouchState state)
	{
		foreach(LetterTile tile in grid.GetTiles()) {
			Bounds bounds = tile.background.bounds;
			if(tile.touchState == state && !tile.animating && tile.IsPlayable()
				&& point.x >= bounds.min.x && point.x <= bounds.max.x
				&& point.y >= bounds.min.y && point.y <= bounds.max.y) {
				return tile.gameObject;
			}
		}
		return null;
	}
}
