using TMPro;
using UnityEngine;

/// <summary>
/// The speech bubble that every dialogue runs through. SetText starts a line, and _showingText
/// stays true for the line's reading time, which the bubble counts down in Update; the dialogues
/// wait for it to go false before their next line.
/// </summary>
[RequireComponent(typeof(Animator))]
public class SpeechBubbleInstance : MonoBehaviour {
	public bool _showingText = false;

	//Reading time of a line: a base plus a share for every character
	private const float baseSeconds = 1.5f;
	private const float secondsPerCharacter = 0.05f;

	private float _timeLeft;
	private bool _infinite;
	private bool _onlyRemoveText;
	private bool _removed;
	private Animator speaker;
	private TextMeshProUGUI text;

	public void Show () {
		GetComponent<Animator> ().SetTrigger ("Show");
		_removed = false;
	}

	public void Remove () {
		GetComponent<Animator> ().SetTrigger ("Remove");
		_removed = true;
		ClearText ();
	}

	//A line after the bubble was removed brings it back
	public void SetText (string line) {
		if (text == null) {
			text = GetComponentInChildren<TextMeshProUGUI> (true);
		}
		if (_removed) {
			Show ();
		}
		text.text = line;
		_infinite = false;
		_timeLeft = ReadingTime (line);
		_showingText = true;
		SetTalking (true);
	}

	private float ReadingTime (string line) {
		return baseSeconds + line.Length * secondsPerCharacter;
	}

	//true: only the text goes when a line is over and the bubble stays for the next one; false: the bubble goes too
	public void OnlyRemoveText (bool eval) {
		_onlyRemoveText = eval;
	}

	//The current line stays until Finite gives it a time again
	public void Infinite () {
		_infinite = true;
	}

	public void Finite (float seconds) {
		_infinite = false;
		_timeLeft = seconds;
	}

	//Lengthens (or, with a negative value, shortens) the current line
	public void SetDuration (float seconds) {
		_timeLeft += seconds;
	}

	//The speaker, who talks while a line shows
	public void SetAnimator (Animator animator) {
		speaker = animator;
	}

	void Update () {
		if (!_showingText || _infinite) {
			return;
		}

		_timeLeft -= Time.deltaTime;
		if (_timeLeft <= 0) {
			if (_onlyRemoveText) {
				ClearText ();
			} else {
				Remove ();
			}
		}
	}

	private void ClearText () {
		if (text != null) {
			text.text = string.Empty;
		}
		_showingText = false;
		SetTalking (false);
	}

	private void SetTalking (bool eval) {
		if (speaker != null) {
			speaker.SetBool ("Talking", eval);
		}
	}
}
