/*
 * Runs a scripted classifier scene. After a camera entry, a coroutine plays the dialogue for round
 * 1 or round 2 and shows the ADR book and page with the UN code. It then flags the return and
 * fades out the scene and the music. Each spoken line starts a gesture coroutine that drives
 * Classifier animator parameters on timed steps; once the speech bubble finishes its text,
 * AfterWaitCheck stops that coroutine and resets the face. Any round other than 1 or 2 goes
 * straight to the exit steps.
 */
using TLGFPowerBooks;
using UnityEngine;

public class Building2 : MonoBehaviour
{
    public AudioSource BGM_Source;
    public AudioClip AudioRound1;
    public AudioClip AudioRound2;
    public AudioClip AudioRound3;
    public AudioClip AudioRound4;
    public AudioClip AudioRound5;
    public AudioClip AudioRound6;
    public AudioClip Magic;
    public AudioClip Fanfare;
    public GameObject SpeechBubble1;
    public GameObject Book;
    public GameObject PagePlane;
    public PBook pBook;
    public Animator BookAnimator;
    public Animator PageAnimator;
    public Material MaterialPage2;
    public Animator MainCamera;
    public Animator Classifier;
    private ScreenFader fadeScr;
    private AudioSource source;
    private float volume;
    private float delayTime;
    private float wait;
    /// <summary>
    /// Holds the time of the last getWaitTime request; it persists across calls and across all
    /// gesture coroutines and is not reset in this class.
    /// </summary>
    private float previousWait;
    /// <summary>
    /// Handle of the running gesture coroutine, kept so AfterWaitCheck can stop it.
    /// </summary>
    private Coroutine coroutine;

    private void Awake()
    {
        Debug.Log("Scene 2 Awake method.");
    }

    void Start()
    {
        Debug.Log("Starting Scene 1.");
        volume = Global.Instance.Volume;
        source = GetComponent<AudioSource>();
        PagePlane.SetActive(false);
        fadeScr = FindObjectOfType<ScreenFader>();
        MainCamera.SetTrigger("Enter");
        StartCoroutine(Script());
        Invoke("PlayBGM", 0.5f);
    }

    private void PlayBGM()
    {
        
    }

    System.Collections.IEnumerator Script()
    {
        Debug.Log("Running the Script.");
        Debug.Log("Round = " + Global.Instance.Round);
        
        yield return new WaitForSeconds(3);
        if (Global.Instance.Round == 1)
        {
            source.PlayOneShot(AudioRound1, volume);
            delayTime = AudioRound1.length;
            Classifier.SetTrigger("body_Calm");
            SpeechBubble1.SetActive(true);
            var sb = SpeechBubble1.GetComponent<SpeechBubbleInstance>();
            sb.Show();
            Classifier.SetBool("talking", true);
            sb.SetText("Ah, hello, we’ve been expecting you. We wondered if a newbie would be asked to bring this muck back to us for classifying.");
            sb.OnlyRemoveText(true);
            coroutine = StartCoroutine(Classifier1(delayTime));
            // Polls every 0.1 s until the bubble reports its text is done, so the bubble, not the
            // audio length, paces each line.
            while (sb._showingText) {
                yield return new WaitForSeconds(0.1f);
            }
            // If the line ends before the 5 s gesture schedule, this stops the gesture coroutine
            // early, so the next line starts with normal brows and talking off.
            AfterWaitCheck();
            sb.SetText("If it’s dangerous, we’ll find it in the ADR table and be able to give it a unique UN code that will help every step of the way from here.");
            sb.OnlyRemoveText(false);
            coroutine = StartCoroutine(Classifier2(delayTime));
            while (sb._showingText) {
                yield return new WaitForSeconds(0.1f);
            }
            AfterWaitCheck();
            // Book sequence: the book moves in, the magic sound plays 0.3 s later, the book opens
            // 2 s after that, and then the page plane is revealed and animated.
            BookAnimator.SetTrigger("Move");
            yield return new WaitForSeconds(0.3f);
            source.PlayOneShot(Magic, volume);
            yield return new WaitForSeconds(2);
            pBook.OpenBook();
            yield return new WaitForSeconds(0.25f);
            PagePlane.SetActive(true);
            PageAnimator.SetTrigger("Show");
            yield return new WaitForSeconds(1);
            sb.SetText("There, I’ve got the code. It’s UN -1744, Bromine. Lovely!");
            coroutine = StartCoroutine(Classifier3(delayTime));
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            AfterWaitCheck();
            // Teardown runs in reverse order: the page is hidden, the book is closed, then the
            // book is removed, with short waits between so each animation starts after the one
            // before.
            Classifier.SetBool("talking", false);
            PageAnimator.SetTrigger("Remove");
            yield return new WaitForSeconds(0.3f);
            pBook.CloseBook();
            yield return new WaitForSeconds(0.3f);
            BookAnimator.SetTrigger("Remove");
            yield return new WaitForSeconds(3);
        }
        else if (Global.Instance.Round == 2) {
            // Round 2 plays no voice clip but still takes delayTime from AudioRound1's length.
            delayTime = AudioRound1.length;
            Classifier.SetTrigger("body_Calm");
            SpeechBubble1.SetActive(true);
            var sb = SpeechBubble1.GetComponent<SpeechBubbleInstance>();
            sb.Show();
            Classifier.SetBool("talking", true);
            sb.SetText("Ahh, you’ve brought me something new. Lovely. ");
            sb.OnlyRemoveText(true);
            coroutine = StartCoroutine(Classifier1(delayTime));
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            AfterWaitCheck();
            sb.SetText("Right, let me look that up in the ADR table for you.");
            sb.OnlyRemoveText(false);
            coroutine = StartCoroutine(Classifier2(delayTime));
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            AfterWaitCheck();
            BookAnimator.SetTrigger("Move");
            yield return new WaitForSeconds(0.3f);
            source.PlayOneShot(Magic, volume);
            yield return new WaitForSeconds(2);
            pBook.OpenBook();
            yield return new WaitForSeconds(0.25f);
            PagePlane.SetActive(true);
            // Swaps the page to the round 2 material before it is shown; round 1 keeps whatever
            // material the plane already has.
            PagePlane.GetComponent<Renderer>().material = MaterialPage2;
            PageAnimator.SetTrigger("Show");
            yield return new WaitForSeconds(1);
            sb.SetText("Hey presto! It’s UN-1662, Nitrobenzene. Now this needs the correct paperwork before it continues on its journey.");
            coroutine = StartCoroutine(Classifier3(delayTime));
            while (sb._showingText)
            {
                yield return new WaitForSeconds(0.1f);
            }
            AfterWaitCheck();
            Classifier.SetBool("talking", false);
            PageAnimator.SetTrigger("Remove");
            yield return new WaitForSeconds(0.3f);
            pBook.CloseBook();
            yield return new WaitForSeconds(0.3f);
            BookAnimator.SetTrigger("Remove");
            yield return new WaitForSeconds(3);
        }

        // Exit steps for every round: flag the return for the next scene, fade to scene 0, and
        // fade the background music over 1 s.
        Global.Instance.ReturnFromInterior = true;
        Debug.Log(Global.Instance.ReturnFromInterior);
        fadeScr.EndScene(0);
        StartCoroutine(AudioFadeOut.FadeOut(BGM_Source, 1f));
    }

