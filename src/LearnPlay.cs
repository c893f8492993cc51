using UnityEngine;

/// <summary>
/// The choice on a replay: learn the scenario again, or play its game straight away. The callers
/// wait for LevelReplay to clear.
/// </summary>
public class LearnPlay : MonoBehaviour {
	public GameObject Choice;	//The window with the two buttons

	public void Initialize () {
		Choice.SetActive (true);
	}

	public void Remove () {
		Choice.SetActive (false);
	}

	public void Learn () {
		Global.Instance.SetLearn = true;
		Global.Instance.SetPlay = false;
		Global.Instance.LevelReplay = false;
	}

	public void Play () {
		Global.Instance.SetPlay = true;
		Global.Instance.SetLearn = false;
		Global.Instance.LevelReplay = false;
	}
}
