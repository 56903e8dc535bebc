/*
 * Adds two badge sprite slots and a score text field to CurrentLevelItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompletedItem : CurrentLevelItem {

	public SpriteRenderer flawlessBadge;
	public SpriteRenderer insaneBadge;
	public Text score;
}
