/*
 * Tests for the conveyor, the hazard poster and smaller scene scripts. Each test builds its
 * objects in Host.Build, or loads Main, then steps the Host clock. It then checks positions,
 * shader names, materials, UI values and log lines. The conveyor tests share the spawner, the pass
 * and kick buttons and the belt material. Conveyor sets these fields and the test methods read
 * them. Boxes counts the boxes that are live at that moment.
 */
using System.Linq;
using DragonBones;
using LiquidVolumeFX;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Scenes;
using Object = UnityEngine.Object;

/// <summary>The conveyor (job 14), the hazard poster (job 15) and the scene details (job 16).</summary>
public class SceneDetailTests : GameTest
{
    /// <summary>
    /// Set by Conveyor and read by the conveyor tests.
    /// </summary>
    BoxSpawn spawner;
    Button pass, kick;
    Material belt;

    /// <summary>The belt, its pass and kick buttons, a box prefab, the spawner at x 0, the zone where a box is current (x -2) and the end (x -6).</summary>
    void Conveyor() => Host.Build(() =>
    {
        // The belt's material is kept, so its texture offset shows whether the belt is running.
        var beltObject = Obj("ConveyorBelt", null, typeof(MeshRenderer), typeof(ConveyorScript));
        beltObject.GetComponent<MeshRenderer>().material = belt = new Material(Shader.Find("Belt"));
        pass = Ui("Pass", null, typeof(Button)).GetComponent<Button>();
        kick = Ui("Kick", null, typeof(Button)).GetComponent<Button>();
        // The template sits under an inactive parent, so FindObjectsOfType skips it and Boxes
        // counts only spawned copies.
        var box = Obj("Box", Inactive(Obj("Prefabs")).transform, typeof(BoxCollider), typeof(Rigidbody), typeof(UnityEngine.Animation), typeof(BoxAnimation));
        // Kinematic, so gravity does not move the box and only its scripts move it.
        box.GetComponent<Rigidbody>().isKinematic = true;
        var script = box.GetComponent<BoxAnimation>();
        script.box = box;
        script.pass = pass;
        script.kick = kick;
        // Small trigger zones at the box's height. The box is current at x -2 and leaves the belt
        // at x -6.
        foreach (var (zone, x) in new[] { ("CurrentBox", -2f), ("DeleteBox", -6f) })
        {
            var trigger = Obj(zone, null, typeof(BoxCollider));
            trigger.transform.position = new Vector3(x, 0.5f, 0);
            trigger.GetComponent<BoxCollider>().size = Vector3.one * 0.5f;
            trigger.GetComponent<BoxCollider>().isTrigger = true;
        }
        // Boxes are spawned at x 0, two units before the current zone.
        spawner = Add<BoxSpawn>("BoxSpawner");
        spawner.box = box;
        spawner.boxSpawn = Obj("BoxSpawnPoint").transform;
        spawner.boxSpawn.position = new Vector3(0, 0.5f, 0);
    });

    static BoxAnimation[] Boxes => Object.FindObjectsOfType<BoxAnimation>();
    /// <summary>
    /// Both buttons must be usable, and they are only while a box waits in the current zone.
    /// </summary>
    bool Buttons => pass.interactable && kick.interactable;

    [Fact]
    public void ConveyorMovesABoxTwoUnitsAndBringsTheNext()
    {
        Conveyor();
        spawner.spauwnBox();
        // One frame, so the spawned box exists.
        Host.Step();
        var box = Boxes.Single();
        // After 1.3 seconds the box is about halfway, at x -1, the buttons are off and the belt's
        // offset has moved.
        Host.Run(1.3f);
        Assert.Equal(-1f, box.transform.position.x, 1);
        Assert.False(Buttons);
        Vector2 moving = belt.mainTextureOffset;
        Assert.True(moving.x > 0);
        // At 2.65 seconds the box has stopped exactly at -2, and for the next 0.5 seconds the belt
        // offset does not change.
        Host.Run(1.35f);
        Assert.Equal(-2f, box.transform.position.x, 3);
        Assert.True(Buttons);
        moving = belt.mainTextureOffset;
        Host.Run(0.5f);
        Assert.Equal(moving, belt.mainTextureOffset); // the belt has stopped

        box.movebox(); // pass
        // Passing the box and spawning the next turn the buttons off until a box is current again.
        spawner.activateSpauwn();
        Assert.False(Buttons);
        Host.Run(2.5f);
        Assert.Single(Boxes);
        // At 2.65 seconds the passed box has moved two more units to -4 and a second box is out.
        Host.Run(0.15f);
        Assert.Equal(-4f, box.transform.position.x, 3);
        Assert.Equal(2, Boxes.Length);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void KickRemovesTheCurrentBoxAndTheEndOfTheBeltTheRest()
    {
        Conveyor();
        spawner.spauwnBox();
        // 2.7 seconds brings the first box to the current zone.
        Host.Run(2.7f);
        var first = Boxes.Single();
        Assert.True(first.currentselectedbox);
        first.removebox(); // kick
        // Destroy takes effect at the end of the frame, so the box is gone only after a step.
        Host.Step();
        Assert.Empty(Boxes);
        Assert.True(GameObject.Find("ConveyorBelt").GetComponent<ConveyorScript>().conveyorOn);

        spawner.spauwnBox();
        Host.Run(2.7f);
        var second = Boxes.Single();
        second.movebox();
        Host.Run(2.7f);
        Assert.False(second.currentselectedbox); // it left the current place
        // A second pass carries the box to the end zone at -6, which removes it.
        second.movebox();
        Assert.True(Host.RunUntil(() => Boxes.Length == 0, 2.6f));
        Assert.Empty(Host.Errors);
    }

    static PosterBehavior Poster()
    {
        PosterBehavior poster = null;
        Host.Build(() =>
        {
            poster = Add<PosterBehavior>("Poster");
            // Every public GameObject field gets a child named after it, so Shown reads back field
            // names.
            foreach (var f in typeof(PosterBehavior).GetFields().Where(f => f.FieldType == typeof(GameObject)))
                f.SetValue(poster, Obj(f.Name, poster.transform));
        });
        return poster;
    }

    /// <summary>
    /// Names of the active children, in child order.
    /// </summary>
    static string Shown(PosterBehavior poster) => string.Join(" ", poster.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));

