using System;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>Gloop Ninja in the Main scene, played with touches (job 3).</summary>
public class GloopNinjaTests : GameTest
{
    const float Tick = 0.1f; // a frame of 0.1 s still lets every 0.1 s wait of the game pass once per frame
    GloopNinja game;
    /// <summary>
    /// These are instance fields, and xUnit makes a new instance for each test, so both counters
    /// start at zero in every test.
    /// </summary>
    int delivered, bricks;

    /// <summary>Main with Gloop Ninja; with a level, that round starts as the hub starts the game, past the hint.</summary>
    void Load(int level = 0)
    {
        Scenes.Register(main: GloopScene.Build);
        Host.LoadScene("Main");
        Host.Run(0.5f, Tick);
        game = GloopScene.Game;
        // With level 0 the game is left as the scene started it, for tests that drive the start
        // themselves.
        if (level == 0) return;
        game._level = level;
        game.BeforeGame();
        game.CloseHint();
        // The wait of up to 8 s lets a test begin right at the first falling item.
        Assert.True(Host.RunUntil(() => Items.Any(o => o.GetFalling()), 8f, Tick));
    }

    static GloopObject[] Items => Object.FindObjectsOfType<GloopObject>();
    /// <summary>
    /// An item is busy once its brick is being destroyed or its miss buzzer has played. These
    /// private fields are read by name, and busy items are skipped so that no move is made on an
    /// item already settled.
    /// </summary>
    static bool Busy(GloopObject o) => Host.Get<bool>(o, "_destroyingBrick") || Host.Get<bool>(o, "_buzzerPlayed");
    static int Played(AudioClip clip) => Host.Played.Count(p => p.clip == clip);
    static AudioManager Sounds => AudioManager.Instance;
    static Vector2 At(string building) => Host.ScreenPoint(GloopScene.Building(building));
    bool On<T>() where T : MonoBehaviour => game.camera.GetComponent<T>().enabled;

    GloopObject Next(Func<GloopObject, bool> which, float seconds = 30f)
    {
        GloopObject found = null;
        // The assignment inside the lambda keeps the item that matched; the assert fails if none
        // matches within the given seconds.
        Assert.True(Host.RunUntil(() => (found = Items.FirstOrDefault(o => o.GetFalling() && !Busy(o) && which(o))) != null, seconds, Tick));
        return found;
    }

    void Drag(GloopObject item, string building) => Host.Drag(Host.ScreenPoint(item.gameObject), At(building), 3);

    /// <summary>The player's next move, if an item is there: drag it to its building, or tap a brick or melon.</summary>
    bool Act()
    {
        // While play is frozen or the round is over no move is made, so Play only steps time.
        if (game._freeze || game._endedRound) return false;
        var item = Items.FirstOrDefault(o => o.GetFalling() && !Busy(o));
        if (item == null) return false;
        // Types 4 and up are tapped (the tests use 4 for bricks and 5 for watermelons); types 0 to
        // 3 are dragged to Home[_type].
        if (item._type >= 4)
        {
            Host.Tap(Host.ScreenPoint(item.gameObject));
            // The item was not busy before the tap, so a brick is counted only when this tap set
            // it busy.
            if (item._type == 4 && Busy(item)) bricks++;
            return true;
        }
        Drag(item, GloopScene.Home[item._type]);
        // The private _scaler flag after the drag is taken as the sign of a delivery;
        // TwoRoundsPlayedWithTouches compares this count with the game's CorrectText.
        if (Host.Get<bool>(item, "_scaler")) delivered++;
        return true;
    }

    void Play(Func<bool> until, float seconds)
    {
        double end = Time.time + seconds;
        // When Act makes no move the host steps one Tick, so time moves on and the deadline is
        // reached even when nothing can be played.
        while (!until() && Time.time < end)
            if (!Act()) Host.Step(Tick);
    }

    static int Stars(ScoreWindow w) => new[] { w.Star1, w.Star2, w.Star3 }.Count(s => s.sprite == Scenes.StarFilled);

