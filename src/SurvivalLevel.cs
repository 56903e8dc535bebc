/*
 * Turns the phased boss level into an endless survival run. Finishing the last phase does not end
 * the level: it restarts at phase 0 and counts a new wave. After each ADDS phase, every moldie's
 * stats are reverted to its prefab values and spawns are re-initialised. The boss is switched off
 * for ADDS phases and on for other non-bridge phases. GameOver shows kills, wave, time and a score
 * that includes a per-wave bonus, and saves the score when it beats the stored best.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Survival level.  Controls standard gameplay mechanics for each type of boss battle.
/// </summary>
public class SurvivalLevel : BossLevel {
    public int waves;

    public GameObject dronePrefab;
    public GameObject beastPrefab;
    public GameObject spitterPrefab;
    public GameObject twinPrefab;
    public GameObject blobPrefab;

    protected override void LevelComplete() {
        GameObject.Find("GameLevel").GetComponent<NarrationPhase>().ResetPhase();
        // The wave count rises each time the full phase list has been completed, and play
        // continues from phase 0.
        waves++;
        currentPhaseIndex = 0;
        currentPhase = phases[currentPhaseIndex];
        ExecutePhase(currentPhase);
    }

    /// <summary>
    /// Called when a survival run is over.  Displays the fail results screen, 
    /// and halts misc. level related activity.
    /// </summary>
    protected override IEnumerator GameOver(BaseEnemy moldieKiller) {
        GUIManager.GetInstance().LevelComplete(2);
        GameController.GetInstance().SetDone();
        yield return new WaitForSeconds(0.75f);
        GUIManager.GetInstance().FadeOut();
        yield return new WaitForSeconds(1f);

        Score tracker = GUIManager.GetInstance().Score;
        PlayerProfile profile = PlayerProfile.GetInstance();

        // get previous
        float previous = profile.SurvivalScore;
        // A stored score of 0 is treated as having no previous best.
        if(previous != 0) {
            GameObject.Find("txt_previousbest").GetComponent<Text>().text = "previous best";
            GameObject.Find("dtxt_best").GetComponent<Text>().text = previous.ToString();
        }
        int score = Score.score;
        // Each wave after the first adds 10000. For example, a score of 4200 on wave 3 gives 4200
        // + 2 × 10000 = 24200.
        score += ((waves-1)*10000);
        GameObject.Find("dtxt_score").GetComponent<Text>().text = score.ToString();
        GameObject.Find("dtxt_chain").GetComponent<Text>().text = tracker.LongestChain.ToString();

        // Same zero-handling as the level timers: 65 s displays as "1:05".
        string minutes = Mathf.Floor(timeTaken / 60).ToString("#");
        if(minutes.Length == 0) {
            minutes = "0";
        }
        string secs = Mathf.Floor(timeTaken % 60).ToString("##");
        if(secs.Length == 1) {
            secs = "0" + secs;
        } else if(secs.Length == 0) {
            secs = "00";
        }
        GameObject.Find("dtxt_time").GetComponent<Text>().text = string.Format("{0}:{1}",minutes,secs);

        GameObject.Find("dtxt_wave").GetComponent<Text>().text = waves.ToString();
        uint totalKills = 0;
        for(int i = 0, length = tracker.EnemiesKilled.Length; i<length; i++) {
            totalKills += tracker.EnemiesKilled[i];
        }
        GameObject.Find("dtxt_killerword").GetComponent<Text>().text = WordManager.GetInstance().GetUnscrambled();
        // The EnemiesKilled indices map as 0 drone, 1 beast, 2 blob, 3 glitch and 4 spitter, so
        // the display order differs from the array order.
        GameObject.Find("dtxt_drone").GetComponent<Text>().text = tracker.EnemiesKilled[0].ToString();
        GameObject.Find("dtxt_beast").GetComponent<Text>().text = tracker.EnemiesKilled[1].ToString();
        GameObject.Find("dtxt_spitter").GetComponent<Text>().text = tracker.EnemiesKilled[4].ToString();
        GameObject.Find("dtxt_glitch").GetComponent<Text>().text = tracker.EnemiesKilled[3].ToString();
        GameObject.Find("dtxt_blob").GetComponent<Text>().text = tracker.EnemiesKilled[2].ToString();
        GameObject.Find("dtxt_killedtotal").GetComponent<Text>().text = totalKills.ToString();
        // The score is saved only when it beats the previous best, and it is compared after the
        // wave bonus is added.
        if(score > previous) {
            GameObject.Find("dtxt_newbest").GetComponent<Text>().text = "new best!";
            profile.SaveSurvivalScore(score);
        }

        GameObject.FindGameObjectWithTag("GameController").transform.position = GameConstants.OVERLAY_FAIL_POSITION;
        Camera.main.transform.position = GameConstants.CAMERA_FAIL_POSITION;
        GUIManager.GetInstance().ShowFail();
        GameObject failScreen = GameObject.Find("LevFail_game");
        if(failScreen) {
            Animator anim = failScreen.GetComponent<Animator>();
            anim.SetTrigger(GUIManager.GetInstance()._triggerFail);
        }

        ResetTimers();
        // The spawner is stopped and cleared only if one is assigned.
        if(spawnController) {
            spawnController.StopAll();
            spawnController.KillAllMoldies();
            moldieController.Clear();
        }
        ClearGameElements();
        WordManager.GetInstance().Reset();
        tracker.ResetTracker();
    }

    public override void InitLevel() {
        base.InitLevel();
        waves = 1;
        WeaponController.GetInstance().InitSpawns(PlayerProfile.GetInstance().MaxSpawnsSurvival);
        // The boss starts off; ExecutePhase turns it on for non-ADDS phases.
        boss.TurnOff();
    }

    /// <summary>
    /// Resets all moldie's by one wave.
    /// </summary>
    private void ResetPrefabs() {
        // Every object tagged "Moldie" whose type matches one of the five prefabs has its stats
        // restored; other types are left as they are.
        GameObject[] moldies = GameObject.FindGameObjectsWithTag("Moldie");
        foreach(GameObject go in moldies) {
            BaseEnemy enemy = go.GetComponent<BaseEnemy>();
            switch(enemy.type) {
                case MoldieType.DRONE:
                    Revert(enemy, dronePrefab.GetComponent<BaseEnemy>());
                    break;
                case MoldieType.BEAST:
                    Revert(enemy, beastPrefab.GetComponent<BaseEnemy>());
                    break;
                case MoldieType.SPITTER:
                    Revert(enemy, spitterPrefab.GetComponent<BaseEnemy>());
                    break;
                case MoldieType.TWIN:
                    Revert(enemy, twinPrefab.GetComponent<BaseEnemy>());
                    break;
                case MoldieType.BLOB:
                    Revert(enemy, blobPrefab.GetComponent<BaseEnemy>());
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Copies the combat stats and elite flag from the prefab's component, then calls SetScale.
    /// </summary>
    private void Revert(BaseEnemy enemy, BaseEnemy prefabEnemy) {
        enemy.hitPoints = prefabEnemy.hitPoints;
        enemy.minDamage = prefabEnemy.minDamage;
        enemy.maxDamage = prefabEnemy.maxDamage;
        enemy.maxSpeed = prefabEnemy.maxSpeed;
        enemy.attackSpeed = prefabEnemy.attackSpeed;
        enemy.thinkTime = prefabEnemy.thinkTime;
        enemy.elite = prefabEnemy.elite;
        enemy.specialAttackFrequency = prefabEnemy.specialAttackFrequency;
        enemy.specialModifier = prefabEnemy.specialModifier;
        enemy.SetScale();
    }
    
    protected override void PhaseComplete() {
        // Completing an ADDS phase restores stats and refills weapon spawns before the next phase.
        if(currentPhase.type == BossPhase.BossPhaseType.ADDS) {
            ResetPrefabs();
            WeaponController.GetInstance().InitSpawns(PlayerProfile.GetInstance().MaxSpawnsSurvival);
        }

        if(currentPhase.type != BossPhase.BossPhaseType.ADDS) {
            // SwapWord receives true only after an ADDS phase.
            fbController.SwapWord(false);
        } else {
            fbController.SwapWord(true);
        }
        ResetTimers();
        GUIManager.GetInstance().ResetLetterGrid();
        GUIManager.GetInstance().ClearLetterGrid();
        GUIManager.GetInstance().GetLetterGrid().ResetLetterPosition();
        GUIManager.GetInstance().LockGrid();
        // Only the index is advanced here; what runs next is left to PhaseShiftComplete.
        currentPhaseIndex++;

        WordManager.GetInstance().ClearUsed();
        GUIManager.GetInstance().Barrier.Reset();

        PhaseShiftComplete();
    }

    protected override void ExecutePhase(BossPhase phase) {
        if(phase.type == BossPhase.BossPhaseType.ADDS) {
            boss.TurnOff();
        } else if(phase.type != BossPhase.BossPhaseType.BRIDGE) {
            boss.TurnOn();
        }
        base.ExecutePhase(phase);
    }
}
