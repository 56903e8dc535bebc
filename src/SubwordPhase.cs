/*
 * Runs a timed challenge in which the player enters a set number of words of at least
 * minWordLength letters. Awake caps the count at five, binds one ChaoWord text per word, and
 * adjusts the time limit for difficulty. StartPhase configures WordManager and the touch grid and
 * starts the timer. Each weapon event writes the next word into a slot, and filling every slot
 * completes the phase. FixedUpdate updates the countdown and dispatches GAME_OVER when the timer
 * reports expiry.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Subword phase requires players to burst out a certain number of small words that must
/// be completed in a limited amount of time.  Scores are based on the length of each
/// word completed.
/// </summary>
public class SubwordPhase : GameLevelChallenge {
    public int minWordLength;
    public float shotClock;
    public int numberOfWords;
    public WordScrambler.ScrambleDifficulty difficulty;

    public int wordLength = 9;

    private int currentPlayerIndex;
    private GUIText[] chaoWords;

    private float targetPosition;

    protected override void Awake() {
        // Only ChaoWord1 to ChaoWord5 are looked up, so more words than that are clamped.
        if(numberOfWords > 5) {
            numberOfWords = 5;
        }
        chaoWords = new GUIText[numberOfWords];
        for(int i = 1; i <= numberOfWords; i++) {
            chaoWords[i-1] = GameObject.Find("ChaoWord"+i).GetComponent<GUIText>();
        }
        // Difficulty 0 adds 5 seconds and difficulty 2 subtracts 5. For example, shotClock 30
        // becomes 35 or 25; the result is assigned before base.Awake() runs.
        float total = shotClock;
        PlayerProfile profile = PlayerProfile.GetInstance();
        if(profile.Difficulty == 0) {
            total += 5;
        } else if(profile.Difficulty == 2) {
            total -= 5;
        }
        challengeTime = total;
        base.Awake();
    }

    public override void StartPhase() {
        SetRequireAllLetters(false);

        WordManager manager = WordManager.GetInstance();
        manager.Difficulty = PlayerProfile.GetInstance().GetWordDifficulty();
        manager.WordLength = wordLength;

        // Adds the global adjustment and clamps the result to 0–3. For example, difficulty 2 with
        // an adjustment of 2 gives 4, which becomes 3. GetChallengeWord still receives the
        // unadjusted difficulty.
        short adjustment = (short) ((int)difficulty + GameController.scrambleAdjustment);
        if(adjustment > 3) {
            adjustment = 3;
        } else if(adjustment < 0) {
            adjustment = 0;
        }
        manager.ScrambleDifficulty = (WordScrambler.ScrambleDifficulty)adjustment;
        manager.GetChallengeWord(difficulty);
        touchGrid.minLength = minWordLength;
        currentPlayerIndex = 0;
        challengeTimer.StartTimer();
        // Letter tracking on the weapon is switched off for this phase; ResetGUI switches it back
        // on.
        GameObject.FindGameObjectWithTag("weaponStrength").GetComponent<WeaponClickAction>().trackLetters = false;
    }

    public override void ResetGUI() {
        for(int i = 1; i <= numberOfWords; i++) {
            chaoWords[i-1].text = string.Empty;
        }
        GameObject.FindGameObjectWithTag("weaponStrength").GetComponent<WeaponClickAction>().trackLetters = true;
        base.ResetGUI();
    }

    protected override void PhaseComplete() {
        // Sets -1 on the grid before the challenge and GUI are reset.
        touchGrid.minLength = -1;
        ResetChallenge();
        ResetGUI();
        base.PhaseComplete();
    }

    public override void ExecuteWeaponEvent(WeaponClickAction action) {
        string word = action.currentWord;
        chaoWords[currentPlayerIndex].text = word;
        currentPlayerIndex++;
        // The phase completes once every slot holds a word.
        if(currentPlayerIndex == numberOfWords) {
            PhaseComplete();
        }
    }

    public override int WordsRemaining() {
        return numberOfWords - currentPlayerIndex;
    }

    void FixedUpdate() {
        if(challengeTimer.HasStarted()) {
            UpdateDisplay(challengeTimer.GetCurrent());
            // A true result from challengeTimer.Update() ends the run through ChallengeFailed.
            if(challengeTimer.Update()) {
                ChallengeFailed();
            }
        }
    }

    protected override void ChallengeFailed() {
        GameEvent gameEvent = new GameEvent(MoldicideEvent.GAME_OVER);
        GameEventManager.DispatchEvent(gameEvent);
        ResetChallenge();
    }
}