    [Fact]
    public void TwoRoundsPlayedWithTouches()
    {
        Load();
        game.gameObject.SetActive(true); // what the hub's StartGloopNinja does
        game.BeforeGame();
        var hint = Host.Get<GameObject>(game, "HintCamera");
        Host.Run(1f, Tick);
        Assert.True(hint.activeSelf);
        Assert.False(game.canvas.activeSelf);
        game.CloseHint(); // the hint's button
        // After the hint is closed, ReadyToPlay must be playing within 1 s and the game canvas
        // must show within 6 s.
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<ReadyToPlay>()._playing, 1f, Tick));
        Assert.True(Host.RunUntil(() => game.canvas.activeSelf, 6f, Tick));
        var clock = game.timer.GetComponent<Text>();
        Assert.Equal("00:30", clock.text);

        Play(() => game._endedRound, 31f);
        Assert.True(delivered > 10);
        Assert.Equal(delivered.ToString(), game.CorrectText.text);
        // Round 2 must start within 20 s after round 1 ends; its clock starts at 01:45 and the
        // music switches to the gloopNinja clip.
        Assert.True(Host.RunUntil(() => game._level == 2 && !game._endedRound, 20f, Tick));
        Assert.Equal("01:45", clock.text);
        Assert.Equal(BGM_Singleton.Instance.gloopNinja, BGM_Singleton.Instance.GetComponent<AudioSource>().clip);

        Play(() => Scenes.ScoreWindow.activeSelf, 180f);
        Assert.True(bricks > 0);
        Assert.Equal(2, Played(Sounds.fanfare)); // one per round
        Assert.Contains(Items, o => o.FX_Excellent.activeSelf); // the watermelon, all four parts
        var score = Scenes.ScoreWindow.GetComponent<ScoreWindow>();
        Assert.Equal(delivered.ToString(), game.CorrectText.text);
        // These are the star thresholds: for example, 30 deliveries give 2 stars, because 30 is at
        // least 26 but below 50. The stars stored under 51 in Global must match.
        int stars = delivered >= 50 ? 3 : delivered >= 26 ? 2 : delivered >= 14 ? 1 : 0;
        Assert.Equal(stars, Stars(score));
        Assert.Equal(stars, Global.Instance.GetMaxStars(51));

        // Closing the score window opens the progress window over the hub's music; its play button goes back to Main.
        score.Close();
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(Host.RunUntil(() => window.IsOpen() && Global.Instance._PAUSED, 10f, Tick));
        Assert.Equal(BGM_Singleton.Instance.outside, BGM_Singleton.Instance.GetComponent<AudioSource>().clip);
        window.Unpause();
        // ReferenceEquals compares the instances themselves, so the test waits until Main has been
        // rebuilt with a new GloopNinja.
        Assert.True(Host.RunUntil(() => !ReferenceEquals(GloopScene.Game, game) && GloopScene.Game != null, 20f, Tick));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RoundOneItemsWaitForThePlayerAndTheClockTurnsRed()
    {
        Load(1);
        // Round 1 begins with a single falling item, which is then left untouched for 8 s.
        var item = Items.Single(o => o.GetFalling());
        Host.Run(8f, Tick);
        Assert.InRange(item.transform.localPosition.y, -0.1f, 0f); // waits just below the centre line
        Assert.Single(Items, o => o.GetFalling());
        Assert.Equal(0, Played(Sounds.buzzer));

        var clock = game.timer.GetComponent<Text>();
        // The wait stops between 9.95 and 9.85 s left. After 3 more seconds about 6.9 s remain,
        // which the clock is expected to show as 00:06 in red, with one confirm sound per second.
        Assert.True(Host.RunUntil(() => game.TimeRemaining() < 9.95f, 30f, Tick));
        int ticks = Played(Sounds.confirm);
        Host.Run(3f, Tick);
        Assert.Equal(Color.red, clock.color);
        Assert.Equal("00:06", clock.text);
        Assert.Equal(3, Played(Sounds.confirm) - ticks);

        // At the end of the round the waiting item falls away, and that is no miss.
        Assert.True(Host.RunUntil(() => game._endedRound, 8f, Tick));
        Assert.True(Host.RunUntil(() => !item.GetFalling(), 3f, Tick));
        Assert.Equal(0, Played(Sounds.buzzer));
        Assert.True(Host.RunUntil(() => game._level == 2, 20f, Tick));
        // The red warning colour is reset when round 2 begins.
        Assert.Equal(Color.white, clock.color);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WrongDropStopsPlayForItsDialogue()
    {
        Load(1);
        var item = Next(o => true);
        var rest = game.camera.transform.position;
        Host.Drag(Host.ScreenPoint(item.gameObject), Camera.main.WorldToScreenPoint(new Vector3(0, -2, 0)), 3); // on no building
        // A drop on no building leaves the item falling and free, and plays no wrong sound.
        Assert.True(item.GetFalling() && !Busy(item));
        Assert.Equal(0, Played(Sounds.wrong));

        // A wrong building for each type, and what its people say.
        var (building, line) = new[] {
            ("Building_1", "I need to see a UN code!"), ("Building_2", "It’s already classified."),
            ("Building_4_Garage", "It needs to be packaged and labelled."), ("Building_3_DoorsOpen", "I already packaged it!") }[item._type];
        // The array indexed by _type always names a building other than Home[_type]: types 0 and 1
        // swap Building_1 and Building_2, and types 2 and 3 swap the open doors and the garage.
        Drag(item, building);
        var bubble = Object.FindObjectOfType<SBHandler_GloopNinja>().SpeechBubble;
        Assert.True(bubble.activeSelf);
        Assert.Equal(line, bubble.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.Equal(1, Played(Sounds.wrong));
        Assert.True(game._freeze);
        float played = game._playTime;
        Host.Run(1f, Tick);
        Assert.InRange(game._playTime - played, 0.9f, 1.1f); // the clock runs on through the dialogue
        Assert.True(Host.RunUntil(() => !game._freeze, 1.2f, Tick));
        Assert.False(bubble.activeSelf);
        Assert.Equal(0, game._correct);
        // The wrong drop leaves no lasting camera offset.
        Assert.Equal(rest, game.camera.transform.position);
        Assert.True(Next(o => true, 3f).transform.localPosition.y > 1.5f); // the next one comes
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void DraggedItemKeepsItsPlaceUnderTheFinger()
    {
        Load(1);
        var item = Next(o => true);
        // The grip is 20 px right of the item's screen point, so the item must keep that offset
        // instead of jumping to the finger.
        Vector2 grip = Host.ScreenPoint(item.gameObject) + new Vector2(20, 0);
        float x = item.transform.position.x;
        Host.Touch(grip, TouchPhase.Began);
        Host.Step();
        Host.Touch(grip + new Vector2(-200, -100), TouchPhase.Moved);
        Host.Step();
        // This is the world distance of a 200 px horizontal move; the item's x must change by
        // exactly this amount, to 3 decimals.
        float moved = Camera.main.ScreenToWorldPoint(new Vector3(-200, 0, 0)).x - Camera.main.ScreenToWorldPoint(Vector3.zero).x;
        Assert.Equal(x + moved, item.transform.position.x, 3);
    }

    [Fact]
    public void ThreeMissesInARowFreezePlayForTwoSeconds()
    {
        Load(2);
        var clouds = game.clouds.GetComponent<Renderer>().material;
        // The test waits for two misses, then a correct drop resets the streak.
        Assert.True(Host.RunUntil(() => Played(Sounds.buzzer) == 2, 30f, Tick));
        var item = Next(o => o._type < 4);
        Drag(item, GloopScene.Home[item._type]); // a correct drop ends the streak
        Assert.Equal(1, game._correct);
        bool froze = false;
        // froze records any freeze seen while misses 3 and 4 happen, so two misses after the reset
        // must not freeze play.
        Assert.True(Host.RunUntil(() => (froze |= game._freeze) || Played(Sounds.buzzer) == 4, 30f, Tick));
        Assert.False(froze);

        Assert.True(Host.RunUntil(() => game._freeze, 10f, Tick));
        // The fifth buzzer is the third miss since the correct drop, and that third miss in a row
        // freezes play.
        Assert.Equal(5, Played(Sounds.buzzer));
        Assert.True(On<CameraFilterPack_Color_GrayScale>() && On<CameraFilterPack_Color_Contrast>() && On<CameraFilterPack_Blur_Radial>());
        Assert.Equal(0f, clouds.GetFloat("_Speed"));
        float left = game.TimeRemaining();
        var falling = Items.Where(o => o.GetFalling()).ToDictionary(o => o, o => o.transform.position);
        // During the freeze, 1.9 s of frames must change neither the clock nor any falling item's
        // position.
        Host.Run(1.9f, Tick);
        Assert.True(game._freeze);
        Assert.Equal(left, game.TimeRemaining());
        Assert.All(falling, p => Assert.Equal(p.Value, p.Key.transform.position));
        Host.Run(0.2f, Tick);
        Assert.False(game._freeze || On<CameraFilterPack_Color_GrayScale>());
        // After about 2.1 s the freeze is over, and the cloud speed returns to the -0.25 that
        // GloopScene set.
        Assert.Equal(-0.25f, clouds.GetFloat("_Speed"));
        Host.Run(0.5f, Tick);
        Assert.True(game.TimeRemaining() < left);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void BricksTakeThreeTapsAndAMissedOneCostsFiveSeconds()
    {
        Load(2);
        var brick = Next(o => o._type == 4);
        // Stage finds the single active brick part whose name ends with the given letter; Single
        // fails if none or more than one is active.
        GameObject Stage(char s) => new[] { brick.Brick1a, brick.Brick1b, brick.Brick1c, brick.Brick2a, brick.Brick2b, brick.Brick2c }.Single(b => b.activeSelf && b.name.EndsWith(s));
        Assert.NotNull(Stage('a'));
        Drag(brick, "Building_1"); // a brick can't be dragged
        Assert.Equal(0, Played(Sounds.wrong) + Played(Sounds.right));
        Host.Tap(Host.ScreenPoint(brick.gameObject));
        Assert.NotNull(Stage('b'));
        Host.Tap(Host.ScreenPoint(brick.gameObject));
        Assert.NotNull(Stage('c'));
        Assert.Equal(2, Played(Sounds.brickHit));
        Host.Tap(Host.ScreenPoint(brick.gameObject));
        Assert.Equal(1, Played(Sounds.brickDestroy));
        Assert.True(brick.Explosion.activeSelf && brick.FX_Good.activeSelf);
        // Destroying a brick adds nothing to the correct count.
        Assert.Equal(0, game._correct);

        var second = Next(o => o._type == 4 && o != brick);
        float left = game.TimeRemaining();
        // left keeps the time from the frame before the second brick's miss, so the drop measured
        // covers that one frame: 5 s plus up to about one Tick.
        while (!Host.Get<bool>(second, "_buzzerPlayed")) { left = game.TimeRemaining(); Host.Step(Tick); }
        Assert.InRange(left - game.TimeRemaining(), 5f, 5.15f);
        Assert.True(game.Explosion.activeSelf && On<CameraFilterPack_Color_RGB>());
        Host.Run(0.6f, Tick);
        // The RGB filter and the explosion flash last less than 0.6 s.
        Assert.False(On<CameraFilterPack_Color_RGB>());
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void WatermelonSplitsAndItsFourPartsAddFifteenSeconds()
    {
        Load(2);
        var melon = Next(o => o._type == 5, 70f);
        Assert.True(melon.Tip_Watermelon.activeSelf && melon.Watermelon.activeSelf);
        Host.Tap(Host.ScreenPoint(melon.gameObject));
        Host.Step();
        var parts = Items.Where(o => o._type == 5 && o.GetFalling()).ToList();
        // One step after the tap, three falling watermelon items are found, each showing a piece.
        Assert.Equal(3, parts.Count);
        Assert.All(parts, p => Assert.True(p.WatermelonPiece.activeSelf));
        Assert.True(melon.Splash.activeSelf && !melon.Tip_Watermelon.activeSelf);

        float left = game.TimeRemaining();
        foreach (var part in parts) Host.Tap(Host.ScreenPoint(part.gameObject));
        Assert.All(parts, p => Assert.True(Busy(p)));
        // Tapping the three parts adds close to 15 s to the remaining time; the check allows up to
        // 0.2 s less.
        Assert.InRange(game.TimeRemaining() - left, 14.8f, 15f);
        Assert.True(On<CameraFilterPack_Glow_Glow_Color>());
        // Only one item shows FX_Excellent for the whole melon.
        Assert.Single(Items, o => o.FX_Excellent.activeSelf);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StarsFollowCorrectDrops()
    {
        foreach (var (correct, stars, message) in new[] {
            (13, 0, null), (14, 1, "Ouch, rough start! You only delivered 14 gloops."),
            (26, 2, "Almost there! Deliver 24 more gloops for three stars!"), (50, 3, "You're a real Gloop Ninja!") })
        {
            // Each case starts from a freshly reset host and scene, so stored stars do not carry
            // over between cases.
            Host.Reset();
            Load();
            game._level = 2;
            game.BeginGame();
            game._correct = correct;
            // Setting play time to the round's length ends round 2 at once with the given correct
            // count. For example, 26 correct gives 2 stars and asks for 50 - 26 = 24 more.
            game._playTime = game._gameTime; // the end of round 2
            Assert.True(Host.RunUntil(() => Scenes.ScoreWindow.activeSelf, 3f, Tick));
            var score = Scenes.ScoreWindow.GetComponent<ScoreWindow>();
            Assert.Equal(stars, Stars(score));
            Assert.Equal(message, score.Message.text);
            Assert.Equal(stars, Global.Instance.GetMaxStars(51));
            Assert.Empty(Host.Errors);
        }
    }

    [Fact]
    public void ASecondShakeKeepsTheCamerasRestingPlace()
    {
        Load();
        var cam = Camera.main.transform;
        var rest = cam.position;
        game.ShakeCamera();
        Host.Run(0.25f);
        Assert.NotEqual(rest, cam.position);
        Assert.InRange(Vector3.Distance(rest, cam.position), 0f, 0.15f);
        // The second shake starts while the first is still moving the camera. After it ends the
        // camera must be exactly at its first resting place, not at a shaken position taken as
        // rest.
        game.ShakeCamera();
        Host.Run(0.7f);
        Assert.Equal(rest, cam.position);
    }
}
