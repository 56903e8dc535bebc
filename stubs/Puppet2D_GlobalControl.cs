// Stand-in for Puppet2D_GlobalControl, the rigging add-on's component that drives a character's
// bone animation: here it only keeps whether its animation runs.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
	public bool animating;
	public void StartAnimation() { animating = true; }
	public void StopAnimation() { animating = false; }
}
