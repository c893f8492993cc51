/*
 * Runs the outdoor map screen of a round-based game. The player drags this object (its renderers,
 * toggled by ShowBottle, form the bottle) onto one of four buildings, and each drop drives camera
 * animations, narration and round progress. Global.Instance holds the shared state: Round,
 * CurrentBuilding and ISMAnimationNumber. Start either plays the opening or resumes after
 * returning from an interior scene. Each frame, updateOpeningCameraMovement waits for the opening
 * move to finish and starts round 1. OnMouseUp sends valid drops to clickedBuildingN, which either
 * loads an interior or runs narration that ends in Back, after which
 * checkBackForInitializationRound may start the next round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cakeslice;
using UnityEngine.SceneManagement;
using LiquidVolumeFX;
using Newtonsoft.Json.Linq;

public class InteractionScriptMouse_backup : MonoBehaviour {

	/// <summary>
	/// Animator whose integer parameter MoveCamera always mirrors
	/// Global.Instance.ISMAnimationNumber. Drops and round changes are gated on its layer-0 states
	/// moveToCenter and centerIdle.
	/// </summary>
	public Animator anim;
	/// <summary>
	/// Static, so it keeps its value across scene loads. The fresh-start path sets it false, and it
	/// becomes true only when the moveToCenter state ends. Until then OnMouseUp ignores every
	/// building drop.
	/// </summary>
	public static bool atMainGameplayScene;

	//Images
	public GameObject MainMenu;
	public GameObject GoBackOption;
	public GameObject LoginMenuUI;

	public GameObject MainCamera;
	public GameObject InitScripts;

	// Characters
	public GameObject PackerOutside;
	public GameObject LabelerOutside;
	public GameObject SpeechBubbleGuard;
	public GameObject SpeechBubbleGarage1;
	public GameObject SpeechBubbleGarage2;
	public GameObject SpeechBubbleGarage3;
	public GameObject SpeechBubbleGarage4;

	public Animator gloopParent;
	public Animator gloopChild;
	public GameObject theBottleItself;
	/// <summary>
	/// Set by every clickedBuildingN. The round 1 intro checks it 5 s after highlighting the garage
	/// and shakes gloopChild only if nothing has been clicked yet.
	/// </summary>
	private bool firstTimeBuildingClicked = false;

	public Animator Labeler;
	public Animator Packer;
	public Animator Classifier;
	public Animator GarageDoor1;
	public Animator GarageDoor2;
	public Animator GarageDoor3;

	/// <summary>
	/// Set to 1 in Start and passed to every narration PlayOneShot call.
	/// </summary>
	public float volume;
	public AudioSource BGM_Source;
	public AudioSource BGS_Source;
	public AudioSource Building2_BGS;

	public AudioClip Round1_Intro;
	public AudioClip Round1_Building1;
	public AudioClip Round1_Building2;
	public AudioClip Round1_Building3;
	public AudioClip Round1_Building4;
	public AudioClip Round2_Intro;
	public AudioClip Round2_Building1;
	public AudioClip Round2_Building2;
	public AudioClip Round2_Building3;
	public AudioClip Round2_Building4;
	public AudioClip Round3_Intro;
	public AudioClip Round3_Building1;
	public AudioClip Round3_Building2;
	public AudioClip Round3_Building3;
	public AudioClip Round3_Building4;
	public AudioClip Round4_Intro;
	public AudioClip Round4_Building1;
	public AudioClip Round4_Building2;
	public AudioClip Round4_Building3;
	public AudioClip Round4_Building4;
	public AudioClip Round5_Intro;
	public AudioClip Round5_Building1;
	public AudioClip Round5_Building2;
	public AudioClip Round5_Building3;
	public AudioClip Round5_Building4;
	public AudioClip Round6_Intro;
	public AudioClip Round6A_Building1;
	public AudioClip Round6A_Building2;
	public AudioClip Round6A_Building3;
	public AudioClip Round6A_Building4;
	public AudioClip Round6B_Building1;
	public AudioClip Round6B_Building2;
	public AudioClip Round6B_Building3;
	public AudioClip Round6B_Building4;
	public AudioClip Round6C_Building1;
	public AudioClip Round6C_Building2;
	public AudioClip Round6C_Building3;
	public AudioClip Round6C_Building4;
	public AudioClip Round7_Intro;

	// If the front door is open, it's true
	public bool toegangBuilding_1 = false;
	/// <summary>
	/// These four flags gate drops in OnMouseUp together with atMainGameplayScene. In round 1 they
	/// open in a chain: the intro opens the garage, garage narration opens building 3, building 3
	/// opens 1, and 1 opens 2. Each flag is cleared when its building is clicked. The round 2 intro
	/// sets all four.
	/// </summary>
	public bool toegangBuilding_2 = false;
	public bool toegangBuilding_3_DoorOpen = false;
	public bool toegangBuilding_4_Garage = false;

	/// <summary>
	/// movingToCenter tracks the opening camera move. movingBack is set by Back and cleared once
	/// centerIdle is reached, and while it is true drops are ignored.
	/// </summary>
	public bool movingToCenter = false;
	public bool movingBack = false;
	/// <summary>
	/// Reset to false on each click, and set only for Round 1 to 5. It decides whether the click
	/// zooms or enters anything at all.
	/// </summary>
	public bool extremeZoomIn = false;

	/// <summary>
	/// Seconds that CoroutinePlayBuildingAudio waits after a click before branching to narration.
	/// </summary>
	private int buildingZoomWait = 4;
	private float wait;
	/// <summary>
	/// Last value passed to getWaitTime. It starts at 0.
	/// </summary>
	private float previousWait;
	private ScreenFader fadeScr;
	public int SceneNumb;

	private int round6Bottle;
	private bool finishBottleA;
	private bool finishBottleB;
	private bool finishBottleC;

	// Garage sounds
	public AudioClip garage;
	/// <summary>
	/// AudioSource on this object, fetched in Start. Clips go through PlayOneShot, so a new clip
	/// overlaps any that is still playing rather than cutting it off.
	/// </summary>
	private AudioSource source;

	/// <summary>
	/// Dragging variables
	/// </summary>
	private Vector3 screenSpace;
	/// <summary>
	/// World-space gap between the object and the cursor's world point at grab time. It keeps the
	/// object from jumping so its centre sits under the cursor.
	/// </summary>
	private Vector3 offset;
	private Vector3 oldPostion;
	/// <summary>
	/// Captured in Start. The object snaps back here after every drop that hits a collider.
	/// </summary>
	private Vector3 startPosition;

	void Awake(){
	}

	/// <summary>
	/// With ReturnFromInterior set, menus stay hidden and outlines are reset. Back() then negates
	/// the ISMAnimationNumber kept in Global.Instance to reverse the zoom, which lets
	/// checkBackForInitializationRound advance the round. Example: a round 1 drop on building 2
	/// stores 2, the return sets it to -2, and reaching centerIdle with Round 1 and CurrentBuilding
	/// 2 starts round 2. Otherwise the opening animation plays, Round is forced to 1 and the bottle
	/// is hidden.
	/// </summary>
	void Start () {
		print (Global.Instance.ReturnFromInterior);
		if (Global.Instance.ReturnFromInterior) {
			MainMenu.SetActive (false);
			GoBackOption.SetActive (false);
			LoginMenuUI.SetActive (false);
			fadeScr = FindObjectOfType<ScreenFader> ();
			fadeScr.DelayFade ();
			anim.enabled = true;
			if (Global.Instance.CurrentBuilding == 2) { // If the player was in building serving info, move them back to the game.
				anim.SetTrigger ("JumpBuilding2");
			}
			EnableOutline ();
			startPosition = this.transform.position;

			if (Global.Instance.Round == 1) {
				Debug.Log ("Go back to the first round!");
				ShowBottle (1, true);
				gloopParent.SetInteger ("ParentMove", 10);
				gloopChild.SetInteger ("ChildMove", 20);
			} else if (Global.Instance.Round == 2) {
				ShowBottle (1, true);
			}


			Back ();
		} else {
			anim.enabled = true;
			anim.SetTrigger ("Opening");
			atMainGameplayScene = false;

			MainMenu.SetActive (false);
			// The main menu appears 3 s into the opening animation.
			Invoke ("EnableMainMenu", 3.0f);
			GoBackOption.SetActive (false);
			LoginMenuUI.SetActive (false);

			fadeScr = FindObjectOfType<ScreenFader> ();
			fadeScr.DontFade ();

			toegangBuilding_1 = false;
			toegangBuilding_2 = false;
			toegangBuilding_3_DoorOpen = false;
			toegangBuilding_4_Garage = false;

			Global.Instance.Round = 1;
			startPosition = this.transform.position;
			// Hides the bottle until ShowBottle(1, true) runs in the round 1 intro.
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			foreach (Renderer renderObj in renderers) {
				renderObj.enabled = false;
			}
		}

		// Runs on both paths, so source is ready before any narration coroutine can start.
		source = GetComponent<AudioSource>();
		volume = 1;
		Invoke ("PlayBGM", 1.0f);
		BGS_Source.Play ();
	}

	private void PlayBGM() {
	}

	/// <summary>
	/// This is true until the current state has played one full pass.
	/// </summary>
	public bool AnimatorIsPlaying(Animator animator){
		// normalizedTime counts passes on layer 0. For example, 0.5 is halfway through the first
		// pass and 1.3 is into a second loop, so a looping state reports false after its first
		// loop.
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
	}

	// Option 3: Dragging mode
	void OnMouseDown(){
		
		// Every mouse handler returns early while Global.Instance._dontMoveGloop is set. Example:
		// with the object at world x = 2 and the cursor's point at x = 1.5 at the same depth,
		// offset.x = 0.5, so the object stays 0.5 right of the cursor.
		if (Global.Instance._dontMoveGloop) {
			return;
		}
		Cursor.visible = false;
		oldPostion = this.transform.position;
		screenSpace = Camera.main.WorldToScreenPoint (this.transform.position);
		offset = this.transform.position - Camera.main.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
	}
		
	void OnMouseDrag(){
		
		if (Global.Instance._dontMoveGloop) {
			return;
		}
		// Reuses the grab-time screen depth, so the object moves in a plane parallel to the
		// camera.
		Vector3 pos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
		Vector3 newPos = Camera.main.ScreenToWorldPoint (pos) + offset;
		this.transform.position = newPos;
		Cursor.visible = false;
	}

	void OnMouseUp(){
		
		if (Global.Instance._dontMoveGloop) {
			return;
		}
		Cursor.visible = true;
		// The collider is turned off so the ray passes through the dragged object to whatever lies
		// beneath. It is turned back on at the end of the method.
		this.gameObject.GetComponent<BoxCollider> ().enabled = (false);
		Ray rayy = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hitt;
		if (Physics.Raycast (rayy, out hitt, 100f)) {
			// Only Building-tagged hits are dispatched. A drop is accepted only when not moving
			// back and the camera sits in centerIdle. The case names must match the names used
			// with GameObject.Find in EnableOutline and CoroutineSetOutline.
			if (hitt.transform.tag == "Building") {
				if (!movingBack) {
					if (anim.GetCurrentAnimatorStateInfo (0).IsName ("centerIdle")) {
						string buildingName = hitt.collider.gameObject.name;
						Debug.Log (buildingName);
						switch (buildingName) {
						case "Building_1":
							if (atMainGameplayScene && toegangBuilding_1) { //ROUND 3
								clickedBuilding1 ();
							}
							break;
						case "Building_2":
							if (atMainGameplayScene && toegangBuilding_2) { //Rounds 1-3
								clickedBuilding2 ();
							}
							break;
						case "Building_3_DoorsOpen":
							if (atMainGameplayScene && toegangBuilding_3_DoorOpen) { // ROUND 4
								clickedBuilding3 ();
							}
							break;
						case "Building_4_Garage":
							if (atMainGameplayScene && toegangBuilding_4_Garage) { //ROUND 5
								clickedBuilding4 ();
							}
							break;
						default:
							// A Building-tagged object with any other name sends the camera back
							// to animation 0.
							Global.Instance.ISMAnimationNumber = 0; //Back to the default first stage
							anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
							break;
						}
					}
				}
				this.transform.position = startPosition;
			} else {
				this.transform.position = startPosition;
			}
		}
		this.gameObject.GetComponent<BoxCollider> ().enabled = (true);
	}

	// Update is called once per frame
	void Update () {
		// Two polls run every frame: one for the end of the opening move and one for the end of a
		// return move.
		updateOpeningCameraMovement ();
		checkBackForInitializationRound ();
	}

	/// <summary>
	/// For Round 1 to 5 a click is accepted. In round 1 it also removes this building's outline and
	/// access so it can't be repeated. For Round 2 to 6 all four outlines are cleared; since Round
	/// 6 isn't in the switch, a round 6 click only clears them. In round 3 the interior loads after
	/// 0.2 s with no zoom, and any other accepted round zooms with MoveCamera 1 and plays
	/// narration.
	/// </summary>
	void clickedBuilding1() {

		extremeZoomIn = false;
		firstTimeBuildingClicked = true;
		Global.Instance.CurrentBuilding = 1;
		switch (Global.Instance.Round) {
		case 1:
			extremeZoomIn = true;
			SetOutline (1, false, 0);
			toegangBuilding_1 = false;
			break;
		case 2:
			extremeZoomIn = true;
			break;

		case 3:
			extremeZoomIn = true;
			break;
		case 4:
			extremeZoomIn = true;
			break;
		case 5:
			extremeZoomIn = true;
			break;
		default:
			break;
		}

		if (Global.Instance.Round > 1 && Global.Instance.Round < 7) {
			SetOutline (1, false, 0);
			SetOutline (2, false, 0);
			SetOutline (3, false, 0);
			SetOutline (4, false, 0);
		}

		if (extremeZoomIn) {
			if (Global.Instance.Round == 3) {
				Invoke ("EnterBuilding1", 0.2f);
			} else {
				Global.Instance.ISMAnimationNumber = 1;
				anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
				Invoke ("EnableGoBack", 3.0f);
				StartCoroutine (CoroutinePlayBuildingAudio ());

			}
		}
	}

	/// <summary>
	/// Always zooms with MoveCamera 2. In rounds 1 and 2 the interior loads 0.2 s later, which is
	/// why Start fires JumpBuilding2 when returning with CurrentBuilding 2. Other rounds play
	/// narration instead.
	/// </summary>
	void clickedBuilding2() {

		extremeZoomIn = false;
		firstTimeBuildingClicked = true;
		Global.Instance.CurrentBuilding = 2;
		switch (Global.Instance.Round) {
		case 1:
			extremeZoomIn = true;
			SetOutline (2, false, 0);
			toegangBuilding_2 = false;
			break;
		case 2:
			extremeZoomIn = true;
			break;
		case 3:
			extremeZoomIn = true;
			break;
		case 4:
			extremeZoomIn = true;
			break;
		case 5:
			extremeZoomIn = true;
			break;
		default:
			break;
		}

		if (Global.Instance.Round > 1 && Global.Instance.Round < 7) {
			SetOutline (1, false, 0);
			SetOutline (2, false, 0);
			SetOutline (3, false, 0);
			SetOutline (4, false, 0);
		}

		if (extremeZoomIn) {
			Global.Instance.ISMAnimationNumber = 2;
			anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
			Invoke ("EnableGoBack", 3.0f);
			if (Global.Instance.Round == 1) {
				Invoke ("EnterBuilding2", 0.2f);
			} else if (Global.Instance.Round == 2) {
				Invoke ("EnterBuilding2", 0.2f);
			} else {
				StartCoroutine (CoroutinePlayBuildingAudio ());
			}

		}
	}

	/// <summary>
	/// Zooms with MoveCamera 3. Only round 4 loads the interior; other rounds get narration.
	/// </summary>
	void clickedBuilding3() {

		extremeZoomIn = false;
		firstTimeBuildingClicked = true;
		Global.Instance.CurrentBuilding = 3;
		switch (Global.Instance.Round) {
		case 1:
			extremeZoomIn = true;
			SetOutline (3, false, 0);
			toegangBuilding_3_DoorOpen = false;
			break;
		case 2:
			extremeZoomIn = true;
			break;
		case 3:
			extremeZoomIn = true;
			break;
		case 4:
			extremeZoomIn = true;
			break;
		case 5:
			extremeZoomIn = true;
			break;
		default:
			break;
		}

		if (Global.Instance.Round > 1 && Global.Instance.Round < 7) {
			SetOutline (1, false, 0);
			SetOutline (2, false, 0);
			SetOutline (3, false, 0);
			SetOutline (4, false, 0);
		}

		if (extremeZoomIn) {
			Global.Instance.ISMAnimationNumber = 3;
			anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
			Invoke ("EnableGoBack", 3.0f);
			if (Global.Instance.Round == 4) {
				Invoke ("EnterBuilding3", 0.2f);
			} else {
				StartCoroutine (CoroutinePlayBuildingAudio ());
			}

		}
	}

	/// <summary>
	/// In round 1 the garage doors open one after another, starting with GarageDoor3 here. Every
	/// accepted click plays the garage clip, zooms with MoveCamera 4 and runs narration.
	/// </summary>
	void clickedBuilding4() {

		extremeZoomIn = false;
		firstTimeBuildingClicked = true;
		Global.Instance.CurrentBuilding = 4;
		switch (Global.Instance.Round) {
		case 1:
			GarageDoor3.SetTrigger ("Open");
			StartCoroutine (CoroutineOpenGarageDoors ());
			extremeZoomIn = true;
			SetOutline (4, false, 0);
			toegangBuilding_4_Garage = false;
			break;
		case 2:
			extremeZoomIn = true;
			break;

		case 3:
			extremeZoomIn = true;
			break;
		case 4:
			extremeZoomIn = true;
			break;
		case 5:
			extremeZoomIn = true;
			break;
		default:
			break;
		}

		if (Global.Instance.Round > 1 && Global.Instance.Round < 7) {
			SetOutline (1, false, 0);
			SetOutline (2, false, 0);
			SetOutline (3, false, 0);
			SetOutline (4, false, 0);
		}

		if (extremeZoomIn) {
			float garageVolume = 1;
			source.PlayOneShot (garage, garageVolume);
			Global.Instance.ISMAnimationNumber = 4;
			anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
			Invoke ("EnableGoBack", 3.0f);
			StartCoroutine (CoroutinePlayBuildingAudio ());
		}

	}

	/// <summary>
	/// Continues the opening started by clickedBuilding4: GarageDoor2 follows 1.5 s after
	/// GarageDoor3, and GarageDoor1 follows 1.0 s after that.
	/// </summary>
	IEnumerator CoroutineOpenGarageDoors() {
		yield return new WaitForSeconds (1.5f);
		GarageDoor2.SetTrigger ("Open");
		yield return new WaitForSeconds (1.0f);
		GarageDoor1.SetTrigger ("Open");
	}

	/// <summary>
	/// Fires the same triggers in reverse order and spacing: GarageDoor1, then GarageDoor2 1.0 s
	/// later, then GarageDoor3 1.5 s after that.
	/// </summary>
	IEnumerator CoroutineCloseGarageDoors() {
		GarageDoor1.SetTrigger ("Open");
		yield return new WaitForSeconds (1.0f);
		GarageDoor2.SetTrigger ("Open");
		yield return new WaitForSeconds (1.5f);
		GarageDoor3.SetTrigger ("Open");
	}

	/// <summary>
	/// Branches on Round and CurrentBuilding. Each clip is awaited for its own length, so Back runs
	/// only after narration ends. When dontPlayAudio is true those waits are skipped, but the
	/// access unlocks and outlines still happen. Rounds or buildings with no branch fall straight
	/// through to Back.
	/// </summary>
	IEnumerator CoroutinePlayBuildingAudio() { //Play audio after opening up a building
		yield return new WaitForSeconds (buildingZoomWait);
		{
			switch (Global.Instance.Round) {
			case 1:
				if (Global.Instance.CurrentBuilding == 1) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round1_Building1, volume);
						float delayTime = Round1_Building1.length;
						yield return new WaitForSeconds (delayTime);
					}

					// Access is granted at once, but the outline appears 3 s later.
					SetOutline (2, true, 3);
					toegangBuilding_2 = true;
				} else if (Global.Instance.CurrentBuilding == 3) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round1_Building3, volume);
						float delayTime = Round1_Building3.length;
						// Timeline from clip start: Packer shakes at 2, 5 and 8 s, Labeler at 11
						// and 22 s, and the coroutine continues at 28 s.
						yield return new WaitForSeconds (2.0f);
						Packer.SetTrigger ("Shake");
						yield return new WaitForSeconds (3.0f);
						Packer.SetTrigger ("Shake");
						yield return new WaitForSeconds (3.0f);
						Packer.SetTrigger ("Shake");
						yield return new WaitForSeconds (3.0f);
						Labeler.SetTrigger ("Shake");
						yield return new WaitForSeconds (11.0f);
						Labeler.SetTrigger ("Shake");
						yield return new WaitForSeconds (6.0f);
					}


					SetOutline (1, true, 3);
					toegangBuilding_1 = true;
				} else if (Global.Instance.CurrentBuilding == 4) {
					// The four bubbles appear one per second, all stay up 2 s after the last, and
					// are removed 1 s before the unlock. This runs whatever the language setting.
					SpeechBubbleGarage1.SetActive (true);
					SpeechBubbleInstance sb1 = SpeechBubbleGarage1.GetComponent<SpeechBubbleInstance> ();
					sb1.Show ();
					sb1.SetText ("No paperwork!");
					sb1.Infinite ();
					yield return new WaitForSeconds (1.0f);

					SpeechBubbleGarage2.SetActive (true);
					SpeechBubbleInstance sb2 = SpeechBubbleGarage2.GetComponent<SpeechBubbleInstance> ();
					sb2.Show ();
					sb2.SetText ("No packaging!");
					sb2.Infinite ();
					yield return new WaitForSeconds (1.0f);

					SpeechBubbleGarage3.SetActive (true);
					SpeechBubbleInstance sb3 = SpeechBubbleGarage3.GetComponent<SpeechBubbleInstance> ();
					sb3.Show ();
					sb3.SetText ("Not even labelled!");
					sb3.Infinite ();
					yield return new WaitForSeconds (1.0f);

					SpeechBubbleGarage4.SetActive (true);
					SpeechBubbleInstance sb4 = SpeechBubbleGarage4.GetComponent<SpeechBubbleInstance> ();
					sb4.Show ();
					sb4.SetText ("No way! Try next door.");
					sb4.Infinite ();

					yield return new WaitForSeconds (2.0f);

					sb1.Remove ();
					sb2.Remove ();
					sb3.Remove ();
					sb4.Remove ();
					yield return new WaitForSeconds (1.0f);

					if (!dontPlayAudio ()) {
						float delayTime = 0;
						// A zero-second WaitForSeconds still yields, so the coroutine resumes on a
						// later frame.
						yield return new WaitForSeconds (delayTime);
					}
					SetOutline (3, true, 3);
					toegangBuilding_3_DoorOpen = true;
					StartCoroutine (CoroutineCloseGarageDoors ());
				} 
				break;

			case 2:
				if (Global.Instance.CurrentBuilding == 1) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round2_Building1, volume);
						float delayTime = Round2_Building1.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 2) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round2_Building2, volume);
					    float delayTime = Round2_Building2.length;
    					yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 3) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round2_Building3, volume);
						float delayTime = Round2_Building3.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 4) {
					// This branch plays no clip. It re-offers building 3 after 3 s and closes the
					// garage doors.
					if (!dontPlayAudio ()) {
						float delayTime = 0;
						yield return new WaitForSeconds (delayTime);
					}
					SetOutline (3, true, 3);
					toegangBuilding_3_DoorOpen = true;
					StartCoroutine (CoroutineCloseGarageDoors ());
				} 
				break;

			case 3:
				if (Global.Instance.CurrentBuilding == 1) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round3_Building1, volume);
						float delayTime = Round3_Building1.length;
						yield return new WaitForSeconds (delayTime);
					}

				} else if (Global.Instance.CurrentBuilding == 2) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round3_Building2, volume);
						float delayTime = Round3_Building2.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 3) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round3_Building3, volume);
						float delayTime = Round3_Building3.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 4) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round3_Building4, volume);
						float delayTime = Round3_Building4.length;
						yield return new WaitForSeconds (delayTime);
					}
				} 
				break;

			case 4:
				if (Global.Instance.CurrentBuilding == 1) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round4_Building1, volume);
						float delayTime = Round4_Building1.length;
						yield return new WaitForSeconds (delayTime);
					}

				} else if (Global.Instance.CurrentBuilding == 2) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round4_Building2, volume);
						float delayTime = Round4_Building2.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 3) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round4_Building3, volume);
						float delayTime = Round4_Building3.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 4) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round4_Building4, volume);
						float delayTime = Round4_Building4.length;
						yield return new WaitForSeconds (delayTime);
					}
				} 
				break;

			case 5:
				if (Global.Instance.CurrentBuilding == 1) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round5_Building1, volume);
						float delayTime = Round5_Building1.length;
						yield return new WaitForSeconds (delayTime);

					}

				} else if (Global.Instance.CurrentBuilding == 2) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round5_Building2, volume);
						float delayTime = Round5_Building2.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 3) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round5_Building3, volume);
						float delayTime = Round5_Building3.length;
						yield return new WaitForSeconds (delayTime);
					}
				} else if (Global.Instance.CurrentBuilding == 4) {
					if (!dontPlayAudio ()) {
						source.PlayOneShot (Round5_Building4, volume);
						float delayTime = Round5_Building4.length;
						yield return new WaitForSeconds (delayTime);
					}
				} 
				break;
			}
		}
		Back ();
	}

	private bool dontPlayAudio() {
		// Only LanguageID 2 suppresses narration. Every other value plays it.
		return Global.Instance.LanguageID == 2;
	}

	public void setWaitTotal(float time) {
		float setTotalWaitForThis = time; //Cut off the straight time
		float wait = 0;
	}

	/// <summary>
	/// Returns the gap since the previous call. Example: calls with 3 and then 7 return 3 and then
	/// 4.
	/// </summary>
	public float getWaitTime (float time) {
		float waitTime = time - previousWait;
		previousWait = time;
		return waitTime;
	}

	/// <summary>
	/// Wraps the coroutine so callers in Update can start a round with a plain method call.
	/// </summary>
	public void initializeRound(int roundId) {
		StartCoroutine (CoroutineInitializeRound (roundId));
	}

	/// <summary>
	/// Round 1 leaves Global.Instance.Round as Start set it. It shows the bottle, waits out the
	/// intro and opens only the garage. Round 2 fades the scene, recolours the bottle liquid, hides
	/// the outside characters, plays the intro and then opens and outlines all four buildings.
	/// Rounds 3 to 7 only set Round and play their intro, so access flags stay as round 2 left
	/// them.
	/// </summary>
	IEnumerator CoroutineInitializeRound(int roundId) {

		switch (roundId) {
		case 1: 
			Debug.Log ("Initialize Round 1");
			Debug.Log ("MenuScript CourseID = " + MenuScript.CourseID);
			gloopParent.SetInteger ("ParentMove", 10);
			gloopChild.SetInteger ("ChildMove", 20);
			source.PlayOneShot (Round1_Intro, volume); // ROUND 1 INTRO
			float delayTime = Round1_Intro.length;

			ShowBottle (1, true);
			yield return new WaitForSeconds (delayTime); //Wait for audio to play
			toegangBuilding_4_Garage = true;
			SetOutline (4, true, 0);
			yield return new WaitForSeconds (5f);
			if (!firstTimeBuildingClicked) {
				gloopChild.SetTrigger ("ShakeTrigger");
			}

			break;
		case 2:
			Debug.Log ("Initialize Round 2");
			Global.Instance.Round = 2;
			// Fades out before the bottle and characters change, so the swap happens while the
			// screen is dark.
			fadeScr.EndScene (-1);
			yield return new WaitForSeconds (3f);
			LiquidVolume lv = theBottleItself.GetComponent<LiquidVolume> ();
			lv.liquidColor1 = new Color (0, 0.379f, 1, 1);

			PackerOutside.SetActive (false);
			LabelerOutside.SetActive (false);
			fadeScr.sceneStarting = true;
			yield return new WaitForSeconds (2f);

			Debug.Log ("Play Audio.");
			source.PlayOneShot (Round2_Intro, volume); // ROUND 2 INTRO
			// delayTime is declared in case 1, but a switch block shares one scope, so later cases
			// assign it without declaring it again.
			delayTime = Round2_Intro.length;

			yield return new WaitForSeconds (delayTime);
			toegangBuilding_1 = true;
			toegangBuilding_2 = true;
			toegangBuilding_3_DoorOpen = true;
			toegangBuilding_4_Garage = true;
			SetOutline (1, true, 0);
			SetOutline (2, true, 0);
			SetOutline (3, true, 0);
			SetOutline (4, true, 0);

			break;
		case 3:

			Global.Instance.Round = 3;

			source.PlayOneShot (Round3_Intro, volume); // ROUND 3 INTRO
			delayTime = Round3_Intro.length;
			yield return new WaitForSeconds (delayTime);
			break;
		case 4:

			Global.Instance.Round = 4;

			source.PlayOneShot (Round4_Intro, volume); // ROUND 4 INTRO
			delayTime = Round4_Intro.length;
			yield return new WaitForSeconds (delayTime);
			break;
		case 5:
			Global.Instance.Round = 5;

			source.PlayOneShot (Round5_Intro, volume); // ROUND 5 INTRO
			delayTime = Round5_Intro.length;
			yield return new WaitForSeconds (delayTime);
			break;
		case 6:
			Global.Instance.Round = 6;

			source.PlayOneShot (Round6_Intro, volume); // ROUND 6 INTRO
			delayTime = Round6_Intro.length;
			yield return new WaitForSeconds (delayTime);
			break;

		case 7:
			Global.Instance.Round = 7;

			source.PlayOneShot (Round7_Intro, volume); // ROUND 7 INTRO
			delayTime = Round7_Intro.length;
			yield return new WaitForSeconds (delayTime);
			break;
		}
	}




	/// <summary>
	/// Sets every Renderer on this object and its active children to eval. id appears only in the
	/// log.
	/// </summary>
	public void ShowBottle(int id, bool eval) {
		Debug.Log ("Show the bottle.");
		Debug.Log ("Show the bottle is set to " + eval + " for id " + id);
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach (Renderer renderObj in renderers) {
			renderObj.enabled = eval;
		}
	}

	/// <summary>
	/// While moveToCenter is in its first pass, movingToCenter is set. Once normalizedTime passes
	/// 1.0 in that state, MoveCamera is set to 41 to move on. When the animator has left
	/// moveToCenter, the flag clears, drops are allowed and round 1 starts.
	/// </summary>
	void updateOpeningCameraMovement() {
		if (AnimatorIsPlaying (anim)) {
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("moveToCenter")) {
				movingToCenter = true;
			}
		}

		if (movingToCenter) {
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("moveToCenter")) {
				if (anim.GetCurrentAnimatorStateInfo (0).normalizedTime > 1.0f) {
					Global.Instance.ISMAnimationNumber = 41;
					anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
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

	/// <summary>
	/// Acts once per return, on the first frame centerIdle is reached while movingBack is set. The
	/// round advances only for these Round/Building pairs: 1/2, 2/2, 3/1, 4/3 and 5/4. Example: in
	/// round 4 a drop on building 3 loads the interior. The return negates 3 to -3, and at
	/// centerIdle initializeRound(5) runs.
	/// </summary>
	void checkBackForInitializationRound() {

		bool startedNewRound = false;

		if (movingBack) {
			if (anim.GetCurrentAnimatorStateInfo (0).IsName ("centerIdle")) {
				if (Global.Instance.Round == 1 && Global.Instance.CurrentBuilding == 2) {
					initializeRound (2);
					// This flag marks that a new round was started on this frame. It stops the
					// outline block below from re-highlighting all buildings while that round's
					// intro plays.
					startedNewRound = true;
				} else if (Global.Instance.Round == 2 && Global.Instance.CurrentBuilding == 2) {
					initializeRound (3);
					startedNewRound = true;
				} else if (Global.Instance.Round == 3 && Global.Instance.CurrentBuilding == 1) {
					
					initializeRound (4);
					startedNewRound = true;

				} else if (Global.Instance.Round == 4 && Global.Instance.CurrentBuilding == 3) {
					initializeRound (5);
					startedNewRound = true;

				} else if (Global.Instance.Round == 5 && Global.Instance.CurrentBuilding == 4) {
					initializeRound (6);
					startedNewRound = true;
				} 

				// Finish off round 6
				if (Global.Instance.Round == 6) {
					if (round6Bottle == 1 && Global.Instance.CurrentBuilding == 4) {
						finishBottleA = true;
					} if (round6Bottle == 2 && Global.Instance.CurrentBuilding == 1) {
						finishBottleB = true;
					} if (round6Bottle == 3 && Global.Instance.CurrentBuilding == 3) {
						finishBottleC = true;
					} if (finishBottleA && finishBottleB && finishBottleC) {
						initializeRound (7);
					}
				}
				// After any return in rounds 2 to 6 that didn't start a round, all four buildings
				// are outlined again, undoing the clearing done by clickedBuildingN.
				if (Global.Instance.Round >= 2 && Global.Instance.Round < 7 && !startedNewRound) {
					SetOutline (1, true, 0);
					SetOutline (2, true, 0);
					SetOutline (3, true, 0);
					SetOutline (4, true, 0);
				}
 				// Cleared only here, so drops stay blocked until centerIdle is actually reached.
 				movingBack = false;
			}
		}
	}

	public void EnableGoBack() {
	}

	/// <summary>
	/// A negative MoveCamera selects the reverse of the last zoom, so 3 becomes -3. The zoom number
	/// itself is kept in Global.Instance.
	/// </summary>
	public void Back() {
		Global.Instance.ISMAnimationNumber = -Global.Instance.ISMAnimationNumber;
		anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
		GoBackOption.SetActive (false);
		movingBack = true;
	}

	/// <summary>
	/// Ends the scene through ScreenFader with this building's argument and fades all three ambient
	/// sources over 1 s. EnterBuilding1 and EnterBuilding4 pass the same argument.
	/// </summary>
	public void EnterBuilding1() {
		Debug.Log ("Enter building 1.");
		fadeScr.EndScene (555);
		StartCoroutine (AudioFadeOut.FadeOut (BGM_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (BGS_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (Building2_BGS, 1.0f));
	}

	public void EnterBuilding2() {
		Debug.Log ("Enter building 2.");
		fadeScr.EndScene (1);
		StartCoroutine (AudioFadeOut.FadeOut (BGM_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (BGS_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (Building2_BGS, 1.0f));
	}

	public void EnterBuilding3() {
		Debug.Log ("Enter building 3.");
		fadeScr.EndScene (2);
		StartCoroutine (AudioFadeOut.FadeOut (BGM_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (BGS_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (Building2_BGS, 1.0f));
	}

	public void EnterBuilding4() {
		Debug.Log ("Enter building 4.");
		fadeScr.EndScene (555);
		StartCoroutine (AudioFadeOut.FadeOut (BGM_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (BGS_Source, 1.0f));
		StartCoroutine (AudioFadeOut.FadeOut (Building2_BGS, 1.0f));
	}

	/// <summary>
	/// Turns on the camera's OutlineEffect with all four building outlines off, so later SetOutline
	/// calls choose what is highlighted. GameObject.Find only finds active objects, so the
	/// buildings must be active under these exact names.
	/// </summary>
	public void EnableOutline() {
		MainCamera.GetComponent<OutlineEffect> ().enabled = true;
		GameObject.Find ("Building_1").GetComponent<Outline>().enabled = false;
		GameObject.Find ("Building_2").GetComponent<Outline>().enabled = false;
		GameObject.Find ("Building_3_DoorsOpen").GetComponent<Outline>().enabled = false;
		GameObject.Find ("Building_4_Garage").GetComponent<Outline> ().enabled = false;
	}

	/// <summary>
	/// Returns at once; the change is applied delayTime whole seconds later. Calls don't cancel
	/// each other: SetOutline(2, true, 3) followed by SetOutline(2, false, 0) ends with the outline
	/// on after 3 s.
	/// </summary>
	public void SetOutline(int buildingId, bool eval, int delayTime = 0) {
		StartCoroutine (CoroutineSetOutline (buildingId, eval, delayTime));
	}

	IEnumerator CoroutineSetOutline(int buildingId, bool eval, int delayTime) {
		yield return new WaitForSeconds (delayTime);
		// Ids other than 1 to 4 are ignored.
		switch (buildingId) {
		case 1:
			GameObject.Find ("Building_1").GetComponent<Outline>().enabled = eval;
			break;
		case 2:
			GameObject.Find ("Building_2").GetComponent<Outline>().enabled = eval;
			break;
		case 3:
			GameObject.Find ("Building_3_DoorsOpen").GetComponent<Outline>().enabled = eval;
			break;
		case 4:
			GameObject.Find ("Building_4_Garage").GetComponent<Outline> ().enabled = eval;
			break;
		}
	}

	public void EnableMainMenu() {
		MainMenu.SetActive (true);
	}

	/// <summary>
	/// Starts camera animation 8, hides the main menu and opens the login menu 3 s later.
	/// </summary>
	public void StartGame() {
		Global.Instance.ISMAnimationNumber = 8;
		anim.SetInteger ("MoveCamera", Global.Instance.ISMAnimationNumber);
		MainMenu.SetActive (false);
		Invoke ("LoginMenu", 3.0f);
	}

	/// <summary>
	/// Activates the login panel before firing its Open trigger.
	/// </summary>
	public void LoginMenu() {
		LoginMenuUI.SetActive (true);
		LoginMenuUI.GetComponent<Animator>().SetTrigger("Open");
		Debug.Log ("animating login menu");
	}

}
