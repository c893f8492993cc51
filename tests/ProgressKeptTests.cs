using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 1: progress kept (Global, TinCanStates, TimeTracker).</summary>
public class ProgressKeptTests : GameTest
{
    /// <summary>The game starts (again) in Main for that player: a new Global, TinCanStates and TimeTracker.</summary>
    static void StartGame(string player)
    {
        Host.Reset();
        Host.Echo = false;
        Scenes.Register();
        Host.LoadScene("Main");
        Global.Instance.ScreenName = player;
        Host.Run(1f, 0.1f);
    }

    static DragUIScript OpenProgressWindow()
    {
        GlobalMethods.Instance.OpenProgressWindow();
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(Host.RunUntil(() => window.IsOpen() && Global.Instance._PAUSED, 5f, 0.1f));
        return window;
    }

    static Transform Slot(int id) =>
        Object.FindObjectOfType<Progress3_Content>().transform.Find($"Building{id / 10}/Scenarios/Scenario{id % 10}");

    static string Clock => Object.FindObjectOfType<Progress_Time>().GetComponent<Text>().text;

    [Fact]
    public void TwoStarsAndTheTimePlayed_AreThereWhenTheGameStartsAgain()
    {
        StartGame("kept-main");
        Assert.True(Global.Instance._FirstTimePlay);
        Assert.False(Global.Instance.GetScenarioUnlocked(41));

        // A game of scenario 41 ends with two stars, as every game ends: through the score window.
        var score = Scenes.ScoreWindow.GetComponent<ScoreWindow>();
        score.SetScenarioId(41);
        score.SetStars(2);
        Host.Run(10f, 0.1f);

        // The progress window shows the time played and stops the clock while it is open.
        float played = TimeTracker.Instance.GetTimePlayed();
        OpenProgressWindow();
        Host.Run(2f, 0.1f);
        Assert.Equal(played, TimeTracker.Instance.GetTimePlayed());
        Assert.Equal("00:11", Clock);

        StartGame("kept-main");
        Assert.False(Global.Instance._FirstTimePlay);
        OpenProgressWindow();
        var slot = Slot(41);
        Assert.Equal(new[] { Scenes.StarFilled, Scenes.StarFilled, Scenes.StarEmpty },
            Enumerable.Range(1, 3).Select(i => slot.Find("Score/Star" + i).GetComponent<Image>().sprite));
        Assert.False(slot.Find("Score/Locked").gameObject.activeSelf);
        Assert.True(slot.Find("Button/ButtonPlayed").gameObject.activeSelf);
        Assert.Equal("00:12", Clock);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void SaveScore_KeepsTheBest_AndStoresOnlyWhenAskedTo()
    {
        StartGame("kept-rules");
        var global = Global.Instance;
        global.saveScore(41, 90, 3, 500);
        global.saveScore(41, 120, 1, 300);
        global.saveScore(41, 60, 2, 200);
        Assert.Equal((3, 500, 60), (global.GetMaxStars(41), global.GetMaxScores(41), global.GetFastestTimes(41)));
        global.saveScore(42, 30, 2, 100, false);
        Assert.Equal(2, global.GetMaxStars(42));

        // Started again: the best stars of 41 are read back; nothing of 42 was stored.
        StartGame("kept-rules");
        Assert.Equal(3, Global.Instance.GetMaxStars(41));
        Assert.True(Global.Instance.GetScenarioUnlocked(41));
        Assert.Equal(0, Global.Instance.GetMaxStars(42));
        Assert.False(Global.Instance.GetScenarioUnlocked(42));
        Assert.Empty(Host.Errors);
    }
}
