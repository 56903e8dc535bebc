/*
 * Level select entry with the image and texts of a story chapter.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryItem : LevelSelectItem
{
	public Image chapterImage;
	public Text chapterNo;
	public Text chapterText;
}
