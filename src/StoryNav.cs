/*
 * ReadStory moves the main camera to the success position, and BackToTitle moves it to the game
 * position.
 */
using UnityEngine;

public class StoryNav : MonoBehaviour
{
	public void ReadStory()
	{
		Camera.main.transform.position = GameConstants.CAMERA_SUCCESS_POSITION;
	}

	public void BackToTitle()
	{
		Camera.main.transform.position = GameConstants.CAMERA_GAME_POSITION;
	}
}
