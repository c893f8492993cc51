using System.Globalization;
using LearningRecordStore;
using UnityEngine;

/// <summary>
/// Keeps the player's progress in the course's learning record store (an xAPI, or "Tin Can", LRS)
/// as state documents of the player (Global.ScreenName): one per scenario with its best stars, the
/// time played, and a record that the player has played before. Kept across scene loads like Global.
/// </summary>
public class TinCanStates : MonoBehaviour {
	public static TinCanStates Instance{ get; private set; }

	public string activityId = "adr-course";	//The course's activity in the store

	private RemoteLRS lrs = new RemoteLRS ();

	private void Awake(){
		if(Instance != null && Instance != this){
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	//Keeps the best stars of the scenario: a worse game does not overwrite them
	public void SaveScenarioStars (int id, int stars) {
		string stored = Retrieve ("stars-" + id);
		if (stored == null || stars > int.Parse (stored, CultureInfo.InvariantCulture)) {
			Save ("stars-" + id, stars.ToString (CultureInfo.InvariantCulture));
		}
	}

	//Reads every stored scenario back into Global and unlocks it
	public void LookupScenarioStars () {
		for (int id = 0; id < 60; id++) {
			string stars = Retrieve ("stars-" + id);
			if (stars != null) {
				Global.Instance.saveScore (id, 0, int.Parse (stars, CultureInfo.InvariantCulture), 0, false);
				Global.Instance.UnlockScenario (id);
			}
		}
	}

	public void SaveTimePlayed (float seconds) {
		Save ("time-played", seconds.ToString (CultureInfo.InvariantCulture));
	}

	public void LookupTime () {
		string seconds = Retrieve ("time-played");
		if (seconds != null) {
			TimeTracker.Instance.SetTimePlayed (float.Parse (seconds, CultureInfo.InvariantCulture));
		}
	}

	//First time when the store holds no record of the player yet; then it records one
	public void LookupFirstTimePlay () {
		Global.Instance._FirstTimePlay = Retrieve ("played") == null;
		if (Global.Instance._FirstTimePlay) {
			Save ("played", "true");
		}
	}

	private void Save (string stateId, string document) {
		lrs.SaveState (activityId, Global.Instance.ScreenName, stateId, document);
	}

	private string Retrieve (string stateId) {
		return lrs.RetrieveState (activityId, Global.Instance.ScreenName, stateId);
	}
}
