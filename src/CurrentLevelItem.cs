/*
 * A level select item that adds a level number label and a special badge image.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentLevelItem : LevelSelectItem
{
	public Text levelText;
	public Image specialBadge;
}
