/*
 * Quits the current level to level select: it switches the audio back to the main track, resumes
 * the game, resets the foam bomb button if there is one, and then loads level select.
 */
using UnityEngine;

public class QuitLevel : LevelSelect
{

    #region Constructors

    #endregion

    #region Methods

    public void DoQuitLevel()
    {
        AudioDirector.Instance.StopGameTracks();
        AudioDirector.Instance.SetTrackToMain();
        GameController.GetInstance().ResumeGame();
        // If the object tagged ComboIndicator has no FoamBombFire, only an error is logged and the
        // quit still goes ahead.
        GameObject fireButton = GameObject.FindGameObjectWithTag("ComboIndicator");
        if( fireButton != null )
        {
            FoamBombFire foamBombFireButton = fireButton.GetComponent<FoamBombFire>();
            if( foamBombFireButton != null )
            {
                foamBombFireButton.Reset();
            }
            else
            {
                Debug.LogError("object tagged as ComboIndicator is: " + fireButton.name );
            }
        }
        // Level select loads only after the audio, the pause state and the button have been reset.
        LoadLevelSelect();
    }

	/**@brief call to enable the QuitCollider sprite
	 */
	public void Enable()
    {
        this.gameObject.SetActive(true);
    }

    /**@brief call to disable the QuitCollider sprite
     */
    public void Disable()
    {
        this.gameObject.SetActive(false);
    }

    #endregion
}
