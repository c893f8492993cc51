/*
 * Drives the Main scene's hub through Host to check how a level starts, which buildings may be
 * clicked, and how visits advance Global.Instance.Round. Every test calls HubScene.Register before
 * Host.LoadScene, and most then reach the first level by clicking scenario 51 in the progress
 * window. Until polls a condition and also copies each speech bubble's text into the said set, so
 * the dialogue checks depend on running through Until rather than Host.RunUntil. Visit waits until
 * a building can be clicked, clicks it, then waits for the test's own end condition. The final
 * tests register the older InteractionScript and InteractionScriptMouse_backup hubs instead.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using Xunit;

public class HubTests : GameTest
{
    /// <summary>
    /// Looked up again on every read, so after a reload it returns the new hub; tests save it in
    /// before and wait until Hub differs to detect that the scene came back.
    /// </summary>
    static InteractionScriptMouse Hub => Object.FindObjectOfType<InteractionScriptMouse>();
    /// <summary>
    /// Reads layer 0 of the animator on the part named anim, which holds the camera states the
    /// tests wait on: centerIdle, zoom, back, guard and gloopNinja.
    /// </summary>
    static bool CameraIn(string state) => HubScene.Part<Animator>("anim").GetCurrentAnimatorStateInfo(0).IsName(state);
    /// <summary>
    /// Per test instance and filled only by Until, so a line counts as said only if it was on
    /// screen at one of the polls; repeated lines collapse into one entry.
    /// </summary>
    readonly HashSet<string> said = new HashSet<string>();

    /// <summary>Runs until the condition holds, keeping every line the hub's speech bubbles show.</summary>
    bool Until(System.Func<bool> condition, float seconds = 60f) => Host.RunUntil(() =>
    {
        // FindObjectsOfType returns only active bubbles, while passing true to
        // GetComponentInChildren also finds the text when the child itself is inactive.
        foreach (var text in Object.FindObjectsOfType<SpeechBubbleInstance>().Select(b => b.GetComponentInChildren<TextMeshProUGUI>(true).text)) said.Add(text);
        return condition();
    }, seconds, 0.1f);

    /// <summary>Main from its start: the login skipped, the progress window with its introduction; scenario 51 then starts the first level.</summary>
    static void StartFirstLevel()
    {
        // Registration has to come before loading so that Main is built from HubScene's parts.
        HubScene.Register();
        Host.LoadScene("Main");
        // About 1.5 seconds lets the progress window open with its introduction before the
        // scenario button is clicked.
        Host.Run(1.5f);
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
    }

    /// <summary>The player clicks an outlined building once the camera rests in the centre, and the visit runs until the condition.</summary>
    void Visit(int building, System.Func<bool> until)
    {
        // A click only counts from the centre, so this waits up to 20 seconds for the outline, the
        // centerIdle state and the end of any move back. Buildings are numbered from 1 and the
        // array from 0, so building 4 is Buildings[3].
        Assert.True(Until(() => HubScene.Outlined(building) && CameraIn("centerIdle") && !Hub.movingBack, 20f));
        Host.Click(GameObject.Find(HubScene.Buildings[building - 1]));
        // The message names the building, so a failure shows which visit in a chain stalled.
        Assert.True(Until(until), "visit to building " + building);
    }

    [Fact]
    public void Smoke()
    {
        HubScene.Register();
        Host.LoadScene("Main");
        Host.Run(1.5f);
        var window = Object.FindObjectOfType<DragUIScript>();
        // With the demo on, the login is skipped and the window opens on its introduction, its
        // DisableButton at zero width.
        Assert.False(HubScene.Parts["LoginMenuUI"].activeSelf);
        Assert.True(window.IsOpen() && Host.Get<GameObject>(window, "textIntroduction").activeSelf);
        Assert.Equal(0f, window.DisableButton.transform.localScale.x);

        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        // A single frame after the click is enough for the camera to begin its move from the
        // guard.
        Host.Step();
        Assert.True(CameraIn("Move_Guard_to_Default"));
        // The hub's mesh stays hidden during the opening move and is shown with the click hint
        // once building 4 is outlined.
        Assert.False(Hub.GetComponentInChildren<MeshRenderer>().enabled);
        // Only building 4 is open at first; the other three stay without an outline.
        Assert.True(Until(() => HubScene.Outlined(4), 10f));
        Assert.False(HubScene.Outlined(1) || HubScene.Outlined(2) || HubScene.Outlined(3));
        Assert.True(Hub.GetComponentInChildren<MeshRenderer>().enabled && HubScene.Parts["clickHint"].activeSelf);
        Assert.Equal("Consignor", HubScene.Part<TextMeshProUGUI>("Building1Text").text);

        // The first visit to building 4 sets Round to 10. Within a second all four buildings are
        // outlined, and the click hint and the gloop's shake are turned off.
        Visit(4, () => Global.Instance.Round == 10);
        Assert.Contains("I can’t help you with it, sorry!\nYou will have to visit the other buildings first.", said);
        Assert.True(Until(() => Enumerable.Range(1, 4).All(b => HubScene.Outlined(b)), 1f));
        Assert.False(HubScene.Parts["clickHint"].activeSelf || HubScene.Part<Animator>("gloopChild").GetBool("ShakeTrigger"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RoundsIntoGloopNinja()
    {
        StartFirstLevel();
        Visit(4, () => Global.Instance.Round == 10);
        // Building 1 does not advance round 10; this visit ends as soon as the hub starts moving
        // back, and Round is still 10 afterwards.
        Visit(1, () => Hub.movingBack);
        Assert.Equal(10, Global.Instance.Round);
        // The rounds that follow go 2, 3 and 4 for buildings 2, 1 and 3. The last visit to
        // building 4 opens Gloop Ninja and sets Round to 999.
        Visit(2, () => Global.Instance.Round == 2);
        Visit(1, () => Global.Instance.Round == 3);
        Visit(3, () => Global.Instance.Round == 4);
        Visit(4, () => HubScene.Parts["GloopNinja"].activeSelf);
        Assert.Equal(999, Global.Instance.Round);
        Assert.True(Host.Get<GameObject>(HubScene.Part<GloopNinja>("GloopNinja"), "HintCamera").activeSelf);
        // Each of these lines must have shown in a bubble during one of the visits above.
        foreach (var last in new[] { "I’m sorry, I can’t help you with it unless I know exactly what product it is, what class, what it might do… for the paperwork to be right, you know?",
            "I don’t think you’ll have a problem guessing which building to take it to next...will you?", "You know which building to take it to next, right?",
            "This is ready for loading now. Why don’t you go and find the driver to bring a truck over here? ", "Great! I can drive it over to Kuala Lumpur." })
            Assert.Contains(last, said);
        // Once Gloop Ninja is showing, the second box, the second document and building 1's label
        // are hidden.
        Assert.False(HubScene.Parts["Box2"].activeSelf || HubScene.Parts["Document2"].activeSelf || HubScene.Parts["Building1Text"].activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ClicksCountOnlyOnOpenBuildingsFromTheCentre()
    {
        StartFirstLevel();
        Assert.True(Until(() => HubScene.Outlined(4), 10f));
        // A click on a closed building leaves CurrentBuilding at 0 and the camera's MoveCamera
        // integer at 41.
        Host.Click(GameObject.Find("Building_1"));                 // not open in round 1
        Host.Run(0.5f);
        Assert.Equal(0, Global.Instance.CurrentBuilding);
        Assert.Equal(41, HubScene.Part<Animator>("anim").GetInteger("MoveCamera"));
        Assert.True(Until(() => HubScene.Part<Animator>("gloopChild").GetBool("ShakeTrigger"), 7f));   // nothing clicked yet: the gloop shakes

        Visit(4, () => Global.Instance.Round == 10);
        // This visit ends when the camera reaches zoom at building 1, so the next click arrives
        // away from the centre.
        Visit(1, () => CameraIn("zoom"));
        // CurrentBuilding stays 1 and MoveCamera stays 5, so only a click from the centre can
        // change building.
        Host.Click(GameObject.Find("Building_3_DoorsOpen"));      // open, but the camera is at building 1
        Host.Run(0.5f);
        Assert.Equal(1, Global.Instance.CurrentBuilding);
        Assert.Equal(5, HubScene.Part<Animator>("anim").GetInteger("MoveCamera"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StartsWithoutTheDemoAtTheGuardAndAfterTheGuardIntro()
    {
        HubScene.Register();
        Host.LoadScene("Main");
        // _DEMO is cleared after loading but before any frame runs, so the login menu shows and
        // the progress window stays shut.
        Global.Instance._DEMO = false;
        Host.Run(1.5f);
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(HubScene.Parts["LoginMenuUI"].activeSelf);
        Assert.False(window.IsOpen() || Global.Instance.progressWindowSkipToFirstGame);

        // The restart button in Main starts the level again at the guard, without the login.
        GlobalMethods.Instance.RestartLevel();
        // RestartLevel reloads Main; the loop below waits for a new hub to appear.
        var before = Hub;
        Assert.True(Until(() => Hub != before && Hub != null, 5f));
        Host.Step();
        Assert.True(CameraIn("Move_Guard_to_Default"));
        // The guard start shows no login, and the StartAtGuard flag is cleared once it has been
        // used.
        Assert.False(HubScene.Parts["LoginMenuUI"].activeSelf || Global.Instance.StartAtGuard);
        Assert.True(Until(() => HubScene.Outlined(4), 10f));

        // A pending guard intro (after the security game) wins over a start at the guard.
        Global.Instance.playTheGuardIntro = Global.Instance.StartAtGuard = true;
        before = Hub;
        Object.FindObjectOfType<ScreenFader>().EndScene("Main");
        Assert.True(Until(() => Hub != before && Hub != null, 5f));
        Host.Step();
        Assert.True(CameraIn("Move_Guard_to_Default"));
        Assert.False(Global.Instance.playTheGuardIntro || Global.Instance.StartAtGuard || HubScene.Parts["Ribbon"].activeSelf || HubScene.Parts["LoginMenuUI"].activeSelf);
        Assert.True(Until(() => HubScene.Outlined(4), 10f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReturnFromTheClassifiersOfficeGoesOnWithTheRound()
    {
        HubScene.Register();
        // What the hub's earlier visit and the office leave: round 2, the camera zoomed on building 2.
        InteractionScriptMouse.atMainGameplayScene = true;
        Host.LoadScene("Main");
        // The round, building, animation number and return flag are set between loading and the
        // first Step, which is what puts the camera in back.
        Global.Instance.Round = 2;
        Global.Instance.CurrentBuilding = 2;
        Global.Instance.ISMAnimationNumber = 6;
        Global.Instance.ReturnFromInterior = true;
        Host.Step();
        Assert.True(CameraIn("back"));
        Assert.False(HubScene.Parts["LoginMenuUI"].activeSelf || Object.FindObjectOfType<DragUIScript>().IsOpen());
        // Coming back from an interior opens no window or login, and all four buildings are
        // outlined again with Round still 2.
        Assert.True(Until(() => Enumerable.Range(1, 4).All(b => HubScene.Outlined(b)), 5f));
        Assert.Equal(2, Global.Instance.Round);

        // From round 2, building 1 moves the game on to round 3.
        Visit(1, () => Global.Instance.Round == 3);
        Assert.Contains("You know which building to take it to next, right?", said);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ReplayAsksLearnOrPlay()
    {
        StartFirstLevel();
        Host.Run(1f);
        Global.Instance.saveScore(51, 40, 2, 30, false);         // a first round of Gloop Ninja played
        // Runs learn first, then play; each pass reopens the progress window and clicks scenario
        // 51 again, waiting for a new hub and the LearnPlay choice.
        foreach (bool learn in new[] { true, false })
        {
            GlobalMethods.Instance.OpenProgressWindow();
            Host.Run(1f);
            var before = Hub;
            Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
            Assert.True(Until(() => Hub != before && Hub != null && Object.FindObjectOfType<LearnPlay>().Choice.activeSelf, 10f));
            Host.Run(1f);
            Assert.True(CameraIn("guard"));                          // waiting for the choice
            var choice = Object.FindObjectOfType<LearnPlay>();
            if (learn) choice.Learn(); else choice.Play();
            // Learn leads back to the normal start with building 4 outlined, while play goes
            // straight into Gloop Ninja. Either way the choice closes and LevelReplay is cleared.
            if (learn) Assert.True(Until(() => HubScene.Outlined(4), 10f));
            else Assert.True(Until(() => HubScene.Parts["GloopNinja"].activeSelf && CameraIn("gloopNinja"), 10f));
            Assert.False(choice.Choice.activeSelf || Global.Instance.LevelReplay);
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FirstLevelLeavesTheWindowClosableAndNoReplay()
    {
        HubScene.Register();
        Host.LoadScene("Main");
        Host.Run(1.5f);
        Global.Instance.saveScore(51, 40, 2, 30, false);         // stars on 51 from an earlier play
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        Assert.True(Until(() => HubScene.Outlined(4), 10f));
        var window = Object.FindObjectOfType<DragUIScript>();
        // Opening the window during the level pauses the game, and now the DisableButton has full
        // width.
        window.DragDownButton();
        Assert.True(Until(() => window.IsOpen() && Global.Instance._PAUSED, 2f));
        Assert.Equal(1f, window.DisableButton.transform.localScale.x);

        // 52, never played, starts with the guard's intro, not as a replay.
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(52);
        // Scenario 52 loads Security_Game rather than going through the hub, and its bubble opens
        // with the guard's greeting.
        Assert.True(Until(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Security_Game", 5f));
        var bubble = GameObject.Find("GameCanvas").transform.Find("SpeechBubble/Text").GetComponent<TextMeshProUGUI>();
        Assert.True(Until(() => bubble.text.StartsWith("G'evening"), 5f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OlderHubStartsTheFirstLevelThroughTheLoginSkip()
    {
        // Registers the older InteractionScript hub, which starts on its main menu; StartGame
        // opens the progress window and scenario 51 closes it.
        HubScene.Register(typeof(InteractionScript));
        Host.LoadScene("Main");
        Assert.True(Until(() => HubScene.Parts["MainMenu"].activeSelf, 5f));
        Object.FindObjectOfType<InteractionScript>().StartGame();
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(Until(() => window.IsOpen(), 5f));
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(51);
        Assert.True(Until(() => !window.IsOpen(), 5f));
        Assert.Equal(1f, window.DisableButton.transform.localScale.x);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OlderHubClickChainLeadsIntoRoundTwo()
    {
        HubScene.Register(typeof(InteractionScript));
        Host.LoadScene("Main");
        var hub = Object.FindObjectOfType<InteractionScript>();
        HubScene.Part<Animator>("anim").Play("moveToCenter");      // the opening move, the controller's entry
        // The older hub's opening order. Each step waits through Host.RunUntil, so nothing is
        // added to said here.
        foreach (int building in new[] { 4, 3, 1, 2 })
        {
            Assert.True(Host.RunUntil(() => HubScene.Outlined(building, true) && CameraIn("centerIdle") && !hub.movingBack, 10f));
            Host.Click(GameObject.Find(HubScene.Buildings[building - 1]));
            // The click sets the hub's own currentBuilding at once and removes that building's
            // outline.
            Assert.Equal(building, hub.currentBuilding);
            Assert.False(HubScene.Outlined(building, true));
            Host.Run(3.5f);
            Assert.Equal(building == 2, HubScene.Parts["GoBackOption"].activeSelf);   // only building 2's close view offers the way back
            hub.Back();                                                          // the player goes back to the centre
        }
        // After the four visits the older hub reaches round 2 with every building outlined again.
        Assert.True(Host.RunUntil(() => hub.round == 2 && Enumerable.Range(1, 4).All(b => HubScene.Outlined(b, true)), 5f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void OlderHubTakesTheBottleDraggedOntoTheGarage()
    {
        HubScene.Register(typeof(InteractionScriptMouse_backup));
        Host.LoadScene("Main");
        var hub = Object.FindObjectOfType<InteractionScriptMouse_backup>();
        Assert.True(Until(() => HubScene.Outlined(4, true) && CameraIn("centerIdle"), 10f));
        // The resting position, which the bottle has to return to after every release.
        Vector3 start = hub.transform.position;
        void Drag(string building)
        {
            // The mouse is pressed over the hub and moved in ten steps; at step i it sits at
            // fraction i/10 of the way, so the last step lands on the building.
            Vector2 from = Host.ScreenPoint(hub.gameObject), to = Host.ScreenPoint(GameObject.Find(building));
            Host.MoveMouse(from);
            Host.PressMouse();
            for (int i = 1; i <= 10; i++) { Host.Step(); Host.MoveMouse(Vector2.Lerp(from, to, i / 10f)); }
            Host.Step();
            Assert.True(Vector3.Distance(hub.transform.position, start) > 3f && !Cursor.visible);   // the bottle follows the mouse
            Host.ReleaseMouse();
            Host.Step();
            Assert.Equal(start, hub.transform.position);
        }
        // Dropping on a closed building leaves CurrentBuilding at 0.
        Drag("Building_1");                                          // not open in round 1
        Assert.Equal(0, Global.Instance.CurrentBuilding);
        // Dropping on the garage sets CurrentBuilding to 4 and opens GarageDoor3. The hub then
        // sends the player next door to building 3, and Round stays 1.
        Drag("Building_4_Garage");
        Assert.Equal(4, Global.Instance.CurrentBuilding);
        Assert.True(HubScene.Part<Animator>("GarageDoor3").GetBool("Open"));
        Assert.True(Until(() => HubScene.Outlined(3, true) && CameraIn("centerIdle"), 20f));
        Assert.Contains("No way! Try next door.", said);
        Assert.Equal(1, Global.Instance.Round);
        Assert.Empty(Host.Errors);
    }
}
