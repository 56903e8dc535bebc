/*
 * Fills the story screen for the current story number. It picks the background and tile flag by
 * number, loads a text resource, and splits that text into six fields. If this story has not been
 * reached before, it records the story in the profile and saves. Finally it scrolls the text to
 * the top.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryTemplateController : MonoBehaviour
{
	public Image mainImage;
	public Text newUpgrade;
	public Text newUpgradeDesc;
	public Image addedTile;
	public Text tile;
	public Text chapterText;
	public Text chapterTitle;
	public Text chapterSubTitle;

	public Sprite[] backgrounds;
	public bool[] addtiles;
	
	void Start () 
	{
		GameObject.FindGameObjectWithTag("GameController").transform.position = GameConstants.OVERLAY_RESET_POSITION;
		int storyNo = GameMap.GetInstance().GetThisLevel().level;

		// The tile object is hidden after story 6, and the confirm button is hidden on story 12.
		if(storyNo > 6)
		{
			GameObject.Find("tile").SetActive(false);
		}

		if(storyNo == 12)
		{
			GameObject.Find("btn_confirm").SetActive(false);
		}

		// Both arrays are indexed by storyNo - 1.
		mainImage.sprite = backgrounds[storyNo-1];
		addedTile.enabled = addtiles[storyNo-1];

		string storyFileName = "StoryContent/Story" + storyNo;
		TextAsset story = Resources.Load(storyFileName) as TextAsset;
		// The resource text must have at least six parts separated by '|': title, subtitle, tile,
		// upgrade, upgrade description and body.
		string[] storyContent = story.text.Split("|"[0]);
		chapterTitle.text = storyContent[0];
		chapterSubTitle.text = storyContent[1];
		tile.text = storyContent[2];
		newUpgrade.text = storyContent[3];
		newUpgradeDesc.text = storyContent[4];
		chapterText.text = storyContent[5];

		// The strings are already copied into the Text components, so the asset can be released.
		Resources.UnloadAsset(story);

		int index = GameMap.GetInstance().GetThisLevel().index;
		PlayerProfile p = PlayerProfile.GetInstance();
		// Saves only when the highest reached level is not past this index, so revisiting an
		// earlier story leaves the records unchanged.
		if(p.HighestLevel <= index)
		{
			int level = GameMap.GetInstance().GetLevel(index).level;
			p.SaveLevelRecord(LevelRecord.LevelType.STORY, level, 0, 0);
			p.Save();
		}

		ScrollRect scroll = GameObject.Find("Scrollview").GetComponent<ScrollRect>();
		scroll.verticalNormalizedPosition = 1;
	}
}
