/*
 * Writes the toggle values to the profile and saves them. A changed difficulty is applied at once
 * and, outside scene 1 while the game is still running, fades the level out instead of only
 * closing settings.
 */
using UnityEngine;

public class SettingsConfirmButton : SettingsCancelButton
{
	public bool reloadLevel = true;
	
	public void SaveSettings()
	{
		AudioDirector.Instance.PlayGUIClip(0);
		
		PlayerProfile profile = PlayerProfile.GetInstance();
		
		profile.MusicOn = music.toggle;
		profile.SfxOn = sound.toggle;
		profile.Difficulty = (short)difficulty.difficulty;
		profile.SavePreferences();
		
		// Changed must be checked before UpdateReset, because committing makes the current and
		// reset values equal, so Changed would return false.
		if(difficulty.Changed())
		{
			GameController.GetInstance().UpdateDifficultySettings((GameDifficulty)profile.Difficulty);

			if(Application.loadedLevel != 1 && !GameController.GetInstance().IsDone())
			{
				GUIManager.GetInstance().MoveTransition(GameConstants.OVERLAY_SETTING_POSITION);
				GameController.GetInstance().ResumeGame();
				GUIManager.GetInstance().LevelFadeOut();
			}
			else
			{
				CloseSettings();
			}
		}
		else
		{
			CloseSettings();
		}

		// Committing here means a later cancel returns to these saved values.
		music.UpdateReset();
		sound.UpdateReset();
		difficulty.UpdateReset();
	}
}