    [Fact]
    public void PosterShowsAPanelWithItsHazardAndMarker()
    {
        var poster = Poster();
        poster.SetPoster(2, 3);
        Assert.Equal("II H2_3 Z", Shown(poster));
    }

    [Fact]
    public void PosterHidesTheLastOneAndLeavesOutOfRangePartsHidden()
    {
        var poster = Poster();
        // Each call hides what the last one showed: after (1, 2) only panel I, hazard H1_2 and
        // marker Y are visible.
        poster.SetPoster(3, 1);
        poster.SetPoster(1, 2);
        Assert.Equal("I H1_2 Y", Shown(poster));
        // Hazard 0 shows only the panel.
        poster.SetPoster(3, 0);
        Assert.Equal("III", Shown(poster));
        // Panel 4 shows nothing, while hazard 1 still shows its marker X.
        poster.SetPoster(4, 1);
        Assert.Equal("X", Shown(poster));
    }

    static GameObject Camera()
    {
        var cam = Obj("Main Camera", null, typeof(Camera));
        // The tag lets Camera.main find it for the mouse raycasts.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    [Fact]
    public void HoverOutlinesABuilding()
    {
        GameObject building = null;
        Host.Build(() =>
        {
            Camera();
            building = Obj("Building", null, typeof(BoxCollider), typeof(MeshRenderer), typeof(FocusShaderScript));
            building.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
        });
        // The material is read once. The asserts see its shader change in place on hover and back
        // to Diffuse when the mouse moves away.
        var material = building.GetComponent<MeshRenderer>().material;
        Host.MoveMouse(Host.ScreenPoint(building));
        Host.Step();
        Assert.Equal("Outlined/Silhouetted Bumped Mobile", material.shader.name);
        Host.MoveMouse(Vector2.zero);
        Host.Step();
        Assert.Equal("Diffuse", material.shader.name);
    }

    [Fact]
    public void GloopGetsTheAndroidMaterialWithoutLiquid()
    {
        var android = new Material(Shader.Find("Mobile/Diffuse"));
        var glass = new Material(Shader.Find("Glass"));
        MeshRenderer gloop = null;
        Host.Build(() =>
        {
            gloop = Obj("Gloop", null, typeof(MeshRenderer), typeof(LiquidVolume), typeof(GloopMaterialSwitch)).GetComponent<MeshRenderer>();
            gloop.materials = new[] { new Material(Shader.Find("LiquidVolume")), glass };
            // Sets the script's androidMaterial field by name.
            Host.Set(gloop.GetComponent<GloopMaterialSwitch>(), "androidMaterial", android);
        });
        Host.Step();
        // Only the first slot, the liquid material, is replaced. The glass stays, and the liquid
        // component is turned off.
        Assert.Equal(new[] { android, glass }, gloop.materials);
        Assert.False(gloop.GetComponent<LiquidVolume>().enabled);
    }

    [Fact]
    public void ScrollViewStartsAtTheTop()
    {
        UnityEngine.UI.Scrollbar bar = null;
        Host.Build(() =>
        {
            // global:: names the game's own Scrollbar script, not the UI control of the same name
            // added below.
            var view = Ui("ScrollView", null, typeof(ScrollRect), typeof(global::Scrollbar));
            bar = Ui("Scrollbar", view.transform, typeof(UnityEngine.UI.Scrollbar)).GetComponent<UnityEngine.UI.Scrollbar>();
            // Starts off the top, so the later value of 1 shows the script moved it.
            bar.value = 0.3f;
            view.GetComponent<ScrollRect>().verticalScrollbar = bar;
        });
        Host.Step();
        Assert.Equal(1f, bar.value);
    }

    [Fact]
    public void UnpressDeselectsTheButton()
    {
        Register();
        Host.LoadScene("Main");
        var button = Ui("Button", Canvas.transform, typeof(Button), typeof(Unpress));
        EventSystem.current.SetSelectedGameObject(button);
        button.GetComponent<Unpress>().Deselect();
        Assert.Null(EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void RayCastTestLogsWhatLiesBelowAndUnderTheMouse()
    {
        Host.Build(() =>
        {
            Camera();
            // Three units above the floor cube, whose top is at 0.5, so the floor lies 2.5 below.
            Obj("Probe", null, typeof(RayCastTest1)).transform.position = new Vector3(0, 3, 0);
            var floor = Obj("Floor", null, typeof(BoxCollider));
            floor.tag = "kubus";
            var wall = Obj("Wall", null, typeof(BoxCollider));
            wall.transform.position = new Vector3(3, 0, 5);
        });
        Host.MoveMouse(Host.ScreenPoint(GameObject.Find("Wall")));
        Host.Step();
        // One frame logs three lines: the hit below the probe, the mouse position and what lies
        // under the mouse.
        Assert.Equal(new[] { "Raak Floor  2.5", Input.mousePosition.ToString(), "Wall  14.5" }, Host.Log);

        // At x 20 the probe is past the one-unit floor, and the mouse at the corner sees no
        // collider.
        GameObject.Find("Probe").transform.position = new Vector3(20, 3, 0);   // nothing below, sky under the mouse
        Host.MoveMouse(Vector2.zero);
        Host.Step();
        Assert.Equal(Input.mousePosition.ToString(), Host.Log.Last());
        // Only the mouse position is logged this time, so 3 + 1 = 4 lines in all.
        Assert.Equal(4, Host.Log.Count);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DragonBonesArmaturesPlayTheirAnimation()
    {
        Host.Build(() =>
        {
            Obj("Hello", null, typeof(HelloDragonBones)).GetComponent<HelloDragonBones>().dat_bestand = new UnityDragonBonesData { dataName = "test" };
            Obj("Hello2", null, typeof(HelloDragonBones2));
        });
        // Ten frames give both armatures time to start their animation and the walker time to
        // move.
        Host.Run(10 * Host.Frame);
        var armatures = Object.FindObjectsOfType<UnityArmatureComponent>();
        Assert.Equal(2, armatures.Length);
        Assert.All(armatures, a => Assert.Equal("testAni", a.animation.lastAnimationName));
        var flipped = armatures.Single(a => a.armature.flipX);
        Assert.Equal(new Vector3(5, 0, 1), flipped.transform.localPosition);
        var walking = armatures.Single(a => a != flipped).transform;
        // Ten frames at 0.01 each gives 0.1.
        Assert.Equal(0.1f, walking.localPosition.x, 4); // 0.01 a frame
        Assert.Equal(new Vector3(0.5f, 0.5f, 1), walking.localScale);
    }

    [Fact]
    public void FloatToTimeFormats()
    {
        Register();
        Host.LoadScene("Main");
        // For example, 605.25 seconds with "#0:00.0" is 10 minutes and 5.2 seconds, shown as
        // "10:05.2". An unknown format such as "mm:ss" gives "error".
        var cases = new (float seconds, string format, string shown)[] {
            (75.4f, "00.0", "15:4"), (5.25f, "#0.0", "5:2"), (75.456f, "00.00", "15:45"), (5.0078f, "00.000", "05:007"),
            (5.0078f, "#00.000", "05:007"), (75.4f, "#0:00", "1:15"), (75.4f, "#00:00", "01:15"), (0f, "#00:00", "00:00"),
            (75.4f, "0:00.0", "1:15.4"), (605.25f, "#0:00.0", "10:05.2"), (75.456f, "0:00.00", "1:15.45"),
            (75.456f, "#0:00.00", "1:15.45"), (75.456f, "0:00.000", "1:15.456"), (3599.5f, "#0:00.000", "59:59.500"), (1f, "mm:ss", "error") };
        // Each result is paired with its format, so a failure names the format that went wrong.
        foreach (var (seconds, format, shown) in cases)
            Assert.Equal((format, shown), (format, GlobalMethods.Instance.FloatToTime(seconds, format)));
    }

    [Fact]
    public void ButtonHandlersPlayTheirClipAndRecordTheChoice()
    {
        Register();
        Host.LoadScene("Main");
        Host.Step();
        var clip = Clip("Click");
        GlobalMethods.Instance.PlayAudio(clip);
        Global.Instance.PlayAudio(clip);
        // Each object plays the clip through its own AudioSource.
        Assert.Equal(new[] { GlobalMethods.Instance.GetComponent<AudioSource>(), Global.Instance.GetComponent<AudioSource>() },
            Host.Played.Where(p => p.clip == clip).Select(p => p.source));
        // Either object's handler records the choice in Global's MultipleChoicePress.
        GlobalMethods.Instance.multipleChoicePress(2);
        Assert.Equal(2, Global.Instance.MultipleChoicePress);
        Global.Instance.multipleChoicePress(3);
        Assert.Equal(3, Global.Instance.MultipleChoicePress);
    }
}
