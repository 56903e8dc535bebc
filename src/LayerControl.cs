using UnityEngine;

/// <summary>
/// Keeps a non-sprite renderer (e.g. a particle system) in the sort order BaseEnemy gives its parts.
/// </summary>
public class LayerControl : MonoBehaviour {

	public int orderInLayer;

	private Renderer target;

	void Awake() {
		target = GetComponent<Renderer>();
	}

	void Update() {
		target.sortingOrder = orderInLayer;
	}
}
