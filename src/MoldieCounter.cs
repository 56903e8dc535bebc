/*
 * Shrinks an overlay's height by 1/total on each update, starting from full height. For example, a
 * total of 4 removes 0.25 per call. The first UpdateCounter call, or RescaleCounter, sets the
 * total.
 */
using UnityEngine;

public class MoldieCounter : MonoBehaviour
{
	public SpriteRenderer counterOverlay;
	
	private float scalingFactor;	
	/// <summary>
	/// -1 means no total has been set yet.
	/// </summary>
	private int totalMoldies = -1;
	
	public void RescaleCounter(int newCount)
	{
		totalMoldies = newCount;
		Init(newCount);
	}
	
	public void UpdateCounter(int newCount)
	{
		if(totalMoldies == -1)
		{
			Init(newCount);
		}
		else
		{
			counterOverlay.transform.localScale = new Vector2(1, counterOverlay.transform.localScale.y - scalingFactor);
		}
	}
	
	private void Init(int newCount)
	{
		totalMoldies = newCount;
		scalingFactor = 1f/totalMoldies;
		counterOverlay.transform.localScale = new Vector2(1, 1);
	}
}
