/*
 * Runs a level as an ordered sequence of BossPhase objects. InitLevel points the level at the
 * first phase, and StartLevel starts it. A phase ends either through a PHASE_COMPLETE game event
 * or when all moldies are cleared; PhaseComplete then advances currentPhaseIndex and starts the
 * next phase. After the last phase, the LevelComplete coroutine fills in the success screen,
 * applies bonuses and badges, and saves the level record. The GameOver coroutine fills in the fail
 * screen from the phase that was in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Phase levels are used for a standard level as well as any boss battle.  A phase level has
/// an internal phase controller (BossPhase variables), that handle the controlling of each phase
/// in the specified order.
/// </summary>
public class PhasedLevel : GameLevel {
    /// <summary>
    /// Plays successClip or failClip, but only while AudioDirector.Instance.sfxOn is true.
    /// </summary>
    public AudioSource sfxPlayer;
    public AudioClip successClip;
    public AudioClip failClip;
    /// <summary>
    /// Phases run in array order; currentPhase always holds phases[currentPhaseIndex] once
    /// InitLevel or ActivateLevel has run.
    /// </summary>
    public BossPhase[] phases;
    public BossPhase currentPhase;

    private Animator lightAnimator;
    private int currentPhaseIndex;
    /// <summary>
    /// False only before the first InitLevel, so the first initialisation leaves the phases
    /// untouched and every later one calls ResetPhase on each of them.
    /// </summary>
    private bool retry = false;

    protected override void Awake() {
        base.Awake();
        // GameObject.Find looks up by name, so a scene without this object fails here with a null
        // reference.
        lightAnimator = GameObject.Find("ani_vendingmachine_lights").GetComponent<Animator>();
    }

    public override void InitLevel() {
        base.InitLevel();
        currentPhaseIndex = 0;
        if(retry) {
            foreach(BossPhase phase in phases) {
                phase.ResetPhase();
            }
        }
        // An empty phases array throws IndexOutOfRangeException here.
        currentPhase = phases[currentPhaseIndex];
        gameOverTriggered = false;
        retry = true;
    }

    protected override IEnumerator LevelComplete(LevelRecord.LevelType type) {
        GameEventManager.DispatchEvent(new GameEvent(MoldicideEvent.LEVEL_COMPLETE, 0, 0, null));
        // sound and music
        if(AudioDirector.Instance.sfxOn) {
            sfxPlayer.clip = successClip;
            sfxPlayer.Play();
        }
        AudioDirector.Instance.SetTrackLevelSuccess();

        // level is complete, hide and lock the letter grid
        GUIManager.GetInstance().LevelComplete(1);
        GUIManager.GetInstance().HideLetterGrid();
        GUIManager.GetInstance().LockGrid();
        
        // calculate time taken
        timeTaken = Time.time - startTime;
        yield return new WaitForSeconds(2.5f);
        GUIManager.GetInstance().FadeOut();
        GUIManager.GetInstance().ShowSuccess();
        WordManager.GetInstance().Reset();
        ResetTimers();

        PlayerProfile profile = PlayerProfile.GetInstance();
        Score tracker = GUIManager.GetInstance().Score;
        // Holds the raw score before bonuses; the static Score.score is cleared further down, once
        // the record has been saved.
        int baseScore = Score.score;
        yield return new WaitForSeconds(1f);
        Animator anim = GameObject.Find("LevSuc_game").GetComponent<Animator>();

        GameObject.Find("dtxt_dictionarybonus").GetComponent<Text>().text = tracker.NumWords.ToString();
        GameObject.Find("dtxt_score").GetComponent<Text>().text = baseScore.ToString();
        GameObject.Find("dtxt_chain").GetComponent<Text>().text = tracker.LongestChain.ToString();
        GameObject.Find("dtxt_corrections").GetComponent<Text>().text = tracker.Corrections.ToString();
        GameObject.Find("dtxt_ernesto").GetComponent<Text>().text = TextManager.GetInstance().GetErnestoWord();
        GameObject.Find("dtxt_protip").GetComponent<Text>().text = TextManager.GetInstance().GetSuccessTip();
        tracker.TimeTaken = timeTaken;
        // The "#" format prints an empty string for zero, hence the fallbacks. For example, 125 s
        // gives minutes "2" and seconds 5 → "5" → "05", displayed as "2:05", and 40 s gives
        // "0:40".
        string minutes = Mathf.Floor(tracker.TimeTaken / 60).ToString("#");
        if(minutes.Length == 0) {
            minutes = "0";
        }
        string secs = Mathf.Floor(tracker.TimeTaken % 60).ToString("##");
        if(secs.Length == 1) {
            secs = "0" + secs;
        } else if(secs.Length == 0) {
            secs = "00";
        }
        GameObject.Find("dtxt_time").GetComponent<Text>().text = string.Format("{0}:{1}", minutes, secs);

        // The bonuses returned by ApplyBonuses are added before the badges are chosen and before
        // the score is compared with the previous best.
        int bonuses = ApplyBonuses(tracker, baseScore);
        baseScore += bonuses;
        // Badges are 3 for zero corrections at difficulty 3, 2 for difficulty 3 with corrections,
        // 1 for zero corrections at another difficulty, and 0 otherwise. The insane bonus text
        // appears only at difficulty 3; otherwise its object is deactivated.
        int badges = 0;
        if(tracker.Corrections == 0 && profile.Difficulty == 3) {
            GameObject.Find("dtxt_flawless").GetComponent<Text>().text = "flawless!";
            GameObject.Find("dtxt_insanebonus").GetComponent<Text>().text = "1000";
            badges = 3;
        } else if(profile.Difficulty == 3) {
            GameObject.Find("dtxt_flawless").GetComponent<Text>().text = "insane!";
            GameObject.Find("dtxt_insanebonus").GetComponent<Text>().text = "1000";
            badges = 2;
        } else if(tracker.Corrections == 0) {
            GameObject.Find("dtxt_flawless").GetComponent<Text>().text = "flawless!";
            GameObject.Find("dtxt_insanebonus").SetActive(false);
            badges = 1;
        } else {
            GameObject.Find("dtxt_insanebonus").SetActive(false);
        }
        // Overwrites the raw score written earlier with the total that includes bonuses.
        GameObject.Find("dtxt_score").GetComponent<Text>().text = baseScore.ToString();
        LevelRecord previousBest = profile.GetPreviousBest();
        // A previous best of 0 counts as no previous record, so the best-score block stays hidden.
        if(previousBest.score > 0) {
            GameObject.Find("dtxt_bestscore").GetComponent<CanvasGroup>().alpha = 1;
            GameObject.Find("dtxt_bestscore").GetComponent<Text>().text = previousBest.score.ToString();
            if(previousBest.corrections % 2 > 0) {
                GameObject.Find("txt_previousflawless").GetComponent<Text>().text = "flawless";
            }
        }
        if(baseScore > previousBest.score) {
            GameObject.Find("dtxt_newbest").GetComponent<Text>().text = "new best!"; 
        }
        // Level 1 always saves a score of 0, though the screen still shows the real total.
        if(level == 1) {
            baseScore = 0;
        }
        profile.SaveLevelRecord(type, level, baseScore, badges);
        profile.Save();

        // Clears the static running score so the next level starts from zero.
        Score.score = 0;
        GameObject.Find("dtxt_level").GetComponent<Text>().text = "LEVEL " + level;
        // The overlay and camera move to the success positions before the success animation is
        // triggered.
        GameObject.FindGameObjectWithTag("GameController").transform.position = GameConstants.OVERLAY_SUCCESS_POSITION;
        Camera.main.transform.position = GameConstants.CAMERA_SUCCESS_POSITION;
        anim.SetTrigger(GUIManager.GetInstance()._triggerSuccess);
        // Undoes the hide and lock applied at the start of this coroutine.
        GUIManager.GetInstance().ShowLetterGrid();
        GUIManager.GetInstance().UnLockGrid();
    }

    public override void StartLevel() {
        base.StartLevel();
        GUIManager.GetInstance().GetLetterGrid().phasedLevel = true;
        ExecutePhase(currentPhase);
        // Track indices handed to the audio director, alternating two tracks in pairs.
        int[] playlist = new int[] { 0, 0, 1, 1, 0, 0, 1, 1 };
        AudioDirector.Instance.StartPlayList(playlist);
    }

    public override void ActivateLevel() {
        // Re-reads the current phase without resetting the index, unlike InitLevel.
        currentPhase = phases[currentPhaseIndex];
    }

    /// <summary>
    /// Executes a specific phase
    /// </summary>
    /// <param name='phase'>Phase object</param>
    protected void ExecutePhase(BossPhase phase) {
        // Each phase starts with the grid unlocked; PhaseComplete locks it again.
        GUIManager.GetInstance().UnLockGrid(false);
        // ADDS hides the remaining-words count, other non-BRIDGE types show it, and BRIDGE keeps
        // whatever the previous phase set.
        switch(phase.type) {
            case BossPhase.BossPhaseType.ADDS:
                GUIManager.GetInstance().Score.showRemaining = false;
                break;
            case BossPhase.BossPhaseType.BRIDGE:
                break;
            default:
                GUIManager.GetInstance().Score.showRemaining = true;
                break;
        }
        phase.StartPhase();

        // don't start timers for narration phase
        if(phase.type != BossPhase.BossPhaseType.BRIDGE) {
            StartTimers();
        }
    }

    /// <summary>
    /// Completes the phase.
    /// </summary>
    protected virtual void PhaseComplete() {
        // The light cycle runs for every phase type except BRIDGE.
        if(currentPhase.type != BossPhase.BossPhaseType.BRIDGE) {
            lightAnimator.SetTrigger(GUIManager.GetInstance()._triggerCycle);
        }
        ResetTimers();
        GUIManager.GetInstance().ResetLetterGrid();
        GUIManager.GetInstance().ClearLetterGrid();
        GUIManager.GetInstance().HideTrigger();
        GUIManager.GetInstance().GetLetterGrid().ResetLetterPosition();
        GUIManager.GetInstance().LockGrid();
        currentPhaseIndex++;
        // Completion means the index has moved past the last element. With 4 phases, finishing the
        // fourth makes the index 4, 4 > 3 is true, and the level completes.
        bool complete = currentPhaseIndex > phases.Length - 1;
        if(complete) {
            LevelComplete();
        } else {
            currentPhase = phases[currentPhaseIndex];
            ExecutePhase(currentPhase);
        }
    }

    /// <summary>
    /// Complete this level successfully
    /// </summary>
    protected override void LevelComplete() {
        // Records the result as a STANDARD level type.
        StartCoroutine(LevelComplete(LevelRecord.LevelType.STANDARD));
    }

    /// <summary>
    /// Override to fire off when all moldies have died
    /// </summary>
    protected override void MoldiesCleared() {
        // The weapons are cleared and the next phase is started before moldieController.Clear()
        // runs.
        GUIManager.GetInstance().ShowMoldieCounter(false);
        ClearWeapons();
        PhaseComplete();
        moldieController.Clear();
    }

    public override void ExecuteGameEvent(GameEvent gameEvent) {
        // Phases such as narration end themselves by dispatching PHASE_COMPLETE; all other events
        // go to the base class.
        if(gameEvent.GetName() == MoldicideEvent.PHASE_COMPLETE) {
            PhaseComplete();
        } else {
            base.ExecuteGameEvent(gameEvent);
        }
    }

    public override int GetWordsRemaining() {
        return currentPhase.WordsRemaining();
    }

    /// <summary>
    /// Resets any GUI elements that need resetting
    /// </summary>
    protected override void ResetGUI() {
        currentPhase.ResetGUI();
    }

    /// <summary>
    /// Executes any GUI events for the given phase
    /// </summary>
    protected override void ExecuteGUIEvent(GameEvent gameEvent) {
        // Only WEAPON_SPAWN events are forwarded to the current phase; every other GUI event is
        // ignored.
        if(gameEvent.GetName() == MoldicideEvent.WEAPON_SPAWN) {
            currentPhase.ExecuteWeaponEvent((WeaponClickAction)gameEvent.GetAction());
        }
    }

    protected override IEnumerator GameOver(BaseEnemy killer) {
        // game over default
        if(AudioDirector.Instance.sfxOn) {
            sfxPlayer.clip = failClip;
            sfxPlayer.Play();
        }
        AudioDirector.Instance.SetTrackGameOver();

        ParticleSystem explode = GameObject.Find("ps_vendingmachine_fire").GetComponent<ParticleSystem>();
        explode.Play();
        GUIManager.GetInstance().LevelComplete(2);
        // Marks the game controller as done before the fail screen is prepared.
        GameController.GetInstance().SetDone();
        GUIManager.GetInstance().HideLetterGrid();
        GUIManager.GetInstance().LockGrid();

        // give some time for animations to wrap up
        yield return new WaitForSeconds(1.75f);
        GUIManager.GetInstance().FadeOut();
        yield return new WaitForSeconds(1f);

        // reset
        ResetGUI();

        GUIManager.GetInstance().ShowFail();
        GameObject.Find("dtxt_killerword").GetComponent<Text>().text = WordManager.GetInstance().GetUnscrambled();
        GameObject.Find("dtxt_level_fail").GetComponent<Text>().text = "LEVEL " + level;
        GameObject.Find("dtxt_protip_fail").GetComponent<Text>().text = TextManager.GetInstance().GetFailTip();
        // Integer division pairs the phases. For example, with currentPhaseIndex 5 and 8 phases,
        // (5-1)/2 = 2 is shown as "2/4".
        int challengesComplete = (currentPhaseIndex-1)/2;
        GameObject.Find("dtxt_moldies").GetComponent<Text>().text = string.Format("{0}/{1}", challengesComplete, phases.Length/2);
        GameObject.Find("dtxt_words").GetComponent<Text>().text = currentPhase.WordsRemaining().ToString();
        // timeTaken is not recalculated in this method, so the displayed time is whatever value it
        // last held.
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
        GameObject.Find("dtxt_time_fail").GetComponent<Text>().text = string.Format("{0}:{1}", minutes, secs);

        // The killer word was read earlier, before WordManager.Reset() runs here.
        ResetTimers();
        WordManager.GetInstance().Reset();

        GameObject.FindGameObjectWithTag("GameController").transform.position = GameConstants.OVERLAY_FAIL_POSITION;
        Camera.main.transform.position = GameConstants.CAMERA_FAIL_POSITION;
        Animator anim = GameObject.Find("LevFail_game").GetComponent<Animator>();
        anim.SetTrigger(GUIManager.GetInstance()._triggerFail);
    }
}
