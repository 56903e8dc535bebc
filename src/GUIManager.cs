using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene's hub: holds the HUD pieces the scene sets, starts the level once every object has
/// started, and shares the sprite sets and animator parameter ids.
/// </summary>
public class GUIManager : MonoBehaviour
{
	private const float ELITE_GLITCH_TIME = 5f;

	private static GUIManager instance;

	public Barrier barrier;
	public Score score;
	public GameLevel gameLevel;
	public FoamBombFire foamBombButton;
	public LetterGrid letterGrid;
	public WeaponClickAction weaponButton;
	public GameObject weaponGUI;
	public MoldieCounter moldieCounter;
	public Text scoreText;
	public Text moldieCountText;
	// inactive until shown
	public GameObject successOverlay;
	public GameObject failOverlay;
	public Animator mascot;
	public GameObject twinStaticPrefab;

	public Sprite[] droneSprites;
	public Sprite[] droneBurnedSprites;
	public Sprite[] beastSprites;
	public Sprite[] beastBurnedSprites;
	public Sprite[] spitterSprites;
	public Sprite[] spitterBurnedSprites;
	public Sprite[] twinSprites;
	public Sprite[] twinBurnedSprites;
	public Sprite[] blobSprites;
	public Sprite[] blobBurnedSprites;
	public Sprite[] barrierSprites;

	public readonly int _boolAttack = Animator.StringToHash("boolAttack");
	public readonly int _boolHit = Animator.StringToHash("boolHit");
	public readonly int _boolIsFiring = Animator.StringToHash("boolIsFiring");
	public readonly int _boolLaserFire = Animator.StringToHash("boolLaserFire");
	public readonly int _floatGlitchAttack = Animator.StringToHash("floatGlitchAttack");
	public readonly int _floatPercent = Animator.StringToHash("floatPercent");
	public readonly int _floatSpeed = Animator.StringToHash("floatSpeed");
	public readonly int _floatSpitType = Animator.StringToHash("floatSpitType");
	public readonly int _floatWOPRCycle = Animator.StringToHash("floatWOPRCycle");
	public readonly int _triggerActivate = Animator.StringToHash("triggerActivate");
	public readonly int _triggerBarrierBreak = Animator.StringToHash("triggerBarrierBreak");
	public readonly int _triggerCycle = Animator.StringToHash("triggerCycle");
	public readonly int _triggerDeath = Animator.StringToHash("triggerDeath");
	public readonly int _triggerFail = Animator.StringToHash("triggerFail");
	public readonly int _triggerFoamLoad = Animator.StringToHash("triggerFoamLoad");
	public readonly int _triggerHit = Animator.StringToHash("triggerHit");
	public readonly int _triggerReset = Animator.StringToHash("triggerReset");
	public readonly int _triggerSolve = Animator.StringToHash("triggerSolve");
	public readonly int _triggerSpitterInt = Animator.StringToHash("triggerSpitterInt");
	public readonly int _triggerStrike = Animator.StringToHash("triggerStrike");
	public readonly int _triggerSuccess = Animator.StringToHash("triggerSuccess");
	public readonly int _triggerTwinInt = Animator.StringToHash("triggerTwinInt");

	private readonly int triggerTaunt = Animator.StringToHash("triggerTaunt");
	private readonly int triggerScared = Animator.StringToHash("triggerScared");
	private readonly int triggerWorried = Animator.StringToHash("triggerWorried");

	public Barrier Barrier
	{
		get { return barrier; }
	}

	public Score Score
	{
		get { return score; }
	}

	public GameLevel GameLevel
	{
		get { return gameLevel; }
	}

	public FoamBombFire FoamBombButton
	{
		get { return foamBombButton; }
	}

