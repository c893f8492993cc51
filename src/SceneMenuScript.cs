/*
 * Menu button handlers that unlock scenarios 31 and 32, grant the trophy, save three-star scores
 * and load the Security_Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SceneMenuScript : MonoBehaviour{

	public Scene[] scene;

	// Use this for initialization
	public void Start (){
		
	}

	

	public void UnlockScenario (int id){
		Debug.Log ("unlock: " + id);

		// Ids other than 31 and 32 unlock nothing, but they are still logged and still play the
		// confirm sound and refresh the window.
		if (id == 31) {
			Global.Instance.UnlockScenario (31);
		} else if (id == 32) {
			
			// Unlocking 32 first makes sure 31 has a score: if its max stars is 0, a score with 1
			// in the third argument is saved before both are unlocked.
			if (Global.Instance.GetMaxStars (31) == 0) {
				Global.Instance.saveScore (31, 0, 1, 0, true);
			}

			Global.Instance.UnlockScenario (31);
			Global.Instance.UnlockScenario (32);
		}
			
		AudioManager.Instance.PlayAudio (AudioManager.Instance.confirm);
		GlobalMethods.Instance.RefreshProgressWindow ();
	}

	public void UnlockTrophyRoom (){
		GlobalMethods.Instance.EarnedTrophy ();
		AudioManager.Instance.PlayAudio (AudioManager.Instance.confirm);
	}

	public void ThreeStarsIntro(){
		// Saves 3 in the third argument for scenarios 51 and 31, then unlocks 32 without an
		// explicit unlock of 31 and without playing a sound.
		Global.Instance.saveScore (51, 0, 3, 0, true);	
		Global.Instance.saveScore (31, 0, 3, 0, true);
		Global.Instance.UnlockScenario (32);
		GlobalMethods.Instance.RefreshProgressWindow ();
	}

	public void GoToTheftAndTerrorism (){
		SceneManager.LoadScene ("Security_Game");
	}

}
