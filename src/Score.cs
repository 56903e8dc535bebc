/*
 * Tallies the level's score from two event streams: WEAPON_SPAWN adds points per letter and
 * lengthens the chain, GUESS_CORRECTION counts a correction and ends the chain, and CONFIRM_KILL
 * adds points by enemy type. Each score change is pushed to GUIManager; the handlers are attached
 * in Awake and detached in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Keeps the level's score and the play record the results screens show.
/// </summary>
public class Score : MonoBehaviour
{
	private const int POINTS_PER_LETTER = 10;
	private const int POINTS_PER_KILL = 5;

	/// <summary>
	/// Static, so the total outlives this component, and ResetTracker leaves it alone.
	/// </summary>
	public static int score;

	public bool showRemaining;
	// kills by (int)MoldieType
	public uint[] EnemiesKilled = new uint[5];

	private int chain;

	public int NumWords { get; private set; }
	public int LongestChain { get; private set; }
	public int Corrections { get; private set; }
	public float TimeTaken { get; set; }

	void Awake()
	{
		GUIEventManager.OnClicked += ExecuteGUIEvent;
		GameEventManager.OnEvent += ExecuteGameEvent;
	}

	void OnDestroy()
	{
		GUIEventManager.OnClicked -= ExecuteGUIEvent;
		GameEventManager.OnEvent -= ExecuteGameEvent;
	}

	public void ResetTracker()
	{
		NumWords = 0;
		LongestChain = 0;
		Corrections = 0;
		TimeTaken = 0;
		chain = 0;
		EnemiesKilled = new uint[5];
	}

	private void ExecuteGUIEvent(GameEvent gameEvent)
	{
		if(gameEvent.GetName() == MoldicideEvent.WEAPON_SPAWN) {
			// a chain is the run of words fired without a correction
			NumWords++;
			chain++;
			LongestChain = Mathf.Max(LongestChain, chain);
			// Five letters add 10 * 5 = 50; the action must be the firing WeaponClickAction.
			score += POINTS_PER_LETTER * ((WeaponClickAction)gameEvent.GetAction()).currentWord.Length;
			GUIManager.GetInstance().UpdateScore(score);
		} else if(gameEvent.GetName() == MoldicideEvent.GUESS_CORRECTION) {
			Corrections++;
			chain = 0;
		}
	}

	private void ExecuteGameEvent(GameEvent gameEvent)
	{
		if(gameEvent.GetName() == MoldicideEvent.CONFIRM_KILL) {
			int type = gameEvent.GetValue();
			EnemiesKilled[type]++;
			// A DRONE (0) adds 5 * 1 = 5, and a BEAST (1) adds 10.
			score += POINTS_PER_KILL * (type + 1);
			GUIManager.GetInstance().UpdateScore(score);
		}
	}
}
