/*
 * Tests for the progress window, the overview tree, the building panel and the scene menu, all
 * running in the Main scene. Each test registers the scenes, loads Main and advances the Host
 * clock. It then checks what each view shows, which clip played last and which scene the game
 * fades to. FreshStoreTest turns the UI into short strings such as "**o played" or "5 Stars", so
 * each expectation fits on one line. Tree and Panel build their components by reflection, creating
 * one UI object for every public field. Saved stars are read back through Global's getters or
 * straight from the record store through Stored.
 */
using System;
using System.Linq;
using LearningRecordStore;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>What the progress and interface tests share.</summary>
public abstract class FreshStoreTest : GameTest
{
    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    protected static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Last throws on an empty list, so a test may read this only after at least one clip has
    /// played.
    /// </summary>
    protected static string LastSound => Host.Played.Last().clip.name;
    /// <summary>A coarser frame for long waits where the frame rate makes no difference.</summary>
    protected const float Coarse = 0.05f;
    protected static bool Paused => Global.Instance._PAUSED;
    /// <summary>
    /// The stored star count for a scenario as text, for example "3" after a three-star save of
    /// that id.
    /// </summary>
    protected static string Stored(int id) => new RemoteLRS().RetrieveState("adr-course", "", "stars-" + id);
    /// <summary>
    /// From the tests: (0, 1) while the window is up and Vector2.zero once it has fully slid down.
    /// </summary>
    protected static Vector2 Anchor => ((RectTransform)Find<DragUIScript>().transform).anchorMin;

    /// <summary>Main with the shared objects and the test's own, after its first frame.</summary>
    protected static void StartMain(Action contents = null)
    {
        // The contents callback adds the test's own objects while Main is built, so they exist
        // before their first frame.
        Scenes.Register(main: contents);
        Host.LoadScene("Main");
        // One frame, so that Start and the first Update of every object have run before the test
        // reads them.
        Host.Step();
    }

    /// <summary>Stars under t: * filled, o empty, - hidden.</summary>
    protected static string Stars(Transform t) => string.Concat(new[] { 1, 2, 3 }.Select(i => t.Find("Star" + i)).Select(s =>
        !s.gameObject.activeSelf ? '-' : s.GetComponent<Image>().sprite == Scenes.StarFilled ? '*' : 'o'));

    /// <summary>What the progress window shows for a scenario: its stars, L for the lock, and its button (played, open or shut).</summary>
    protected static string Slot(int id)
    {
        // Ids split into building and scenario digits, for example 31 becomes
        // Building3/Scenarios/Scenario1.
        Transform slot = Find<Progress3_Content>().transform.Find($"Building{id / 10}/Scenarios/Scenario{id % 10}");
        Transform played = slot.Find("Button/ButtonPlayed"), unplayed = slot.Find("Button/ButtonUnplayed");
        // A visible played button wins. Otherwise the unplayed button is "open" when interactable
        // and "shut" when not.
        string button = played.gameObject.activeSelf ? "played" : unplayed.GetComponent<Button>().interactable ? "open" : "shut";
        // A locked, untouched scenario reads "---L shut": hidden stars, the lock shown and a shut
        // button.
        return Stars(slot.Find("Score")) + (slot.Find("Score/Locked").gameObject.activeSelf ? "L " : " ") + button;
    }

    protected static string TotalStars => Find<Progress_Stars>().GetComponent<Text>().text;
}

