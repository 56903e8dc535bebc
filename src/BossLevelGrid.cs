using UnityEngine;

/// <summary>
/// Grid sent left across the field on each solved flush word; reaching the boss's tentacles
/// pushes them back, then the grid returns to its pool.
/// </summary>
public class BossLevelGrid : PooledObject {

	public float speed = 8f;

	private FlushChallenge callback;
	private Transform tentacles;
	private Vector3 origin;

	void Awake() {
		origin = transform.position;
	}

	public void SetCallback(FlushChallenge callback) {
		this.callback = callback;
	}

	public void Activate() {
		tentacles = GameObject.Find("tentacle_timers").transform;
		gameObject.SetActive(true);
	}

	void Update() {
		transform.position = new Vector3(transform.position.x - speed * Time.deltaTime, transform.position.y, transform.position.z);
		if(transform.position.x <= tentacles.position.x) {
			callback.HitTentacles();
			callback.CheckInGrid(this);
		}
	}

	public override void Reset() {
		gameObject.SetActive(false);
		transform.position = origin;
	}
}
