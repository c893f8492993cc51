// The engine's part that a Unity scene file would hold: which objects exist and how their
// fields are wired. Built in code on the engine stand-in; the example and the tests use it.
using System;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds every scene's objects in code. The scene builders run Shared first, so Canvas and
/// ScoreWindow point at the objects of the scene being built.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// One sprite pair serves both the score window and the progress window, so both hold the same
    /// two instances.
    /// </summary>
    public static readonly Sprite StarFilled = new Sprite { name = "Star_Filled" };
    public static readonly Sprite StarEmpty = new Sprite { name = "Star_Empty" };

    /// <summary>The shared objects of the scene last built.</summary>
    public static GameObject ScoreWindow, Canvas;

    /// <summary>The scenes of the build, by build index, each with the shared objects and the given contents.</summary>
    public static void Register(Action main = null, Action building2 = null, Action security = null, Action memory = null)
    {
        // Each scene runs Shared before its own contents, so those contents can use Canvas and
        // ScoreWindow. Int3 and Trophy_Room get only the shared objects, and a null callback adds
        // nothing.
        Host.AddScene(0, "Main", () => { Shared(); main?.Invoke(); });
        Host.AddScene(1, "Building2", () => { Shared(); building2?.Invoke(); });
        Host.AddScene(2, "Int3", () => Shared());
        Host.AddScene(3, "Security_Game", () => { Shared(); security?.Invoke(); });
        Host.AddScene(4, "Int3_Memory", () => { Shared(); memory?.Invoke(); });
        Host.AddScene(5, "Trophy_Room", () => Shared());
    }

    /// <summary>
    /// This is a mono clip at 44100 Hz. The sample count is truncated: 120 s gives 5292000 samples
    /// and a length of 120, and 0.5 s gives 22050.
    /// </summary>
    public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

    public static GameObject Obj(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        // A null parent leaves the object at the root. SetParent with false keeps the local
        // position, rotation and scale rather than the world ones.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// RectTransform is listed ahead of the given components, so every UI object has it whatever is
    /// passed.
    /// </summary>
    public static GameObject Ui(string name, Transform parent = null, params Type[] components) =>
        Obj(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());

    public static T Add<T>(string name, Transform parent = null) where T : Component => Obj(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Returns its argument, so an object can be made and switched off in one expression.
    /// </summary>
    public static GameObject Inactive(GameObject go) { go.SetActive(false); return go; }

    /// <summary>Every scene's shared objects: the kept singletons, the sounds, the fader, the progress window and the notices.</summary>
    public static void Shared()
    {
        var global = Obj("Global", null, typeof(AudioSource), typeof(Global), typeof(TinCanStates), typeof(TimeTracker));
        var bgm = Obj("BGM", null, typeof(BGM_Singleton)).GetComponent<BGM_Singleton>();
        bgm.gloopNinja = Clip("GloopNinja music", 120f);
        bgm.outside = Clip("Outside music", 120f);
        // The music source starts on the outside clip and loops.
        bgm.GetComponent<AudioSource>().clip = bgm.outside;
        bgm.GetComponent<AudioSource>().loop = true;

        Obj("GlobalMethods", null, typeof(AudioSource), typeof(GlobalMethods));
        var audio = Add<AudioManager>("AudioManager");
        // Fills every public AudioClip field of AudioManager by reflection, with a clip named
        // after the field. fanfare and gameOver last 4 s and the rest 0.5 s. A new clip field is
        // filled without a change here.
        foreach (var f in typeof(AudioManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
            f.SetValue(audio, Clip(f.Name, f.Name == "fanfare" || f.Name == "gameOver" ? 4f : 0.5f));
        Add<SumPause>("SumPause");
        Add<EventSystem>("EventSystem");

        // Canvas is set before the windows are built, since they all hang under it.
        Canvas = Ui("Canvas");
        var canvas = Canvas.transform;
        var fader = Ui("ScreenFader", canvas, typeof(ScreenFader)).GetComponent<ScreenFader>();
        fader.FadeImg = Ui("FadeImage", fader.transform, typeof(Image)).GetComponent<Image>();
        fader.FadeImg.color = Color.black;

        ProgressWindow(canvas);

        var score = Ui("ScoreWindow", canvas, typeof(ScoreWindow)).GetComponent<ScoreWindow>();
        score.Star1 = Ui("Star1", score.transform, typeof(Image)).GetComponent<Image>();
        score.Star2 = Ui("Star2", score.transform, typeof(Image)).GetComponent<Image>();
        score.Star3 = Ui("Star3", score.transform, typeof(Image)).GetComponent<Image>();
        score.Star_Filled = StarFilled;
        score.Star_Empty = StarEmpty;
        score.Message = Ui("Message", score.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        // Kept inactive and stored in ScoreWindow. SecurityGame hands this object to the game, so
        // Shared must run before SecurityGame, as Register does.
        ScoreWindow = Inactive(score.gameObject);

        var trophies = Ui("TrophyNotification", canvas, typeof(TrophyNotification)).GetComponent<TrophyNotification>();
        trophies.TrophyNotice = Inactive(Ui("TrophyNotice", trophies.transform, typeof(Animator)));
        trophies.Leaderboard = Inactive(Ui("Leaderboard", trophies.transform, typeof(Animator)));
        trophies.LeaderboardNotice = Inactive(Ui("LeaderboardNotice", trophies.transform, typeof(Animator)));

        var objective = Ui("ObjectiveWindow", canvas, typeof(ObjectiveWindow)).GetComponent<ObjectiveWindow>();
        objective.Header = Ui("Header", objective.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        objective.Text = Ui("Text", objective.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();

        Ui("Ribbon", canvas, typeof(Button), typeof(Animator), typeof(RibbonProgress), typeof(RibbonPointer));

        var ready = Ui("ReadyToPlay", canvas, typeof(ReadyToPlay)).GetComponent<ReadyToPlay>();
        // Only Image starts inactive; Image2 and Text start active.
        ready.Image = Inactive(Ui("Image", ready.transform, typeof(Image), typeof(Animator)));
        ready.Image2 = Ui("Image2", ready.transform, typeof(Image), typeof(Animator));
        ready.Text = Ui("Text", ready.transform, typeof(Text), typeof(Animator));

        var learnPlay = Ui("LearnPlay", canvas, typeof(LearnPlay)).GetComponent<LearnPlay>();
        learnPlay.Choice = Inactive(Ui("Choice", learnPlay.transform));
    }

    /// <summary>The progress window: a map of five buildings with their scenario slots, the clock and the total stars.</summary>
    static void ProgressWindow(Transform canvas)
    {
        var panel = Ui("ProgressWindow", canvas, typeof(DragUIScript), typeof(Progress3_Content), typeof(AudioSource), typeof(Animator));
        var rect = (RectTransform)panel.transform;
        // Anchor y from 1 to 2 puts the panel one canvas height above the top edge, across the
        // full width.
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = new Vector2(1, 2);
        var drag = panel.GetComponent<DragUIScript>();
        // EnableButton hangs under the canvas, not the panel, while DisableButton is inside the
        // panel.
        drag.EnableButton = Ui("EnableButton", canvas, typeof(Button));
        drag.DisableButton = Ui("DisableButton", panel.transform, typeof(Button), typeof(Animator));
        drag.UIanim = panel.GetComponent<Animator>();
        drag.DragDropMenu = panel;
        var intro = Inactive(Ui("TextIntroduction", panel.transform));
        // The strings are member names on the target. Renaming that member means changing the
        // string here as well.
        Host.Set(drag, "textIntroduction", intro);
        Host.Set(drag, "textIntroduction_text", Ui("Text", intro.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());

        var content = panel.GetComponent<Progress3_Content>();
        // Scenario slots per building are 2, 4, 3, 3 and 2, which makes 14 in all. Names count
        // from 1: Building1 to Building5, and Scenario1 up to the slot count.
        int[] slots = { 2, 4, 3, 3, 2 };
        var buildings = new GameObject[5];
        for (int b = 0; b < 5; b++)
        {
            buildings[b] = Ui("Building" + (b + 1), panel.transform);
            var scenarios = Ui("Scenarios", buildings[b].transform);
            for (int s = 1; s <= slots[b]; s++)
            {
                var scenario = Ui("Scenario" + s, scenarios.transform);
                var stars = Ui("Score", scenario.transform);
                // Each slot gets Score, holding Star1 to Star3 and a Locked image, and Button,
                // holding an unplayed and a played button.
                for (int i = 1; i <= 3; i++) Ui("Star" + i, stars.transform, typeof(Image));
                Ui("Locked", stars.transform, typeof(Image));
                var button = Ui("Button", scenario.transform);
                Ui("ButtonUnplayed", button.transform, typeof(Button));
                Ui("ButtonPlayed", button.transform, typeof(Button));
            }
        }
        content.Building1 = buildings[0]; content.Building2 = buildings[1]; content.Building3 = buildings[2];
        content.Building4 = buildings[3]; content.Building5 = buildings[4];
        content.Star_Filled = StarFilled;
        content.Star_Empty = StarEmpty;
        Host.Set(content, "TotalStars", Ui("TotalStars", panel.transform, typeof(Text), typeof(Progress_Stars)).GetComponent<Progress_Stars>());
        content.Confirm = Clip("Confirm");
        content.Buzzer = Clip("Buzzer");
        content.Click = Clip("Click");
        content.Menu = Ui("Menu", panel.transform, typeof(Button)).GetComponent<Button>();
        content.Pause = Ui("Pause", panel.transform, typeof(Button)).GetComponent<Button>();
        content.TrophyRoom = Ui("TrophyRoom", panel.transform, typeof(Button)).GetComponent<Button>();
        Ui("Clock", panel.transform, typeof(Text), typeof(Progress_Time));
    }

    /// <summary>The objects of the Security_Game scene.</summary>
    public static void SecurityGame()
    {
        var cameraObject = Obj("Main Camera", null, typeof(Camera), typeof(Animator));
        // The tag lets Camera.main find this camera. It stands 20 units back along z from the
        // truck.
        cameraObject.tag = "MainCamera";
        cameraObject.transform.position = new Vector3(0, 1, -10);

        var truck = Obj("Truck", null, typeof(BoxCollider));
        truck.tag = "Vehicle";
        truck.transform.position = new Vector3(0, 1, 10);
        // The trigger box centred at (0, 1, 10) spans x -3 to 3 and z 8.5 to 11.5. The waypoints
        // at z 8.4, x -2, 0 and 2, lie just in front of it.
        truck.GetComponent<BoxCollider>().size = new Vector3(6, 2, 3);
        truck.GetComponent<BoxCollider>().isTrigger = true;
        for (int i = 0; i < 3; i++) Obj("WP" + i).transform.position = new Vector3(-2 + 2 * i, 1, 8.4f);

        var pooler = Add<ObjectPooler>("ObjectPooler");
        // Twelve regular and six strong thieves. Each prefab's name is also its tag.
        pooler.itemsToPool.Add(new ObjectPooler.ObjectPoolItem { objectToPool = Thief("ThiefRegular"), amountToPool = 12 });
        pooler.itemsToPool.Add(new ObjectPooler.ObjectPoolItem { objectToPool = Thief("ThiefStrong"), amountToPool = 6 });

        var game = Add<SecurityGame>("SecurityGame");
        var canvas = Ui("GameCanvas").transform;
        var ui = Inactive(Ui("UI", canvas));
        var guard = Obj("Guard");
        guard.transform.position = new Vector3(0, 0, -6);
        var guardModel = Obj("GuardModel", guard.transform, typeof(Animator));
        var bubble = Inactive(Ui("SpeechBubble", canvas, typeof(SpeechBubbleInstance)));
        Ui("Text", bubble.transform, typeof(TextMeshProUGUI));
        var startWindow = Inactive(Ui("StartWindow", canvas, typeof(Animator)));
        Add<LoginScript>("InitScripts").LoginMenu = startWindow;
        Ui("Clock", ui.transform, typeof(TextMeshProUGUI), typeof(TimeSecurityGame));

        Host.Set(game, "GameTime", 60f);
        Host.Set(game, "scoreWindow", ScoreWindow);
        Host.Set(game, "gameMusic", Obj("GameMusic", null, typeof(AudioSource)).GetComponent<AudioSource>());
        Host.Set(game, "max_HP", 10f);
        Host.Set(game, "camera", cameraObject.GetComponent<Camera>());
        // Three spawn points, Spawn0 to Spawn2, at x -6, 0 and 6, y 1, z -1.
        Host.Set(game, "spawnPoints", new[] { -6f, 0f, 6f }.Select((x, i) => { var p = Obj("Spawn" + i); p.transform.position = new Vector3(x, 1, -1); return p; }).ToArray());
        Host.Set(game, "killsText", Ui("Kills", ui.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        Host.Set(game, "killsText2", Ui("KillsLabel", ui.transform, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        Host.Set(game, "UI", ui);
        var barFill = (RectTransform)Ui("BarFill", ui.transform).transform;
        barFill.anchorMin = Vector2.zero;
        // Anchors (0,0) to (1,1) stretch the bar fill over its whole parent.
        barFill.anchorMax = new Vector2(1, 1);
        Host.Set(game, "bar_fill", barFill.gameObject);
        Host.Set(game, "speechBubble", bubble);
        Host.Set(game, "guard", guard);
        Host.Set(game, "guardModel", guardModel);
        Host.Set(game, "pointLight", Add<Light>("PointLight"));
        // Seven wait times in seconds, falling from 2.5 to 1.4.
        Host.Set(game, "spawnWaitTimes", new System.Collections.Generic.List<float> { 2.5f, 2.2f, 2f, 1.8f, 1.6f, 1.5f, 1.4f });
        Host.Set(game, "truckExplosion", Inactive(Obj("TruckExplosion")));
        Host.Set(game, "blackSides", Inactive(Ui("BlackSides", canvas)));
        Host.Set(game, "screenWindow", startWindow);
    }

    /// <summary>A thief prefab: inactive, with its model, numbers, effects and a body that meets the truck.</summary>
    static GameObject Thief(string tag)
    {
        var thief = Obj(tag, null, typeof(BoxCollider), typeof(Rigidbody), typeof(UnityEngine.AI.NavMeshAgent), typeof(ThiefScript));
        // Deactivated before the rest is added, so the prefab and every pooled copy start
        // inactive.
        thief.SetActive(false);
        thief.tag = tag;
        thief.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
        // The truck has no Rigidbody, and Unity sends trigger events only when one side has one,
        // so the thief carries it. Kinematic keeps physics from moving the thief.
        thief.GetComponent<Rigidbody>().isKinematic = true;
        var script = thief.GetComponent<ThiefScript>();
        var model = Obj("Model", thief.transform, typeof(Animator));
        Host.Set(script, "model", model);
        Host.Set(script, "animator", model.GetComponent<Animator>());
        for (int n = 1; n <= 4; n++) Host.Set(script, "number_" + n, Inactive(Obj("Number" + n, thief.transform)));
        Host.Set(script, "hit_effect", Inactive(Obj("HitEffect", thief.transform, typeof(ParticleSystem))));
        Host.Set(script, "flashlight", Obj("Flashlight", thief.transform));
        script.thisnavmesh = thief.GetComponent<UnityEngine.AI.NavMeshAgent>();
        // Three empty target slots.
        script.target = new GameObject[3];
        script.thisgameobjectbody = model;
        script.thisparticlesystem = Inactive(Obj("Puff", thief.transform, typeof(ParticleSystem)));
        var detector = Obj("Detector", thief.transform, typeof(BoxCollider), typeof(ThiefScriptDetector));
        // The body box spans local z -0.5 to 0.5. The detector box at z 0.8 with depth 0.6 spans
        // 0.5 to 1.1, so it sits just ahead of the body.
        detector.transform.localPosition = new Vector3(0, 0, 0.8f);
        detector.GetComponent<BoxCollider>().size = new Vector3(0.8f, 1f, 0.6f);
        detector.GetComponent<BoxCollider>().isTrigger = true;
        detector.GetComponent<ThiefScriptDetector>().thisthiefscript = script;
        return thief;
    }
}
