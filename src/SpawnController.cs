/*
 * Runs a level's enemy waves. CalculatePools counts the enemy codes in all wave strings and sizes
 * a pool per enemy type. Setup then decodes each wave string into a queue, pre-spawns pooled
 * enemies paused at the spawn point, and leaves the component disabled until StartWaves. Update
 * moves the current wave through queued, ready, started and finished, one step per frame, then
 * takes the next wave. QueueEnemy batches extra spawn requests and dispatches them every two
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpawnController : MonoBehaviour {
	public bool ignoreFilter;
	public int totalEnemies;
	public string[] waves;
	public float phaseDelay;
	public bool ignoreCache;
	
	protected float waveTimer;
	protected Queue<SpawnWave> waveQueue;
	protected SpawnWave currentWave;
	protected GameLevel levelController;
	private Transform spawnTransform;
	private bool paused;
	private bool queueRunning;
	private Queue<string> requeued;
    
    public int[] dronePool;
    public int[] beastPool;
    public int spitterPool;
    public int twinPool;
    public int blobPool;
	
	/// <summary>
	/// Needs an object tagged "SpawnPoint" in the scene; PrimeMoldieCache, reached through
	/// SetUpWaves, places primed enemies at its x position.
	/// </summary>
	public virtual void Setup(GameLevel levelController){
		this.levelController = levelController;
		spawnTransform = (GameObject.FindGameObjectWithTag("SpawnPoint")).transform;
		requeued = new Queue<string>();
		waveQueue = new Queue<SpawnWave>();
		waveTimer = 0.0f;
		SetUpWaves();
	}
	
	/// <summary>
	/// Pool sizes are upper bounds, since Decode counts every alternative in a phase.
	/// </summary>
	public void CalculatePools() {
		totalEnemies = 0;
		levelController = GetComponent<GameLevel>();
		MoldieSpawnControl decoder = new MoldieSpawnControl();
		Dictionary<MoldieType, int> enemyCounts = new Dictionary<MoldieType, int>();
		enemyCounts.Add(MoldieType.DRONE, 0);
		enemyCounts.Add(MoldieType.BEAST, 0);
		enemyCounts.Add(MoldieType.SPITTER, 0);
		enemyCounts.Add(MoldieType.TWIN, 0);
		enemyCounts.Add(MoldieType.BLOB, 0);

		dronePool = new int[3];
		beastPool = new int[3];
		spitterPool = 0;
		twinPool = 0;
		blobPool = 0;
		
		for(int i = 0; i < waves.Length; i++){
			decoder.Decode(waves[i], phaseDelay, enemyCounts);
		}
		
		totalEnemies += enemyCounts[MoldieType.DRONE];
		if(  enemyCounts[MoldieType.DRONE] > 0 ) { 
			// Drone pool per difficulty is the count capped at maxEnemies, +1 and +2: with
			// maxEnemies 4 and 10 drones it is [4,5,6], and with 3 drones it is [3,3,3].
			dronePool[0] = enemyCounts[MoldieType.DRONE] > levelController.maxEnemies ? levelController.maxEnemies : enemyCounts[MoldieType.DRONE];
			dronePool[1] = enemyCounts[MoldieType.DRONE] > levelController.maxEnemies + 1 ? levelController.maxEnemies + 1 : enemyCounts[MoldieType.DRONE];
			dronePool[2] = enemyCounts[MoldieType.DRONE] > levelController.maxEnemies + 2 ? levelController.maxEnemies + 2 : enemyCounts[MoldieType.DRONE];
		}
		totalEnemies += enemyCounts[MoldieType.BEAST];
		if(  enemyCounts[MoldieType.BEAST] > 0){
			// Beast pools use half the count plus one: with maxEnemies 4, 10 beasts give [3,5,6]
			// and 3 beasts give [2,2,2].
			beastPool[0] = enemyCounts[MoldieType.BEAST] > levelController.maxEnemies ? levelController.maxEnemies/2 + 1 : enemyCounts[MoldieType.BEAST]/2 + 1;
			beastPool[1] = enemyCounts[MoldieType.BEAST] > levelController.maxEnemies + 1 ? levelController.maxEnemies + 1 : enemyCounts[MoldieType.BEAST]/2 + 1;
			beastPool[2] = enemyCounts[MoldieType.BEAST] > levelController.maxEnemies + 2 ? levelController.maxEnemies + 2 : enemyCounts[MoldieType.BEAST]/2 + 1;
		}
		
		totalEnemies += enemyCounts[MoldieType.SPITTER];
		if(  enemyCounts[MoldieType.SPITTER] > 0){
			// One spitter pre-spawned for one or two spitters, two for more.
			spitterPool = enemyCounts[MoldieType.SPITTER] > 2 ? 2 : 1;
		}
		
		totalEnemies += enemyCounts[MoldieType.TWIN];
		if(  enemyCounts[MoldieType.TWIN] > 0){
			twinPool = enemyCounts[MoldieType.TWIN] > 2 ? 2 : 1;
		}
		
		if(  enemyCounts[MoldieType.BLOB] > 0){
			totalEnemies += enemyCounts[MoldieType.BLOB];
			blobPool = enemyCounts[MoldieType.BLOB] > 2 ? 2 : 1;
			// Each elite filter that applies to blobs adds five drones to every difficulty's drone
			// pool and to the total.
			foreach(MoldieFilter filter in GetComponents<MoldieFilter>()) {
				if( filter.appliesTo == MoldieType.BLOB && filter.elite ) {
					totalEnemies += 5;
					dronePool[0] += 5;
					dronePool[1] += 5;
					dronePool[2] += 5;
                }
			}
		}
		
	}
	
	/// <summary>
	/// Leaves the controller disabled and paused, so Update does nothing until StartWaves.
	/// </summary>
	protected virtual void SetUpWaves(){
		MoldieSpawnControl decoder = new MoldieSpawnControl();
		for(int i = 0; i < waves.Length; i++){
			SpawnWave wave = decoder.Decode(levelController, waves[i], phaseDelay);
			waveQueue.Enqueue(wave);
		}
		enabled = false;
		paused = true;
		if( !ignoreCache ){
			PrimeMoldieCache();
		}
	}
	
	private void PrimeMoldieCache(){

		MoldiePoolController moldieCache = MoldiePoolController.GetInstance();
        
        // Difficulty 2 uses index 1 and difficulty 3 uses index 2; any other value uses index 0.
        int dPool = dronePool[0];
        if( PlayerProfile.GetInstance().Difficulty == 2) {
            dPool = dronePool[1];
        } else if( PlayerProfile.GetInstance().Difficulty == 3) {
            dPool = dronePool[2];
        }
        
		for( int i = 0; i < dPool; i++){
			LoadMoldie(moldieCache, GameConstants.ENEMY_DRONE);
		}
		
		int bPool = beastPool[0];
        if( PlayerProfile.GetInstance().Difficulty == 2) {
            bPool = beastPool[1];
        } else if( PlayerProfile.GetInstance().Difficulty == 3) {
            bPool = beastPool[2];
        }
        
		for( int i = 0; i < bPool; i++){
			LoadMoldie(moldieCache, GameConstants.ENEMY_BEAST);
		}
		
		for( int i = 0; i < spitterPool; i++){
			LoadMoldie(moldieCache, GameConstants.ENEMY_SPITTER);
		}
		
		for( int i = 0; i < twinPool; i++){
			LoadMoldie(moldieCache, GameConstants.ENEMY_TWIN);
		}
		
		for( int i = 0; i < blobPool; i++){
			LoadMoldie(moldieCache, GameConstants.ENEMY_BLOB);
		}
	}
	
	private void LoadMoldie(MoldiePoolController controller, string type) {
		PooledObject moldie = controller.Prime(type);
		BaseEnemy enemy = moldie.GetComponent<BaseEnemy>();
		enemy.currentState = EnemyState.PAUSED;
		// Moves only x to the spawn point and keeps the enemy's own y.
		enemy.transform.position = new Vector2(spawnTransform.position.x, enemy.transform.position.y);
	}
	
	public void StartWaves(){
		if( waveQueue.Count > 0 ){
			currentWave = GetNextWave();
		}
		enabled = true;
		paused = false;
	}
	
	/// <summary>
	/// The coroutine starts only when none is running, so repeated calls add to one queue.
	/// </summary>
	public void QueueEnemy(string enemyKey){
		lock(requeued){
			requeued.Enqueue(enemyKey);
			if( !queueRunning){
				queueRunning = true;
				StartCoroutine(FlushQueue());
			}
		}
	}
	
	/// <summary>
	/// Dispatches everything queued in one batch, then waits two seconds; it loops until StopAll
	/// clears queueRunning.
	/// </summary>
	public IEnumerator FlushQueue(){
		while(queueRunning){
			lock(requeued) {
				if( requeued.Count > 0 ){
					int count = requeued.Count;
					for( int i = 0; i < count; i++){
						string type = requeued.Dequeue();
						GameEvent gameEvent = new GameEvent(MoldicideEvent.MOLDIE_SPAWN,-1,0,type);
						GameEventManager.DispatchEvent(gameEvent);
					}
				}	
			}
			yield return new WaitForSeconds(2);
		}
	}
	
	void Update(){
		if( currentWave == null ){ return; }
		if( !paused ) {
			// waveTimer is never reset between waves, so each triggerAt is compared with the
			// unpaused time since Setup, not since the previous wave ended.
			waveTimer += Time.deltaTime;
			switch ( currentWave.currentState){
			case SpawnWave.WaveState.QUEUED:
				if( waveTimer >= currentWave.triggerAt ){
					currentWave.currentState = SpawnWave.WaveState.READY;
				}
				break;
			// StartWave sets STARTED, so the wave's own Update first runs on the next frame.
			case SpawnWave.WaveState.READY:
				currentWave.StartWave();
				break;
			case SpawnWave.WaveState.STARTED:
				currentWave.Update();
				break;
			case SpawnWave.WaveState.FINISHED:
				if( waveQueue.Count > 0 ){
					currentWave = GetNextWave();
				} else {
					WavesComplete();
					enabled = false;
				}			
				break;
			}
		}
	}
	
	protected SpawnWave GetNextWave() {
		return waveQueue.Dequeue();
	}
	
	protected virtual void WavesComplete(){
		currentWave = null;
	}
	
	public void StopAll() {
		currentWave = null;
		queueRunning = false;
	}
	
	public bool isPaused(){
		return paused;
	}
	
	/// <summary>
	/// Clearing enabled stops Update, and the paused flag keeps it from advancing time even if
	/// re-enabled elsewhere.
	/// </summary>
	public void Pause(){
		paused = true;
		enabled = false;
	}
	
	public void Resume(){
		paused = false;
		enabled = true;
	}
	
	/// <summary>
	/// Destroys objects by tag and then empties both pool managers, so later check-ins of destroyed
	/// enemies find no pool.
	/// </summary>
	public void KillAllMoldies() {
		foreach(GameObject moldie in GameObject.FindGameObjectsWithTag("Moldie")){
			Destroy(moldie.gameObject);
		}
		foreach( GameObject hint in GameObject.FindGameObjectsWithTag("HintDisplay")) {
			Destroy(hint.gameObject);
		}
		MoldiePoolController.GetInstance().Clear();
		SpitPool.GetInstance().Clear();
    }
}
