using UnityEngine;

/// <summary>
/// Counts the time played, kept across scene loads like Global. It starts from the time that
/// TinCanStates looks up, and stores the time played there whenever tracking stops.
/// </summary>
public class TimeTracker : MonoBehaviour {
	public static TimeTracker Instance{ get; private set; }

	private float timePlayed = 0f;
	private bool tracking = true;

	private void Awake(){
		if(Instance != null && Instance != this){
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update () {
		if (tracking) {
			timePlayed += Time.deltaTime;
		}
	}

	public void Tracking (bool eval) {
		if (tracking && !eval) {
			TinCanStates.Instance.SaveTimePlayed (timePlayed);
		}
		tracking = eval;
	}

	public float GetTimePlayed () {
		return timePlayed;
	}

	//The time played in earlier sessions, from the learning record store
	public void SetTimePlayed (float seconds) {
		timePlayed = seconds;
	}
}
