/*
 * Plays scripted speech-bubble conversations at four outdoor buildings, chosen by a round number
 * and a building number; building 3 has two speakers. A caller starts one with PlayDialog, which
 * runs CoroutinePlayDialog as a Unity coroutine. For each line, the coroutine sets text on a
 * bubble's SpeechBubbleInstance and then polls that bubble's _showingText flag every 0.1 seconds
 * until it clears. Between lines it sets Animator parameters, the Global.Instance.StartScene flag
 * and sounds. Start must run first so the five close-up bubbles are tied to their characters'
 * Animators, and _playing (read through GetPlaying) lets callers wait for a conversation to
 * finish.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every inspector reference that a chosen branch touches must be assigned in the scene, and each
/// bubble object must carry a SpeechBubbleInstance component. Otherwise that branch throws when it
/// reaches the reference, and _playing is never set back to false.
/// </summary>
public class SBHandler_Outside : MonoBehaviour
{
    public GameObject SpeechBubbleGuard;
    public GameObject SpeechBubbleGarage1;
    public GameObject SpeechBubbleGarage2;
    public GameObject SpeechBubbleGarage3;
    public GameObject SpeechBubbleGarage4;

    /// <summary>
    /// Bubbles come in pairs per speaker. The plain ones (SB1, SB2, SB3Packer, SB3Labeller) are
    /// used only inside round 6 branches. The _Close ones are used everywhere else and are the ones
    /// bound to an Animator in Start.
    /// </summary>
    public GameObject SB1;
    public GameObject SB1_Close;

    public GameObject SB2;
    public GameObject SB2_Close;

    public GameObject SB3Packer;
    public GameObject SB3Labeller;
    public GameObject SB3Packer_Close;
    public GameObject SB3Labeller_Close;

    public GameObject SB4Driver;
    /// <summary>
    /// Every driver line in every round and bottle type goes through this close-up bubble.
    /// </summary>
    public GameObject SB4Driver_Close;

    /// <summary>
    /// Characters whose Animator parameters are set between lines. Consignor and Driver use the
    /// bool HandUp, and Driver also uses the triggers Laugh, Stern, Neutral, Nod and Sad. These
    /// names must match parameters in each controller. Classifier, Packer and Labeller are only
    /// handed to bubbles in Start.
    /// </summary>
    public Animator Consignor;
    public Animator Classifier;
    public Animator Packer;
    public Animator Labeller;
    public Animator Driver;

    /// <summary>
    /// True while CoroutinePlayDialog runs: it is set at the coroutine's first step and cleared at
    /// its last. For a round or building with no branch, the coroutine never yields, so the flag is
    /// already false again by the time PlayDialog returns.
    /// </summary>
    private bool _playing;

    /// <summary>
    /// Handle of the coroutine most recently started by PlayDialog; each call overwrites it.
    /// </summary>
    private Coroutine _coroutine;

    // Start is called before the first frame update
    void Start()
    {
        // Binds each close-up bubble to the Animator of the character who speaks through it, one
        // pairing per line. The plain bubbles used in round 6 get no Animator here. GetComponent
        // returns null if a bubble lacks SpeechBubbleInstance, so the chained call would throw.
        SB1_Close.GetComponent<SpeechBubbleInstance>().SetAnimator(Consignor);
        SB2_Close.GetComponent<SpeechBubbleInstance>().SetAnimator(Classifier);

        SB3Packer_Close.GetComponent<SpeechBubbleInstance>().SetAnimator(Packer);
        SB3Labeller_Close.GetComponent<SpeechBubbleInstance>().SetAnimator(Labeller);

        SB4Driver_Close.GetComponent<SpeechBubbleInstance>().SetAnimator(Driver);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Starts the conversation as a coroutine on this object and returns at once; the dialog then
    /// advances over later frames. A second call while one is running starts another coroutine
    /// alongside the first rather than replacing it.
    /// </summary>
    public void PlayDialog(int round, int building)
    {
        _coroutine = StartCoroutine(CoroutinePlayDialog(round, building));
    }

    /// <summary>
    /// Chooses a script by round (1, 10, 2, 3, 4 or 6) and then by building (1 to 4); round 6 first
    /// picks by Global.Instance.BottleType. Each line follows the same pattern: SetText, optionally
    /// OnlyRemoveText, then a loop polling _showingText every 0.1 seconds. A line that finishes
    /// between polls is therefore noticed up to 0.1 seconds late. WaitForSeconds uses scaled time,
    /// so Time.timeScale stretches or freezes every pause here.
    /// </summary>
    IEnumerator CoroutinePlayDialog(int round, int building)
    {
       
        // Set before any branch so that GetPlaying reports true from the very first frame of the
        // conversation.
        _playing = true;

        
        // Round 1: buildings 1, 3 and 4 turn the item away because it has no classification.
        // Building 2 runs a timed analysis that ends with a UN code.
        if (round == 1)
        {
            if (building == 1)
            {


                // HandUp stays raised for the whole first line and is lowered only once the
                // polling loop sees that line finish.
                Consignor.SetBool("HandUp",true);
                // The bubble object is activated before its component is fetched and shown; the
                // same order is used in every branch.
                SB1_Close.SetActive(true);
                SpeechBubbleInstance sb = SB1_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                // The greeting is the first of three lines spoken through the same bubble without
                // it being removed in between.
                sb.SetText("Hello, welcome—hey what’s that, do you need a hand?");

                // In this block, true is passed for the two lines that the same bubble follows
                // with another line, and false for the closing line before Remove.
                sb.OnlyRemoveText(true);
                // Polls every 0.1 seconds until the bubble clears _showingText. If the flag never
                // clears, this branch never ends and _playing stays true.
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                Consignor.SetBool("HandUp", false);

                // Raises the shared StartScene flag on Global.Instance, then pauses 1 second
                // before the next line. Nothing in this class ever sets the flag back to false.
                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(1);

                // This follows the StartScene pause with no further Animator call; the consignor's
                // hand is already down.
                sb.SetText("Yuck! That looks nasty. What on earth is it?");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);


                

                sb.SetText("I’m sorry, I can’t help you with it unless I know exactly what product it is, what class, what it might do… for the paperwork to be right, you know?");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);



                // Each branch ends by calling Remove on every bubble it used and then deactivating
                // their objects, so the next PlayDialog call finds them inactive.
                sb.Remove();
                SB1_Close.SetActive(false);
            }
           
            else if (building == 2)
            {

                
                // The classifier speaks through SB2_Close with no Animator calls in this class;
                // the pacing comes from the StartScene waits alone.
                SB2_Close.SetActive(true);
                SpeechBubbleInstance sb = SB2_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                // Greeting and the "hold on" line run back to back; only the second passes false
                // before the long pause.
                sb.SetText("Ah, hello, we’ve been expecting you. We wondered if a newbie would be asked to bring this muck back to us for classifying.");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.SetText("Hold on while I’ll take this inside for chemical analysis.");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                // About 7 seconds pass between the end of the "hold on" line and the result, with
                // no new text set; round 10 uses 6.5 seconds here.
                yield return new WaitForSeconds(7);

                sb.SetText("Analysis complete!");
                // The right clip plays as soon as the result text is set, while that line is still
                // showing.
                AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);

                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                // A short 0.5-second pause separates the result from the line giving the code.
                yield return new WaitForSeconds(0.5f);

                sb.SetText("I’ve got the code. It’s UN 1662, Nitrobenzene. Lovely!");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                // StartScene is set again here with no wait after it, so the next line follows at
                // once.
                Global.Instance.StartScene = true;


                sb.SetText("Now that we know what this is, you need to get the correct paperwork ready before it continues on its journey.");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                // Closing hint; false is passed before the bubble is removed.
                sb.SetText("I don’t think you’ll have a problem guessing which building to take it to next...will you?");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.Remove();
                SB2_Close.SetActive(false);
            }

            else if(building == 3)
            {
               
                // The packer speaks first. The labeller's bubble is activated only after the
                // packer's second line has finished, and both stay active until the end of the
                // branch.
                SB3Packer_Close.SetActive(true);
                SpeechBubbleInstance sbP = SB3Packer_Close.GetComponent<SpeechBubbleInstance>();
                sbP.Show();
                sbP.SetText("Hello there. Have you got something for me to pack?");

                sbP.OnlyRemoveText(true);
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);

                // A 1-second StartScene pause separates the packer's two lines.
                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(1);

                sbP.SetText("Oh, I see. Well what is that? How much more of it is going? Is it dangerous?");
                sbP.OnlyRemoveText(false);
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);




                SB3Labeller_Close.SetActive(true);
                SpeechBubbleInstance sbL = SB3Labeller_Close.GetComponent<SpeechBubbleInstance>();
                sbL.Show();
                // No OnlyRemoveText call is made for the labeller's line, unlike the packer's
                // lines.
                sbL.SetText("Hang on a minute, I'm not sure we should even touch it. No paperwork, no classification…no chance! Try the office.");
                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);


                // Both bubbles are removed together only after the labeller's line ends.
                sbP.Remove();
                sbL.Remove();
                SB3Packer_Close.SetActive(false);
                SB3Labeller_Close.SetActive(false);
            }

            else if(building == 4)
            {
              
                // HandUp and the Laugh trigger are set together before the greeting. HandUp is
                // lowered and Stern fired only after the 1-second StartScene pause.
                Driver.SetBool("HandUp", true);
                Driver.SetTrigger("Laugh");
                SB4Driver_Close.SetActive(true);
                SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                sbD.Show();
                sbD.SetText("Hello! What’s that?");
                sbD.OnlyRemoveText(true);
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(1);
                Driver.SetBool("HandUp", false);
                Driver.SetTrigger("Stern");

                // No OnlyRemoveText call is made for this line.
                sbD.SetText("I can’t take that. No UN number, no paperwork, no packaging. It’s not even labelled.");
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);
                // Neutral fires once the stern line has finished, just before the last line.
                Driver.SetTrigger("Neutral");


                sbD.SetText("I can’t help you with it, sorry!\nYou will have to visit the other buildings first.");
                sbD.OnlyRemoveText(false);
                // Nod is triggered after the text is set but before the wait, so the animation
                // runs while the line is showing.
                Driver.SetTrigger("Nod");
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);

                sbD.Remove();
                SB4Driver_Close.SetActive(false);
            }
        }
        else if(round == 10)
        {
            // Round 10 repeats the round 1 scripts line for line. The only difference is the
            // 6.5-second analysis pause at building 2 instead of 7 seconds.
            if (building == 1)
            {

                Consignor.SetBool("HandUp", true);
                SB1_Close.SetActive(true);
                SpeechBubbleInstance sb = SB1_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                sb.SetText("Hello, welcome—hey what’s that, do you need a hand?");

                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                // Same timing as round 1: the hand drops only after the greeting has finished.
                Consignor.SetBool("HandUp", false);

                // 1-second StartScene pause before the second line, as in round 1.
                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(1);

                sb.SetText("Yuck! That looks nasty. What on earth is it?");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);




                sb.SetText("I’m sorry, I can’t help you with it unless I know exactly what product it is, what class, what it might do… for the paperwork to be right, you know?");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);



                sb.Remove();
                SB1_Close.SetActive(false);
            }

            else if (building == 2)
            {


                SB2_Close.SetActive(true);
                SpeechBubbleInstance sb = SB2_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                // From here the classifier script matches round 1 except for the analysis pause
                // below.
                sb.SetText("Ah, hello, we’ve been expecting you. We wondered if a newbie would be asked to bring this muck back to us for classifying.");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.SetText("Hold on while I’ll take this inside for chemical analysis.");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                // Example: if the "hold on" line ends at time t, the result text is set at roughly
                // t plus 6.5 seconds, plus up to 0.1 seconds of polling lag; round 1 would give t
                // plus 7.
                yield return new WaitForSeconds(6.5f);

                sb.SetText("Analysis complete!");
                AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);

                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(0.5f);

                // The UN code line follows a 0.5-second pause, as in round 1.
                sb.SetText("I’ve got the code. It’s UN 1662, Nitrobenzene. Lovely!");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;


                sb.SetText("Now that we know what this is, you need to get the correct paperwork ready before it continues on its journey.");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.SetText("I don’t think you’ll have a problem guessing which building to take it to next...will you?");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.Remove();
                SB2_Close.SetActive(false);
            }

            else if (building == 3)
            {

                SB3Packer_Close.SetActive(true);
                SpeechBubbleInstance sbP = SB3Packer_Close.GetComponent<SpeechBubbleInstance>();
                sbP.Show();
                sbP.SetText("Hello there. Have you got something for me to pack?");

                sbP.OnlyRemoveText(true);
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);

                // 1-second StartScene pause between the packer's two lines.
                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(1);

                sbP.SetText("Oh, I see. Well what is that? How much more of it is going? Is it dangerous?");
                sbP.OnlyRemoveText(false);
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);




                // The labeller joins only after the packer's second line ends, matching round 1.
                SB3Labeller_Close.SetActive(true);
                SpeechBubbleInstance sbL = SB3Labeller_Close.GetComponent<SpeechBubbleInstance>();
                sbL.Show();
                sbL.SetText("Hang on a minute, I'm not sure we should even touch it. No paperwork, no classification…no chance! Try the office.");
                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);


                sbP.Remove();
                sbL.Remove();
                SB3Packer_Close.SetActive(false);
                SB3Labeller_Close.SetActive(false);
            }

            else if (building == 4)
            {

                // Same driver animation order as round 1: HandUp and Laugh first, then Stern after
                // the pause, then Neutral and Nod.
                Driver.SetBool("HandUp", true);
                Driver.SetTrigger("Laugh");
                SB4Driver_Close.SetActive(true);
                SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                sbD.Show();
                sbD.SetText("Hello! What’s that?");
                sbD.OnlyRemoveText(true);
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(1);
                Driver.SetBool("HandUp", false);
                Driver.SetTrigger("Stern");

                sbD.SetText("I can’t take that. No UN number, no paperwork, no packaging. It’s not even labelled.");
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);
                Driver.SetTrigger("Neutral");


                // Nod is set between SetText and the wait, so it plays during this line.
                sbD.SetText("I can’t help you with it, sorry!\nYou will have to visit the other buildings first.");
                sbD.OnlyRemoveText(false);
                Driver.SetTrigger("Nod");
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);

                sbD.Remove();
                SB4Driver_Close.SetActive(false);
            }
        }
            else if (round == 2)
        {
            // Round 2: the item now has a UN number. Building 1 prepares the transport document
            // behind a 7.5-second pause, while buildings 2, 3 and 4 only comment on the item.
            if (building == 1)
            {

                // The consignor's hand is raised before the greeting and kept up through the next
                // line.
                Consignor.SetBool("HandUp", true);
                SB1_Close.SetActive(true);
                SpeechBubbleInstance sb = SB1_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                sb.SetText("Hi again! Good to see that you’ve got it properly classified with a UN number.");

                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);




                sb.SetText("I’ll prepare the transport document for you right now.");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                // HandUp is lowered only after the second line finishes, so the hand stays up
                // through both opening lines.
                Consignor.SetBool("HandUp", false);

                Global.Instance.StartScene = true;
                // Example: after the "prepare the transport document" line ends, the hand drops
                // and StartScene is set. About 7.5 seconds later, "Here it is!" appears along with
                // the right clip.
                yield return new WaitForSeconds(7.5f);

                sb.SetText("Here it is!");
                sb.OnlyRemoveText(false);
                // The clip is started after OnlyRemoveText and before the wait, so it plays while
                // the line is showing.
                AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                // 1-second StartScene pause before the instructions.
                yield return new WaitForSeconds(1);

                sb.SetText("What you need to do now is to get this consignment ready for transportation.");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                // Closing question; false is passed before Remove.
                sb.SetText("You know which building to take it to next, right?");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.Remove();
                SB1_Close.SetActive(false);
            }

            else if(building==2)
            {

                // Two lines, a check and then a confirmation, with no pause, flag or sound between
                // them.
                SB2_Close.SetActive(true);
                SpeechBubbleInstance sb = SB2_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                sb.SetText("Is there something wrong with the classification? Let me check...");
                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.SetText("No, no, it’s all definitely correct.");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);




                sb.Remove();
                SB2_Close.SetActive(false);
            }
            else if(building==3)
            {
              
                // In this round the labeller speaks first and the packer second. Both bubbles stay
                // active until the closing line.
                SB3Labeller_Close.SetActive(true);
                SpeechBubbleInstance sbL = SB3Labeller_Close.GetComponent<SpeechBubbleInstance>();
                sbL.Show();
                sbL.SetText("Hey! I can see you’ve got a UN code there. That’s a good start.");

                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);

                // The packer's bubble is activated after the labeller's first line finishes, and
                // its text is then set.
                SB3Packer_Close.SetActive(true);
                SpeechBubbleInstance sbP = SB3Packer_Close.GetComponent<SpeechBubbleInstance>();
                sbP.SetText("I’d love to help you with it, but I can't put it in the right package unless I know everything...how much more there is, where it's going exactly, what the hazards are.");
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);

                // SetActive and Show are called on the labeller's bubble again before its closing
                // line. Neither bubble is removed until after that line.
                SB3Labeller_Close.SetActive(true);
                sbL.Show();
                sbL.SetText("Bring it back when you’ve got the documents.");
                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);

                // Removal and deactivation happen only after the labeller's closing line has
                // finished.
                sbP.Remove();
                sbL.Remove();

                SB3Packer_Close.SetActive(false);
                SB3Labeller_Close.SetActive(false);
            }

            else if(building==4)
            {
               
                // Unlike round 1, the bubble is activated before Laugh fires, and HandUp is not
                // used.
                SB4Driver_Close.SetActive(true);
                Driver.SetTrigger("Laugh");
                SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                sbD.Show();
                sbD.SetText("Hello again! So you know what that stuff is now?");
                sbD.OnlyRemoveText(true);
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);
                // Triggers follow each finished line: Sad after the greeting, Stern after the
                // apology, and Neutral after the warning.
                Driver.SetTrigger("Sad");
                sbD.SetText("Well I’m sorry that I still can’t help, not until it’s packaged in just the right way. ");
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);
                Driver.SetTrigger("Stern");
                // Only this last line passes false to OnlyRemoveText.
                sbD.SetText("If it’s not in the right kind of package, it might get damaged, or it might even cause an accident on the road!");
                sbD.OnlyRemoveText(false);
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);
                // Neutral is set before Remove, so the driver's animation is reset as the bubble
                // goes away.
                Driver.SetTrigger("Neutral");
                sbD.Remove();
                SB4Driver_Close.SetActive(false);
            }
        }
        else if(round == 3)
        {
            // Round 3: the transport document exists. Buildings 1 and 2 find nothing to do,
            // building 3 packs and labels the item behind an 8.5-second pause, and the driver
            // still refuses.
            if (building == 1)
            {
                SB1_Close.SetActive(true);
                SpeechBubbleInstance sb = SB1_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                // The consignor checks and then confirms, in two lines with no Animator calls in
                // this round.
                sb.SetText("Was there a mistake in my paperwork? I hope not. Let me look.");

                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.SetText("Ah, this all seems in order to me.");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);


                sb.Remove();
                SB1_Close.SetActive(false);
            }

            else if (building == 2)
            {
                // A single line with no OnlyRemoveText call.
                SB2_Close.SetActive(true);
                SpeechBubbleInstance sb = SB2_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();
                sb.SetText("Back again so soon? This is already classified. There’s nothing more I can do for you, sorry!");
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.Remove();
                SB2_Close.SetActive(false);
            }

            else if (building == 3)
            {
               
                // The packer and labeller take turns. First come packer, labeller, packer, then a
                // StartScene pause of 8.5 seconds. After that come the packer's result line with
                // the right clip, a 1-second pause, and the labeller's closing line.
                SB3Packer_Close.SetActive(true);
                SpeechBubbleInstance sbP = SB3Packer_Close.GetComponent<SpeechBubbleInstance>();
                sbP.Show();
                sbP.SetText("Welcome back! Good to see you’ve got the documents sorted. Now I can find the best packaging to keep this stuff safe.");
                sbP.OnlyRemoveText(false);
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);

                // The labeller's bubble is activated after the packer's opening line and stays
                // active through the rest of the branch.
                SB3Labeller_Close.SetActive(true);
                SpeechBubbleInstance sbL = SB3Labeller_Close.GetComponent<SpeechBubbleInstance>();
                sbL.Show();
                sbL.SetText("And as soon as that’s done, I will have some fun making sure it’s got all the right labels. Perfect!");

                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);

                sbP.SetText("You wait there, and we’ll get on this right now!");
                sbP.OnlyRemoveText(false);
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);


                Global.Instance.StartScene = true;
                // Example: counting from the end of "You wait there", about 8.5 seconds pass, plus
                // up to 0.1 seconds of polling lag, before "Here you are!" is set.
                yield return new WaitForSeconds(8.5f);

                sbP.SetText("Here you are!");
                sbP.OnlyRemoveText(false);
                // The clip starts while the result line is showing.
                AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);
                while (sbP._showingText)
                    yield return new WaitForSeconds(0.1f);

                Global.Instance.StartScene = true;
                yield return new WaitForSeconds(1);

                // The labeller's bubble is still active from its earlier line; no Show call is
                // made before this text.
                sbL.SetText("This is ready for loading now. Why don’t you go and find the driver to bring a truck over here? ");

                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);

                // Both bubbles are removed and deactivated only after the labeller's closing line.
                sbP.Remove();
                sbL.Remove();

                SB3Packer_Close.SetActive(false);
                SB3Labeller_Close.SetActive(false);
            }

            else if (building == 4)
            {
                // The driver's single refusal line, with no Animator or OnlyRemoveText calls.
                SB4Driver_Close.SetActive(true);
                SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                sbD.Show();
                sbD.SetText("Ready to rock and roll? Oh, wait, I can’t load this until it’s packaged and labelled. Sorry!");
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);
                sbD.Remove();
                SB4Driver_Close.SetActive(false);
            }
        }

        else if(round == 4)
        {
            // Round 4: the item is packed and labelled. Buildings 1 to 3 confirm their earlier
            // work, and the driver accepts the load with the right clip.
            if (building == 1)
            {
                SB1_Close.SetActive(true);
                SpeechBubbleInstance sb = SB1_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();

                // Same two-line check as round 3, building 1.
                sb.SetText("Was there a mistake in my paperwork? I hope not. Let me look.");

                sb.OnlyRemoveText(true);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);

                sb.SetText("Ah, this all seems in order to me.");
                sb.OnlyRemoveText(false);
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);




                sb.Remove();
                SB1_Close.SetActive(false);
            }

            else if (building == 2)
            {
                // Same single line as round 3, building 2.
                SB2_Close.SetActive(true);
                SpeechBubbleInstance sb = SB2_Close.GetComponent<SpeechBubbleInstance>();
                sb.Show();
                sb.SetText("Back again so soon? This is already classified. There’s nothing more I can do for you, sorry!");
                while (sb._showingText)
                    yield return new WaitForSeconds(0.1f);



                sb.Remove();
                SB2_Close.SetActive(false);
            }

            else if (building == 3)
            {
            
                // Only the labeller speaks in this branch. The packer's bubble is deactivated at
                // the end along with the labeller's, although it is not activated here.
                SB3Labeller_Close.SetActive(true);
                SpeechBubbleInstance sbL = SB3Labeller_Close.GetComponent<SpeechBubbleInstance>();
                sbL.Show();
                sbL.SetText("Is everything okay with my lovely labels? Let me have a look.");

                // true before the check line, which the same bubble follows with its verdict;
                // false before the verdict.
                sbL.OnlyRemoveText(true);
                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);

                sbL.SetText("Yep, that’s all correct. Lovely.");

                sbL.OnlyRemoveText(false);
                while (sbL._showingText)
                    yield return new WaitForSeconds(0.1f);



                sbL.Remove();
                SB3Packer_Close.SetActive(false);
                SB3Labeller_Close.SetActive(false);
            }

            else if (building == 4)
            {
      
                SB4Driver_Close.SetActive(true);
                SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                sbD.Show();
                // The greeting passes true, since the same bubble follows it with the acceptance
                // line.
                sbD.SetText("Hi again! Ah, so you’ve finally got it packed and labelled?");
                sbD.OnlyRemoveText(true);
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);

                sbD.SetText("Great! I can drive it over to Kuala Lumpur.");
                sbD.OnlyRemoveText(false);
                // The right clip plays as the acceptance line appears.
                AudioManager.Instance.PlayAudio2(AudioManager.Instance.right);
                while (sbD._showingText)
                    yield return new WaitForSeconds(0.1f);
                sbD.Remove();
                SB4Driver_Close.SetActive(false);
            }
        }

        else if(round == 6)
        {

            // Round 6 branches on Global.Instance.BottleType before the building; a type other
            // than 1, 2 or 3 shows nothing. Within each type, buildings 2 and 4 speak the same
            // line, while buildings 1 and 3 differ.
            if(Global.Instance.BottleType == 1)
            {
                // Type 1 uses the close-up bubbles for buildings 1 and 4, and the plain bubbles
                // for buildings 2 and 3.
                if (building == 1)
                {
                    SB1_Close.SetActive(true);
                    SpeechBubbleInstance sb = SB1_Close.GetComponent<SpeechBubbleInstance>();
                    sb.Show();
                    sb.SetText("Ah, let me have a look at that classification. Ah, I see. I’m glad you brought it to me for the paperwork.");
                    while (sb._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sb.Remove();
                    SB1_Close.SetActive(false);
                }

                else if (building == 2)
                {
                    // The plain SB2 bubble, to which Start gave no Animator.
                    SB2.SetActive(true);
                    SpeechBubbleInstance sb = SB2.GetComponent<SpeechBubbleInstance>();
                    sb.Show();
                    sb.SetText("What’s this? It’s already classified. Really, there is work going on here of national importance… now where did I put my tea?");
                    while (sb._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sb.Remove();
                    SB2.SetActive(false);
                }

                else if (building == 3)
                {
                    // The labeller speaks, then the packer, then the labeller again. The packer's
                    // bubble is shown only for its one line, and both are removed together at the
                    // end.
                    SB3Labeller.SetActive(true);
                    SpeechBubbleInstance sbL = SB3Labeller.GetComponent<SpeechBubbleInstance>();
                    sbL.Show();
                    sbL.SetText("I can see the label…");

                    while (sbL._showingText)
                        yield return new WaitForSeconds(0.1f);

                    SB3Packer.SetActive(true);
                    SpeechBubbleInstance sbP = SB3Packer.GetComponent<SpeechBubbleInstance>();
                    sbP.Show();
                    sbP.SetText("But where is the paperwork?");
                    while (sbP._showingText)
                        yield return new WaitForSeconds(0.1f);

                    // The labeller's bubble is still active from its first line, so only the text
                    // is replaced.
                    sbL.SetText("I’m not touching it ‘till I can see the proper paperwork!\n");
                    while (sbL._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sbP.Remove();
                    sbL.Remove();
                    SB3Packer.SetActive(false);
                    SB3Labeller.SetActive(false);
                }

                else if (building == 4)
                {
                    // The same refusal line is used at building 4 for all three bottle types.
                    SB4Driver_Close.SetActive(true);
                    SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                    sbD.Show();
                    sbD.SetText("Ready to rock and roll? Oh, wait, I can’t load this until it’s packaged and labelled. Sorry! ");
                    while (sbD._showingText)
                        yield return new WaitForSeconds(0.1f);
                    sbD.Remove();
                    SB4Driver_Close.SetActive(false);
                }
            }

            else if(Global.Instance.BottleType == 2)
            {
                // Type 2 uses the plain bubbles for buildings 1 and 2, and the close-up bubbles
                // for buildings 3 and 4.
                if (building == 1)
                {
                    // The plain consignor bubble; the same line is reused for bottle type 3.
                    SB1.SetActive(true);
                    SpeechBubbleInstance sb = SB1.GetComponent<SpeechBubbleInstance>();
                    sb.Show();
                    sb.SetText("Not now, not now, not &now*… You have the documents already, and I can assure you that it’s all correct.");
                    while (sb._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sb.Remove();
                    SB1.SetActive(false);
                }

                else if (building == 2)
                {
                    SB2.SetActive(true);
                    SpeechBubbleInstance sb = SB2.GetComponent<SpeechBubbleInstance>();
                    sb.Show();
                    sb.SetText("What’s this? It’s already classified. Really, there is work going on here of national importance… now where did I put my tea?");
                    while (sb._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sb.Remove();
                    SB2.SetActive(false);
                }

                else if (building == 3)
                {
                    // The labeller confirms the paperwork and the packer follows; neither line
                    // sets OnlyRemoveText.
                    SB3Labeller_Close.SetActive(true);
                    SpeechBubbleInstance sbL = SB3Labeller_Close.GetComponent<SpeechBubbleInstance>();
                    sbL.Show();

                    sbL.SetText("Paperwork is present and correct!");

                    while (sbL._showingText)
                        yield return new WaitForSeconds(0.1f);

                    SB3Packer_Close.SetActive(true);
                    SpeechBubbleInstance sbP = SB3Packer_Close.GetComponent<SpeechBubbleInstance>();
                    sbP.Show();
                    sbP.SetText("Let’s get it packed!");
                    while (sbP._showingText)
                        yield return new WaitForSeconds(0.1f);



                    // Both bubbles are removed together only after the packer's line ends.
                    sbP.Remove();
                    sbL.Remove();
                    SB3Packer_Close.SetActive(false);
                    SB3Labeller_Close.SetActive(false);
                }

                else if (building == 4)
                {
                    SB4Driver_Close.SetActive(true);
                    SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                    sbD.Show();
                    sbD.SetText("Ready to rock and roll? Oh, wait, I can’t load this until it’s packaged and labelled. Sorry! ");
                    while (sbD._showingText)
                        yield return new WaitForSeconds(0.1f);
                    sbD.Remove();
                    SB4Driver_Close.SetActive(false);
                }
            }


            else if (Global.Instance.BottleType == 3)
            {
                // Type 3 uses the plain bubbles for buildings 1 to 3 and the close-up driver
                // bubble for building 4. The lines for buildings 1 and 2 match type 2.
                if (building == 1)
                {
                    SB1.SetActive(true);
                    SpeechBubbleInstance sb = SB1.GetComponent<SpeechBubbleInstance>();
                    sb.Show();
                    sb.SetText("Not now, not now, not &now*… You have the documents already, and I can assure you that it’s all correct.");
                    while (sb._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sb.Remove();
                    SB1.SetActive(false);
                }

                else if (building == 2)
                {
                    SB2.SetActive(true);
                    SpeechBubbleInstance sb = SB2.GetComponent<SpeechBubbleInstance>();
                    sb.Show();
                    sb.SetText("What’s this? It’s already classified. Really, there is work going on here of national importance… now where did I put my tea?");
                    while (sb._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sb.Remove();
                    SB2.SetActive(false);
                }

                else if (building == 3)
                {
                    
                    // This is the only exchange that calls SetDuration, passing -2 after each of
                    // its four SetText calls. The packer and labeller alternate, two lines each.
                    SB3Packer.SetActive(true);
                    SpeechBubbleInstance sbP = SB3Packer.GetComponent<SpeechBubbleInstance>();
                    sbP.Show();

                    sbP.SetText("Oh, is something wrong with my package?");
                    sbP.SetDuration(-2);

                    while (sbP._showingText)
                        yield return new WaitForSeconds(0.1f);

                    // The labeller's bubble is activated only after the packer's first line
                    // finishes.
                    SB3Labeller.SetActive(true);
                    SpeechBubbleInstance sbL = SB3Labeller.GetComponent<SpeechBubbleInstance>();
                    sbL.Show();

                    sbL.SetText("My my, it’s packed very nicely.");
                    sbL.SetDuration(-2);
                    while (sbL._showingText)
                        yield return new WaitForSeconds(0.1f);


                    // The packer's bubble is still active, so its second line only needs new text
                    // and duration.
                    sbP.SetText("And your labels are looking fine too.");
                    sbP.SetDuration(-2);
                    while (sbP._showingText)
                        yield return new WaitForSeconds(0.1f);

                    sbL.SetText("So what did you bring this here for?");
                    sbL.SetDuration(-2);
                    while (sbL._showingText)
                        yield return new WaitForSeconds(0.1f);

                    // Both plain bubbles are removed and deactivated after the labeller's closing
                    // question.
                    sbP.Remove();
                    sbL.Remove();
                    SB3Packer.SetActive(false);
                    SB3Labeller.SetActive(false);
                }

                else if (building == 4)
                {
                    SB4Driver_Close.SetActive(true);
                    SpeechBubbleInstance sbD = SB4Driver_Close.GetComponent<SpeechBubbleInstance>();
                    sbD.Show();
                    sbD.SetText("Ready to rock and roll? Oh, wait, I can’t load this until it’s packaged and labelled. Sorry! ");
                    while (sbD._showingText)
                        yield return new WaitForSeconds(0.1f);
                    sbD.Remove();
                    SB4Driver_Close.SetActive(false);
                }
            }



        }

        // Reached after whichever branch ran, or straight away when none matched; clears the flag
        // so GetPlaying returns false.
        _playing = false;
    }

    /// <summary>
    /// Callers can poll this after PlayDialog and continue once it returns false.
    /// </summary>
    public bool GetPlaying()
    {
        return _playing;
    }
}
