/*
 * Helpers that create named GameObjects, optionally tagged, parented and offset, attach components
 * on fresh child objects, and make numbered blank sprites and audio clips. The scene and prefab
 * builders build every object through these calls.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>Small helpers the scene and prefab builders share: objects, blank art, texts.</summary>
public static class Build
{
	public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f, string tag = null)
	{
		GameObject g = new GameObject(name);
		if(tag != null) g.tag = tag;
		// Parenting passes false and localPosition is set afterwards, so x and y are offsets from
		// the parent, or world coordinates when there is no parent; z is always zero.
		if(parent != null) g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y, 0f);
		return g;
	}

	public static T Add<T>(GameObject parent, string name, float x = 0f, float y = 0f, string tag = null) where T : Component =>
		Obj(name, parent, x, y, tag).AddComponent<T>();

	public static Text Text(GameObject parent, string name, float x = 0f, float y = 0f) => Add<Text>(parent, name, x, y);

	public static Sprite[] Blank(int n, string name = "art")
	{
		Sprite[] sprites = new Sprite[n];
		// Names run from name0 to name(n-1), so Blank(3, "tile") gives tile0, tile1 and tile2; an
		// n of zero gives an empty array.
		for(int i = 0; i < n; i++) sprites[i] = new Sprite(name + i);
		return sprites;
	}

	public static ParticleSystem Particles(GameObject parent, string name) => Add<ParticleSystem>(parent, name);

	public static BoxCollider2D Box(GameObject g, float w, float h)
	{
		BoxCollider2D box = g.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		return box;
	}

	public static AudioSource Audio(GameObject g) => g.AddComponent<AudioSource>();
	public static AudioClip Clip(string name) => new AudioClip(name, 0.5f);
}
