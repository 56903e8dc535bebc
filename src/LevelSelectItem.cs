using UnityEngine;

/// <summary>
/// An entry of the level select strip; level is the map index it opens.
/// </summary>
public class LevelSelectItem : MonoBehaviour
{
	public int level;

	public void SelectLevel()
	{
		GameController.GetInstance().LoadMapLevel(level);
	}
}
