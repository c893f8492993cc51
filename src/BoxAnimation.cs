/*
 * Slides a box two units toward negative x over 2.6 seconds, using a legacy animation clip built
 * at runtime. During the move the conveyor is switched on and the pass and kick buttons are
 * disabled. Start, movebox and removebox each repeat the same move, then use Invoke calls at 2.6
 * seconds to stop the conveyor and re-enable the buttons as the clip ends. Trigger contacts mark
 * whether the box sits in the current-box slot and destroy the object when it reaches the delete
 * zone.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoxAnimation : MonoBehaviour
{
    public GameObject box;
    public Animation anim;
    public float position;
    public float movementposition;
    public bool currentselectedbox;
    /// <summary>
    /// Before each move, currenttemppos holds the box's x and temppos holds the same position two
    /// units lower in x; every move method reuses both.
    /// </summary>
    private Vector3 currenttemppos;
    private Vector3 temppos;
    public Button pass, kick;
   

    // Start is called before the first frame update
    void Start()
    {

        Invoke("startconveyor", 0f);
        pass.interactable = false;
        kick.interactable = false;

        temppos = box.transform.position;
        currenttemppos = box.transform.position;
        temppos.x -= 2;
        box.transform.position = temppos;
        anim = GetComponent<Animation>();
        // The curve runs from the starting x to two less over 2.6 s, so a box at x = 5 animates
        // from 5 to 3.
        AnimationCurve curve = AnimationCurve.Linear(0.0f, currenttemppos.x, 2.6f, temppos.x);
        AnimationClip clip = new AnimationClip();
        clip.legacy = true;
        clip.SetCurve("", typeof(Transform), "localPosition.x", curve);
        anim.AddClip(clip, "moveboxes");
        anim.Play("moveboxes");

        // Both delays equal the clip length, so the belt stops and the buttons come back when the
        // box arrives.
        Invoke("ShutoffConveyor", 2.6f);
        Invoke("enablebuttons", 2.6f);
  
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void movebox()
    {
        pass.interactable = false;
        kick.interactable = false;
        temppos = box.transform.position;
        currenttemppos = box.transform.position;
        temppos.x -= 2;
        box.transform.position = temppos;

        anim = GetComponent<Animation>();
        AnimationCurve curve = AnimationCurve.Linear(0.0f, currenttemppos.x, 2.6f, temppos.x);
        AnimationClip clip = new AnimationClip();
        clip.legacy = true;
        clip.SetCurve("", typeof(Transform), "localPosition.x", curve);
        anim.AddClip(clip, "moveboxes");
        
        anim.Play("moveboxes");
        GameObject.Find("ConveyorBelt").GetComponent<ConveyorScript>().conveyorOn = true;
        Invoke("ShutoffConveyor", 2.6f);
        Invoke("enablebuttons", 2.6f);
    }

    public void removebox()
    {
        // Only a box flagged by the CurrentBox trigger is destroyed here; the two-unit move below
        // runs whether or not the flag is set.
        if (currentselectedbox)
        {
            pass.interactable = false;
            kick.interactable = false;
            GameObject.Find("ConveyorBelt").GetComponent<ConveyorScript>().conveyorOn = true;
            Invoke("ShutoffConveyor", 2.6f);
            Destroy(box);
        }
            temppos = box.transform.position;
            currenttemppos = box.transform.position;
            temppos.x -= 2;
            box.transform.position = temppos;
            anim = GetComponent<Animation>();
            AnimationCurve curve = AnimationCurve.Linear(0.0f, currenttemppos.x, 2.6f, temppos.x);
            AnimationClip clip = new AnimationClip();
            clip.legacy = true;
            clip.SetCurve("", typeof(Transform), "localPosition.x", curve);
            anim.AddClip(clip, "moveboxes");
            anim.Play("moveboxes");

            Invoke("ShutoffConveyor", 2.6f);
            Invoke("enablebuttons", 2.6f);
        
    }

    public void ShutoffConveyor()
    {
        GameObject.Find("ConveyorBelt").GetComponent<ConveyorScript>().conveyorOn = false;
    }
    public void enablebuttons()
    {
        pass.interactable = true;
        kick.interactable = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering the CurrentBox trigger selects this box, and touching DeleteBox removes this
        // whole object.
        if (other.gameObject.name == "CurrentBox")
        {
            currentselectedbox = true;
        }
        if (other.gameObject.name == "DeleteBox")
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Leaving any trigger clears the flag, whichever collider was left.
    /// </summary>
    private void OnTriggerExit()
    {
        currentselectedbox = false;
    }

    public void startconveyor()
    {
        GameObject.Find("ConveyorBelt").GetComponent<ConveyorScript>().conveyorOn = true;
    }
}
