/*
 * Builds the Int3_Memory scene by hand in MemoryScene and plays the packer's memory game through
 * Host clicks. The tests cover the tutorial, replays started from the scene or from the progress
 * window, the star thresholds and clicks that should be ignored. game is static and set each time
 * MemoryScene runs, and Cards and Said read through it, so a scene has to be loaded before either
 * is used. Play makes mistakes by pairing picture 0 with description 1 and then matches picture i
 * with description i for all ten pairs.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

/// <summary>Job 4: the packaging memory game (scene Int3_Memory: Building3_MemoryGame, Memory).</summary>
public class MemoryGameTests : GameTest
{
    /// <summary>
    /// Static and replaced on every build of the scene; Host.Reset between runs in one test gives
    /// each run a new game.
    /// </summary>
    static Building3_MemoryGame game;
    static Memory Cards => game.MemoryGame;
    static TextMeshProUGUI Said => game.SpeechBubble1.GetComponentInChildren<TextMeshProUGUI>(true);

    /// <summary>The Int3_Memory scene: the packer, the table with ten picture and ten description cards, the bubble, the planes, the camera.</summary>
    static void MemoryScene()
    {
        // The camera sits 10 units in front of the cards so clicks cast through it reach their
        // colliders.
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(Animator));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        // The table's 18 by 10 collider lies behind the cards, so a click away from any card hits
        // the table.
        var table = Obj("Table", null, typeof(BoxCollider));
        table.transform.position = new Vector3(0, 0, 1);
        table.GetComponent<BoxCollider>().size = new Vector3(18, 10, 0.5f);
        var memory = Obj("MemoryGame", null, typeof(Memory)).GetComponent<Memory>();
        memory.transform.position = new Vector3(-2.4f, 2.4f, 0);
        GameObject Card(string name)
        {
            // Cards start inactive and get 1 by 1.4 colliders for the clicks to hit.
            var card = Inactive(Obj(name, memory.transform, typeof(BoxCollider), typeof(MeshRenderer)));
            card.GetComponent<BoxCollider>().size = new Vector3(1, 1.4f, 0.1f);
            return card;
        }
        // Picture i pairs with description i, which is how Play makes its matches.
        memory.Pictures = Enumerable.Range(0, 10).Select(i => Card("Picture" + i)).ToArray();
        memory.Descriptions = Enumerable.Range(0, 10).Select(i => Card("Description" + i)).ToArray();

        game = Obj("Building3", null, typeof(AudioSource), typeof(Building3_MemoryGame)).GetComponent<Building3_MemoryGame>();
        game.MemoryGame = memory;
        game.scoreWindow = Scenes.ScoreWindow;
        game.SpeechBubble1 = Inactive(Ui("SpeechBubble", Ui("GameCanvas").transform, typeof(SpeechBubbleInstance)));
        Ui("Text", game.SpeechBubble1.transform, typeof(TextMeshProUGUI));
        game.SpeechDir = Obj("SpeechDir");
        game.PlaneUN = Obj("PlaneUN", null, typeof(MeshRenderer));
        game.PlaneName = Obj("PlaneName", null, typeof(MeshRenderer));
        game.MaterialUN = new Material((Shader)null) { name = "UN number" };
        game.MaterialName = new Material((Shader)null) { name = "Shipping name" };
        game.AudioRound1 = Clip("Packer round 1", 6f);
        game.Fanfare = Clip("Fanfare", 3f);
        game.MainCamera = cam.GetComponent<Animator>();
        game.Classifier = Obj("Packer", null, typeof(Animator)).GetComponent<Animator>();
    }

    const float Slow = 0.05f;   // 20 frames a second where only waiting is done

    /// <summary>
    /// Up means face up while the local y angle is below 90, so a card at 0 is up. One at 180 or
    /// 270 is down, and so is one caught past 90 while turning.
    /// </summary>
    static bool Up(GameObject card) => card.transform.localEulerAngles.y < 90f;

    /// <summary>That many wrong pairs, each left to turn back, then every pair matched, by mouse clicks.</summary>
    static void Play(int mistakes)
    {
        for (int i = 0; i < mistakes; i++)
        {
            // Picture 0 with description 1 is one wrong pair, and the test waits for picture 0 to
            // turn back before the next click.
            Host.Click(Cards.Pictures[0]);
            Host.Click(Cards.Descriptions[1]);
            Assert.True(Host.RunUntil(() => !Up(Cards.Pictures[0]), 2f, Slow));
        }
        // Ten correct pairs end the game.
        for (int i = 0; i < 10; i++)
        {
            Host.Click(Cards.Pictures[i]);
            Host.Click(Cards.Descriptions[i]);
        }
    }

    /// <summary>
    /// Counts the filled stars from 0 to 3.
    /// </summary>
    static int Stars(ScoreWindow w) => new[] { w.Star1, w.Star2, w.Star3 }.Count(s => s.sprite == StarFilled);

    /// <summary>A replay entered straight in the scene; the player picks "play" in the learn/play choice.</summary>
    static void ReplayToGame()
    {
        Register(memory: MemoryScene);
        Host.LoadScene("Int3_Memory");
        // The flag is set after loading, and the LearnPlay choice then appears within 2 seconds.
        Global.Instance.LevelReplay = true;
        var choice = Object.FindObjectOfType<LearnPlay>();
        Assert.True(Host.RunUntil(() => choice.Choice.activeSelf, 2f));
        choice.Play();
    }

    [Fact]
    public void TutorialThenTwoMistakesGiveThreeStarsAndTheWayBackToMain()
    {
        Register(memory: MemoryScene);
        Host.LoadScene("Int3_Memory");
        var lines = new List<string>();
        bool previewed = false;
        Assert.True(Host.RunUntil(() =>
        {
            // Each new bubble text is recorded once, so a line that stays up over several polls
            // counts once.
            if (Said.text != "" && (lines.Count == 0 || lines[^1] != Said.text)) lines.Add(Said.text);
            // The preview shows pair 3 alone: its picture and description face up with no other
            // picture turned.
            previewed |= Up(Cards.Pictures[3]) && Up(Cards.Descriptions[3]) && Cards.Pictures.Count(Up) == 1;
            return Global.Instance.PlayingGame;
        }, 150f, Slow));
        // The tutorial shows 11 lines, from the welcome to Good luck, and leaves every card face
        // down.
        Assert.Equal(11, lines.Count);
        Assert.StartsWith("Welcome to my world: packaging!", lines[0]);
        Assert.Equal("Good luck!", lines[^1]);
        Assert.True(previewed);
        Assert.Same(game.MaterialUN, game.PlaneUN.GetComponent<Renderer>().material);
        Assert.Same(game.MaterialName, game.PlaneName.GetComponent<Renderer>().material);
        Assert.DoesNotContain(Cards.Pictures.Concat(Cards.Descriptions), Up);

        // Two mistakes give three stars, the top message, a best of 3 stars for scenario 31 and
        // the fanfare.
        Play(2);
        var score = game.scoreWindow.GetComponent<ScoreWindow>();
        Assert.True(Host.RunUntil(() => game.scoreWindow.activeSelf, 5f));
        Assert.Equal(3, Stars(score));
        Assert.Equal("Amazing! Your talent can't be boxed!", score.Message.text);
        Assert.Equal(3, Global.Instance.GetMaxStars(31));
        Assert.Contains(Host.Played, p => p.clip == game.Fanfare);

        // Closing the score opens the window paused, and its play button then returns to Main.
        score.Close();
        var window = Object.FindObjectOfType<DragUIScript>();
        Assert.True(Host.RunUntil(() => window.IsOpen() && Global.Instance._PAUSED, 5f));
        window.Unpause();
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Main", 10f));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AReplayFromTheProgressWindowOffersLearnOrPlayAndPlaySkipsTheTutorial()
    {
        Register(memory: MemoryScene);
        Host.LoadScene("Main");
        // A saved score for 31 makes the progress window enter the game as a replay with the learn
        // or play choice.
        Global.Instance.saveScore(31, 0, 2, 0);
        Host.Run(1f);
        Object.FindObjectOfType<Progress3_Content>().ClickScenarioButton(31);
        Assert.True(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Int3_Memory", 10f));

        var choice = Object.FindObjectOfType<LearnPlay>();
        Assert.True(Host.RunUntil(() => choice.Choice.activeSelf, 2f));
        // For three seconds while the choice waits, neither the tutorial bubble nor the game
        // starts.
        Host.Run(3f);
        Assert.False(game.SpeechBubble1.activeSelf);
        Assert.False(Global.Instance.PlayingGame);

        choice.Play();
        Assert.True(Host.RunUntil(() => Global.Instance.PlayingGame, 10f));
        Assert.False(choice.Choice.activeSelf);
        Assert.False(game.SpeechBubble1.activeSelf);
        Assert.True(Cards.Pictures.All(c => c.activeSelf));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void StarsFallAtFiveAndAtTwentyFiveMistakes()
    {
        // Pairs of mistakes and stars: 4 still gives 3, 5 and 24 give 2, and 25 gives 1.
        foreach (var (mistakes, stars) in new[] { (4, 3), (5, 2), (24, 2), (25, 1) })
        {
            Host.Reset();
            ReplayToGame();
            Assert.True(Host.RunUntil(() => Global.Instance.PlayingGame, 10f));
            Play(mistakes);
            Assert.True(Host.RunUntil(() => game.scoreWindow.activeSelf, 5f));
            Assert.Equal(stars, Stars(game.scoreWindow.GetComponent<ScoreWindow>()));
            // Only the mismatched pairs count as wrong moves, so the count equals the mistakes
            // made.
            Assert.Equal(mistakes, Cards.GetWrongMoves());
        }
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ClicksThatMakeNoMoveAreIgnored()
    {
        ReplayToGame();
        var (p, d) = (Cards.Pictures, Cards.Descriptions);
        // The cards are laid out paused before the game starts.
        Assert.True(Host.RunUntil(() => p[0].activeSelf, 5f));
        // Before PlayingGame the cards are shown but a click does not turn one.
        Host.Click(p[0]);
        Assert.False(Up(p[0]));

        Assert.True(Host.RunUntil(() => Global.Instance.PlayingGame, 5f));
        // The table, a second click on the same card and a click on a matched card each leave the
        // game as it was.
        Host.Click(new Vector2(100, 100));   // the table
        Host.Click(p[0]);
        Host.Click(p[0]);                    // the same card again
        Host.Click(d[0]);
        Assert.True(Up(p[0]) && Up(d[0]));
        Host.Click(d[0]);                    // a matched card
        Host.Click(p[1]);
        Host.Click(d[2]);
        // A click while the wrong pair is turning back is ignored.
        Host.Click(p[3]);                    // while two turn back
        Assert.False(Up(p[3]));
        Host.Run(1.1f);
        Assert.False(Up(p[1]) || Up(d[2]));
        Assert.True(Up(p[0]) && Up(d[0]));
        // Two pairs were tried, p0 with d0 and p1 with d2, and only the second was wrong.
        Assert.Equal((2, 1), (Cards.GetMoves(), Cards.GetWrongMoves()));
        Assert.Empty(Host.Errors);
    }
}
