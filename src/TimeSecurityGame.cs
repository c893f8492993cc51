using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Draws the countdown as minutes and seconds, turns it red and ticks once per displayed second in
/// the final 10 seconds.
/// </summary>
public class TimeSecurityGame : MonoBehaviour {

    private SecurityGame game;
    private int number;
    string oldText;

    // Use this for initialization
    void Start () {

        game = FindObjectOfType<SecurityGame>();
        number = SetNumber();
    }
	
	// Update is called once per frame
	void Update () {
		
        // freeze clock
		if (game._freezeClock == true) {
			return;
		}

        float t = game.TimeRemaining();

        // Negative time is clamped to zero so the display never shows a negative time.
        if(t < 0)
        {
           t = 0;
        }

        string minutes = GlobalMethods.Instance.FloatToTime(t, "#00:00");

        GetComponent<TextMeshProUGUI>().text = minutes;


        // in the last ten seconds make the watch red and tick every second
        if (game.TimeRemaining() < 10)
        {
            GetComponent<TextMeshProUGUI>().color = Color.red;

            // The tick plays only when the formatted text changes, so at most once per displayed
            // second even at a high frame rate.
            if (minutes != oldText)
            {
                AudioManager.Instance.PlayAudio(AudioManager.Instance.confirm);
                oldText = minutes;
            }
        }
    }

    public void Refresh(float f)
    {
        // Refresh resets the colour to white; RefreshNoColorChange keeps the red from the final
        // seconds.
        GetComponent<TextMeshProUGUI>().color = Color.white;

        string minutes = GlobalMethods.Instance.FloatToTime(f, "#00:00");
        GetComponent<TextMeshProUGUI>().text = minutes;

    }

    public void RefreshNoColorChange( float f)
    {
        string minutes = GlobalMethods.Instance.FloatToTime(f, "#00:00");
        GetComponent<TextMeshProUGUI>().text = minutes;
    }

    // Figure out the time int the way the text is rendered over instead of totally calculating.
    private int SetNumber()
    {
        float f = game.TimeRemaining();
        return (Mathf.RoundToInt(f));
    }
}
