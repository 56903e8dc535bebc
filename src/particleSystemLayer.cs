using UnityEngine;

// Hack to force 2d particle system layer
public class particleSystemLayer : MonoBehaviour {

	private string particleLayer = "particlesLayer";

	// Use this for initialization
	void Start () {
		// Sets the layer on child systems once at startup; systems added later are missed.
		ParticleSystem [] ps = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in ps)
		{
			p.renderer.sortingLayerName = particleLayer;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	}
