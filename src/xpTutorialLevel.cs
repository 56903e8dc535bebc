/*
 * Runs the scripted tutorial level as a linear chain of numbered phases. StartLevel subscribes to
 * game and GUI events and shows the intro. From then on each PHASE_COMPLETE, LETTER_ANIMATED or
 * MOLDIE_DEATH event, and each Continue press, calls PhaseComplete, which bumps currentPhaseIndex
 * and applies that phase's narration, arrow overlay, tile and weapon setup. AnimationComplete
 * decides whether the arrow shows and advances phase 1 by itself. The tutorial ends at the
 * difficulty select, reached after phase 22 or through Skip; finishing saves a level record,
 * resets shared managers and loads the next story level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class xpTutorialLevel : GameLevel 
{
	public Animator dndAnimator;
	public Animator foamLoad;

	public Barrier barrier;
	public Image foamFireButton;

	public SimpleAnimator introPhase;
	public SimpleAnimator difficultySelect;
	public UINarrationPhase narration;
	public SimpleAnimator letterTiles;
	public RectTransform narrationContainer;
	public GameObject skipButton;

    public SpriteRenderer moldieCounterSR;
    public SpriteRenderer barrierHealthSR;
	
	/// <summary>
	/// Step counter that PhaseComplete raises by one. Skip jumps it to 99 instead.
	/// </summary>
	int currentPhaseIndex;
	/// <summary>
	/// The drone spawned in phase 1. It is later used as the barrier's attacker and as the weapon's
	/// target.
	/// </summary>
	BaseEnemy enemy;

	SimpleAnimator narrationAnimator;
	GUIManager guiManager;
    /// <summary>
    /// Tile that the current letter step points at. ShowPointer enables this tile, and a
    /// LETTER_ANIMATED event disables it again.
    /// </summary>
    int currentGridIndex;

    public Text score;

    public Sprite[] overlaySprites;
    public Transform[] overlayPositions;
    public SpriteRenderer arrowOverlay;

    /// <summary>
    /// The barrier health, score and arrow stay hidden until the phases that use them turn them on.
    /// </summary>
    protected override void Awake()
    {
        barrierHealthSR.enabled = false;
        score.enabled = false;
        arrowOverlay.enabled = false;
    }

	/// <summary>
	/// Set up the initial tutorial phase, and prepare for interactions.
	/// </summary>
	public override void StartLevel()
	{
		// Clears any pooled moldies left from earlier, so the only enemy is the drone that phase 1
		// spawns.
		MoldiePoolController.GetInstance().Clear();
		guiManager = GUIManager.GetInstance();
		SelectionZoneController grid = GameObject.FindGameObjectWithTag("LetterGrid").GetComponent<SelectionZoneController>();
		grid.tutorialLevel = true;

		narrationAnimator = narration.GetComponent<SimpleAnimator>();
		// These subscriptions stay in place until OnDestroy removes them.
		GameEventManager.OnEvent += new GameEventManager.EventFired(ExecuteGameEvent);
		GUIEventManager.OnClicked += new GUIEventManager.ClickAction(ExecuteGUIEvent);

        // The overlay sprite and position arrays are used in pairs by index, so every index used
        // must exist in both arrays.
        arrowOverlay.sprite = overlaySprites[0];
        arrowOverlay.transform.position = overlayPositions[0].position;
		introPhase.MoveToActive();
	}

    protected override void OnDestroy()
    {
        // Removing a newly built delegate works because C# delegate equality compares target and
        // method, so these match the handlers added in StartLevel.
        GameEventManager.OnEvent -= new GameEventManager.EventFired(ExecuteGameEvent);
        GUIEventManager.OnClicked -= new GUIEventManager.ClickAction(ExecuteGUIEvent);
    }

    public void AnimationComplete()
    {
		// The arrow stays hidden during phases 4 to 7, 13 to 16, phase 19 and every phase from 21
		// on, which includes 99 after Skip. Other phases show the arrow once their animation ends.
		if(currentPhaseIndex == 4 ||
		   currentPhaseIndex == 5 ||
		   currentPhaseIndex == 6 ||
		   currentPhaseIndex == 7 ||
			currentPhaseIndex == 13 ||
			currentPhaseIndex == 14 ||
			currentPhaseIndex == 15 ||
			currentPhaseIndex == 16 ||
			currentPhaseIndex == 19 ||
			currentPhaseIndex >= 21)
        {
			arrowOverlay.enabled = false;
        }
		else
        {
			arrowOverlay.enabled = true;
        }

		// Phase 1 moves on by itself when its animation ends, without waiting for an event. Phase
		// 3 records each tile's position as its selection origin at that point.
		if(currentPhaseIndex == 1)
		{
			PhaseComplete();
		}
		else if(currentPhaseIndex == 3)
        {
            ResetTileOrigins();
        }
    }

	public void Skip()
	{
		// 99 lies beyond every case in PhaseComplete, so any later phase event only restarts
		// narration, and AnimationComplete keeps the arrow hidden.
		currentPhaseIndex = 99;
		introPhase.gameObject.SetActive(false);
        arrowOverlay.enabled = false;
		skipButton.GetComponent<SimpleAnimator>().MoveToEnd();

		difficultySelect.MoveToActive();
	}

	public void SetDifficultyEasy()
	{
		difficultySelect.MoveToEnd();
		PlayerProfile playerProfile = PlayerProfile.GetInstance();
		// Easy stores difficulty 0 and Normal stores 1; both then finish the tutorial.
		playerProfile.Difficulty = 0;

		FinishTutorial();
	}
	public void SetDifficultyNormal()
	{
		difficultySelect.MoveToEnd();
		PlayerProfile playerProfile = PlayerProfile.GetInstance();
		playerProfile.Difficulty = 1;

		FinishTutorial();
	}

	public void IntroPhaseContinue()
	{
		arrowOverlay.enabled = false;
        arrowOverlay.sprite = overlaySprites[1];
        arrowOverlay.transform.position = overlayPositions[1].position;
		// The intro closes and narration opens, and the skip button becomes available from this
		// point.
		introPhase.MoveToEnd();
		skipButton.GetComponent<SimpleAnimator>().MoveToActive();

		narration.StartPhase();
		narrationAnimator.MoveToActive();
	}
    public void Continue()
    {
		PhaseComplete();
    }
    private void ResetTileOrigins()
    {
        LetterGrid letterGrid = guiManager.GetLetterGrid();
		
        foreach (LetterTile tile in letterGrid.GetTiles())
        {
            tile.SetSelectionOrigin();
        }
    }

	/// <summary>
	/// Used words are cleared first, then LevelComplete resets the word manager and loads the next
	/// level.
	/// </summary>
	private void FinishTutorial()
	{
		WordManager.GetInstance().ClearUsed();
		LevelComplete();
	}

	/// <summary>
	/// Checks out a cannon for each of WeaponSpawn_1 and WeaponSpawn_2. The queue display then
	/// shows the queue sprite of the last cannon checked out.
	/// </summary>
	private void SpawnWeapons()
	{
		WeaponController weaponController = WeaponController.GetInstance();
		PooledObject pooledObject = null;
		BaseWeapon weaponControls = null;
		for (int i = 1; i < 3; i++)
		{
			pooledObject = weaponController.CheckOut(GameConstants.WEAPON_PREFAB_PATH + GameConstants.WEAPON_PREFAB_CANNON);
			weaponControls = pooledObject.GetComponentInChildren<BaseWeapon>();
			GameObject spawnPoint = GameObject.Find("WeaponSpawn_" + i);
			if (spawnPoint != null)
			{
				if (weaponControls.postionOnSpawn)
				{
					pooledObject.transform.position = spawnPoint.transform.position;
					spawnPoint.GetComponent<WeaponSpawn>().isOccupied = true;
					weaponControls.currentSpawnPoint = spawnPoint.GetComponent<WeaponSpawn>();
				}
				weaponControls.Activate();
			}
		}
		StartCoroutine(WaitAndShowQueue(weaponControls));
	}
	IEnumerator WaitAndShowQueue(BaseWeapon weaponControls)
	{
		// Waits half a second before the queue sprite is read and shown.
		yield return new WaitForSeconds(.5f);
		var queueSprite = weaponControls.queueSprite;
		var queueDisplay = GameObject.Find("weaponQueue_0").GetComponent<SpriteRenderer>();

		queueDisplay.sprite = queueSprite;
	}
	private void ShowChains()
	{

	}
	private void ShowCancel()
	{
        GUIManager.GetInstance().GetWeaponGUI().GetComponent
            <SpriteRenderer>().sprite = SpriteCache.GetInstance().Triggers[GameConstants.SPRITE_WEAPON_GUI_CANCEL];
	}
    /// <summary>
    /// MOLDIE_TARGET pauses the drone once it is targeted; a weapon spawn outside phase 14 resumes
    /// it.
    /// </summary>
    public override void ExecuteGameEvent(GameEvent gameEvent)
    {
        if (gameEvent.GetName() == MoldicideEvent.PHASE_COMPLETE)
        {
            PhaseComplete();
        }
		else if(gameEvent.GetName() == MoldicideEvent.MOLDIE_TARGET)
		{
			GameObject moldie = (GameObject)gameEvent.GetAction();
			BaseEnemy enemy = moldie.GetComponent<BaseEnemy>();
			enemy.Pause();
		}
        else if (gameEvent.GetName() == MoldicideEvent.LETTER_ANIMATED)
        {
            // Disables the tile that was just pointed at, then advances. Over phases 4 to 6 this
            // walks tiles 5, 3 and 4, and over phases 10, 12 and 13 it walks tiles 2, 3 and 5.
            LetterGrid letterGrid = guiManager.GetLetterGrid();
            LetterTile[] tiles = letterGrid.GetTiles();
            tiles[currentGridIndex].disabled = true;
            PhaseComplete();
        }
        else if (gameEvent.GetName() == MoldicideEvent.MOLDIE_DEATH)
        {
            PhaseComplete();
        }
    }
	/// <summary>
	/// Each call advances exactly one step and sets that step up. Phase 11 has no case, so it only
	/// restarts narration through default and leaves currentGridIndex at 2.
	/// </summary>
	protected virtual void PhaseComplete()
    {
        currentPhaseIndex++;
        switch (currentPhaseIndex)
        {
            case 1:
				// Phase 1 spawns the drone and closes the narration panel.
				arrowOverlay.enabled = false;
                SpawnMoldie();
                narrationAnimator.MoveToEnd();
                break;
            case 2:
				arrowOverlay.enabled = false;
                arrowOverlay.sprite = overlaySprites[2];
                arrowOverlay.transform.position = overlayPositions[2].position;
                // The panel is reset, its phase started, then animated back in; this three-call
                // order is used each time the panel reopens.
                narrationAnimator.Reset();
                narration.StartPhase();
				narrationAnimator.MoveToActive();
                break;
            case 3:
                arrowOverlay.enabled = false;
                arrowOverlay.sprite = overlaySprites[7];
                arrowOverlay.transform.position = overlayPositions[7].position;
                narrationAnimator.Reset();
                narration.StartPhase();
                narrationAnimator.MoveToActive();
                // Loads the fixed tutorial word with the tiles locked and the weapon button
                // ignoring input.
                GetWord();
                letterTiles.MoveToActive();
                break;
            case 4:
                arrowOverlay.enabled = false;
                narration.StartPhase();
                // Phases 4 to 6 unlock tiles 5, 3 and 4 in turn, one tile per LETTER_ANIMATED
                // event.
                currentGridIndex = 5;
                ShowPointer(currentGridIndex);
                break;
            case 5:
                currentGridIndex = 3;
                ShowPointer(currentGridIndex);
                break;
            case 6:
                currentGridIndex = 4;
                ShowPointer(currentGridIndex);
                break;
			case 7:
				arrowOverlay.enabled = true;
				arrowOverlay.sprite = overlaySprites[9];
                arrowOverlay.transform.position = overlayPositions[9].position;
                narration.StartPhase();
				// From phase 7 the weapon button can be pressed; ExecuteGUIEvent handles the
				// resulting spawn.
				EnableWeapon();
				break;
			case 8:
				arrowOverlay.enabled = false;
                arrowOverlay.sprite = overlaySprites[5];
                arrowOverlay.transform.position = overlayPositions[5].position;
                DisableWeapon();
                narrationAnimator.Reset();
                narration.StartPhase();
                narrationAnimator.MoveToActive();
				break;
			case 9:
				arrowOverlay.enabled = true;
				arrowOverlay.sprite = overlaySprites[4];
                arrowOverlay.transform.position = overlayPositions[4].position;
                narration.StartPhase();
				break;
            case 10:
				// Stops the tutorial weapon button from tracking letters and locks the grid before
				// the second round of tiles is pointed at.
				TutorialWeaponButton tutButton = (TutorialWeaponButton)guiManager.GetWeaponButton();
				tutButton.trackLetters = false;
				GUIManager.GetInstance().GetLetterGrid().LockTiles();
				arrowOverlay.enabled = false;
                narration.StartPhase();
                currentGridIndex = 2;
                ShowPointer(currentGridIndex);
                break;
            case 12:
                currentGridIndex = 3;
				ShowPointer(currentGridIndex);
				break;
            case 13:
                currentGridIndex = 5;
				ShowPointer(currentGridIndex);
				break;
			case 14:
				narrationAnimator.MoveToEnd();
				arrowOverlay.enabled = false;
				// The weapon is enabled again. ExecuteGUIEvent treats a spawn in this phase as
				// loading the second word instead of an attack.
				EnableWeapon();
				break;
            case 15:
				arrowOverlay.enabled = false;
                arrowOverlay.sprite = overlaySprites[6];
                arrowOverlay.transform.position = overlayPositions[6].position;
                // Narration reopens after a 1.5 second delay.
                StartCoroutine(WaitForNotification());
                break;
            case 16:
                arrowOverlay.enabled = true;
                arrowOverlay.sprite = overlaySprites[11];
                arrowOverlay.transform.position = overlayPositions[11].position;
                // The arrow stays shown while the foam loader fills.
                StartCoroutine(ShowFoamLoader());
                break;
            case 17:
				arrowOverlay.enabled = false;
                narration.StartPhase();
                break;
            case 18:
                arrowOverlay.enabled = false;
				letterTiles.gameObject.SetActive(false);
                dndAnimator.SetTrigger("playRearrange");
                narration.StartPhase();
				// Narration moves up by 0.7 units for the rearrange animation, and phase 19 moves
				// it back down by the same amount, so these two steps must stay paired.
				narrationContainer.position = new Vector2(narrationContainer.position.x, narrationContainer.position.y + .7f);
                break;
            case 19:
				narrationAnimator.MoveToEnd();
                arrowOverlay.enabled = false;
                letterTiles.gameObject.SetActive(true);
                dndAnimator.gameObject.SetActive(false);
				GameEvent gameEvent = new GameEvent(MoldicideEvent.GUESS_CORRECTION);
				narrationContainer.position = new Vector2(narrationContainer.position.x, narrationContainer.position.y - .7f);
                // Broadcasts GUESS_CORRECTION on the GUI event channel, then reopens narration
                // after 1.5 seconds.
                GUIEventManager.DispatchEvent(gameEvent);
                StartCoroutine(WaitForCorrection());
                break;
			case 20:
         		arrowOverlay.enabled = true;
                arrowOverlay.sprite = overlaySprites[12];
                arrowOverlay.transform.position = overlayPositions[12].position;
				barrierHealthSR.enabled = true;
				narration.StartPhase();
				// Shows barrier health and runs a short barrier damage demonstration.
				StartCoroutine(AnimateBarrier());
                break;
            case 21:
				arrowOverlay.enabled = true;
                arrowOverlay.sprite = overlaySprites[10];
                arrowOverlay.transform.position = overlayPositions[10].position;
                narration.StartPhase();
                break;
            case 22:
                arrowOverlay.enabled = false;
                narrationAnimator.MoveToEnd();
                letterTiles.MoveToEnd();
                // Phase 22 closes the lesson: the skip button is removed and the difficulty select
                // appears, and choosing a difficulty finishes the tutorial.
                skipButton.gameObject.SetActive(false);
				difficultySelect.MoveToActive();
                break;
            default:
                narration.StartPhase();
                break;
        }
    }
	IEnumerator AnimateBarrier()
    {
        // Deals 50 and then 25 damage one second apart, attributed to the spawned drone.
        yield return new WaitForSeconds(1f);
        barrier.TakeDamage(50f, enemy);
        yield return new WaitForSeconds(1f);
        barrier.TakeDamage(25f, enemy);
    }
    IEnumerator ShowFoamLoader()
    {
        narration.StartPhase();
        foamLoad.SetTrigger(GUIManager.GetInstance()._triggerFoamLoad);
        yield return new WaitForSeconds(2f);
        // After two seconds the foam fire button shows as full and becomes clickable.
        foamFireButton.fillAmount = 1f;
        foamFireButton.GetComponent<Button>().interactable = true;
	}
    IEnumerator WaitForCorrection()
    {
        // WaitForCorrection and WaitForNotification do the same thing: each waits 1.5 seconds,
        // then reopens narration.
        yield return new WaitForSeconds(1.5f);
        narrationAnimator.Reset();
        narration.StartPhase();
        narrationAnimator.MoveToActive();
    }
    IEnumerator WaitForNotification()
    {
        yield return new WaitForSeconds(1.5f);
        narrationAnimator.Reset();
        narration.StartPhase();
        narrationAnimator.MoveToActive();
    }
    protected override void LevelComplete()
    {
        // Clears pools and weapons, resets the grid and words, saves progress and zeroes the score
        // before the next story level loads.
        MoldiePoolController.GetInstance().Clear();
        ClearGameElements();

        GUIManager guiManager = GUIManager.GetInstance();
        guiManager.ResetLetterGrid();
        guiManager.LockGrid();

        WordManager wordManager = WordManager.GetInstance();
        wordManager.Reset();

        PlayerProfile profile = PlayerProfile.GetInstance();
        // Records standard level 1 with both remaining values set to 0, and saves before the next
        // level loads.
        profile.SaveLevelRecord(LevelRecord.LevelType.STANDARD, 1, 0, 0);
        profile.Save();

        Score.score = 0;
        GameController controller = GameController.GetInstance();
        controller.LoadNextStoryLevel();
    }

    protected override void ClearGameElements()
    {
        GUIManager.GetInstance().HideGUIText();
        ClearWeapons();
    }

    protected override void ClearWeapons()
    {
        WeaponController.GetInstance().Clear();
        // After the controller is cleared, every scene object tagged Weapon is destroyed as well.
        GameObject[] projectiles = GameObject.FindGameObjectsWithTag("Weapon");
        foreach (GameObject projectile in projectiles)
        {
            Destroy(projectile.gameObject);
        }
    }
    
	private void SpawnMoldie()
    {
        MoldiePoolController poolController = MoldiePoolController.GetInstance();
        // The drone takes the spawn point's x but keeps its own y, and gets id 0.
        PooledObject pooledEnemy = poolController.CheckOut(GameConstants.ENEMY_DRONE);
        enemy = pooledEnemy.GetComponent<BaseEnemy>();
        Transform spawnPoint = GameObject.FindGameObjectWithTag("SpawnPoint").transform;
        enemy.transform.position = new Vector2(spawnPoint.position.x, enemy.transform.position.y);
        enemy.id = 0;
        enemy.Activate();
    }

	void GetWord()
	{
        WordManager wordManager = WordManager.GetInstance();
        wordManager.Difficulty = WordDifficulty.OBVIOUS;
        wordManager.WordLength = 4;
        wordManager.ScrambleDifficulty = WordScrambler.ScrambleDifficulty.EASY;

		// Fixed four-letter tutorial word; the difficulty, length and scramble settings are set
		// before it.
		string currentWord = "RONW";
        wordManager.SetCurrentWord(currentWord);
        wordManager.SetLetterGrid(currentWord);
        guiManager.GetLetterGrid().ShiftLetters();
        guiManager.GetLetterGrid().LockTiles();
        guiManager.GetWeaponButton().acceptInput = false;
	}

    private void ShowPointer(int index)
    {
        LetterGrid letterGrid = guiManager.GetLetterGrid();
        LetterTile[] tiles = letterGrid.GetTiles();
        // Re-enables the pointed tile so the player can use it.
        tiles[index].disabled = false;
    }

	private void EnableWeapon()
    {
		// The cast expects the scene's weapon button to be a TutorialWeaponButton and throws if it
		// is not.
		TutorialWeaponButton tutButton = (TutorialWeaponButton)guiManager.GetWeaponButton();
        tutButton.buttonActive = true;
    }

	private void DisableWeapon()
    {
		TutorialWeaponButton tutButton = (TutorialWeaponButton)guiManager.GetWeaponButton();
        tutButton.buttonActive = false;
    }

	protected override void ExecuteGUIEvent(GameEvent gameEvent)
    {
		if(gameEvent.GetName() == MoldicideEvent.WEAPON_SPAWN)
		{
			arrowOverlay.enabled = false;
            guiManager.GetLetterGrid().LockTiles();
			// Outside phase 14 the spawn is an attack: the drone is set to 1 hit point, resumed
			// and made the current target, and the MOLDIE_DEATH handler advances the phase.
			if(currentPhaseIndex != 14)
			{
				enemy.hitPoints = 1f;
				enemy.Resume();
				GameObject targetGameObject = GameObject.FindGameObjectWithTag("TargetingComputer");
				TargetingComputer targetingComputer = targetGameObject.GetComponent<TargetingComputer>();
				targetingComputer.SetCurrentTarget(enemy);
				narrationAnimator.MoveToEnd();
			}
            else
            {
				// In phase 14 the spawn swaps in a second fixed word and forces the narration
				// phase to finish.
				string currentWord = "MLDO";
                WordManager.GetInstance().SetCurrentWord(currentWord);
                WordManager.GetInstance().SetLetterGrid(currentWord);
                narration.ForcePhaseComplete();
			}

			// In both branches the weapon named by the click action is checked out. If
			// WeaponSpawn_0 exists, the weapon is placed there when it asks to be, and is
			// activated.
			WeaponClickAction weaponClickAction = (WeaponClickAction)gameEvent.GetAction();
			WeaponController weaponController = WeaponController.GetInstance();
			PooledObject pooledObject = weaponController.CheckOut(
				GameConstants.WEAPON_PREFAB_PATH + weaponClickAction.weaponPrefab);
			BaseWeapon weaponControls = pooledObject.GetComponentInChildren<BaseWeapon>();

			GameObject spawnPoint = GameObject.Find("WeaponSpawn_0");
			if (spawnPoint != null)
			{
				if (weaponControls.postionOnSpawn)
				{
					pooledObject.transform.position = spawnPoint.transform.position;
					spawnPoint.GetComponent<WeaponSpawn>().isOccupied = true;
				}
				weaponControls.Activate();
			}
		}
    }
}
