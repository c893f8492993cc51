// What the Main scene (the hub) holds, built in code on the stand-in: the camera with its animator
// controller, the four buildings, the gloop, the characters and their speech bubbles, the building
// names, the login menu and Gloop Ninja's start. The hub script on the gloop is InteractionScriptMouse,
// or one of the older hubs; its fields are wired by name, as the inspector holds them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;

public static class HubScene
{
    public static readonly string[] Buildings = { "Building_1", "Building_2", "Building_3_DoorsOpen", "Building_4_Garage" };
    static int players;

    /// <summary>The build's scenes with this hub in Main; a new player name keeps the record store's documents apart.</summary>
    public static void Register(Type hub = null)
    {
        string player = "hub player " + ++players;
        InteractionScriptMouse.atMainGameplayScene = InteractionScript.atMainGameplayScene = InteractionScriptMouse_backup.atMainGameplayScene = false;
        InteractionScript.animationNumber = 0;                      // statics start afresh with the app
        Scenes.Register(main: () => BuildMain(hub ?? typeof(InteractionScriptMouse), player), security: Scenes.SecurityGame);
    }

    /// <summary>The parts of the Main scene last built, by the hub's field names.</summary>
    public static Dictionary<string, GameObject> Parts;
    public static T Part<T>(string name) => Parts[name].GetComponent<T>();
    /// <summary>Whether a building shows its outline: Cromos for the hub, cakeslice for the older hubs.</summary>
    public static bool Outlined(int building, bool older = false)
    {
        var go = GameObject.Find(Buildings[building - 1]);
        return older ? go.GetComponent<cakeslice.Outline>().enabled : go.GetComponent<Cromos.OutlineTarget>().enabled;
    }

    static void BuildMain(Type hub, string player)
    {
        var global = UnityEngine.Object.FindObjectsOfType<Global>().Last();    // this scene's copy
        global.startAppAtSecurityGame = false;
        global.ScreenName = player;
        var canvas = Scenes.Canvas.transform;
        var parts = Parts = new Dictionary<string, GameObject>();
        GameObject Put(string name, GameObject go) { parts[name] = go; return go; }
        GameObject Anim(string name, Transform parent = null, bool active = true) =>
            Put(name, active ? Scenes.Obj(name, parent, typeof(Animator)) : Scenes.Inactive(Scenes.Obj(name, parent, typeof(Animator))));

        var camera = Put("MainCamera", Scenes.Obj("Main Camera", null, typeof(Camera), typeof(Animator), typeof(cakeslice.OutlineEffect), typeof(HubCameraController)));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        parts["anim"] = camera;

        for (int i = 0; i < 4; i++)
        {
            var building = Scenes.Obj(Buildings[i], null, typeof(BoxCollider), typeof(Cromos.OutlineTarget), typeof(cakeslice.Outline));
            building.tag = "Building";
            building.transform.position = new Vector3(-6 + 4 * i, 0, 0);
            building.GetComponent<BoxCollider>().size = new Vector3(3, 3, 3);
            building.GetComponent<Cromos.OutlineTarget>().enabled = false;
            building.GetComponent<cakeslice.Outline>().enabled = false;
        }
        Put("terrain", Scenes.Obj("Terrain", null, typeof(TerrainCollider)));
        var ground = Put("ground", Scenes.Obj("Ground", null, typeof(BoxCollider)));
        ground.transform.position = new Vector3(0, 0, 5);
        ground.GetComponent<BoxCollider>().size = new Vector3(40, 40, 1);

        // The gloop carries the hub script; its bottle is what HideGloop and ShowBottle switch.
        var gloop = Scenes.Obj("Gloop", null, typeof(AudioSource), typeof(BoxCollider), hub);
        gloop.transform.position = new Vector3(0, -3.5f, -2);
        Scenes.Obj("Bottle", gloop.transform, typeof(MeshRenderer));
        Put("theBottleItself", Scenes.Obj("Liquid", gloop.transform, typeof(LiquidVolumeFX.LiquidVolume)));
        var parent = Anim("gloopParent");
        Anim("gloopChild", parent.transform);
        var gloopCamera = Put("gloopParent_camera_object", Scenes.Inactive(Scenes.Obj("GloopCamera", null, typeof(Animator))));
        parts["gloopParent_camera"] = gloopCamera;
        Anim("gloopChild_camera", gloopCamera.transform);
        foreach (var name in new[] { "Tape", "Document", "Box", "Cap", "Tape2", "Document2", "Box2" })
            Put(name, Scenes.Inactive(Scenes.Obj(name)));
        Put("theBottleItself2", Scenes.Obj("Bottle2"));
        Put("Cap2", Scenes.Obj("Cap2"));
        Anim("ConsignorTransportDocument", null, false);
        Anim("PackerBox", null, false);

        // The characters who run out of their doors are moved by their bodies.
        foreach (var (name, position) in new[] { ("Consigner", new Vector3(-21.5f, 0, 12)), ("Classifier", new Vector3(0, 0, 12.1f)), ("Packer", new Vector3(4, 0, 12.5f)) })
        {
            var character = Anim(name);
            character.AddComponent<Rigidbody>();
            character.transform.position = position;
            Anim(name + "Hop", character.transform);
        }
        parts["Consignor"] = parts["Consigner"];
        parts["Labeller"] = parts["Labeler"] = Anim("Labeller");
        Anim("LabelerHop", parts["Labeller"].transform);
        Anim("Driver");
        foreach (var name in new[] { "Door1", "Door2", "Door3", "GarageDoor1", "GarageDoor2", "GarageDoor3" }) Anim(name);
        foreach (var name in new[] { "BGM_Source", "BGS_Source", "Building2_BGS" }) Put(name, Scenes.Obj(name, null, typeof(AudioSource)));
        Put("PackerOutside", Scenes.Obj("PackerOutside"));
        Put("LabelerOutside", Scenes.Obj("LabelerOutside"));

        var bubbles = Scenes.Obj("SpeechBubbles", null, typeof(SBHandler_Outside));
        parts["sbhandler"] = bubbles;
        foreach (var name in new[] { "SB1", "SB1_Close", "SB2", "SB2_Close", "SB3Packer", "SB3Packer_Close", "SB3Labeller", "SB3Labeller_Close",
            "SB4Driver", "SB4Driver_Close", "SpeechBubbleGuard", "SpeechBubbleGarage1", "SpeechBubbleGarage2", "SpeechBubbleGarage3", "SpeechBubbleGarage4" })
        {
            var bubble = Put(name, Scenes.Inactive(Scenes.Ui(name, canvas, typeof(SpeechBubbleInstance))));
            Scenes.Ui("Text", bubble.transform, typeof(TextMeshProUGUI));
        }

        var names = Scenes.Add<TextManager>("TextManager");
        names.Building1 = new[] { "Consignor" }; names.Building2 = new[] { "Classifier" };
        names.Building3 = new[] { "Packer & Labeller" }; names.Building4 = new[] { "Driver" };
        for (int i = 1; i <= 4; i++) Put("Building" + i + "Text", Scenes.Inactive(Scenes.Ui("Building" + i + "Text", canvas, typeof(Animator), typeof(TextMeshProUGUI))));

        Put("MainMenu", Scenes.Ui("MainMenu", canvas));
        Put("GoBackOption", Scenes.Ui("GoBackOption", canvas));
        var login = Put("LoginMenuUI", Scenes.Inactive(Scenes.Ui("LoginMenu", canvas, typeof(Animator))));
        Put("InitScripts", Scenes.Obj("InitScripts", null, typeof(LoginScript))).GetComponent<LoginScript>().LoginMenu = login;
        Put("Ribbon", Scenes.Obj("HubRibbon"));                    // the ribbon in the hub's world, not the UI's
        Put("clickHint", Scenes.Inactive(Scenes.Ui("ClickHint", canvas)));

        // Gloop Ninja waits in the scene until round 5; its start shows the hint.
        var ninja = Put("GloopNinja", Scenes.Inactive(Scenes.Obj("GloopNinja", null, typeof(GloopNinja), typeof(SBHandler_GloopNinja))));
        Host.Set(ninja.GetComponent<GloopNinja>(), "HintCamera", Scenes.Inactive(Scenes.Obj("HintCamera", ninja.transform)));
        ninja.GetComponent<GloopNinja>().canvas = Scenes.Inactive(Scenes.Ui("GloopNinjaCanvas", canvas));

        Wire(bubbles.GetComponent<SBHandler_Outside>(), parts);
        Wire(gloop.GetComponent(hub), parts);
        // The buildings' access as the inspector holds it: open. The hub's fresh starts close it;
        // a return from an interior keeps it.
        foreach (var access in new[] { "toegangBuilding_1", "toegangBuilding_2", "toegangBuilding_3_DoorOpen", "toegangBuilding_4_Garage" })
            Host.Set(gloop.GetComponent(hub), access, true);
    }

