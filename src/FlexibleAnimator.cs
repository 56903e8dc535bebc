/*
 * Walks a SimpleAnimator along a list of local positions. Init or Reset places it on
 * path[startOn]. Each MoveNext call then makes the next point the destination, and after the last
 * point it jumps back to path[0] and heads for path[1].
 */
using UnityEngine;

public class FlexibleAnimator : SimpleAnimator {

	public Vector3[] path;
    public int startOn = 0;

    private int pathCounter = 0;

    private void Awake(){
        this.enabled = true;
    }

    public void MoveNext(){
        pathCounter++;

        // For a 3-point path with the counter at 2, the counter becomes 3, so the target snaps to
        // path[0] and the destination becomes path[1].
        if (pathCounter >= path.Length){	//cap path and reset to beginning
            target.transform.localPosition = path[0];
            currentPosition = path[0];
            pathCounter = 1;
        }

        animating = true;
        this.enabled = true;
        destination = path[pathCounter];
    }

    public void Init(){
        start = currentPosition = path[startOn];
        target.transform.localPosition = path[startOn];
        pathCounter = startOn;
    }

    public override void Reset(){
        pathCounter = startOn;  
        start = path[startOn];      
        base.Reset();
    }
}
