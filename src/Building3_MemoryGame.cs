/*
 * Drives the packaging scene. On replays it offers a learn-or-play choice, then either runs a
 * scripted classifier tutorial on UN numbers and containment types or skips it, and finally runs a
 * timed card-matching game whose mistake count sets a star rating and a score. Coroutines hand off
 * in a fixed order: LearnPlayDecision, then Script or SkipToGame, then StartMemoryGame, EndGame
 * and CoroutineAfterGame, each polling a Global flag or window state before it moves on. Update
 * forwards mouse clicks to the card game through a raycast and adds up play time. After the score
 * and progress windows close, the scene fades back to Main.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Building3_MemoryGame : MonoBehaviour
{
    private int score;
    public GameObject scoreWindow;
    public GameObject Confetti;
    public GameObject Confetti1;
    public GameObject Confetti2;
    public GameObject Confetti3;
    public GameObject ConfettiConstant;
    public GameObject[] ConfettiArray;
    public Memory MemoryGame;
    public GameObject PlaneUN;
    public GameObject PlaneName;
    public Material MaterialUN;
    public Material MaterialName;
    public AudioClip AudioRound1;
    public AudioClip Fanfare;
    public int correct;
    public int incorrect;
    public GameObject SpeechBubble1;
    public GameObject SpeechDir;
    public GameObject Trophy;
    public GameObject Book;
    public GameObject PagePlane;
    public Animator MainCamera;
    public Animator Classifier;
    private ScreenFader fadeScr;
    private AudioSource source;
    private float volume;
    private float delayTime;
    private float wait;
    private float previousWait;
    /// <summary>
    /// Seconds added every frame by Update; StartMemoryGame zeroes it, so time spent in the
    /// tutorial is not counted.
    /// </summary>
    private float _timePlayed;
    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    void Start()
    {
        volume = Global.Instance.Volume;
        source = GetComponent<AudioSource>();
        // Starts the shared background music only if it is not already playing, so a track that is
        // already playing keeps going.
        if (!BGM_Singleton.Instance.GetComponent<AudioSource>().isPlaying) { BGM_Singleton.Instance.GetComponent<AudioSource>().Play(); }
        fadeScr = FindObjectOfType<ScreenFader>();
        MainCamera.SetTrigger("Enter");

        StartCoroutine(LearnPlayDecision());

    }

    private IEnumerator LearnPlayDecision() {
        // On a replay the player picks learn or play, and the choice is read from
        // Global.Instance.SetLearn once LevelReplay has been cleared.
        if (Global.Instance.LevelReplay) {
            yield return new WaitForSeconds(0.5f);
            var learnPlay = FindObjectOfType<LearnPlay>();
            learnPlay.gameObject.SetActive(true);
            learnPlay.Initialize();
            // Polls until LevelReplay turns false; this class never clears that flag itself.
            while (Global.Instance.LevelReplay)
            {
                yield return new WaitForSeconds(0.2f);
            }
            learnPlay.Remove();
            yield return new WaitForSeconds(0.5f);
            if (Global.Instance.SetLearn)
            {
                StartCoroutine(Script());
            }
            else {
                StartCoroutine(SkipToGame());
            }
        }
        else
        {
            StartCoroutine(Script());
        }
    }

    /// <summary>
    /// Skips the dialogue but keeps the same camera move, card setup and paused start that Script
    /// ends with.
    /// </summary>
    private IEnumerator SkipToGame() {
        MainCamera.SetTrigger("ToTable");
        SpeechDir.SetActive(false);
        yield return new WaitForSeconds(2);
        MemoryGame.EnableCardObjects();
        MemoryGame.SetPause(true);
        yield return new WaitForSeconds(2);

        StartCoroutine(StartMemoryGame());
    }

    /// <summary>
    /// In the tutorial, each line waits, polled every 0.1 s, until the bubble stops showing text;
    /// camera triggers and material swaps happen between lines.
    /// </summary>
    private IEnumerator Script()
    {
        yield return new WaitForSeconds(2);

        delayTime = AudioRound1.length;
        SpeechBubble1.SetActive(true);
        {
            var sb = SpeechBubble1.GetComponent<SpeechBubbleInstance>();
            sb.Show();
            sb.SetAnimator(Classifier);
            sb.SetText(string.Empty);
            sb.SetText("Welcome to my world: packaging! It’s my job to take you through the basics of packaging.");
            sb.OnlyRemoveText(true);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            sb.SetText("But before we think about packaging, we need to know what we’re putting in the package.");
            sb.OnlyRemoveText(false);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }

            MainCamera.SetTrigger("Box");
            SpeechDir.SetActive(false);
            yield return new WaitForSeconds(1.5f);
            sb.SetText("In the production plant they use the ADR to find the right UN number, like this.");
            sb.OnlyRemoveText(true);
            // The UN plane's material changes 2 s into this line, between Infinite and Finite(2).
            sb.Infinite();
            yield return new WaitForSeconds(2);
            PlaneUN.GetComponent<Renderer>().material = MaterialUN;
            sb.Finite(2);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // The proper shipping name plane follows the same pattern.
            sb.SetText("Most people don’t know all of the UN numbers off-by-heart, so we need to show the proper shipping name too.");
            sb.Infinite();
            yield return new WaitForSeconds(2);
            PlaneName.GetComponent<Renderer>().material = MaterialName;
            sb.Finite(2);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            sb.SetText("With that information, we can think about what kind of container or package to use.");
            sb.OnlyRemoveText(false);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            MainCamera.SetTrigger("Box");
            SpeechDir.SetActive(true);
            yield return new WaitForSeconds(3);
            sb.SetText("There are twelve types of containment in ADR. ‘Containment’ includes bulk containers, tank vehicles, and smaller packaging, like boxes. ");
            sb.OnlyRemoveText(true);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            sb.SetText("Instead of just giving you a long list of these, I want to see how much you can figure out on your own.");
            sb.OnlyRemoveText(false);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            MainCamera.SetTrigger("ToTable");
            SpeechDir.SetActive(false);
            yield return new WaitForSeconds(2);
            sb.SetText("We’re going to look at ten types of containments and packaging using a memory game.");
            sb.OnlyRemoveText(false);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // The cards are enabled but the game stays paused until StartMemoryGame calls
            // SetPause(false).
            MemoryGame.EnableCardObjects();
            MemoryGame.SetPause(true);
            yield return new WaitForSeconds(2);
            sb.SetText("Ten of these cards show pictures, and the other ten are descriptions. You need to match them together.");
            sb.OnlyRemoveText(true);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            sb.SetText("For example, here is a picture of “composite packaging” and here is the matching description...");
            sb.OnlyRemoveText(false);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            // Shows the example pair, which Unpreview hides again 2 s later.
            MemoryGame.PreviewCards(3);
            yield return new WaitForSeconds(2);
            MemoryGame.Unpreview();
            yield return new WaitForSeconds(1);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            sb.SetText("Good luck!");
            sb.OnlyRemoveText(false);
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
        yield return new WaitForSeconds(0.5f);
        // Waits out the ready-to-play animation before the game clock starts.
        GlobalMethods.Instance.ReadyToPlayAnimation();
        while (GlobalMethods.Instance.ReadyToPlayPlaying()) { 
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(StartMemoryGame());
    }

    private IEnumerator StartMemoryGame()
    {
        _timePlayed = 0f;
        MemoryGame.SetPause(false);
        Global.Instance.PlayingGame = true;
        // Because of the 0.5 s polling, EndGame can start up to half a second after PlayingGame
        // turns false.
        while (Global.Instance.PlayingGame)
        {
            yield return new WaitForSeconds(0.5f);
        }
        StartCoroutine(EndGame());
    }

    public void setWaitTotal(float time)
    {
        var total = time;
        var length = 0f;
    }

    public float getWaitTime(float time)
    {
        var wait = time - previousWait;
        previousWait = time;
        return wait;
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0)) {
            TryToSelect();
        }
        // This keeps counting after the game ends: EndGame rounds the value only after its own 2 s
        // of waits, so those seconds and any polling delay are included.
        _timePlayed += Time.deltaTime;
    }

    IEnumerator EndGame()
    {
        var moves = MemoryGame.GetMoves();
        var mistakes = MemoryGame.GetWrongMoves();
        Debug.Log("moves: " + moves);
        Debug.Log("mistakes: " + mistakes);
        yield return new WaitForSeconds(1);
        source.PlayOneShot(Fanfare, volume);
        yield return new WaitForSeconds(1);

        int stars = 0;
        int _timePlayedRound = Mathf.RoundToInt(_timePlayed);
        // Stars by mistakes: 25 or more gives 1, 5 to 24 gives 2, under 5 gives 3.
        if (mistakes >= 25)
        {
            stars = 1;
        }
        else if (mistakes >= 5)
        {
            stars = 2;
        }
        else
        {
            stars = 3;
        }

        Debug.Log("stars variable is " + stars);

        // The score is 859 per star plus 100 minus 3 per rounded second. For example, 3 stars in
        // 20 s gives 2577 + 40 = 2617, and 2 stars in 50 s gives 1718 - 50 = 1668. The time term
        // turns negative after 33 s.
        score = (stars * 859) + (100 - _timePlayedRound * 3);
        scoreWindow.GetComponent<ScoreWindow>().SetScenarioId(31);
        // The three messages line up with 1, 2 and 3 stars in order, matching the mistake
        // thresholds above.
        scoreWindow.GetComponent<ScoreWindow>().SetMessages("Ouch, rough start! Try making less mistakes.", "Almost there, just make less than 5 mistakes!", "Amazing! Your talent can't be boxed!");
        scoreWindow.GetComponent<ScoreWindow>().SetStars(stars);
        scoreWindow.GetComponent<ScoreWindow>().CanGetTrophy(false);
        GlobalMethods.Instance.LeaderboardUpdated();
        GlobalMethods.Instance.RemoveRibbon();
        scoreWindow.SetActive(true);

        // stars is always between 1 and 3 at this point, so scenario 32 is unlocked after every
        // finished game.
        if(stars > 0)
        Global.Instance.UnlockScenario(32);
        if (stars == 1)
        {
        }
        else if (stars == 2)
        {
            scoreWindow.SetActive(true);
            yield return new WaitForSeconds(0.5f);
        }
        else if (stars == 3)
        {
            scoreWindow.SetActive(true);
            yield return new WaitForSeconds(1f);
        }
        // Waits until AfterGame, or anything else, hides the score window.
        while (scoreWindow.activeSelf) {
            yield return new WaitForSeconds(0.2f);
        }
        StartCoroutine(CoroutineAfterGame());
    }

    /// <summary>
    /// Hiding the score window is what lets EndGame move on to CoroutineAfterGame.
    /// </summary>
    public void AfterGame() {
        scoreWindow.SetActive(false);
    }

    /// <summary>
    /// Fades to Main only once the DragUIScript found here reports closed, checked every 0.2 s
    /// after a 1 s delay.
    /// </summary>
    IEnumerator CoroutineAfterGame() {
        GlobalMethods.Instance.AfterGame();
        DragUIScript dragUI = FindObjectOfType<DragUIScript>();
        GlobalMethods.Instance.OpenProgressWindow();
        yield return new WaitForSeconds(1);
        while (dragUI.IsOpen()) {
            yield return new WaitForSeconds(0.2f);
        }
        fadeScr.EndScene("Main");
    }

    /// <summary>
    /// The trophy hides at once, while the confetti winds down in the coroutine.
    /// </summary>
    public void CloseTrophyWindow()
    {
        StartCoroutine(CoroutineCloseTrophyWindow());
        Trophy.SetActive(false);
    }

    /// <summary>
    /// Only particle systems two levels below Confetti are changed. Setting their startLifetime to
    /// 0 makes new particles die at once, while existing ones keep playing for 10 s until Confetti
    /// is disabled.
    /// </summary>
    IEnumerator CoroutineCloseTrophyWindow()
    {
        foreach (Transform confetti in Confetti.transform)
        {
            foreach (Transform C in confetti.transform)
            {
                var main = C.transform.gameObject.GetComponent<ParticleSystem>().main;
                main.startLifetime = 0f;
            }
        }
        yield return new WaitForSeconds(10);
        Confetti.SetActive(false);
    }

    private void TryToSelect()
    {
        // The card under the mouse, if any, is handed to the memory game.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            // Whatever collider the ray hits first is passed on, card or not, and MemoryGame
            // decides what to do with it.
            MemoryGame.SelectCard(hit.collider.gameObject);
        }
    }
}
