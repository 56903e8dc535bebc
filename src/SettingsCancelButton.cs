/*
 * Closes settings by moving the camera to the success view if the game is done, or to the game
 * view otherwise, and then resuming the game. Cancelling also reverts all three toggles to their
 * committed values.
 */
using UnityEngine;

public class SettingsCancelButton : MonoBehaviour
{
	public MusicSettingToggle music;
	public SoundSettingToggle sound;
	public DifficultyToggle difficulty;
	
	/// <summary>
	/// This initial value is replaced on every CloseSettings call.
	/// </summary>
	public Vector3 resetPosition = GameConstants.CAMERA_GAME_POSITION;
	
	public void CancelSettings()
	{
		AudioDirector.Instance.PlayGUIClip(1);
		CloseSettings();
		music.Reset ();
		sound.Reset ();
		difficulty.Reset ();
	}
	
	public void CloseSettings()
	{
		if(GameController.GetInstance().IsDone())
		{
			resetPosition = GameConstants.CAMERA_SUCCESS_POSITION;
		}
		else
		{
			resetPosition = GameConstants.CAMERA_GAME_POSITION;
		}
		
		Camera.main.transform.position = resetPosition;
		
		GameController.GetInstance().ResumeGame();
	}
}
