/*
 * Calls the inherited MoveToActive once, when Unity first starts this component.
 */
using UnityEngine;

public class AutoAnimator : SimpleAnimator {

    private void Start(){
        MoveToActive();
    }
}
