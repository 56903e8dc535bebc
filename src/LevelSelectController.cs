/*
 * Builds the level-select row from the player profile: one item per index from 0 up to the highest
 * level, each chosen by record type and parented under a horizontal layout. Afterwards, Update
 * scrolls the row over several frames to the current level. Survival mode is shown locked until
 * the player has at least 39 points.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class LevelSelectController : MonoBehaviour
{
	public ScrollRect scrollController;
	public HorizontalLayoutGroup scrollContents;
	public GameObject chapter;
	public GameObject tutorial;
	public GameObject completed;
	public GameObject current;
	public GameObject upgrade;
	public Sprite bossSprite;
	public Sprite timerSprite;
	public Sprite[] chapters;
	public string[] chapterTexts;
	public Sprite[] weaponIcons;
	public Sprite[] weaponLevels;
	public string[] weaponFluffs;
	public string[] weaponDescriptions;
	public Image survivalIcon;
	public Button survivalButton;
	public Text survivalText;
	public Text survivalMode;
	public Text survivalScore;
	public Text storyScore;
	public Sprite lockImage;

	private Color TURQUOISE = new Color(0.41960785f, 0.8156863f, 0.93333334f);
	private Color GRAY = new Color (0.1607843f, 0.1607843f, 0.1607843f);

	private float currentPosition;
	private float scrollFactor;
	private bool inPosition;

	void Start ()
	{
		GameController.GetInstance().ResetDone();
		PlayerProfile profile = PlayerProfile.GetInstance();
		List<LevelRecord> scoreMatrix = profile.ScoreMatrix;

		int highestLevel = profile.HighestLevel;
		if(profile.Points < 39)
		{
			LockSurvival();
		}
		else
		{
			// With the "#,##" custom format, thousands are grouped, and a score of 0 produces an
			// empty string.
			survivalScore.text = profile.SurvivalScore.ToString("#,##");
			survivalScore.color = TURQUOISE;
		}

		storyScore.text = profile.TotalScore.ToString("#,##");
		GameObject level = null;
		// The loop includes highestLevel itself. That entry comes from GameMap, while earlier
		// entries come from scoreMatrix.
		for(int i = 0; i <= highestLevel; i++)
		{
			// Indices past the map's last level are skipped.
			if(i <= GameMap.GetInstance().GetMaxLevel())
			{
				LevelRecord r;
				if(i == highestLevel)
				{
					r = GameMap.GetInstance().GetLevel(i);
				}
				else
				{
					r = scoreMatrix[i];
				}

				switch(r.type)
				{
				case LevelRecord.LevelType.STORY: //display chapter
					level = Instantiate(chapter) as GameObject;

					StoryItem storyItem = level.GetComponentInChildren<StoryItem>();
					storyItem.level = i;
					// Chapter arrays are indexed by r.level - 1, so chapter 1 uses element 0.
					storyItem.chapterImage.sprite = chapters[r.level - 1];
					storyItem.chapterNo.text = "CHAPTER " + r.level;
					storyItem.chapterText.text = chapterTexts[r.level - 1];

					break;
				case LevelRecord.LevelType.STANDARD:
					if(i == highestLevel)
					{
						level = Instantiate(current) as GameObject;

						CurrentLevelItem currentLevelItem = level.GetComponentInChildren<CurrentLevelItem>();
						// These specific level numbers show the timer badge instead of their
						// number text. The same list appears in the completed branch.
						if(r.level == 13 || r.level == 19 || r.level == 31 || r.level == 37 || r.level == 46)
						{
							currentLevelItem.specialBadge.sprite = timerSprite;
						}
						else
						{
							currentLevelItem.levelText.text = r.level.ToString();
						}
						currentLevelItem.level = i;
					}
					else if(i == 1)
					{
						level = Instantiate(tutorial) as GameObject;

						LevelSelectItem lvl = level.GetComponentInChildren<LevelSelectItem>();
						lvl.level = i;
					}
					else
					{
						level = Instantiate(completed) as GameObject;

						CompletedItem completedLevelItem = level.GetComponentInChildren<CompletedItem>();
						if(r.level == 13 || r.level == 19 || r.level == 31 || r.level == 37 || r.level == 46)
						{
							completedLevelItem.specialBadge.sprite = timerSprite;
						}
						else
						{
							completedLevelItem.levelText.text = r.level.ToString();
						}

						completedLevelItem.score.text = r.score.ToString();
						completedLevelItem.level = i;
						// The corrections value drives two badges: 2 or more shows insane, and an
						// odd value shows flawless. For example, 3 shows both, 2 shows insane
						// only, and 1 shows flawless only.
						if(r.corrections > 1)
						{
							completedLevelItem.insaneBadge.renderer.enabled = true;
						}
						else
						{
							completedLevelItem.insaneBadge.renderer.enabled = false;
						}
						
						if(r.corrections % 2 > 0)
						{
							completedLevelItem.flawlessBadge.renderer.enabled = true;
						}
						else
						{
							completedLevelItem.flawlessBadge.renderer.enabled = false;
						}
					}

					break;
				case LevelRecord.LevelType.BOSS:
					if(i == highestLevel)
					{
						level = Instantiate(current) as GameObject;

						CurrentLevelItem currentLevelItem = level.GetComponentInChildren<CurrentLevelItem>();
						currentLevelItem.specialBadge.sprite = bossSprite;
						currentLevelItem.level = i;
					}
					else
					{
						level = Instantiate(completed) as GameObject;

						CompletedItem completedLevelItem = level.GetComponentInChildren<CompletedItem>();
						completedLevelItem.specialBadge.sprite = bossSprite;
						completedLevelItem.score.text = r.score.ToString();
						completedLevelItem.level = i;
						if(r.corrections > 1)
						{
							completedLevelItem.insaneBadge.renderer.enabled = true;
						}
						else
						{
							completedLevelItem.insaneBadge.renderer.enabled = false;
						}
						
						if(r.corrections % 2 > 0)
						{
							completedLevelItem.flawlessBadge.renderer.enabled = true;
						}
						else
						{
							completedLevelItem.flawlessBadge.renderer.enabled = false;
						}
					}

					break;
				case LevelRecord.LevelType.UPGRADE:
					level = Instantiate(upgrade) as GameObject;

					UpgradeItem weapon = level.GetComponentInChildren<UpgradeItem>();
					weapon.level = i;
					// The upgrade's r.level picks a weapon icon from 0 to 4, and separately a tier
					// sprite from 0 to 3. For example, r.level 8 gives icon 1 and tier sprite 2.
					// Text arrays use r.level - 1.
					if(r.level == 1 || r.level == 2 || r.level == 4 || r.level == 10)
					{
						weapon.weaponIcon.sprite = weaponIcons[0];
					}
					else if(r.level == 3 || r.level == 5 || r.level == 8 || r.level == 13)
					{
						weapon.weaponIcon.sprite = weaponIcons[1];
					}
					else if(r.level == 7 || r.level == 9 || r.level == 11 || r.level == 14)
					{
						weapon.weaponIcon.sprite = weaponIcons[2];
					}
					else if(r.level == 6 || r.level == 12 || r.level == 15)
					{
						weapon.weaponIcon.sprite = weaponIcons[3];
					}
					else if(r.level == 16)
					{
						weapon.weaponIcon.sprite = weaponIcons[4];
					}

					if(r.level == 1 || r.level == 3 || r.level == 7) // level 1
					{
						weapon.upgradeLevel.sprite = weaponLevels[0];
					}
					else if(r.level == 2 || r.level == 5 || r.level == 9 || r.level == 6) //level2
					{
						weapon.upgradeLevel.sprite = weaponLevels[1];
					}
					else if(r.level == 4 || r.level == 8 || r.level == 11 || r.level == 12) //level3
					{
						weapon.upgradeLevel.sprite = weaponLevels[2];
					}
					else if(r.level == 10 || r.level == 13 || r.level == 14 || r.level == 15 || r.level == 16) //level4
					{
						weapon.upgradeLevel.sprite = weaponLevels[3];
					}

					weapon.fluff.text = weaponFluffs[r.level - 1];
					weapon.description.text = weaponDescriptions[r.level - 1];

					break;
				}

				// Parenting to the layout group lets the group position the item in the row.
				level.transform.SetParent(scrollContents.transform);
			}
		}

		// Scrolling starts fully left. The target stays 0 for the first levels; otherwise it is
		// the current-to-highest ratio minus a small offset, capped at 1. For example, current 10
		// and highest 20 give about 0.487.
		scrollController.horizontalNormalizedPosition = 0;
		if(profile.CurrentLevel <= 2)
		{
			currentPosition = 0;
		}
		else
		{
			currentPosition = (float)profile.CurrentLevel / (float)highestLevel - 0.01298701f;
		}
		if(currentPosition > 1)
		{
			currentPosition = 1;
		}	
	}
	
	void Update ()
	{
		if(!inPosition)
		{
			// Each frame adds deltaTime, so a full sweep takes about one second. Once the target
			// is reached, inPosition stays true and scrolling stops for good.
			if(scrollController.horizontalNormalizedPosition >= currentPosition)
			{
				inPosition = true;
			}
			else
			{
				scrollController.horizontalNormalizedPosition += Time.deltaTime;
			}
		}
		
	}

	/// <summary>
	/// Disables the survival button, shows a lock icon, and greys out its labels.
	/// </summary>
	void LockSurvival()
	{
		survivalScore.text = "Locked";
		survivalScore.color = TURQUOISE;
		survivalIcon.sprite = lockImage;
		survivalButton.interactable = false;
		survivalText.color = GRAY;
		survivalMode.color = GRAY;
	}
}
