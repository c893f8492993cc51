using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits behind the login menu (in Security_Game, the start window). The demo build skips the
/// login and opens the progress window, whose first level then starts the hub's gate-house intro.
/// </summary>
public class LoginScript : MonoBehaviour {
	public GameObject LoginMenu;	//The menu this script sits behind

	//Called as the login menu opens
	public void CheckSkip () {
		if (Global.Instance._DEMO) {
			Skip ();
		}
	}

	public void Skip () {
		LoginMenu.SetActive (false);

		if (SceneManager.GetActiveScene ().name == "Security_Game") {
			Global.Instance.progressWindowSkipToFirstGame_Security = true;
		} else {
			Global.Instance.progressWindowSkipToFirstGame = true;
		}

		GlobalMethods.Instance.OpenProgressWindow ();
		GlobalMethods.Instance.OpenTextIntroductionProgressWindow ();
		GlobalMethods.Instance.DisableProgressWindowClose ();
	}

	//The first level, from the progress window: as SecurityGame.ContinueAfterStartGame, no replay and
	//the window can be closed again; the camera jumps to the guard at the gate house (an older hub moves its own)
	public void ContinueFirstLevel () {
		Global.Instance.LevelReplay = false;
		GlobalMethods.Instance.EnableProgressWindowClose ();

		InteractionScriptMouse hub = FindObjectOfType<InteractionScriptMouse> ();
		if (hub == null) {
			return;
		}
		hub.anim.enabled = true;
		hub.anim.SetInteger ("MoveCamera", 6);
		hub.anim.SetTrigger ("JumpGuard");

		GateHouseIntroStart ();
	}

	public void GateHouseIntroStart () {
		StartConversation ();
	}

	//The camera moves from the gate house to the centre, and the buildings can be clicked
	public void StartConversation () {
		InteractionScriptMouse hub = FindObjectOfType<InteractionScriptMouse> ();
		hub.anim.SetTrigger ("Move_Guard_to_Default");
		hub.StartGloopLearning ();
	}
}
