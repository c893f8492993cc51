// What the Main scene holds for Gloop Ninja, built in code: the game object with its fields, the
// falling items with their parents and shapes, the four buildings, the camera with its shake and
// filters, the speech bubble and the clock. Items fall in a 2 x 3 area around the origin; the
// buildings stand behind it on both sides.
using System.Linq;
using LiquidVolumeFX;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Scenes;

public static class GloopScene
{
    public const int Items = 8;
    public static GloopNinja Game => Object.FindObjectOfType<GloopNinja>();
    public static GameObject Building(string name) => GameObject.Find(name);

    /// <summary>The building each item type belongs to.</summary>
    public static readonly string[] Home = { "Building_2", "Building_1", "Building_3_DoorsOpen", "Building_4_Garage" };

    public static void Build()
    {
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(CameraShake), typeof(AmplifyMotionEffect),
            typeof(CameraFilterPack_Color_Contrast), typeof(CameraFilterPack_Color_GrayScale), typeof(CameraFilterPack_Blur_Radial),
            typeof(CameraFilterPack_Color_RGB), typeof(CameraFilterPack_Glow_Glow_Color));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        cam.GetComponent<Camera>().orthographicSize = 2.5f;
        foreach (var filter in cam.GetComponents<MonoBehaviour>().Where(b => b.GetType().Name.StartsWith("CameraFilterPack"))) filter.enabled = false;

