/*
 * Shows a speech bubble whose text depends on a building number and a complaint type, holds it
 * briefly, then hides it. PlayDialog starts the coroutine, which activates the bubble object, sets
 * its text and calls Infinite. The coroutine then waits 1.5 seconds, calls Remove, waits 0.5
 * seconds more and deactivates the object. GetPlaying reports the _playing flag, which is true for
 * that whole span.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SBHandler_GloopNinja : MonoBehaviour {
    public GameObject SpeechBubble;
   
    private bool _playing;
    private Coroutine _coroutine;

    void Start()
    {

    }
    void Update()
    {

    }

    public void PlayDialog(int type, int building)
    {
        // The handle is stored in _coroutine. A second call while one is running starts another
        // coroutine alongside it and overwrites the stored handle.
        _coroutine=StartCoroutine(CoroutinePlayDialog(type, building));
    }


    //Type: 0 - The right label/paperwork not  there, 1 - Is not classified, 2 - no label? 3 - never classified
    //Building: 1 - UN, 2 - Officer classifier, 3 - Packager, 4 - Labeller
    private IEnumerator CoroutinePlayDialog(int type, int building)
    {
        _playing = true;
        SpeechBubble.SetActive(true);
        // The bubble object must carry a SpeechBubbleInstance component, or sb is null and the
        // calls below fail.
        SpeechBubbleInstance sb = SpeechBubble.GetComponent<SpeechBubbleInstance>();
        sb.Show();

        // A building outside 1 to 4, or a type outside 0 to 3, never calls SetText, so the bubble
        // keeps whatever text it had from before.
        if (building == 1)
        {
            if (type == 0)
                sb.SetText("I need to see a UN code!");
            else if (type == 1)
                sb.SetText(string.Empty);
            else if (type == 2)
                sb.SetText("I’ve already done the documents for this.");
            else if (type == 3)
                sb.SetText("I’ve already done the documents for this.");
          
        }
        else if (building == 2)
        {
            if (type == 0)
                sb.SetText(string.Empty);
            else if (type == 1)
                sb.SetText("It’s already classified.");
            else if (type == 2)
                sb.SetText("It’s already classified.");
            else if (type == 3)
                sb.SetText("It’s already classified.");
        }
        else if (building == 3)
        {
            if (type == 0)
                sb.SetText("No correct classification and paperwork!");
            else if (type == 1)
                sb.SetText("I need proper paperwork!");
            else if (type == 2)
                sb.SetText(string.Empty);
            else if (type == 3)
                sb.SetText("I already packaged it!");
        }

        else if (building == 4)
        {
            if (type == 0)
                sb.SetText("Need the right labels!");
            else if (type == 1)
                sb.SetText("Need the right labels!");
            else if (type == 2)
                sb.SetText("It needs to be packaged and labelled.");
            else if (type == 3)
                sb.SetText(string.Empty);
        }

            // Infinite runs whichever text was chosen. The fixed 1.5-second hold follows, and
            // Remove then gets 0.5 seconds before the object is deactivated.
            sb.Infinite();
        yield return new WaitForSeconds(1.5f);
        sb.Remove();
        yield return new WaitForSeconds(0.5f);
       
        SpeechBubble.SetActive(false);
        // The flag clears only after both waits. For example, a call at time 0 reports playing
        // until about 2.0 seconds.
        _playing = false;

        yield break;

    }

    public bool GetPlaying()
    {
        return _playing;
    }
}