/// <summary>
/// Progress window, tree, building panel and menu tests, each starting from a freshly loaded Main.
/// </summary>
public class ProgressWindowTests : FreshStoreTest
{
    // Job 8: the window slides down, pauses, shows each scenario, buzzes on a locked one and fades to an unlocked one's scene.
    [Fact]
    public void WindowSlidesDownPausesShowsTheScenariosAndEntersOne()
    {
        StartMain();
        // 1.5 seconds of play, which the window's clock later shows as "00:01".
        Host.Run(1.5f);
        // Arguments are id, time, stars, score. This call and the next give 2 + 3 = 5 stars in
        // total.
        Global.Instance.saveScore(31, 50, 2, 120);
        Global.Instance.saveScore(51, 40, 3, 300);

        GlobalMethods.Instance.OpenProgressWindow();
        // A quarter second in, the window is mid-slide. The game pauses only once the slide has
        // ended.
        Host.Run(0.25f);
        Assert.InRange(Anchor.y, 0.4f, 0.6f);
        Assert.False(Paused);
        // By 0.85 seconds the window has reached its resting anchor, and pausing stops time
        // through timeScale.
        Host.Run(0.6f);
        Assert.Equal(Vector2.zero, Anchor);
        Assert.True(Paused);
        Assert.Equal(0f, Time.timeScale);

        // Scoring 31 leaves 32 unlocked but unplayed, while 11 stays locked.
        Assert.Equal("**o played", Slot(31));
        Assert.Equal("ooo open", Slot(32));
        Assert.Equal("*** played", Slot(51));
        Assert.Equal("---L shut", Slot(11));
        Assert.Equal("5 Stars", TotalStars);
        Assert.Equal("00:01", Find<Progress_Time>().GetComponent<Text>().text);

        var content = Find<Progress3_Content>();
        // A locked scenario only buzzes and the game stays paused.
        content.ClickScenarioButton(11);
        Assert.Equal("Buzzer", LastSound);
        Assert.True(Paused);

        // An unlocked, played scenario unpauses, confirms, marks a replay and fades to its own
        // scene.
        content.ClickScenarioButton(31);
        Assert.False(Paused);
        Assert.Equal("Confirm", LastSound);
        Assert.True(Global.Instance.LevelReplay);
        Assert.True(Host.RunUntil(() => Scene == "Int3_Memory", 5f, Coarse));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void EachUnlockedScenarioFadesOnceToItsScene()
    {
        StartMain();
        var content = Find<Progress3_Content>();
        Global.Instance.UnlockScenario(33);
        content.ClickScenarioButton(33);        // no scene of its own: the map stays clickable
        // With this flag set, the next entry clears it and is not counted as a replay.
        Global.Instance.progressWindowSkipToFirstGame = true;
        content.ClickScenarioButton(32);
        // The second click plays no further Confirm, so only 33's and the first 32 click add to
        // the count of two.
        content.ClickScenarioButton(32);
        Assert.Equal(2, Host.Played.Count(p => p.clip == content.Confirm));
        Assert.False(Global.Instance.progressWindowSkipToFirstGame);
        Assert.False(Global.Instance.LevelReplay);
        Assert.True(Host.RunUntil(() => Scene == "Int3", 5f, Coarse));

        // One frame in the new scene, so its own Progress3_Content is the one found.
        Host.Step();
        // 52 leads back to Main with StartAtGuard set.
        Find<Progress3_Content>().ClickScenarioButton(52);
        Assert.True(Global.Instance.StartAtGuard);
        Assert.True(Host.RunUntil(() => Scene == "Main", 5f, Coarse));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void PlayBuzzerBuzzesOnlyOnALockedUnplayedButton()
    {
        StartMain();
        var content = Find<Progress3_Content>();
        // This clip is named "buzzer", unlike the "Buzzer" that ClickScenarioButton plays.
        content.PlayBuzzer(11);
        Assert.Equal("buzzer", LastSound);
        int sounds = Host.Played.Count;
        // On a fresh start, 31 and the ids 35 and 60 add no sound.
        content.PlayBuzzer(31);
        content.PlayBuzzer(35);
        content.PlayBuzzer(60);
        Assert.Equal(sounds, Host.Played.Count);
    }

    // The first start in Security_Game: the start window's skip opens the window with the introduction, and 51 starts the guard in place.
    [Fact]
    public void SlideButtonsWaitForTheSlideAndTheGameAndAnEarlyCloseNeverPauses()
    {
        StartMain();
        var window = Find<DragUIScript>();
        // Pressing up 0.1 seconds into the slide down is ignored, and the window still arrives at
        // 0.55 seconds.
        window.DragDownButton();
        Host.Run(0.1f);
        window.DragUpButton();
        Host.Run(0.45f);
        Assert.Equal(Vector2.zero, Anchor);
        Assert.True(window.DisableButton.activeSelf);

        // Closing the window leaves the game unpaused and makes the open button usable again.
        window.DragUpButton();
        Host.Run(1.5f);
        Assert.False(Paused);
        Assert.Equal(new Vector2(0, 1), Anchor);
        Assert.False(window.DisableButton.activeSelf);
        Assert.True(window.EnableButton.GetComponent<Button>().interactable);

        // While the game is paused, pressing down leaves the window where it is.
        GlobalMethods.Instance.TogglePause();
        window.DragDownButton();
        Host.Run(1f);
        Assert.Equal(new Vector2(0, 1), Anchor);
    }

    // Job 9: the tree and the building panel, built as a scene would hold them.
    [Fact]
    public void PanelsShowTheBuildingsLessons()
    {
        Progress_Tree tree = null;
        Progress_CurrentBuilding panel = null;
        // Tree and panel are built inside Main's registration, so they exist before their first
        // frame.
        Scenes.Register(main: () => { tree = Tree(); panel = Panel(); });
        Host.LoadScene("Main");
        // The final false keeps these scores in memory only, without storing them.
        Global.Instance.saveScore(31, 95, 2, 740, false);
        Global.Instance.saveScore(52, 60, 3, 900, false);
        Global.Instance.saveTrophy(52, true);
        Host.Step();

        // Before any building is chosen, building 1 is highlighted.
        Assert.Equal("1", Lit(tree, "Highlight", 5));
        Assert.Equal("**o", Stars(G(tree, "P3_Scenario1Stars").transform));
        Assert.Equal("***", Stars(G(tree, "P5_Scenario2Stars").transform));
        // 31 played lights P3 bars 1 and 2. 52 with its trophy lights P5 bars 1 to 3.
        Assert.Equal("12", Lit(tree, "P3_Bar", 4));
        Assert.Equal("123", Lit(tree, "P5_Bar", 3));
        tree.SetBuildingID(3);
        Assert.Equal("3", Lit(tree, "Highlight", 5));

        // Choosing building 3 clicks, shows three rows and fills row 1 from the 31 save: score
        // 740, time 95, two stars.
        panel.SetBuildingID(3);
        Assert.Equal("Panel Click", LastSound);
        Assert.Equal("123", Lit(panel, "Scenario", 4));
        Assert.Equal("    Kinds of Packaging", panel.Scenario1Name.text);
        Assert.Equal(("740", "95"), (panel.Scenario1Score.text, panel.Scenario1Time.text));
        Assert.Equal("**o", PanelStars(panel, 1));
        // Scenario 3 is locked, so its button is not interactable, and clicking it buzzes.
        Assert.False(panel.Scenario3Button.interactable);
        panel.ClickScenarioButton(3);
        Assert.Equal("Panel Buzzer", LastSound);
        panel.ClickScenarioButton(1);
        Assert.Equal("Panel Confirm", LastSound);
        Assert.True(Host.RunUntil(() => Scene == "Int3", 5f, Coarse));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void TreeBarsFollowTheUnlockPathAndOneHighlightAtMost()
    {
        Progress_Tree tree = null;
        Scenes.Register(main: () => tree = Tree());
        Host.LoadScene("Main");
        // Unlocking 33 with its trophy lights all four P3 bars and P5 bars 1 and 2.
        Global.Instance.UnlockScenario(33);
        Global.Instance.saveTrophy(33, true);
        Host.Step();
        Assert.Equal("1234", Lit(tree, "P3_Bar", 4));
        Assert.Equal("12", Lit(tree, "P5_Bar", 3));
        Assert.Equal("ooo", Stars(G(tree, "P2_Scenario4Stars").transform));
        tree.SetBuildingID(5);
        Assert.Equal("5", Lit(tree, "Highlight", 5));
        // Building 0 matches no highlight, so none is lit.
        tree.SetBuildingID(0);
        Assert.Equal("", Lit(tree, "Highlight", 5));
    }

    [Fact]
    public void BuildingPanelRowsLabelsAndStarsFollowTheChosenBuilding()
    {
        Progress_CurrentBuilding panel = null;
        StartMain(() => panel = Panel());
        // The panel starts on building 1, which has two rows.
        Assert.Equal("12", Lit(panel, "Scenario", 4));
        Assert.Equal("    History of ADR", panel.Scenario1Name.text);
        panel.SetBuildingID(2);
        Assert.Equal("1234", Lit(panel, "Scenario", 4));
        Assert.Equal("    Blow Up the Factory", panel.Scenario4Name.text);
        panel.SetBuildingID(4);
        Assert.Equal("123", Lit(panel, "Scenario", 4));
        // In building 4 the first name has font size 60 and the other two have 50. Building 1
        // later sets them back to 60.
        Assert.Equal((60, 50, 50), (panel.Scenario1Name.fontSize, panel.Scenario2Name.fontSize, panel.Scenario3Name.fontSize));
        Global.Instance.saveScore(31, 80, 3, 500);
        panel.SetBuildingID(3);
        Assert.Equal("***", PanelStars(panel, 1));
        panel.SetBuildingID(1);
        Assert.Equal("ooo", PanelStars(panel, 1));
        // Building 1's first row is unplayed and shows a score and time of "0".
        Assert.Equal(("0", "0"), (panel.Scenario1Score.text, panel.Scenario1Time.text));
        Assert.Equal((60, 60), (panel.Scenario2Name.fontSize, panel.Scenario3Name.fontSize));
    }

    [Fact]
    public void BuildingPanelBuzzesOnLockedRowsAndFadesOnlyOnce()
    {
        Progress_CurrentBuilding panel = null;
        StartMain(() => panel = Panel());
        // Row 1 of the starting building buzzes. In building 5 the same call adds no sound.
        panel.PlayBuzzer(1);
        Assert.Equal("Panel Buzzer", LastSound);
        panel.SetBuildingID(5);
        int sounds = Host.Played.Count;
        panel.PlayBuzzer(1);
        Assert.Equal(sounds, Host.Played.Count);
        // Row 2 of building 5 plays a sound on each click but the scene stays Main.
        panel.ClickScenarioButton(2);
        panel.ClickScenarioButton(2);
        Assert.Equal(sounds + 2, Host.Played.Count);
        Assert.Equal("Main", Scene);

        panel.SetBuildingID(3);
        // Row 1 of building 3 also sounds twice, and it fades to Int3.
        panel.ClickScenarioButton(1);
        panel.ClickScenarioButton(1);
        Assert.Equal(sounds + 4, Host.Played.Count);
        Assert.True(Host.RunUntil(() => Scene == "Int3", 5f, Coarse));
    }

    // Job 12: the menu's unlocks show in the progress window.
    [Fact]
    public void MenuUnlocksShowInTheProgressWindow()
    {
        SceneMenuScript menu = null;
        StartMain(() => menu = Scenes.Add<SceneMenuScript>("SceneMenu"));
        // Unlocking 32 through the menu gives 31 one star, marks it played and confirms.
        menu.UnlockScenario(32);
        Assert.Equal("*oo played", Slot(31));
        Assert.Equal("1 Stars", TotalStars);
        Assert.Equal("confirm", LastSound);

        // Three stars for both 31 and 51 make the total 6.
        menu.ThreeStarsIntro();
        Assert.Equal("*** played", Slot(31));
        Assert.Equal("*** played", Slot(51));
        Assert.Equal("6 Stars", TotalStars);

        // The trophy room unlock sets the new-trophy flag and shows the notice.
        menu.UnlockTrophyRoom();
        Assert.True(Global.Instance.newTrophy);
        Assert.True(Find<TrophyNotification>().TrophyNotice.activeSelf);
        Assert.Equal("confirm", LastSound);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void UnlockingKeepsAStoredBetterScoreAndKnowsOnly31And32()
    {
        SceneMenuScript menu = null;
        StartMain(() => menu = Scenes.Add<SceneMenuScript>("SceneMenu"));
        menu.ThreeStarsIntro();
        // The menu stores three stars for 51 under its "stars-" key.
        Assert.Equal("3", Stored(51));
        // Unlocking 32 would give 31 one star, but the stored 3 is kept.
        menu.UnlockScenario(32);
        Assert.Equal("3", Stored(31));
        Assert.Equal(3, Global.Instance.GetMaxStars(31));

        // 33 is not one the menu unlocks: it stays locked, and the confirm count stays at two.
        menu.UnlockScenario(33);
        Assert.False(Global.Instance.GetScenarioUnlocked(33));
        Assert.Equal("---L shut", Slot(33));
        Assert.Equal(2, Host.Played.Count(p => p.clip.name == "confirm"));
    }

    /// <summary>
    /// Reads a field of o by name through the Host, whether or not it is public.
    /// </summary>
    static GameObject G(object o, string field) => Host.Get<GameObject>(o, field);

    /// <summary>The numbers n of the active objects in fields prefix+n.</summary>
    static string Lit(object o, string prefix, int count) =>
        string.Concat(Enumerable.Range(1, count).Where(i => G(o, prefix + i).activeSelf));

    /// <summary>
    /// Reads the images named Scenario{row}Star{i}, for example Scenario1Star2.
    /// </summary>
    static string PanelStars(Progress_CurrentBuilding panel, int row) => string.Concat(new[] { 1, 2, 3 }.Select(i =>
        Host.Get<Image>(panel, $"Scenario{row}Star{i}").sprite == Scenes.StarFilled ? '*' : 'o'));

    /// <summary>The overview map: highlights and unlock bars start off, each lesson has Star1-3.</summary>
    static Progress_Tree Tree()
    {
        // The tree under the canvas, with one child per public GameObject field, named after the
        // field.
        var tree = Scenes.Ui("ProgressTree", Scenes.Canvas.transform, typeof(Progress_Tree)).GetComponent<Progress_Tree>();
        foreach (var f in typeof(Progress_Tree).GetFields().Where(f => f.FieldType == typeof(GameObject)))
        {
            var go = Scenes.Ui(f.Name, tree.transform);
            // Star groups stay active with Star1 to Star3 as images. Highlights and bars start
            // inactive.
            if (f.Name.EndsWith("Stars")) for (int i = 1; i <= 3; i++) Scenes.Ui("Star" + i, go.transform, typeof(Image));
            else go.SetActive(false);
            f.SetValue(tree, go);
        }
        tree.Star_Filled = Scenes.StarFilled;
        tree.Star_Empty = Scenes.StarEmpty;
        return tree;
    }

    /// <summary>The building panel: four rows, each with its button, name, stars, score and time.</summary>
    static Progress_CurrentBuilding Panel()
    {
        // The AudioSource is there for the panel's clips to play through.
        var panel = Scenes.Ui("CurrentBuilding", Scenes.Canvas.transform, typeof(AudioSource), typeof(Progress_CurrentBuilding)).GetComponent<Progress_CurrentBuilding>();
        foreach (var f in typeof(Progress_CurrentBuilding).GetFields())
        {
            // A name such as Scenario1Name goes under its row object Scenario1, whose own name has
            // exactly 9 characters and so sits under the panel. The row field must already be set
            // when its members are reached.
            var row = f.Name.Length > 9 && f.Name.StartsWith("Scenario") ? G(panel, f.Name.Substring(0, 9)).transform : panel.transform;
            if (f.FieldType == typeof(GameObject)) f.SetValue(panel, Scenes.Ui(f.Name, row));
            else if (typeof(Component).IsAssignableFrom(f.FieldType)) f.SetValue(panel, Scenes.Ui(f.Name, row, f.FieldType).GetComponent(f.FieldType));
            else if (f.FieldType == typeof(AudioClip)) f.SetValue(panel, Scenes.Clip("Panel " + f.Name));
        }
        panel.Star_Filled = Scenes.StarFilled;
        panel.Star_Empty = Scenes.StarEmpty;
        return panel;
    }
}
