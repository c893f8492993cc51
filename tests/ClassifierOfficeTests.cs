using System.Collections.Generic;
using System.Linq;
using StandIn;
using TLGFPowerBooks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

/// <summary>Job 5: the classifier's office (scene Building2) and the speech bubble its dialogue rests on.</summary>
public class ClassifierOfficeTests : GameTest
{
    /// <summary>
    /// Both materials are shared by all tests and compared by reference with Assert.Same, so Visit
    /// must return exactly one of these objects; a null shader is enough because only identity and
    /// name are used.
    /// </summary>
    static readonly Material Page1 = new Material((Shader)null) { name = "Page1" }, Page2 = new Material((Shader)null) { name = "Page2" };

    /// <summary>The Building2 scene: the classifier, the speech bubble, the book, the page plane and the camera.</summary>
    static void Office()
    {
        var cam = Obj("Main Camera", null, typeof(Camera), typeof(Animator));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        // office is static and replaced on every build, so the helpers below always see the scene
        // built last.
        office = Obj("Building2", null, typeof(AudioSource), typeof(Building2)).GetComponent<Building2>();
        office.BGM_Source = Obj("Music", null, typeof(AudioSource)).GetComponent<AudioSource>();
        office.BGM_Source.clip = Clip("Office music", 60f);
        office.BGM_Source.Play();
        office.AudioRound1 = Clip("Classifier round 1", 8f);
        office.Magic = Clip("Magic");
        // The bubble starts inactive, which is why Said looks up its text child with
        // includeInactive set to true.
        var bubble = Inactive(Ui("SpeechBubble", Ui("OfficeCanvas").transform, typeof(SpeechBubbleInstance)));
        Ui("Text", bubble.transform, typeof(TextMeshProUGUI));
        office.SpeechBubble1 = bubble;
        office.Book = Obj("Book", null, typeof(Animator), typeof(PBook));
        office.pBook = office.Book.GetComponent<PBook>();
        office.BookAnimator = office.Book.GetComponent<Animator>();
        office.PagePlane = Obj("PagePlane", null, typeof(MeshRenderer), typeof(Animator));
        office.PagePlane.GetComponent<Renderer>().material = Page1;
        office.PageAnimator = office.PagePlane.GetComponent<Animator>();
        office.MaterialPage2 = Page2;
        office.MainCamera = cam.GetComponent<Animator>();
        office.Classifier = Obj("Classifier", null, typeof(Animator)).GetComponent<Animator>();
    }

    static Building2 office;
    static TextMeshProUGUI Said => office.SpeechBubble1.GetComponentInChildren<TextMeshProUGUI>(true);

    /// <summary>Runs the office to its end; the lines in the bubble, and the page shown while the book was open.</summary>
    static (List<string> lines, Material page) Visit()
    {
        var (text, book, page) = (Said, office.pBook, office.PagePlane.GetComponent<Renderer>());
        var lines = new List<string>();
        Material shown = null;
        Assert.True(Host.RunUntil(() =>
        {
            // A text is recorded only if it is not empty and differs from the last recorded line.
            // Polls of "A", "A", "", "B" give [A, B], so a line that stays up across many polls
            // counts once and a cleared bubble adds nothing.
            if (text.text != "" && (lines.Count == 0 || lines[^1] != text.text)) lines.Add(text.text);
            // This keeps the last material seen while the book is open and the page plane is
            // active; it stays null if that never happens.
            if (book.isOpen && page.gameObject.activeSelf) shown = page.material;
            // RunUntil polls every 0.05 s for up to 90 s, and the assert fails if the hub never
            // becomes the active scene.
            return SceneManager.GetActiveScene().buildIndex == 0;
        }, 90f, 0.05f));
        return (lines, shown);
    }

    [Fact]
    public void RoundOneReadsThreeLinesOpensTheBookAndReturnsToTheHub()
    {
        Register(building2: Office);
        Host.LoadScene("Building2");
        var (lines, page) = Visit();

        Assert.Equal(3, lines.Count);
        Assert.StartsWith("Ah, hello, we’ve been expecting you.", lines[0]);
        Assert.StartsWith("If it’s dangerous, we’ll find it in the ADR table", lines[1]);
        Assert.Equal("There, I’ve got the code. It’s UN -1744, Bromine. Lovely!", lines[2]);
        Assert.Same(Page1, page);
        Assert.Contains(Host.Played, p => p.clip.name == "Magic");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
        Assert.True(Global.Instance.ReturnFromInterior);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void RoundTwoShowsItsOwnPageAndOtherRoundsGoStraightBack()
    {
        Register(building2: Office);
        Host.LoadScene("Building2");
        Global.Instance.Round = 2;
        var (lines, page) = Visit();
        Assert.Equal(new[] { "Ahh, you’ve brought me something new. Lovely. ", "Right, let me look that up in the ADR table for you." }, lines.Take(2));
        Assert.StartsWith("Hey presto! It’s UN-1662, Nitrobenzene.", lines[2]);
        Assert.Same(Page2, page);
        Assert.True(Global.Instance.ReturnFromInterior);

        // The flag is cleared so that the check after round 3 proves that visit set it again,
        // rather than seeing round 2's value.
        Global.Instance.ReturnFromInterior = false;
        Global.Instance.Round = 3;
        Host.LoadScene("Building2");
        (lines, page) = Visit();
        // In round 3 the office shows no dialogue and no page, yet it still sends the player back.
        Assert.Empty(lines);
        Assert.Null(page);
        Assert.True(Global.Instance.ReturnFromInterior);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void AnOnlyRemoveTextLineLeavesTheBubbleOpenForTheNext()
    {
        Register(building2: Office);
        Host.LoadScene("Building2");
        var bubble = office.SpeechBubble1.GetComponent<SpeechBubbleInstance>();
        var shape = bubble.GetComponent<Animator>();
        var text = Said;

        // The first line is said with OnlyRemoveText(true): when it is over the bubble stays for the second.
        Assert.True(Host.RunUntil(() => text.text.StartsWith("Ah, hello"), 5f));
        // While the first line is on screen the bubble is active and its animator has Show set.
        Assert.True(bubble.gameObject.activeSelf && shape.GetBool("Show"));
        Assert.True(Host.RunUntil(() => text.text.StartsWith("If it’s dangerous"), 12f));
        Assert.False(shape.GetBool("Remove"));

        // The second line is said with OnlyRemoveText(false): at its end the bubble goes too.
        Assert.True(Host.RunUntil(() => !bubble._showingText, 10f));
        Assert.Equal("", text.text);
        Assert.True(shape.GetBool("Remove"));
        Assert.Empty(Host.Errors);
    }
}
