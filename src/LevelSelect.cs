/*
 * Runs the button's action, resets the GUI overlay, switches audio back to the main track and
 * loads the LevelSelect scene.
 */
using UnityEngine;


public class LevelSelect : OneClickButton {
    
    public void LoadLevelSelect()
    {
        DoAction();
        GUIManager.GetInstance().ResetOverlayPosition();
        AudioDirector.Instance.StopGameTracks();
        AudioDirector.Instance.SetTrackToMain();
        GameController.GetInstance().LoadLevel("LevelSelect");
    }
    
}
