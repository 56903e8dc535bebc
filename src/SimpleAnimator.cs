/*
 * Moves a target transform in local space from its current position toward either activePosition
 * or finish, at speed units per second. It keeps moving even while Time.timeScale is 0 by taking a
 * fixed step each frame. The component disables itself when idle, so MoveToActive or MoveToEnd has
 * to re-enable it. On arrival it snaps the target to the destination and notifies callback through
 * AnimationComplete.
 */
using UnityEngine;

public class SimpleAnimator : MonoBehaviour {
    public Transform target;
    public xpTutorialLevel callback;
    public Vector3 start;
    public Vector3 activePosition;
    public Vector3 finish;
    public float speed;

    protected Vector3 destination;
    protected Vector3 currentPosition;
    protected bool animating;

    void Awake() {
        // Treats a zero position as unset and starts from start.
        if(currentPosition == Vector3.zero) {
            currentPosition = start;
        }
        this.enabled = false;
    }

    void Update() {
        if(animating) {
            if(Time.timeScale == 0) {
                // When paused, deltaTime is 0, so a fixed step of speed × 0.1 per frame is used
                // instead.
                target.transform.localPosition = Vector3.MoveTowards(currentPosition, destination, speed * .1f);
            } else {
                target.transform.localPosition = Vector3.MoveTowards(currentPosition, destination, speed * Time.deltaTime);
            }
            currentPosition = target.transform.localPosition;
            // Arrival turns off Update until the next Move call.
            if(currentPosition == destination) {
                target.transform.localPosition = destination;
                animating = false;
                this.enabled = false;
                if(callback != null) {
                    callback.AnimationComplete();
                }
            }
        }
    }

    public void MoveToActive() {
        destination = activePosition;
        animating = true;
        this.enabled = true;
    }

    public void MoveToEnd() {
        destination = finish;
        animating = true;
        this.enabled = true;
    }

    public virtual void Reset() {
        // Places the target at start without animating; the next movement must still be requested.
        target.transform.localPosition = start;
        currentPosition = start;
        destination = activePosition;
    }

    public void SetToActive() {
        target.transform.localPosition = activePosition;
        currentPosition = activePosition;
    }
}
