/*
 * Shows the survival unlock screen by moving both the tagged GameController object and the camera
 * to one fixed x position. ReturnToSelect moves them back to their standard positions.
 */
using UnityEngine;

public class SurvivalUIControl : MonoBehaviour
{
	public void ShowSurvivalUnlock()
	{
		GameObject.FindGameObjectWithTag("GameController").transform.position = new Vector3(16.83f, 0, 0);
		Camera.main.transform.position = new Vector3(16.83f, 0, -10);
	}
	
	public void ReturnToSelect()
	{		
		Camera.main.transform.position = GameConstants.CAMERA_GAME_POSITION;
		GameObject.FindGameObjectWithTag("GameController").transform.position = GameConstants.OVERLAY_RESET_POSITION;
	}
}
