using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Deals words from the word list (Resources/Words.txt: one upper-case word and its difficulty
/// digit per line) onto the letter grid and judges guesses against the list.
/// </summary>
public class WordManager
{
	// a race to five words each always ends: nine sub-words of four letters or more
	private const int MIN_MATCHES = 9;

	private static WordManager instance;

	private List<string> words = new List<string>();
	private List<int> difficulties = new List<int>();
	private HashSet<string> lookup = new HashSet<string>();
	// list indices already dealt, and words no longer accepted as guesses
	private HashSet<int> used = new HashSet<int>();
	private HashSet<string> blocked = new HashSet<string>();
	private string currentWord = string.Empty;
	private string unscrambled = string.Empty;
	private int sequenceStep;

	public WordDifficulty Difficulty { get; set; }
	public WordScrambler.ScrambleDifficulty ScrambleDifficulty { get; set; }
	public int WordLength { get; set; }
	public GameLevel.LengthVariable WordSequenceType { get; set; }
	public int VariableLengthLimit { get; set; }

	private WordManager()
	{
		TextAsset asset = Resources.Load("Words") as TextAsset;
		foreach(string line in asset.text.Split('\n')) {
			string[] parts = line.Trim().Split(' ');
			if(parts.Length == 2) {
				words.Add(parts[0]);
				difficulties.Add(int.Parse(parts[1]));
				lookup.Add(parts[0]);
			}
		}
	}

	public static WordManager GetInstance()
	{
		if(instance == null) {
			instance = new WordManager();
		}
		return instance;
	}

	public string GetNewWord()
	{
		int index = PickWord(NextLength());
		used.Add(index);
		blocked.Clear();
		unscrambled = words[index];
		DiagnosticManager.GetInstance().AddWordEvent(Time.time, unscrambled);
		SetLetterGrid(WordScrambler.Scramble(unscrambled, ScrambleDifficulty));
		return currentWord;
	}

	public string GetCurrentWord()
	{
		return currentWord;
	}

	public string GetUnscrambled()
	{
		return unscrambled;
	}

	public void SetCurrentWord(string word)
	{
		currentWord = word;
		unscrambled = word;
	}

	public void SetLetterGrid(string letters)
	{
		currentWord = letters;
		GUIManager.GetInstance().GetLetterGrid().SetLetters(letters);
	}

	public void Reset()
	{
		ClearUsed();
	}

	public void ClearUsed()
	{
		used.Clear();
		blocked.Clear();
		sequenceStep = 0;
	}

	/// <summary>
	/// Stops a word being accepted as a guess (and dealt) until the next word is dealt or a reset.
	/// </summary>
	public void ForceUsed(string word)
	{
		blocked.Add(word);
		int index = words.IndexOf(word);
		if(index > -1) {
			used.Add(index);
		}
	}

	public bool IsWord(string word)
	{
		return lookup.Contains(word);
	}

	public bool IsBlocked(string word)
	{
		return blocked.Contains(word);
	}

	/// <summary>
	/// Deals a word of WordLength that holds enough other list words, and keeps it on the grid for
	/// the whole challenge.
	/// </summary>
	public ChallengeBundle GetChallengeWord(WordScrambler.ScrambleDifficulty difficulty)
	{
		// Words nearest the current difficulty are tried first, in random order.
		List<int> candidates = new List<int>();
		int[] order = new int[words.Count];
		for(int i = 0; i < words.Count; i++) {
			if(words[i].Length == WordLength && !used.Contains(i)) {
				candidates.Add(i);
				order[i] = Mathf.Abs(difficulties[i] - (int)Difficulty) * words.Count + Random.Range(0, words.Count);
			}
		}
		candidates.Sort((a, b) => order[a] != order[b] ? order[a].CompareTo(order[b]) : a.CompareTo(b));
		foreach(int index in candidates) {
			List<int> matches = SubWords(index);
			int longer = 0;
			foreach(int i in matches) {
				if(words[i].Length > 3) {
					longer++;
				}
			}
			if(longer >= MIN_MATCHES) {
				used.Add(index);
				blocked.Clear();
				unscrambled = words[index];
				SetLetterGrid(WordScrambler.Scramble(unscrambled, difficulty));
				return new ChallengeBundle { matches = matches.ToArray() };
			}
		}
		ClearLength(WordLength);
		return GetChallengeWord(difficulty);
	}

	public string GetSolutionFor(int index)
	{
		return words[index];
	}

	public string GetNPCWord(int length)
	{
		List<string> found = words.FindAll(w => w.Length == length);
		return found[Random.Range(0, found.Count)];
	}

	private int NextLength()
	{
		int low = Mathf.Min(WordLength, VariableLengthLimit);
		int high = Mathf.Max(WordLength, VariableLengthLimit);
		int range = high - low + 1;
		switch(WordSequenceType) {
			case GameLevel.LengthVariable.ASCENDING:
				return low + sequenceStep++ % range;
			case GameLevel.LengthVariable.DESCENDING:
				return high - sequenceStep++ % range;
			case GameLevel.LengthVariable.RANDOM:
				return Random.Range(low, high + 1);
			default:
				return WordLength;
		}
	}

	/// <summary>
	/// An unused word of the length, from the current difficulty or else the nearest one; once the
	/// length is used up its words are dealt again.
	/// </summary>
	private int PickWord(int length)
	{
		for(int distance = 0; distance < 4; distance++) {
			List<int> found = new List<int>();
			for(int i = 0; i < words.Count; i++) {
				if(words[i].Length == length && !used.Contains(i) && Mathf.Abs(difficulties[i] - (int)Difficulty) == distance) {
					found.Add(i);
				}
			}
			if(found.Count > 0) {
				return found[Random.Range(0, found.Count)];
			}
		}
		ClearLength(length);
		return PickWord(length);
	}

	private void ClearLength(int length)
	{
		used.RemoveWhere(i => words[i].Length == length);
	}

	/// <summary>
	/// Indices of the other list words (all of three letters or more) spelled from the word's letters.
	/// </summary>
	private List<int> SubWords(int index)
	{
		int[] letters = new int[26];
		foreach(char c in words[index]) {
			letters[c - 'A']++;
		}

		List<int> matches = new List<int>();
		for(int i = 0; i < words.Count; i++) {
			if(i != index && words[i].Length <= words[index].Length && SpelledFrom(words[i], letters)) {
				matches.Add(i);
			}
		}
		return matches;
	}

	private static bool SpelledFrom(string word, int[] letters)
	{
		int[] left = (int[])letters.Clone();
		foreach(char c in word) {
			if(--left[c - 'A'] < 0) {
				return false;
			}
		}
		return true;
	}
}
