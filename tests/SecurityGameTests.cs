using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Job 2: the security game (SecurityGame, ThiefScript, ThiefScriptDetector, ObjectPooler, TimeSecurityGame).</summary>
public class SecurityGameTests : GameTest
{
    /// <summary>The build, with a Security_Game that lasts the given seconds of play.</summary>
    static void Register(float gameTime) => Scenes.Register(security: () =>
    {
        // The standard builder runs first so the SecurityGame exists; only then can its private
        // GameTime be set to the test's length of play.
        Scenes.SecurityGame();
        Host.Set(Object.FindObjectOfType<SecurityGame>(), "GameTime", gameTime);
    });

    /// <summary>
    /// A thief counts only while IsAlive holds; except leaves one thief out so a test can let it
    /// reach the truck untouched.
    /// </summary>
    static ThiefScript[] Alive(ThiefScript except = null) =>
        Object.FindObjectsOfType<ThiefScript>().Where(t => t.IsAlive && t != except).ToArray();

    /// <summary>The player clicks the thief nearest the camera (nothing stands before it), unless it is the one spared.</summary>
    static void ClickOne(ThiefScript spare = null)
    {
        // Ordering by ascending z puts the thief with the lowest z first, which the summary takes
        // as the one nearest the camera.
        var thief = Alive(spare).OrderBy(t => t.transform.position.z).FirstOrDefault();
        // With no thief to click, time still moves on by 0.05 s, so loops built on ClickOne keep
        // advancing the game.
        if (thief != null) Host.Click(thief.gameObject); else Host.Step(0.05f);
    }

    /// <summary>
    /// Transform.Find also finds inactive children, so the UI can be fetched while hidden and
    /// watched until it becomes active.
    /// </summary>
    static GameObject Ui => GameObject.Find("GameCanvas").transform.Find("UI").gameObject;

    /// <summary>The stars the progress window shows for a scenario.</summary>
    static int WindowStars(int id) =>
        Enumerable.Range(1, 3).Count(i => Object.FindObjectOfType<Progress3_Content>().transform
            .Find($"Building{id / 10}/Scenarios/Scenario{id % 10}/Score/Star{i}").GetComponent<Image>().sprite == Scenes.StarFilled);