	public static GUIManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Starts the level one frame in, after every Start has run (Barrier.Ready adds to the
	/// strength Barrier.Start sets). Boss levels and the tutorial run from StartLevel through
	/// their own phases or steps; other levels are activated at once.
	/// </summary>
	IEnumerator Start()
	{
		yield return null;
		if(barrier && !barrier.tutorial) {
			barrier.Ready();
		}
		if(foamBombButton) {
			foamBombButton.Initialize();
		}
		if(gameLevel) {
			gameLevel.StartLevel();
			if(!(gameLevel is BossLevel) && !(gameLevel is xpTutorialLevel)) {
				gameLevel.ActivateLevel();
			}
		}
	}

	public LetterGrid GetLetterGrid()
	{
		return letterGrid;
	}

	public WeaponClickAction GetWeaponButton()
	{
		return weaponButton;
	}

	public GameObject GetWeaponGUI()
	{
		return weaponGUI;
	}

	public void UpdateScore(int value)
	{
		scoreText.text = value.ToString();
	}

	public void UpdateMoldieCounter(int count)
	{
		moldieCounter.UpdateCounter(count);
		moldieCountText.text = count.ToString();
	}

	public void ShowMoldieCounter(bool show)
	{
		moldieCounter.gameObject.SetActive(show);
	}

	public void RescaleMoldieCounter(int count)
	{
		moldieCounter.RescaleCounter(count);
		moldieCountText.text = count.ToString();
	}

	public void ShowLetterGrid()
	{
		ShowTiles(true);
	}

	/// <summary>
	/// Hides the tiles only: the grid itself stays active, so a moldie's special still finds it.
	/// </summary>
	public void HideLetterGrid()
	{
		ShowTiles(false);
	}

	public void LockGrid()
	{
		EnableZones(false);
		if(foamBombButton) {
			foamBombButton.Lock();
		}
	}

	public void UnLockGrid()
	{
		UnLockGrid(true);
	}

	public void UnLockGrid(bool unlockFoamBomb)
	{
		EnableZones(true);
		if(unlockFoamBomb && foamBombButton) {
			foamBombButton.Unlock();
		}
	}

	public void ResetLetterGrid()
	{
		letterGrid.ResetTiles(false);
	}

	public void ClearLetterGrid()
	{
		letterGrid.SetLetters(string.Empty);
	}

	public void HideTrigger()
	{
		weaponButton.Clear();
	}

	public void HideGUIText()
	{
		HideTrigger();
	}

	/// <summary>
	/// Result 1 is a success, 2 a failure; either way play stops.
	/// </summary>
	public void LevelComplete(int result)
	{
		LockGrid();
		HideTrigger();
	}

	public void ShowSuccess()
	{
		successOverlay.SetActive(true);
	}

	public void ShowFail()
	{
		failOverlay.SetActive(true);
	}

	/// <summary>
	/// Takes the play pieces off screen before a results screen.
	/// </summary>
	public void FadeOut()
	{
		HideLetterGrid();
		HideTrigger();
	}

	/// <summary>
	/// Reloads the level, e.g. after its difficulty changed.
	/// </summary>
	public void LevelFadeOut()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	/// <summary>
	/// Moves the overlay holder (the object tagged GameController) to the given position.
	/// </summary>
	public void MoveTransition(Vector3 position)
	{
		GameObject.FindGameObjectWithTag("GameController").transform.position = position;
	}

	public void ResetOverlayPosition()
	{
		MoveTransition(GameConstants.OVERLAY_RESET_POSITION);
	}

	/// <summary>
	/// Shows the settings view and pauses the game; its cancel, confirm and quit buttons resume it.
	/// </summary>
	public void OpenSettings()
	{
		Camera.main.transform.position = GameConstants.CAMERA_SETTINGS_POSITION;
		Time.timeScale = 0;
	}

	public void Taunt()
	{
		SetMascotTrigger(triggerTaunt);
	}

	public void GetScared()
	{
		SetMascotTrigger(triggerScared);
	}

	public void Worried()
	{
		SetMascotTrigger(triggerWorried);
	}

	/// <summary>
	/// The static ends itself (GlitchControl.StopStatic).
	/// </summary>
	public void TriggerTwinStatic()
	{
		Instantiate(twinStaticPrefab);
	}

	/// <summary>
	/// The twin turns the camera upside down; it turns back after a while.
	/// </summary>
	public void TriggerTwinElite()
	{
		StartCoroutine(TurnCameraBack());
	}

	private IEnumerator TurnCameraBack()
	{
		yield return new WaitForSeconds(ELITE_GLITCH_TIME);
		Camera.main.transform.rotation = Quaternion.identity;
	}

	private void ShowTiles(bool show)
	{
		foreach(LetterTile tile in letterGrid.GetTiles()) {
			tile.gameObject.SetActive(show);
		}
	}

	private void EnableZones(bool enable)
	{
		foreach(BaseZoneController zone in letterGrid.GetComponents<BaseZoneController>()) {
			zone.enabled = enable;
		}
	}

	private void SetMascotTrigger(int trigger)
	{
		if(mascot) {
			mascot.SetTrigger(trigger);
		}
	}
}
