/*
 * Slides a full-size menu panel in and out of view and drives the two buttons and the pause that
 * go with it. The public button handlers check the `_moving` guard, disable both buttons and start
 * a half-second coroutine. That coroutine tweens either the world position or the RectTransform
 * anchors, then snaps to the exact end state, re-enables one button and records whether the panel
 * is open in `_isAtBottom`. When the panel opens, a follow-up coroutine shows the close button and
 * then toggles the global pause. When it closes, a different coroutine plays the close button's
 * removal animation; the two coroutines cancel each other through stored handles. It also shows
 * and hides an introduction text panel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DragUIScript : MonoBehaviour
{
    /// <summary>
    /// EnableButton is interactable only while the panel is up, and DisableButton only while it is
    /// down. DisableButton also needs an Animator with "Show" and "Remove" triggers.
    /// </summary>
    public GameObject EnableButton;
    public GameObject DisableButton;
    public Animator UIanim;
    /// <summary>
    /// Both values are set in Start. The pull-down y is in screen pixels using integer division, so
    /// a 1080-pixel-high screen gives y = 540.
    /// </summary>
    public Vector3 startingPositionPullUp;
    public Vector3 startingPositionPullDown;
    /// <summary>
    /// Set true when the panel is opened and false when it is closed.
    /// </summary>
    public bool drag;
    public GameObject DragDropMenu; // This is the whole panel
    private float offsetX;
    private float offsetY;
    /// <summary>
    /// `_moving` is true while any slide coroutine runs and blocks new slides. `_isAtBottom` is
    /// true once the panel has finished opening. `_disableClose` keeps the close button hidden on
    /// the next show.
    /// </summary>
    private bool _moving = false;
    private bool _isAtBottom;
    private bool _disableClose = false;
    /// <summary>
    /// These handles let the show and remove coroutines stop each other, so a late removal cannot
    /// hide a freshly shown button.
    /// </summary>
    private Coroutine removeButtonCoroutine;
    private Coroutine  showButtonCoroutine;

    /// <summary>
    /// The anchor pairs are (0,1)-(1,2), which stretches the panel across the band one
    /// parent-height above the parent, out of view, and (0,0)-(1,1), which fills the parent.
    /// </summary>
    Vector2 oldPosMin = new Vector2(0, 1);
    Vector2 newPosMin = new Vector2(0, 0);
    Vector2 oldPosMax = new Vector2(1, 2);
    Vector2 newPosMax = new Vector2(1, 1);


    [SerializeField]
    private GameObject textIntroduction;
    [SerializeField]
    private TextMeshProUGUI textIntroduction_text;

    // Start is called before the first frame update
    void Start()
    {
        // The position at startup becomes the resting "up" position.
        startingPositionPullUp = GetComponent<Transform>().position;
        startingPositionPullDown = new Vector3(transform.position.x, Screen.height / 2, 0);

        // The close button stays hidden until the panel first opens.
        DisableButton.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region - Other

    public void BeginDrag()
    {
    }

    public void OnDrag()
    {
        
    }

    public void EndDrag()
    {
        
    }

    #endregion

    #region - Coroutines

    /// <summary>
    /// Lerps the world position back to the up position over 0.5 s, then restores the hidden
    /// anchors. At 60 fps this takes about 30 frames, with t = elapsedTime / 0.5.
    /// </summary>
    IEnumerator FromBottomToTopYValue()
    {
        _moving = true;
        float elapsedTime = 0;
        float time = 0.5f;

        Vector3 startingPos = transform.position;

        while (elapsedTime <= time)
        {
            transform.position = Vector3.Lerp(startingPos, startingPositionPullUp, (elapsedTime / time));
            // Yielding the updated float makes Unity wait one frame, and the increment happens as
            // part of the yield.
            yield return elapsedTime += Time.deltaTime;
        }
        GetComponent<RectTransform>().anchorMin = oldPosMin;
        GetComponent<RectTransform>().anchorMax = oldPosMax;

        // The position is snapped because the last loop step can stop slightly short of t = 1.
        transform.position = startingPositionPullUp;
        EnableButton.GetComponent<Button>().interactable = true;
        DisableButton.GetComponent<Button>().interactable = false;

        removeButtonCoroutine = StartCoroutine(DisableButtonRemove());

        _moving = false;
        _isAtBottom = false;
    }

    IEnumerator MoveBackDownYValue()
    {
        _moving = true;
        float elapsedTime = 0;
        float time = 0.5f;

        Vector3 startingPos = transform.position;

        while (elapsedTime <= time)
        {
            transform.position = Vector3.Lerp(startingPos, startingPositionPullDown, (elapsedTime / time));

            yield return elapsedTime += Time.deltaTime;

        }

        transform.position = startingPositionPullDown;
        EnableButton.GetComponent<Button>().interactable = false;
        DisableButton.GetComponent<Button>().interactable = true;

        _moving = false;
        _isAtBottom = true;
    }


    /// <summary>
    /// Moves toward the pull-down position, then finishes by placing the transform at the up
    /// position with the full-parent anchors applied.
    /// </summary>
    IEnumerator DownYValue()
    {
        _moving = true;
        float elapsedTime = 0;
        float time = 0.5f;

        Vector3 startingPos = transform.position;

        while (elapsedTime <= time)
        {
            transform.position = Vector3.Lerp(startingPos, startingPositionPullDown, (elapsedTime / time));
            yield return elapsedTime += Time.deltaTime;
        }
        transform.position = startingPositionPullUp;
        GetComponent<RectTransform>().anchorMin = newPosMin;
        GetComponent<RectTransform>().anchorMax = newPosMax;
        EnableButton.GetComponent<Button>().interactable = false;
        DisableButton.GetComponent<Button>().interactable = true;

        showButtonCoroutine = StartCoroutine(DisableButtonShow());

        _moving = false;
        _isAtBottom = true;
    }

    IEnumerator UpYValue()
    {
        _moving = true;
        float elapsedTime = 0;
        float time = 0.5f;

        Vector3 startingPos = transform.position;

        while (elapsedTime <= time)
        {
            transform.position = Vector3.Lerp(startingPos, startingPositionPullUp, (elapsedTime / time));

            yield return elapsedTime += Time.deltaTime;

        }
        GetComponent<RectTransform>().anchorMin = oldPosMin;
        GetComponent<RectTransform>().anchorMax = oldPosMax;

        transform.position = startingPositionPullUp;
        EnableButton.GetComponent<Button>().interactable = true;
        DisableButton.GetComponent<Button>().interactable = false;

        _moving = false;
        _isAtBottom = false;
    }
    /// <summary>
    /// Animates the anchors rather than the position, interpolating from the full-parent set back
    /// to the hidden set.
    /// </summary>
    IEnumerator MoveUp(Vector3 newPosition)
    {
        Debug.Log("Moving down...");
        _moving = true;
        float elapsedTime = 0;
        float time = 0.5f;

        Vector3 startingPos = transform.position;

        while (elapsedTime <= time)
        {
            GetComponent<RectTransform>().anchorMin = Vector2.Lerp(newPosMin, oldPosMin, (elapsedTime / time));
            GetComponent<RectTransform>().anchorMax = Vector2.Lerp(newPosMax, oldPosMax, (elapsedTime / time));

            yield return elapsedTime += Time.deltaTime;
        }
        // The anchors are snapped to the exact end values, since the final loop step can be below
        // t = 1.
        GetComponent<RectTransform>().anchorMin = oldPosMin;
        GetComponent<RectTransform>().anchorMax = oldPosMax;

        EnableButton.GetComponent<Button>().interactable = true;
        DisableButton.GetComponent<Button>().interactable = false;

        // Starts the close button's removal, which also stops any pending show.
        removeButtonCoroutine = StartCoroutine(DisableButtonRemove());

        _moving = false;
        _isAtBottom = false;
    }

    /// <summary>
    /// The mirror of MoveUp: it interpolates the anchors from the hidden set to the full-parent
    /// set.
    /// </summary>
    IEnumerator MoveDown(Vector3 newPosition)
    {
        Debug.Log("Moving up...");
        _moving = true;
        float elapsedTime = 0;
        float time = 0.5f;
        Vector3 startingPos = transform.position;

        while (elapsedTime <= time)
        {
            GetComponent<RectTransform>().anchorMin = Vector2.Lerp(oldPosMin, newPosMin, (elapsedTime / time));
            GetComponent<RectTransform>().anchorMax = Vector2.Lerp(oldPosMax, newPosMax, (elapsedTime / time));

            yield return elapsedTime += Time.deltaTime;
        }
        GetComponent<RectTransform>().anchorMin = newPosMin;
        GetComponent<RectTransform>().anchorMax = newPosMax;

        EnableButton.GetComponent<Button>().interactable = false;
        DisableButton.GetComponent<Button>().interactable = true;

        // Shows the close button and, after a delay, pauses the game if the panel is still open.
        showButtonCoroutine = StartCoroutine(DisableButtonShow());

        _moving = false;
        _isAtBottom = true;
    }

    /// <summary>
    /// Stops a pending show first, so its delayed pause toggle cannot fire after closing. It then
    /// waits one second for the "Remove" animation before deactivating the button.
    /// </summary>
    IEnumerator DisableButtonRemove()
    {
        if (showButtonCoroutine != null)
        {
            StopCoroutine(showButtonCoroutine);
        }

        DisableButton.GetComponent<Animator>().SetTrigger("Remove");
        yield return new WaitForSeconds(1);
        DisableButton.SetActive(false);
    }

    /// <summary>
    /// The flag persists until OpenProgressWindow clears it, so the close button stays hidden on
    /// later openings too.
    /// </summary>
    public void DisableClose()
    {
        DisableButton.SetActive(false);
        _disableClose = true;
    }

    IEnumerator DisableButtonShow()
    {
        if (removeButtonCoroutine != null)
        {
            StopCoroutine(removeButtonCoroutine);
        }

        if(_disableClose == false)
        {
            DisableButton.SetActive(true);
        }
        else
        {
            DisableButton.SetActive(false);
        }

        // The "Show" trigger is set even when the button was just deactivated.
        DisableButton.GetComponent<Animator>().SetTrigger("Show");

        yield return new WaitForSeconds(0.3f);

        // After 0.3 s the pause is toggled only if the panel is still resting open. A close
        // started in between stops this coroutine through DisableButtonRemove.
        if (!_moving && _isAtBottom)
        {
            GlobalMethods.Instance.TogglePause();
        }
    }
    #endregion

    #region - Button

    /// <summary>
    /// Stops the last started removal coroutine.
    /// </summary>
    public void KillCoroutine()
    {
        StopCoroutine(removeButtonCoroutine);
    }

    // This button pulls the drag drop menu down
    public void DragDownButton()
    {
        if (_moving)
            return;

        // Opening is ignored while the game is paused.
        if (Global.Instance._PAUSED)
            return;

        drag = true;
        TimeTracker.Instance.Tracking(false);
        // Both buttons are disabled during the slide, and MoveDown re-enables DisableButton when
        // it finishes.
        StartCoroutine("MoveDown", startingPositionPullDown);
        EnableButton.GetComponent<Button>().interactable = false;
        DisableButton.GetComponent<Button>().interactable = false;
    }

    // This button pulls the drag drop menu up
    public void DragUpButton()
    {
        if (_moving)
            return;

        if (Global.Instance._PAUSED)
            return;

        StartCoroutine("MoveUp", startingPositionPullUp);
        drag = false;
        TimeTracker.Instance.Tracking(true);
        EnableButton.GetComponent<Button>().interactable = false;
        DisableButton.GetComponent<Button>().interactable = false;
        // The removal starts right away here, and MoveUp starts it again once the slide finishes.
        removeButtonCoroutine = StartCoroutine(DisableButtonRemove());
    }

    /// <summary>
    /// Unlike DragDownButton, this handler skips the pause check and clears `_disableClose`, so the
    /// close button shows again.
    /// </summary>
    public void OpenProgressWindow()
    {
        if (_moving)
            return;

        drag = true;
        _disableClose = false;
        TimeTracker.Instance.Tracking(false);
        StartCoroutine("MoveDown", startingPositionPullDown);
        EnableButton.GetComponent<Button>().interactable = false;
        DisableButton.GetComponent<Button>().interactable = false;
    }

    /// <summary>
    /// Unlike DragUpButton, this handler skips the pause check.
    /// </summary>
    public void CloseProgressWindow()
    {
        if (_moving)
            return;

        StartCoroutine("MoveUp", startingPositionPullUp);
        drag = false;
        TimeTracker.Instance.Tracking(true);
        EnableButton.GetComponent<Button>().interactable = false;
        DisableButton.GetComponent<Button>().interactable = false;
        removeButtonCoroutine = StartCoroutine(DisableButtonRemove());
    }

    /// <summary>
    /// Setting the x and y scale to zero hides the close button visually while leaving it active; z
    /// is kept as it is.
    /// </summary>
    public void NoDisable()
    {
        Vector3 scale = DisableButton.transform.localScale;
        scale.x = 0f;
        scale.y = 0f;

        DisableButton.transform.localScale = scale;
    }

    /// <summary>
    /// Restores the close button's x and y scale to 1.
    /// </summary>
    public void YesDisable()
    {
        Vector3 scale = DisableButton.transform.localScale;
        scale.x = 1f;
        scale.y = 1f;

        DisableButton.transform.localScale = scale;
    }

    /// <summary>
    /// Reports true only after an opening slide has finished, not during one.
    /// </summary>
    public bool IsOpen()
    {
        Debug.Log($"IsOpen(): {_isAtBottom}");
        return _isAtBottom;
    }

    public void EnterTrophyRoom()
    {
        GlobalMethods.Instance.EnterTrophyRoom();
    }
    /// <summary>
    /// Delegates the unpause and close handling to GlobalMethods.
    /// </summary>
    public void Unpause()
    {
        GlobalMethods.Instance.TogglePauseCloseProgress();
    }

    public void OpenTextIntroduction()
    {
        textIntroduction.SetActive(true);
        // The greeting inserts the player's screen name from Global.
        textIntroduction_text.text = "Hey there, " + Global.Instance.ScreenName + "!" +
                                     "\n" +
                                     "\nWelcome to this course on ADR." +
                                     "\n" +
                                     "\nIn the coming 4 scenarios we will explain some important concepts about Dangerous Goods." +
                                     "\n" +
                                     "\nEvery scenario has a learning part and a gaming part. Pass all 4 scenarios successfully and get a high score to beat the other players!" +
                                     "\n" +
                                     "\nGood luck!";
    }

    public void CloseTextIntroduction()
    {
        // The confirm sound plays before the panel is hidden.
        AudioManager.Instance.PlayAudio(AudioManager.Instance.confirm);
        textIntroduction.SetActive(false);
    }

    #endregion
}
