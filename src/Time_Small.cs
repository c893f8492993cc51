/*
 * Shows the total time played, formatted by FloatToTime, on the attached Text only when Show is
 * called while paused; otherwise Show hides the text.
 */
using UnityEngine;
using UnityEngine.UI;

public class Time_Small : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Show()
    {
        if (Global.Instance._PAUSED)
        {
            GetComponent<Text>().enabled = true;
            string time = GlobalMethods.Instance.FloatToTime(TimeTracker.Instance.GetTimePlayed(), "#00:00");
            GetComponent<Text>().text = time;
        }
        else
        {
            GetComponent<Text>().enabled = false;
        }
    }
}
