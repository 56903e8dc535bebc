using UnityEngine;

public class FoamBombController : MonoBehaviour {

	public float damage = 50f;
	public ParticleSystem foam;

	// On for wave fights; off for word challenges, which must keep their word.
	private bool swapWord;

	/// <summary>
	/// Hits every Moldie on screen, then gives the player a fresh word when swapping is on.
	/// </summary>
	public void Deploy() {
		if(foam != null)
			foam.Play();

		foreach(GameObject moldie in GameObject.FindGameObjectsWithTag("Moldie")) {
			BaseEnemy enemy = moldie.GetComponent<BaseEnemy>();
			if(enemy != null && enemy.BecameVisible && enemy.currentState != EnemyState.DIE && enemy.currentState != EnemyState.PAUSED)
				enemy.TakeDamage(damage);
		}

		if(swapWord) {
			GUIManager.GetInstance().ResetLetterGrid();
			WordManager.GetInstance().GetNewWord();
		}
	}

	public void SwapWord(bool swap) {
		swapWord = swap;
	}
}
