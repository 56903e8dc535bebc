/*
 * Groups the word length, scramble difficulty and guess time for a word, and the constructor
 * replaces a guess time of 0 with 10. Values built by serialization or by the default constructor
 * skip that replacement.
 */
using UnityEngine;

[System.Serializable]
public struct WordSetting {
    public int timeToGuess; 
    public int wordLength;
    public WordScrambler.ScrambleDifficulty difficulty;

    public WordSetting(int wordLength, WordScrambler.ScrambleDifficulty difficulty, int timeToGuess) {
        this.wordLength = wordLength;
        this.difficulty = difficulty;
        this.timeToGuess = timeToGuess;
        if(this.timeToGuess == 0) {
            this.timeToGuess = 10;
        }
    }
}