    [Fact]
    public void AtTheGuard_AShortGame_CatchesThieves_LosesHP_EndsWithStars_BackToMain()
    {
        // Entered from the progress window at the guard, as example/Program.cs does, with 30 s of play.
        Register(30f);
        Host.LoadScene("Main");
        Global.Instance.ScreenName = "security-main";
        Host.Run(1f, 0.1f);
        // Scenario 51 sits at Building5/Scenarios/Scenario1 in the progress window, since 51 / 10
        // is 5 and 51 % 10 is 1.
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Security_Game", 10f, 0.1f));

        // The guard walks in and speaks; play starts after he has walked back.
        var guard = GameObject.Find("Guard").transform;
        var bubble = GameObject.Find("GameCanvas").transform.Find("SpeechBubble/Text").GetComponent<TextMeshProUGUI>();
        Assert.True(Host.RunUntil(() => bubble.text.StartsWith("G'evening"), 5f, 0.1f));
        // While he speaks the guard stands at z -2.61; by the time the UI shows he is back at -6.
        Assert.Equal(-2.61f, guard.position.z, 2);
        var ui = Ui;
        Assert.False(ui.activeSelf);
        Assert.True(Host.RunUntil(() => ui.activeSelf, 60f, 0.1f));
        Assert.Equal(-6f, guard.position.z, 2);

        var game = Object.FindObjectOfType<SecurityGame>();
        var bar = (RectTransform)Host.Get<GameObject>(game, "bar_fill").transform;
        var clock = ui.transform.Find("Clock").GetComponent<TextMeshProUGUI>();
        var kills = ui.transform.Find("Kills").GetComponent<TextMeshProUGUI>();

        // The first thief is left at the truck: the bar shrinks by a tenth once a second.
        Assert.True(Host.RunUntil(() => Alive().Length > 0, 5f));
        var victim = Alive()[0];
        // anchorMin.x is the share of the bar lost: 0 before any thief has stolen.
        Assert.Equal(0f, bar.anchorMin.x);
        // The victim is spared by every click, so it steals at the truck; its first steal pushes
        // the bar past 0.05.
        Assert.True(Host.RunUntil(() => { ClickOne(victim); return bar.anchorMin.x > 0.05f; }, 15f));
        float firstHit = Time.time;
        // The next steal comes about one second later and leaves anchorMin.x at 0.2, two tenths of
        // the bar, which later yields two stars.
        Assert.True(Host.RunUntil(() => { ClickOne(victim); return bar.anchorMin.x > 0.15f; }, 3f));
        Assert.Equal(1f, Time.time - firstHit, 1);
        Assert.Equal(0.2f, bar.anchorMin.x, 3);
        Assert.True(victim.transform.position.z > 7f);
        string before = kills.text;
        // The spared thief can still be killed with one click, and the kill count rises by exactly
        // one.
        Host.Click(victim.gameObject);
        Assert.False(victim.IsAlive);
        Assert.Equal(int.Parse(before) + 1, int.Parse(kills.text));

        Assert.Equal(Color.white, clock.color);
        // The count of confirm plays so far, so the ticks of the last ten seconds can be told
        // apart later.
        int ticks = Host.Played.Count(p => p.clip == AudioManager.Instance.confirm);

        // A strong thief takes four clicks, its number counting down.
        ThiefScript strong = null;
        // Ordinary thieves are cleared until one tagged ThiefStrong appears.
        Assert.True(Host.RunUntil(() => { strong = Alive().FirstOrDefault(t => t.CompareTag("ThiefStrong")); if (strong == null) ClickOne(); return strong != null; }, 20f));
        while (Alive().Any(t => t.transform.position.z < strong.transform.position.z)) ClickOne(strong);
        foreach (int left in new[] { 3, 2, 1 })
        {
            // Each of the first three clicks leaves it alive with exactly one Number child shown:
            // 3, then 2, then 1.
            Host.Click(strong.gameObject);
            Assert.True(strong.IsAlive);
            Assert.Equal(new[] { left }, Enumerable.Range(1, 4).Where(n => strong.transform.Find("Number" + n).gameObject.activeSelf));
        }
        Host.Click(strong.gameObject);
        Assert.False(strong.IsAlive);

        // The clock goes red and ticks in the last ten seconds; the player keeps clicking.
        Assert.Equal(Color.red, clock.color);
        // Fewer than ten seconds remain, so the clock reads 00:0 followed by the single
        // whole-second digit.
        Assert.Equal($"00:0{(int)game.TimeRemaining()}", clock.text);
        Assert.True(Host.RunUntil(() => { ClickOne(); return Scenes.ScoreWindow.activeSelf; }, 20f));
        Assert.Equal("00:00", clock.text);
        // One confirm tick for each of the last ten seconds.
        Assert.Equal(10, Host.Played.Count(p => p.clip == AudioManager.Instance.confirm) - ticks);

        // 8 of 10 HP: two stars and their message; the progress window then shows them for scenario 51.
        var score = Scenes.ScoreWindow.GetComponent<ScoreWindow>();
        Assert.Equal(new[] { Scenes.StarFilled, Scenes.StarFilled, Scenes.StarEmpty }, new[] { score.Star1.sprite, score.Star2.sprite, score.Star3.sprite });
        Assert.StartsWith("Great job!", score.Message.text);
        Assert.False(ui.activeSelf);
        // Closing the score window leads to the progress window, which pauses the game.
        score.Close();
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(Host.RunUntil(() => window.IsOpen() && Global.Instance._PAUSED, 10f, 0.1f));
        Assert.Equal(2, WindowStars(51));
        // Unpausing lets the flow go on to Main, where the stored best for 51 is two stars.
        window.Unpause();
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 20f, 0.1f));
        Assert.Equal(2, Global.Instance.GetMaxStars(51));
        Assert.Empty(Host.Errors);
    }

    /// <summary>Main is up for the player of that name; scenario 51 was played before with that many stars.</summary>
    static void ReplayFromMain(string player, int stars)
    {
        Host.LoadScene("Main");
        Global.Instance.ScreenName = player;
        Host.Run(1f, 0.1f);
        // A stored score for 51 makes the next start a replay; stars is the best that is then
        // kept.
        Global.Instance.saveScore(51, 0, stars, 0);
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Security_Game", 10f, 0.1f));
    }

    [Fact]
    public void Replay_SkipsTheGuard_AWinUntouchedShowsThreeStars()
    {
        Register(12f);
        ReplayFromMain("security-replay", 1);
        var ui = Ui;
        var bubble = GameObject.Find("GameCanvas").transform.Find("SpeechBubble").gameObject;
        bool spoke = false;
        // spoke records whether the speech bubble was ever active before the UI showed.
        Assert.True(Host.RunUntil(() => { spoke |= bubble.activeSelf; return ui.activeSelf; }, 6f, 0.1f));
        Assert.False(spoke);
        // The replay flag is already cleared once play has started.
        Assert.False(Global.Instance.LevelReplay);

        // With every thief clicked in twelve seconds no HP is lost, which gives three stars and
        // the fanfare.
        Assert.True(Host.RunUntil(() => { ClickOne(); return Scenes.ScoreWindow.activeSelf; }, 30f));
        var score = Scenes.ScoreWindow.GetComponent<ScoreWindow>();
        Assert.Equal(new[] { Scenes.StarFilled, Scenes.StarFilled, Scenes.StarFilled }, new[] { score.Star1.sprite, score.Star2.sprite, score.Star3.sprite });
        Assert.StartsWith("Amazing", score.Message.text);
        Assert.Contains(Host.Played, p => p.clip == AudioManager.Instance.fanfare);
        score.Close();
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(Host.RunUntil(() => window.IsOpen() && Global.Instance._PAUSED, 10f, 0.1f));
        Assert.Equal(3, WindowStars(51));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TruckDestroyed_ShowsTheGameOverMessage_NoStars()
    {
        // A replay in which the player clicks nothing.
        Register(60f);
        ReplayFromMain("security-lost", 1);
        var game = Object.FindObjectOfType<SecurityGame>();
        // Nothing is clicked; steps of 0.05 s let the thieves reach the truck well before the 60 s
        // run out.
        Assert.True(Host.RunUntil(() => Scenes.ScoreWindow.activeSelf, 60f, 0.05f));
        // Time is left, so the truck's loss, not the clock, ended the game.
        Assert.True(game.TimeRemaining() > 0);
        Assert.True(Host.Get<GameObject>(game, "truckExplosion").activeSelf);
        var score = Scenes.ScoreWindow.GetComponent<ScoreWindow>();
        Assert.Equal(new[] { Scenes.StarEmpty, Scenes.StarEmpty, Scenes.StarEmpty }, new[] { score.Star1.sprite, score.Star2.sprite, score.Star3.sprite });
        Assert.Equal("The thieves broke into the truck and stole all your goods! Try again.", score.Message.text);
        Assert.Contains(Host.Played, p => p.clip == AudioManager.Instance.gameOver);
        Assert.DoesNotContain(Host.Played, p => p.clip == AudioManager.Instance.fanfare);
        // A lost game stores nothing lower: the earlier best of one star remains.
        Assert.Equal(1, Global.Instance.GetMaxStars(51)); // the best stars stay
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StartedInTheGame_StartWindow_SkipToProgressWindow_Scenario51StartsTheGuard()
    {
        // The app starts in Security_Game, not at the guard: the start window opens.
        Scenes.Register(security: Scenes.SecurityGame);
        // The app starts in Security_Game itself, so there is no guard entry from Main.
        Host.LoadScene("Security_Game");
        Global.Instance.ScreenName = "security-start";
        Host.Run(2f, 0.1f);
        var canvas = GameObject.Find("GameCanvas").transform;
        var startWindow = canvas.Find("StartWindow").gameObject;
        var bubble = canvas.Find("SpeechBubble").gameObject;
        Assert.True(startWindow.activeSelf);
        // The start window is shown by its animator's Open flag.
        Assert.True(startWindow.GetComponent<Animator>().GetBool("Open"));
        Assert.False(bubble.activeSelf);

        // The window's skip opens the progress window with its introduction, which can't be closed.
        var game = Object.FindObjectOfType<SecurityGame>();
        // Skip on the start window opens the progress window in this scene.
        Object.FindObjectOfType<LoginScript>().Skip();
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(Host.RunUntil(() => window.IsOpen() && Global.Instance._PAUSED, 5f, 0.1f));
        Assert.False(startWindow.activeSelf);
        var intro = Host.Get<GameObject>(window, "textIntroduction");
        Assert.True(intro.activeSelf);
        Assert.StartsWith("Hey there, security-start!", Host.Get<TextMeshProUGUI>(window, "textIntroduction_text").text);
        // DisableButton at scale zero keeps the window from being closed while the introduction is
        // up.
        Assert.Equal(0f, window.DisableButton.transform.localScale.x);

        // Scenario 51 there closes the window and goes on in this scene at the guard.
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        Assert.True(Host.RunUntil(() => !window.IsOpen(), 5f, 0.1f));
        Assert.False(Global.Instance._PAUSED);
        Assert.True(Host.RunUntil(() => bubble.transform.Find("Text").GetComponent<TextMeshProUGUI>().text.StartsWith("G'evening"), 5f, 0.1f));
        // The same SecurityGame instance means no scene was reloaded.
        Assert.Same(game, Object.FindObjectOfType<SecurityGame>());
        // With a scenario chosen, the close button is restored to full scale.
        Assert.Equal(1f, window.DisableButton.transform.localScale.x);
        window.CloseTextIntroduction();
        Assert.False(intro.activeSelf);
        // Closing the introduction plays the confirm sound last.
        Assert.Equal(AudioManager.Instance.confirm, Host.Played.Last().clip);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AStrongThiefComesBackWithItsFlashlight_AndOnlyTheTruckLeavingEndsAnAttack()
    {
        Register(60f);
        ReplayFromMain("security-thieves", 1);

        ThiefScript strong = null;
        Assert.True(Host.RunUntil(() => { strong = Alive().FirstOrDefault(t => t.CompareTag("ThiefStrong")); if (strong == null) ClickOne(); return strong != null; }, 30f));
        var flashlight = strong.transform.Find("Flashlight").gameObject;
        // Nearer thieves are cleared before every click on the strong one, since new thieves may
        // step in front between clicks.
        while (strong.IsAlive)
        {
            while (Alive().Any(t => t.transform.position.z < strong.transform.position.z)) ClickOne(strong);
            Host.Click(strong.gameObject);
        }
        // The flashlight goes out once the strong thief is dead.
        Assert.False(flashlight.activeSelf);
        // Within four seconds the dead strong thief turns inactive, back in the pool.
        Assert.True(Host.RunUntil(() => { ClickOne(); return !strong.gameObject.activeSelf; }, 4f));
        // Reactivating it stands for the pool handing it out again; its flashlight must be on once
        // more.
        strong.gameObject.SetActive(true);      // handed out by the pool again
        Assert.True(flashlight.activeSelf);
        strong.DefinitelyDead();

        // Something else passes through a thief at the truck and goes on: the thief keeps stealing.
        ThiefScript thief = null;
        Assert.True(Host.RunUntil(() => (thief = Alive().FirstOrDefault(t => t.IsAttemptingToSteal)) != null, 20f));
        // A trigger collider with no other role, used only to pass through a thief.
        var passer = Scenes.Obj("Passer", null, typeof(BoxCollider));
        passer.GetComponent<BoxCollider>().isTrigger = true;
        passer.transform.position = thief.transform.position;
        // One step with the passer inside the thief, then one after it has moved ten units up and
        // out.
        Host.Step();
        passer.transform.position += new Vector3(0, 10, 0);
        Host.Step();
        // Only the truck leaving ends an attack; the passer leaving does not.
        Assert.True(thief.IsAttemptingToSteal);
        Assert.Empty(Host.Errors);
    }
}
