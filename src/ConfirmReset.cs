/*
 * Shows or hides a confirmation dialog through its animator. It plays GUI clip 0 on show and clip
 * 1 on cancel, and hides the carousel while the dialog is up.
 */
using UnityEngine;


public class ConfirmReset : MonoBehaviour {
    
    public SimpleAnimator confirmDialog;
    public GameObject carousel;
    
    public void ShowConfirm()
    {
        AudioDirector.Instance.PlayGUIClip(0);
        confirmDialog.MoveToActive();
        carousel.SetActive(false);
    }
    
    public void Cancel()
    {
        AudioDirector.Instance.PlayGUIClip(1);
        confirmDialog.MoveToEnd();
        carousel.SetActive(true);
    }
}
