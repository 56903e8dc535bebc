/*
 * Level select entry with the images and texts describing an upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItem : LevelSelectItem
{
	public Image weaponIcon;
	public Image upgradeLevel;
	public Text fluff;
	public Text description;
}
