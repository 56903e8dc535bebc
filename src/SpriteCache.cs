using UnityEngine;

/// <summary>
/// Scene object holding shared sprites: LetterTiles[0] is the tile, [8] the used tick.
/// </summary>
public class SpriteCache : MonoBehaviour
{
	public Sprite[] LetterTiles;
	public Sprite[] Triggers;

	private static SpriteCache instance;

	void Awake()
	{
		instance = this;
	}

	public static SpriteCache GetInstance()
	{
		return instance;
	}
}
