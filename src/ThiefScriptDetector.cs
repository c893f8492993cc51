/*
 * Sets and clears the linked ThiefScript's IsAttemptingToSteal from contact with objects tagged
 * Vehicle: a physical collision sets it, and a trigger exit clears it. While the flag is set,
 * OnTriggerStay moves its own timestamp one second ahead each time it has passed.
 */
using UnityEngine;
using UnityEngine.AI;

public class ThiefScriptDetector : MonoBehaviour {
    public ThiefScript thisthiefscript;
    public float timestamp;


    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}



    void OnCollisionEnter(Collision collision)
    {
        Debug.Log("shit");
        if (collision.gameObject.tag == "Vehicle")
        {
            thisthiefscript.IsAttemptingToSteal = true;
            Debug.Log("Shit");
        }
    }
    
    void OnTriggerStay(Collider other)
    {
        if(thisthiefscript.IsAttemptingToSteal == true && Time.time >= timestamp)
        {
            timestamp = Time.time + 1f;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Vehicle")
        {
            thisthiefscript.IsAttemptingToSteal = false;
        }

    }
}
