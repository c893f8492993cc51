// The start. A Unity game is started by the engine, which loads a scene and calls its scripts;
// this program does the engine's part on the stand-in for the Security_Game scene and no more.
// It registers the scenes, loads Main, clicks scenario 51 in the progress window, which enters
// the security game at the guard, plays a player's clicks on the thieves, closes the score
// window and the progress window, and ends when the game has faded back to Main. The game's log
// is printed as it runs; lines of the host's own start with [host].
using System;
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Say(string line) => Console.WriteLine("[host] " + line);

    static int Main()
    {
        Host.Reset();
        Scenes.Register(security: Scenes.SecurityGame);
        Host.LoadScene("Main");
        Host.Run(1f);

        Say("Main is up; the player clicks scenario 51 (Theft & Terrorism) in the progress window");
        UnityEngine.Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        if (!Host.RunUntil(() => SceneManager.GetActiveScene().name == "Security_Game", 10f)) return Fail("no Security_Game");

        // The guard's lines show in his speech bubble; the host prints each new one.
        var bubble = GameObject.Find("GameCanvas").transform.Find("SpeechBubble/Text").GetComponent<TMPro.TextMeshProUGUI>();
        string said = "";
        Host.RunUntil(() =>
        {
            if (bubble.text != "" && bubble.text != said) Say("guard: " + (said = bubble.text).Replace("\n", " "));
            return UnityEngine.Object.FindObjectOfType<TimeSecurityGame>() != null;
        }, 60f);

        // The player clicks the thief nearest to the truck now and then.
        float nextClick = 0f;
        int clicks = 0;
        bool ended = Host.RunUntil(() =>
        {
            if (Time.time >= nextClick)
            {
                var thief = GameObject.FindGameObjectsWithTag("ThiefRegular").Concat(GameObject.FindGameObjectsWithTag("ThiefStrong"))
                    .Where(t => t.GetComponent<ThiefScript>().IsAlive)
                    .OrderByDescending(t => t.transform.position.z).FirstOrDefault();
                if (thief != null) { Host.Click(thief); clicks++; }
                nextClick = Time.time + 0.8f;
            }
            return Scenes.ScoreWindow.activeSelf;
        }, 120f);
        if (!ended) return Fail("the game did not end");
        var score = Scenes.ScoreWindow.GetComponent<ScoreWindow>();
        Say($"{clicks} clicks; score window: \"{score.Message.text}\", stars {new[] { score.Star1, score.Star2, score.Star3 }.Count(s => s.sprite == Scenes.StarFilled)}");

        Host.Run(2f);
        Say("the player closes the score window");
        score.Close();
        var window = UnityEngine.Object.FindObjectOfType<DragUIScript>();
        if (!Host.RunUntil(() => Host.Get<bool>(window, "_isAtBottom") && Global.Instance._PAUSED, 10f)) return Fail("no progress window");
        Say($"progress window open, game paused; scenario 51 shows {Global.Instance.GetMaxStars(51)} stars, 52 unlocked: {Global.Instance.GetScenarioUnlocked(52)}");
        Host.Run(1f);
        Say("the player presses the window's play button");
        window.Unpause();
        if (!Host.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 20f)) return Fail("no return to Main");
        Say("back in Main after " + Time.time.ToString("0.0") + " s of game time");
        return Host.Errors.Count == 0 ? 0 : Fail(Host.Errors.Count + " exceptions in the scripts");
    }

    static int Fail(string why)
    {
        Say("FAILED: " + why);
        return 1;
    }
}