    /// <summary>The inspector's part: every field whose name is a part of the scene gets it, every clip a clip of its own.</summary>
    static void Wire(Component target, Dictionary<string, GameObject> parts)
    {
        for (Type t = target.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.FieldType == typeof(AudioClip)) f.SetValue(target, Scenes.Clip(f.Name));
                else if (parts.TryGetValue(f.Name, out var go))
                    f.SetValue(target, f.FieldType == typeof(GameObject) ? go : (object)go.GetComponent(f.FieldType));
            }
    }
}

/// <summary>
/// The hub camera's animator controller, the host's part: it plays the states the hub waits on in
/// answer to the triggers and MoveCamera values the scripts set. From the guard (JumpGuard) the
/// trigger Move_Guard_to_Default moves to the centre; MoveCamera 41 ends that move (or the opening
/// moveToCenter) in centerIdle; 1 to 8 zoom to a building, a negative value moves back (1 s) to
/// centerIdle. JumpBuilding2 starts at building 2's zoom, JumpGloopNinja at the game's view.
/// </summary>
public class HubCameraController : MonoBehaviour
{
    Animator anim;

    void Awake() => anim = GetComponent<Animator>();

    bool In(string state) => anim.GetCurrentAnimatorStateInfo(0).IsName(state);

    bool Take(string trigger)
    {
        if (!anim.GetBool(trigger)) return false;
        anim.ResetTrigger(trigger);
        return true;
    }

    void Update()
    {
        if (Take("JumpGuard")) anim.Play("guard");
        if (Take("JumpBuilding2")) anim.Play("zoom");
        if (Take("JumpGloopNinja")) anim.Play("gloopNinja");
        if (Take("Opening")) anim.Play("moveToCenter");
        if (In("guard") && Take("Move_Guard_to_Default")) anim.Play("Move_Guard_to_Default");
        int move = anim.GetInteger("MoveCamera");
        if ((In("Move_Guard_to_Default") || In("moveToCenter")) && move == 41) anim.Play("centerIdle");
        else if (In("centerIdle") && move >= 1 && move <= 8) anim.Play("zoom");
        else if (In("zoom") && move < 0) anim.Play("back");
        else if (In("back") && anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f) anim.Play("centerIdle");
    }
}
