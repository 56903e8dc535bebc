/*
 * Runs a boss challenge in which a nine-letter word is revealed one tile per timer expiry while
 * the player works on a separate scrambled word. Awake sets the per-tile time from difficulty and
 * disables the component so Update stays idle until StartPhase. Each reveal moves the boss
 * tentacles. Once every letter is revealed, the tentacles make a final move, and when the boss
 * reports TentaclesInPosition the challenge fails. A weapon event with a prefab name stops the
 * timer and completes the phase instead.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class WOPRChallenge : BossChallenge{
    public GameObject woprContainer;
    public WordSetting wordSetting;
    public Animator[] tileAnimators; 
    public Animator[] solveAnimators; 
    public Text[] tiles;
    public Image[] tileBackground;

    protected string currentWord;
    protected int currentIndex;

    private float targetPosition;
    private bool levelFailed;

    protected override void Awake() {
        // Registers this challenge as the boss callback that later receives TentaclesInPosition.
        boss.CreepScale = 10f;
        boss.SetCallback(this);
        PlayerProfile profile = PlayerProfile.GetInstance();
        // Difficulty 0 gives 6, difficulty 2 gives 4, and every other value gives 5.
        if(profile.Difficulty == 0) {
            challengeTime = 6;
        } else if(profile.Difficulty == 2) {
            challengeTime = 4;
        } else {
            challengeTime = 5;
        }

        for(int i = 0; i < tileBackground.Length; i++) {
            tileBackground[i].gameObject.SetActive(false);
        }
        woprContainer.SetActive(false);
        base.Awake();
        this.enabled = false;
    }

    public override void StartPhase() {
        this.enabled = true;
        boss.CreepScale = 10f;
        levelFailed = false;
        SetRequireAllLetters(true);
        woprContainer.SetActive(true);

        // set some random cycling
        foreach(Animator animator in tileAnimators) {
            // Random offsets in the range 0–1.1 make the tiles cycle out of step with each other.
            float value = Random.Range(0f, 1.1f);
            animator.SetFloat(GUIManager.GetInstance()._floatWOPRCycle, value);
            animator.SetTrigger(GUIManager.GetInstance()._triggerCycle);
        }

        // specific challenge words for this level
        WordManager wm = WordManager.GetInstance();
        // The tile word is taken before the scramble settings are applied; the player's word comes
        // from GetNewWord, which uses wordSetting.
        currentWord = wm.GetNPCWord(9);
        wm.Difficulty = PlayerProfile.GetInstance().GetWordDifficulty();
        // Clamped to 0–3; for example, a difficulty of 1 with an adjustment of -2 gives -1, which
        // becomes 0.
        short adjustment = (short) ((int)wordSetting.difficulty +  GameController.scrambleAdjustment);
        if(adjustment > 3) {
            adjustment = 3;
        } else if(adjustment < 0) {
            adjustment = 0;
        }
        wm.ScrambleDifficulty = (WordScrambler.ScrambleDifficulty)adjustment;
        wm.WordLength = wordSetting.wordLength;
        wm.GetNewWord();
        currentIndex = 0;

        // now start bossing
        challengeTimer.StartTimer();
    }

    void Update() {
        if(challengeTimer.HasStarted()) {
            if(challengeTimer.Update()) {
                SolveTile();
                challengeTimer.StopTimer();
                // After the last letter is revealed the timer is not restarted, and failure waits
                // for the tentacle callback.
                if(currentIndex >= currentWord.Length) {
                    boss.MoveTentaclesFixed(this);
                    levelFailed = true;
                    this.enabled = false;
                } else {
                    challengeTimer.StartTimer();
                }
            }
        }
    }

    public override void TentaclesInPosition() {
        // Tentacle moves made during normal reveals reach this method with levelFailed false and
        // are ignored.
        if(levelFailed) {
            ChallengeFailed();
        }
    }

    protected override void PhaseComplete() {
        ResetChallenge();
        ResetGUI();
        base.PhaseComplete();
    }

    protected override void ChallengeFailed() {
        ResetGUI();
        base.ChallengeFailed();
    }

    public override void ResetGUI() {
        for(int i = 0; i < tileBackground.Length; i++) {
            tileBackground[i].gameObject.SetActive(false);
        }
        for(int i = 0; i < tileAnimators.Length; i++) {
            tileAnimators[i].gameObject.SetActive(true);
        }

        woprContainer.SetActive(false);
        currentIndex = 0;
    }

    private void SolveTile() {
        // Reveals stop after index 8, so at most nine tiles are solved.
        if(currentIndex > 8) {
            return;
        }
        boss.SolveFX();
        tileAnimators[currentIndex].gameObject.SetActive(false);
        tileBackground[currentIndex].gameObject.SetActive(true);
        string letter = currentWord.Substring(currentIndex, 1);
        solveAnimators[currentIndex].SetTrigger(GUIManager.GetInstance()._triggerSolve);
        tiles[currentIndex].text = letter;

        currentIndex++;
        // The first reveal starts the tentacles, and each later reveal moves them one step.
        if(currentIndex == 1) {
            boss.MoveTentaclesStart(this);
        } else {
            boss.MoveTentaclesFixed(this);
        }
    }

    public override void ExecuteWeaponEvent(WeaponClickAction action) {
        // A weapon event without a prefab name is ignored.
        if(!string.IsNullOrEmpty(action.weaponPrefab)) {
            challengeTimer.StopTimer();
            PhaseComplete();
        }
    }
}
