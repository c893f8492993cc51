using UnityEngine;

/// <summary>
/// Pauses and unpauses the game: game time stands still while Global.Instance._PAUSED is set.
/// </summary>
public class SumPause : MonoBehaviour {
	public delegate void PauseAction (bool paused);
	//Raised with the new state on every toggle
	public static event PauseAction pauseEvent;

	public void TogglePause () {
		Global.Instance._PAUSED = !Global.Instance._PAUSED;
		Time.timeScale = Global.Instance._PAUSED ? 0f : 1f;

		if (pauseEvent != null) {
			pauseEvent (Global.Instance._PAUSED);
		}
	}
}
