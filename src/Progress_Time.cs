using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The progress window's clock: the time played, refreshed every frame while updating is on
/// (from the start, however the window is brought down).
/// </summary>
public class Progress_Time : MonoBehaviour {
	private bool _update = true;

	public void SetUpdate (bool eval) {
		_update = eval;
	}

	void Update () {
		if (_update) {
			GetComponent<Text> ().text = GlobalMethods.Instance.FloatToTime (TimeTracker.Instance.GetTimePlayed (), "#00:00");
		}
	}
}
