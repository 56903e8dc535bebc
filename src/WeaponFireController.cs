/*
 * Sets or clears the firing bool on the Animator of the same object; Awake must run first to fetch
 * that Animator.
 */
using UnityEngine;

public class WeaponFireController : MonoBehaviour {

    private Animator fireAnimation;

    private void Awake(){
        fireAnimation = GetComponent<Animator>();
    }

    public virtual void PlayAnimation(){
        fireAnimation.SetBool(GUIManager.GetInstance()._boolIsFiring, true);
    }

    public virtual void ResetAnimation(){
        fireAnimation.SetBool(GUIManager.GetInstance()._boolIsFiring, false);
    }

}
