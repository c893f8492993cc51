/*
 * Shows the game's remaining time in a UI Text each frame, formatted by GlobalMethods.FloatToTime
 * with "#00:00", unless game._freezeClock is set. Negative time shows as zero. Under ten seconds
 * the text turns red, and the confirm sound plays whenever the shown string changes. Refresh sets
 * the text back to white, while RefreshNoColorChange only rewrites it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeGloopNinja : MonoBehaviour {

    private GloopNinja game;

    private int number;
    private string oldText;
    

    private void Start()
    {
        // Get data from Game
        game = FindObjectOfType<GloopNinja>();
        number = SetNumber();
    }

    private void Update()
    {

        if (game._freezeClock)
        {
            return;
        }

        float number = game.TimeRemaining();
        if (number < 0)
        {
            number = 0;
        }

        string convertedString = GlobalMethods.Instance.FloatToTime(number, "#00:00");                   
        GetComponent<Text>().text = convertedString;

        if (game.TimeRemaining() < 10)
        {
            GetComponent<Text>().color = Color.red;

            if (convertedString != oldText)
            {
                AudioManager.Instance.PlayAudio(AudioManager.Instance.confirm);
                oldText = convertedString;

            }
        }

    }

    public void Refresh(float f)
    {
        GetComponent<Text>().color = Color.white;

        string convertedString = GlobalMethods.Instance.FloatToTime(f, "#00:00");
        GetComponent<Text>().text = convertedString;
    }


    public void RefreshNoColorChange(float f)
    {
        string convertedString = GlobalMethods.Instance.FloatToTime(f, "#00:00");
        GetComponent<Text>().text = convertedString;
    }

    

    private int SetNumber()
    {
        float f = game.TimeRemaining();
        return (Mathf.RoundToInt(f));
    }

}
