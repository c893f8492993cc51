/*
 * Drives a scene's camera. A raycast under the mouse turns clicks on Building-tagged objects into
 * camera moves by writing numbers into the Animator's MoveCamera integer. The Animator's current
 * state then shows when the opening move or a return has finished. Per-building access flags and
 * outlines lead a guided first round, and leaving building 2 in that round opens all four
 * buildings as round 2. The round decides whether each building gets a close view, which also
 * schedules the go-back option, or a far one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class InteractionScript : MonoBehaviour {

	public Animator anim;
	/// <summary>
	/// Static, so it is shared by every script that reads it; it stays false until the opening
	/// moveToCenter animation has finished, and building clicks are ignored until then.
	/// </summary>
	public static bool atMainGameplayScene;
	/// <summary>
	/// Static and shared; 1-4 are far views and 5-8 close views of buildings 1-4, Back sends the
	/// negative of the last value, 41 follows the opening move and 0 holds the camera still.
	/// </summary>
	public static int animationNumber;
	public GameObject MainMenu,GoBackOption, LoginMenuUI, MainCamera,InitScripts;
	/// <summary>
	/// These flags decide which buildings answer a click; round 1 opens them one at a time, round 2
	/// opens all four.
	/// </summary>
	public bool toegangBuilding_1, toegangBuilding_2, toegangBuilding_3_DoorOpen, toegangBuilding_4_Garage;
	public bool movingToCenter,movingBack;
	public bool extremeZoomIn;
	public int currentBuilding;
	public bool clickedOnABuilding;
	public AudioClip garage;
	AudioSource source;
	float volume;
	public int round;

	// Use this for initialization
	void Start () {
		
		anim.enabled = true;
		atMainGameplayScene = false;
		MainMenu.SetActive(false);
		Invoke("EnableMainMenu",3f);
		GoBackOption.SetActive(false);
		LoginMenuUI.SetActive(false);

		toegangBuilding_1 = false;
		toegangBuilding_2 = false;
		toegangBuilding_3_DoorOpen = false;
		toegangBuilding_4_Garage = false;

		source = GetComponent<AudioSource> ();
		volume = 1.0f;
        round = 1;
	}

    public bool AnimatorIsPlaying(Animator animator)
    {
        // True until layer 0's state has played one full pass; a looping state keeps growing
        // normalizedTime past 1.
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
    }
	
	// Update is called once per frame
	void Update () {

		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;

		// The Animator state checks run before the click test, so a round they start already
		// applies to a click in the same frame.
		updateOpeningCameraMovement ();
		checkBackForInitializationRound ();

		// Only hits within 100 units count; a click is ignored while the camera is returning or
		// while a building is already chosen, and Back clears that second flag.
		if (Physics.Raycast(ray,out hit,100.0f)) {
			if (hit.transform.tag == "Building") {
				if (Input.GetMouseButtonDown (0) && movingBack==false && clickedOnABuilding==false) {
					switch (hit.collider.gameObject.name) {
					case "Building_1":
						if (atMainGameplayScene && toegangBuilding_1) {
							clickedBuilding1 ();}
						break;
					case "Building_2":
						if (atMainGameplayScene && toegangBuilding_2) {
							clickedBuilding2 ();}
						break;
					case "Building_3_DoorsOpen":
						if (atMainGameplayScene && toegangBuilding_3_DoorOpen) {
							clickedBuilding3 ();}
						break;
					case "Building_4_Garage":
						if (atMainGameplayScene && toegangBuilding_4_Garage) {
							clickedBuilding4 ();}
						break;
					default:
						animationNumber = 0;//stay at current position
						anim.SetInteger ("MoveCamera",animationNumber);
						break;
					}
				}
			}
		}
	}

	void clickedBuilding1(){
		extremeZoomIn = false; 
		currentBuilding=1;
		clickedOnABuilding = true;
		// In round 1, a click here turns this outline off and three seconds later lights building
		// 2, passing access on to it; in round 3 this building gets the close view.
		switch(round){
		case 1:
			extremeZoomIn=false;

                    SetOutline(1, false);//turn off building1's outline

            SetOutline(2, true, 3);
            toegangBuilding_1 = false;
            toegangBuilding_2 = true;
			break;
		case 2:
			extremeZoomIn=false;
			break;
		case 3:
			extremeZoomIn=true;
			break;
		case 4:
			extremeZoomIn=false;
			break;
		case 5:
			extremeZoomIn=false;
			break;
		case 6:
			extremeZoomIn=false;
			break;
		}

		if (extremeZoomIn) {
			animationNumber = 5; //moving camera to building_1, front-view close
			anim.SetInteger ("MoveCamera",animationNumber);
			Invoke ("EnableGoBack", 3.0f);
		} else {
			animationNumber = 1; //moving camera to building_1, front-view far
			anim.SetInteger ("MoveCamera", animationNumber);
		}
	}

	void clickedBuilding2(){
		extremeZoomIn = false;
		currentBuilding=2;
		clickedOnABuilding = true;
		// Building 2 is the last stop of round 1; it only closes its own access, and returning
		// from it starts round 2 in checkBackForInitializationRound.
		switch(round){
		case 1:
			extremeZoomIn=true;
                    SetOutline(2, false);//turn off building2's outline
                toegangBuilding_2 = false;
			break;
		case 2:
			extremeZoomIn=true;
			break;
		case 3:
			extremeZoomIn=false;
			break;
		case 4:
			extremeZoomIn=false;
			break;
		case 5:
			extremeZoomIn=false;
			break;
		case 6:
			extremeZoomIn=false;
			break;
		}
		if (extremeZoomIn) {
			animationNumber = 6; //moving camera to building_2, front-view close
			anim.SetInteger ("MoveCamera",animationNumber);
			Invoke ("EnableGoBack", 3.0f);
		} else {
			animationNumber = 2; //moving camera to building_2, front-view far
			anim.SetInteger ("MoveCamera",animationNumber);
		}
	}

	void clickedBuilding3(){
		extremeZoomIn = false;
		currentBuilding=3;
		clickedOnABuilding = true;
		// Round 1 passes access from building 3 to building 1, whose outline appears after three
		// seconds; the close view belongs to round 4.
		switch(round){
		case 1:
			extremeZoomIn=false;
                SetOutline(3, false);//turn off building3's outline
            SetOutline(1, true, 3);
            toegangBuilding_3_DoorOpen = false;
            toegangBuilding_1 = true;
                
			break;
		case 2:
			extremeZoomIn=false;
			break;
		case 3:
			extremeZoomIn=false;
			break;
		case 4:
			extremeZoomIn=true;
			break;
		case 5:
			extremeZoomIn=false;
			break;
		case 6:
			extremeZoomIn=false;
			break;
		}
		if (extremeZoomIn) {
			animationNumber = 7; //moving camera to building_3, front-view close
			anim.SetInteger ("MoveCamera",animationNumber);
			Invoke ("EnableGoBack", 3.0f);
		} else {
			animationNumber = 3; //moving camera to building_3, front-view far
			anim.SetInteger ("MoveCamera",animationNumber);
		}
	}

	void clickedBuilding4(){
		extremeZoomIn = false;
		currentBuilding=4;
		clickedOnABuilding = true;
		// Building 4 is the first stop of round 1 and passes access to building 3; in round 5 it
		// gets the close view, which also plays the garage clip.
		switch(round){
		case 1:
			extremeZoomIn=false;

                    SetOutline(4, false);//turn off building4's outline

            SetOutline(3, true, 3);
            toegangBuilding_4_Garage = false;
            toegangBuilding_3_DoorOpen = true;
			break;
		case 2:
			extremeZoomIn=false;
			break;
		case 3:
			extremeZoomIn=false;
			break;
		case 4:
			extremeZoomIn=false;
			break;
		case 5:
			extremeZoomIn=true;
			break;
		case 6:
			extremeZoomIn=false;
			break;
		}
		if (extremeZoomIn) {
			source.PlayOneShot(garage, volume);
			animationNumber = 8; //moving camera to building_4, front-view close
			anim.SetInteger ("MoveCamera", animationNumber);
			Invoke ("EnableGoBack", 3.0f);
		} else {
			animationNumber = 4; //moving camera to building_4, front-view far
			anim.SetInteger ("MoveCamera",animationNumber);
		}
	}

	/// <summary>
	/// Round 1 opens only building 4; round 2 sets round to 2 and opens and outlines all four at
	/// once; any other id does nothing.
	/// </summary>
	void initializeRound(int roundId){
		switch (roundId) {
		case 1:
			Debug.Log ("Initialize Round 1");
			toegangBuilding_4_Garage = true;
			SetOutline (4, true);
			break;
		case 2:	
			Debug.Log ("Initialize Round 2");
                round = 2;
			toegangBuilding_1 = true;
			toegangBuilding_2 = true;
			toegangBuilding_3_DoorOpen = true;
			toegangBuilding_4_Garage = true;

			SetOutline (1, true);
			SetOutline (2, true);
			SetOutline (3, true);
			SetOutline (4, true);
			break;
		}
	}

	void updateOpeningCameraMovement(){
		// Three checks run in one pass. The first notices moveToCenter while it is below one full
		// play. The second sends 41 once the state has run past its end. The third fires after the
		// Animator has left that state: it marks gameplay as reached and starts round 1.
		if (this.AnimatorIsPlaying (anim)) {
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("moveToCenter")) {
				movingToCenter = true;
			}
		}

		if (movingToCenter) {
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("moveToCenter")) {	
				if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f) {
					//init round 2:
					animationNumber = 41;
					anim.SetInteger ("MoveCamera", animationNumber);			
				}
			}
		}

		if (movingToCenter) {
			if (!anim.GetCurrentAnimatorStateInfo (0).IsName ("moveToCenter")) {
				Debug.Log ("Done moving to center!");
				movingToCenter = false;
				atMainGameplayScene = true;
				initializeRound (1);
			}
		}
	}

	void checkBackForInitializationRound(){
		if (movingBack) {
			// Waits for the Animator to reach centerIdle before clearing movingBack, so clicks
			// stay blocked for the whole return; only leaving building 2 in round 1 moves on to
			// round 2.
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("centerIdle")) {
				if (round == 1 && currentBuilding == 2) {
					initializeRound (2);
				}
				movingBack = false;
			}
		}
	}

	public void EnableGoBack(){
		GoBackOption.SetActive (true);
	}

	public void Back(){
		// Negating the stored number selects the reverse move; for example, close view 6 becomes
		// -6.
		animationNumber = -animationNumber;
		anim.SetInteger ("MoveCamera",animationNumber);
		GoBackOption.SetActive (false);
		movingBack = true;
		clickedOnABuilding = false;
	}

	public void SetOutline(int buildingId, bool eval, int delayTime = 0){
		StartCoroutine (CoroutineSetOutline (buildingId, eval, delayTime));
	}

	IEnumerator CoroutineSetOutline(int buildingId, bool eval, int delayTime){
		// The delay is in whole seconds. The building is found by its object name each time, so a
		// renamed object or a missing cakeslice.Outline makes the lookup throw. Ids other than 1-4
		// change nothing.
		yield return new WaitForSeconds (delayTime);
		switch(buildingId){
		case 1:
			GameObject.Find ("Building_1").GetComponent<cakeslice.Outline> ().enabled = eval;
			break;
		case 2:
			GameObject.Find ("Building_2").GetComponent<cakeslice.Outline> ().enabled = eval;
			break;
		case 3:
			GameObject.Find ("Building_3_DoorsOpen").GetComponent<cakeslice.Outline> ().enabled = eval;
			break;
		case 4:
			GameObject.Find ("Building_4_Garage").GetComponent<cakeslice.Outline> ().enabled = eval;
			break;
		}
	}

	public void EnableMainMenu(){
		MainMenu.SetActive (true);
	}

	public void StartGame(){
		// Sends the same number as the close view of building 4.
		animationNumber = 8; //moving camera to building_4, front-view close
		anim.SetInteger ("MoveCamera",animationNumber);
		MainMenu.SetActive (false);

		// Debugging may already end the scene for some course ids; only when it returns false does
		// the login menu open 1.5 seconds later.
		bool debuggingMode = this.Debugging ();
		if(!debuggingMode){
			Invoke ("LoginMenu", 1.5f);
		}
	}

	void SkipLoginMenu(){
		InitScripts.GetComponent<LoginScript>().Skip ();
	}

	public void LoginMenu(){
		LoginMenuUI.SetActive (true);
		LoginMenuUI.GetComponent<Animator> ().SetTrigger ("Open");
		InitScripts.GetComponent<LoginScript>().CheckSkip ();
		Debug.Log ("animating login menu");
	}

	public bool Debugging(){
		ScreenFader screenFader = FindObjectOfType<ScreenFader> ();
		// CourseID 3 ends into build index 1 and 4 into index 3, both returning true; every other
		// id, including 2 and 5, returns false and leaves the scene running.
		if (Global.Instance.CourseID == 2) {
		} else if (Global.Instance.CourseID == 3) {
			screenFader.EndScene (1);
			return true;
		} else if (Global.Instance.CourseID == 4) {
			screenFader.EndScene (3);
			return true;
		} else if (Global.Instance.CourseID == 5) {
        }
			
		return false;
	}

	public void GotoMiddle(){

		Global.Instance.ISMAnimationNumber = 5;
	}
}
