using UnityEngine;

/// <summary>
/// Reorders the letters of a word; the harder the setting, the less of the word stays in place.
/// </summary>
public class WordScrambler
{
	public enum ScrambleDifficulty
	{
		EASY,
		MEDIUM,
		HARD,
		INSANE
	}

	private const int INSANE_TRIES = 50;

	public static string Scramble(string word, ScrambleDifficulty difficulty)
	{
		// A word of one repeated letter has no other order.
		if(SingleLetter(word)) {
			return word;
		}

		switch(difficulty) {
			case ScrambleDifficulty.EASY:
				return SwapPair(word);
			case ScrambleDifficulty.MEDIUM:
				return Shuffle(word, SingleLetter(word.Substring(1)) ? 0 : 1);
			case ScrambleDifficulty.HARD:
				return Shuffle(word, 0);
			default:
				// Keeps the shuffle with the fewest letters left in place; most words reach none.
				string best = Shuffle(word, 0);
				for(int i = 0; i < INSANE_TRIES && InPlace(best, word) > 0; i++) {
					string next = Shuffle(word, 0);
					if(InPlace(next, word) < InPlace(best, word)) {
						best = next;
					}
				}
				return best;
		}
	}

	private static bool SingleLetter(string word)
	{
		return word.Length < 2 || word.Trim(word[0]).Length == 0;
	}

	private static string SwapPair(string word)
	{
		char[] letters = word.ToCharArray();
		int first = Random.Range(0, letters.Length);
		int second;
		do {
			second = Random.Range(0, letters.Length);
		} while(letters[second] == letters[first]);

		letters[second] = letters[first];
		letters[first] = word[second];
		return new string(letters);
	}

	/// <summary>
	/// Shuffles the letters from index start on, retrying until the result differs from the word.
	/// </summary>
	private static string Shuffle(string word, int start)
	{
		string result = word;
		while(result == word) {
			char[] letters = word.ToCharArray();
			for(int i = letters.Length - 1; i > start; i--) {
				int j = Random.Range(start, i + 1);
				char c = letters[i];
				letters[i] = letters[j];
				letters[j] = c;
			}
			result = new string(letters);
		}
		return result;
	}

	private static int InPlace(string scrambled, string word)
	{
		int count = 0;
		for(int i = 0; i < word.Length; i++) {
			if(scrambled[i] == word[i]) {
				count++;
			}
		}
		return count;
	}
}
