/*
 * Runs the outdoor hub. Start reads shared Global.Instance flags and picks one of three paths: a
 * guard intro, a return from an interior, or a fresh start. Update then polls three things each
 * frame. A pending Global.Instance.clicked flag is raycast onto a Building-tagged collider, and
 * the collider's name routes the click to one of four clickedBuilding methods. Each sets the
 * Animator's MoveCamera integer and starts CoroutinePlayBuildingAudio, which plays the round's
 * dialog and cutscene and then calls Back. Back negates that integer and sets movingBack; once the
 * camera is in centerIdle, checkBackForInitializationRound picks the next round.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.EventSystems;
using TMPro;
using System;
using System.Collections;

public class InteractionScriptMouse : MonoBehaviour
{
    /// <summary>
    /// Camera Animator driven by the integer parameter MoveCamera. The building clicks set values 1
    /// to 8 (StartGame also uses 8), Back sends the current value negated, and 41 releases the
    /// opening move. Triggers such as JumpGuard, JumpBuilding2 and JumpGloopNinja jump straight to
    /// a pose. The layer 0 states centerIdle, moveToCenter and Move_Guard_to_Default are polled
    /// every frame, so the names must match the controller.
    /// </summary>
    public Animator anim;
    public GameObject terrain;
    public GameObject ground;
    public StartDayNightCyclus daynight;

    //bools to check if at MainGameplayScene or other scene
    public static bool atMainGameplayScene;

    //labels
    public GameObject MainMenu;
    public GameObject GoBackOption;
    public GameObject LoginMenuUI;
    public GameObject MainCamera;
    public GameObject InitScripts;
    public GameObject PackerOutside;
    public GameObject LabelerOutside;
    public GameObject Ribbon;

    //ninjas
    public GameObject GloopNinja;
    /// <summary>
    /// Shown by initializeRound(1) as a hint and hidden by the first garage click in
    /// clickedBuilding4; no other method here changes it.
    /// </summary>
    [SerializeField] private GameObject clickHint;

    //speechbubbles
    public GameObject SpeechBubbleGuard;
    public GameObject SpeechBubbleGarage1;
    public GameObject SpeechBubbleGarage2;
    public GameObject SpeechBubbleGarage3;
    public GameObject SpeechBubbleGarage4;
    /// <summary>
    /// Speech-bubble driver. CoroutinePlayBuildingAudio calls PlayDialog(round, building) and then
    /// polls GetPlaying every 0.1 s, so each cutscene step waits on it.
    /// </summary>
    public SBHandler_Outside sbhandler;

    public GameObject Book;
    public GameObject PagePlane;
    public TLGFPowerBooks.PBook pBook;
    public Animator BookAnimator;
    public Animator PageAnimator;
    public Material MaterialPage2;
    /// <summary>
    /// Animator of the in-world gloop. initializeRound(5) fires its Gone trigger one second before
    /// the ninja game starts.
    /// </summary>
    public Animator gloopParent;
    /// <summary>
    /// Receives ShakeTrigger from initializeRound(1) when no building has been clicked six seconds
    /// after round 1 begins.
    /// </summary>
    public Animator gloopChild;
    public GameObject theBottleItself;

    /// <summary>
    /// Set true by every clickedBuilding method, and no method here sets it back to false. The
    /// round 1 shake hint therefore fires at most once, and only if nothing was clicked in the
    /// first six seconds.
    /// </summary>
    private bool firstTimeBuildingClicked = false;

    // Round 2, after building 1 is completed.
    public GameObject Tape;

    // Round 3, after building 2 is completed.
    public GameObject Document;

    // Round 4, after building 3 is completed.
    public GameObject Box;

    // Round 4, after building 3 is completed. Hides the bottle.
    public GameObject Cap;

    // Backup for changing materials!
    public GameObject theBottleItself2;

    // Backup for changing materials!
    public GameObject Tape2;

    // Backup for changing materials!
    public GameObject Document2;

    // Backup for changing materials!
    public GameObject Box2;

    // Backup for changing materials!
    public GameObject Cap2;

    // Gloop that shows up in Camera View (own camera).
    public GameObject gloopParent_camera_object;

    // Gloop that shows up in Camera View (own camera).
    public Animator gloopParent_camera;

    // Gloop that shows up in Camera View (own camera).
    public Animator gloopChild_camera;

    // Gloop that shows up in Camera View (own camera).
    public GameObject theBottleItself_camera;

    /// <summary>
    /// Prop shown in the round 2 building 1 cutscene. After the second dialog cue its Animator gets
    /// Remove, and the object is hidden one second later.
    /// </summary>
    public GameObject ConsignorTransportDocument;

    /// <summary>
    /// Prop shown in the round 3 building 3 cutscene. It gets Remove after the dialog cue and is
    /// deactivated about two seconds later.
    /// </summary>
    public GameObject PackerBox;

    // enemies
    public Animator Consigner;
    public Animator ConsignerHop;
    public Animator Labeler;
    public Animator LabelerHop;
    public Animator Packer;
    public Animator PackerHop;
    public Animator Classifier;
    public Animator ClassifierHop;
    public Animator GarageDoor1;
    public Animator GarageDoor2;
    public Animator GarageDoor3;
    //doors
    public Animator Door1;
    public Animator Door2;
    public Animator Door3;

    //Audio
    public float volume;
    public AudioSource BGM_Source;
    public AudioSource BGS_Source;
    /// <summary>
    /// Faded out over one second by every EnterBuilding method, together with BGS_Source and the
    /// singleton music source.
    /// </summary>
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


    //Building names.
    public GameObject Building1Text;
    /// <summary>
    /// Each of the four label objects needs an Animator with Show, Gone and Remove triggers and a
    /// TextMeshProUGUI whose text UpdateBuildingNames fills in.
    /// </summary>
    public GameObject Building2Text;
    public GameObject Building3Text;
    public GameObject Building4Text;

    public AudioClip Magic;

    //Variables to decide if the buildings can be clicked
    public bool toegangBuilding_1;

    /// <summary>
    /// Together with toegangBuilding_1, these flags decide whether CheckInput passes a click on to
    /// a building. Round setup opens them. In rounds 1 and 10 the cutscenes open them one at a
    /// time, and in round 1 each building closes its own flag again when it is clicked.
    /// </summary>
    public bool toegangBuilding_2;

    public bool toegangBuilding_3_DoorOpen;

    public bool toegangBuilding_4_Garage;


    /// <summary>
    /// Latched by updateOpeningCameraMovement while an opening camera clip plays. It is cleared the
    /// first frame the Animator leaves that clip, which also starts round 1.
    /// </summary>
    public bool movingToCenter;

    /// <summary>
    /// Set by Back and cleared by checkBackForInitializationRound once centerIdle is reached. While
    /// it is true, CheckInput ignores building clicks.
    /// </summary>
    public bool movingBack;

    /// <summary>
    /// Chosen per round by each clickedBuilding method. CoroutinePlayBuildingAudio reads it about
    /// two seconds later to add 0.4 s to its opening wait.
    /// </summary>
    public bool extremeZoomIn;

    private float wait;

    /// <summary>
    /// The last time value given to getWaitTime; it starts at 0.
    /// </summary>
    private float previousWait;

    /// <summary>
    /// Assigned in Start on every path. SkipToGame and the EnterBuilding methods call it, so they
    /// depend on Start having run first.
    /// </summary>
    private ScreenFader fadeScr;

    public int SceneNumb;

    /// <summary>
    /// Compared against 1, 2 and 3 in checkBackForInitializationRound to tell which round 6 bottle
    /// just finished. The three finishBottle flags below collect the results.
    /// </summary>
    private int round6Bottle;
    private bool finishBottleA;
    private bool finishBottleB;
    private bool finishBottleC;

    public AudioClip garage;
    /// <summary>
    /// AudioSource on this GameObject, fetched in Start. It plays the round 6 and round 7 intro
    /// clips at the current volume.
    /// </summary>
    private AudioSource source;

    private Vector3 screenSpace;
    private Vector3 offset;
    private Vector3 oldPostion;
    /// <summary>
    /// Position of this transform captured in Start on all three paths. CheckInput moves the
    /// transform back here after every raycast hit.
    /// </summary>
    private Vector3 startPosition;

    /// <summary>
    /// Seconds CoroutinePlayBuildingAudio waits for the camera to arrive: 2 for a normal zoom, 2 +
    /// 0.4 = 2.4 for an extreme one.
    /// </summary>
    private int buildingZoomWait = 2;
    /// <summary>
    /// Seconds the camera gloop's Remove clip is given before its object is deactivated.
    /// </summary>
    private float removeGloopWaitTime = 0.7f;


    private void Awake()
    {

    }

    // Start is called before the first frame update
    void Start()
    {
       // A pending guard intro cancels StartAtGuard. Control then falls through to the fresh-start
       // branch, which calls ContinueFirstLevel and clears playTheGuardIntro.
       if (Global.Instance.playTheGuardIntro)
        {
            Global.Instance.StartAtGuard = false;
        }

       // Guard path. It clears StartAtGuard so the next load does not repeat it, hides the menus
       // and labels, and jumps the camera to the guard with MoveCamera 6 and JumpGuard. It then
       // locks all four buildings in round 1 and hands control to LearnPlayDecision.
       if (Global.Instance.StartAtGuard == true)
       {
            Global.Instance.StartAtGuard = false;
            NoBuildingNames();
            MainMenu.SetActive(false);
            GoBackOption.SetActive(false);
            LoginMenuUI.SetActive(false);
            atMainGameplayScene = false;
            fadeScr = FindObjectOfType<ScreenFader>();
            fadeScr.DelayFade();
            Debug.Log("StartAtGuard, JumpGuard");
            anim.enabled = true;
            anim.SetInteger("MoveCamera", 6);
            anim.SetTrigger("JumpGuard");

            toegangBuilding_1 = false;
            toegangBuilding_2 = false;
            toegangBuilding_3_DoorOpen = false;
            toegangBuilding_4_Garage = false;
            Global.Instance.Round = 1;

            startPosition = transform.position;
            HideGloop();
            // Building clicks stay off on this path; StartGloopLearning turns
            // checkForBuildingClick back on later.
            Global.Instance.checkForBuildingClick = false;

            StartCoroutine(LearnPlayDecision());
        }
       else
        {
            
            // Return from an interior scene. The camera is jumped back (JumpBuilding2 when the
            // last building was 2) and all outlines are turned off. The bottle is shown again for
            // rounds 1 and 2, and Back reverses the stored camera move, which routes the return
            // through checkBackForInitializationRound.
            if(Global.Instance.ReturnFromInterior)
            {
                MainMenu.SetActive(false);
                GoBackOption.SetActive(false);
                LoginMenuUI.SetActive(false);

                // Set ScreenFader!
                fadeScr = FindObjectOfType<ScreenFader>();
                fadeScr.DelayFade();
                anim.enabled = true;
                if (Global.Instance.CurrentBuilding == 2)
                {
                    anim.SetTrigger("JumpBuilding2");
                }
                // EnableOutline switches all four outlines off. After the return,
                // checkBackForInitializationRound outlines them again, but only for rounds 2 to
                // 10.
                EnableOutline();
                Global.Instance.checkForBuildingClick = true;

                startPosition = transform.position;
                if (Global.Instance.Round == 1)
                {
                    Debug.Log("Go back to the first round!");
                    // Round 1 shows both the bottle renderers and the camera gloop; round 2 shows
                    // only the renderers.
                    this.ShowBottle(1, true);
                    gloopParent_camera.SetTrigger("Show");
                }
                else if (Global.Instance.Round == 2)
                {
                    this.ShowBottle(1, true);
                }

                // Get the previous scene back!
                Back();
            }
            else
            {
                // Fresh start. The labels and ribbon are hidden, then either the guard intro
                // continues or the login menu opens, and the round is reset to 1 with every
                // building locked.
                NoBuildingNames();
                Ribbon.SetActive(false);
                anim.enabled = true;

                // Also, set the fader to fade out if not!
                if (Global.Instance.playTheGuardIntro == true)
                {
                    LoginScript LS = FindObjectOfType<LoginScript>();
                    LS.ContinueFirstLevel();
                    Global.Instance.playTheGuardIntro = false;
                }
                else
                {
                    LoginMenu();
                }

                atMainGameplayScene = false;
                MainMenu.SetActive(false);
                GoBackOption.SetActive(false);

                fadeScr = FindObjectOfType<ScreenFader>();
                // DontFade here, where the other two paths use DelayFade.
                fadeScr.DontFade();

                toegangBuilding_1 = false;
                toegangBuilding_2 = false;
                toegangBuilding_3_DoorOpen = false;
                toegangBuilding_4_Garage = false;
                Global.Instance.Round = 1;

                startPosition = transform.position;
                HideGloop();
                Global.Instance.checkForBuildingClick = false;
            }
        }



        // Shared tail for all three paths: hide the ninja game, take the local AudioSource at full
        // volume, start the ambience now and the music one second later.
        GloopNinja.SetActive(false);
        source = GetComponent<AudioSource>();
        volume = 1.0f;

        //For any reason it starts playing after the animation? So delay before playing.
        Invoke("PlayBGM", 1f);

        BGS_Source.Play();

    }

    /// <summary>
    /// Public entry that replays the learning level. The coroutine waits on
    /// Global.Instance.LevelReplay, which some other component has to set back to false.
    /// </summary>
    public void StartLevelReplay()
    {
        StartCoroutine(StartLevelReplayCoroutine());
    }

    /// <summary>
    /// Waits 0.5 s, then activates and initializes the LearnPlay found in the scene. It polls
    /// LevelReplay every 0.2 s until it turns false and removes the level. After another 0.5 s it
    /// either starts the LoginScript conversation (SetLearn true) or jumps to the game through
    /// SkipToGame. If LevelReplay never clears, the coroutine waits forever.
    /// </summary>
    IEnumerator StartLevelReplayCoroutine()
    {
        yield return new WaitForSeconds(0.5f);

        // Play the level!
        LearnPlay LP = FindObjectOfType<LearnPlay>();
        LP.gameObject.SetActive(true);
        LP.Initialize();

        // Find the player. Check every 0.2 seconds to see if LevelReplay becomes false.
        while (Global.Instance.LevelReplay)
        {
           yield return new WaitForSeconds(0.2f);
        }

        LP.Remove();
        yield return new WaitForSeconds(0.5f);

        // Play the normal conversation, or start with the game.
        if (Global.Instance.SetLearn)
        {
            LoginScript LS = FindObjectOfType<LoginScript>();
            LS.StartConversation();
        }
        else
        {
            StartCoroutine(SkipToGame());
        }
    }

    /// <summary>
    /// Startup counterpart of StartLevelReplayCoroutine, run from the guard path in Start. With
    /// LevelReplay false it goes straight to GateHouseIntroStart. Otherwise it plays the level
    /// first and then calls GateHouseIntroStart when SetLearn is true, or SkipToGame when it is
    /// not.
    /// </summary>
    IEnumerator LearnPlayDecision()
    {
        Debug.Log("Replay: " + Global.Instance.LevelReplay);

        if (Global.Instance.LevelReplay)
        {
            yield return new WaitForSeconds(0.5f);

            // Play the level!
            LearnPlay LP = FindObjectOfType<LearnPlay>();
            LP.gameObject.SetActive(true);
            LP.Initialize();

            // Find the player. Check every 0.2 seconds to see if LevelReplay becomes false.
            while (Global.Instance.LevelReplay)
            {
                yield return new WaitForSeconds(0.2f);
            }

            LP.Remove();
            yield return new WaitForSeconds(0.5f);

            // Play the normal conversation, or start with the game.
            if (Global.Instance.SetLearn)
            {
                LoginScript LS = FindObjectOfType<LoginScript>();
                LS.GateHouseIntroStart();
            }
            else
            {
                StartCoroutine(SkipToGame());
            }
        }
        else
        {
            LoginScript LS = FindObjectOfType<LoginScript>();
            LS.GateHouseIntroStart();
        }
    }

    /// <summary>
    /// Skips the learning part. It ends the current scene on the fader with -1, jumps the camera
    /// with JumpGloopNinja two seconds later and marks the fader as starting. Two seconds after
    /// that it starts the ninja game, which sets Round to 999 and so locks building input.
    /// </summary>
    IEnumerator SkipToGame()
    {
        anim.enabled = true;
        fadeScr.EndScene(-1);

        yield return new WaitForSeconds(2f);
        anim.SetTrigger("JumpGloopNinja");
        fadeScr.sceneStarting = true;
        yield return new WaitForSeconds(2f);
        StartCoroutine(StartGloopNinja());
    }

    /// <summary>
    /// Invoked one second after Start. It starts the singleton music and sets its mute flag to the
    /// opposite of Global.Instance.EnableMusic.
    /// </summary>
    void PlayBGM()
    {
        Debug.Log("Play the BGM.");
        BGM_Singleton.Instance.GetComponent<AudioSource>().Play();
        if (Global.Instance.EnableMusic == false)
        {
            BGM_Singleton.Instance.GetComponent<AudioSource>().mute = true;
        } else
        {
            Debug.Log("mute the BGM");
            BGM_Singleton.Instance.GetComponent<AudioSource>().mute = false;
        }
    }


    /// <summary>
    /// Example: a normalizedTime of 0.4 gives true and 1.3 gives false, so a looping state reports
    /// false once its first loop is over.
    /// </summary>
    public bool AnimatorIsPlaying(Animator animator)
    {
        // True until layer 0's state has played one full pass.
        return animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
    }

    /// <summary>
    /// Handles at most one pending click per frame. The flag is cleared before the Round 999 check,
    /// so clicks made while the menu or ninja game runs are dropped, not queued.
    /// </summary>
    void CheckInput()
    {
        if (Global.Instance.clicked)
        {
            Global.Instance.clicked = false;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // if MainMenu is active, do not listen to input
            if (Global.Instance.Round == 999)
            {
                return;
            }

            // Only colliders within 100 units count. A miss leaves the transform alone; any hit,
            // building or not, resets it to startPosition.
            if (Physics.Raycast(ray, out RaycastHit hit, 100))
            {
                // The tag is read from hit.transform, which is the hit Rigidbody's object when
                // there is one, while the switch below uses the collider's own GameObject name. A
                // building's name must therefore sit on the object that carries the collider.
                if (hit.transform.tag == "Building")
                {
                    if (!movingBack)
                    {
                        // Not needed, but hey.
                        if (anim.GetCurrentAnimatorStateInfo(0).IsName("centerIdle"))
                        {
                            String CurrentBuildingName = hit.collider.gameObject.name;
                            Debug.Log(CurrentBuildingName);

                            // These names must match the GameObject.Find names in SetOutline and
                            // EnableOutline. Each case needs atMainGameplayScene and that
                            // building's toegangBuilding flag, and HideGloop runs before the click
                            // handler.
                            switch (CurrentBuildingName)
                            {
                                case "Building_1":
                                    if (atMainGameplayScene)
                                    {
                                        if(toegangBuilding_1)
                                        {
                                            HideGloop();
                                            this.clickedBuilding1();
                                        }
                                    }
                                    break;

                                case "Building_2":
                                    if (atMainGameplayScene)
                                    {
                                        if (toegangBuilding_2)
                                        {
                                            HideGloop();
                                            this.clickedBuilding2();
                                        }
                                    }
                                    break;

                                case "Building_3_DoorsOpen":

                                    if (atMainGameplayScene)
                                    {
                                        if (toegangBuilding_3_DoorOpen)
                                        {
                                            HideGloop();
                                            this.clickedBuilding3();
                                        }
                                    }
                                    break;



                                case "Building_4_Garage":
                                    if (atMainGameplayScene)
                                    {
                                        if (toegangBuilding_4_Garage)
                                        {
                                            HideGloop();
                                            this.clickedBuilding4();
                                        }
                                    }
                                    break;

                                

                                // Any other Building-tagged collider stores 0 and sends MoveCamera
                                // 0. A following Back then negates 0 and sends 0 again.
                                default:
                                    Global.Instance.ISMAnimationNumber = 0;
                                    anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
                                    break;


                            }
                        }
                    }
                    transform.position = startPosition;
                }
                else
                {
                    transform.position = startPosition;
                }
            }
        }
    }

    /// <summary>
    /// When this function is called, the learning scene is done.
    /// The next step is actually playing, in which the buildings can be selected.
    /// Then, the function that starts this up is also called. See SBHandler_Outside.Go back.
    /// </summary>
    public void StartGloopLearning()
    {
        // Then set Global.Instance.checkForBuildingClick to false after returning automatically.
        Global.Instance.checkForBuildingClick = true;
    }

    /// <summary>
    /// Order per frame: the opening-camera check may start round 1, then a click is handled, then a
    /// finished return may start the next round.
    /// </summary>
    void Update()
    {
        updateOpeningCameraMovement();

        CheckInput();

        checkBackForInitializationRound();
    }


    /// <summary>
    /// Records building 1 as current and picks the camera move from the round: extreme zoom
    /// (MoveCamera 5) or normal zoom (1). It then plays the building 1 sound and starts
    /// CoroutinePlayBuildingAudio. The zoom is extreme in rounds 1 to 4 and 10, normal in round 5,
    /// and in round 6 extreme only for bottle type 1. Any other round keeps the false set at the
    /// top.
    /// </summary>
    void clickedBuilding1()
    {
        extremeZoomIn = false;
        this.firstTimeBuildingClicked = true;
        Global.Instance.CurrentBuilding = 1;
        //Doe wat bij specifiek building 1 wordt geklikt.

        switch (Global.Instance.Round)
        {
            case 1:
                extremeZoomIn = true;
                // In round 1 building 1 removes its own outline and locks itself. Building 3's
                // cutscene is what opens it.
                this.SetOutline(1, false);
                this.toegangBuilding_1 = false;
                break;
            case 10:
                extremeZoomIn = true;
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
                extremeZoomIn = false;
                break;
            case 6:
                if (Global.Instance.BottleType == 1)
                {
                    extremeZoomIn = true;
                }
                else if (Global.Instance.BottleType == 2)
                {
                    extremeZoomIn = false;
                }
                else if (Global.Instance.BottleType == 3)
                {
                    extremeZoomIn = false;
                }
                break;

        }

        // All buildings become not outlined, except for the next building.
        if (Global.Instance.Round > 1 && Global.Instance.Round < 7)
        {
            // Rounds 2 to 6 clear every outline, and checkBackForInitializationRound restores them
            // after the return. Round 10 is outside this range, so its outlines stay on during the
            // visit.
            SetOutline(1, false);
            SetOutline(2, false);
            SetOutline(3, false);
            SetOutline(4, false);
        }

        AudioManager.Instance.PlayAudio(AudioManager.Instance.building1);

        if (extremeZoomIn)
        {

            if (Global.Instance.Round == 33)
            {
                Invoke("EnterBuilding1", 0.2f);
            }
            else
            {
                // Example: this 5 becomes -5 when Back runs, and the Animator uses the negative
                // value to leave building 1.
                Global.Instance.ISMAnimationNumber = 5;
                anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
                Invoke("EnableGoBack", 3f);
                StartCoroutine(CoroutinePlayBuildingAudio());
            }
        }
        else
        {
            Global.Instance.ISMAnimationNumber = 1;
            anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
            Invoke("EnableGoBack", 3f);
            StartCoroutine(CoroutinePlayBuildingAudio());
        }




    }

    /// <summary>
    /// Same flow as clickedBuilding1, with MoveCamera 2 for a normal zoom or 6 for an extreme one.
    /// The zoom is extreme in rounds 1 to 4 and 10; every round 6 bottle type keeps the normal
    /// zoom.
    /// </summary>
    void clickedBuilding2()
    {
        extremeZoomIn = false;
        this.firstTimeBuildingClicked = true;
        Global.Instance.CurrentBuilding = 2;

        switch (Global.Instance.Round)
        {
            case 1:
                extremeZoomIn = true;
                // Round 1: building 2 locks itself after the click. It is opened by building 1's
                // cutscene in round 1 and by building 1's scene in round 10.
                this.SetOutline(2, false);
                this.toegangBuilding_2 = false;
                break;
            case 10:
                extremeZoomIn = true;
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
                extremeZoomIn = false;
                break;
            case 6:
                if (Global.Instance.BottleType == 1)
                {
                    extremeZoomIn = false;
                }
                else if (Global.Instance.BottleType == 2)
                {
                    extremeZoomIn = false;
                }
                else if (Global.Instance.BottleType == 3)
                {
                    extremeZoomIn = false;
                }
                break;
        }

        // All buildings become not outlined, except for the next building.
        if (Global.Instance.Round > 1 && Global.Instance.Round < 7)
        {
            SetOutline(1, false);
            SetOutline(2, false);
            SetOutline(3, false);
            SetOutline(4, false);
        }

        AudioManager.Instance.PlayAudio(AudioManager.Instance.building2);

        if (extremeZoomIn)
        {
            Global.Instance.ISMAnimationNumber = 6;
            anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
            Invoke("EnableGoBack", 3f);
            StartCoroutine(CoroutinePlayBuildingAudio());
        }
        else
        {
            Global.Instance.ISMAnimationNumber = 2;
            anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
            Invoke("EnableGoBack", 3f);
            StartCoroutine(CoroutinePlayBuildingAudio());
        }




    }
    /// <summary>
    /// Same flow with MoveCamera 3 or 7. The zoom is extreme in rounds 1 to 4 and 10, and in round
    /// 6 only for bottle type 2.
    /// </summary>
    void clickedBuilding3()
    {
        extremeZoomIn = false;
        this.firstTimeBuildingClicked = true;
        Global.Instance.CurrentBuilding = 3;

        switch (Global.Instance.Round)
        {
            case 1:
                extremeZoomIn = true;
                this.SetOutline(3, false);
                // Round 1 lock. The garage scene in round 10 sets this flag true again.
                this.toegangBuilding_3_DoorOpen = false;
                break;
            case 10:
                extremeZoomIn = true;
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
                extremeZoomIn = false;
                break;
            case 6:
                if (Global.Instance.BottleType == 1)
                {
                    extremeZoomIn = false;
                }
                else if (Global.Instance.BottleType == 2)
                {
                    extremeZoomIn = true;
                }
                else if (Global.Instance.BottleType == 3)
                {
                    extremeZoomIn = false;
                }
                break;
        }

        // All buildings become not outlined, except for the next building.
        if (Global.Instance.Round > 1 && Global.Instance.Round < 7)
        {
            SetOutline(1, false);
            SetOutline(2, false);
            SetOutline(3, false);
            SetOutline(4, false);
        }

        AudioManager.Instance.PlayAudio(AudioManager.Instance.building3);

        if (extremeZoomIn)
        {
            Global.Instance.ISMAnimationNumber = 7;
            anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
            Invoke("EnableGoBack", 3f);

            if (Global.Instance.Round == 44)
            {
                Invoke("EnterBuilding3", 0.2f);
            }
            else
            {
                StartCoroutine(CoroutinePlayBuildingAudio());
            }
        }
        else
        {
            Global.Instance.ISMAnimationNumber = 3;
            anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
            Invoke("EnableGoBack", 3f);
            StartCoroutine(CoroutinePlayBuildingAudio());
        }
    }
    /// <summary>
    /// Garage variant with MoveCamera 4 or 8. The zoom is extreme in rounds 1 to 5 and 10, and in
    /// round 6 only for bottle type 3. It also hides clickHint, and unlike the other three it plays
    /// its sound after the outline step.
    /// </summary>
    void clickedBuilding4()
    {
        extremeZoomIn = false;
        this.firstTimeBuildingClicked = true;
        Global.Instance.CurrentBuilding = 4;

        clickHint.SetActive(false);

        switch (Global.Instance.Round)
        {
            case 1:
                extremeZoomIn = true;
                this.SetOutline(4, false);
                // Round 1 begins here: initializeRound(1) opens only the garage unless
                // gotomiddleBool is set, and this click closes it again. Returning from the garage
                // moves the game to round 10.
                this.toegangBuilding_4_Garage = false;
                break;
            case 10:
                extremeZoomIn = true;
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
            case 6:
                if (Global.Instance.BottleType == 1)
                {
                    extremeZoomIn = false;
                }
                else if (Global.Instance.BottleType == 2)
                {
                    extremeZoomIn = false;
                }
                else if (Global.Instance.BottleType == 3)
                {
                    extremeZoomIn = true;
                }
                break;
        }

        // All buildings become not outlined, except for the next building.
        if (Global.Instance.Round > 1 && Global.Instance.Round < 11)
        {
            // Unlike buildings 1 to 3, this range reaches 10, so in round 10 a garage click also
            // clears every outline.
            SetOutline(1, false);
            SetOutline(2, false);
            SetOutline(3, false);
            SetOutline(4, false);
        }

        if (extremeZoomIn)
        {
            float wait = 1.0f;

            AudioManager.Instance.PlayAudio(AudioManager.Instance.building4);


            Global.Instance.ISMAnimationNumber = 8;
            anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
            Invoke("EnableGoBack", 3f);
            StartCoroutine(CoroutinePlayBuildingAudio());
        }
        else
        {
            float wait = 1.0f;

            AudioManager.Instance.PlayAudio(AudioManager.Instance.building4);

            Global.Instance.ISMAnimationNumber = 4;
            anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
            Invoke("EnableGoBack", 3f);
            StartCoroutine(CoroutinePlayBuildingAudio());
        }



    }

    IEnumerator CoroutineOpenGarageDoors()
    {
        yield break;
    }

    IEnumerator CoroutineCloseGarageDoors()
    {
        yield break;
    }

    /// <summary>
    /// Wait until the building audio has been finished playing, then also play audio of building!
    /// </summary>
    IEnumerator CoroutinePlayBuildingAudio()
    {
        // Play the audio item.
        if (extremeZoomIn)
        {
            // An extreme zoom waits 2.4 s and a normal one 2 s before any dialog starts, giving
            // the camera time to arrive.
            yield return new WaitForSeconds(buildingZoomWait + 0.4f);
        }
        else
        {
            yield return new WaitForSeconds(buildingZoomWait);
        }
        // Delay in whole seconds for the outline that the round 1 scenes switch on as their last
        // step.
        int newDelay = 2;

        // Dispatch by round, then by building. Every listed branch starts the matching
        // speech-bubble dialog and waits on GetPlaying. Rounds 5 and 6 and most buildings in
        // rounds 2 to 4 do nothing more. A round with no case here, such as 7, skips straight to
        // Back.
        switch(Global.Instance.Round)
        {
            case 1:
                switch (Global.Instance.CurrentBuilding)
                {
                    // Cutscene introducing gloop, and the building.
                    case 1:
                        // Pattern used throughout: this loop ends when the dialog stops or when
                        // something else sets Global.Instance.StartScene, the cue to start the
                        // visuals during the dialog. StartScene is reset to false at once, so the
                        // next such loop waits for a fresh cue.
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);
                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        // While the speechbubble is still talking. 
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        Debug.Log("show");

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // The gloop is removed only after the whole dialog. removeGloopWaitTime
                        // lets the Remove clip play before the object is deactivated.
                        gloopParent_camera.SetTrigger("Remove");
                        Debug.Log("remove");
                        yield return new WaitForSeconds(removeGloopWaitTime);
                        gloopParent_camera_object.SetActive(false);

                        // With building 1 done in round 1, building 2 is outlined two seconds
                        // later and becomes clickable at once.
                        SetOutline(2, true, newDelay);
                        toegangBuilding_2 = true;


                        break;
                    case 2:
                        // Round 1 classifier scene. The dialog and the camera gloop start
                        // together, and the 0.5 s wait gives Show time to play before the cue
                        // loop.
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        // Sprinkle in, play the sound again
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        yield return new WaitForSeconds(0.5f);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;
                        yield return new WaitForSeconds(0.2f);

                        // Start the Classifier animation.
                        anim.SetBool("boolClassifier", true);
                        yield return new WaitForSeconds(0.3f);

                        // Force size for the hop. The classifier gets a push of (-16, 0, 16), the
                        // loop waits until its local z reaches 12.45, and an equal opposite push
                        // stops it. One second later a second opposite push sends it back until z
                        // falls to 11.75996, where a final push stops that motion and the hop
                        // ends.
                        float velocity = 16f;

                        // Open the door.
                        Door2.SetTrigger("Open");
                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(-velocity, 0, velocity));
                        ClassifierHop.SetTrigger("Hopping");
                        yield return new WaitForSeconds(0.5f);

                        // Some boundaries needed, because the enemy can stop within those boundaries?
                        gloopParent_camera.SetBool("toConsignor", true);
                        // If the classifier never reaches z 12.45 (for example if it is blocked),
                        // this loop keeps waiting, and so does the rest of the scene.
                        while (Classifier.gameObject.transform.localPosition.z < 12.45f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(velocity, 0, -velocity));
                        yield return new WaitForSeconds(1f);

                        // He finishes his run, and returns.
                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(velocity, 0, -velocity));

                        // Tape appears on the backup bottle while the gloop's toConsignor flag is
                        // still on.
                        UpdateGloopGraphic(2);
                        yield return new WaitForSeconds(0.5f);
                        
                        gloopParent_camera.SetBool("toConsignor", false);

                        while (Classifier.gameObject.transform.localPosition.z > 11.75996f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(-velocity, 0, velocity));
                        ClassifierHop.SetTrigger("Stop");

                        Door2.SetTrigger("Close");
                        yield return new WaitForSeconds(0.5f);

                        anim.SetBool("boolClassifier", false);

                        yield return new WaitForSeconds(0.5f);

                        // Each of these two cue loops in a row waits for one StartScene cue and
                        // then clears it, unless the dialog has already stopped. Only after both
                        // does the gloop leave.
                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Global.Instance.StartScene = false;

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Global.Instance.StartScene = false;

                        gloopParent_camera.SetTrigger("Remove");

                        yield return new WaitForSeconds(removeGloopWaitTime);
                        gloopParent_camera_object.SetActive(false);
                        yield return new WaitForSeconds(1.0f);


                        // Waits out the rest of the dialog so that Back does not move the camera
                        // while the bubble still plays.
                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 3:
                        // Round 1 building 3 runs like building 1, but it ends by opening building
                        // 1.
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        // While the speechbubble is still talking. 
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        Debug.Log("show");

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        gloopParent_camera.SetTrigger("Remove");
                        Debug.Log("remove");
                        yield return new WaitForSeconds(removeGloopWaitTime);
                        gloopParent_camera_object.SetActive(false);

                        // Building 1 is outlined two seconds later and becomes clickable at once.
                        SetOutline(1, true, newDelay);
                        toegangBuilding_1 = true;
                        break;
                    case 4:
                        // Round 1 garage. The camera gloop is shown and is not removed, and no
                        // building is opened here, because the return from the garage starts round
                        // 10.
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        // While the speechbubble is still talking. 
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        Debug.Log("show");

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }


                        if (dontPlayAudio() == false)
                        {
                            float delayTime = 0f;
                            yield return new WaitForSeconds(delayTime);
                        }
                        break;
                }

                break;
            // Round 10 repeats round 1's scenes but leaves the camera gloop visible at the end.
            // The same chain opens 2 after 1, 1 after 3 and 3 after the garage, and returning from
            // building 2 starts round 2.
            case 10:

                switch (Global.Instance.CurrentBuilding)
                {
                    // Cutscene introducing consigner (interacting with the gloop).
                    case 1:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        // While the speechbubble is still talking. 
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        Debug.Log("show");

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        
                        Debug.Log("remove");

                        // Opens building 2 right away, with no outline change.
                        toegangBuilding_2 = true;

                        break;
                    case 2:
                        // Same classifier run and tape swap as in round 1, but the camera gloop
                        // stays shown afterwards.
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        // Same as above, but this time getting the classifier.
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        yield return new WaitForSeconds(0.5f);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;
                        yield return new WaitForSeconds(0.2f);

                        // Start the Classifier animation.
                        anim.SetBool("boolClassifier", true);
                        yield return new WaitForSeconds(0.3f);

                        float velocity = 16f;

                        // Open the door.
                        Door2.SetTrigger("Open");
                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(-velocity, 0, velocity));
                        ClassifierHop.SetTrigger("Hopping");
                        yield return new WaitForSeconds(0.5f);

                        // Some boundaries needed, because the enemy can stop within those boundaries?
                        gloopParent_camera.SetBool("toConsignor", true);
                        while (Classifier.gameObject.transform.localPosition.z < 12.45f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(velocity, 0, -velocity));
                        yield return new WaitForSeconds(1f);

                        // He finishes his run, and returns.
                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(velocity, 0, -velocity));


                        UpdateGloopGraphic(2);
                        yield return new WaitForSeconds(0.5f);
                        gloopParent_camera.SetBool("toConsignor", false);

                        while (Classifier.gameObject.transform.localPosition.z > 11.75996f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Classifier.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(-velocity, 0, velocity));
                        ClassifierHop.SetTrigger("Stop");

                        Door2.SetTrigger("Close");
                        yield return new WaitForSeconds(0.5f);

                        anim.SetBool("boolClassifier", false);

                        // Yield return for double conversation2.
                        yield return new WaitForSeconds(0.5f);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Global.Instance.StartScene = false;

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Global.Instance.StartScene = false;

                        yield return new WaitForSeconds(1.0f);


                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 3:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        // While the speechbubble is still talking. 
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        Debug.Log("show");

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Opens building 1 right away, with no outline change.
                        toegangBuilding_1 = true;

                        break;
                    case 4:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        // While the speechbubble is still talking. 
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        Debug.Log("show");

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }


                        if (dontPlayAudio() == false)
                        {
                            float delayTime = 0f;
                            yield return new WaitForSeconds(delayTime);
                        }

                        // The round 10 garage scene ends by opening building 3.
                        toegangBuilding_3_DoorOpen = true;

                        break;
                }

                break;
            // Round 2: building 1 plays the consignor scene and the others play dialog only.
            // Returning from building 1 starts round 3.
            case 2:
                switch (Global.Instance.CurrentBuilding)
                {
                    // Cutscene introducing consigner (interacting with the gloop).
                    case 1:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        // Sprinkle in, play the sound again
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        yield return new WaitForSeconds(0.5f);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        // Start the Consigner animation.
                        anim.SetBool("boolConsigner", true);
                        yield return new WaitForSeconds(0.5f);

                        // The consignor's push is (-35, 0, -3.5), ten times stronger along x. The
                        // loop waits until its local x passes -22, an equal opposite push stops
                        // it, and the transport document appears. A second opposite push sends it
                        // back until x reaches -20.831, where a last push stops it.
                        float velocity = 3.5f;

                        // Open the door.
                        Door1.SetTrigger("Open");
                        Consigner.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(10.0f * -velocity, 0, -velocity));
                        ConsignerHop.SetTrigger("Hopping");
                        yield return new WaitForSeconds(1f);

                        // Some boundaries needed, because the enemy can stop within those boundaries?
                        while (Consigner.gameObject.transform.localPosition.x > -22.0f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Consigner.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(10.0f * velocity, 0, velocity));
                        yield return new WaitForSeconds(0.5f);

                        ConsignorTransportDocument.SetActive(true);
                        yield return new WaitForSeconds(1f);

                        // He finishes his run, and returns.
                        Consigner.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(10.0f * velocity, 0, velocity));

                        while (Consigner.gameObject.transform.localPosition.x < -20.831f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Consigner.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(10.0f * -velocity, 0, -velocity));
                        ConsignerHop.SetTrigger("Stop");

                        Door1.SetTrigger("Close");
                        yield return new WaitForSeconds(0.5f);

                        anim.SetBool("boolConsigner", false);

                        // Yield return for double conversation2.
                        yield return new WaitForSeconds(0.5f);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Global.Instance.StartScene = false;
                        // After the cue, the document's Remove clip gets one second before the
                        // document is added to the backup bottle and the prop is hidden.
                        ConsignorTransportDocument.GetComponent<Animator>().SetTrigger("Remove");

                        yield return new WaitForSeconds(1.0f);

                        UpdateGloopGraphic(3);
                        ConsignorTransportDocument.SetActive(false);


                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        break;
                    case 2:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        break;
                    case 3:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);
                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        break;
                    case 4:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);
                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                }
                break;


            // Round 3: building 3 plays the packer scene and the others play dialog only.
            // Returning from building 3 starts round 4.
            case 3:
                switch (Global.Instance.CurrentBuilding)
                {
                    case 1:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 2:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    // Cutscene introducing the packer (interacting with the gloop).
                    case 3:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        // Sprinkle in, play the sound again
                        gloopParent_camera_object.SetActive(true);
                        gloopParent_camera.SetTrigger("Show");
                        yield return new WaitForSeconds(0.5f);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        // Now we can start the scene! 
                        Global.Instance.StartScene = false;

                        yield return new WaitForSeconds(0.2f);
                        // The camera gloop heads for the packer 1.5 s before the warehouse camera
                        // state and the door open. It is hidden one second after the packer starts
                        // moving.
                        gloopParent_camera.SetBool("toPacker", true);
                        yield return new WaitForSeconds(1.5f);
                        // Start the Packer animation.
                        anim.SetBool("boolWarehouse", true);

                        // The packer's push is (-16, 0, 40), and it is stopped once its local z
                        // passes 12.92. The box appears, and a second opposite push in the same
                        // frame sends it back at once until z falls to 11.097. A last push then
                        // stops it.
                        float velocity = 16f;

                        // Open the door.
                        Door3.SetTrigger("Open");
                        Packer.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(-velocity, 0, 2.5f * velocity));
                        PackerHop.SetTrigger("Hopping");
                        yield return new WaitForSeconds(1f);

                        gloopParent_camera_object.SetActive(false);

                        // Some boundaries needed, because the enemy can stop within those boundaries?
                        while (Packer.gameObject.transform.localPosition.z < 12.92f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Packer.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(velocity, 0, 2.5f * -velocity));
                        PackerBox.SetActive(true);

                        // He finishes his run, and returns.

                        Packer.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(velocity, 0, 2.5f * -velocity));
                        // Some boundaries needed, because the enemy can stop within those boundaries?
                        while (Packer.gameObject.transform.localPosition.z > 11.097f)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Packer.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(-velocity, 0, 2.5f * velocity));
                        PackerHop.SetTrigger("Stop");

                        Door3.SetTrigger("Close");
                        yield return new WaitForSeconds(0.5f);

                        anim.SetBool("boolWarehouse", false);

                        yield return new WaitForSeconds(0.5f);

                        while (sbhandler.GetPlaying() && Global.Instance.StartScene == false)
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        Global.Instance.StartScene = false;
                        PackerBox.GetComponent<Animator>().SetTrigger("Remove");


                        // The box replaces the bottle, cap, tape and document on the backup
                        // objects while the box prop's Remove clip plays.
                        UpdateGloopGraphic(4);

                        yield return new WaitForSeconds(1f);
                        // Sprinkle in again.
                        gloopParent_camera_object.SetActive(true);
                        // Reset and then Show 0.1 s later replay the appear clip on the
                        // reactivated gloop.
                        gloopParent_camera.SetTrigger("Reset");
                        yield return new WaitForSeconds(0.1f);
                        gloopParent_camera.SetTrigger("Show");

                        yield return new WaitForSeconds(1f);

                        PackerBox.SetActive(false);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }

                        break;
                    case 4:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                }
                break;
            // Round 4: only the garage differs. It hides both boxes and removes the camera gloop
            // one second into the final dialog, and returning from it starts round 5.
            case 4:
                switch (Global.Instance.CurrentBuilding)
                {
                    case 1:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 2:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 3:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 4:
                        // Laatste dialoog.
                        UpdateGloopGraphic(5);
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        yield return new WaitForSeconds(1f);
                        gloopParent_camera.SetTrigger("Remove");
                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                }
                break;


            case 5:
                switch (Global.Instance.CurrentBuilding)
                {
                    case 1:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 2:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 3:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 4:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                }
                break;
            // Round 6 plays dialog only. Which bottle was finished is tallied on the return, in
            // checkBackForInitializationRound.
            case 6:
                switch (Global.Instance.CurrentBuilding)
                {
                    case 1:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 2:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 3:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                    case 4:
                        sbhandler.PlayDialog(Global.Instance.Round, Global.Instance.CurrentBuilding);

                        while (sbhandler.GetPlaying())
                        {
                            yield return new WaitForSeconds(0.1f);
                        }
                        break;
                }
                break;
        }


        // Back to the center after being done talking.
        Debug.Log("Running Back()");

        // Every branch ends here. Back reverses the camera move and sets movingBack, which hands
        // control to checkBackForInitializationRound.
        Back();
    }


    // Check if the audio of gloop, as well as the speech bubbles needs to play, depending on the language that is selected.
    bool dontPlayAudio()
    {
        // True only for LanguageID 2.
        return Global.Instance.LanguageID == 2;
    }

    // Set the total wait time of the displayed line, depending on the current.
    public void setWaitTotal(float time)
    {
        float x = time;

        float test = 0.0f;
    }

    // Check if the audio wait time needs to proceed.
    public float getWaitTime(float time)
    {
        // Example: calls with 3 and then 5 return 3 and then 2, since previousWait starts at 0 and
        // keeps the last time passed in.
        float temp = time - previousWait;
        previousWait = time;
        return temp;
    }


    /// <summary>
    /// Public entry to round setup. The coroutine can wait several seconds before it opens
    /// buildings, so those flags change later than the call.
    /// </summary>
    public void initializeRound(int roundId)
    {
        StartCoroutine(CoroutineInitializeRound(roundId));
    }

    IEnumerator CoroutineInitializeRound(int roundId)
    {
        // Handled ids are 1, 10, 2, 3, 4, 5, 6 and 7. Every case except 1 writes the id into
        // Global.Instance.Round; round 1 relies on Start having already set it. Most cases open
        // and outline all four buildings, while round 5 locks them for the ninja game.
        switch (roundId)
        {
            case 1:
                // With these colliders off, the 100-unit raycast in CheckInput can no longer stop
                // on the terrain or ground.
                terrain.GetComponent<TerrainCollider>().enabled = false;
                ground.GetComponent<BoxCollider>().enabled = false;

                this.ShowBuildingNames();

                Debug.Log("Initialize Round 1");
                Debug.Log("MenuScript CourseID = " + MenuScript.CourseID);

                gloopParent_camera.SetTrigger("Show");
                this.ShowBottle(1, true);

                clickHint.SetActive(true);

                yield return new WaitForSeconds(1f);

                // gotomiddleBool opens all four buildings at once. Otherwise only the garage opens
                // below, and the round 1 scenes open the others one by one.
                if (Global.Instance.gotomiddleBool)
                {
                    this.SetOutline(1, true);
                    this.SetOutline(2, true);
                    this.SetOutline(3, true);
                    this.SetOutline(4, true);
                    toegangBuilding_1 = true;
                    toegangBuilding_2 = true;
                    toegangBuilding_3_DoorOpen = true;
                    toegangBuilding_4_Garage = true;
                }


                toegangBuilding_4_Garage = true;
                this.SetOutline(4, true);

                // Wiggle the glooptrigger
                yield return new WaitForSeconds(5f);



                // Six seconds into round 1 with nothing clicked yet, the in-world gloop shakes as
                // a hint.
                if (!firstTimeBuildingClicked)
                {
                    gloopChild.SetTrigger("ShakeTrigger");
                }
                break;
            case 10:
                Debug.Log("Initialize extra round for Classifier.");
                // Round 10 opens everything at once but reuses round 1's chained scenes. Round 2
                // starts only after a visit to building 2.
                Global.Instance.Round = 10;
                toegangBuilding_1 = true;
                toegangBuilding_2 = true;
                toegangBuilding_3_DoorOpen = true;
                toegangBuilding_4_Garage = true;

                this.SetOutline(1, true);
                this.SetOutline(2, true);
                this.SetOutline(3, true);
                this.SetOutline(4, true);
                break;
            case 2:
                Debug.Log("Initialize Round 2");
                Global.Instance.Round = 2;
                // The building labels fade out over one second while this case opens the
                // buildings.
                StartCoroutine(this.RemoveBuildingNames());

                toegangBuilding_1 = true;
                toegangBuilding_2 = true;
                toegangBuilding_3_DoorOpen = true;
                toegangBuilding_4_Garage = true;

                // Outline alle gebouwen.
                this.SetOutline(1, true);
                this.SetOutline(2, true);
                this.SetOutline(3, true);
                this.SetOutline(4, true);
                break;
            case 3:
                Global.Instance.Round = 3;
                toegangBuilding_1 = true;
                toegangBuilding_2 = true;
                toegangBuilding_3_DoorOpen = true;
                toegangBuilding_4_Garage = true;

                // Outline alle gebouwen.
                this.SetOutline(1, true);
                this.SetOutline(2, true);
                this.SetOutline(3, true);
                this.SetOutline(4, true);
                break;
            case 4:
                Global.Instance.Round = 4;
                toegangBuilding_1 = true;
                toegangBuilding_2 = true;
                toegangBuilding_3_DoorOpen = true;
                toegangBuilding_4_Garage = true;

                this.SetOutline(1, true);
                this.SetOutline(2, true);
                this.SetOutline(3, true);
                this.SetOutline(4, true);
                break;
            case 5:
                // Round 5 hands over to the ninja game. One second after Gone, StartGloopNinja
                // sets Round to 999, and all four buildings are locked and un-outlined.
                Global.Instance.Round = 5;
                // Remove the gloop, prepare the game by prompting the guard to spawn.
                gloopParent.GetComponent<Animator>().SetTrigger("Gone");
                yield return new WaitForSeconds(1f);
                StartCoroutine(this.StartGloopNinja());

                toegangBuilding_1 = false;
                toegangBuilding_2 = false;
                toegangBuilding_3_DoorOpen = false;
                toegangBuilding_4_Garage = false;


                this.SetOutline(1, false);
                this.SetOutline(2, false);
                this.SetOutline(3, false);
                this.SetOutline(4, false);
                break;
            case 6:
                Global.Instance.Round = 6;

                // The buildings open only after the intro clip has played in full, using the
                // clip's length as the wait.
                source.PlayOneShot(Round6_Intro, volume);
                var delayTime = Round6_Intro.length;

                // Wait until the audio is done playing!
                yield return new WaitForSeconds(delayTime);

                toegangBuilding_1 = true;
                toegangBuilding_2 = true;
                toegangBuilding_3_DoorOpen = true;
                toegangBuilding_4_Garage = true;
                this.SetOutline(1, true);
                this.SetOutline(2, true);
                this.SetOutline(3, true);
                this.SetOutline(4, true);
                break;

            case 7:
                Global.Instance.Round = 7;

                source.PlayOneShot(Round7_Intro, volume);
                delayTime = Round7_Intro.length;

                // Wait until the audio is done playing!
                yield return new WaitForSeconds(delayTime);

                toegangBuilding_1 = true;
                toegangBuilding_2 = true;
                toegangBuilding_3_DoorOpen = true;
                toegangBuilding_4_Garage = true;
                this.SetOutline(1, true);
                this.SetOutline(2, true);
                this.SetOutline(3, true);
                this.SetOutline(4, true);
                break;
        }
    }

    // Calling ShowBottle at the end of the StartAnimation, maximum of 3 times (when the new bottles comes out of the tap).
    public void ShowBottle(int id, bool eval)
    {
        // The id is only logged. eval switches every Renderer under this GameObject, the same set
        // HideGloop turns off.
        Debug.Log("Show the bottle.");
        Debug.Log("Show the bottle is set to " + eval + " for id " + id);

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.enabled = eval;
        }
    }

    IEnumerator RemoveBuildingNames()
    {
        // Each label gets one second for its Remove clip before it is deactivated.
        Building1Text.GetComponent<Animator>().SetTrigger("Remove");
        Building2Text.GetComponent<Animator>().SetTrigger("Remove");
        Building3Text.GetComponent<Animator>().SetTrigger("Remove");
        Building4Text.GetComponent<Animator>().SetTrigger("Remove");
        yield return new WaitForSeconds(1f);
        Building1Text.SetActive(false);
        Building2Text.SetActive(false);
        Building3Text.SetActive(false);
        Building4Text.SetActive(false);
    }


    // Doe hier wat bij het openen van de camera animatie, het inbewegen van het start centrum naar en weer terug.
    void updateOpeningCameraMovement()
    {
        // Animations for the first time opening the app.
        if (AnimatorIsPlaying(anim))
        {

            // Latches only during the first pass of either opening state, so the flag is set as
            // soon as the opening clip begins.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("moveToCenter") || anim.GetCurrentAnimatorStateInfo(0).IsName("Move_Guard_to_Default"))
            {
                movingToCenter = true;
            }

        }

        if (movingToCenter)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("moveToCenter") || anim.GetCurrentAnimatorStateInfo(0).IsName("Move_Guard_to_Default"))
            {
                // Once the clip has played past its end, MoveCamera 41 lets the Animator move on
                // from it.
                if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
                {
                    Global.Instance.ISMAnimationNumber = 41;
                    anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
                }
            }

        }

        if (movingToCenter)
        {
            // The latch clears the first frame layer 0 is in neither opening state. The scene then
            // becomes playable and round 1 is set up.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("moveToCenter"))
            {
                if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Move_Guard_to_Default"))
                {
                    Debug.Log("Done moving to center!");
                    movingToCenter = false;
                    atMainGameplayScene = true;
                    this.initializeRound(1);
                }
            }

        }

    }

    // Doe hier wat na het teruggaan van een building.
    void checkBackForInitializationRound()
    {
        // Stops the outline refresh below from running on a return that just started a new round;
        // initializeRound sets that round's outlines itself.
        bool startedNewRound = false;

        if (movingBack)
        {
            // Runs once per return: only after the camera reaches centerIdle, and movingBack is
            // then cleared.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("centerIdle"))
            {
                // Round advance table as (round, building) to next round: (1, garage) to 10, (10,
                // 2) to 2, (2, 1) to 3, (3, 3) to 4, (4, garage) to 5. (5, garage) sets 999, which
                // stops CheckInput. Any other return keeps the current round.
                if (Global.Instance.Round == 1 && Global.Instance.CurrentBuilding == 4)
                {
                    this.initializeRound(10);
                    startedNewRound = true;

                }
                else if (Global.Instance.Round == 10 && Global.Instance.CurrentBuilding == 2)
                {
                    this.initializeRound(2);
                    startedNewRound = true;

                }
                else if (Global.Instance.Round == 2 && Global.Instance.CurrentBuilding == 1)
                {
                    this.initializeRound(3);
                    startedNewRound = true;

                }
                else if (Global.Instance.Round == 3 && Global.Instance.CurrentBuilding == 3)
                {
                    this.initializeRound(4);
                    startedNewRound = true;

                }
                else if (Global.Instance.Round == 4 && Global.Instance.CurrentBuilding == 4)
                {
                    this.initializeRound(5);
                    startedNewRound = true;
                }
                else if (Global.Instance.Round == 5 && Global.Instance.CurrentBuilding == 4)
                {
                    Global.Instance.Round = 999;
                }


                if (Global.Instance.Round == 6)
                {
                    // Each bottle counts only from its own building: bottle 1 from the garage, 2
                    // from building 1, 3 from building 3. The flags persist, so round 7 starts on
                    // the return that completes the third.
                    if (round6Bottle == 1 && Global.Instance.CurrentBuilding == 4)
                    {
                        finishBottleA = true;
                    }
                    if (round6Bottle == 2 && Global.Instance.CurrentBuilding == 1)
                    {
                        finishBottleB = true;
                    }
                    if (round6Bottle == 3 && Global.Instance.CurrentBuilding == 3)
                    {
                        finishBottleC = true;
                    }
                    if (finishBottleA && finishBottleB && finishBottleC)
                    {
                        initializeRound(7);
                    }
                }

                // If not outlining yet, set the building to next outline.
                if (Global.Instance.Round >= 2 && Global.Instance.Round < 11 && !startedNewRound)
                {
                    // Rounds 2 to 10 outline all four buildings again after a return that did not
                    // start a round. Round 1 and round 999 keep their outlines as they are.
                    this.SetOutline(1, true);
                    this.SetOutline(2, true);
                    this.SetOutline(3, true);
                    this.SetOutline(4, true);
                }

                movingBack = false;

            }
        }
    }

    // Deze gaan niet afgemaakt worden door een animation event.
    public void EnableGoBack()
    {


    }

    // Is eigenlijk ground level.
    public void Back()
    {
        // Example: after building 1's extreme zoom the stored 5 becomes -5. The result is written
        // back to Global.Instance, so a second Back in a row flips it to 5 again.
        Global.Instance.ISMAnimationNumber = -Global.Instance.ISMAnimationNumber; // * -1
        anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
        GoBackOption.SetActive(false);
        ShowGloop();
        // Blocks building clicks until checkBackForInitializationRound sees centerIdle.
        movingBack = true;
    }

    public void EnterBuilding1()
    {
        Debug.Log("Enter building 1.");
        // Each EnterBuilding method passes its own value to EndScene (555 for buildings 1 and 4, 1
        // for building 2, 2 for building 3). It also fades the music and both ambience sources
        // over one second.
        fadeScr.EndScene(555);
        StartCoroutine(AudioFadeOut.FadeOut(BGM_Singleton.Instance.GetComponent<AudioSource>(), 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(BGS_Source, 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(Building2_BGS, 1.0f));
    }

    public void EnterBuilding2()
    {
        Debug.Log("Enter building 2.");
        fadeScr.EndScene(1);
        StartCoroutine(AudioFadeOut.FadeOut(BGM_Singleton.Instance.GetComponent<AudioSource>(), 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(BGS_Source, 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(Building2_BGS, 1.0f));
    }
    public void EnterBuilding3()
    {
        Debug.Log("Enter building 3.");
        fadeScr.EndScene(2);
        StartCoroutine(AudioFadeOut.FadeOut(BGM_Singleton.Instance.GetComponent<AudioSource>(), 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(BGS_Source, 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(Building2_BGS, 1.0f));
    }
    public void EnterBuilding4()
    {
        Debug.Log("Enter building 4.");
        fadeScr.EndScene(555);
        StartCoroutine(AudioFadeOut.FadeOut(BGM_Singleton.Instance.GetComponent<AudioSource>(), 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(BGS_Source, 1.0f));
        StartCoroutine(AudioFadeOut.FadeOut(Building2_BGS, 1.0f));
    }

    public void EnableOutline()
    {
        // Finds each building by name and switches its outline component off. GameObject.Find
        // returns only active objects, so the buildings must be active here.
        GameObject.Find("Building_1").GetComponent<Cromos.OutlineTarget>().enabled = false;
        GameObject.Find("Building_2").GetComponent<Cromos.OutlineTarget>().enabled = false;
        GameObject.Find("Building_3_DoorsOpen").GetComponent<Cromos.OutlineTarget>().enabled = false;
        GameObject.Find("Building_4_Garage").GetComponent<Cromos.OutlineTarget>().enabled = false;
    }


    public void SetOutline(int buildingId, bool eval, int delayTime = 0)
    {
        // Runs through a coroutine so an outline change can be delayed by whole seconds, as with
        // the 2 s used after the round 1 scenes.
        StartCoroutine(CoroutineSetOutline(buildingId, eval, delayTime));
    }

    IEnumerator CoroutineSetOutline(int buildingId, bool eval, int delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        // Ids outside 1 to 4 are ignored.
        switch (buildingId)
        {
            case 1:
                GameObject.Find("Building_1").GetComponent<Cromos.OutlineTarget>().enabled = eval;
                break;
            case 2:
                GameObject.Find("Building_2").GetComponent<Cromos.OutlineTarget>().enabled = eval;
                break;
            case 3:
                GameObject.Find("Building_3_DoorsOpen").GetComponent<Cromos.OutlineTarget>().enabled = eval;
                break;
            case 4:
                GameObject.Find("Building_4_Garage").GetComponent<Cromos.OutlineTarget>().enabled = eval;
                break;

            default:
                break;
        }
    }



    public void EnableMainMenu()
    {
        MainMenu.SetActive(true);
    }
    public void StartGame()
    {
        // Sends MoveCamera 8, the same value as the garage's extreme zoom, hides the main menu and
        // opens the login menu three seconds later.
        Global.Instance.ISMAnimationNumber = 8;
        anim.SetInteger("MoveCamera", Global.Instance.ISMAnimationNumber);
        MainMenu.SetActive(false);
        Invoke("LoginMenu", 3f);
    }

    // Tijdens gebruik van language instellen bij keuze op login menu (zoals deze vb), wordt het bijgewerkt.
    public void LoginMenu()
    {
        // Activated before the Open trigger so that its Animator runs, then CheckSkip is called on
        // the LoginScript attached to InitScripts.
        LoginMenuUI.SetActive(true);
        LoginMenuUI.GetComponent<Animator>().SetTrigger("Open");
        InitScripts.GetComponent<LoginScript>().CheckSkip();
        Debug.Log("animating login menu");
    }

    public void UpdateBuildingNames()
    {
        // LanguageID 1 to 4 map to index 0 to 3 of each TextManager array. Any other id leaves the
        // labels unchanged.
        if (Global.Instance.LanguageID == 1)
        {
            Building1Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building1[0];
            Building2Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building2[0];
            Building3Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building3[0];
            Building4Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building4[0];

        }
        else if (Global.Instance.LanguageID == 2)
        {
            Building1Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building1[1];
            Building2Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building2[1];
            Building3Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building3[1];
            Building4Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building4[1];
        }
        else if (Global.Instance.LanguageID == 3)
        {
            Building1Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building1[2];
            Building2Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building2[2];
            Building3Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building3[2];
            Building4Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building4[2];
        }
        else if (Global.Instance.LanguageID == 4)
        {
            Building1Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building1[3];
            Building2Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building2[3];
            Building3Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building3[3];
            Building4Text.gameObject.GetComponent<TextMeshProUGUI>().text = TextManager.Instance.Building4[3];
        }

    }

    IEnumerator StartGloopNinja()
    {
        Debug.Log("StartGloopNinja()");

        // Round 999 makes CheckInput drop every click while the ninja game runs.
        Global.Instance.Round = 999;


        GloopNinja.SetActive(true);

        GloopNinja.GetComponent<GloopNinja>().BeforeGame();

        yield break;
    }

    private void ShowBuildingNames()
    {
        // Labels are activated before their text is set and Show is triggered, so their Animators
        // run. NoBuildingNames and RemoveBuildingNames undo this in two different ways.
        Building1Text.SetActive(true);
        Building2Text.SetActive(true);
        Building3Text.SetActive(true);
        Building4Text.SetActive(true);
        UpdateBuildingNames();
        Building1Text.GetComponent<Animator>().SetTrigger("Show");
        Building2Text.GetComponent<Animator>().SetTrigger("Show");
        Building3Text.GetComponent<Animator>().SetTrigger("Show");
        Building4Text.GetComponent<Animator>().SetTrigger("Show");
    }
    private void NoBuildingNames()
    {
        // Only fires Gone; the objects stay active, unlike in RemoveBuildingNames.
        Building1Text.GetComponent<Animator>().SetTrigger("Gone");
        Building2Text.GetComponent<Animator>().SetTrigger("Gone");
        Building3Text.GetComponent<Animator>().SetTrigger("Gone");
        Building4Text.GetComponent<Animator>().SetTrigger("Gone");
    }

    /// <summary>
    /// This function makes Gloop invisible.
    /// </summary>
    private void HideGloop()
    {
        // Same renderer set that ShowBottle switches, so ShowBottle with true makes it visible
        // again.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            r.enabled = false;
        }
    }

    private void ShowGloop()
    {
    }


    private void UpdateGloopGraphic(int round)
    {
        // The backup objects change by stage: 2 adds the tape, 3 adds the document, 4 swaps the
        // bottle, cap, tape and document for the box, and 5 hides both boxes. Any other value does
        // nothing.
        if (round == 2)
        {
            Tape2.SetActive(true);
        }
        else if (round == 3)
        {
            Document2.SetActive(true);
        }
        else if (round == 4)
        {
            Box2.SetActive(true);
            theBottleItself2.SetActive(false);
            Cap2.SetActive(false);
            Tape2.SetActive(false);
            Document2.SetActive(false);
        }
        else if (round == 5)
        {
            Box.SetActive(false);
            Box2.SetActive(false);
        }
    }
}
