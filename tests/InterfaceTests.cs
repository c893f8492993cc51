/*
 * Checks the shared interface through FreshStoreTest's helpers (Find, Scene, Paused, LastSound):
 * the screen fader's fades and scene loads, restarting a level, pausing through the progress
 * window and GlobalMethods, and the notices, ribbon and ready-to-play animation that games call.
 * Most tests begin with StartMain or Scenes.Register followed by Host.LoadScene, and several add
 * extra UI objects through a setup callback before the scene runs. Most tests end by asserting
 * that Host.Errors is empty.
 */
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class InterfaceTests : FreshStoreTest
{
    // Job 10: a scene fades in from black; the window's trophy room button fades out and loads the room.
    [Fact]
    public void TrophyRoomButtonFadesToBlackAndLoadsTheRoom()
    {
        StartMain();
        var fade = Find<ScreenFader>().FadeImg;
        // A scene opens fully black and the fade image switches itself off within 4 seconds, with
        // alpha back at 0.
        Assert.True(fade.enabled && fade.color.a > 0.9f);
        Assert.True(Host.RunUntil(() => !fade.enabled, 4f));
        Assert.Equal(0f, fade.color.a);

        // Entering the trophy room clears newTrophy at once and plays confirm, before any fade.
        Global.Instance.newTrophy = true;
        Find<DragUIScript>().EnterTrophyRoom();
        Assert.False(Global.Instance.newTrophy);
        Assert.Equal("confirm", LastSound);
        Host.Run(0.5f);
        Assert.True(fade.enabled);
        // Half a second in, the fade is partway and Main is still loaded; the Trophy_Room load
        // only follows once the fade has run.
        Assert.InRange(fade.color.a, 0.3f, 0.99f);
        Assert.Equal("Main", Scene);
        Assert.True(Host.RunUntil(() => Scene == "Trophy_Room", 3f, Coarse));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RestartReloadsTheSceneAndOnlyTheHubStartsAtTheGuard()
    {
        Scenes.Register();
        Host.LoadScene("Building2");
        Host.Step();
        var old = Find<ScreenFader>();
        // A reload is spotted when the old fader becomes null, which Unity reports for destroyed
        // objects.
        GlobalMethods.Instance.RestartLevel();
        Assert.True(Host.RunUntil(() => old == null, 4f, Coarse));
        Assert.Equal("Building2", Scene);
        // Restarting any scene other than Main leaves StartAtGuard false. In Main the flag is
        // already true when RestartLevel returns, before the reload.
        Assert.False(Global.Instance.StartAtGuard);

        Host.LoadScene("Main");
        Host.Step();
        old = Find<ScreenFader>();
        GlobalMethods.Instance.RestartLevel();
        Assert.True(Global.Instance.StartAtGuard);
        Assert.True(Host.RunUntil(() => old == null, 4f, Coarse));
        Assert.Equal("Main", Scene);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FadesWithoutASceneStayBlackAndTheFadeInCanWaitOrBeSkipped()
    {
        SceneMenuScript menu = null;
        // The callback adds a SceneMenu object while Main is built, and the test keeps a reference
        // to it.
        StartMain(() => menu = Scenes.Add<SceneMenuScript>("SceneMenu"));
        var fader = Find<ScreenFader>();
        Global.Instance.OverRibbon = true;
        // EndScene(-1) clears OverRibbon at once. Neither -1 nor the empty name loads a scene, so
        // the screen stays black and nothing is logged as Loading.
        fader.EndScene(-1);
        Assert.False(Global.Instance.OverRibbon);
        Host.Run(4f, Coarse);
        fader.EndScene("");
        Host.Run(4f, Coarse);
        Assert.True(fader.FadeImg.enabled && fader.FadeImg.color.a >= 0.999f);
        Assert.Equal("Main", Scene);
        Assert.DoesNotContain(Host.Log, l => l.StartsWith("Loading"));

        // DontFade drops the black at once: the image is disabled and alpha is 0.
        fader.DontFade();
        Assert.False(fader.FadeImg.enabled);
        Assert.Equal(0f, fader.FadeImg.color.a);

        // The menu's scene change takes effect on the next frame, not during the call.
        menu.GoToTheftAndTerrorism();
        Assert.Equal("Main", Scene);
        Host.Step();
        Assert.Equal("Security_Game", Scene);
        fader = Find<ScreenFader>();
        // DelayFade keeps alpha at 1 for 20 frames, and the fade-in starts on the frame after.
        fader.DelayFade();
        Host.Run(20 * Host.Frame);
        Assert.Equal(1f, fader.FadeImg.color.a);
        Host.Step();
        Assert.True(fader.FadeImg.color.a < 1f);
    }

    // Job 11: the window opened in a running game pauses it; its play button carries the game on.
    [Fact]
    public void OpeningTheWindowPausesARunningGameAndClosingCarriesItOn()
    {
        Image marker = null;
        Time_Small small = null;
        // The security hook builds the normal game and then adds a pause marker and a small clock
        // to its canvas.
        Scenes.Register(security: () =>
        {
            Scenes.SecurityGame();
            marker = Scenes.Ui("PauseMarker", Scenes.Canvas.transform, typeof(PauseObjectExample)).GetComponent<Image>();
            small = Scenes.Ui("TimeSmall", Scenes.Canvas.transform, typeof(Text), typeof(Time_Small)).GetComponent<Time_Small>();
        });
        Host.LoadScene("Security_Game");
        Global.Instance.LevelReplay = true;
        // Nine seconds of play, so both clocks can be checked against 00:09.
        Host.Run(9f, Coarse);
        var clock = Find<TimeSecurityGame>().GetComponent<TextMeshProUGUI>();
        // The thief with the lowest z is used to check whether movement stops.
        Transform thief = GameObject.FindGameObjectsWithTag("ThiefRegular").OrderBy(t => t.transform.position.z).First().transform;

        var window = Find<DragUIScript>();
        window.DragDownButton();
        Assert.True(Host.RunUntil(() => Paused, 1f));
        Assert.Equal("00:09", Find<Progress_Time>().GetComponent<Text>().text);   // the window's clock, though nothing opened it before
        string time = clock.text;
        Vector3 at = thief.position;
        // The marker turns blue while paused and white again on unpause. The small clock shows the
        // paused time.
        Assert.Equal(Color.blue, marker.color);
        small.Show();
        Assert.True(small.GetComponent<Text>().enabled);
        Assert.Equal("00:09", small.GetComponent<Text>().text);
        // Three paused seconds change neither the game clock nor the thief's position.
        Host.Run(3f, Coarse);
        Assert.Equal(time, clock.text);
        Assert.Equal(at, thief.position);

        // Unpause sets the time scale back to 1, and within 1.5 seconds both the clock and the
        // thief move again.
        window.Unpause();
        Assert.False(Paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(Color.white, marker.color);
        Host.Run(1.5f, Coarse);
        Assert.NotEqual(time, clock.text);
        Assert.NotEqual(at, thief.position);
        Assert.Equal(new Vector2(0, 1), Anchor);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PauseCallsToggleOnlyWhatTheyShould()
    {
        PauseObjectExample hidden = null;
        Time_Small small = null;
        StartMain(() =>
        {
            hidden = Scenes.Ui("Hidden", Scenes.Canvas.transform, typeof(PauseObjectExample)).GetComponent<PauseObjectExample>();
            small = Scenes.Ui("TimeSmall", Scenes.Canvas.transform, typeof(Text), typeof(Time_Small)).GetComponent<Time_Small>();
        });
        // An inactive pause object is not recoloured by the pause, so it stays white.
        hidden.gameObject.SetActive(false);
        GlobalMethods.Instance.Unpause();
        Assert.False(Paused);
        // Show does nothing while the game runs, so the small clock's text stays disabled.
        small.Show();
        Assert.False(small.GetComponent<Text>().enabled);

        GlobalMethods.Instance.TogglePause();
        Assert.True(Paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(Color.white, hidden.GetComponent<Image>().color);
        GlobalMethods.Instance.Unpause();
        Assert.False(Paused);
        Assert.Equal(1f, Time.timeScale);

        // Without a SumPause object, TogglePause does not pause and only logs a message, which
        // does not count as an error.
        Object.DestroyImmediate(Find<SumPause>().gameObject);
        GlobalMethods.Instance.TogglePause();
        Assert.False(Paused);
        Assert.Contains("Horrible things happened!", Host.Log);
        Assert.Empty(Host.Errors);
    }

    // Job 13: the notices the games call through GlobalMethods.
    [Fact]
    public void NoticesShowWhenTheGamesCallThem()
    {
        StartMain();
        var g = GlobalMethods.Instance;
        var objective = Find<ObjectiveWindow>();
        // The objective's header and text are filled and shown; ClearObjective empties both and
        // hides them.
        g.SetObjective("Security", "Stop the thieves!");
        Assert.Equal(("Security", "Stop the thieves!"), (objective.Header.text, objective.Text.text));
        Assert.True(objective.Header.gameObject.activeSelf && objective.Text.gameObject.activeSelf);
        g.ClearObjective();
        Assert.Equal(("", ""), (objective.Header.text, objective.Text.text));
        Assert.False(objective.Header.gameObject.activeSelf || objective.Text.gameObject.activeSelf);

        var notices = Find<TrophyNotification>();
        // EarnedTrophy sets newTrophy. Each notice is activated and its animator's Show flag set.
        g.EarnedTrophy();
        Assert.True(Global.Instance.newTrophy);
        g.OpenLeaderboard();
        g.LeaderboardUpdated();
        foreach (var notice in new[] { notices.TrophyNotice, notices.Leaderboard, notices.LeaderboardNotice })
            Assert.True(notice.activeSelf && notice.GetComponent<Animator>().GetBool("Show"));

        var ribbon = Find<RibbonProgress>().GetComponent<Animator>();
        // Each ribbon call sets the animator bool of the same name, and all three stay set.
        g.ShowRibbon();
        g.RibbonGone();
        g.RemoveRibbon();
        Assert.True(new[] { "Show", "Gone", "Remove" }.All(ribbon.GetBool));

        // ReadyToPlayAnimation plays readyToPlay at once, and the end of the animation hides the
        // image and plays letsGo.
        g.ReadyToPlayAnimation();
        Assert.True(g.ReadyToPlayPlaying());
        Assert.True(Find<ReadyToPlay>().Image.activeSelf);
        Assert.Equal("readyToPlay", LastSound);
        Assert.True(Host.RunUntil(() => !g.ReadyToPlayPlaying(), 5f, Coarse));
        Assert.False(Find<ReadyToPlay>().Image.activeSelf);
        Assert.Equal("letsGo", LastSound);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReadyToPlayKeepsItsTimelineAndTheRibbonFlagFollowsThePointer()
    {
        StartMain();
        var ready = Find<ReadyToPlay>();
        GlobalMethods.Instance.ReadyToPlayAnimation();
        // Remove is set between 2.9 and 3.1 seconds, on all three parts at once, while the
        // animation still counts as playing and letsGo has not played yet; about a second later
        // playing ends with letsGo.
        Host.Run(2.9f, Coarse);
        Assert.False(ready.Image.GetComponent<Animator>().GetBool("Remove"));
        Host.Run(0.2f, Coarse);
        Assert.True(new[] { ready.Image, ready.Image2, ready.Text }.All(o => o.GetComponent<Animator>().GetBool("Remove")));
        Assert.True(ready._playing && ready.Image.activeSelf);
        Assert.DoesNotContain(Host.Played, p => p.clip.name == "letsGo");
        Host.Run(1f, Coarse);
        Assert.False(ready._playing);
        Assert.Contains(Host.Played, p => p.clip.name == "letsGo");

        var pointer = Find<RibbonPointer>();
        var at = new PointerEventData(EventSystem.current);
        // OverRibbon follows the pointer. RibbonGone leaves it set, RemoveRibbon clears it, and an
        // exit after an enter clears it too.
        pointer.OnPointerEnter(at);
        Assert.True(Global.Instance.OverRibbon);
        GlobalMethods.Instance.RibbonGone();
        Assert.True(Global.Instance.OverRibbon);
        GlobalMethods.Instance.RemoveRibbon();
        Assert.False(Global.Instance.OverRibbon);
        pointer.OnPointerEnter(at);
        pointer.OnPointerExit(at);
        Assert.False(Global.Instance.OverRibbon);

        // The normal, highlighted and pressed colours are equal, so pointing at the ribbon changes
        // how it looks.
        var colors = pointer.GetComponent<Button>().colors;
        Assert.Equal(colors.normalColor, colors.highlightedColor);
        Assert.Equal(colors.normalColor, colors.pressedColor);
    }
}
