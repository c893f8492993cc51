/*
 * Gives buttons, animation events and other scripts one place to reach scene objects. Most methods
 * look up a component with FindObjectOfType on every call and forward to it. Others read or set
 * flags on the persistent Global instance, such as _PAUSED, newTrophy and StartAtGuard. Only the
 * SecurityGame reference is cached, so each call works on whatever objects the current scene holds
 * and needs the matching component to exist there. FloatToTime is a separate timer formatter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GlobalMethods : MonoBehaviour {
	//There can only be one instance of this script at all time
	public static GlobalMethods Instance{ get; private set;}
	//========== Initialize variable we'll use throughout the scene ==========
	public AudioClip explosionClip;	//Put in the AudioSource on the GlobalMethods script for the AudioManager to use

	private ObjectiveWindow objectiveWindow;
	private SecurityGame securityGame;

	//==========================================================================
	private static Dictionary<string, int> mq;

	private void Awake(){
		// Each Awake overwrites Instance with no duplicate check, so other scripts reach the most
		// recently awakened GlobalMethods; unlike Global, this class does not call
		// DontDestroyOnLoad.
		Instance = this;
	}

	//MAKE SOUND
	//Play a specific audio clip
	public void PlayAudio (AudioClip clip)
	{
		// Needs an AudioSource on the same GameObject; assigning a new clip and calling Play
		// restarts that source, cutting off whatever it was playing.
		AudioSource audio = GetComponent<AudioSource> ();
		audio.clip = clip;
		audio.Play ();
	}

	//Cutscene defencie
	public void multipleChoicePress (int id)
	{
		Debug.Log ("Performing multiple choice press with result: " + id);
		Global.Instance.MultipleChoicePress = id;
		Debug.Log ("The value of MultipleChoicePress is now: " + Global.Instance.MultipleChoicePress);
	}

	//OBJECTIVE WINDOW
	public void SetObjective(string header, string text){
		Debug.Log ("GlobalMethods SetObjective");
		// Looked up again on every call, so a window from a newly loaded scene is found; if the
		// scene has none, the call on the next line throws.
		objectiveWindow = FindObjectOfType<ObjectiveWindow> ();
		objectiveWindow.SetObjective (header, text);
	}

	//OBJECTIVE WINDOW
	public void ClearObjective(){
		Debug.Log ("GlobalMethods SetObjective");
		objectiveWindow = FindObjectOfType<ObjectiveWindow> ();
		objectiveWindow.ClearObjective();
	}

	//NEW TROPHY NOTIFICATION
	//Invoke this when trophy is earned!
	public void EarnedTrophy(){
		Debug.Log ("GlobalMethods EarnedTrophy");
		// Raised before the notification is shown; EnterTrophyRoom is where this script clears it
		// again.
		Global.Instance.newTrophy = true;

		TrophyNotification trophyNotification = FindObjectOfType<TrophyNotification>();
		trophyNotification.EarnedTrophy();
	}

	public void OpenLeaderboard(){
		TrophyNotification trophyNotification = FindObjectOfType<TrophyNotification>();
		trophyNotification.OpenLeaderboard ();
	}

	public void LeaderboardUpdated(){
		TrophyNotification trophyNotification = FindObjectOfType<TrophyNotification>();
		trophyNotification.LeaderboardUpdated ();
	}

	/* Progress window*/

	//Open the progress window
	public void OpenProgressWindow(){
		Progress_Time progress_Time = FindObjectOfType<Progress_Time> ();
		// The timer is switched to updating first, then the window is opened, and last its
		// contents are refreshed so they show current values.
		progress_Time.SetUpdate (true);

		DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
		dragUIScript.OpenProgressWindow ();

		Progress3_Content progressContents = FindObjectOfType<Progress3_Content> ();
		progressContents.Refresh();
	}

	//Close the progress window
	public void CloseProgressWindow(){
		DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
		dragUIScript.CloseProgressWindow ();
	}

	//Disable progress window closing
	public void DisableProgressWindowClose(){
		DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
		dragUIScript.NoDisable ();
	}

	//Ability to close the progress window
	public void EnableProgressWindowClose(){
		DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
		dragUIScript.YesDisable ();
	}

	//Open the text introduction in the progress window
	public void OpenTextIntroductionProgressWindow(){
		DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
		dragUIScript.OpenTextIntroduction ();
	}

	//Update the information in the progress window
	public void RefreshProgressWindow(){
		Progress3_Content progressContents = FindObjectOfType<Progress3_Content> ();
		progressContents.Refresh();
	}

	//PAUSE
	public void DisablePause(){
		Progress3_Content progress3_Content = FindObjectOfType<Progress3_Content> ();
		// Only changes whether the pause button can be pressed; the paused state itself is
		// untouched.
		progress3_Content.Pause.interactable = false;
	}

	public void EnablePause(){
		Progress3_Content progress3_Content = FindObjectOfType<Progress3_Content> ();
		progress3_Content.Pause.interactable = true;
	}

	public void TogglePause(){
		// Any exception, including the one raised when no SumPause exists, is caught and only
		// logged, so callers never see a failure from here.
		try{
			SumPause sumPause = FindObjectOfType<SumPause> ();
			sumPause.TogglePause ();
		} catch {
			Debug.Log ("Horrible things happened!");
		}
	}

	public void TogglePauseCloseProgress(){
		// When paused, this unpauses and drags the progress window up; when not paused, it only
		// stops the DragUIScript coroutine and leaves pause as it is.
		if (Global.Instance._PAUSED == true) {
			SumPause sumPause = FindObjectOfType<SumPause>();
			sumPause.TogglePause ();

			DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
			dragUIScript.DragUpButton ();
		} else {
			DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
			dragUIScript.KillCoroutine ();
		}
	}


	//Restart
	public void RestartLevel(){
		// Only for build index 0 is StartAtGuard raised before the reload; in every case the
		// active scene's own index is passed to EndScene.
		if (SceneManager.GetActiveScene().buildIndex == 0) {
			Global.Instance.StartAtGuard = true;
		}

		ScreenFader screenFader = FindObjectOfType<ScreenFader> ();
		screenFader.EndScene (SceneManager.GetActiveScene ().buildIndex);	//End current level and start the next	
	}

	/* RIBBON*/
	//Kill start ribbon
	public void RemoveRibbon(){
		RibbonProgress ribbonProgress =  FindObjectOfType<RibbonProgress> ();
		ribbonProgress.Remove ();
		// Cleared after the ribbon is removed, so Global no longer reports it as behind the
		// buildings.
		Global.Instance.OverRibbon = false;
	}

	//Show the ribbon at start
	public void ShowRibbon(){
		RibbonProgress ribbonProgress =  FindObjectOfType<RibbonProgress> ();
		ribbonProgress.Show ();
	}

	//Put the ribbon behind the buildings (set GameObject.SetActive(false))
	public void RibbonGone(){
		RibbonProgress ribbonProgress =  FindObjectOfType<RibbonProgress> ();
		ribbonProgress.Gone ();
	}



	/* AI START ANIMATION */
	public void ReadyToPlayAnimation(){
		AudioManager.Instance.PlayAudio4 (AudioManager.Instance.readyToPlay);
		ReadyToPlay readyToPlay = FindObjectOfType<ReadyToPlay> ();
		readyToPlay.Show ();
		StartCoroutine (LetsGoAudio ());
	}

	IEnumerator LetsGoAudio(){
		// Fixed four-second delay; because the coroutine runs on this object, disabling or
		// destroying it before then skips the second clip.
		yield return new WaitForSeconds (4.0f);
		AudioManager.Instance.PlayAudio4 (AudioManager.Instance.letsGo);
	}

	//Are we waiting for the function above to stop?
	public bool ReadyToPlayPlaying(){
		ReadyToPlay readyToPlay = FindObjectOfType<ReadyToPlay> ();
		// Reads the flag from whichever ReadyToPlay is found now, so callers can poll it each
		// frame.
		return readyToPlay._playing;
	}

	public void ResetCursor(){
		Cursor.SetCursor (null, Vector2.zero, CursorMode.Auto);
	}


	public void Unpause(){
		// Acts only while paused, so calling it on a running game never pauses it.
		if (Global.Instance._PAUSED== true) {
			SumPause sumPause= FindObjectOfType<SumPause> ();
			sumPause.TogglePause ();
		}
	}

	public void AfterGame(){
		DragUIScript dragUIScript = FindObjectOfType<DragUIScript>();
		dragUIScript.NoDisable ();
	}

	public void EnterTrophyRoom(){
		ScreenFader screenFader = FindObjectOfType<ScreenFader> ();
		// EndScene is called twice: first with the active scene's index, then, after newTrophy is
		// cleared and the confirm sound plays, with the scene name Trophy_Room.
		screenFader.EndScene (SceneManager.GetActiveScene ().buildIndex);	//End current level and start the next

		Global.Instance.newTrophy = false;
		AudioManager.Instance.PlayAudio (AudioManager.Instance.confirm);
		screenFader.EndScene ("Trophy_Room");
	}

	public void SecurityGame_DecreaseHP(){
		// The reference is searched for only while null; Unity compares a destroyed object equal
		// to null, so a game in a new scene is found again, and when none exists the hit is
		// ignored.
		if (securityGame == null) {
			securityGame = FindObjectOfType<SecurityGame> ();
		}
		if (securityGame != null) {
			securityGame.LoseHP ();
		}
	}

	public void SecurityGame_AddKill(int i){
		if (securityGame == null) {
			securityGame = FindObjectOfType<SecurityGame> ();
		}
		if (securityGame != null) {
			// Same lookup-and-skip pattern as above; the argument is forwarded to SetKills
			// unchanged.
			securityGame.SetKills (i);
		}
	}

	/// <summary>
	/// Formats a time given in seconds by format key. The short keys keep only seconds mod 60 and a
	/// fraction, joined by a colon; the longer keys put whole minutes first. For 125.5 seconds,
	/// "0:00.00" gives 2:05.50, while "00.0" gives 05:5 with the minutes dropped. Any other key
	/// returns "error".
	/// </summary>
	public string FloatToTime(float toConvert, string format){
		switch(format) {
		case "00.0":
			return string.Format("{0:00}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
		case "#0.0":
			return string.Format("{0:#0}:{1:0}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 10) % 10));
		case "00.00":
			return string.Format("{0:00}:{1:00}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 100) % 100));
		case "00.000":
			return string.Format("{0:00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));
		case "#00.000":
			return string.Format("{0:#00}:{1:000}", Mathf.Floor(toConvert) % 60, Mathf.Floor((toConvert * 1000) % 1000));

		case "#0:00":
			return string.Format("{0:#0}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
		case "#00:00":
			return string.Format("{0:#00}:{1:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60);
		case "0:00.0":
			return string.Format("{0:0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 10 % 10));
		case "#0:00.0":
			return string.Format("{0:#0}:{1:00}.{2:0}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 10 % 10));
		case "0:00.00":
			return string.Format("{0:0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 100 % 100));
		case "#0:00.00":
			return string.Format("{0:#0}:{1:00}.{2:00}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 100 % 100));
		case "0:00.000":
			return string.Format("{0:0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 1000 % 1000));
		case "#0:00.000":
			return string.Format("{0:#0}:{1:00}.{2:000}", Mathf.Floor(toConvert / 60), Mathf.Floor(toConvert) % 60, Mathf.Floor(toConvert * 1000 % 1000));
		default:
			return "error";
		}
	}

}
