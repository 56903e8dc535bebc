using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The nine letter tiles (the selection row, left to right) and the word area the player spells
/// into; every change to the word area re-checks the guess and updates the weapon button.
/// </summary>
public class LetterGrid : MonoBehaviour
{
	private const float INTERFERENCE_TIME = 3f;

	// drop positions in the word area, left to right
	public Transform[] wordSlots;
	public float tileSpacing;
	public int minLength = -1;
	// every letter on the grid must be used
	public bool bossLevel;
	public bool phasedLevel;

	private LetterTile[] tiles;
	// the tiles in the word area, in slot order
	private List<LetterTile> word = new List<LetterTile>();

	void Awake()
	{
		tiles = GetComponentsInChildren<LetterTile>();
		System.Array.Sort(tiles, (a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
		// blank until a word is dealt
		foreach(LetterTile tile in tiles) {
			tile.currentLetter = string.Empty;
		}
	}

	public LetterTile[] GetTiles()
	{
		return tiles;
	}

	/// <summary>
	/// Centres the letters on the row (4 letters take tiles 2..5) and blanks the other tiles.
	/// </summary>
	public void SetLetters(string letters)
	{
		word.Clear();
		int start = (tiles.Length - letters.Length) / 2;
		for(int i = 0; i < tiles.Length; i++) {
			LetterTile tile = tiles[i];
			bool hasLetter = i >= start && i < start + letters.Length;
			tile.currentLetter = hasLetter ? letters.Substring(i - start, 1) : string.Empty;
			tile.display.text = tile.currentLetter;
			tile.used = false;
			tile.disabled = false;
			tile.ticked.enabled = false;
			tile.Reset();
			if(!hasLetter) {
				tile.background.sprite = null;
			}
		}
	}

	public string GetGuess()
	{
		string guess = string.Empty;
		foreach(LetterTile tile in word) {
			guess += tile.currentLetter;
		}
		return guess;
	}

	public void AddLetter(LetterTile tile, bool animate)
	{
		word.Add(tile);
		PlaceInWord(tile, word.Count - 1, animate);
		CheckGuess();
	}

	public void RemoveLetter(LetterTile tile)
	{
		word.Remove(tile);
		for(int i = 0; i < word.Count; i++) {
			if(word[i].dropZoneId != i) {
				PlaceInWord(word[i], i, true);
			}
		}
		CheckGuess();
	}

	public bool Contains(LetterTile tile)
	{
		return word.Contains(tile);
	}

	public bool InSelectionZone(Vector3 point)
	{
		return Mathf.Abs(point.y - tiles[0].SelectionOrigin.y) < Mathf.Abs(point.y - wordSlots[0].position.y);
	}

	/// <summary>
	/// A tile dragged over another word slot takes that slot and the tiles between shift along.
	/// The dragged tile only gets its new target; it snaps there when released.
	/// </summary>
	public void HitOccupiedZone(LetterTile dragged)
	{
		Vector3 point = dragged.transform.position;
		for(int slot = 0; slot < word.Count; slot++) {
			Vector3 slotPosition = wordSlots[slot].position;
			if(slot != dragged.dropZoneId && Mathf.Abs(point.x - slotPosition.x) < tileSpacing / 2 && Mathf.Abs(point.y - slotPosition.y) < tileSpacing) {
				word.Remove(dragged);
				word.Insert(slot, dragged);
				for(int i = 0; i < word.Count; i++) {
					if(word[i].dropZoneId != i) {
						PlaceInWord(word[i], i, word[i] != dragged);
					}
				}
				CheckGuess();
				return;
			}
		}
	}

	public void CheckGuess()
	{
		string guess = GetGuess();
		WordManager wordManager = WordManager.GetInstance();
		bool valid = guess.Length >= 3 && guess.Length >= minLength
			&& (!bossLevel || guess.Length == LetteredTiles().Length)
			&& wordManager.IsWord(guess) && !wordManager.IsBlocked(guess);

		WeaponClickAction button = GUIManager.GetInstance().GetWeaponButton();
		if(valid) {
			button.SetWord(guess);
		} else {
			button.Clear();
		}
	}

	/// <summary>
	/// Moves every tile's selection origin half a tile right, which centres an even-length word.
	/// </summary>
	public void ShiftLetters()
	{
		foreach(LetterTile tile in tiles) {
			tile.SelectionOrigin = tile.SelectionOrigin + new Vector2(tileSpacing / 2, 0);
			tile.transform.position = tile.SelectionOrigin;
		}
	}

	public void ResetLetterPosition()
	{
		foreach(LetterTile tile in tiles) {
			tile.ResetPosition();
		}
	}

	public void LockTiles()
	{
		foreach(LetterTile tile in tiles) {
			tile.disabled = true;
		}
	}

	/// <summary>
	/// Sends every word tile back to the selection row, ticked as used when markUsed is set.
	/// </summary>
	public void ResetTiles(bool markUsed)
	{
		foreach(LetterTile tile in word) {
			if(markUsed) {
				tile.used = true;
			}
			tile.Reset();
		}
		word.Clear();
		CheckGuess();
	}

	public void RemoveRandomTile()
	{
		LetterTile[] found = System.Array.FindAll(LetteredTiles(), t => !word.Contains(t));
		if(found.Length == 0) {
			return;
		}
		LetterTile tile = found[Random.Range(0, found.Length)];
		tile.currentLetter = string.Empty;
		tile.display.text = string.Empty;
		tile.background.sprite = null;
		tile.ticked.enabled = false;
		CheckGuess();
	}

	/// <summary>
	/// Disables the index-th (wrapping) lettered, enabled tile of the selection row; null when
	/// there is none. The tile re-enables itself when its timer runs out.
	/// </summary>
	public LetterTile DisableLetter(int index, float duration)
	{
		LetterTile[] found = System.Array.FindAll(LetteredTiles(), t => t.touchState == TileTouchState.INSELECTION && !t.disabled);
		if(found.Length == 0) {
			return null;
		}
		LetterTile tile = found[index % found.Length];
		tile.Disable(0, duration);
		return tile;
	}

	public void TriggerInterference()
	{
		LetterTile[] found = System.Array.FindAll(LetteredTiles(), t => !t.disabled);
		if(found.Length > 0) {
			StartCoroutine(Interfere(found[Random.Range(0, found.Length)]));
		}
	}

	/// <summary>
	/// Sends the word tiles back and deals the grid's letters out again in a new order.
	/// </summary>
	public void ScrambleWord()
	{
		ResetTiles(false);
		LetterTile[] found = LetteredTiles();
		string letters = string.Empty;
		foreach(LetterTile tile in found) {
			letters += tile.currentLetter;
		}
		letters = WordScrambler.Scramble(letters, WordScrambler.ScrambleDifficulty.HARD);
		for(int i = 0; i < found.Length; i++) {
			found[i].currentLetter = letters.Substring(i, 1);
			found[i].display.text = found[i].currentLetter;
		}
	}

	private IEnumerator Interfere(LetterTile tile)
	{
		tile.TwinInterference(INTERFERENCE_TIME);
		tile.disabled = true;
		yield return new WaitForSeconds(INTERFERENCE_TIME);
		tile.disabled = false;
	}

	private LetterTile[] LetteredTiles()
	{
		return System.Array.FindAll(tiles, t => t.currentLetter.Length > 0);
	}

	private void PlaceInWord(LetterTile tile, int slot, bool animate)
	{
		tile.dropZoneId = slot;
		tile.snapTo = wordSlots[slot].position;
		if(animate) {
			tile.animating = true;
		} else {
			tile.transform.position = tile.snapTo;
		}
	}
}