    /// <summary>
    /// Gesture timeline for one line: talking starts at once, inquisitive brows at 2 s, then normal
    /// brows and talking off at 5 s, with each step's wait taken from getWaitTime.
    /// </summary>
    private System.Collections.IEnumerator Classifier1(float delayTime)
    {
        setWaitTotal(delayTime);
        Classifier.SetBool("Talking", true);
        var wait = getWaitTime(2f);
        yield return new WaitForSeconds(wait);
        Classifier.SetTrigger("Brows - Inquisitive");
        wait = getWaitTime(5f);
        yield return new WaitForSeconds(wait);
        Classifier.SetTrigger("Brows - Normal");
        Classifier.SetBool("Talking", false);
    }

    private System.Collections.IEnumerator Classifier2(float delayTime)
    {
        setWaitTotal(delayTime);
        Classifier.SetBool("Talking", true);
        var wait = getWaitTime(2f);
        yield return new WaitForSeconds(wait);
        // Unlike the other two, this timeline waves the body instead of changing the brows.
        Classifier.SetTrigger("body_Wave");
        wait = getWaitTime(5f);
        yield return new WaitForSeconds(wait);
        Classifier.SetBool("Talking", false);
    }

    private System.Collections.IEnumerator Classifier3(float delayTime)
    {
        setWaitTotal(delayTime);
        Classifier.SetBool("Talking", true);
        var wait = getWaitTime(2f);
        yield return new WaitForSeconds(wait);
        Classifier.SetTrigger("Brows - Inquisitive");
        wait = getWaitTime(5f);
        yield return new WaitForSeconds(wait);
        Classifier.SetTrigger("Brows - Normal");
        Classifier.SetBool("Talking", false);
    }

    private void ResetClassifier()
    {
        Classifier.SetTrigger("Brows - Normal");
        Classifier.SetBool("Talking", false);
    }

    bool dontPlayAudio() {
        return Global.Instance.LanguageID == 2;
    }

    public void setWaitTotal(float time)
    {
        var total = time;
        var length = 0f;
    }

    /// <summary>
    /// Turns an absolute time into the wait since the previous request. With previousWait at 0,
    /// getWaitTime(2) returns 2 and getWaitTime(5) then returns 3, which places the steps at 2 s
    /// and 5 s.
    /// </summary>
    public float getWaitTime(float time)
    {
        var wait = time - previousWait;
        previousWait = time;
        return wait;
    }

    /// <summary>
    /// The null check covers a call made before any gesture coroutine has started; the reset runs
    /// either way.
    /// </summary>
    private void AfterWaitCheck() {
        if (coroutine != null) StopCoroutine(coroutine);
        ResetClassifier();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
