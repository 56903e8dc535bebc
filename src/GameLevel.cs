/*
 * Runs one level of the word game. Awake clears the pools and preloads weapon instances sized to
 * the word length. Start disables the component. StartLevel subscribes the event handlers and
 * calls InitLevel to configure the word manager and spawn points. ActivateLevel starts the waves.
 * Enemy spawn requests go through the moldie pool or wait at the spawn controller, and deaths
 * count down to level completion. Clicked weapons are upgraded once and placed on a free spawn
 * point, or queued for Update to place later. Game over and completion run coroutines that tear
 * down the board, fill the result texts, compute bonuses and save the record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameLevel : MonoBehaviour
{
	
	//the current level of the game
	public int level;
	//how the word length varies over the level
	public LengthVariable wordSequenceType;
	/// <summary>
	/// Word length for the level; it is passed to the word manager and decides which weapons Awake
	/// preloads.
	/// </summary>
	public int wordLength = 9;
	//must be between 4 and 9
	public int variableLengthLimit = 9;
	//max enemies allowed on screen at anyone time
	public int maxEnemies;
	public int initialEnemies;
	//noise settings
	public float noiseLow = 0.9f;
	/// <summary>
	/// Both noise values are overwritten from GameController in InitLevel. SpawnMoldie uses them as
	/// a random range on speed: maxSpeed 2 with 0.9 and 1.1 draws from 1.8 to 2.2.
	/// </summary>
	public float noiseHigh = 1.1f;
	//thinking adjustments
	public float thinkAdjustLow = 1f;
	/// <summary>
	/// Also overwritten in InitLevel; SpawnMoldie scales thinkTime by a random factor between these
	/// two values in the same way.
	/// </summary>
	public float thinkAdjustHigh = 1f;
	//how confusing we want the words to get
	public WordScrambler.ScrambleDifficulty scrambleDifficulty;
	//global moldie counter
	protected int enemyCounter = 0;
	/// <summary>
	/// Only incremented, once per spawn, and its value before the increment becomes the enemy id,
	/// so ids within a level run 0, 1, 2 and so on.
	/// </summary>
	protected int currentEnemies = 0;
	/// <summary>
	/// Spawns minus recorded deaths. Compared with maxEnemies to pause and resume the spawn
	/// controller.
	/// </summary>
	protected int activeSpawns = 0;
	/// <summary>
	/// Snapshot of enemyCounter taken in InitLevel; GetMaxEnemies returns this value, not
	/// maxEnemies.
	/// </summary>
	protected int totalEnemies = 0;
	
	//to prevent multiple death events.
	protected List<int> deathRecorded;
	
	//is the level 'active'?  used to control start / end
	protected bool levelActive = false;
	//the queue of weapons for spawn.
	protected Queue weaponQueue;
	protected WeaponController weaponController;
	protected MoldiePoolController moldieController;
	/// <summary>
	/// The first SpawnController component on this object; Awake sets up all of them, but only this
	/// one is driven by the level.
	/// </summary>
	protected SpawnController spawnController;
	protected GUITimer timer;
	/// <summary>
	/// Static, so it is shared by every level instance; Awake resets it to 1.
	/// </summary>
	public static int globalSpriteOrder = 1;
	protected SpriteRenderer failOverlayTitle;
	protected SpriteRenderer successOverlayTitle;	
	/// <summary>
	/// Five icon slots, looked up by name in StartLevel, that mirror the first five weapons waiting
	/// in weaponQueue.
	/// </summary>
	private SpriteRenderer[] weaponQueueVisual;
	/// <summary>
	/// Count of weapons currently queued. It can exceed the five icon slots, and Update decrements
	/// it as each weapon is placed.
	/// </summary>
	private int currentQueueIndex = 0;
	/// <summary>
	/// MoldieFilter components collected in StartLevel; SpawnMoldie applies at most one to each new
	/// enemy.
	/// </summary>
	private MoldieFilter[] filters;
	//new death tracking for new GUI display
	protected bool gameOverTriggered = false;
	//track play time
	protected float startTime;
	protected float timeTaken;

    //optimization stuff
    private BaseEnemy visibleDrone;
    /// <summary>
    /// At most one attacking beast and one attacking drone are shown at a time; these hold the
    /// shown ones and are null when none is attacking.
    /// </summary>
    private BaseEnemy visibleBeast;
    /// <summary>
    /// Hidden attackers waiting to be shown, keyed by enemy id, filled from MOLDIE_ATTACK and
    /// drained from MOLDIE_DEATH.
    /// </summary>
    private Dictionary<int, BaseEnemy> droneAttackQueue;
    private Dictionary<int, BaseEnemy> beastAttackQueue;
    private bool halfWayDone = false;
    private bool firstToBarrier = false;

	//preload some weapon pool instances since we know how much we'll need
	protected virtual void Awake() {
		//make sure we have a non 0 value so we don't add to that.
		if (maxEnemies == 0)
			maxEnemies = 10;
		//adjust max enemies based on upgrades
		maxEnemies += GameController.maxEnemyAdjustment;
		
		//preload
		moldieController = MoldiePoolController.GetInstance();
		// Both pools are cleared on each level load. By here maxEnemies includes its default and
		// the upgrade adjustment: an unset 0 with an adjustment of 2 becomes 12.
		moldieController.Clear();
		
		//preload the spit container every time we spawn.
		SpitPool.GetInstance().Clear();

		//preload spawncontrollers
		SpawnController[] controllers = GetComponents<SpawnController>();
		// If there are no SpawnController components, spawnController stays null.
		if (controllers != null && controllers.Length > 0) {
			//loop, produce spawn container list
			foreach (SpawnController controller in controllers) {
				controller.Setup(this);
			}
			//set the autostart if it's there.
			spawnController = controllers[0];
		}
			
		//get the weapon controller
		weaponController = WeaponController.GetInstance();
		
		// Variable-length levels preload for the longest word they may reach. For example,
		// ASCENDING with wordLength 5 and a limit of 8 gives 8.
		int preloadWordLength = wordLength;
		if(wordSequenceType != LengthVariable.STANDARD)
			preloadWordLength = wordLength > variableLengthLimit ? wordLength : variableLengthLimit;
		
		// Each length maps to a fixed mix of pooled weapons. Length 4 primes 5 instances, 7 primes
		// 9 and 9 primes 10. Lengths outside 4 to 9 preload nothing.
		switch(preloadWordLength) {
			case 4:
				Preload(GameConstants.WEAPON_PREFAB_CANNON, 2);
				Preload(GameConstants.WEAPON_PREFAB_CANNON_2, 3);			
				break;
			case 5:
			    Preload(GameConstants.WEAPON_PREFAB_CANNON, 1);
				Preload(GameConstants.WEAPON_PREFAB_CANNON_2, 1);
				Preload(GameConstants.WEAPON_PREFAB_FLAME, 3);
				break;
			case 6:
                Preload(GameConstants.WEAPON_PREFAB_CANNON, 1);
                Preload(GameConstants.WEAPON_PREFAB_CANNON_2, 1);
                Preload(GameConstants.WEAPON_PREFAB_FLAME, 2);
                Preload(GameConstants.WEAPON_PREFAB_FLAME_2, 3);
                break;
			case 7:
			    Preload(GameConstants.WEAPON_PREFAB_CANNON, 1);
                Preload(GameConstants.WEAPON_PREFAB_CANNON_2, 1);
                Preload(GameConstants.WEAPON_PREFAB_FLAME, 2);
                Preload(GameConstants.WEAPON_PREFAB_FLAME_2, 2);
                Preload(GameConstants.WEAPON_PREFAB_ROCKET, 3);
                break;
			case 8:
                Preload(GameConstants.WEAPON_PREFAB_CANNON, 1);
                Preload(GameConstants.WEAPON_PREFAB_CANNON_2, 1);
                Preload(GameConstants.WEAPON_PREFAB_FLAME, 2);
                Preload(GameConstants.WEAPON_PREFAB_FLAME_2, 2);
                Preload(GameConstants.WEAPON_PREFAB_ROCKET, 2);
                Preload(GameConstants.WEAPON_PREFAB_ROCKET_2, 3);
			   break;
			case 9:
                Preload(GameConstants.WEAPON_PREFAB_CANNON, 2);
                Preload(GameConstants.WEAPON_PREFAB_CANNON_2, 2);
                Preload(GameConstants.WEAPON_PREFAB_FLAME, 2);
                Preload(GameConstants.WEAPON_PREFAB_FLAME_2, 2);
                Preload(GameConstants.WEAPON_PREFAB_ROCKET, 1);
                Preload(GameConstants.WEAPON_PREFAB_ROCKET_2, 1);
			   break;
		}
		
		
		globalSpriteOrder = 1;

        // Created fresh here, so each level instance starts with no hidden attackers.
        droneAttackQueue = new Dictionary<int, BaseEnemy>();
        beastAttackQueue = new Dictionary<int, BaseEnemy>();

	}
	
	/// <summary>
	/// Primes one pooled instance per count, using the prefab path prefix joined to the prefab
	/// name, the same key SpawnWeapon checks out.
	/// </summary>
	private void Preload(string weaponPrefab, int howMany) {
		for(int i = 0; i < howMany; i++) {
			weaponController.Prime(GameConstants.WEAPON_PREFAB_PATH + weaponPrefab);
		}
	}
	
	protected virtual GameLevel GetController() {
		return this;
	}
	
	/// <summary>
	/// Returns the enemy total captured by InitLevel, which is what the moldie counter shows at the
	/// start.
	/// </summary>
	public int GetMaxEnemies() {
		return totalEnemies;	
	}
	
	public int GetCurrentEnemies() {
		return currentEnemies;	
	}
	
	public int TotalEnemies {
		get { return totalEnemies; }
		set { totalEnemies = value; }	
	}
	
	/// <summary>
	/// The component stays disabled so Update runs only while QueueWeapon has weapons waiting;
	/// QueueWeapon re-enables it.
	/// </summary>
	private void Start() {
		base.enabled = false;
	}

	/// <summary>
	/// Must run before ActivateLevel and before any weapon click. It creates weaponQueue, the icon
	/// slots and the filters that SpawnWeapon and SpawnMoldie use. The scene must contain objects
	/// named weaponQueue_0 to weaponQueue_4 and LevelNumber.
	/// </summary>
	public virtual void StartLevel () {
		Score.score = 0;
		GUIManager.GetInstance().UpdateScore(0);
		
		weaponQueue = new Queue();
		weaponQueueVisual = new SpriteRenderer[5];
		
		for(int i = 0; i < weaponQueueVisual.Length; i++) {
			weaponQueueVisual[i] = GameObject.Find("weaponQueue_"+i).GetComponent<SpriteRenderer>();
		}
		
		GameObject.Find("LevelNumber").GetComponent<TextMesh>().text = level.ToString();
		
		filters = GetComponents<MoldieFilter>();
		
		// Start of the level clock; game over and completion subtract this from Time.time to get
		// the play time.
		startTime = Time.time;
		DiagnosticManager.GetInstance().Reset();
		DiagnosticManager.GetInstance().Level = level;
		
		// The event managers are reached through their type names, so these are static events;
		// OnDestroy removes both handlers.
		GameEventManager.OnEvent += ExecuteGameEvent;
		GUIEventManager.OnClicked += ExecuteGUIEvent;
		//event watcher, weapon spawner
		InitLevel ();
	}
	
	/// <summary>
	/// Unsubscribing here stops the static events from calling into a destroyed level.
	/// </summary>
	protected virtual void OnDestroy() {
		GameEventManager.OnEvent -= ExecuteGameEvent;
		GUIEventManager.OnClicked -= ExecuteGUIEvent;
		//kill the weapon controller
		if(weaponController != null)
			weaponController.Clear();
		
		//reset the words so we have a fresh supply for free-play
		WordManager.GetInstance().Reset();
	}
		
	/// <summary>
	/// Empty hook called by ActivateLevel; subclasses can start their own timers here.
	/// </summary>
	protected virtual void StartTimers() {
	}

	/// <summary>
	/// Draws the first word, marks the level active, starts the waves and chooses the music
	/// playlist from the level number.
	/// </summary>
	public virtual void ActivateLevel() {
				
		WordManager.GetInstance().GetNewWord();
		
		//start the enemies
		levelActive = true;

		spawnController.StartWaves();
		
		//start the timers
		StartTimers();

        int[] playlist = new int[] { };
        // Lower levels get more 0 entries. Level 15 gets {0,0,1,1,1,2}. Levels of 0 or below take
        // the first branch, and the last branch catches everything from 40 up, so one branch
        // always applies.
        if (level <= 9) {
            playlist = new int[] { 0, 0, 0, 1, 1, 1, 2 };
        } else if (level <= 19) {
            playlist = new int[] { 0, 0, 1, 1, 1, 2 };
        } else if (level <= 29) {
            playlist = new int[] { 0, 1, 1, 1, 2 };
        } else if (level <= 39) {
            playlist = new int[] { 1, 1, 1, 2 };
        } else if (level >= 40) {
            playlist = new int[] { 1, 1, 2 };
        }
        AudioDirector.Instance.StartPlayList(playlist);
	}
	
	/** init level -- load / setup word controllers, weapon controllers and general game play components **/
	public virtual void InitLevel () {
	
		// Fresh per init, so death deduplication never carries ids over from an earlier run.
		deathRecorded = new List<int>();
		
		//set the total moldie count
		enemyCounter = spawnController.totalEnemies;

		//word manager
		WordManager wordManager = WordManager.GetInstance();
		wordManager.Difficulty = PlayerProfile.GetInstance().GetWordDifficulty();
		//take scramble difficulty into account
		short diff = (short)((int)scrambleDifficulty + GameController.scrambleAdjustment);
		// Clamps the summed difficulty to 0..3. A base of 2 plus an adjustment of 3 gives 3, and a
		// sum of -1 gives 0.
		if(diff > 3) {
			diff = 3;
		}else if(diff < 0) {
			diff = 0;
		}
		wordManager.ScrambleDifficulty = (WordScrambler.ScrambleDifficulty)diff;
		
		wordManager.WordLength = wordLength;
		wordManager.WordSequenceType = wordSequenceType;
		wordManager.VariableLengthLimit = variableLengthLimit;
		
		//load the weapon controller spawn points
		if(level > 0) {
			// Positive levels use the profile's campaign spawn count; level 0 and below use the
			// survival count.
			WeaponController.GetInstance().InitSpawns(PlayerProfile.GetInstance().GetMaxSpawns());
		}else {
			WeaponController.GetInstance().InitSpawns(PlayerProfile.GetInstance().MaxSpawnsSurvival);
		}

		this.totalEnemies = this.enemyCounter;
		
		// Inspector values for noise and think adjustment are replaced by the global
		// GameController values.
		noiseLow = GameController.noiseLow;
		noiseHigh = GameController.noiseHigh;
		thinkAdjustLow = GameController.thinkAdjustLow;
		thinkAdjustHigh = GameController.thinkAdjustHigh;
		
		gameOverTriggered = false;
		
		GUIManager.GetInstance().UpdateMoldieCounter(GetMaxEnemies());
		
		// LEVEL_START is dispatched last, after the word manager, spawns and counters are
		// configured.
		GameEvent gameEvent = new GameEvent(MoldicideEvent.LEVEL_START, 0, level, this);
		GameEventManager.DispatchEvent(gameEvent);
	}
	
	public void SetActive(bool levelActive){
		this.levelActive = levelActive;
	}
	
	public bool IsActive() {
		return levelActive;
	}
	
	public void AddEnemy() {
		enemyCounter++;
	}
	
	public int EnemyCounter {
		get { return enemyCounter; }
		set { enemyCounter = value; }
	}
	
	protected void SpawnMoldie(string enemyKey) {
		// Counted before checkout, so the pause check below sees this spawn.
		activeSpawns++; //keep track even if object pool is maxed.
		PooledObject poolMoldie = moldieController.CheckOut(enemyKey);
		BaseEnemy baseEnemy = poolMoldie.GetComponent<BaseEnemy>();
		// The id is taken before the increment, so the first spawn gets 0.
		baseEnemy.id = currentEnemies++;

        // upgradeApplied makes the randomizing and filter step happen at most once per enemy
        // object. An object already flagged keeps its current stats.
        if (!baseEnemy.upgradeApplied) {
            //turn on upgrades
            //random upgrade on filters
            baseEnemy.thinkTime = Random.Range(baseEnemy.thinkTime * thinkAdjustLow, baseEnemy.thinkTime * thinkAdjustHigh);
            
            //initial spawns don't get filters
            if (!spawnController.ignoreFilter) {
                // Filters are tried in component order, and only the first whose type matches is
                // applied; the break and the upgradeApplied check both stop a second one.
                for (int i = 0; i < filters.Length; i++) {
                    MoldieFilter filter = filters[i];
                    if (filter.appliesTo == baseEnemy.type && !baseEnemy.upgradeApplied) {
                        ApplyFilter(baseEnemy, filter);
                        break; //only allow one per enemy
                    }
                }
            }
            // Speed noise is applied after the filter, so it scales the filtered speed. With
            // maxSpeed 2, a filter adding 1 and noise 0.9 to 1.1, the result falls between 2.7 and
            // 3.3.
            baseEnemy.maxSpeed = Random.Range(baseEnemy.maxSpeed * noiseLow, baseEnemy.maxSpeed * noiseHigh);
            baseEnemy.upgradeApplied = true;
        }
		// With maxEnemies 10, the tenth live spawn pauses the controller. A recorded death that
		// brings the count below 10 resumes it.
		if(activeSpawns >= maxEnemies) {
			spawnController.Pause();
		}
		
		//activate e!
		baseEnemy.Activate();
	}
	
	public virtual void ExecuteGameEvent(GameEvent gameEvent) {
				
		MoldicideEvent eventName = gameEvent.GetName();
		if(eventName == MoldicideEvent.MOLDIE_SPAWN) {
			//check capacity, spawn to object pool
			string moldie = (string) gameEvent.GetAction();
						
			// When the pool for this key is full, the spawn is handed back to the spawn controller
			// to queue instead of being dropped.
			if(moldieController.HasCapacity(moldie)) {
				SpawnMoldie(moldie);
			}else {
                //this queues an enemy into the next available queue.
				spawnController.QueueEnemy(moldie);
			}
			
		}else if(eventName == MoldicideEvent.MOLDIE_DEATH) {
			
			int enemyID = gameEvent.GetID();
			
			// Each id is counted once, so repeated death events for the same enemy do not drive
			// enemyCounter or activeSpawns down twice.
			if(deathRecorded.IndexOf(enemyID) == -1) {
				deathRecorded.Add(enemyID);
				enemyCounter--;
				activeSpawns--;
				if(activeSpawns < maxEnemies && spawnController.isPaused()) {
					spawnController.Resume();
				}
				GUIManager.GetInstance().UpdateMoldieCounter(enemyCounter);
			
				// When the last enemy dies, the level completes and the attack-visibility
				// bookkeeping below is skipped.
				if(enemyCounter == 0) {
					MoldiesCleared();
				} else {

                    BaseEnemy baseEnemy = (BaseEnemy)gameEvent.GetAction();

                    if (baseEnemy.type == MoldieType.BEAST) {
                        // When the shown beast dies, the first key from the waiting dictionary's
                        // key list is shown and removed. With none waiting, the slot is cleared
                        // for the next attacker.
                        if (visibleBeast != null && baseEnemy.id == visibleBeast.id) {

                            if (beastAttackQueue.Count > 0) {
                                List<int> indices = new List<int>(beastAttackQueue.Keys);
                                int index = indices[0];
                                visibleBeast = beastAttackQueue[index];
                                visibleBeast.Show();
                                beastAttackQueue.Remove(index);
                            } else {
                                visibleBeast = null;
                            }

                        } else {
                            // A hidden beast that dies is simply dropped from the waiting set.
                            if (beastAttackQueue.ContainsKey(baseEnemy.id)) {
                                beastAttackQueue.Remove(baseEnemy.id);
                            }
                        }
                    }else if(baseEnemy.type == MoldieType.DRONE) {
                        // Same handover as for beasts: the waiting drone whose key comes first is
                        // shown, or the slot is emptied.
                        if (visibleDrone != null && baseEnemy.id == visibleDrone.id) {
                            
                            if(droneAttackQueue.Count > 0) {
                                List<int> indices = new List<int>(droneAttackQueue.Keys);
                                int index = indices[0];
                                visibleDrone = droneAttackQueue[index];
                                visibleDrone.Show();
                                droneAttackQueue.Remove(index);
                            }else {
                                visibleDrone = null;
                            }
                            
                        }else {
                            if(droneAttackQueue.ContainsKey(baseEnemy.id)) {
                                droneAttackQueue.Remove(baseEnemy.id);
                            }
                        }
                    }
                    
				}
			}
			
		}else if(eventName == MoldicideEvent.MOLDIE_ATTACK) {
            BaseEnemy baseEnemy = (BaseEnemy)gameEvent.GetAction();
            // Only beasts and drones are limited. The first attacker of each type is shown, and
            // later ones are hidden and kept by id until the shown one dies.
            if (baseEnemy.type == MoldieType.BEAST || baseEnemy.type == MoldieType.DRONE) {
                if (baseEnemy.type == MoldieType.BEAST) {
                    if (visibleBeast == null) {
                        visibleBeast = baseEnemy;
                    } else {
                        baseEnemy.Hide();
                        beastAttackQueue.Add(baseEnemy.id, baseEnemy);
                    }
                }else if(baseEnemy.type == MoldieType.DRONE) {
                    if(visibleDrone == null) {
                        visibleDrone = baseEnemy;
                    }else {
                        baseEnemy.Hide();
                        droneAttackQueue.Add(baseEnemy.id, baseEnemy);
                    }
                }
            }
		}else if(eventName == MoldicideEvent.GAME_OVER) {
			// The flag lets only the first GAME_OVER run the fail sequence, and InitLevel clears
			// it again.
			if(!gameOverTriggered) {
				timeTaken = Time.time - startTime;
				GUIManager.GetInstance().ResetLetterGrid();
				GUIManager.GetInstance().LockGrid();
				gameOverTriggered = true;				
				CaptureDiagnostics(false);
				// The action may be null; GameOver then shows the boss instead of an enemy as the
				// killer.
				StartCoroutine(GameOver((BaseEnemy)gameEvent.GetAction()));
			}
		}else if(eventName == MoldicideEvent.LEVEL_COMPLETE) {
			// The LevelComplete coroutine dispatches this event at its start.
			CaptureDiagnostics(true);
		}
	}

	/// <summary>
	/// Writes the level's diagnostics log, with the moldie pool's active and idle (paused) moldies.
	/// </summary>
	private void CaptureDiagnostics(bool success) {
		// Enemies in the PAUSED state count as idle and all others as active, among every object
		// tagged Moldie.
		List<BaseEnemy> active = new List<BaseEnemy>();
		List<BaseEnemy> idle = new List<BaseEnemy>();
		foreach (GameObject moldieObj in GameObject.FindGameObjectsWithTag("Moldie")) {
			BaseEnemy moldie = moldieObj.GetComponent<BaseEnemy>();
			(moldie.currentState == EnemyState.PAUSED ? idle : active).Add(moldie);
		}
		DiagnosticManager diagnostics = DiagnosticManager.GetInstance();
		diagnostics.CaptureMoldieActivePopulation(active);
		diagnostics.CaptureMoldieIdlePopulation(idle);
		// The word recorded is the current word in its unscrambled form.
		diagnostics.CaptureWordCaught(WordManager.GetInstance().GetUnscrambled());
		diagnostics.CaptureData(success);
	}

    /// <summary>
    /// Stats are added to the enemy's current values. Elite is overwritten rather than added, and
    /// an elite enemy with a flag renderer gets its flag sprite. SetScale runs last so it sees the
    /// updated stats.
    /// </summary>
    protected void ApplyFilter(BaseEnemy enemy, MoldieFilter filter) {
        enemy.hitPoints += filter.hitPoints;
        enemy.minDamage += filter.minDamage;
        enemy.maxDamage += filter.maxDamage;
        enemy.maxSpeed += filter.maxSpeed;
        enemy.attackSpeed += filter.attackSpeed;
        enemy.thinkTime += filter.thinkTime;
        enemy.elite = filter.elite;
        if (enemy.elite && enemy.eliteFlag) {
            enemy.eliteFlag.sprite = enemy.flagSprite;
        }
        enemy.specialAttackFrequency += filter.specialAttackFrequency;
        enemy.specialModifier += filter.specialModifier;
        enemy.SetScale();
    }
	
	/// <summary>
	/// -1 means the level has no word quota; GameOver only writes a words-remaining figure when
	/// this is above -1.
	/// </summary>
	public virtual int GetWordsRemaining() {
		return -1;
	}
	
	protected virtual IEnumerator GameOver(BaseEnemy killer) {
		
		List<BaseEnemy> active = new List<BaseEnemy>();
		GameObject[] moldies = GameObject.FindGameObjectsWithTag("Moldie");
		foreach (GameObject moldieObj in moldies) {
			BaseEnemy moldie = moldieObj.GetComponent<BaseEnemy>();
			// Every tagged enemy, including attackers hidden by the attack queues, is made visible
			// for the fail screen.
			moldie.Show();
			if (moldie.currentState != EnemyState.PAUSED) {
				active.Add(moldie);
			}
		}
		// 2 is the fail code here; LevelComplete passes 1 on success.
		GUIManager.GetInstance().LevelComplete(2);
		GameController.GetInstance().SetDone();
		GUIManager.GetInstance().HideLetterGrid();
		GUIManager.GetInstance().LockGrid();
		ClearGameElements ();
		
		// Waits one second before the fade and another before filling the fail screen, so the
		// teardown above is seen first.
		yield return new WaitForSeconds(1f);
		//camera fade
		GUIManager.GetInstance().FadeOut();
		yield return new WaitForSeconds(1f);
		ResetGUI();
		GUIManager.GetInstance().ShowFail();
		Score tracker = GUIManager.GetInstance().Score;
		
		
		
		GameObject.Find("dtxt_killerword").GetComponent<Text>().text = WordManager.GetInstance().GetUnscrambled();

		GameObject.Find("dtxt_level_fail").GetComponent<Text>().text = "LEVEL "+level;
		GameObject.Find("dtxt_words").GetComponent<Text>().text = tracker.NumWords.ToString();
		// Enemies still alive at the moment of defeat.
		GameObject.Find("dtxt_moldies").GetComponent<Text>().text = enemyCounter.ToString();
		GameObject.Find("dtxt_protip_fail").GetComponent<Text>().text = TextManager.GetInstance().GetFailTip();
		// Format "#" turns 0 into an empty string, hence the fallbacks. 125.7 seconds gives
		// minutes "2" and seconds "5" padded to "05", shown as 2:05; 0 seconds shows 0:00.
		string minutes = Mathf.Floor(timeTaken/60).ToString("#");
		if(minutes.Length == 0) {
			minutes = "0";	
		}
		string secs = Mathf.Floor(timeTaken % 60).ToString("##");
		if(secs.Length == 1) {
			secs = "0"+secs;
		}else if(secs.Length == 0) {
			secs = "00";	
		}
		GameObject.Find("dtxt_time_fail").GetComponent<Text>().text = string.Format("{0}:{1}", minutes, secs);
		
		
		//update killer names & text contents
		Color textColor = Color.white;
		Text killerTitle = GameObject.Find("txt_killer").GetComponent<Text>();

		// With no killer, the boss model is moved to its anchor, its tentacle timers are hidden,
		// and the enemy count fields are blanked. The words label changes to the challenge words
		// remaining.
		if(killer == null) {
			//set mac visible
			GameObject macBoss = GameObject.Find("boss");
            macBoss.transform.localScale = new Vector3(1f, 1f, 1f);
            macBoss.transform.position = GameObject.Find("mac").transform.position;
            macBoss.transform.Find("tentacle_timers").gameObject.SetActive(false);
            killerTitle.transform.position = GameObject.Find("txt_mac").transform.position;
			killerTitle.text = "MacKenzie";
			textColor = new Color(0.796f, 0.0666f, 0.3019f,1f); //pink
			GameObject.Find("txt_moldiesremaining").GetComponent<Text>().text = string.Empty;
			GameObject.Find("dtxt_moldies").GetComponent<Text>().text = string.Empty;
			GameObject.Find("txt_wordsplayed").GetComponent<Text>().text = "challenge words remaining";
			if(GetWordsRemaining() > -1) {
				GameObject.Find("dtxt_words").GetComponent<Text>().text = GetWordsRemaining().ToString();
			}
			
		}else {
			// The killer is frozen and moved to the anchor object for its type, with the title
			// placed beside it. Drones and beasts are also shown, since the attack queues may have
			// hidden them.
			killer.Pause();
			switch(killer.type) {
				case MoldieType.DRONE:
                    killer.Show();
					killer.transform.localScale = new Vector3(1f, 1f, 1f);
                    killer.transform.position = GameObject.Find("drone").transform.position;
					killerTitle.transform.position = GameObject.Find("txt_drone").transform.position;
					killerTitle.text = "DRONE";
					textColor = new Color(1f, 0.4353f, 0f, 1f); //orange
					
					break;
				case MoldieType.BEAST:
                    killer.Show();
					killer.transform.localScale = new Vector3(1f, 1f, 1f);
                    killer.transform.position = GameObject.Find("beast").transform.position;
					killerTitle.transform.position = GameObject.Find("txt_beast").transform.position;
					killerTitle.text = "BEAST";
					textColor = new Color(0.098f, 0.7686f, 0.8314f, 1f); //light blue
					break;
				case MoldieType.SPITTER:
					killer.transform.localScale = new Vector3(1f, 1f, 1f);
                    killer.transform.position = GameObject.Find("spitter").transform.position;
					killerTitle.transform.position = GameObject.Find("txt_spitter").transform.position;
					killerTitle.text = "SPITTER";
					textColor = new Color(0f, 1f, 0.0902f, 1f); //green
					break;
				case MoldieType.TWIN:
					killer.transform.localScale = new Vector3(1f, 1f, 1f);
                    killer.transform.position = GameObject.Find("twin").transform.position;
					killerTitle.transform.position = GameObject.Find("txt_glitch").transform.position;
					killerTitle.text = "GLITCH";
					textColor = new Color(0.4157f, 0.3019f, 0.8745f, 1f); //purple
					break;
				case MoldieType.BLOB:
                    ((MoldieBlob)killer).ClearOvertake();
					killer.transform.localScale = new Vector3(1f, 1f, 1f);
                    killer.transform.position = GameObject.Find("blob").transform.position;
					killerTitle.transform.position = GameObject.Find("txt_blob").transform.position;
					killerTitle.text = "BLOB";
					textColor = new Color(1f, 0.2666f, 0.8823f, 1f); //bright pink
					break;
				case MoldieType.CHALLENGE:
					textColor = Color.white;
					break;
				default:
					break;
			}
			// Untagging it means later lookups by the Moldie tag no longer return it.
			if(killer != null)
				killer.tag = "Untagged";
	
			//stop spawns
			spawnController.StopAll();
			//stop movement of enemies
			spawnController.KillAllMoldies();
			//reset the spawn count to zero
			moldieController.Clear();
			
		}
		
		
		killerTitle.color = textColor; //change color of killer title
		
		ResetTimers();
		PlayerProfile.GetInstance().UpdateFoamBomb();
		WordManager.GetInstance().Reset();
		// The overlay and camera move to the fail positions before the fail animation is
		// triggered.
		GameObject.FindGameObjectWithTag("GameController").transform.position = GameConstants.OVERLAY_FAIL_POSITION;
		Camera.main.transform.position = GameConstants.CAMERA_FAIL_POSITION;
		Animator anim = GameObject.Find("LevFail_game").GetComponent<Animator>();
		anim.SetTrigger(GUIManager.GetInstance()._triggerFail);
	}
	
	protected void ResetTimers() {
	}
		
	/// <summary>
	/// Hook for subclasses; the base behaviour is a standard level completion.
	/// </summary>
	protected virtual void MoldiesCleared() {			
			LevelComplete();
	}
	
	protected virtual void ExecuteGUIEvent(GameEvent gameEvent) {

		// Logs the guess with the current word, then spawns the chosen weapon prefab.
		if(gameEvent.GetName() == MoldicideEvent.WEAPON_SPAWN) {
			WeaponClickAction weaponClickAction = (WeaponClickAction)gameEvent.GetAction();
			DiagnosticManager.GetInstance().AddGuessEvent(Time.time, weaponClickAction.currentWord);
			SpawnWeapon(weaponClickAction.weaponPrefab);
		}


	}
	
	/// <summary>
	/// Stops spawns and enemies when a spawn controller exists, then runs the normal completion
	/// path.
	/// </summary>
	public void LevelCompleteCheat() {
		//stop spawns
		if(spawnController) {
			spawnController.StopAll();
			//stop movement of enemies
			spawnController.KillAllMoldies();
		}
		LevelComplete();
	}
	
	protected virtual void ClearGameElements() {
		//clear the gui components from the screen
		GUIManager.GetInstance().HideGUIText();
		
		// Removes the first object tagged WeaponUpgrade.
		GameObject upgrade = GameObject.FindGameObjectWithTag("WeaponUpgrade");
		Destroy(upgrade); //clear weapon upgrade animation if it exists
		
		//clear out all the weapons
		ClearWeapons();
	}
	
	/// <summary>
	/// Marks the game done before the completion coroutine starts, with the record saved as a
	/// standard level.
	/// </summary>
	protected virtual void LevelComplete() {
		GameController.GetInstance().SetDone();
		StartCoroutine(LevelComplete(LevelRecord.LevelType.STANDARD));
	}
	
	/// <summary>
	/// Clears the pool, the pending queue and any remaining object tagged Weapon.
	/// </summary>
	protected virtual void ClearWeapons() {
		weaponController.Clear();
		
		weaponQueue.Clear();
		
		//also clear any weapons lying around that haven't been deactivated
		GameObject[] weapons = GameObject.FindGameObjectsWithTag("Weapon");
		foreach(GameObject weapon in weapons) {
			Destroy(weapon.gameObject);
		}

	}
	
	/// <summary>
	/// Empty hook that GameOver calls before showing the fail screen.
	/// </summary>
	protected virtual void ResetGUI() {
	}
	
	protected virtual IEnumerator LevelComplete(LevelRecord.LevelType type) {
		GameEvent gameEvent = new GameEvent(MoldicideEvent.LEVEL_COMPLETE, 0, 0, null);
		GameEventManager.DispatchEvent(gameEvent);		
		AudioDirector.Instance.SetTrackLevelSuccess();
		GUIManager.GetInstance().LevelComplete(1);
		GUIManager.GetInstance().HideLetterGrid();
		GUIManager.GetInstance().LockGrid();
		
		// Taken before the waits, so the transition delays are not counted in the play time.
		timeTaken = Time.time - startTime;
		//camera fade
		yield return new WaitForSeconds(1.5f);
		GUIManager.GetInstance().FadeOut();
		
		GUIManager.GetInstance().ShowSuccess();
		ClearGameElements ();

		//stop spawns
		if (spawnController) {
			spawnController.StopAll();
			//stop movement of enemies
			spawnController.KillAllMoldies();
			//reset the spawn count to zero
			moldieController.Clear();
		}
		
		//reset words
		WordManager.GetInstance().Reset();
		
		ResetTimers();
		
		
		PlayerProfile profile = PlayerProfile.GetInstance();
		Score tracker = GUIManager.GetInstance().Score;
		
		// Read here because Score.score is reset to 0 near the end, after the record is saved.
		int baseScore = Score.score;
	
		yield return new WaitForSeconds(1f);
		
		Animator anim = GameObject.Find("LevSuc_game").GetComponent<Animator>();
		
		//update visible text record
		GameObject.Find("dtxt_dictionarybonus").GetComponent<Text>().text = tracker.NumWords.ToString();
		GameObject.Find("dtxt_score").GetComponent<Text>().text = baseScore.ToString();
		GameObject.Find("dtxt_chain").GetComponent<Text>().text = tracker.LongestChain.ToString();
		GameObject.Find("dtxt_corrections").GetComponent<Text>().text = tracker.Corrections.ToString();
		GameObject.Find("dtxt_ernesto").GetComponent<Text>().text = TextManager.GetInstance().GetErnestoWord();
		GameObject.Find("dtxt_protip").GetComponent<Text>().text = TextManager.GetInstance().GetSuccessTip();
		
		tracker.TimeTaken = timeTaken;
		string minutes = Mathf.Floor(tracker.TimeTaken/60).ToString("#");
		if(minutes.Length == 0) {
			minutes = "0";	
		}
		string secs = Mathf.Floor(tracker.TimeTaken % 60).ToString("##");
		if(secs.Length == 1) {
			secs = "0"+secs;
		}else if(secs.Length == 0) {
			secs = "00";	
		}
		GameObject.Find("dtxt_time").GetComponent<Text>().text = string.Format("{0}:{1}", minutes, secs);
		
		int bonuses = ApplyBonuses(tracker, baseScore);
		
		//show bonuses here.
		baseScore += bonuses;
		int badges = 0;
		// On difficulty 3 the bonus is 1000, or a third of the score above 4000. A score of 6000
		// gets 2000 and ends at 8000; a score of 3000 gets 1000 and ends at 4000. Badges come out
		// as 3 for insane and flawless, 2 for insane, 1 for flawless on other difficulties, and 0
		// otherwise.
		if(profile.Difficulty == 3) {
			int insaneBonus = 1000;
			if(baseScore > 4000) {
				insaneBonus = baseScore / 3;
			}
			baseScore += insaneBonus;
			GameObject.Find("dtxt_insanebonus").GetComponent<Text>().text = insaneBonus.ToString();			
			if(tracker.Corrections == 0) {
				GameObject.Find("dtxt_flawless").GetComponent<Text>().text = "flawless!";
				badges = 3;
			}else {
				badges = 2;
			}
		}else if(tracker.Corrections == 0) {
			GameObject.Find("dtxt_flawless").GetComponent<Text>().text = "flawless!";
			GameObject.Find("dtxt_insanebonus").SetActive(false);
			badges = 1;
		}else {
			GameObject.Find("dtxt_insanebonus").SetActive(false);
		}
		
		GameObject.Find("dtxt_score").GetComponent<Text>().text = baseScore.ToString();
		LevelRecord previousBest = profile.GetPreviousBest();
		// The best-score panel is shown only when a previous best above 0 exists. An odd
		// corrections value in that record shows the flawless label.
		if(previousBest.score > 0) {
			GameObject.Find("dtxt_bestscore").GetComponent<CanvasGroup>().alpha = 1f;
			GameObject.Find("dtxt_bestscore").GetComponent<Text>().text = previousBest.score.ToString();
			if(previousBest.corrections % 2 > 0) {
				GameObject.Find("txt_previousflawless").GetComponent<Text>().text = "flawless";
			}
		}
		// The comparison uses the score after all bonuses.
		if(baseScore > previousBest.score) {
			GameObject.Find("dtxt_newbest").GetComponent<Text>().text = "new best!";
		}
		
		// On level 1 the displayed score stays, but 0 is saved to the profile.
		if(this.level == 1) {
			baseScore = 0;
		}
		profile.SaveLevelRecord(type, this.level, baseScore, badges);
		profile.Save ();
		Score.score = 0;
		GameObject.Find("dtxt_level").GetComponent<Text>().text = "LEVEL "+level;
		GameObject.FindGameObjectWithTag("GameController").transform.position = GameConstants.OVERLAY_SUCCESS_POSITION;
		Camera.main.transform.position = GameConstants.CAMERA_SUCCESS_POSITION;
		
		anim.SetTrigger(GUIManager.GetInstance()._triggerSuccess);
		GUIManager.GetInstance().ShowLetterGrid();
		GUIManager.GetInstance().UnLockGrid();
	}
	
	/// <summary>
	/// Returns a percentage of baseScore set by corrections and words played, and shows it on the
	/// success screen. More than 3 corrections returns 0 and leaves the bonus texts alone.
	/// </summary>
	protected virtual int ApplyBonuses(Score tracker, int baseScore) {
		//if corrections > 3, do not tally this as a win, no bonus.
		if(tracker.Corrections > 3) {
			return 0;	
		}
		int bonus = 0;
		
		int wordsPlayed = tracker.NumWords;
		
		// One step per five words, with a floor of 1: 12 words gives 2 and 3 words gives 1.
		int chainBonus = wordsPlayed / 5;
		if(chainBonus == 0) {
			chainBonus = 1;	
		}
		
		// The values below are percentages. Zero corrections with chainBonus 2 gives 30. Two
		// corrections with chainBonus 7 gives 5*(14-4)=50. One correction with chainBonus 3 gives
		// 25.
		switch(tracker.Corrections) {
			case 3:
					bonus = 5 * chainBonus;
				break;
			case 2:
					if(chainBonus < 6) {
						bonus = 5 * (chainBonus + 1);
					}else {
						bonus = 5 * ((chainBonus * 2) - 4);
					}
				break;
			case 1:
					if(chainBonus < 4) {
						bonus = 5 * (chainBonus + 2);
					}else {
						bonus = 5 * ((chainBonus * 2) - 1);
					}
				break;
			case 0:
					bonus = 10 * (chainBonus + 1);
				break;
		}
		
		float bonusPercent = ((float)bonus) / 100;
		
		// Applied to the score and truncated: 30 percent of 1000 is 300.
		bonus = (int)(baseScore * bonusPercent);
		// A zero result, for example from a score of 0, becomes 4 minus corrections, from 4 for
		// none down to 1 for three.
		if(bonus == 0) { //no low levels.
			bonus = 4 - tracker.Corrections;
		}
		if(bonus > 0) {
			GameObject.Find("txt_bonusearned").GetComponent<CanvasGroup>().alpha = 1f;
			GameObject.Find("dtxt_chainbonus").GetComponent<Text>().text = bonus.ToString();
		}
		
		return bonus;
	}
	
	public virtual void SpawnComplete(string clusterName) {
	}
	
	public void SpawnWeapon(string weaponType) {
		// C# locks are re-entrant, so the inner lock on the same controller below does not block
		// this thread.
		lock (weaponController){
		//take the spawn queue into account, if there's nothing, spawn, if there is -- stack until an empty spawn shows up.
			
		PooledObject weapon = weaponController.CheckOut(GameConstants.WEAPON_PREFAB_PATH+weaponType);
		BaseWeapon weaponControls = weapon.GetComponentInChildren<BaseWeapon>();
		PlayerUpgrade weaponUpgrade = new PlayerUpgrade(-1);
		
		// Positive levels read campaign upgrades and negative levels read survival upgrades. Level
		// 0 keeps the default upgrade built with -1.
		if(level > 0) {
			if(PlayerProfile.GetInstance().WeaponUpgrades[weaponControls.type] != null) {
				weaponUpgrade = (PlayerUpgrade) PlayerProfile.GetInstance().WeaponUpgrades[weaponControls.type];
			}
		}else if(level < 0) {
			if(PlayerProfile.GetInstance().WeaponUpgradesSurvival[weaponControls.type] != null) {
				weaponUpgrade = (PlayerUpgrade) PlayerProfile.GetInstance().WeaponUpgradesSurvival[weaponControls.type];
			}
		}
		
		//apply upgrade
		if(weaponUpgrade.active > -1 && !weaponControls.upgradeApplied) {
            weaponControls.totalAttacks += weaponUpgrade.ammo;
			switch(weaponControls.type) {
			case UpgradeInstance.UpgradeCategory.Cannon:
                    // Each power point adds 25 percent for cannons and rockets and 33 percent for
                    // flamers. A minDamage of 10 with power 2 becomes 15 on a cannon and 16.6 on a
                    // flamer.
                    weaponControls.minDamage += (weaponControls.minDamage * weaponUpgrade.power) * 0.25f;
                    weaponControls.maxDamage += (weaponControls.maxDamage * weaponUpgrade.power) * 0.25f;
				break;
			case UpgradeInstance.UpgradeCategory.Flamer:
					weaponControls.minDamage += (weaponControls.minDamage * weaponUpgrade.power) * 0.33f;
					weaponControls.maxDamage += (weaponControls.maxDamage * weaponUpgrade.power) * 0.33f;
				break;
			case UpgradeInstance.UpgradeCategory.Rocket:
					weaponControls.minDamage += (weaponControls.minDamage * weaponUpgrade.power) * 0.25f;
					weaponControls.maxDamage += (weaponControls.maxDamage * weaponUpgrade.power) * 0.25f;
				break;
			default:
				break;
			}
			// Speed lowers rateOfFire, targeting 1 turns on smart aiming, each reflection point
			// adds 0.5 to the radius, and strength extends the damage-over-time duration.
			weaponControls.rateOfFire -= weaponUpgrade.speed;
			weaponControls.smart = weaponUpgrade.targeting == 1;
			weaponControls.radius += weaponUpgrade.reflection * 0.5f;
			weaponControls.dotDuration += weaponUpgrade.strength;
			weaponControls.upgradeApplied = true;
		}
			
		// Instant weapons activate at once without taking a spawn point.
		if(weaponControls.instant) {
			weaponControls.Activate();
		}else {
			
			lock(weaponController){
				//queue up the weapon if no spawns are available                       
				WeaponSpawn availableSpawn = weaponController.GetAvailableSpawn();
				// With no free spawn point, the weapon waits in the queue and Update places it
				// later.
				if(availableSpawn == null) {
					//queue the weapon if there's nothing available.							
					QueueWeapon(weaponControls, weapon);
				}else {						
					// The spawn point is marked occupied and linked to the weapon so it is not
					// handed out again.
					weapon.transform.position = availableSpawn.transform.position;
					availableSpawn.isOccupied = true;
					weaponControls.currentSpawnPoint = availableSpawn;
					weaponControls.Activate();
				}
			}
		}
		}
	}
	
	/// <summary>
	/// Only the first five queued weapons get an icon; later ones wait without one until earlier
	/// ones are placed.
	/// </summary>
	private void QueueWeapon(BaseWeapon weaponControls, PooledObject weapon) {
		//get weapon icon
		Sprite weaponSprite = weaponControls.queueSprite;
		
		//set weapon
		if(currentQueueIndex < weaponQueueVisual.Length) {
			weaponQueueVisual[currentQueueIndex].sprite = weaponSprite;
		}
				
		weaponQueue.Enqueue(weapon);
		currentQueueIndex++;
		
		// Enables Update so the queue is drained.
		if(this.enabled == false) 
			this.enabled = true;
			
	}
	
	/// <summary>
	/// At most one queued weapon is placed per frame, always the one at the head. The component
	/// disables itself once the queue is empty.
	/// </summary>
	private void Update() {
		lock(weaponController) {
			if(weaponQueue.Count > 0) {
				PooledObject weapon =  (PooledObject) weaponQueue.Peek();
				BaseWeapon weaponControls = weapon.GetComponentInChildren<BaseWeapon>();
				WeaponSpawn availableSpawn = weaponController.GetAvailableSpawn();
				if(availableSpawn != null) {
					//put the weapon in
					weaponQueue.Dequeue();
					weapon.transform.position = availableSpawn.transform.position;
					availableSpawn.isOccupied = true;
					weaponControls.currentSpawnPoint = availableSpawn;
					weaponControls.Activate();
						
					//reset square index
					int itr = 0;
					// Redraws the icons from slot 0 using the weapons still waiting, so every
					// remaining icon shifts forward by one.
					foreach(object wep in weaponQueue.ToArray()) {
						weapon = (PooledObject) wep;
						weaponControls = weapon.GetComponentInChildren<BaseWeapon>();
						if(itr < weaponQueueVisual.Length) {
							weaponQueueVisual[itr++].sprite = weaponControls.queueSprite;
						}else {
							break;	
						}
					}
						
					// Clears the icon slots from the new count upward. With 3 queued and one
					// placed, slots 2 to 4 are cleared. With 7 queued and one placed, the distance
					// is negative and nothing is cleared.
					currentQueueIndex--;
					int spriteDistance = weaponQueueVisual.Length - currentQueueIndex;
					if(spriteDistance > 0) {
						for(int i = weaponQueueVisual.Length - spriteDistance; i < weaponQueueVisual.Length; i++) {
							weaponQueueVisual[i].sprite = null;
						}
					}
				}
			}
			
			if(weaponQueue.Count == 0) {
				this.enabled = false;
			}
		}
	}

	/// <summary>
	/// Only STANDARD is distinguished here, for preloading; the value itself is passed to the word
	/// manager.
	/// </summary>
	public enum LengthVariable {
		STANDARD = 0,
		ASCENDING = 1,
		DESCENDING = 2,
		RANDOM = 3
	}
}