        var x = new[] { -3.3f, 3.3f, -3.3f, 3.3f };
        var y = new[] { 1.1f, 1.1f, -0.3f, -0.3f }; // above the line where a falling item counts as missed
        string[] names = { "Building_1", "Building_2", "Building_3_DoorsOpen", "Building_4_Garage" };
        for (int b = 0; b < 4; b++)
        {
            var building = Obj(names[b], null, typeof(BoxCollider));
            building.tag = "Building";
            building.transform.position = new Vector3(x[b], y[b], 2);
            building.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1.2f, 1);
        }

        // The items come first, so they have started when GloopNinja gathers and hides them.
        var pool = Obj("GloopObjects");
        for (int i = 1; i <= Items; i++) Item(i, pool.transform);
        var game = Obj("GloopNinja", null, typeof(SBHandler_GloopNinja), typeof(GloopNinja));
        var ninja = game.GetComponent<GloopNinja>();
        foreach (var item in pool.GetComponentsInChildren<GloopObject>()) item.game = ninja;

        var ui = Canvas.transform;
        var canvas = Ui("GloopCanvas", ui);
        var clock = Ui("Clock", canvas.transform, typeof(Text), typeof(TimeGloopNinja));
        var bubble = Inactive(Ui("SpeechBubble", ui, typeof(SpeechBubbleInstance)));
        Ui("Text", bubble.transform, typeof(TextMeshProUGUI));
        game.GetComponent<SBHandler_GloopNinja>().SpeechBubble = bubble;

        var clouds = Obj("Clouds", null, typeof(MeshRenderer));
        clouds.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Clouds"));
        clouds.GetComponent<MeshRenderer>().material.SetFloat("_Speed", -0.25f);
        var ground = Obj("Ground", null, typeof(BoxCollider));
        ground.transform.position = new Vector3(0, 0, 10);
        ground.GetComponent<BoxCollider>().size = new Vector3(40, 40, 1);

        Host.Set(ninja, "HintCamera", Inactive(Obj("HintCamera", null, typeof(Camera))));
        ninja.scoreWindow = Scenes.ScoreWindow;
        ninja.canvas = canvas;
        ninja.CorrectText = Ui("Correct", canvas.transform, typeof(Text)).GetComponent<Text>();
        ninja.Round2_Image = Inactive(Ui("Round2_Image", ui, typeof(Image), typeof(Animator)));
        ninja.Round2_Image2 = Ui("Round2_Image2", ninja.Round2_Image.transform, typeof(Image), typeof(Animator));
        ninja.Round2_Text = Ui("Round2_Text", ninja.Round2_Image.transform, typeof(Text), typeof(Animator));
        ninja.camera = cam.GetComponent<Camera>();
        ninja.cursorTexture = new Texture2D(128, 128) { name = "GloopCursor" };
        ninja.clouds = clouds;
        ninja.Explosion = Inactive(Obj("BrickExplosion", null, typeof(ParticleSystem)));
        ninja.terrain = Obj("Terrain", null, typeof(TerrainCollider));
        ninja.ground = ground;
        ninja.timer = clock.GetComponent<TimeGloopNinja>();
    }

    /// <summary>One falling item: a parent with its animator and collider, the item with its shapes and effects, the tips beside it.</summary>
    static void Item(int i, Transform pool)
    {
        var parent = Obj("Parent" + i, pool, typeof(Animator), typeof(BoxCollider), typeof(SplitClips));
        parent.GetComponent<BoxCollider>().center = new Vector3(0, 0, 5);
        var go = Obj("GloopObject" + i, parent.transform, typeof(BoxCollider), typeof(GloopObject));
        go.tag = "bottle3D";
        go.transform.localScale = Vector3.one * 0.15f;
        go.GetComponent<BoxCollider>().size = new Vector3(2f, 2.6f, 2f);
        go.GetComponent<BoxCollider>().center = new Vector3(0.2f, 0, 0);
        var item = go.GetComponent<GloopObject>();
        item.Parent = parent;
        GameObject Part(string name, params System.Type[] types) => Inactive(Obj(name, go.transform, types));
        item.Bottle = Part("Bottle", typeof(LiquidVolume));
        item.Liquid = item.Bottle.GetComponent<LiquidVolume>();
        item.Cap = Part("Cap"); item.Box = Part("Box"); item.Tape = Part("Tape"); item.Document = Part("Document");
        item.Brick1a = Part("Brick1a"); item.Brick1b = Part("Brick1b"); item.Brick1c = Part("Brick1c");
        item.Brick2a = Part("Brick2a"); item.Brick2b = Part("Brick2b"); item.Brick2c = Part("Brick2c");
        item.Watermelon = Part("Watermelon"); item.WatermelonPiece = Part("WatermelonPiece");
        item.Hit = Part("Hit", typeof(ParticleSystem)); item.Explosion = Part("Explosion", typeof(ParticleSystem));
        item.SplatSmall = Part("SplatSmall", typeof(ParticleSystem)); item.SplatLarge = Part("SplatLarge", typeof(ParticleSystem));
        item.Splash = Part("Splash", typeof(ParticleSystem));
        item.FX_Good = Inactive(Obj("FX_Good", parent.transform, typeof(ParticleSystem), typeof(AudioSource)));
        item.FX_Excellent = Inactive(Obj("FX_Excellent", parent.transform, typeof(ParticleSystem), typeof(AudioSource)));
        item.FX_Awesome = Inactive(Obj("FX_Awesome", parent.transform, typeof(ParticleSystem), typeof(AudioSource)));
        foreach (var fx in new[] { item.FX_Good, item.FX_Excellent, item.FX_Awesome }) fx.GetComponent<AudioSource>().clip = Clip(fx.name);
        item.TipCanvas = Obj("TipCanvas", parent.transform);
        item.Tip_First = Inactive(Obj("Tip_First", item.TipCanvas.transform));
        item.Tip_Brick = Inactive(Obj("Tip_Brick", item.TipCanvas.transform));
        item.Tip_Watermelon = Inactive(Obj("Tip_Watermelon", item.TipCanvas.transform));
    }
}

/// <summary>
/// The animator controller's split clips on an item's parent: when a watermelon splits, the left
/// half and the two pieces fly apart sideways. Only the position matters here.
/// </summary>
public class SplitClips : MonoBehaviour
{
    static readonly (string trigger, float dx)[] clips = { ("SplitLeft", -0.5f), ("SplitRight1", 0.5f), ("SplitRight2", 1f) };

    void Update()
    {
        var animator = GetComponent<Animator>();
        foreach (var (trigger, dx) in clips)
            if (animator.GetBool(trigger))
            {
                animator.ResetTrigger(trigger);
                transform.localPosition += new Vector3(dx, 0, 0);
            }
    }
}
